// Stands in for Plugin.Multilingual: CrossMultilingual.Current.CurrentCultureInfo, the app's culture.
// Setting it also makes it the current and default culture of the process's threads.
using System.Globalization;
using Plugin.Multilingual.Abstractions;

namespace Plugin.Multilingual
{
    public static class CrossMultilingual
    {
        public static IMultilingual Current { get; } = new Multilingual();

        private class Multilingual : IMultilingual
        {
            private CultureInfo _current;

            public CultureInfo CurrentCultureInfo
            {
                get => _current ?? CultureInfo.CurrentUICulture;
                set
                {
                    _current = value;
                    CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = value;
                    CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = value;
                }
            }
        }
    }
}

namespace Plugin.Multilingual.Abstractions
{
    public interface IMultilingual
    {
        CultureInfo CurrentCultureInfo { get; set; }
    }
}
