/*
 * Lists the packages given at construction as radio rows, with one row marked: the row whose
 * position equals Checked. Setting Checked redraws the list, so the old row loses its mark and the
 * new one gains it.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Pay4MePCL;

namespace Pay4Me
{
	/// <summary>
	/// One row per package (its description and price); Checked is the chosen row, shown as chosen.
	/// </summary>
	public class RegisterAdapter : BaseAdapter
	{
		Activity activity;
		List<Package> packages;
		/// <summary>
		/// Starts at 0, so the first package shows as chosen until Checked is set; a value outside
		/// 0 to Count-1 marks no row.
		/// </summary>
		int isChecked;

		public RegisterAdapter (Activity activity, List<Package> packages)
		{
			this.activity = activity;
			this.packages = packages;
		}

		public int Checked {
			get { return isChecked; }
			set {
				isChecked = value;
				NotifyDataSetChanged ();
			}
		}

		public override int Count
		{
			get { return packages.Count; }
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
			var view = convertView ?? activity.LayoutInflater.Inflate (Resource.Layout.RegisterItem, parent, false);
			view.FindViewById<RadioButton> (Resource.Id.regItem_check).Checked = (position == isChecked);
			view.FindViewById<TextView> (Resource.Id.regItem_desc).SetText (packages [position].package_desc, TextView.BufferType.Normal);
			view.FindViewById<TextView> (Resource.Id.regItem_price).SetText (packages [position].price, TextView.BufferType.Normal);
			return view;
		}
	}
}
