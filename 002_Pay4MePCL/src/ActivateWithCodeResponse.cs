namespace Pay4MePCL
{
	/// <summary>
	/// Response to the OTP confirmation, carrying the shared Result status and an authenticationId.
	/// </summary>
	public class ActivateWithCodeResponse 
	{
		public Result result { get; set; }

		public class ResultData 
		{
			public string authenticationId { get; set; }
		}
		public ResultData resultData { get; set; }
	}
}
