/*
 * Turns a cancellation token into a task that completes once the token is cancelled, by
 * registering a callback that completes a TaskCompletionSource.
 */
namespace App.Middleware
{
    using System.Threading;
    using System.Threading.Tasks;

    internal static class CancellationTokenExtensions
    {
        internal static Task WaitAsync(this CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();
            cancellationToken.Register(CancellationTokenCallback, tcs);
            // A token already cancelled gets an already completed task.
            return !cancellationToken.IsCancellationRequested ? tcs.Task : Task.CompletedTask;
        }

        /// <summary>
        /// Gets the TaskCompletionSource as the Register state argument.
        /// </summary>
        private static void CancellationTokenCallback(object taskCompletionSource)
        {
            ((TaskCompletionSource<bool>)taskCompletionSource).SetResult(true);
        }
    }
}
