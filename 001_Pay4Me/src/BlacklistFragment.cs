/*
 * Shows the blacklist fetched from the server and lets the user remove entries or open a screen to
 * add new ones. OnCreate and OnActivityResult both await App.p4mManager.GetBlacklist, hand the
 * result to App.Contacts.AddBlacklist, and then show either the list or the empty-state label.
 * BlacklistAdapter keeps no data of its own and reads App.Contacts.arrBlacklist by position. After
 * any change to that shared list, NotifyDataSetChanged is what redraws the rows. Long-pressing a
 * row opens a one-item context menu that removes the entry.
 */
using System;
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
	[Activity (Label = "Blacklist")]			
	public class BlacklistActivity : Activity
	{
		/// <summary>
		/// Reads App.Contacts.arrBlacklist on every draw, so it must be notified after that list
		/// changes.
		/// </summary>
		BlacklistAdapter blackAdapter;
		ListView listview;
		TextView lblText;

		protected override async void OnCreate (Bundle savedInstanceState)
		{
			
			base.OnCreate (savedInstanceState);

			SetContentView(Resource.Layout.BlackList);
			ActionBar.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.ParseColor ("#0d5cac")));
			ActionBar.SetHomeButtonEnabled (true);
			ActionBar.SetDisplayHomeAsUpEnabled (true);

			// Awaited before the list view is wired, so the adapter sees the synced App.Contacts
			// list when it first draws.
			await App.p4mManager.GetBlacklist();
			App.Contacts.AddBlacklist(App.p4mManager.blackList);
			listview=FindViewById<ListView>(Resource.Id.bList_listview);
			blackAdapter=new BlacklistAdapter(this);
			listview.Adapter=blackAdapter;
			// A long-press on a row calls OnCreateContextMenu below with that row's position.
			RegisterForContextMenu(listview);
			lblText = FindViewById<TextView>(Resource.Id.bList_lblBlackText);

			// A count of zero shows the label in place of the list; the two views are always set
			// to opposite visibility.
			if(App.p4mManager.blackList.Count>0){
				lblText.Visibility=ViewStates.Invisible;
				listview.Visibility=ViewStates.Visible;
			}
			else{
				listview.Visibility=ViewStates.Invisible;
				lblText.Visibility=ViewStates.Visible;
			}
		}
		public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
		{
			if (v.Id == Resource.Id.bList_listview)
			{
				AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)menuInfo;
				// Adapter positions map one-to-one onto arrBlacklist, so info.Position picks the
				// pressed entry.
				menu.SetHeaderTitle(App.Contacts.arrBlacklist[info.Position].Name);
				menu.Add(0, 0, 0, "Xoá");
			}
		}
		public override bool OnContextItemSelected(IMenuItem item)
		{
			AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
			// OnContextItemSelected does not check item.ItemId, so selecting the menu's only item
			// deletes the pressed row. The entry is read before removal because positions shift
			// once it is gone.
			var removedItem=App.Contacts.arrBlacklist[info.Position];
			var removedNumber = removedItem.Number;
			// Removal is sent to the server first, then the local mirror is updated; the
			// visibility check that follows reads that mirror.
			App.p4mManager.RemoveBlacklist(removedNumber);
			App.Contacts.RemoveBlackItem(App.Contacts.arrBlacklist[info.Position]);
			// This check reads the local list, not p4mManager.blackList as OnCreate does, because
			// only the local list has been updated here.
			if(App.Contacts.arrBlacklist.Count>0){
				lblText.Visibility=ViewStates.Invisible;
				listview.Visibility=ViewStates.Visible;
				blackAdapter.NotifyDataSetChanged ();
			}
			else{
				listview.Visibility=ViewStates.Invisible;
				lblText.Visibility=ViewStates.Visible;
				blackAdapter.NotifyDataSetChanged ();
			}
			return true;
		}
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			int id = item.ItemId;
			switch (id)
			{
			case Android.Resource.Id.Home:
				this.Finish ();
				return true;
			case Resource.Id.menu_add2list:
				{
					// Add2listActivity receives a "Type" extra of 0. Request code 0 is not
					// inspected in OnActivityResult.
					var intent = new Intent(this, typeof(Add2listActivity));
					Bundle b = new Bundle();
					b.PutInt("Type", 0);
					intent.PutExtras(b);
					StartActivityForResult(intent, 0);
				}
				return true;
			default:
				{
					return base.OnOptionsItemSelected (item);
				}
			}
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.add2list_menu, menu);
			return base.OnCreateOptionsMenu(menu);

		}

		/// <summary>
		/// Runs when Add2listActivity returns. Finish only schedules the close, so the refresh
		/// below still runs after a non-Ok result.
		/// </summary>
		protected override async void OnActivityResult (int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
			if (resultCode != Result.Ok)
				this.Finish();
			//Refresh:
			await App.p4mManager.GetBlacklist();
			App.Contacts.AddBlacklist(App.p4mManager.blackList);

			if(App.p4mManager.blackList.Count>0){
				lblText.Visibility=ViewStates.Invisible;
				listview.Visibility=ViewStates.Visible;
				blackAdapter.NotifyDataSetChanged ();
			}
			else{
				listview.Visibility=ViewStates.Invisible;
				lblText.Visibility=ViewStates.Visible;
			}
		}

	}
	/// <summary>
	/// GetItem returns null and GetItemId returns the position, so callers must work by index into
	/// arrBlacklist.
	/// </summary>
	public class BlacklistAdapter : BaseAdapter
	{
		Activity activity;
		public BlacklistAdapter (Activity activity)
		{
			this.activity = activity;
		}
		public override int Count
		{
			get { return App.Contacts.arrBlacklist.Count; }
		}
		public override Java.Lang.Object GetItem (int position)
		{
			return null;
		}
		public override long GetItemId (int position)
		{
			return position;
		}
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// A recycled row is reused when one is passed in. Both text fields are overwritten
			// every time, so no stale values from a recycled row remain.
			var view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.BlackListItem, parent, false);
			var nameTextView = view.FindViewById<TextView>(Resource.Id.bListItem_name);
			var numberTextView = view.FindViewById<TextView>(Resource.Id.bListItem_number);
			nameTextView.SetText(App.Contacts.arrBlacklist[position].Name, TextView.BufferType.Normal);
			numberTextView.SetText(App.Contacts.arrBlacklist[position].Number, TextView.BufferType.Normal);
			return view;
		}
	}
}
