/*
 * Sets up app-level tests: each test starts its own stub Mhss server and points the app at it. It
 * gives the process a new temporary HOME and launches MainActivity in a device shell before the
 * test body runs. Tests drive the shell through Do, which fails as soon as any screen shows an
 * error or crash line, and use LogIn and Subscribe as ready-made steps. Dispose quits the device
 * and stops the server.
 */
using Mhss;
using Pay4MePCL;
using StandIn;
using Xunit;

namespace Pay4Me.Tests
{
    /// <summary>The app as MainActivity joins it, on the device stand-in, with stubs/Mhss in-process and a fresh HOME.</summary>
    public abstract class AppTest : IDisposable
    {
        protected const string Number = "0903123456";
        protected readonly MhssServer server = MhssServer.Start();
        protected Shell shell;

        protected AppTest()
        {
            // HOME is replaced before Start, so anything the app keeps under it begins empty. It
            // stays in place when a test calls Start again after Device.Quit, which is how stored
            // data is seen to survive a relaunch.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
            Constants.mhssUrl = server.Url;
            // Static state outlives a test in this process, so the server URL and the cached
            // contact list are reset before launch.
            MainActivity.contactList = null;
            Start();
        }

        protected string Start()
        {
            shell = Shell.Start(typeof(MainActivity).Assembly);
            return shell.Screen();
        }

        protected string Do(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands)
            {
                screen = shell.Do(command);
                Assert.DoesNotContain("error:", screen);
                Assert.DoesNotContain("crash:", screen);
            }
            return screen;
        }

        protected string LogIn()
        {
            // The contacts permission prompt can be pending at launch; denying it lets the taps
            // below reach the settings tab.
            if (Device.PermissionRequest != null)
                Do("deny");
            Do("tab 4", "tap btnLogin", "type loginFragment_inputNumber " + Number, "tap loginFragment_btnContinue");
            // The code is read from the stub SMS log for the number, so the OTP step needs no real
            // message.
            return Do("type otpFragment_inputOtp " + server.Sms.LastMessage(Number), "tap otpFragment_btnFinish");
        }

        protected string Subscribe()
        {
            // Marking the number paid first makes the stub billing accept the registration; the
            // caller must already be logged in with the register button on screen.
            server.Billing.MarkPaid(Number);
            return Do("tap btnRegister", "tap regFragment_btnRegister", "button OK");
        }

        public void Dispose()
        {
            Device.Quit();
            server.Dispose();
        }
    }

    public class ManagerTests : AppTest
    {
        [Fact]
        public void CallRecordsHistoryAndARepeatedNumberReplacesItsRow()
        {
            // The 84 form is dialed as prefix plus the 0 form: 84903123456 → 1568 + 0903123456.
            // Dashes are dropped, so 12-345 → 156812345, and empty input gives null.
            Assert.Equal("15680903123456", Caller.Call("84903123456"));
            Assert.Equal("15680903123456", Caller.Call("84903123456"));
            Assert.Equal("156812345", Caller.Call("12-345"));
            Assert.Null(Caller.Call(""));
            Assert.Equal(new[] { "12-345", "84903123456" }, App.Contacts.arrHistoryItems.Select(h => h.contactName));
            // The repeated number keeps one row. The history view shows the newest call first,
            // while the database lists rows oldest first.
            Assert.Equal(new[] { "84903123456", "12-345" }, App.Database.GetItems().Select(c => c.number));
        }

        [Fact]
        public async Task LoginSavesTheLoginItemAndLogoutRemovesIt()
        {
            var manager = App.p4mManager;
            Assert.True(await manager.Activate(Number));
            Assert.True(await manager.ActivateWithCode(server.Sms.LastMessage(Number)));
            Assert.True(manager.IsLogin);
            Assert.Equal(Number, App.Database.GetLoginItem(0).accountId);
            Assert.Equal(2, manager.GetPackages().Count);

            // After the server drops the session, the manager still reads user info and stays
            // logged in.
            server.ExpireSessions();
            Assert.True(await manager.GetUserInfo());
            Assert.True(manager.IsLogin);

            Assert.True(await manager.Logout());
            Assert.False(manager.IsLogin);
            Assert.Null(App.Database.GetLoginItem(0));
        }

        [Fact]
        public async Task CodeFiveLogsOut()
        {
            var manager = App.p4mManager;
            Assert.True(await manager.Activate(Number));
            Assert.True(await manager.ActivateWithCode(server.Sms.LastMessage(Number)));
            Assert.True(await manager.Deactivate());
            // Once the authentication is deactivated, the next request after expiry cannot log
            // back in; the manager reports code 5 and clears IsLogin.
            server.ExpireSessions();
            Assert.False(await manager.GetBlacklist());
            Assert.False(manager.IsLogin);
            Assert.Equal("5", manager.ErrorCode);
        }
    }
}
