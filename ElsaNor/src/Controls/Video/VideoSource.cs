namespace ElsaNor.Controls.Video
{
    /// <summary>
    /// Where a video is read from.
    /// </summary>
    public class VideoSource
    {
        public string Uri { get; }

        private VideoSource(string uri)
        {
            Uri = uri;
        }

        public static VideoSource FromUri(string uri)
        {
            return new VideoSource(uri);
        }
    }
}
