/*
 * Turns a number the user dials into the string used to place the call, first recording the call
 * in the database and in the in-memory history.
 */
using System;

namespace Pay4MePCL
{
    public static class Caller
    {
        public static String Call(String number)
        {
            
            
            if (string.IsNullOrEmpty (number)) {
                return null;
            }
            CallItem callItem = new CallItem () { 
                number = number, 
                isDialOut = true, 
                timeCall = timeForAndroid (DateTime.Now) 
            };
            // The call is recorded before the digit filter runs, so input that contains no digits
            // is still logged.
            App.Database.SaveItem(callItem);
            App.Contacts.AddCallItem (callItem);

            string s1 = "";
            // Keeps digits only, e.g. "+84 912 345 678" becomes "84912345678", which the next step
            // rewrites to "0912345678".
            for (int i = 0; i < number.Length; ++i) {
                if (number [i] >= '0' && number [i] <= '9') {
                    s1 += number [i];
                }
            }

            // If normalization fails, the raw digit string is used unchanged.
            string s = TContacts.chuanhoaMsisdn (s1, "0");
            if (string.IsNullOrEmpty (s)) {
                s = s1;
            }

            String ret;
            // Prepends the prefix from App.Prefix, or the fixed fallback when that prefix is null
            // or empty.
            if (!string.IsNullOrEmpty (App.Prefix)) {
                ret = App.Prefix + s;
            } else {
                ret = "1566" + s;
            }
            return ret;
        }

        /// <summary>
        /// Produces day/month/year hour:minute; day, month and minute are zero-padded and the hour
        /// is not, so 9 h 7 min gives "9:07".
        /// </summary>
        private static String timeForAndroid(DateTime now)
        {
            return
                    String.Format("{0:D2}/{1:D2}/{2} {3:D}:{4:D2}",
                            now.Day,
                            now.Month,
                            now.Year,
                            now.Hour,
                            now.Minute);
        }
    }
}
