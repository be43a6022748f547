/*
 * A one-way, thread-safe latch: only the first TryPass call, across all threads, moves it from 0
 * to 1 and gets true.
 */
using System.Threading;

namespace Cyledex.AX.Framework.Utilities
{
    internal sealed class OnceGate
    {
        private int _passed;

        public bool IsPassed
        {
            get => Volatile.Read(ref _passed) == 1;
        }

        public bool TryPass()
        {
            return Interlocked.CompareExchange(ref _passed, 1, 0) == 0;
        }
    }
}
