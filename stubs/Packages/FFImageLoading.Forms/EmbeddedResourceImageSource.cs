// Stands in for FFImageLoading.Forms (Xamarin.FFImageLoading.Forms): EmbeddedResourceImageSource, an image
// read from a "resource://Name[?assembly=Assembly]" embedded resource. Without an assembly, the first
// loaded assembly holding a resource of that name serves it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class EmbeddedResourceImageSource : StreamImageSource
    {
        private const string Scheme = "resource://";

        public EmbeddedResourceImageSource(string resourceUri)
        {
            ResourceUri = resourceUri;
            Stream = _ => Task.FromResult(Open());
        }

        public string ResourceUri { get; }

        public static bool IsResourceUri(string value)
        {
            return value != null && value.StartsWith(Scheme, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return ResourceUri;
        }

        /// <summary>
        /// Opens the resource, or gives null when no assembly holds it.
        /// </summary>
        private Stream Open()
        {
            string name = ResourceUri.Substring(Scheme.Length);
            string assemblyName = null;
            int query = name.IndexOf('?');
            if (query >= 0)
            {
                assemblyName = name.Substring(query + 1).Split('&')
                    .Where(p => p.StartsWith("assembly=", StringComparison.OrdinalIgnoreCase))
                    .Select(p => Uri.UnescapeDataString(p.Substring("assembly=".Length)))
                    .FirstOrDefault();
                name = name.Substring(0, query);
            }

            var assemblies = assemblyName != null
                ? new[] { Assembly.Load(assemblyName) }
                : AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic);
            return assemblies.Select(a => a.GetManifestResourceStream(name)).FirstOrDefault(s => s != null);
        }
    }
}
