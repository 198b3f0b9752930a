// Stands in for Xamarin.Essentials.PhoneDialer, Launcher, Browser, Share and Map (Xamarin.Essentials
// 1.8.1): what the phone would hand to another app is recorded in Platform.Opened and shown on the console.
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException(nameof(number));
            }
            Platform.Open("tel:" + number);
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Platform.Open(new Uri(uri).OriginalString);
            return Task.CompletedTask;
        }

        public static Task<bool> TryOpenAsync(Uri uri)
        {
            Platform.Open(uri.OriginalString);
            return Task.FromResult(true);
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            Platform.Open(new Uri(uri).OriginalString);
            return Task.CompletedTask;
        }
    }

    public static class Share
    {
        /// <summary>
        /// The share sheet gets the text followed by the link; the title heads the sheet.
        /// </summary>
        public static Task RequestAsync(ShareTextRequest request)
        {
            var shared = string.Join(" ", new[] { request.Text, request.Uri }.Where(part => !string.IsNullOrEmpty(part)));
            Platform.Open(string.IsNullOrEmpty(request.Title) ? shared : $"{request.Title}: {shared}");
            return Task.CompletedTask;
        }
    }

    public abstract class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public string Text { get; set; }

        public string Uri { get; set; }
    }

    public static class Map
    {
        /// <summary>
        /// A geo: link to the place with its name, and the travel mode when one is asked for.
        /// </summary>
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            var point = string.Format(CultureInfo.InvariantCulture, "{0},{1}", location.Latitude, location.Longitude);
            var link = $"geo:{point}?q={point}";
            if (!string.IsNullOrEmpty(options?.Name))
            {
                link += $"({Uri.EscapeDataString(options.Name)})";
            }
            if (options != null && options.NavigationMode != NavigationMode.None && options.NavigationMode != NavigationMode.Default)
            {
                link += "&mode=" + options.NavigationMode.ToString().ToLowerInvariant();
            }
            Platform.Open(link);
            return Task.CompletedTask;
        }
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }

        public NavigationMode NavigationMode { get; set; }
    }

    public enum NavigationMode
    {
        None = 0,
        Default = 1,
        Bicycling = 2,
        Driving = 3,
        Transit = 4,
        Walking = 5
    }
}
