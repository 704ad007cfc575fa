/*
 * Wraps the REST service with the session logic the app needs: it holds the account id, the
 * authentication id and the login flag, and passes most values straight through from the service.
 * The normal order is Activate with a phone number, then ActivateWithCode with the OTP, which
 * saves login row 0, logs in and loads user info and packages; on a later start, Login with the
 * saved ids replaces those two steps. Ten of the data calls share one pattern: on failure with
 * error code "Unauthorized" they log in again with the stored ids and retry once, and on error
 * code "5" they clear the login flag.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Pay4MePCL
{
    
	public class P4MManager
    {
		IRestService restService;
        bool isLogin;
        public String accountId { set; get; }
        public String authenticationId { set; get; }
        /// <summary>
        /// True when the user info last held by the service has a subStatus above zero.
        /// </summary>
        public bool IsRegister 
	    {  
		    get{ 
			    return (restService.userInfo.subStatus > 0); 
		    }
	    }

		/// <summary>
		/// Hold the results of the last GetBlacklist and GetWhitelist calls, and are cleared after
		/// a successful Unregister.
		/// </summary>
		public bool isBlacklistLoad { get; private set; }
		public bool isWhitelistLoad { get; private set; }
		/// <summary>
		/// These read-throughs cache nothing here; they return whatever the service currently
		/// holds.
		/// </summary>
		public String Prefix 
		{ 
			get 
			{
				return restService.Prefix;
			}
		}
		public String StoreIOS 
		{ 
			get 
			{
				return restService.StoreIOS;
			}
		}
		public String StoreAndroid 
		{ 
			get 
			{
				return restService.StoreAndroid;
			}
		}
		public String PolicyUrl 
		{ 
			get 
			{
				return restService.PolicyUrl;
			}
		}

		public UserInfo userInfo { 
			get {
				return restService.userInfo;
			}
		}

		/// <summary>
		/// Lists as held by the service; call GetBlacklist or GetWhitelist before reading them.
		/// </summary>
		public List<Msisdn> blackList {
			get {
				return restService.blacklist;
			}
		}
		public List<Msisdn> whiteList {
			get {
				return restService.whitelist;
			}
		}


		/// <summary>
		/// Starts a config request without awaiting it, so the constructor returns before that
		/// request finishes; Activate later awaits a fresh fetch.
		/// </summary>
		public P4MManager(IRestService service) 
		{
			restService = service;
			restService.GetConfig ();
		}

		/// <summary>
		/// The retry logic below compares ErrorCode with "Unauthorized" and "5" right after a
		/// failed call.
		/// </summary>
		public String ErrorMessage { 
			get {
				return restService.errorMessage;
			}
		}
		public string ErrorCode { 
			get {
				return restService.errorCode;
			}
		}

        /// <summary>
        /// The setter is private, so only login, logout and the retry paths change this flag.
        /// </summary>
        public bool IsLogin
        {
            get { return isLogin; }
            private set
            {
                if (isLogin != value)
                {
                    isLogin = value;
                }
            }
        }

		public Task GetConfig() 
		{
			return restService.GetConfig ();
		}

		/// <summary>
		/// An empty number keeps the accountId from an earlier call, so a resend can pass null; on
		/// success the config is fetched again and awaited before the method returns true.
		/// </summary>
		public async Task<bool> Activate(String number) {
            if (!string.IsNullOrEmpty (number)) {
                accountId = number;
            }
			if(await restService.Activate(accountId)){
				await restService.GetConfig ();
				return true;
			}
			return false;
		}
        
		/// <summary>
		/// Needs accountId from Activate or Login. On success it takes the new authenticationId,
		/// replaces login row 0 with the account, the authentication id and the prefix, and logs
		/// in; ret is true only if both login and the user-info fetch succeed.
		/// </summary>
		public async Task<bool> ActivateWithCode (String otpcode)
        {
            bool ret = false;
            if(await restService.ActivateWithCode(accountId, otpcode))
            {
                // Login with new AuthenticationId
                authenticationId = restService.AuthenticationId;

                //save accountId, authenticationId
                LoginItemDB l = new LoginItemDB {
                    ID = 0, 
                    accountId = accountId, 
                    authenticationId = authenticationId, 
                    prefix = Prefix ?? App.Prefix
                };
                // Row 0 is removed and then saved again; App.InitApp reads this row on the next
                // start.
                App.Database.DeleteLoginItem (0);
                App.Database.SaveLoginItem (l);

                // Only a non-null server prefix is copied, and the App.Prefix setter updates the
                // login row App loaded at start, not the new row l.
                if (Prefix != null) {
					App.Prefix = Prefix;
                }

				IsLogin = await restService.Login(accountId, authenticationId);
            }
            // This reads IsLogin even when the OTP step failed, so a session that was already
            // logged in still runs the user-info fetch and can return true.
            if (IsLogin) {
                if (await restService.GetUserInfo ())
                {
                    // The package result is ignored; only login and user info decide ret.
                    await restService.GetPackages ();
                    ret = true;
                } else {
                    IsLogin = false;
                }
            }
            return ret;
        }


		/// <summary>
		/// Passes straight through: no retry, and IsLogin and the stored login row are left
		/// unchanged.
		/// </summary>
		public Task<bool> Deactivate()
		{
			return restService.Deactivate();
		}

		/// <summary>
		/// Returns true at once if already logged in, without checking the given ids. Otherwise the
		/// ids are stored first so that later retries reuse them; success needs both login and user
		/// info, and a user-info failure clears IsLogin.
		/// </summary>
		public async Task<bool> Login(String accId, String authId) 
		{
			if (IsLogin) {
				return true;
			}
            bool ret = false;
			accountId = accId;
			authenticationId = authId;
			IsLogin = await restService.Login( accId, authId);
            if (IsLogin){
                ret = await restService.GetUserInfo();
                if(ret) {
                    await restService.GetPackages();
                } else {
                    IsLogin = false;
                }

            }
            return ret;
		}


		/// <summary>
		/// Returns true when not logged in. Only a successful server logout clears IsLogin and
		/// deletes login row 0, so a failed logout keeps the saved ids for the next start.
		/// </summary>
		public async Task<bool> Logout() 
		{
			bool ret = true;
			if (IsLogin) {
				ret = await restService.Logout();
				if (ret) {
					IsLogin = false;
                    App.Database.DeleteLoginItem (0);
				}
			}
			return ret;
		}


		/// <summary>
		/// On success, user info is fetched again because IsRegister reads it; the result of that
		/// refresh is ignored.
		/// </summary>
		public async Task<bool> Register(String packname) 
		{
			bool isRegister = await restService.Register(packname);
			if (!isRegister) {
                if (ErrorCode == "Unauthorized")
                {
                    // The re-login result overwrites IsLogin, so a failed re-login also marks the
                    // session as logged out.
                    IsLogin = await restService.Login(accountId, authenticationId);
                    if (IsLogin)
                    {
                        isRegister = await restService.Register(packname);
                    }
                }
                else if (ErrorCode == "5")
                {
                    // Error code "5" only clears the login flag; no retry is made.
                    IsLogin = false;
                }    
			}
            if(isRegister){
                await restService.GetUserInfo();
            }
			return isRegister;
		}

		/// <summary>
		/// Same retry pattern as Register; a success clears both list-loaded flags so that neither
		/// list counts as loaded.
		/// </summary>
		public async Task<bool> Unregister() 
		{
			bool ret = await restService.Unregister();
			if (!ret) {
                if (ErrorCode == "Unauthorized")
                {
                    IsLogin = await restService.Login( accountId, authenticationId);
                    if (IsLogin)
                    {
                        ret = await restService.Unregister();
                    }                   
                }
                else if (ErrorCode == "5")
                {
                    IsLogin = false;
                }

			}
			if (ret) {
				isBlacklistLoad = false;
				isWhitelistLoad = false;
			}
			return ret;
		}

		/// <summary>
		/// Same retry pattern; returns the final user-info result and leaves the list flags
		/// unchanged.
		/// </summary>
		public async Task<bool> GetUserInfo() 
		{
			bool ret = await restService.GetUserInfo();
			if (!ret) {
                if (ErrorCode == "Unauthorized")
                {
                    IsLogin = await restService.Login(accountId, authenticationId);
                    if (IsLogin)
                    {
                        ret = await restService.GetUserInfo();
                    }
                }
                else if (ErrorCode == "5")
                {
                    IsLogin = false;
                }
			}
            return  ret;
		}
		/// <summary>
		/// Returns the service's package list without making a request; Login and ActivateWithCode
		/// fetch the packages after logging in.
		/// </summary>
		public List<Package> GetPackages() 
		{
			return restService.packages;
		}

		
		public async Task<bool> GetBlacklist() 
		{
			
			// Each attempt overwrites the loaded flag, so after a failed retry the flag reads
			// false.
			isBlacklistLoad = await restService.GetBlacklist();
			
			if (!isBlacklistLoad) {
                if (ErrorCode == "Unauthorized")
                {
                    IsLogin = await restService.Login(accountId, authenticationId);
                    if (IsLogin)
                    {
                        isBlacklistLoad = await restService.GetBlacklist();
                    }
                }
                else if (ErrorCode == "5")
                {
                    IsLogin = false;
                }
			}
			return isBlacklistLoad;
		}
		
		public async Task<bool> GetWhitelist() 
		{
			
			isWhitelistLoad = await restService.GetWhitelist();
			
			if (!isWhitelistLoad) {
                if (ErrorCode == "Unauthorized")
                {
                    IsLogin = await restService.Login(accountId, authenticationId);
                    if (IsLogin)
                    {
                        isWhitelistLoad = await restService.GetWhitelist();
                    }
                }
                else if (ErrorCode == "5")
                {
                    IsLogin = false;
                }
			}
			return isWhitelistLoad;
		}

		/// <summary>
		/// Sends the whole list in one request; the local TContacts lists are not updated here.
		/// </summary>
		public async Task<bool> Add2Blacklist(List<Msisdn> blist) 
		{
			bool ret = await restService.Add2Blacklist(blist);
			if (!ret) {
                if (ErrorCode == "Unauthorized")
                {
                    IsLogin = await restService.Login(accountId, authenticationId);
                    if (IsLogin)
                    {
                        ret = await restService.Add2Blacklist(blist);
                    }
                }
                else if (ErrorCode == "5")
                {
                    IsLogin = false;
                }
                
			}
			return ret;
		}

		public async Task<bool> Add2Whitelist(List<Msisdn> wlist) 
		{
			bool ret = await restService.Add2Whitelist(wlist);
			if (!ret) {
                if (ErrorCode == "Unauthorized")
                {
                    IsLogin = await restService.Login(accountId, authenticationId);
                    if (IsLogin)
                    {
                        ret = await restService.Add2Whitelist(wlist);
                    }
                }
                else if (ErrorCode == "5")
                {
                    IsLogin = false;
                }
			}
			return ret;
		}

		/// <summary>
		/// Same retry pattern; the local TContacts lists are not updated here.
		/// </summary>
		public async Task<bool> RemoveBlacklist(String numbers) 
		{
			bool ret = await restService.RemoveBlacklist(numbers);
			if (!ret) {
                if (ErrorCode == "Unauthorized")
                {
                    IsLogin = await restService.Login(accountId, authenticationId);
                    if (IsLogin)
                    {
                        ret = await restService.RemoveBlacklist(numbers);
                    }
                }
                else if (ErrorCode == "5")
                {
                    IsLogin = false;
                }
			}
			return ret;
		}

		public async Task<bool> RemoveWhitelist(String numbers) 
		{
			bool ret = await restService.RemoveWhitelist(numbers);
			if (!ret) {
                if (ErrorCode == "Unauthorized")
                {
                    IsLogin = await restService.Login(accountId, authenticationId);
                    if (IsLogin)
                    {
                        ret = await restService.RemoveWhitelist(numbers);
                    }
                }
                else if (ErrorCode == "5")
                {
                    IsLogin = false;
                }


			}
			return ret;
		}

		/// <summary>
		/// Turns the invite setting on or off, using the same retry pattern.
		/// </summary>
		public async Task<bool> SetInvite(bool On) {
			bool ret = await restService.SetInvite (On);
			if (!ret) {
                if (ErrorCode == "Unauthorized")
                {
                    IsLogin = await restService.Login(accountId, authenticationId);
                    if (IsLogin)
                    {
                        ret = await restService.SetInvite(On);
                    }
                }
                else if (ErrorCode == "5")
                {
                    IsLogin = false;
                }
			}
			return ret;
		}

		public Task<String> GetDatetime() 
		{
			return restService.GetDatetime();
		}

    }
}
