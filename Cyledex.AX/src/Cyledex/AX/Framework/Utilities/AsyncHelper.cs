using System;
using System.Threading.Tasks;

namespace Cyledex.AX.Framework.Utilities
{
    internal static class AsyncHelper
    {
        /// <summary>
        /// Runs the task on the thread pool and waits for it, so no caller's synchronization context
        /// is captured.
        /// </summary>
        internal static T RunSync<T>(Func<Task<T>> task) => Task.Run(task).GetAwaiter().GetResult();
    }
}
