using System;
using System.Collections.Generic;
using System.Linq;
using ElsaNor.Utils;
using Microsoft.Extensions.Configuration;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElsaNor
{
    public static partial class Constants
    {
        public static string AppVersionWithBuildNumber => $"{AppInfo.VersionString}.{AppInfo.BuildString}";

        public static string Platform => Device.RuntimePlatform;

        /// <summary>
        /// Takes the API-Platform addresses from the configuration and builds the one shared client
        /// on the first of them, so a token header set on it reaches every service.
        /// </summary>
        internal static void InitApiPlatform(IConfiguration configuration)
        {
            ApiPlatformUrls = configuration.GetSection("ApiPlatformUrls").Get<List<string>>().Select(url => new Uri(url)).ToList();
            ApiPlatformHttpClient = HttpClientFactory.Create(ApiPlatformUrls.First(), TimeSpan.FromSeconds(30), ApiUserAgent, "application/ld+json");
        }
    }
}
