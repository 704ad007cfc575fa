/*
 * Routes every service call through one private Post method, which sends the JSON body with an
 * apikey header and, once logged in, a sessionId header, and returns the reply's resultData token
 * or null on any failure. Each public method turns that token into one of its properties or into a
 * bool. Three fields carry state between calls and fix their order: Activate stores what
 * ActivateWithCode sends, and Login stores the session and account that later calls and Deactivate
 * send. errorCode and errorMessage describe only the latest call.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pay4MePCL
{
    /// <summary>
    /// Client of the service: every call is a POST of a JSON body to Constants.mhssUrl + name; the
    /// reply's result code 0 is success, anything else is kept in errorCode and errorMessage.
    /// </summary>
    public class RestService : IRestService
    {
        HttpClient client;
        /// <summary>
        /// Set only by a successful Login and sent by Deactivate, so it is null before the first
        /// login.
        /// </summary>
        String accountId;
        /// <summary>
        /// Filled by Activate and sent by ActivateWithCode, so the OTP step must follow a
        /// successful Activate on this same instance.
        /// </summary>
        String activationId;
        /// <summary>
        /// Sent as a header on every Post while non-null; Login clears and then sets it, and Logout
        /// clears it.
        /// </summary>
        String sessionId;

        public UserInfo userInfo { get; private set; }
        public List<Package> packages { get; private set; }
        public List<Msisdn> blacklist { get; private set; }
        public List<Msisdn> whitelist { get; private set; }
        public String Prefix { get; private set; }
        public String StoreIOS { get; private set; }
        public String StoreAndroid { get; private set; }
        public String PolicyUrl { get; private set; }
        public String AuthenticationId { get; private set; }
        public String errorCode { get; private set; }
        public String errorMessage { get; private set; }

        public RestService ()
        {
            client = new HttpClient ();
            userInfo = new UserInfo ();
            packages = new List<Package> ();
            blacklist = new List<Msisdn> ();
            whitelist = new List<Msisdn> ();
        }

        /// <summary>
        /// Gives null for every failure and a non-null token for every success, even when the reply
        /// has no resultData, so callers only test for null.
        /// </summary>
        async Task<JToken> Post (String name, object body)
        {
            // Cleared first so an error left by an earlier call is not read as this call's error
            // after a success.
            errorCode = null;
            errorMessage = null;
            try {
                var request = new HttpRequestMessage (HttpMethod.Post, Constants.mhssUrl + name);
                request.Content = new StringContent (JsonConvert.SerializeObject (body), Encoding.UTF8, "application/json");
                request.Headers.Add ("apikey", Constants.apikey);
                if (sessionId != null) {
                    request.Headers.Add ("sessionId", sessionId);
                }
                var response = await client.SendAsync (request);
                // A non-success status is reported by its enum name, for example 500 gives
                // errorCode "InternalServerError", with the reason phrase as the message.
                if (!response.IsSuccessStatusCode) {
                    errorCode = response.StatusCode.ToString ();
                    errorMessage = response.ReasonPhrase;
                    return null;
                }
                var reply = JObject.Parse (await response.Content.ReadAsStringAsync ());
                // A reply without a usable "result" member throws here and ends in the catch
                // below; a result code other than 0, for example 3, becomes errorCode "3" with the
                // reply's description as the message.
                var result = reply ["result"].ToObject<Result> ();
                if (result.code != 0) {
                    errorCode = result.code.ToString ();
                    errorMessage = result.description;
                    return null;
                }
                // A missing resultData becomes a JSON null token rather than C# null, so the call
                // still counts as a success.
                return reply ["resultData"] ?? JValue.CreateNull ();
            } catch (Exception ex) {
                // Network and parse errors end here, with errorCode holding the exception's
                // HResult as a number string.
                errorCode = ex.HResult.ToString ();
                errorMessage = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Returns nothing; on failure Prefix, the store links and PolicyUrl keep their previous
        /// values, which are null before the first success.
        /// </summary>
        public async Task GetConfig ()
        {
            var data = await Post ("GetConfig", new { });
            if (data != null) {
                var config = data.ToObject<GetConfigResponse.ResultData> ().configInfo;
                Prefix = config.prefix;
                StoreIOS = config.store_ios;
                StoreAndroid = config.store_android;
                PolicyUrl = config.policy_url;
            }
        }

        public async Task<bool> Activate (String accountId)
        {
            var data = await Post ("Activate", new ActivateParam {
                devId = App.DeviceId,
                accountId = accountId,
                devInfo = new DeviceInfo { osName = "Android" }
            });
            if (data == null) {
                return false;
            }
            activationId = data.ToObject<ActivateResponse.ResultData> ().activationId;
            return true;
        }

        public async Task<bool> ActivateWithCode (String accountId, String otpCode)
        {
            var data = await Post ("ActivateWithCode", new ActivateWithCode {
                devId = App.DeviceId,
                accountId = accountId,
                activationId = activationId,
                otpCode = otpCode
            });
            if (data == null) {
                return false;
            }
            // This id is what a later Login sends; this method does not set a session itself.
            AuthenticationId = data.ToObject<ActivateWithCodeResponse.ResultData> ().authenticationId;
            return true;
        }

        public async Task<bool> Login (String accountId, String authenticationId)
        {
            // Cleared before posting so the request goes without an old session header, and so a
            // failed login leaves no session behind.
            sessionId = null;
            var data = await Post ("Login", new LoginParam {
                devId = App.DeviceId,
                accountId = accountId,
                cloudKey = App.FcmToken,
                authenticationId = authenticationId
            });
            if (data == null) {
                return false;
            }
            // The account and authentication id are kept only on success; Deactivate sends them.
            this.accountId = accountId;
            AuthenticationId = authenticationId;
            sessionId = data.ToObject<LoginResponse.ResultData> ().sessionId;
            return true;
        }

        public async Task<bool> Logout ()
        {
            if (await Post ("Logout", new { }) == null) {
                return false;
            }
            // If the Logout post fails the session is kept, so later calls still send it.
            sessionId = null;
            return true;
        }

        public async Task<bool> Deactivate ()
        {
            var data = await Post ("Deactivate", new Deactivate {
                devId = App.DeviceId,
                accountId = accountId,
                authenticationId = AuthenticationId
            });
            return data != null;
        }

        public async Task<bool> GetUserInfo ()
        {
            var data = await Post ("GetUserInfo", new { });
            if (data == null) {
                return false;
            }
            userInfo = data.ToObject<UserInfo> ();
            return true;
        }

        public async Task<bool> GetPackages ()
        {
            var data = await Post ("GetPackages", new { });
            if (data == null) {
                return false;
            }
            packages = data.ToObject<List<Package>> ();
            return true;
        }

        public async Task<bool> Register (String packageName)
        {
            return await Post ("Register", new RegisterParam { package_name = packageName }) != null;
        }

        public async Task<bool> Unregister ()
        {
            if (await Post ("Unregister", new { }) == null) {
                return false;
            }
            // The local subStatus is set to 0 only after the server accepts, without fetching the
            // user info again.
            userInfo.subStatus = 0;
            return true;
        }

        public async Task<bool> GetBlacklist ()
        {
            var data = await Post ("GetBlacklist", new { });
            if (data == null) {
                return false;
            }
            blacklist = data.ToObject<List<Msisdn>> ();
            return true;
        }

        public async Task<bool> GetWhitelist ()
        {
            var data = await Post ("GetWhitelist", new { });
            if (data == null) {
                return false;
            }
            whitelist = data.ToObject<List<Msisdn>> ();
            return true;
        }

        public async Task<bool> Add2Blacklist (List<Msisdn> list)
        {
            // The list itself is serialized as the body, so it goes out as a JSON array.
            return await Post ("Add2Blacklist", list) != null;
        }

        public async Task<bool> Add2Whitelist (List<Msisdn> list)
        {
            return await Post ("Add2Whitelist", list) != null;
        }

        public async Task<bool> RemoveBlacklist (String numbers)
        {
            return await Post ("RemoveBlacklist", new Msisdn { msisdn = numbers }) != null;
        }

        public async Task<bool> RemoveWhitelist (String numbers)
        {
            return await Post ("RemoveWhitelist", new Msisdn { msisdn = numbers }) != null;
        }

        public async Task<bool> SetInvite (bool On)
        {
            // The flag is inverted: On true sends 0 and false sends 1, and the value is stored in
            // userInfo only when the post succeeds.
            int status = On ? 0 : 1;
            if (await Post ("SetInvite", new UserInfo { makeBlockStatus = status }) == null) {
                return false;
            }
            userInfo.makeBlockStatus = status;
            return true;
        }

        public async Task<String> GetDatetime ()
        {
            var data = await Post ("GetDatetime", new { });
            // Failure gives null; otherwise the token's text, which for a plain JSON string is
            // that string without quotes.
            return data == null ? null : data.ToString ();
        }
    }
}
