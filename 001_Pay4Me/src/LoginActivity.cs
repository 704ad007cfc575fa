/*
 * Handles the first step of activation, in which the user types a phone number and taps Continue.
 * After a network check, the number goes to App.p4mManager.Activate. If that succeeds, OtpActivity
 * starts for a result. If it fails, the manager's ErrorMessage is shown. When OtpActivity reports
 * Ok, this activity finishes too, so both screens close together.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Pay4MePCL;
using Result = Android.App.Result;
using Android.Graphics.Drawables;
using Android.Graphics;
using Java.Lang;

namespace Pay4Me
{
	[Activity (Label = "Đăng nhập")]			
	public class LoginActivity : Activity
	{
		Button btnContinue;
		EditText inputNumber;
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetContentView(Resource.Layout.loginLayout);

			ActionBar.SetBackgroundDrawable(new ColorDrawable(Color.ParseColor ("#0d5cac")));
			ActionBar.SetHomeButtonEnabled (true);
			ActionBar.SetDisplayHomeAsUpEnabled (true);


			btnContinue = FindViewById<Button> (Resource.Id.loginFragment_btnContinue);
			btnContinue.Click += OnContinueClicked;

			inputNumber = FindViewById<EditText> (Resource.Id.loginFragment_inputNumber);
			// The soft keyboard is forced visible only if the number field actually took focus.
			if (inputNumber.RequestFocus ()) {
				Window.SetSoftInputMode (SoftInput.StateAlwaysVisible);
			}
		}
		async private void OnContinueClicked(object sender, EventArgs e)
		{
			// Disabled to block repeat taps while a request is pending. Every exit path below
			// turns it back on.
			btnContinue.Enabled = false;
			//Kiểm tra mạng
			if (!App.networkInfo.IsNetworkAvailable ()) {
				Disp.DisplayAlert (this, "Thông báo", "Vui lòng kết nối mạng và thử lại", "OK");
				btnContinue.Enabled = true;
				return;
			}

			// A false result means the code was not sent, and the reason is read from
			// App.p4mManager.ErrorMessage.
			var okSent=await App.p4mManager.Activate (inputNumber.Text);
			if (okSent)
			{
				Intent i = new Intent(this, typeof(OtpActivity));
				StartActivityForResult (i, 0);
			}
			else
				Disp.DisplayAlert(this, "Thông báo", App.p4mManager.ErrorMessage, "OK");
			btnContinue.Enabled = true;
		}

		protected override void OnActivityResult (int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
			// OtpActivity sets Ok only after the code is accepted. Any other result, such as
			// pressing back, keeps this screen open so the number can be retried.
			if (resultCode == Result.Ok) {
				Finish ();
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
