/*
 * Request body for deactivating a device, identified by its device, account and authentication
 * ids.
 */
namespace Pay4MePCL
{
    public class Deactivate 
    {
        public string devId { get; set; }
        public string accountId { get; set; }
        public string authenticationId { get; set; }
    }
}
