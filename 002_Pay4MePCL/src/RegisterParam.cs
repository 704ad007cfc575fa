using System;

namespace Pay4MePCL
{
    /// <summary>
    /// Register request body; names the package by package_name.
    /// </summary>
    public class RegisterParam 
    {
        public String package_name { get; set; }
    }
}
