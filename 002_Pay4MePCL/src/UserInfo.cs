using System;

namespace Pay4MePCL
{
    /// <summary>
    /// Subscriber status as returned by the service; P4MManager treats a subStatus above zero as
    /// registered.
    /// </summary>
    public class UserInfo 
    {
        public String lastUpdateDate { get; set; }
        public int makeBlockStatus { get; set; }
        public int receiveBlockStatus { get; set; }
        public String packageName { get; set; }
        public String registerDate { get; set; }
        public int subStatus { get; set; }
    }
}
