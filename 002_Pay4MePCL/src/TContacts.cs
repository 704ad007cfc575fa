/*
 * Holds the in-memory phone book, call history and black and white lists that the UI shows, and
 * keeps history rows in step with the call database. The constructor builds history from stored
 * calls before any contacts are known, so every row starts with the raw number and a marker;
 * InitContacts later sorts the contacts, rebuilds the pick list and puts names on those rows.
 * chuanhoaMsisdn normalizes numbers and validMsisdnVelrania screens them. arrWhitelist and
 * arrBlacklist stay null until AddWhitelist or AddBlacklist creates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SQLite;
using System.Collections.ObjectModel;

namespace Pay4MePCL
{
    public class TContacts
    {
        public List<PhoneContactInfo> arrContacts { get; set; }
        public List<CallItem> arrCallItems { get; set; }
        public ObservableCollection<HistoryItem> arrHistoryItems { get; private set; } //for historyview
        public ObservableCollection<WhiteItem> arrWhitelist { get; set; }
        public ObservableCollection<BlackItem> arrBlacklist { get; set; }
        public List<AddItem> arrAddItems { get; set; }

        public TContacts()
        {
		// Each stored call is inserted at index 0, so history runs in the reverse of the database
		// order.
		arrCallItems = App.Database.GetItems ().ToList ();
            arrHistoryItems = new ObservableCollection<HistoryItem> ();
            foreach (CallItem callItem in arrCallItems) {
                HistoryItem htItem = new HistoryItem ();
                htItem.ID = callItem.ID;
                // arrContacts is still null here, so this lookup returns null and every row takes
                // the marker branch.
                htItem.contactName = ContactNameWithNumber (callItem.number);
                if (htItem.contactName == null) {
                    htItem.contactName = callItem.number;
                    htItem.number = "Chưa có trong danh bạ";
                } else {
                    htItem.number = callItem.number;
                }
                htItem.timeCall = callItem.timeCall;
                arrHistoryItems.Insert (0, htItem);
            }
            arrAddItems = new List<AddItem> (); //for additem view

        }

        public void InitContacts (List<PhoneContactInfo> arrContactsInfo)
        {
            // Sorts by name with the default comparer; arrContactsInfo must not be null, since the
            // query throws on a null source.
            arrContacts = (from item in arrContactsInfo
			orderby item.contactName
			select item).ToList<PhoneContactInfo> ();
            arrAddItems = new List<AddItem> (); //for additem view
            if (arrContacts != null) {
                foreach (PhoneContactInfo item in arrContacts) {
                    // Only contacts whose number normalizes to the 84 form and passes
                    // validMsisdnVelrania reach the pick list: "0901234567" becomes "84901234567"
                    // and is kept, while "0912345678" is dropped. A null contactNumber throws
                    // inside Regex.Match.
                    if (validMsisdnVelrania (chuanhoaMsisdn (item.contactNumber))) {
                        AddItem addItem = new AddItem () {
                            Name = item.contactName,
                            Number = item.contactNumber,
                            Checked = false
                        };
                        arrAddItems.Add (addItem);
                    }
                }
            }
            // Only rows that still carry the marker are resolved: the raw number kept in
            // contactName is looked up, and on a match it moves to number and the name takes its
            // place.
            foreach (HistoryItem h in arrHistoryItems) {
                String name = h.number == "Chưa có trong danh bạ" ? ContactNameWithNumber (h.contactName) : null;
                if (name != null) {
                    h.number = h.contactName;
                    h.contactName = name;
                }
            }
        }

 

        /// <summary>
        /// Accepts a core of 9 digits led by 7, 8 or 9, or 10 digits led by 1, either bare or after
        /// a leading "84" or "0", and returns prefix plus the core; anything else gives an empty
        /// string. E.g. "0912345678" gives "84912345678", and with prefix "0" it gives
        /// "0912345678".
        /// </summary>
        public static String chuanhoaMsisdn(String phonenumber, String prefix = "84")
        {
            String PATTERN_MSISDN_8486 = "([7,8,9][0-9]{8}|1[0-9]{9})";
            Regex pattern84 = new Regex (@"^84" + PATTERN_MSISDN_8486 + "$");
            Regex pattern0 = new Regex (@"^0" + PATTERN_MSISDN_8486 + "$");
            Regex pattern = new Regex (@"^" + PATTERN_MSISDN_8486 + "$");
            string ret;
            if (pattern84.Match (phonenumber).Success) {
                ret = prefix + phonenumber.Substring(2, phonenumber.Length - 2);
            } else if (pattern.Match (phonenumber).Success) {
                ret = prefix + phonenumber;
            } else if (pattern0.Match (phonenumber).Success) {
                ret = prefix + phonenumber.Substring(1, phonenumber.Length - 1);
            } else {
                ret = "";
            }
            return ret;
        }

        /// <summary>
        /// Requires the 84 form followed by 90 or 93, 7 and any digit, or 89, each with seven more
        /// digits, or by 120, 121, 122, 126 or 128 with seven more digits; e.g. "84901234567"
        /// matches.
        /// </summary>
        public static bool validMsisdnVelrania(String phonenumber)
        {
            String pattern = @"^84(9[0,3][0-9]{7}|7[0-9][0-9]{7}|89[0-9]{7}|12[0,1,2,6,8][0-9]{7})$"; //for velrania
            Regex regex = new Regex (pattern);
            return regex.Match (phonenumber).Success;
        }

        /// <summary>
        /// Exact string match in name order, so a number stored as "0..." will not match a contact
        /// saved as "+84..."; returns null when contacts are not loaded or nothing matches.
        /// </summary>
        private String ContactNameWithNumber(String number)
        {
            if (arrContacts == null) {
                return null;
            }
            foreach (PhoneContactInfo item in arrContacts) {
                if (item.contactNumber == number) {
                    return item.contactName;
                }
            }
            return null;
        }

        //callitem ghi 1 lan cho moi cuoc goi
        public void AddCallItem(CallItem c)
        {
            // Removes at most one earlier history row for the same number, matching contactName
            // for marker rows and number for named rows, and deletes its database row; the break
            // stops the foreach before it continues over a collection that was just changed.
            foreach (HistoryItem h in arrHistoryItems) {
                if (string.IsNullOrEmpty (h.number) || h.number == "Chưa có trong danh bạ") {
                    if (h.contactName == c.number) {
                        App.Database.DeleteItem (h.ID);
                        arrHistoryItems.Remove (h);
                        break;
                    }
                } else if (h.number == c.number) {
                    App.Database.DeleteItem (h.ID);
                    arrHistoryItems.Remove (h);
                    break;
                }

            }
            arrCallItems.Add (c);
            HistoryItem htItem = new HistoryItem ();
            htItem.ID = c.ID;
            htItem.contactName = ContactNameWithNumber (c.number);
            if (htItem.contactName == null) {
                htItem.contactName = c.number;
                htItem.number = "Chưa có trong danh bạ";
            } else {
                htItem.number = c.number;
            }
            htItem.timeCall = c.timeCall;
            // The new row goes to the top, matching the newest-first order built by the
            // constructor.
            arrHistoryItems.Insert (0, htItem);
        }

        /// <summary>
        /// Empty names become "No Name"; the item is then inserted before the first entry whose
        /// name sorts after it, or appended, e.g. "Binh" added to "An", "Cuong" lands at index 1.
        /// The list stays sorted only if it already was, and arrWhitelist must already exist.
        /// </summary>
        public void AddWhiteItem(WhiteItem item)
        {
            if (string.IsNullOrEmpty (item.Name)) {
                item.Name = "No Name";
            }
            int index = -1;
            foreach (WhiteItem i in arrWhitelist) {
                if (i.Name.CompareTo (item.Name) > 0) {
                    index = arrWhitelist.IndexOf (i);
                    break;
                }
            }
            if (index >= 0) {
                arrWhitelist.Insert (index, item);
            } else {
                arrWhitelist.Add (item);
            }
        }

        /// <summary>
        /// Same sorted insert as AddWhiteItem; equal names go after existing ones.
        /// </summary>
        public void AddBlackItem(BlackItem item)
        {
            if (string.IsNullOrEmpty (item.Name)) {
                item.Name = "No Name";
            }

            int index = -1;
            foreach (BlackItem i in arrBlacklist) {
                if (i.Name.CompareTo (item.Name) > 0) {
                    index = arrBlacklist.IndexOf (i);
                    break;
                }
            }
            if (index == -1) {
                arrBlacklist.Add (item);
            } else {
                arrBlacklist.Insert (index, item);
            }
        }

        /// <summary>
        /// Matches by Number and removes only the first hit, breaking before the enumeration
        /// continues.
        /// </summary>
        public void RemoveBlackItem(BlackItem item)
        {
            foreach (BlackItem i in arrBlacklist) {
                if (i.Number == item.Number) {
                    arrBlacklist.Remove (i);
                    break;
                }
            }
        }

        public void RemoveWhiteItem(WhiteItem item)
        {
            foreach (WhiteItem i in arrWhitelist) {
                if (i.Number == item.Number) {
                    arrWhitelist.Remove (i);
                    break;
                }
            }
        }

        /// <summary>
        /// Each entry becomes a BlackItem with a fixed icon and goes through the sorted insert, so
        /// input order does not matter.
        /// </summary>
        public void AddBlackItems(List<Msisdn> items)
        {
            foreach (Msisdn item in items) {
                BlackItem blackItem = new BlackItem ();
                blackItem.Name = item.name;
                blackItem.Number = item.msisdn;
                blackItem.Photo = "icon_blacklist.png";
                AddBlackItem (blackItem);
            }
        }

        /// <summary>
        /// Replaces the collection object, so code holding the previous collection keeps the old
        /// contents.
        /// </summary>
        public void AddBlacklist(List<Msisdn> items)
        {
            arrBlacklist = new ObservableCollection<BlackItem> ();
            AddBlackItems (items);
        }

        public void AddWhiteItems(List<Msisdn> items)
        {
            foreach (Msisdn item in items) {
                WhiteItem whiteitem = new WhiteItem ();
                whiteitem.Name = item.name;
                whiteitem.Number = item.msisdn;
                whiteitem.Photo = "icon_blacklist.png";
                AddWhiteItem (whiteitem);
            }
        }

        public void AddWhitelist(List<Msisdn> items)
        {
            arrWhitelist = new ObservableCollection<WhiteItem> ();
            AddWhiteItems (items);
        }

        /// <summary>
        /// Deletes the database row and the displayed row together.
        /// </summary>
        public void RemoveHistoryItem(HistoryItem item)
        {
            App.Database.DeleteItem (item.ID);
            arrHistoryItems.Remove (item);
        }

        public void ClearAddItem()
        {
            foreach (AddItem item in arrAddItems) {
                item.Checked = false;
            }
        }
    }
}
