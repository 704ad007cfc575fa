/*
 * Fetches the allowed list from the server, copies it into App.Contacts.arrWhitelist and shows it,
 * or a text label when it is empty. The adapter reads arrWhitelist directly, so every change goes
 * through App.Contacts and is then drawn by ShowList. Adding happens in Add2listActivity, and only
 * its Result.Ok answer makes this screen fetch the list again.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pay4MePCL;
using Result = Android.App.Result;

namespace Pay4Me
{
	/// <summary>
	/// The allowed list, as BlacklistActivity is the blocked one: shown from the server, long
	/// press removes a number, the options item adds contacts through Add2listActivity.
	/// </summary>
	[Activity (Label = "Whitelist")]
	public class WhitelistActivity : Activity
	{
		WhitelistAdapter whiteAdapter;
		ListView listview;
		TextView lblText;

		protected override async void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// Reuses the blocked list's layout, so the views here carry the bList_ ids.
			SetContentView (Resource.Layout.BlackList);
			ActionBar.SetBackgroundDrawable (new Android.Graphics.Drawables.ColorDrawable (Android.Graphics.Color.ParseColor ("#0d5cac")));
			ActionBar.SetHomeButtonEnabled (true);
			ActionBar.SetDisplayHomeAsUpEnabled (true);

			// The list view, adapter and label are wired only after this fetch has finished.
			await App.p4mManager.GetWhitelist ();
			App.Contacts.AddWhitelist (App.p4mManager.whiteList);
			listview = FindViewById<ListView> (Resource.Id.bList_listview);
			whiteAdapter = new WhitelistAdapter (this);
			listview.Adapter = whiteAdapter;
			RegisterForContextMenu (listview);
			lblText = FindViewById<TextView> (Resource.Id.bList_lblBlackText);
			ShowList ();
		}

		void ShowList ()
		{
			whiteAdapter.NotifyDataSetChanged ();
			// Exactly one of the two views is visible: the list when it has items, otherwise the
			// label.
			if (App.Contacts.arrWhitelist.Count > 0) {
				lblText.Visibility = ViewStates.Invisible;
				listview.Visibility = ViewStates.Visible;
			} else {
				listview.Visibility = ViewStates.Invisible;
				lblText.Visibility = ViewStates.Visible;
			}
		}

		public override void OnCreateContextMenu (IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
		{
			if (v.Id == Resource.Id.bList_listview) {
				AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)menuInfo;
				menu.SetHeaderTitle (App.Contacts.arrWhitelist [info.Position].Name);
				// The single entry has id 0; OnContextItemSelected does not check the id, since
				// this is the only entry.
				menu.Add (0, 0, 0, "Xoá");
			}
		}

		public override bool OnContextItemSelected (IMenuItem item)
		{
			AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
			// The item is taken by position before it leaves the shared list, because removing it
			// shifts the later rows up.
			var removedItem = App.Contacts.arrWhitelist [info.Position];
			App.p4mManager.RemoveWhitelist (removedItem.Number);
			App.Contacts.RemoveWhiteItem (removedItem);
			ShowList ();
			return true;
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
			case Android.Resource.Id.Home:
				this.Finish ();
				return true;
			case Resource.Id.menu_add2list:
				{
					var intent = new Intent (this, typeof(Add2listActivity));
					Bundle b = new Bundle ();
					// Type 1 tells Add2listActivity that the numbers belong on the allowed list.
					b.PutInt ("Type", 1);
					intent.PutExtras (b);
					// Request code 0 is not checked in OnActivityResult; only the result code
					// decides.
					StartActivityForResult (intent, 0);
				}
				return true;
			default:
				return base.OnOptionsItemSelected (item);
			}
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.add2list_menu, menu);
			return base.OnCreateOptionsMenu (menu);
		}

		protected override async void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
			// Add2listActivity sets Ok only when the server accepted the numbers; leaving it
			// through Up keeps the list as shown.
			if (resultCode == Result.Ok) {
				await App.p4mManager.GetWhitelist ();
				App.Contacts.AddWhitelist (App.p4mManager.whiteList);
				ShowList ();
			}
		}
	}
}
