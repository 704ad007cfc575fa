/*
 * A phone keypad screen: digit and symbol buttons build a number in a text field, a delete button
 * trims it, and a call button hands it to the system dialer. OnCreateView inflates the layout,
 * stores the text field and wires every button, so the click handlers work only after it has run.
 * OnCall passes the entered text to Dial, which wraps the result of Caller.Call in a tel: URI.
 * Dial opens the dialer only when IsIntentAvailable approves the intent.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pay4MePCL;
using Android.Content;
using Android.Content.PM;
using Android.Telephony;
using Android.Net;
using System.Linq;

namespace Pay4Me
{
    public class CallFragment : Fragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        /// <summary>
        /// Assigned in OnCreateView and read or changed by all three click handlers.
        /// </summary>
        TextView inputNumber;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Passing false leaves attaching the returned view to the framework.
            View view = inflater.Inflate(Resource.Layout.Call_layout, container, false);
            // Use this to return your custom view for this Fragment

            // Get our UI controls from the loaded layout
            Button callButton = view.FindViewById<Button>(Resource.Id.callbutton);
            inputNumber = view.FindViewById<TextView>(Resource.Id.inputNumber);
            Button deleteNumberButton = view.FindViewById<Button>(Resource.Id.deleteNumber);

            // Wire up event handlers
            callButton.Click += OnCall;
            deleteNumberButton.Click += OnDeleteButtonClicked;

            // All keypad buttons share one handler, which appends the pressed button's own text,
            // so the label decides what is typed.
            view.FindViewById<Button>(Resource.Id.Button1).Click += OnNumberClicked;
            view.FindViewById<Button>(Resource.Id.Button2).Click += OnNumberClicked;
            view.FindViewById<Button>(Resource.Id.Button3).Click += OnNumberClicked;
            view.FindViewById<Button>(Resource.Id.Button4).Click += OnNumberClicked;
            view.FindViewById<Button>(Resource.Id.Button5).Click += OnNumberClicked;
            view.FindViewById<Button>(Resource.Id.Button6).Click += OnNumberClicked;
            view.FindViewById<Button>(Resource.Id.Button7).Click += OnNumberClicked;
            view.FindViewById<Button>(Resource.Id.Button8).Click += OnNumberClicked;
            view.FindViewById<Button>(Resource.Id.Button9).Click += OnNumberClicked;
            view.FindViewById<Button>(Resource.Id.ButtonMoreNumbers).Click += OnNumberClicked;
            view.FindViewById<Button>(Resource.Id.Button0).Click += OnNumberClicked;
            view.FindViewById<Button>(Resource.Id.ButtonPlus).Click += OnNumberClicked;

            return view;
        }

        public bool Dial(String number)
        {
            var intent = new Intent(Intent.ActionDial);
            // ActionDial opens the dialer with the number filled in rather than placing the call.
            intent.SetData(Android.Net.Uri.Parse("tel:" + Caller.Call(number)));
            if (IsIntentAvailable(Activity, intent))
            {
                StartActivity(intent);
            }
            // Returns true whether or not the dialer was started.
            return true;
        }

        /** Returns true if the Intent passed in is safe to use,
         *  or false otherwise.  An Intent is safe to use when there
         *  are apps installed on the system that will be able to
         *  service the Intent's request.
         */
        public static bool IsIntentAvailable (Context context, Intent intent)
            {
                PackageManager packageManager = context.PackageManager;

                // Any activity or service able to handle the intent counts as a match.
                var list = packageManager.QueryIntentServices (intent, 0).
                           Union (packageManager.QueryIntentActivities (intent, 0));
                if (list.Any ())
                    return true;

                // With no handler found, it still reports true when the device has a phone radio
                // of some type.
                TelephonyManager mgr = TelephonyManager.FromContext (context);
                return mgr.PhoneType != PhoneType.None;
            }	

        public void OnDeleteButtonClicked(object sender, EventArgs args)
        {
            int count = inputNumber.Text.Length;
            if(count > 0) {
                // Drops the last character, for example "0123" becomes "012"; an empty field is
                // left as is.
                inputNumber.Text = inputNumber.Text.Remove(count - 1);
            }
        }

        public void OnNumberClicked(object sender, EventArgs args)
        {
            Button b = (Button)sender;

            // The length is checked before appending, so an 11-character entry still accepts one
            // more key.
            if (inputNumber.Text.Length < 12)
                inputNumber.Text += b.Text;
        }

        public void OnCall(object sender, EventArgs args)
        {
            if (inputNumber.Text.Length > 0)
            {
                Dial(inputNumber.Text);
                // The field is cleared only after a non-empty number was sent to Dial.
                inputNumber.Text = "";
            }
        }
        
    }
}
