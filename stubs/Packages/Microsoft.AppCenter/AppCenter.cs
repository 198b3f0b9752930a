// Stands in for Microsoft.AppCenter: AppCenter.Start. Nothing is sent anywhere; the secret and the
// services are not kept, as nothing reads them back.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}
