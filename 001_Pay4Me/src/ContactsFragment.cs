/*
 * Shows the device's phone contacts in a searchable list and opens the dialer for a tapped entry.
 * Creating the fragment asks for the read-contacts permission. Once it is granted, either on
 * resume through ShowContacts or in the permission callback, FillContacts reads phone rows into
 * the static MainActivity.contactList. App.InitContacts then builds App.Contacts from that list,
 * and a new ContactsAdapter is bound to App.Contacts.arrContacts. Search text changes narrow that
 * array into listContact and push it into the adapter, so taps index the filtered list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Support.Design.Widget;
using Android.Database;
using Android.OS;

using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using android = Android;

using Android.Support.V4.App;

using Android.Support.V4.Content;
using Pay4MePCL;

namespace Pay4Me
{
    public class ContactsFragment : Android.App.Fragment, ActivityCompat.IOnRequestPermissionsResultCallback
    {
        /// <summary>
        /// Request code sent with the permission request and matched in OnRequestPermissionsResult,
        /// so this request can be told apart from others.
        /// </summary>
        readonly static int REQUEST_CONTACTS = 0;
        /// <summary>
        /// Root of the contacts layout, used as the anchor view for the permission result
        /// snackbars.
        /// </summary>
        View layout;
        static string[] PERMISSIONS_CONTACT = { Android.Manifest.Permission.ReadContacts };

        public string TAG
        {
            get { return "ContactsFragment"; }
        }
        private SearchView searchView;
        private ContactsAdapter contactsAdapter;
        private ListView contactsListView;
        /// <summary>
        /// Entries currently shown: either the full App.Contacts.arrContacts or a filtered copy
        /// from FilterContacts.
        /// </summary>
        private List<PhoneContactInfo> listContact;

        /// <summary>
        /// Starts the system permission request only when read-contacts is not yet granted; the
        /// answer arrives later in OnRequestPermissionsResult. The View argument is not read, so
        /// callers pass null.
        /// </summary>
        public async void RequestPermission(View v)
        {
            Log.Info(TAG, "Show contacts button pressed. Checking permissions.");
            if (ContextCompat.CheckSelfPermission(Activity, Android.Manifest.Permission.ReadContacts) != (int)Permission.Granted)
            {
                Log.Info(TAG, "Contact permissions has NOT been granted. Requesting permissions.");
                ActivityCompat.RequestPermissions(Activity, PERMISSIONS_CONTACT, REQUEST_CONTACTS);
            }
        }

        /// <summary>
        /// Runs on every resume. When permission is held, it rebuilds App.Contacts and binds a
        /// fresh adapter, which shows the full list again even if search text remains. FillContacts
        /// must run first so that MainActivity.contactList is filled before App.InitContacts reads
        /// it. Without permission, nothing is bound.
        /// </summary>
        public void ShowContacts(View v)
        {
            Log.Info(TAG, "Show contacts button pressed. Checking permissions.");
            if (ContextCompat.CheckSelfPermission(Activity, Android.Manifest.Permission.ReadContacts) == (int)Permission.Granted)
            {
                Log.Info(TAG, "Contact permissions have already been granted. Displaying contact details.");
                FillContacts();
                App.InitContacts(MainActivity.contactList);
                if (App.Contacts != null)
                {
                    listContact = App.Contacts.arrContacts;
                    contactsAdapter = new ContactsAdapter(Activity, listContact);
                    contactsListView.Adapter = contactsAdapter;
                }
            }
        }
        /// <summary>
        /// When Android reports that a rationale should be shown, the request is simply repeated.
        /// Otherwise a dialog offers two choices: open this app's details page in system settings,
        /// where the permission can be switched on by hand, or close.
        /// </summary>
        void RequestContactsPermissions()
        {

            if (ActivityCompat.ShouldShowRequestPermissionRationale(Activity, Android.Manifest.Permission.ReadContacts))
            {
                Log.Debug(TAG, "Displaying contacts permission rationale to provide additional context.");

                ActivityCompat.RequestPermissions(Activity, PERMISSIONS_CONTACT, REQUEST_CONTACTS);
            }
            else
            {
                Log.Debug(TAG, "Else");
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(Activity);
                alert.SetTitle("Pay For Me");
                alert.SetMessage("Cho phép truy cập danh bạn để sử dụng tính năng?");
                

                alert.SetPositiveButton("CÀI ĐẶT", (senderAlert, args) =>
                {

                    // The package: URI limits the settings screen to this app's own package name.
                    Intent intent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings, Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName));
                    this.StartActivity(intent);
                });

                alert.SetNegativeButton("ĐÓNG", (senderAlert, args) =>
                {
                    return;
                });
                alert.Show();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Results for other request codes go to the base implementation unchanged.
            if (requestCode == REQUEST_CONTACTS)
            {
                Log.Info(TAG, "Received response for contact permissions request.");

                // On a grant, this follows the same fill, init and bind sequence as ShowContacts
                // and then confirms with a snackbar; on a denial, only a snackbar is shown.
                if (PermissionUtil.VerifyPermissions(grantResults))
                {
                    FillContacts();
                    App.InitContacts(MainActivity.contactList);
                    if (App.Contacts != null)
                    {
                        listContact = App.Contacts.arrContacts;
                        contactsAdapter = new ContactsAdapter(Activity, listContact);
                        contactsListView.Adapter = contactsAdapter;
                    }
                    // All required permissions have been granted, display contacts fragment.
                    Snackbar.Make(layout, Resource.String.contacts_permission_granted,
                        Snackbar.LengthShort).Show();
                }
                else
                {
                    Log.Info(TAG, "Contacts permissions were NOT granted.");
                    Snackbar.Make(layout, Resource.String.contacts_permissions_not_granted,
                        Snackbar.LengthShort).Show();
                }

            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        public void FillContacts()
        {
            // MainActivity.contactList is static, so the phone query runs once per process. Later
            // calls, including those from ShowContacts on each resume, reuse the stored list;
            // setting it to null forces a reload.
            if (MainActivity.contactList != null)
            {
                return;
            }
            android.Net.Uri ContactUri = ContactsContract.Contacts.ContentUri;
            android.Net.Uri PhoneUri = android.Provider.ContactsContract.CommonDataKinds.Phone.ContentUri;

            string[] requestedPhoneFields =
            {
          android.Provider.ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Id,
          android.Provider.ContactsContract.CommonDataKinds.Phone.InterfaceConsts.DisplayName,
          android.Provider.ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Number,
          android.Provider.ContactsContract.CommonDataKinds.Phone.InterfaceConsts.PhotoId};

            string[] requestedContactFields =
            {
          android.Provider.ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Id, android.Provider.ContactsContract.CommonDataKinds.Phone.InterfaceConsts.PhotoId};
            // LoadInBackground is called directly, so the query runs synchronously on the calling
            // thread rather than through a loader callback.
            Android.Content.CursorLoader cursorLoader = new Android.Content.CursorLoader(this.Context, PhoneUri, requestedPhoneFields, null, null, null);


            android.Database.ICursor phonesCursor = (android.Database.ICursor)cursorLoader.LoadInBackground();
            // The list is created before iterating, so an empty cursor leaves an empty, non-null
            // list, and FillContacts will not query again.
            MainActivity.contactList = new List<PhoneContactInfo>();
            if (phonesCursor.MoveToFirst())
            {
                do
                {
                    // Columns are read by the names in requestedPhoneFields, in the order Id,
                    // DisplayName, Number, PhotoId.
                    PhoneContactInfo phoneContact = new PhoneContactInfo
                    {
                        phoneContactID = phonesCursor.GetLong(phonesCursor.GetColumnIndex(requestedPhoneFields[0])),
                        contactName = phonesCursor.GetString(phonesCursor.GetColumnIndex(requestedPhoneFields[1])),
                        contactNumber = phonesCursor.GetString(phonesCursor.GetColumnIndex(requestedPhoneFields[2])),
                        photoId = phonesCursor.GetString(phonesCursor.GetColumnIndex(requestedPhoneFields[3])),
                    };
                    android.Net.Uri contactUri = android.Net.Uri.WithAppendedPath(ContentUris.WithAppendedId(android.Provider.ContactsContract.Contacts.ContentUri, phoneContact.phoneContactID), android.Provider.ContactsContract.Contacts.Photo.ContentDirectory);
                    // A row that has a photo gets its photoId replaced by a URI pointing at the
                    // photo directory under phoneContactID; rows without a photo keep null.
                    if (phoneContact.photoId != null)
                    {
                        phoneContact.photoId = contactUri.ToString();
                    }
                    // The stripped number is passed through TContacts.chuanhoaMsisdn with prefix
                    // 84, and the row is kept only when validMsisdnVelrania accepts the result.
                    // The stored contactNumber stays the stripped form, not the chuanhoaMsisdn
                    // output.
                    phoneContact.contactNumber = ReplaceNumber(phoneContact.contactNumber);
                    if (TContacts.validMsisdnVelrania(TContacts.chuanhoaMsisdn(phoneContact.contactNumber, prefix: "84")))
                        MainActivity.contactList.Add(phoneContact);
                } while (phonesCursor.MoveToNext());
            }
            phonesCursor.Close();
        }
        /// <summary>
        /// Keeps only '+' and the digits 0 to 9, in their original order, and drops spaces, dashes
        /// and brackets; for example, "+1 (23) 4-5" becomes "+12345". Null input returns null, and
        /// input with none of those characters returns an empty string.
        /// </summary>
        private String ReplaceNumber(String numberIn)
        {
            String number = "";

            if (numberIn != null)
            {
                for (int i = 0; i < numberIn.Length; i++)
                {
                    if (numberIn[i] == '+' || (numberIn[i] <= '9' && numberIn[i] >= '0'))
                    {
                        number = number + numberIn[i];
                    }
                }
                return number;
            }
            return null;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Asks for permission as soon as the fragment is created, so the system dialog can
            // appear before the view is shown.
            RequestPermission(null);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View v = inflater.Inflate(Resource.Layout.tab_main, container, false);

            layout = v.FindViewById(Resource.Id.layout_contacts);
            contactsListView = v.FindViewById<ListView>(Resource.Id.listview_contacts);

            // Binds straight away when App.Contacts already exists from an earlier load, so the
            // list is not empty until the next resume.
            if (App.Contacts != null)
            {
                listContact = App.Contacts.arrContacts;
                contactsAdapter = new ContactsAdapter(Activity, listContact);
                contactsListView.Adapter = contactsAdapter;
            }
            // The position is looked up in the adapter's own list, which matches the filtered rows
            // on screen rather than the full array.
            contactsListView.ItemClick += (sender, e) =>
            {
                PhoneContactInfo contact = contactsAdapter.GetContactItem(e.Position);
                Dial(contact.contactNumber);
            };

            searchView = v.FindViewById<SearchView>(Resource.Id.edt_search);
            searchView.QueryTextChange += OnTextChange;

            // A click moves focus to the search box, and when focus is taken the activity asks for
            // the soft keyboard to be shown.
            searchView.Click += (object sender, EventArgs e) =>
            {
                Console.WriteLine("searchView OnClicked!");
                if (searchView.RequestFocus())
                {
                    Activity.Window.SetSoftInputMode(SoftInput.StateVisible);
                }
            };

            return v;
        }
        public override void OnResume()
        {
            base.OnResume();

            this.ShowContacts(null);
        }
        /// <summary>
        /// Returns false and does nothing for a null or empty number. Otherwise the number goes
        /// through Caller.Call, and the result is placed in a tel: URI with ActionDial, which opens
        /// the dialer pre-filled rather than placing the call.
        /// </summary>
        public bool Dial(string number)
        {
            if (string.IsNullOrEmpty(number))
                return false;

            string s = Caller.Call(number);
            var callIntent = new Intent(Intent.ActionDial);
            callIntent.SetData(Android.Net.Uri.Parse("tel:" + s));
            StartActivity(callIntent);
            return true;
        }
        void OnTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            FilterContacts(e.NewText);
        }

        /// <summary>
        /// Does nothing until both App.Contacts and an adapter exist, and blank or whitespace text
        /// restores the full array. Otherwise leading spaces are trimmed, and an entry matches when
        /// its name contains the text ignoring case or its number contains the text as typed.
        /// Entries with an empty name or number never match. For example, " an" becomes "an" and
        /// matches the name "Anna".
        /// </summary>
        private void FilterContacts(string filter)
        {
            if (App.Contacts == null || contactsAdapter == null)
                return;

            if (string.IsNullOrWhiteSpace(filter))
            {
                listContact = App.Contacts.arrContacts;
            }
            else
            {
                var tmp = filter.TrimStart(' ');
                listContact = App.Contacts.arrContacts.Where(x =>
                    !string.IsNullOrEmpty(x.contactName) &&
                    !string.IsNullOrEmpty(x.contactNumber) &&
                   (x.contactName.ToLower().Contains(tmp.ToLower()) ||
                    x.contactNumber.Contains(tmp))
                 ).ToList();
            }

            contactsAdapter.SetList(listContact);

        }
    }
}
