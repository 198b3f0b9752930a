/*
 * Implemented by view models that refresh their localized properties on demand.
 */
namespace ElsaNor.Interfaces
{
    public interface IMultilingualViewModel
    {
        void ChangeMultilingualProperties();
    }
}
