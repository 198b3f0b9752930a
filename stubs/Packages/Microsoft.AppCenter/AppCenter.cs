// Stands in for Microsoft.AppCenter: AppCenter.Start. Nothing is sent anywhere; the secret and the
// services started are kept in memory to be read back.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly List<Type> _services = new List<Type>();

        public static string AppSecret { get; private set; }

        public static IReadOnlyList<Type> StartedServices => _services;

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            foreach (var service in services)
            {
                if (!_services.Contains(service))
                {
                    _services.Add(service);
                }
            }
        }
    }
}
