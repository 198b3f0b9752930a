/*
 * Plain Entry subclass that differs from Entry only by its type.
 */
using ElsaNor.CustomRenderers;
using Xamarin.Forms;

namespace ElsaNor.Controls
{
    public class NoBorderEntry : Entry
    {
    }
}
