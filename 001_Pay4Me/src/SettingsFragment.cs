/*
 * Runs the account settings tab: login and logout, service registration and cancellation, the
 * invite switch, and entry to the help, rating, blacklist and whitelist screens. OnCreateView
 * looks up the views and wires the handlers. OnAppearing then rebuilds every view's visibility,
 * enabled state and text from App.p4mManager; it runs on each OnStart and after failed server
 * actions, so the screen falls back to the manager's current state. Network-bound actions first
 * check App.networkInfo and stop with an alert when offline.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Support.Design.Widget;
using Android.Views;

using Pay4MePCL;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Provider;
using Android.Net;
using android = Android;

namespace Pay4Me
{
    public class SettingsFragment : Fragment
    {
        /// <summary>
        /// These views are assigned in OnCreateView, and the Enable helpers and OnAppearing
        /// dereference them. Those helpers must therefore run only after the view exists, which
        /// OnStart guarantees in the fragment lifecycle.
        /// </summary>
        Button btnLogin, btnReg;
        TableRow rowLogout;
        TextView lblAccountId, lblRegister, lblNotify;
        Switch switchInvite;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View v = inflater.Inflate(Resource.Layout.tab_setting, container, false);

            TableRow rowHelp = v.FindViewById<TableRow>(Resource.Id.rowHelp);
            rowHelp.Click += (sender, e) =>
            {
                Intent myWebIntent = new Intent(Activity, typeof(WebActivity));
                StartActivity(myWebIntent);
            };
            TableRow rowRate = v.FindViewById<TableRow>(Resource.Id.rowRate);
            // Tries the market: scheme first. If no app handles it, ActivityNotFoundException is
            // caught and the store web page opens instead. NewTask is set because the activity is
            // started from the application context, not from an activity.
            rowRate.Click += (sender, e) =>
            {
                string idPackage = Android.App.Application.Context.PackageName;
                try
                {
                    Intent goToMarket = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + idPackage));
                    goToMarket.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(goToMarket);
                }
                catch (ActivityNotFoundException)
                {
                    Intent webmarket = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + idPackage));
                    webmarket.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(webmarket);
                }
            };

            rowLogout = v.FindViewById<TableRow>(Resource.Id.rowLogout);
            rowLogout.Click += OnLogoutClicked;
            TableRow rowBlack = v.FindViewById<TableRow>(Resource.Id.rowBlack);
            rowBlack.Click += OnBlacklistClicked;
            TableRow rowWhite = v.FindViewById<TableRow>(Resource.Id.rowWhite);
            rowWhite.Click += OnWhitelistClicked;

            btnLogin = v.FindViewById<Button>(Resource.Id.btnLogin);
            btnLogin.Click += OnLoginClicked;
            lblAccountId = v.FindViewById<TextView>(Resource.Id.lblID);
            lblRegister = v.FindViewById<TextView>(Resource.Id.lblReg);
            lblNotify = v.FindViewById<TextView>(Resource.Id.lblNotify);
            
            // Shows the logged-out layout as a starting state; OnAppearing in OnStart replaces it
            // with the real one. This call must come after the lookups of lblAccountId, btnLogin
            // and rowLogout, which it uses.
            EnableLogin(true);
            btnReg = v.FindViewById<Button>(Resource.Id.btnRegister);
            btnReg.Click += OnRegClicked;
            switchInvite = v.FindViewById<Switch>(Resource.Id.switchInvite);
            // Android toggles Checked before Click fires, so switchInvite.Checked is already the
            // new value sent to SetInvite. When offline or when SetInvite fails, OnAppearing
            // resets the switch from the stored user info, which undoes the toggle. When not
            // logged in, nothing is sent.
            switchInvite.Click += async (object o, EventArgs e) =>
            {
                if (App.p4mManager != null && App.p4mManager.IsLogin)
                {
                    if (!App.networkInfo.IsNetworkAvailable())
                    {
                        Disp.DisplayAlert(Activity, "Thông báo", "Vui lòng kết nối mạng và thử lại", "OK");
                        OnAppearing();
                        return;
                    }
                    if (!await App.p4mManager.SetInvite(switchInvite.Checked))
                    {
                        Disp.DisplayAlert(Activity, "Thông báo", App.p4mManager.ErrorMessage, "OK");
                        OnAppearing();
                    }
                }
            };

            return v;
        }

        /// <summary>
        /// True means the logged-out look: the login button is shown, and the account id and logout
        /// row are hidden. Invisible, not Gone, keeps their space in the layout.
        /// </summary>
        private void EnableLogin(bool isEnable)
        {
            lblAccountId.Visibility = isEnable ? ViewStates.Invisible : ViewStates.Visible;
            btnLogin.Visibility = isEnable ? ViewStates.Visible : ViewStates.Invisible;
            rowLogout.Visibility = isEnable ? ViewStates.Invisible : ViewStates.Visible;
        }
        /// <summary>
        /// When enabled, the switch is on only when userInfo.makeBlockStatus is 0, and
        /// App.p4mManager.userInfo must be present. When disabled, the label is greyed and the
        /// switch is turned off.
        /// </summary>
        private void EnableSwitch(bool isEnable)
        {
            if (isEnable)
            {
                lblNotify.SetTextColor(new Android.Graphics.Color(0, 0, 0));
                if (App.p4mManager.userInfo.makeBlockStatus == 0)
                    switchInvite.Checked = true;
                else
                    switchInvite.Checked = false;
            }
            else
            {
                lblNotify.SetTextColor(new Android.Graphics.Color(192, 192, 192));
                switchInvite.Checked = false;
            }
            switchInvite.Enabled = isEnable;
        }

        /// <summary>
        /// With isRegister false, this shows the not-registered text and a register button that is
        /// blue and enabled, or grey and disabled, according to isEnable. Otherwise it shows the
        /// package and date with a red cancel button that is always enabled. The package text is
        /// the package_desc of the first GetPackages entry whose package_name equals
        /// userInfo.packageName, or the raw packageName when none match.
        /// </summary>
        private void EnableRegister(bool isRegister, bool isEnable)
        {
            if (isRegister == false)
            {
                if (isEnable)
                    btnReg.SetTextColor(new Android.Graphics.Color(48, 152, 221));
                else
                    btnReg.SetTextColor(new Android.Graphics.Color(192, 192, 192));
                lblRegister.Text = "Chưa đăng ký dịch vụ";
                btnReg.Text = "Đăng ký";
                btnReg.Enabled = isEnable;
                return;
            }

            // Tim packagename
            var packages = App.p4mManager.GetPackages();
            string packageName = App.p4mManager.userInfo.packageName;
            foreach (Package package in packages)
            {
                if (package.package_name == App.p4mManager.userInfo.packageName)
                {
                    packageName = package.package_desc;
                    break;
                }
            }
            lblRegister.Text = "Gói cước: " + packageName + "\n" + strdate(App.p4mManager.userInfo.registerDate);
            btnReg.Text = "Huỷ DV";
            btnReg.SetTextColor(new Android.Graphics.Color(170, 0, 0));
            btnReg.Enabled = true;
        }
        
        /// <summary>
        /// Rearranges an eight-character string as its last two characters, middle two and first
        /// four, separated by slashes and preceded by a line break; for example, "ABCDEFGH" gives
        /// "\r\nGH/EF/ABCD". Input shorter than eight characters throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private string strdate(string regdate)
        {
            return "\r\n" + regdate.Substring(6, 2) + "/" + regdate.Substring(4, 2) + "/" + regdate.Substring(0, 4);
        }

        private void EnableBlacklist(bool isEnable)
        {
        }
        private void EnableWhitelist(bool isEnable)
        {
        }

        /// <summary>
        /// Registration is read only when logged in; otherwise isReg stays false. btnReg.Enabled is
        /// first set to isLogin, and EnableRegister then sets it again, to true for a registered
        /// user. The account id label is updated whether or not it is visible.
        /// </summary>
        private void OnAppearing()
        {
            bool isLogin = App.p4mManager.IsLogin;
            bool isReg = false;
            if (isLogin)
            {
                isReg = App.p4mManager.IsRegister;
                EnableWhitelist(isReg);
            }
            else
            {
                EnableWhitelist(false);
            }
            EnableBlacklist(isLogin);
            EnableLogin(!isLogin);
            EnableSwitch(isLogin);
            lblAccountId.Text = App.p4mManager.accountId;
            btnReg.Enabled = isLogin;
            EnableRegister(isReg, isLogin);
        }

        public override void OnStart()
        {
            base.OnStart();
            OnAppearing();
        }
        void OnLoginClicked(object sender, EventArgs e)
        {
            Intent myLoginIntent = new Intent(Activity, typeof(LoginActivity));
            StartActivity(myLoginIntent);
        }
        void OnLogoutClicked(object sender, EventArgs e)
        {
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(Activity);
            alert.SetMessage("Bạn chắc chắn muốn đăng xuất?");

            // After the await, the UI is rebuilt from IsLogin as it stands now, so a failed logout
            // leaves the logged-in controls in place. The error alert appears whenever isLogout is
            // false.
            alert.SetPositiveButton("Có", async (senderAlert, args) =>
            {
                bool isLogout = false;
                if (App.p4mManager.IsLogin)
                {
                    isLogout = await App.p4mManager.Logout();
                }

                bool isLogin = App.p4mManager.IsLogin;
                EnableLogin(!isLogin);
                btnReg.Enabled = isLogin;
                if (isLogin == false)
                {
                    EnableSwitch(false);
                    EnableBlacklist(false);
                    EnableWhitelist(false);
                    EnableRegister(false, isLogin);
                }

                if (!isLogout)
                {
                    Disp.DisplayAlert(Activity, "Thông báo", App.p4mManager.ErrorMessage, "OK");
                }
            });

            alert.SetNegativeButton("Không", (senderAlert, args) =>
            {
                return;
            });
            alert.Show();
        }
        /// <summary>
        /// When offline, this stops with an alert. An unregistered user is sent to
        /// RegisterActivity. A registered user confirms and calls Unregister: on failure the screen
        /// is restored through OnAppearing before the alert, and on success it switches to the
        /// enabled not-registered state.
        /// </summary>
        void OnRegClicked(object sender, EventArgs e)
        {
            if (!App.networkInfo.IsNetworkAvailable())
            {
                Disp.DisplayAlert(Activity, "Thông báo", "Vui lòng kết nối mạng và thử lại", "OK");
                return;
            }
            if (!App.p4mManager.IsRegister)
            {
                Intent myRegIntent = new Intent(Activity, typeof(RegisterActivity));
                StartActivity(myRegIntent);
            }
            else//Huy dich vu
            {
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(Activity);
                alert.SetMessage("Bạn chắc chắn muốn huỷ dịch vụ?");

                alert.SetPositiveButton("Có", async (senderAlert, args) =>
                {

                    if (!await App.p4mManager.Unregister())
                    {
                        OnAppearing();
                        Disp.DisplayAlert(Activity, "Thông báo", App.p4mManager.ErrorMessage, "OK");
                    }
                    else
                    {
                        EnableRegister(false, true);
                        EnableWhitelist(false);
                        Disp.DisplayAlert(Activity, "Thông báo", "Bạn đã huỷ thành công dịch vụ Pay For Me", "OK");
                    }
                });

                alert.SetNegativeButton("Không", (senderAlert, args) =>
                {
                    return;
                });
                alert.Show();
            }
        }
        /// <summary>
        /// Refreshes user info from the server before opening BlacklistActivity, so that screen
        /// sees current data. On failure, an alert is shown only for error codes 5 and -2146233079;
        /// other failures just redraw through OnAppearing. Logged-out users get an alert instead.
        /// </summary>
        async void OnBlacklistClicked(object sender, EventArgs e)
        {
            if (!App.networkInfo.IsNetworkAvailable())
            {
                Disp.DisplayAlert(Activity, "Thông báo", "Vui lòng kết nối mạng và thử lại", "OK");
                return;
            }
            if (App.p4mManager.IsLogin)
            {
                // Doc thong tin lai de xem file black co updated kh
                if (!await App.p4mManager.GetUserInfo())
                {
                    if (App.p4mManager.ErrorCode == "5" || App.p4mManager.ErrorCode == "-2146233079")
                        Disp.DisplayAlert(Activity, "Thông báo", App.p4mManager.ErrorMessage, "OK");
                    OnAppearing();
                    return;
                }

                Intent myBlacklistIntent = new Intent(Activity, typeof(BlacklistActivity));
                StartActivity(myBlacklistIntent);
            }
            else
            {
                Disp.DisplayAlert(Activity, "Thông báo", "Bạn phải đăng nhập để sử dụng tính năng này", "OK");
            }
        }
        /// <summary>
        /// Follows the same refresh-then-open flow as the blacklist, but needs both a login and a
        /// registered service; each missing condition stops with its own alert.
        /// </summary>
        async void OnWhitelistClicked(object sender, EventArgs e)
        {
            if (!App.networkInfo.IsNetworkAvailable())
            {
                Disp.DisplayAlert(Activity, "Thông báo", "Vui lòng kết nối mạng và thử lại", "OK");
                return;
            }
            if (!App.p4mManager.IsLogin)
            {
                Disp.DisplayAlert(Activity, "Thông báo", "Bạn phải đăng nhập để sử dụng tính năng này", "OK");
                return;
            }

            if (App.p4mManager.IsRegister)
            {
                // Doc thong tin lai de xem file black co updated kh
                if (!await App.p4mManager.GetUserInfo())
                {
                    if (App.p4mManager.ErrorCode == "5" || App.p4mManager.ErrorCode == "-2146233079")
                        Disp.DisplayAlert(Activity, "Thông báo", App.p4mManager.ErrorMessage, "OK");
                    OnAppearing();
                    return;
                }
                
                Intent myWlIntent = new Intent(Activity, typeof(WhitelistActivity));
                StartActivity(myWlIntent);
            }
            else
            {
                Disp.DisplayAlert(Activity, "Thông báo", "Bạn cần đăng ký dịch vụ để sử dụng tính năng này", "OK");
                
            }
        }
    }
}
