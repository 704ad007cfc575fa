// Stand-in for starting the app on a phone: `dotnet run --project stubs/Android/Launcher [-- contacts.csv]`.
// Starts the service's stand-in server on a free loopback port (its SMS codes print here), points
// the app at it through MHSS_URL, then runs the app on the device shell, one command a line.
using System;

Mhss.MhssServer server = null;
if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MHSS_URL")))
{
    server = Mhss.MhssServer.Start();
    Environment.SetEnvironmentVariable("MHSS_URL", server.Url);
    Console.WriteLine("stubs/Mhss listening: " + server.Url);
}
StandIn.Shell.Run(typeof(Pay4Me.MainActivity).Assembly, args.Length > 0 ? args[0] : null, Console.In, Console.Out, Console.IsInputRedirected);
server?.Dispose();
