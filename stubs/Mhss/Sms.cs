// Stand-in for the service's SMS gateway: prints each message and keeps the last one per account.
using System.Collections.Concurrent;

namespace Mhss
{
    public class Sms
    {
        readonly ConcurrentDictionary<string, string> last = new ConcurrentDictionary<string, string>();

        public void Send(string accountId, string text)
        {
            last[accountId] = text;
            Console.WriteLine($"SMS to {accountId}: {text}");
        }

        public string LastMessage(string accountId) => last.TryGetValue(accountId, out var text) ? text : null;
    }
}
