using Plugin.Multilingual;
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Globalization
{
    /// <summary>
    /// Translate extension.
    /// </summary>
    [ContentProperty("Text")]
	public class TranslateExtension : IMarkupExtension
	{
		private const string ResourceId = "ElsaNor.Resources.AppResources";

		/// <summary>
		/// Created on first use, so the resource lookup is paid for only when a translation is
		/// first requested. ResourceId must match the embedded resource name of the resx file, or
		/// every lookup falls back to the key.
		/// </summary>
		private static readonly Lazy<ResourceManager> resmgr = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));
		
		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>The text.</value>
		public string Text { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:ElsaNor.Globalization.TranslateExtension"/> to upper.
        /// </summary>
        /// <value><c>true</c> if to upper; otherwise, <c>false</c>.</value>
        public bool ToUpper { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:ElsaNor.Globalization.TranslateExtension"/> to title case.
        /// </summary>
        /// <value><c>true</c> if to title case; otherwise, <c>false</c>.</value>
        public bool ToTitleCase { get; set; }
        /// <summary>
        /// Provides the value.
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="serviceProvider">Service provider.</param>
        public object ProvideValue(IServiceProvider serviceProvider)
		{
			if (Text == null)
				return string.Empty;

            CultureInfo cultureInfo = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
			var translation = resmgr.Value.GetString(Text, cultureInfo);

			if (translation == null)
			{
				translation = Text; // returns the key, which GETS DISPLAYED TO THE USER
			}

            // Title case wins when both flags are set. ToTitleCase leaves all-capital words as
            // they are, so the text is lowercased first: "GRAND HOTEL" becomes "Grand Hotel".
            if (cultureInfo != null && ToTitleCase)
            {
                return cultureInfo.TextInfo.ToTitleCase(translation.ToLower());
            }

            if (cultureInfo != null && ToUpper)
            {
                return cultureInfo.TextInfo.ToUpper(translation);
            }

			return translation;
		}
	}    
}
