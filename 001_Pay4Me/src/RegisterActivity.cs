/*
 * Lists the available service packages and registers the one the user selects. Packages come
 * synchronously from App.p4mManager.GetPackages before the layout is set. They are shown through
 * RegisterAdapter, and tapping a row stores its index in the adapter's Checked property. Register
 * sends that package's package_name. Success is then read from App.p4mManager.IsRegister. A
 * success dialog closes the activity when its button is pressed.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Pay4MePCL;
namespace Pay4Me
{
	[Activity (Label = "Đăng ký dịch vụ")]			
	public class RegisterActivity : Activity
	{
		Button btnRegister;
		List<Package> listPackages;
		ListView lv;
		RegisterAdapter regAdapter;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			
			base.OnCreate (savedInstanceState);

			listPackages=App.p4mManager.GetPackages();
			SetContentView(Resource.Layout.regLayout);
			ActionBar.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.ParseColor ("#0d5cac")));
			ActionBar.SetHomeButtonEnabled (true);
			ActionBar.SetDisplayHomeAsUpEnabled (true);

			btnRegister = FindViewById<Button> (Resource.Id.regFragment_btnRegister);
			btnRegister.Click += OnRegisterClicked;
			lv = FindViewById<ListView> (Resource.Id.regFragment_lView);
			regAdapter = new RegisterAdapter(this, listPackages);
			lv.Adapter = regAdapter;
			lv.ItemClick += (sender, e) => {
				// The stored position is the index used to pick the package when Register is
				// tapped.
				regAdapter.Checked=e.Position;
			};
		}

		async private void OnRegisterClicked (object sender, EventArgs e)
		{
			btnRegister.Enabled = false;
			//Kiểm tra mạng
			if (!App.networkInfo.IsNetworkAvailable ()) {
				Disp.DisplayAlert (this, "Thông báo", "Vui lòng kết nối mạng và thử lại", "OK");
				btnRegister.Enabled = true;
				return;
			}
			// listPackages is the same list given to the adapter, so Checked indexes it directly.
			Package pack=listPackages[regAdapter.Checked];
			await App.p4mManager.Register (pack.package_name);
			// The result comes from the manager's IsRegister flag, not from Register's return
			// value.
			if (!App.p4mManager.IsRegister) {
				Disp.DisplayAlert (this, "Thông báo", App.p4mManager.ErrorMessage, "OK");
				// Re-enabled only on failure. After success it stays disabled until the dialog
				// closes the activity.
				btnRegister.Enabled = true;
			}
			else {
				AlertDialog.Builder alert = new AlertDialog.Builder (this);
				alert.SetMessage("Bạn đã đăng ký thành công dịch vụ Pay For Me");  
				alert.SetPositiveButton("OK", (senderAlert, args) => {
					Finish ();
				});
				alert.Create().Show(); 
			}
		}
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			var id = item.ItemId;
			if (id == Android.Resource.Id.Home)
			{
				this.Finish ();
				return true;
			}
			return base.OnOptionsItemSelected (item);
		}
	}
}
