/*
 * Service settings: the base URL comes from the MHSS_URL environment variable, with a built-in
 * fallback used when that variable is unset.
 */
using System;

namespace Pay4MePCL
{
    public class Constants 
    {
		public Constants ()
		{
		}
		public static String mhssUrl = Environment.GetEnvironmentVariable ("MHSS_URL") ?? "http://service.example:8090/mhss/User/";
		public static String apikey = "YOUR_API_KEY";
    }
}
