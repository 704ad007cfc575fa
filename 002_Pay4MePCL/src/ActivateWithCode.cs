/*
 * Request body that confirms an activation by sending its activationId together with the OTP code.
 */
namespace Pay4MePCL
{
    public class ActivateWithCode 
    {
        public string devId { get; set; }
        public string accountId { get; set; }
        public string activationId { get; set; }
        public string otpCode { get; set; }
    }
}
