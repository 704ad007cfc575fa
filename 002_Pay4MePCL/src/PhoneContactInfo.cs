using System;

namespace Pay4MePCL
{
    /// <summary>
    /// Device contact; contactNumber is kept raw and compared exactly in TContacts.
    /// </summary>
    public class PhoneContactInfo
    {
        public long phoneContactID { get; set; }
        public String contactName { get; set; }
        public String contactNumber { get; set; }
        public String photoId { get; set; }
    }
}
