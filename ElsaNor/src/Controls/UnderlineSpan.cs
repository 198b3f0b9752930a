/*
 * Span that underlines its text, using the ColorPrimary and FontSizeSmaller application resources,
 * with widened character spacing.
 */
using System;
using Xamarin.Forms;

namespace ElsaNor.Controls
{
    public class UnderlineSpan : Span
    {
        public UnderlineSpan()
        {
            TextColor = (Color)Application.Current.Resources["ColorPrimary"];
            FontSize = (double)Application.Current.Resources["FontSizeSmaller"];
            TextDecorations = TextDecorations.Underline;
            CharacterSpacing = 2.4;
        }
    }
}
