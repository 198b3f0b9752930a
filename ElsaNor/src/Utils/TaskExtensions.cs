using System;
using System.Threading.Tasks;
using ElsaNor.Services;

namespace ElsaNor.Utils
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Runs the task without awaiting it; an exception it ends with is reported, not rethrown.
        /// </summary>
        public static async void SafeFireAndForget(this Task task)
        {
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                ErrorReportingService.TrackError(ex);
            }
        }
    }
}
