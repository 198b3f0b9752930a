using Xamarin.Forms;

namespace ElsaNor.Extensions
{
    public static class VisualElementExtensions
    {
        /// <summary>
        /// Moves the element and every visual element inside it to the named visual state; those
        /// without such a state stay as they are.
        /// </summary>
        public static void GoToStateRecursive(this VisualElement element, string state)
        {
            VisualStateManager.GoToState(element, state);
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is VisualElement visualChild)
                {
                    visualChild.GoToStateRecursive(state);
                }
            }
        }
    }
}
