/*
 * Runs the user-level jobs end to end on a freshly launched app, stub server and empty HOME
 * inherited from AppTest. Each test types shell commands such as tab, tap, type, item, longpress,
 * choose, button, menu, allow, deny, network and wait, then checks the returned text screens. The
 * contacts permission prompt is up at each launch, so most tests answer allow or deny first. Some
 * tests also read App.p4mManager or App.Database to confirm that what the screens showed reached
 * the server or storage.
 */
using Pay4MePCL;
using StandIn;
using Xunit;

namespace Pay4Me.Tests
{
    /// <summary>One test a job, driven through the device shell's commands as a person types them.</summary>
    public class JobTests : AppTest
    {
        [Fact]
        public void StartShowsFourTabsLoadsConfigAndRestoresAStoredLogin()
        {
            // Brackets mark tab 1 as selected; the prefix comes from the config the app reads from
            // the stub at launch.
            Assert.Contains("tabs: [1 Danh bạ]  2 Bàn phím  3 Lịch sử  4 Cài đặt", shell.Screen());
            Assert.Equal("1568", App.p4mManager.Prefix);
            LogIn();
            Device.Quit();
            // Relaunching keeps HOME, so the stored login item restores the session; the
            // permission prompt returns and is denied before switching tabs.
            Start();
            Assert.True(App.p4mManager.IsLogin);
            Assert.Contains("lblID: \"" + Number + "\"", Do("deny", "tab 4"));
        }

        [Fact]
        public void ContactsTabListsTheCarriersContactsFiltersAndDials()
        {
            var screen = Do("allow");
            Assert.Contains("Snackbar: Đã cho phép đọc danh bạ", screen);
            Assert.Contains("3. Trần Thị Bình | 0934567890", screen);
            // This contact is expected to be left out, as its number is outside the carrier ranges
            // the list keeps.
            Assert.DoesNotContain("0912345678", screen);
            screen = Do("type edt_search dung");
            Assert.Contains("0. Phạm Thị Dung | 0891234567", screen);
            // Filtering renumbers rows from 0, so the absence of row 1 means a single match.
            Assert.DoesNotContain("1. ", screen);
            Assert.Contains("0. Nguyễn Văn An | 0903123456", Do("type edt_search 0903"));
            // Dialing prepends the configured prefix 1568 to the listed number.
            Assert.Contains("> Dialer: tel:15680903123456", Do("item listview_contacts 0"));
        }

        [Fact]
        public void ContactsPermissionDeniedListsNothing()
        {
            var screen = Do("deny");
            Assert.Contains("Snackbar: Chưa được phép đọc danh bạ", screen);
            Assert.DoesNotContain("0. ", screen);
        }

        [Fact]
        public void KeypadAppendsAtMostTwelveDeletesAndCalls()
        {
            Do("deny", "tab 2");
            // Thirteen taps press 0 to 9 then 0, 1, 2, but only twelve digits are kept, so the
            // input reads 012345678901.
            for (int i = 0; i < 13; i++)
                Do("tap Button" + (i % 10));
            Assert.Contains("inputNumber: \"012345678901\"", shell.Screen());
            Do("tap deleteNumber", "tap deleteNumber", "tap ButtonMoreNumbers");
            // Two deletes leave 0123456789 and ButtonMoreNumbers appends *. The dialed URI is the
            // prefix plus the digits, with no * before the line end, while the stored row keeps
            // 0123456789* and the input is cleared.
            Assert.Contains("> Dialer: tel:15680123456789\n", Do("tap callbutton"));
            Assert.Contains("inputNumber: \"\"", shell.Screen());
            Assert.Equal("0123456789*", App.Database.GetItems().Single().number);
        }

        [Fact]
        public void HistoryIsNewestFirstRedialsAndDeletes()
        {
            Do("allow", "item listview_contacts 0", "item listview_contacts 1");
            var screen = Do("tab 3");
            Assert.Contains("0. Nguyễn Văn An | 0903123456", screen);
            Assert.Contains("1. Lê Văn Cường | 0771234567", screen);
            // Redialing row 1 moves 0771234567 to the top, since a repeated number replaces its
            // row. The long-press on row 1 below therefore deletes 0903123456.
            Assert.Contains("> Dialer: tel:15680771234567", Do("item historyFragment_listview 1"));
            Do("longpress historyFragment_listview 1");
            screen = Do("choose Xoá");
            Assert.Contains("0. Lê Văn Cường", screen);
            Assert.DoesNotContain("1. ", screen);
            Assert.Equal("0771234567", App.Database.GetItems().Single().number);
            Device.Quit();
            Start();
            Assert.Contains("0. Lê Văn Cường | 0771234567", Do("allow", "tab 3")); // a stored call gets its contact's name
        }

