/*
 * Selectable row for the contact pick list; Checked records whether the row is currently selected.
 */
using System;
using SQLite;

namespace Pay4MePCL
{
    public class AddItem
    {
        public String Name { get; set; }
        public String Number { get; set; }
        public bool Checked { get; set; }
    }
}
