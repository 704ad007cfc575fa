/*
 * Lists the call history held in App.Contacts.arrHistoryItems inside a fragment. HistoryAdapter
 * binds each entry's name, number and time by position. Tapping a row opens the phone dialer with
 * the number. If the number is empty or equals a fixed text, the contact name is passed to the
 * dialer instead. Long-pressing a row offers a single delete item, which removes the entry through
 * App.Contacts.RemoveHistoryItem.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pay4MePCL;
using Android.Net;

namespace Pay4Me
{
	public class HistoryAdapter : BaseAdapter
	{	
		Activity activity;
		public HistoryAdapter (Activity activity)
		{
			this.activity = activity;
		}
		public override int Count
		{
			// A null list counts as zero rows, so the list view can be shown before the history
			// has loaded.
			get { return (App.Contacts.arrHistoryItems!=null)?App.Contacts.arrHistoryItems.Count:0; }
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
			// Recycled rows are reused, and all three fields are rewritten, so no stale text
			// remains.
			var view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.HistoryItem, parent, false);
			var nameTextView = view.FindViewById<TextView>(Resource.Id.listview_itemName);
			var numberTextView = view.FindViewById<TextView>(Resource.Id.listview_itemNumber);
			var timeCallTextView = view.FindViewById<TextView>(Resource.Id.listview_itemTime);
			nameTextView.SetText(App.Contacts.arrHistoryItems[position].contactName, TextView.BufferType.Normal);
			numberTextView.SetText(App.Contacts.arrHistoryItems[position].number, TextView.BufferType.Normal);
			timeCallTextView.SetText(App.Contacts.arrHistoryItems[position].timeCall, TextView.BufferType.Normal);
			return view;
		}
	}

	public class HistoryFragment : Fragment
	{
		HistoryAdapter historyAdapter;
		ListView lv;

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView (inflater, container, savedInstanceState);
			var view = inflater.Inflate(Resource.Layout.HistoryFragment, container, false);
			historyAdapter = new HistoryAdapter(this.Activity);

			lv = view.FindViewById<ListView> (Resource.Id.historyFragment_listview);
			lv.Adapter =historyAdapter;
			lv.ItemClick += (sender, e) => {
				var historyItem = App.Contacts.arrHistoryItems[e.Position];
				// When number is empty or matches that fixed text, contactName is what gets
				// dialed.
				if(string.IsNullOrEmpty(historyItem.number) || (historyItem.number =="Chưa có trong danh bạ")){
					Dial(historyItem.contactName);
				}
				else
					Dial(historyItem.number);
			};
			RegisterForContextMenu(lv);
			return view;
		}

		public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
		{
			if (v.Id == Resource.Id.historyFragment_listview)
			{
				AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)menuInfo;
				menu.SetHeaderTitle(App.Contacts.arrHistoryItems[info.Position].contactName);
				menu.Add(0, 0, 0, "Xoá");
			}
		}
		/// <summary>
		/// Returns false and starts nothing for a null or empty value. Otherwise it prefixes "tel:"
		/// to the output of Caller.Call and opens the dialer with ActionDial, which fills in the
		/// number without placing the call.
		/// </summary>
		public bool Dial (string number)
		{
			if (string.IsNullOrEmpty (number))
				return false;

			var intent = new Intent (Intent.ActionDial);            
			intent.SetData (Android.Net.Uri.Parse ("tel:" + Caller.Call(number)));
			StartActivity (intent);
			return true;
		}

		public override bool OnContextItemSelected(IMenuItem item)
		{
			// The selected menu item's id is not checked, so any item selected here deletes the
			// pressed row.
			AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
			var removedItem=App.Contacts.arrHistoryItems[info.Position];
			App.Contacts.RemoveHistoryItem(removedItem);
			// Reassigning the same adapter makes the list view rebuild its rows from the shortened
			// list.
			lv.Adapter=historyAdapter;
			return true;
		}
	}	
}
