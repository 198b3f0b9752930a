// Stands in for Xamarin.Essentials.Platform (Android library of Xamarin.Essentials 1.8.1): what the
// launchers opened, for the person at the text screen and for tests.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static partial class Platform
    {
        /// <summary>
        /// Every link, number, map or text handed to another app (browser, dialer, maps, share sheet), in order.
        /// </summary>
        public static List<string> Opened { get; } = new List<string>();

        /// <summary>
        /// The head's assembly once an activity has called Init, else the entry assembly (a test host, for example).
        /// </summary>
        internal static Assembly AppAssembly => _activityAssembly ?? Assembly.GetEntryAssembly();

        private static Assembly _activityAssembly;

        internal static void Open(string what)
        {
            lock (Opened)
            {
                Opened.Add(what);
            }
            Console.Out.WriteLine($"(opened: {what})");
        }
    }
}
