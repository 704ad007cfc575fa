/*
 * Handles the second step of activation: the user enters the code they received, and
 * ActivateWithCode checks it. On success, Ok goes back to LoginActivity and this screen closes.
 * The resend button is locked by a 30-second countdown driven by a System.Timers.Timer. The timer
 * keeps ticking until OnDestroy, and resetting _countSeconds restarts the countdown. Timer ticks
 * run off the UI thread, so every change to the button is posted back to it.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Java.Lang;
using Pay4MePCL;
using Result = Android.App.Result;
using Android.Content.Res;
using Android.Text;
using System.Threading;
using System.Timers;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace Pay4Me
{
	[Activity (Label = "Nhập mã OTP")]			
	public class OtpActivity : Activity
	{
		Button btnFinish;
		EditText inputOtp;
		Button btnResend;
		System.Timers.Timer _timer;
		/// <summary>
		/// Seconds left before resend is allowed. The timer lowers it, and a resend sets it back to
		/// 30.
		/// </summary>
		int _countSeconds=30;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetContentView(Resource.Layout.otpLayout);

			ActionBar.SetBackgroundDrawable(new ColorDrawable(Color.ParseColor ("#0d5cac")));

			btnFinish = FindViewById<Button> (Resource.Id.otpFragment_btnFinish);
			btnFinish.Click += OnFinishClicked;
			btnResend = FindViewById<Button> (Resource.Id.otpFragment_btnResend);
			btnResend.Click += OnResendClicked;
			inputOtp = FindViewById<EditText> (Resource.Id.otpFragment_inputOtp);
				if (inputOtp.RequestFocus()) {
					Window.SetSoftInputMode (SoftInput.StateAlwaysVisible);
				}
			// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
			_timer = new System.Timers.Timer();
			_timer.Interval = 1000; // 1000 ms is one second
			_timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
			_countSeconds = 30;
			btnResend.Text = "Gửi lại OTP 30s";
			btnResend.Enabled=false;
			_timer.Enabled=true;
			_timer.Start();
		}

		private void OnTimedEvent(object sender, ElapsedEventArgs e)
		{
			// Once the count reaches 0, later ticks do nothing until a resend resets it. Starting
			// from 30, the 29th tick shows 1s and the 30th tick enables the button.
			if (_countSeconds > 0)
			{
				_countSeconds--;
				Console.WriteLine("OnTimedEvent {0}", _countSeconds);
				if (_countSeconds > 0) {
					Action myAction = () => 
					{
						btnResend.Text = string.Format("Gửi lại OTP {0}s", _countSeconds);
					};
					// Post queues the change on the button's UI thread, because Android views
					// cannot be touched from the timer thread.
					btnResend.Post(myAction);
				} else {
					Action myAction = () => 
					{
						btnResend.Text = "Gửi lại OTP";
						btnResend.Enabled=true;
					};
					btnResend.Post(myAction);
				}
			}
		}
			
		async private void OnResendClicked(object sender, EventArgs e)
		{
			btnResend.Enabled = false;

			// Passes null rather than a number, so the choice of number is left to Activate.
			var okSent = await App.p4mManager.Activate(null);
			if (!okSent)
				Disp.DisplayAlert(this, "Thông báo", App.p4mManager.ErrorMessage, "OK");
			// The timer never stopped, so the next tick continues the countdown from 30. The
			// button stays disabled until the count reaches 0 again.
			_countSeconds = 30;
			btnResend.Text = string.Format("Gửi lại OTP {0}", _countSeconds);
		}

		async private void OnFinishClicked(object sender, EventArgs e)
		{
			btnFinish.Enabled = false;
			//Kiểm tra mạng
			if (!App.networkInfo.IsNetworkAvailable ()) {
				Disp.DisplayAlert (this, "Thông báo", "Vui lòng kết nối mạng và thử lại", "OK");
				btnFinish.Enabled = true;
				return;
			}
			var okSent = await App.p4mManager.ActivateWithCode (inputOtp.Text);
			if (!okSent)
			{
				Disp.DisplayAlert(this, "Thông báo", App.p4mManager.ErrorMessage, "OK");
			}
			else
			{
				Intent i = new Intent (this, typeof(LoginActivity));
				// The Ok result is what lets LoginActivity close as well. The intent carries no
				// extras.
				SetResult (Result.Ok, i);
				Finish();
			}
			btnFinish.Enabled = true;
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Stops the ticks so they no longer post to a destroyed activity's button.
			_timer.Stop();
		}
	}
}
