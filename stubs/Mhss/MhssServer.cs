// Stand-in for the service's server: a small in-memory replacement that speaks the app's
// protocol (POST {base}{Name}, JSON in and out, apikey and sessionId headers). Not the real service.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Mhss
{
    public class MhssServer : IDisposable
    {
        public record Entry(string msisdn, string name);
        public record Package(string package_id, string package_name, string price, string use_day, string package_desc);

        class Account
        {
            public string Id, packageName = "", registerDate = "", lastUpdateDate;
            public int makeBlockStatus, receiveBlockStatus, subStatus;
            public List<Entry> Blacklist = new List<Entry>(), Whitelist = new List<Entry>();
        }
        record Activation(string AccountId, string Code);
        class Session { public string AccountId; public DateTime Expires; }

        static readonly string[] Public = { "GetConfig", "Activate", "ActivateWithCode", "Login", "GetDatetime" };
        public static readonly Package[] Packages = {
            new Package("1", "P4M_NGAY", "1.000đ", "1", "Gói ngày"),
            new Package("2", "P4M_THANG", "15.000đ", "30", "Gói tháng"),
        };

        readonly object locker = new object();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, Activation> activations = new Dictionary<string, Activation>();
        readonly Dictionary<string, string> authentications = new Dictionary<string, string>();
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        WebApplication app;

        public Sms Sms { get; } = new Sms();
        public Billing Billing { get; } = new Billing();
        public TimeSpan SessionLifetime { get; set; } = TimeSpan.FromMinutes(30);
        public string Prefix { get; set; } = "1568";
        public string Url { get; private set; }

        /// <summary>Starts a server in this process; port 0 takes a free one. Url is the base for MHSS_URL.</summary>
        public static MhssServer Start(string url = "http://127.0.0.1:0")
        {
            var server = new MhssServer();
            server.app = server.Build(new[] { "--urls", url });
            server.app.Start();
            server.Url = server.app.Urls.First() + "/mhss/User/";
            return server;
        }

        public void Dispose() => app?.StopAsync().Wait();

        public void ExpireSessions()
        {
            lock (locker)
                foreach (var session in sessions.Values) session.Expires = DateTime.MinValue;
        }

        public WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var web = builder.Build();
            web.MapPost("/mhss/User/{name}", async (string name, HttpRequest request) =>
            {
                if (string.IsNullOrEmpty(request.Headers["apikey"])) return Results.Unauthorized();
                var body = await JsonNode.ParseAsync(request.Body);
                lock (locker) return Handle(name, body, request);
            });
            web.MapGet("/mhss/policy", () => Results.Text("<h1>Pay For Me</h1>", "text/html; charset=utf-8"));
            return web;
        }

        static IResult Ok(object data) => Results.Json(new { result = new { code = 0, description = "Thành công" }, resultData = data });
        static IResult Fail(int code, string description) => Results.Json(new { result = new { code, description } });
        static string Str(JsonNode body, string name) => body?[name]?.GetValue<string>();
        static string NewId() => Guid.NewGuid().ToString("N");

        IResult Handle(string name, JsonNode body, HttpRequest request)
        {
            Account account = null;
            string sessionId = request.Headers["sessionId"];
            if (!Public.Contains(name))
            {
                if (sessionId == null || !sessions.TryGetValue(sessionId, out var session) || session.Expires <= DateTime.Now)
                    return Results.Unauthorized();
                account = accounts[session.AccountId];
            }
            switch (name)
            {
                case "GetConfig":
                    var site = $"{request.Scheme}://{request.Host}/mhss/";
                    return Ok(new { configInfo = new { service_url = site + "User/", prefix = Prefix, store_ios = site + "store/ios", store_android = site + "store/android", policy_url = site + "policy" } });
                case "Activate":
                {
                    var accountId = Str(body, "accountId");
                    if (accountId == null || !Regex.IsMatch(accountId, @"^\d{9,12}$"))
                        return Fail(1, "Số điện thoại không hợp lệ");
                    var code = Random.Shared.Next(1000000).ToString("D6");
                    var activationId = NewId();
                    activations[activationId] = new Activation(accountId, code);
                    Sms.Send(accountId, code);
                    return Ok(new { activationId });
                }
                case "ActivateWithCode":
                {
                    var activationId = Str(body, "activationId") ?? "";
                    if (!activations.TryGetValue(activationId, out var activation) || activation.AccountId != Str(body, "accountId"))
                        return Fail(3, "Yêu cầu kích hoạt không hợp lệ");
                    if (activation.Code != Str(body, "otpCode"))
                        return Fail(2, "Mã OTP không đúng");
                    activations.Remove(activationId);
                    var authenticationId = NewId();
                    authentications[authenticationId] = activation.AccountId;
                    if (!accounts.ContainsKey(activation.AccountId))
                        accounts[activation.AccountId] = new Account { Id = activation.AccountId, lastUpdateDate = DateTime.Now.ToString("yyyyMMddHHmmss") };
                    return Ok(new { authenticationId });
                }
                case "Login":
                {
                    if (!authentications.TryGetValue(Str(body, "authenticationId") ?? "", out var accountId) || accountId != Str(body, "accountId"))
                        return Fail(5, "Tài khoản chưa kích hoạt, vui lòng đăng nhập lại");
                    var id = NewId();
                    sessions[id] = new Session { AccountId = accountId, Expires = DateTime.Now + SessionLifetime };
                    return Ok(new { sessionId = id, expiredTime = (int)SessionLifetime.TotalSeconds });
                }
                case "Logout":
                    sessions.Remove(sessionId);
                    return Ok(null);
                case "Deactivate":
                {
                    var authenticationId = Str(body, "authenticationId") ?? "";
                    if (!authentications.TryGetValue(authenticationId, out var accountId) || accountId != account.Id)
                        return Fail(5, "Tài khoản chưa kích hoạt, vui lòng đăng nhập lại");
                    authentications.Remove(authenticationId);
                    return Ok(null);
                }
                case "GetUserInfo":
                    return Ok(new { account.lastUpdateDate, account.makeBlockStatus, account.receiveBlockStatus, account.packageName, account.registerDate, account.subStatus });
                case "GetPackages":
                    return Ok(Packages);
                case "Register":
                {
                    var package = Packages.FirstOrDefault(p => p.package_name == Str(body, "package_name"));
                    if (package == null)
                        return Fail(8, "Gói cước không tồn tại");
                    if (!Billing.Charge(account.Id, package.package_name))
                        return Fail(7, "Thanh toán không thành công: tài khoản chưa trả tiền");
                    account.subStatus = 1;
                    account.packageName = package.package_name;
                    account.registerDate = DateTime.Now.ToString("yyyyMMdd");
                    return Ok(null);
                }
                case "Unregister":
                    if (account.subStatus == 0)
                        return Fail(6, "Bạn chưa đăng ký dịch vụ");
                    account.subStatus = 0;
                    account.packageName = "";
                    return Ok(null);
                case "GetBlacklist":
                    return Ok(account.Blacklist.ToList());
                case "GetWhitelist":
                    return account.subStatus == 0 ? Fail(6, "Bạn chưa đăng ký dịch vụ") : Ok(account.Whitelist.ToList());
                case "Add2Blacklist":
                    return Add(account, account.Blacklist, body);
                case "Add2Whitelist":
                    return account.subStatus == 0 ? Fail(6, "Bạn chưa đăng ký dịch vụ") : Add(account, account.Whitelist, body);
                case "RemoveBlacklist":
                    return Remove(account, account.Blacklist, body);
                case "RemoveWhitelist":
                    return Remove(account, account.Whitelist, body);
                case "SetInvite":
                    account.makeBlockStatus = body?["makeBlockStatus"]?.GetValue<int>() ?? 0;
                    return Ok(null);
                case "GetDatetime":
                    return Ok(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                default:
                    return Results.NotFound();
            }
        }

        static IResult Add(Account account, List<Entry> list, JsonNode body)
        {
            if (body is not JsonArray items)
                return Fail(1, "Danh sách không hợp lệ");
            foreach (var item in items)
            {
                var msisdn = Str(item, "msisdn");
                if (string.IsNullOrEmpty(msisdn))
                    return Fail(1, "Số điện thoại không hợp lệ");
                if (!list.Any(e => e.msisdn == msisdn))
                    list.Add(new Entry(msisdn, Str(item, "name")));
            }
            account.lastUpdateDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            return Ok(null);
        }

        static IResult Remove(Account account, List<Entry> list, JsonNode body)
        {
            var numbers = (Str(body, "msisdn") ?? "").Split(',');
            list.RemoveAll(e => numbers.Contains(e.msisdn));
            account.lastUpdateDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            return Ok(null);
        }
    }
}
