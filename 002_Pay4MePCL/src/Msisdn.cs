/*
 * A phone number with a display name, as sent and received for the black and white lists.
 */
namespace Pay4MePCL
{
    public class Msisdn 
    {
        public string msisdn { get; set; }
        public string name { get; set; }
    }
}
