/*
 * Calendar.Init has an empty body, so calling it performs no setup.
 */
namespace XamForms.Controls.Droid
{
    public static class Calendar
    {
        public static void Init()
        {
        }
    }
}
