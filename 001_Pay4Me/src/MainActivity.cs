using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Pay4MePCL;

namespace Pay4Me
{
	/// <summary>
	/// The start: joins the core to this device (network, database, device id), then shows the
	/// contacts, keypad, history and settings tabs, and logs in again with a stored login.
	/// </summary>
	[Activity (Label = "Pay4Me", MainLauncher = true)]
	public class MainActivity : Activity
	{
		public static ConnectivityManager ConnectivityManager;
		public static List<PhoneContactInfo> contactList;
		ContactsFragment contactsFragment;

		protected override async void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			ConnectivityManager = (ConnectivityManager)GetSystemService (ConnectivityService);
			App.networkInfo = new MyNetworkInfo ();
			App.Database = new HistoryDatabase ();
			App.DeviceId = Settings.Secure.GetString (ContentResolver, Settings.Secure.AndroidId);
			App.InitApp ();

			SetContentView (Resource.Layout.Main);
			ActionBar.SetBackgroundDrawable (new Android.Graphics.Drawables.ColorDrawable (Android.Graphics.Color.ParseColor ("#0d5cac")));
			ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
			contactsFragment = new ContactsFragment ();
			AddTab ("Danh bạ", contactsFragment);
			AddTab ("Bàn phím", new CallFragment ());
			AddTab ("Lịch sử", new HistoryFragment ());
			AddTab ("Cài đặt", new SettingsFragment ());

			await App.p4mManager.GetConfig ();
			if (App.loginitem != null) {
				await App.p4mManager.Login (App.loginitem.accountId, App.loginitem.authenticationId);
			}
		}

		void AddTab (string text, Fragment fragment)
		{
			var tab = ActionBar.NewTab ();
			tab.SetText (text);
			tab.TabSelected += (sender, e) => e.FragmentTransaction.Replace (Resource.Id.fragmentContainer, fragment);
			ActionBar.AddTab (tab);
		}

		// The contacts permission is asked through this activity, so its answer is handed on to
		// the contacts tab.
		public override void OnRequestPermissionsResult (int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		{
			contactsFragment.OnRequestPermissionsResult (requestCode, permissions, grantResults);
		}
	}
}
