/*
 * Sets HeightRequest so the loaded picture keeps its aspect ratio at the allotted width, once both
 * the image's original size and a layout width are known.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace ElsaNor.Controls
{
	public class CachedImageAutoHeight : CachedImage
	{
		private double originalWidth;
		private double originalHeight;

		public CachedImageAutoHeight()
		{
			this.SuccessCommand = new Command<FFImageLoading.Forms.CachedImageEvents.SuccessEventArgs>(
				this.SuccessAction
			);
		}

		private void SuccessAction(FFImageLoading.Forms.CachedImageEvents.SuccessEventArgs obj)
		{
            this.originalWidth = obj.ImageInformation?.OriginalWidth ?? 0;
			this.originalHeight = obj.ImageInformation?.OriginalHeight ?? 0;
			UpdateHeightRequest();
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			UpdateHeightRequest();
		}

		void UpdateHeightRequest()
		{
			if (Width > 0 && originalWidth > 0 && originalHeight > 0)
			{
				// Example: width 300 and an image of 1200x800 give 200. The stored width is then
				// reset, so later layouts skip this until another image loads.
				HeightRequest = ((Width * originalHeight) / originalWidth);
				originalWidth = -1;
				originalWidth = -1;
			}
		}
	}
}
