/*
 * Binds App.Contacts.arrWhitelist to a list view by position. It reuses the blacklist row layout
 * and its two view ids for name and number. GetItem returns null and the item id is the position,
 * so callers work by index into arrWhitelist.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pay4MePCL;

namespace Pay4Me
{
	public class WhitelistAdapter : BaseAdapter
	{
		Activity activity;
		public WhitelistAdapter (Activity activity)
		{
			this.activity = activity;
		}
		public override int Count
		{
			get { return App.Contacts.arrWhitelist.Count; }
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
			// A recycled row is reused when given, and both fields are overwritten every time.
			var view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.BlackListItem, parent, false);
			var nameTextView = view.FindViewById<TextView>(Resource.Id.bListItem_name);
			var numberTextView = view.FindViewById<TextView>(Resource.Id.bListItem_number);
			nameTextView.SetText(App.Contacts.arrWhitelist[position].Name, TextView.BufferType.Normal);
			numberTextView.SetText(App.Contacts.arrWhitelist[position].Number, TextView.BufferType.Normal);
			return view;
		}
	}
}
