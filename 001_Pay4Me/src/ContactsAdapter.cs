/*
 * Binds a list of PhoneContactInfo entries to an Android list view, one row per entry showing name
 * and number. The owner passes the list in at construction and can swap it later through SetList,
 * which triggers a redraw. GetView reuses recycled rows and fills them from whichever list is
 * current.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Media;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pay4MePCL;

namespace Pay4Me
{
    public class ContactsAdapter : BaseAdapter
    {
        Activity activity;
        List<PhoneContactInfo> myList;
        public ContactsAdapter(Activity activity, List<PhoneContactInfo> contacts)
        {
            this.activity = activity;
            this.myList = contacts;
        }

        /// <summary>
        /// A null list counts as empty, so the list view shows no rows instead of failing.
        /// </summary>
        public override int Count
        {
            get
            {
                if (myList != null)
                    return myList.Count;
                return 0;
            }
        }

        /// <summary>
        /// Indexes the current list, which after SetList may be a filtered subset, so positions
        /// match the rows on screen.
        /// </summary>
        public PhoneContactInfo GetContactItem(int position)
        {
            return myList[position];
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }
        public override long GetItemId(int position)
        {
            return App.Contacts.arrContacts[position].phoneContactID;
        }
        /// <summary>
        /// Replacing the reference alone would leave the list view drawing stale rows;
        /// NotifyDataSetChanged makes it query Count and GetView again.
        /// </summary>
        public void SetList(List<PhoneContactInfo> contacts)
        {
            this.myList = contacts;
            NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // A row is inflated only when no recycled row is supplied; attachToRoot is false
            // because the list view attaches the returned row itself.
            if (view == null)
                view = activity.LayoutInflater.Inflate(
                                       Resource.Layout.ContactRow,
                                       parent, false);

            if (myList != null && myList.Count > 0)
            {
                    var textName = view.FindViewById<TextView>(Resource.Id.textContactRowName);
                    var textNumber = view.FindViewById<TextView>(Resource.Id.textContactRowNumber);


                textName.Text = myList[position].contactName;
                textNumber.Text = myList[position].contactNumber;
            }
            return view;
        }
    }
}