        [Fact]
        public void LogInShowsTheAccountAndEnablesTheControls()
        {
            var screen = LogIn();
            Assert.Contains("== Pay4Me ==", screen);
            // After the OTP step the settings tab shows the account number, and every control is
            // enabled.
            Assert.Contains("lblID: \"" + Number + "\"", screen);
            Assert.Contains("btnRegister: \"Đăng ký\"", screen);
            Assert.DoesNotContain("(disabled)", screen);
            Assert.DoesNotContain("btnLogin", screen);
            Assert.Equal(Number, App.Database.GetLoginItem(0).accountId);
        }

        [Fact]
        public void LogInAlertsOnEmptyNumberWrongCodeAndNoNetwork()
        {
            Do("deny", "tab 4", "tap btnLogin");
            // An empty number is refused before any request; with the network off the same tap
            // gives the connection alert instead.
            Assert.Contains("dialog: Thông báo: Số điện thoại không hợp lệ [OK]", Do("tap loginFragment_btnContinue"));
            Do("button OK", "network off");
            Assert.Contains("dialog: Thông báo: Vui lòng kết nối mạng và thử lại [OK]", Do("tap loginFragment_btnContinue"));
            Do("button OK", "network on", "type loginFragment_inputNumber " + Number, "tap loginFragment_btnContinue");
            // As in RestServiceTests, the code cannot match the sent one, and the failed check
            // leaves the manager logged out.
            var wrong = server.Sms.LastMessage(Number) == "000000" ? "111111" : "000000";
            Assert.Contains("dialog: Thông báo: Mã OTP không đúng [OK]", Do("type otpFragment_inputOtp " + wrong, "tap otpFragment_btnFinish"));
            Assert.False(App.p4mManager.IsLogin);
        }

        [Fact]
        public void ResendCodeCountsDownThenSendsANewCode()
        {
            Do("deny", "tab 4", "tap btnLogin", "type loginFragment_inputNumber " + Number);
            // Continuing sends the first code and starts a 30-second countdown that keeps resend
            // disabled.
            Assert.Contains("otpFragment_btnResend: \"Gửi lại OTP 30s\" (disabled)", Do("tap loginFragment_btnContinue"));
            var first = server.Sms.LastMessage(Number);
            System.Threading.Thread.Sleep(31000); // real time, as a person waits: the shell runs what the timer posted meanwhile
            Assert.Contains("otpFragment_btnResend: \"Gửi lại OTP\"", shell.Screen());
            // Resending disables the button again while a new code is sent, and only that newest
            // code is used to finish logging in.
            Assert.Contains("(disabled)", Do("tap otpFragment_btnResend"));
            Assert.NotEqual(first, server.Sms.LastMessage(Number)); // a new SMS was sent; a repeat of six digits is one in a million
            Assert.Contains("lblID: \"" + Number + "\"", Do("type otpFragment_inputOtp " + server.Sms.LastMessage(Number), "tap otpFragment_btnFinish"));
        }

        [Fact]
        public void LogOutAfterConfirmation()
        {
            LogIn();
            Assert.Contains("dialog: Bạn chắc chắn muốn đăng xuất? [Có] [Không]", Do("tap rowLogout"));
            // Choosing Không keeps the user logged in. Only Có logs out, after which register is
            // disabled and the stored login item is gone.
            Assert.DoesNotContain("btnLogin", Do("button Không"));
            var screen = Do("tap rowLogout", "button Có");
            Assert.Contains("btnLogin: \"Đăng nhập\"", screen);
            Assert.Contains("btnRegister: \"Đăng ký\" (disabled)", screen);
            Assert.Null(App.Database.GetLoginItem(0));
        }

        [Fact]
        public void RegisterShowsTheUnpaidAnswerThenSucceedsWhenPaid()
        {
            LogIn();
            var screen = Do("tap btnRegister");
            // The first package starts checked; picking row 1 checks the monthly package used by
            // the registration below.
            Assert.Contains("0. [x] | Gói ngày | 1.000đ", screen);
            Assert.Contains("1. [ ] | Gói tháng | 15.000đ", screen);
            Assert.Contains("1. [x] | Gói tháng", Do("item regFragment_lView 1"));
            // The stub billing refuses the unpaid number. The same tap succeeds once the number is
            // marked paid, and the label then names the chosen package while the button turns into
            // cancel.
            Assert.Contains("dialog: Thông báo: Thanh toán không thành công: tài khoản chưa trả tiền [OK]", Do("tap regFragment_btnRegister"));
            server.Billing.MarkPaid(Number);
            Assert.Contains("dialog: Bạn đã đăng ký thành công dịch vụ Pay For Me [OK]", Do("button OK", "tap regFragment_btnRegister"));
            screen = Do("button OK");
            Assert.Contains("lblReg: \"Gói cước: Gói tháng", screen);
            Assert.Contains("btnRegister: \"Huỷ DV\"", screen);
        }

