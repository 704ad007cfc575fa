/*
 * Shows the page at App.p4mManager.PolicyUrl in a web view, with an up arrow in the action bar
 * that closes the screen.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Pay4MePCL;

namespace Pay4Me
{
	[Activity (Label = "Trợ giúp")]
	public class WebActivity : Activity
	{
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetContentView (Resource.Layout.WebLayout);
			ActionBar.SetBackgroundDrawable (new Android.Graphics.Drawables.ColorDrawable (Android.Graphics.Color.ParseColor ("#0d5cac")));
			ActionBar.SetHomeButtonEnabled (true);
			ActionBar.SetDisplayHomeAsUpEnabled (true);

			// The URL is read once at creation; a later change of PolicyUrl does not reload this
			// view.
			FindViewById<WebView> (Resource.Id.webView).LoadUrl (App.p4mManager.PolicyUrl);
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
}
