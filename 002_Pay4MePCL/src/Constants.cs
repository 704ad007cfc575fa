using System;

namespace Pay4MePCL
{
    public class Constants 
    {
		public Constants ()
		{
		}
		public static String mhssUrl = "http://service.example:8090/mhss/User/";
		public static String apikey = "YOUR_API_KEY";
    }
}
