// Stands in for Xamarin.Essentials.AppInfo (Xamarin.Essentials 1.8.1): the app's version comes from
// the app's assembly (see Platform.AppAssembly), as a phone reads it from the installed package.
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName => "com.elsanor.guide";

        /// <summary>
        /// The informational version without its source suffix, else Major.Minor.Build of the assembly version.
        /// </summary>
        public static string VersionString
        {
            get
            {
                var assembly = Platform.AppAssembly;
                var informational = assembly?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
                if (!string.IsNullOrEmpty(informational))
                {
                    return informational.Split('+')[0];
                }
                return (assembly?.GetName().Version ?? new System.Version(1, 0, 0)).ToString(3);
            }
        }

        /// <summary>
        /// The fourth part of the assembly version, like Android's version code, which starts at 1.
        /// </summary>
        public static string BuildString
        {
            get
            {
                var revision = Platform.AppAssembly?.GetName().Version?.Revision ?? 0;
                return (revision > 0 ? revision : 1).ToString();
            }
        }

        public static void ShowSettingsUI()
        {
            Platform.Open("app-settings:" + PackageName);
        }
    }
}
