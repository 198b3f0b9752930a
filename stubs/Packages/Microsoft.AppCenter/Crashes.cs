// Stands in for Microsoft.AppCenter.Crashes: the Crashes service, named when AppCenter starts.
namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
    }
}
