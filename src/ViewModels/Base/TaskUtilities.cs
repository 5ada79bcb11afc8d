/*
 * Awaits a task inside an async void method so a fault goes to the optional handler instead of
 * being rethrown; with no handler the exception is dropped.
 */
using System;
using System.Threading.Tasks;

namespace Branevel.Mobile.ViewModels.Base
{
    public static class TaskUtilities
    {
        public static async void FireAndForgetSafeAsync(this Task task, IAsyncErrorHandler handler = null)
        {
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                handler?.HandleError(ex);
            }
        }
    }
}
