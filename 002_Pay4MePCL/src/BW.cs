/*
 * Display rows for the blocked and allowed number lists; TContacts builds them from Msisdn entries
 * and keeps each list sorted by Name.
 */
using System;

namespace Pay4MePCL
{
    public class BlackItem
    {
        public String Name { get; set; }
        public String Number { get; set; }
        public String Photo { get; set; }
    }

    public class WhiteItem
    {
        public String Name { get; set; }
        public String Number { get; set; }
        public String Photo { get; set; }
    }
}
