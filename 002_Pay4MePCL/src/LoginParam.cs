/*
 * Login request and response shapes: the request sends the device, account, cloud key and
 * authentication ids, and the response returns a session id and an expiry time next to the shared
 * Result status.
 */
namespace Pay4MePCL
{
    public class LoginParam 
    {
        public string devId { get; set; }
        public string accountId { get; set; }
        public string cloudKey { get; set; }
        public string authenticationId { get; set; }
    }

    public class LoginResponse 
    {
		public Result result { get; set; }

        public class ResultData 
        {

            public string sessionId { get; set; }
            public int expiredTime { get; set; }

        }
        public ResultData resultData { get; set; }

    }
}
