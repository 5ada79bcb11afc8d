namespace Branevel.Mobile.Helpers
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Runs the task without the caller awaiting it; a failure goes to onFailed.
        /// </summary>
        public static async void WorkAsync(this Task task, Action<Task> onFailed)
        {
            try
            {
                await task;
            }
            catch
            {
                onFailed?.Invoke(task);
            }
        }
    }
}
