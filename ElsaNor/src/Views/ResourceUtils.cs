using Xamarin.Forms;

namespace ElsaNor.Views
{
    /// <summary>
    /// Reads application resources from code built outside a page's resource scope.
    /// </summary>
    public static class ResourceUtils
    {
        /// <summary>
        /// Returns the application resource with this key, or the default of T when it is missing.
        /// </summary>
        public static T GetResource<T>(string key)
        {
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var value) && value is T typed)
            {
                return typed;
            }
            return default;
        }
    }
}