        [Fact]
        public void CancelTheServiceAfterConfirmation()
        {
            LogIn();
            Subscribe();
            Do("tap btnRegister");
            // With a subscription active, the register button asks for confirmation, answered here
            // with Có.
            Assert.Contains("dialog: Thông báo: Bạn đã huỷ thành công dịch vụ Pay For Me [OK]", Do("button Có"));
            Assert.Contains("lblReg: \"Chưa đăng ký dịch vụ\"", Do("button OK"));
            Assert.False(App.p4mManager.IsRegister);
        }

        [Fact]
        public void BlockedListAddsCheckedContactsAndLongPressRemoves()
        {
            Do("allow");
            LogIn();
            Assert.Contains("bList_lblBlackText: \"Danh sách trống\"", Do("tap rowBlack"));
            var screen = Do("menu menu_add2list");
            Assert.Contains("3. [ ] | Trần Thị Bình | 0934567890", screen);
            Assert.DoesNotContain("0912345678", screen);
            // Rows 1 and 3 are checked; adding them shows both in 84 form, and the server's
            // blacklist holds them in the same order.
            Assert.Contains("1. [x] | Nguyễn Văn An", Do("item add2list_listview 1", "item add2list_listview 3"));
            screen = Do("tap add2list_btnAdd");
            Assert.Contains("1. Trần Thị Bình | 84934567890", screen);
            Assert.True(App.p4mManager.GetBlacklist().Result);
            Assert.Equal(new[] { "84903123456", "84934567890" }, App.p4mManager.blackList.Select(m => m.msisdn));
            Do("longpress bList_listview 0");
            Assert.DoesNotContain("Nguyễn Văn An", Do("choose Xoá", "wait 1"));
            Assert.True(App.p4mManager.GetBlacklist().Result);
            // After the long-press removal of row 0, only 84934567890 remains on the server.
            Assert.Equal("84934567890", App.p4mManager.blackList.Single().msisdn);
            Do("longpress bList_listview 0");
            Assert.Contains("bList_lblBlackText: \"Danh sách trống\"", Do("choose Xoá"));
        }

        [Fact]
        public void AllowedListNeedsASubscriptionThenAddsAndRemoves()
        {
            Do("allow");
            LogIn();
            // The allowed list stays closed until the account subscribes; Subscribe then marks the
            // number paid and registers.
            Assert.Contains("dialog: Thông báo: Bạn cần đăng ký dịch vụ để sử dụng tính năng này [OK]", Do("tap rowWhite"));
            Do("button OK");
            Subscribe();
            Do("tap rowWhite", "menu menu_add2list", "item add2list_listview 2");
            Assert.Contains("0. Phạm Thị Dung | 84891234567", Do("tap add2list_btnAdd"));
            Assert.True(App.p4mManager.GetWhitelist().Result);
            Assert.Equal("84891234567", App.p4mManager.whiteList.Single().msisdn);
            Do("longpress bList_listview 0");
            Assert.Contains("bList_lblBlackText: \"Danh sách trống\"", Do("choose Xoá", "wait 1"));
            Assert.True(App.p4mManager.GetWhitelist().Result);
            Assert.Empty(App.p4mManager.whiteList);
        }

        [Fact]
        public void InviteSwitchIsSentAndPutBackOnFailure()
        {
            // The switch starts on after login, and the first tap is expected to store
            // makeBlockStatus 1 on the server.
            Assert.Contains("switchInvite: \"\" [x]", LogIn());
            Do("tap switchInvite");
            Assert.True(App.p4mManager.GetUserInfo().Result);
            Assert.Equal(1, App.p4mManager.userInfo.makeBlockStatus);
            Do("network off");
            var screen = Do("tap switchInvite");
            Assert.Contains("dialog: Thông báo: Vui lòng kết nối mạng và thử lại [OK]", screen);
            // With the network off the tap fails, the alert shows, and the switch returns to its
            // state before the tap.
            Assert.Contains("switchInvite: \"\" [ ]", screen);
        }

        [Fact]
        public void HelpRowOpensThePolicyAndRateRowTheStorePage()
        {
            Do("deny", "tab 4");
            var screen = Do("tap rowHelp");
            // Help opens the policy URL read from config in a web view. Up returns to the tabbed
            // screen, and rate opens the store page in the browser.
            Assert.Contains("webView: web " + App.p4mManager.PolicyUrl, screen);
            Assert.EndsWith("/mhss/policy", App.p4mManager.PolicyUrl);
            Assert.Contains("tabs:", Do("up"));
            Assert.Contains("> Browser: http://play.google.com/store/apps/details?id=com.pay4me.app", Do("tap rowRate"));
        }
    }
}
