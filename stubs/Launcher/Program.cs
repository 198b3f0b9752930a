// Stands in for the phone: starts the back-end stand-in (stubs/Server) on loopback, then starts the
// activity that the Android head marks MainLauncher = true, through OnCreate, as Android does. The
// activity's LoadApplication shows the app as text and reads typed lines from standard input.
using System;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;

namespace ElsaNor.Launcher
{
    public static class Program
    {
        public const string ServerUrl = "http://127.0.0.1:5180";

        private static readonly object ServerLock = new object();

        public static int Main(string[] args)
        {
            StartServer();
            var activityType = typeof(ElsaNor.Droid.MainActivity).Assembly.GetTypes()
                .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var context = Application.Context;
            context.StartActivity(new Intent(context, activityType));
            return 0;
        }

        /// <summary>
        /// Runs the server in this process, unless it already answers, and waits until it accepts
        /// connections.
        /// </summary>
        public static void StartServer()
        {
            lock (ServerLock)
            {
                if (ServerAnswers())
                {
                    return;
                }
                var entryPoint = typeof(Server.Store).Assembly.EntryPoint;
                new Thread(() => entryPoint.Invoke(null, new object[] { new[] { "--urls", ServerUrl } })) { IsBackground = true }.Start();
                for (var attempt = 0; attempt < 100 && !ServerAnswers(); attempt++)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private static bool ServerAnswers()
        {
            var uri = new Uri(ServerUrl);
            try
            {
                using (new TcpClient(uri.Host, uri.Port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
