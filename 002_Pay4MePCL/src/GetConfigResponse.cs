/*
 * Shape of the configuration response: next to the shared Result status it carries a service URL,
 * a dialing prefix, two store links and a policy URL.
 */
namespace Pay4MePCL
{
    public class GetConfigResponse 
    {
		public Result result { get; set; }

        public class ResultData 
        {
            public class ConfigInfo 
            {
                public string service_url { get; set; }
                public string prefix { get; set; }
                public string store_ios { get; set; }
                public string store_android { get; set; }
                public string policy_url { get; set; }
            }
            public ConfigInfo configInfo { get; set; }
        }
        public ResultData resultData { get; set; }

    }
}
