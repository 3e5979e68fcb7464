using System;
using System.Threading;
using Zallavio.Conveyor;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.ReverseProxyService;

namespace ConveyorProxyExample
{
    /// <summary>
    /// Puts a Conveyor reverse proxy in front of a local site:
    /// ConveyorProxyExample.exe LOCAL_URL [PORT] [https]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Exits with 2 when the local URL is missing or is not an absolute URI.
            if (args.Length < 1 || !Uri.IsWellFormedUriString(args[0], UriKind.Absolute))
            {
                Console.Error.WriteLine("usage: ConveyorProxyExample.exe LOCAL_URL [PORT] [https]");
                return 2;
            }
            // The port defaults to 45455. int.Parse throws on a non-numeric port.
            var port = args.Length > 1 ? int.Parse(args[1]) : 45455;
            // Only the exact word "https" turns SSL on. Anything else means plain http.
            var useSSL = args.Length > 2 && args[2] == "https";

            var logging = new Logging("Example", ProjectSettings.Get("ConveyorClientFileName"));
            var settings = new UserSettings2(logging);
            settings.Load();
            var proxyServers = new ProxyServers();
            var proxy = ReverseProxyServer.ObtainProxyServer("", args[0], port, new ConveyorGUID(args[0]), "example", useSSL, "", false, "",
                logging, ProjectSettings.GetHolder(), true, new RemoteIPResolver(settings), proxyServers, () => Console.WriteLine("New root certificate made."));
            // Response can be null when this fires, and the status then prints as empty.
            proxy.NewRequestAdded += (o, e) => Console.WriteLine("{0} {1} -> {2}", e.RequestResponsePair.Request.Method,
                e.RequestResponsePair.Request.RequestUri.PathAndQuery, e.RequestResponsePair.Response?.StatusCode);
            // The action runs inline on the calling thread. Adding the proxy here lets
            // proxyServers.Stop shut it down.
            proxyServers.Add(proxy, action => action());
            proxy.AddAndStart();

            Console.WriteLine("Proxying {0} on {1}://127.0.0.1:{2}/ (remote URL {3}); Ctrl+C stops.", args[0], useSSL ? "https" : "http", port, proxy.RemoteURL);
            var stop = new ManualResetEventSlim();
            // e.Cancel keeps the process alive after Ctrl+C, so Stop runs before Main returns.
            Console.CancelKeyPress += (o, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
            proxyServers.Stop();
            return 0;
        }
    }
}
