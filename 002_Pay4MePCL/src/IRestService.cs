/*
 * The operations the core calls on the service, each asynchronous and most reporting success as a
 * bool, plus the state earlier calls left behind: the fetched user info, packages and lists, the
 * config values and the error of the latest failed call. Callers read a property such as whitelist
 * after awaiting the matching Get method; RestService is the implementation shown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pay4MePCL
{
    public interface IRestService
    {
        UserInfo userInfo { get; }
        List<Package> packages { get; }
        List<Msisdn> blacklist { get; }
        List<Msisdn> whitelist { get; }
        String Prefix { get; }
        String StoreIOS { get; }
        String StoreAndroid { get; }
        String PolicyUrl { get; }
        String AuthenticationId { get; }
        String errorCode { get; }
        String errorMessage { get; }

        Task GetConfig();
        Task<bool> Activate(String accountId);
        Task<bool> ActivateWithCode(String accountId, String otpCode);
        Task<bool> Login(String accountId, String authenticationId);
        Task<bool> Logout();
        Task<bool> Deactivate();
        Task<bool> GetUserInfo();
        Task<bool> GetPackages();
        Task<bool> Register(String packageName);
        Task<bool> Unregister();
        Task<bool> GetBlacklist();
        Task<bool> GetWhitelist();
        Task<bool> Add2Blacklist(List<Msisdn> list);
        Task<bool> Add2Whitelist(List<Msisdn> list);
        Task<bool> RemoveBlacklist(String numbers);
        Task<bool> RemoveWhitelist(String numbers);
        Task<bool> SetInvite(bool On);
        Task<String> GetDatetime();
    }
}
