// Stands in for Xam.Plugin.Media (Plugin.Media): the phone's gallery is its pictures folder
// (<local application data>/Pictures); a pick gives the newest image there, or nothing (a cancelled
// pick) when it holds none.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new PicturesGallery();

        private class PicturesGallery : IMedia
        {
            private static readonly string[] _imageExtensions = { ".png", ".jpg", ".jpeg" };

            public bool IsPickPhotoSupported => true;

            public Task<bool> Initialize()
            {
                return Task.FromResult(true);
            }

            /// <summary>
            /// The options and the token are ignored, and the file is returned as it is stored,
            /// whereas Xam.Plugin.Media shows a picker the user can cancel and applies
            /// PickMediaOptions such as PhotoSize and CompressionQuality.
            /// </summary>
            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default)
            {
                var folder = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pictures"));
                FileInfo picked = folder.Exists ? folder.GetFiles().Where(f => _imageExtensions.Contains(f.Extension.ToLowerInvariant())).OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault() : null;
                return Task.FromResult(picked == null ? null : new MediaFile(picked.FullName, () => picked.OpenRead()));
            }
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsPickPhotoSupported { get; }

        Task<bool> Initialize();

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default);
    }

    public class PickMediaOptions
    {
    }

    public class MediaFile
    {
        private readonly Func<Stream> _streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            _streamGetter = streamGetter;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            return _streamGetter();
        }
    }
}
