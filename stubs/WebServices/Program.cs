// Runs the web services stand-in on its own: APP_WEB_PORT (default 5080), APP_WEB_DATA (default: the data folder
// next to the program). Prints the base URL and each request; runs until Ctrl+C or stdin closes, or for the
// number of seconds given as the first argument.
using System;
using System.Globalization;
using System.Threading;

namespace WebServices
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("APP_WEB_PORT");
            using (var server = new WebServicesServer(Environment.GetEnvironmentVariable("APP_WEB_DATA")))
            {
                server.Log = Console.WriteLine;
                server.Start(string.IsNullOrEmpty(port) ? 5080 : int.Parse(port));
                Console.WriteLine(server.BaseUrl);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                if (args.Length > 0)
                {
                    stop.Wait(TimeSpan.FromSeconds(double.Parse(args[0], CultureInfo.InvariantCulture)));
                }
                else
                {
                    new Thread(() =>
                    {
                        while (Console.In.ReadLine() != null)
                        {
                        }
                        stop.Set();
                    }) { IsBackground = true }.Start();
                    stop.Wait();
                }
            }
        }
    }
}
