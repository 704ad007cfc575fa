/*
 * Request and response shapes for device activation: ActivateParam sends the device id, the
 * account id and a nested DeviceInfo, and ActivateResponse returns an activationId next to the
 * shared Result status.
 */
namespace Pay4MePCL
{
	public class DeviceInfo 
	{
		public string deviceName { get; set; }
		public string osName { get; set; }
		public string osVersion { get; set; }
		public string other { get; set; }
		public DeviceInfo() { }
	}

    public class ActivateParam 
    {
        public string devId { get; set; }
        public string accountId { get; set; }
        public DeviceInfo devInfo { get; set; }
    }

	/// <summary>
	/// Status block that the activate-with-code, config and login responses also carry.
	/// </summary>
	public class Result 
	{
		public int code { get; set; }
		public string description { get; set; }
	}

    public class ActivateResponse 
    {
		public Result result { get; set; }

        public class ResultData 
        {
            public string activationId { get; set; }
        }

        public ResultData resultData { get; set; }

    }
}
