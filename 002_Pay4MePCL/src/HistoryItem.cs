/*
 * History list row; when no contact matches, contactName holds the raw number and number holds a
 * fixed marker string.
 */
using System;
namespace Pay4MePCL
{
    public class HistoryItem
    {
        public int ID { get; set; }
        public String contactName { get; set; }
        public String number { get; set; }
        public String timeCall { get; set; }
        public String photoId { get; set; }
    }
}
