/*
 * Database row for one call: the dialled number, a preformatted time string and a dial-out flag,
 * with ID assigned by SQLite on insert.
 */
using System;
using SQLite;

namespace Pay4MePCL
{
    public class CallItem 
    {
        [PrimaryKeyAttribute]
        [AutoIncrementAttribute]
        public int ID { get; set; }
        public String number { get; set; }
        public String timeCall { get; set; }
        public bool isDialOut { get; set; }
    }
}
