using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Cyledex.AX.Vendor.LazyCache
{
    // Provides support for asynchronous lazy initialization.   
    // This type is fully threadsafe.
    /// <summary>
    /// AsyncLazy
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class AsyncLazy<T> : Lazy<Task<T>>
    {
        /// <summary>
        /// Action.
        /// </summary>
        /// <returns></returns>
        public TaskAwaiter<T> GetAwaiter()
        {
            // Value starts the task factory once on first await; every later await shares that
            // same task.
            return Value.GetAwaiter();
        }
    }
}
