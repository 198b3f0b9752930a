/*
 * XAML markup extension that turns an embedded resource name, given as Source, into an
 * ImageSource. It loads from the assembly that holds Constants, and an empty Source yields null.
 */
using System;
using System.Reflection;
using ElsaNor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor
{
    [ContentProperty("Source")]
    public class ImageResourceExtension : IMarkupExtension
    {
        private static readonly Lazy<Assembly> ImageResourceAssembly = new Lazy<Assembly>(() => typeof(Constants).GetTypeInfo().Assembly);

        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(Source))
            {
                return null;
            }

            return ImageSource.FromResource(Source, ImageResourceAssembly.Value);
        }
    }
}
