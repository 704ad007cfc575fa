/*
 * Checks library pieces without the device shell: number normalising and carrier-range checks in
 * TContacts, the sorted black and white lists, and RestService talking to a fresh stub Mhss server
 * per test. SignIn runs Activate, ActivateWithCode and Login in that order, with Login reusing the
 * AuthenticationId the code step stored. Parallel tests are switched off for the assembly because
 * tests write static state such as Constants.mhssUrl.
 */
using System.Collections.ObjectModel;
using Mhss;
using Pay4MePCL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pay4Me.Tests
{
    public class TContactsRules
    {
        /// <summary>
        /// A 10-digit number starting with 0 becomes prefix plus the rest (0903123456 →
        /// 84903123456), and an 84 number is kept. A 9-digit number gets the prefix prepended, and
        /// an 11-digit 01 number drops its 0 (→ 841223456789). The last three rows return an empty
        /// string.
        /// </summary>
        [Theory]
        [InlineData("0903123456", "84", "84903123456")]
        [InlineData("84903123456", "84", "84903123456")]
        [InlineData("903123456", "0", "0903123456")]
        [InlineData("01223456789", "84", "841223456789")]
        [InlineData("0603123456", "84", "")]
        [InlineData("+84903123456", "84", "")]
        [InlineData("09031234", "84", "")]
        public void ChuanhoaMsisdnNormalisesTheAcceptedForms(string number, string prefix, string expected)
        {
            Assert.Equal(expected, TContacts.chuanhoaMsisdn(number, prefix));
        }

        /// <summary>
        /// Input must already be in the 84 form, since the 0 form is refused; the other false rows
        /// fall outside the accepted ranges.
        /// </summary>
        [Theory]
        [InlineData("84903123456", true)]
        [InlineData("84933123456", true)]
        [InlineData("84783123456", true)]
        [InlineData("84893123456", true)]
        [InlineData("841283123456", true)]
        [InlineData("84913123456", false)]
        [InlineData("84883123456", false)]
        [InlineData("0903123456", false)]
        public void ValidMsisdnVelraniaAcceptsOnlyTheCarriersRanges(string number, bool valid)
        {
            Assert.Equal(valid, TContacts.validMsisdnVelrania(number));
        }

        [Fact]
        public void BlackAndWhiteItemsAreKeptSortedByName()
        {
            // GetUninitializedObject builds TContacts without running its constructor, so the list
            // methods are exercised with no contacts or database behind them.
            var contacts = (TContacts)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(TContacts));
            contacts.AddBlacklist(new List<Msisdn> { new Msisdn { msisdn = "3", name = "Chi" }, new Msisdn { msisdn = "1", name = "An" } });
            contacts.AddBlackItem(new BlackItem { Number = "2", Name = "Bình" });
            contacts.AddBlackItem(new BlackItem { Number = "4" });
            // Order is by name; an item added without a name is shown as No Name and sorted by
            // that text, so it lands after the named items.
            Assert.Equal(new[] { "An", "Bình", "Chi", "No Name" }, contacts.arrBlacklist.Select(i => i.Name));
            contacts.AddWhitelist(new List<Msisdn> { new Msisdn { msisdn = "5", name = "Dũng" } });
            contacts.AddWhiteItem(new WhiteItem { Number = "6", Name = "Anh" });
            Assert.Equal(new[] { "Anh", "Dũng" }, contacts.arrWhitelist.Select(i => i.Name));
            contacts.RemoveBlackItem(new BlackItem { Number = "2" });
            // The removed item carries only its number, so removal matches by Number and the
            // remaining rows keep their name order.
            Assert.Equal(new[] { "1", "3", "4" }, contacts.arrBlacklist.Select(i => i.Number));
        }
    }

    public class RestServiceTests : IDisposable
    {
        readonly MhssServer server = MhssServer.Start();

        public RestServiceTests()
        {
            Constants.mhssUrl = server.Url;
        }

        public void Dispose() => server.Dispose();

        async Task<RestService> SignIn(string accountId)
        {
            var rest = new RestService();
            Assert.True(await rest.Activate(accountId));
            Assert.True(await rest.ActivateWithCode(accountId, server.Sms.LastMessage(accountId)));
            Assert.True(await rest.Login(accountId, rest.AuthenticationId));
            return rest;
        }

        [Fact]
        public async Task WholeSignInReadsConfigAndUserInfo()
        {
            var rest = await SignIn("0903111222");
            Assert.True(await rest.GetUserInfo());
            Assert.Equal(0, rest.userInfo.subStatus);
            Assert.True(await rest.GetPackages());
            Assert.Equal(MhssServer.Packages.Length, rest.packages.Count);
            await rest.GetConfig();
            Assert.Equal("1568", rest.Prefix);
            Assert.EndsWith("/mhss/policy", rest.PolicyUrl);
        }

        [Fact]
        public async Task WrongCodeIsAnErrorResult()
        {
            var rest = new RestService();
            Assert.True(await rest.Activate("0903111333"));
            // Picks a six-digit code that cannot equal the one sent, so the wrong-code path is
            // certain whatever the stub generated.
            var wrong = server.Sms.LastMessage("0903111333") == "000000" ? "111111" : "000000";
            Assert.False(await rest.ActivateWithCode("0903111333", wrong));
            // A wrong code gives code 2 with the server's message, while an empty number already
            // fails at Activate with code 1.
            Assert.Equal("2", rest.errorCode);
            Assert.Equal("Mã OTP không đúng", rest.errorMessage);
            Assert.False(await rest.Activate(""));
            Assert.Equal("1", rest.errorCode);
        }

        [Fact]
        public async Task ExpiredSessionAnswersUnauthorized()
        {
            var rest = await SignIn("0903111444");
            server.ExpireSessions();
            Assert.False(await rest.GetBlacklist());
            // A bare RestService reports the expiry as the string Unauthorized rather than a
            // number; P4MManager recovers from the same expiry in ManagerTests.
            Assert.Equal("Unauthorized", rest.errorCode);
        }

        [Fact]
        public async Task ServerDownGivesTheExceptionsCode()
        {
            var rest = new RestService();
            // Stopping the server before the first call makes the request itself fail, which shows
            // as a negative error code with a message.
            server.Dispose();
            Assert.False(await rest.Activate("0903111555"));
            Assert.True(int.Parse(rest.errorCode) < 0);
            Assert.False(string.IsNullOrEmpty(rest.errorMessage));
        }

        [Fact]
        public async Task DeactivatedAuthenticationLogsInNoMore()
        {
            var rest = await SignIn("0903111666");
            var manager = new P4MManager(rest);
            Assert.False(string.IsNullOrEmpty(await manager.GetDatetime()));
            Assert.True(await manager.Deactivate());
            // After Deactivate, logging in again with the same AuthenticationId fails with code 5,
            // the code P4MManager treats as a logout in CodeFiveLogsOut.
            Assert.False(await rest.Login("0903111666", rest.AuthenticationId));
            Assert.Equal("5", rest.errorCode);
        }
    }
}
