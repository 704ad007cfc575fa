/*
 * Response shape that holds only the account's last update date, kept as a string.
 */
using System;

namespace Pay4MePCL
{
    public class GetAccountInfoResponse 
    {
        public String lastUpdateDate { get; set; }
    }
}
