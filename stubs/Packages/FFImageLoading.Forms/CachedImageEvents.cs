// Stands in for FFImageLoading.Forms (Xamarin.FFImageLoading.Forms): the arguments CachedImage hands to
// its SuccessCommand.
using System;
using FFImageLoading.Work;

namespace FFImageLoading.Forms
{
    public static class CachedImageEvents
    {
        public class SuccessEventArgs : EventArgs
        {
            public SuccessEventArgs(ImageInformation imageInformation)
            {
                ImageInformation = imageInformation;
            }

            public ImageInformation ImageInformation { get; }
        }
    }
}
