/*
 * Adapts a begin/end asynchronous pair, whose end method takes a cancelable async result, into a
 * Task. The task is completed from the callback passed to the begin method.
 */
using Microsoft.TeamFoundation.Client;
using System;
using System.Threading.Tasks;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    public static class TaskEx<TResult>
    {
        public static Task<TResult> FromAsync(Func<AsyncCallback, IAsyncResult> beginMethod,
                                              Func<ICancelableAsyncResult, TResult> endMethod)
        {
            if (beginMethod == null)
                throw new ArgumentNullException("beginMethod");

            if (endMethod == null)
                throw new ArgumentNullException("endMethod");

            // Create the task to be returned
            var tcs = new TaskCompletionSource<TResult>();

            try
            {
                // Initiate the asynchronous operation passing
                // the following callback method
                beginMethod(
                    iar =>
                    {
                        try
                        {
                            // The result is cast with as, so endMethod receives null when the
                            // async result is not cancelable. Cancellation maps to a canceled task
                            // and any other exception to a faulted task.
                            var result = endMethod(iar as ICancelableAsyncResult);
                            // The TrySet calls leave a task that is already completed unchanged.
                            tcs.TrySetResult(result);
                        }
                        catch (OperationCanceledException)
                        {
                            tcs.TrySetCanceled();
                        }
                        catch (Exception exc)
                        {
                            tcs.TrySetException(exc);
                        }
                    });
            }
            catch
            {
                tcs.TrySetResult(default(TResult));
                throw;
            }

            return tcs.Task;
        }
    }
}
