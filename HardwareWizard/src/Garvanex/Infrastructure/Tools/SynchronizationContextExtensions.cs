using System;
using System.Threading;
using System.Threading.Tasks;

namespace Garvanex.Infrastructure.Tools
{
    public static class SynchronizationContextExtensions
    {
        /// <summary>
        /// Queues the action on the context's thread.
        /// </summary>
        public static void Post(this SynchronizationContext context, Action action)
        {
            context.Post(_ => action(), null);
        }

        /// <summary>
        /// Queues the function on the context's thread; the task ends with its result or its
        /// exception.
        /// </summary>
        public static Task<T> PostAsync<T>(this SynchronizationContext context, Func<T> func)
        {
            var completion = new TaskCompletionSource<T>();

            context.Post(_ =>
            {
                try
                {
                    completion.SetResult(func());
                }
                catch (Exception ex)
                {
                    completion.SetException(ex);
                }
            }, null);

            return completion.Task;
        }
    }
}
