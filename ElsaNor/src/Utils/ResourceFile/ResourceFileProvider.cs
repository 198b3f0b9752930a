/*
 * Lets a configuration builder read files embedded in this assembly as if they were on disk.
 * GetFileInfo maps a path such as "/appsettings.json" to the resource
 * "ElsaNor.Resources.Config.appsettings.json", and ResourceFileInfo opens that resource only when
 * it is read. Listing a directory gives nothing, and watching returns a token that never signals a
 * change, so a reload on change never happens.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Primitives;

namespace ElsaNor.Utils.ResourceFile
{
    /// <summary>
    /// Serves the configuration files embedded under ElsaNor.Resources.Config to the configuration
    /// builder. A name that is not embedded gives a file that does not exist.
    /// </summary>
    public class ResourceFileProvider : IFileProvider
    {
        private const string ResourcePrefix = "ElsaNor.Resources.Config.";

        private readonly Assembly _assembly = typeof(ResourceFileProvider).Assembly;

        /// <summary>
        /// Leading slashes are trimmed so "/x.json" and "x.json" give the same resource, while Name
        /// keeps the subpath as given.
        /// </summary>
        public IFileInfo GetFileInfo(string subpath) => new ResourceFileInfo(_assembly, ResourcePrefix + subpath.TrimStart('/'), subpath);

        public IDirectoryContents GetDirectoryContents(string subpath) => NotFoundDirectoryContents.Singleton;

        public IChangeToken Watch(string filter) => NullChangeToken.Singleton;

        private class ResourceFileInfo : IFileInfo
        {
            private readonly Assembly _assembly;
            private readonly string _resourceName;

            public ResourceFileInfo(Assembly assembly, string resourceName, string name)
            {
                _assembly = assembly;
                _resourceName = resourceName;
                Name = name;
                // Found once, at construction: GetManifestResourceInfo returns null for a name the
                // assembly does not embed.
                Exists = assembly.GetManifestResourceInfo(resourceName) != null;
            }

            public bool Exists { get; }

            /// <summary>
            /// Each read opens the resource and disposes the stream afterwards. This relies on
            /// Exists, since the stream is null for a missing resource.
            /// </summary>
            public long Length
            {
                get
                {
                    using (var stream = CreateReadStream())
                    {
                        return stream.Length;
                    }
                }
            }

            /// <summary>
            /// Null because no file on disk backs an embedded resource.
            /// </summary>
            public string PhysicalPath => null;

            public string Name { get; }

            /// <summary>
            /// No timestamp is known for an embedded resource, so the earliest possible value is
            /// used.
            /// </summary>
            public DateTimeOffset LastModified => DateTimeOffset.MinValue;

            public bool IsDirectory => false;

            /// <summary>
            /// Each call returns a new stream that the caller owns and disposes.
            /// </summary>
            public Stream CreateReadStream() => _assembly.GetManifestResourceStream(_resourceName);
        }
    }
}
