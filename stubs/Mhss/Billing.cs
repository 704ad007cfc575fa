// Stand-in for the service's billing: every charge is refused (unpaid) unless an in-process
// caller, a test, marked the account paid. No route, argument, file or setting does.
using System.Collections.Concurrent;

namespace Mhss
{
    public class Billing
    {
        readonly ConcurrentDictionary<string, bool> paid = new ConcurrentDictionary<string, bool>();

        public void MarkPaid(string accountId) => paid[accountId] = true;

        public bool Charge(string accountId, string packageName) => paid.ContainsKey(accountId);
    }
}
