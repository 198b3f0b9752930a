// Stands in for Microsoft.AppCenter.Analytics: the Analytics service, named when AppCenter starts.
namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}
