using System;

namespace Pay4MePCL
{
    /// <summary>
    /// Subscription package sent by the server; every field is a string, price included.
    /// </summary>
    public class Package 
    {
        public String package_id { get; set; }
        public String package_name { get; set; }
        public String price { get; set; }
        public String use_day { get; set; }
        public String package_desc { get; set; }
    }
}
