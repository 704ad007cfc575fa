/*
 * Lets the user tick contacts and sends the ticked ones to the server as one list. The rows are
 * the shared App.Contacts.arrAddItems themselves: a tap flips an item's Checked flag and the
 * adapter redraws from those same items, so the screen and the model never hold separate copies.
 * On success the shared items are cleared and the activity finishes with Result.Ok, which is what
 * the calling list screen waits for before it fetches its list again.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pay4MePCL;
using Result = Android.App.Result;

namespace Pay4Me
{
	/// <summary>
	/// Picks contacts for a list: Type 0 adds them to the blocked list, Type 1 to the allowed list.
	/// A tap checks or unchecks a row; the add button sends the checked ones.
	/// </summary>
	[Activity (Label = "Thêm số")]
	public class Add2listActivity : Activity
	{
		int type;
		Button btnAdd;
		Add2listAdapter addAdapter;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// Bundle.GetInt gives 0 for a missing key, so an intent without "Type" is handled as
			// the blocked list.
			type = Intent.Extras.GetInt ("Type");
			SetContentView (Resource.Layout.Add2list);
			ActionBar.SetBackgroundDrawable (new Android.Graphics.Drawables.ColorDrawable (Android.Graphics.Color.ParseColor ("#0d5cac")));
			ActionBar.SetHomeButtonEnabled (true);
			ActionBar.SetDisplayHomeAsUpEnabled (true);

			ListView listview = FindViewById<ListView> (Resource.Id.add2list_listview);
			addAdapter = new Add2listAdapter (this);
			listview.Adapter = addAdapter;
			listview.ItemClick += (sender, e) => {
				AddItem item = App.Contacts.arrAddItems [e.Position];
				item.Checked = !item.Checked;
				addAdapter.NotifyDataSetChanged ();
			};
			btnAdd = FindViewById<Button> (Resource.Id.add2list_btnAdd);
			btnAdd.Click += OnAddClicked;
		}

		async private void OnAddClicked (object sender, EventArgs e)
		{
			// Disabled while the request is awaited so a second tap cannot post the same list
			// twice; each path out of this method turns it back on.
			btnAdd.Enabled = false;
			//Kiểm tra mạng
			if (!App.networkInfo.IsNetworkAvailable ()) {
				Disp.DisplayAlert (this, "Thông báo", "Vui lòng kết nối mạng và thử lại", "OK");
				btnAdd.Enabled = true;
				return;
			}
			// Only ticked items go in; with nothing ticked, an empty list is still posted.
			List<Msisdn> list = new List<Msisdn> ();
			foreach (AddItem item in App.Contacts.arrAddItems) {
				if (item.Checked) {
					list.Add (new Msisdn { msisdn = TContacts.chuanhoaMsisdn (item.Number), name = item.Name });
				}
			}
			// Type 0 posts to the blocked list and any other value to the allowed list;
			// WhitelistActivity passes 1, so its numbers go through Add2Whitelist.
			bool isAdded = (type == 0) ? await App.p4mManager.Add2Blacklist (list) : await App.p4mManager.Add2Whitelist (list);
			if (isAdded) {
				// Cleared only after success, so after a failure the ticks stay in place and the
				// user can tap again.
				App.Contacts.ClearAddItem ();
				SetResult (Result.Ok);
				Finish ();
			} else {
				Disp.DisplayAlert (this, "Thông báo", App.p4mManager.ErrorMessage, "OK");
			}
			btnAdd.Enabled = true;
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home) {
				this.Finish ();
				return true;
			}
			return base.OnOptionsItemSelected (item);
		}
	}

	public class Add2listAdapter : BaseAdapter
	{
		Activity activity;
		public Add2listAdapter (Activity activity)
		{
			this.activity = activity;
		}
		public override int Count
		{
			get { return App.Contacts.arrAddItems.Count; }
		}
		public override Java.Lang.Object GetItem (int position)
		{
			return null;
		}
		public override long GetItemId (int position)
		{
			return position;
		}
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			// Every field is set on each bind, so a recycled row never keeps the previous item's
			// tick or text.
			var view = convertView ?? activity.LayoutInflater.Inflate (Resource.Layout.Add2listItem, parent, false);
			AddItem item = App.Contacts.arrAddItems [position];
			view.FindViewById<CheckBox> (Resource.Id.add2listItem_check).Checked = item.Checked;
			view.FindViewById<TextView> (Resource.Id.add2listItem_name).SetText (item.Name, TextView.BufferType.Normal);
			view.FindViewById<TextView> (Resource.Id.add2listItem_number).SetText (item.Number, TextView.BufferType.Normal);
			return view;
		}
	}
}
