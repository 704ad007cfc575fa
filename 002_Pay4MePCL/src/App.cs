/*
 * Static application state shared across the library: the manager for server calls, the stored
 * login row, the call database and the contact cache. InitApp must run after Database is assigned,
 * because it reads login row 0 and the TContacts constructor loads the stored calls from it.
 * Prefix prefers the stored login row and falls back to the value the manager holds from the
 * server config.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Net.Http;

namespace Pay4MePCL
{
    public static class App
    {
        public static P4MManager p4mManager { get; private set; }
        public static LoginItemDB loginitem { get; private set; }
        public static bool BackFromInput { get; set; }
        public static iNetworkInfo networkInfo { get; set; }
        public static String DeviceId { set; get; }
        public static String FcmToken { set; get; }

        public static void InitApp ()
        {
            loginitem = App.Database.GetLoginItem (0);
            p4mManager = new P4MManager (new RestService ());
            contacts = new TContacts ();
        }

        /// <summary>
        /// Creates the contact cache lazily if InitApp has not run yet, then hands it the device
        /// contacts.
        /// </summary>
        public static void InitContacts (List<PhoneContactInfo> arrContactsInfo)
        {
            if (contacts == null) {
                contacts = new TContacts ();
            }
            contacts.InitContacts (arrContactsInfo);
        }

        public static String Prefix {
            get {
                if (loginitem != null) {
                    return loginitem.prefix;
                } else {
                    return p4mManager.Prefix;
                }
            }
            // Changes only the in-memory login row and does nothing when no row was loaded;
            // nothing is written to the database here.
            set {
                if (loginitem != null) {
                    loginitem.prefix = value;
                }
            }
        }

        private static TContacts contacts;

        public static IHistoryDatabase Database { get; set; }
        public static TContacts Contacts {
            get {
                return contacts;        
            }
        }

    }
}
