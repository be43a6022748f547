using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using Cyledex.AX.Framework.Extensions;

namespace Cyledex.AX.Framework.Utilities
{
    /// <summary>
    /// Helper class for implementing retry logic for operations.
    /// </summary>
    public static class RetryHelper
    {
        /// <summary>
        /// OnBeforeAttempt callback (thread-bound) to be invoked before each retry attempt by <see cref="ExecuteWithRetry&lt;T&gt;"/>.
        /// </summary>
        private static readonly ThreadLocal<Action> _onBeforeAttempt = new ThreadLocal<Action>();

        /// <summary>
        /// Each thread sees its own callback, so a hook set on one thread does not fire for retries
        /// on another thread.
        /// </summary>
        internal static Action OnBeforeAttempt
        {
            get => _onBeforeAttempt.Value;
            set => _onBeforeAttempt.Value = value;
        }

        /// <summary>
        /// Retries the specified operation up to the specified maximum number of attempts.
        /// </summary>
        /// <typeparam name="T">The type of the result.</typeparam>
        /// <param name="operation">The operation to retry.</param>
        /// <param name="maxAttempts">The maximum number of attempts.</param>
        /// <param name="delay">The delay between attempts.</param>
        /// <param name="useExponentialBackoffDelay">Indicates whether to use exponential backoff for the delay.</param>
        /// <returns>The result of the operation.</returns>
        internal static T RetryOnException<T>(
            Func<T> operation,
            int maxAttempts,
            TimeSpan delay,
            bool useExponentialBackoffDelay = false)
        {
            // The counter is raised before the call so the comparison with maxAttempts counts the
            // attempt that just failed.
            var attempt = 0;
            while (true)
            {
                try
                {
                    attempt++;
                    return operation();
                }
                catch (Exception)
                {
                    // Once attempts run out the last exception is swallowed and default(T) is
                    // returned, so a null or zero result can also mean failure; a maxAttempts of
                    // zero or less never matches and retries without end.
                    if (attempt == maxAttempts)
                    {
                        return default(T);
                    }

                    if (useExponentialBackoffDelay)
                    {
                        // The delay is doubled before the first sleep, so a 100 ms delay sleeps
                        // 200, 400, 800 ms and has no upper cap.
                        delay = TimeSpan.FromMilliseconds(delay.TotalMilliseconds * 2);
                    }
                    Thread.Sleep(delay);
                }
            }
        }

        /// <summary>
        /// Executes an operation with retry logic based on the specified options.
        /// </summary>
        /// <typeparam name="T">The type of the result.</typeparam>
        /// <param name="operation">The operation to retry.</param>
        /// <param name="options">The <see cref="RetryHelperOptions"/> to use.</param>
        /// <returns>The result of the operation.</returns>
        internal static T ExecuteWithRetry<T>(Func<T> operation, RetryHelperOptions options)
        {
            operation.ThrowIfNull(nameof(operation));

            options.ThrowIfNull(nameof(options));
            var delay = options.Delay;
            var maxAttempts = options.MaxAttempts;
            bool useExponentialBackoff = options.UseExponentialBackoffDelay;
            var shouldRetry = options.ShouldRetry;
            var exceptions = new List<Exception>();
            // A negative delay is clamped to zero, and with backoff it stays zero because zero
            // doubled is zero.
            var currentDelay = (delay < TimeSpan.Zero) ? TimeSpan.Zero : delay;

            int attempt;
            // RetryHelperOptions rejects a maxAttempts of zero or less, so the loop always runs at
            // least once and exceptions is never empty after it.
            for (attempt = 1; attempt <= maxAttempts; attempt++)
            {
                try
                {
                    // The hook runs inside the try, so an exception it throws counts as a failed
                    // attempt and can be retried.
                    OnBeforeAttempt?.Invoke();

                    return operation();
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);

                    // The last attempt or an exception that shouldRetry rejects stops retrying
                    // without sleeping.
                    if (attempt == maxAttempts || !shouldRetry(ex))
                    {
                        break;
                    }

                    // The first retry waits for the configured delay itself; only later waits
                    // grow.
                    Thread.Sleep(currentDelay);

                    // Growth is capped at 30 seconds: 100 ms gives waits of 100, 200, 400 ms and
                    // so on, until every wait is 30 s.
                    if (useExponentialBackoff && currentDelay >= TimeSpan.Zero)
                    {
                        currentDelay = TimeSpan.FromMilliseconds(
                            Math.Min(currentDelay.TotalMilliseconds * 2, TimeSpan.FromSeconds(30).TotalMilliseconds));
                    }
                }
            }

            // A single failure is rethrown as itself with its original stack trace, so callers can
            // catch the concrete exception type.
            if(exceptions.Count == 1)
                ExceptionDispatchInfo.Capture(exceptions[0]).Throw();

            // After a break, attempt holds the number of the attempt that failed last, so the
            // count in the message matches the number of collected exceptions.
            throw new AggregateException(
                $"Operation failed after {attempt} attempt(s).", exceptions);
        }
    }

    /// <summary>
    /// Represents the options used for retrying an operation.
    /// </summary>
    internal class RetryHelperOptions
    {
        private readonly int _maxAttempts;
        private readonly TimeSpan _delay;
        private readonly bool _useExponentialBackoffDelay;
        private readonly Func<Exception, bool> _shouldRetry;

        /// <summary>
        /// Initializes a new instance of the <see cref="RetryHelperOptions"/> class.
        /// </summary>
        /// <param name="maxAttempts">The maximum number of retry attempts.</param>
        /// <param name="delay">The delay before retrying the operation.</param>
        /// <param name="useExponentialBackoffDelay">Indicates whether to use exponential backoff for the delay.</param>
        /// <param name="shouldRetry">The function that determines if an exception should trigger a retry.</param>
        public RetryHelperOptions(
            int maxAttempts,
            TimeSpan delay,
            bool useExponentialBackoffDelay,
            Func<Exception, bool> shouldRetry)
        {
            // Zero or fewer attempts are rejected, which guarantees that the retry loop runs at
            // least once.
            if (maxAttempts <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxAttempts),
                    $"Max attempts must be greater than zero (specified: {maxAttempts}).");
            }

            _maxAttempts = maxAttempts;
            _delay = delay;
            _useExponentialBackoffDelay = useExponentialBackoffDelay;
            _shouldRetry = shouldRetry;
        }

        /// <summary>
        /// Gets the maximum number of retry attempts allowed.
        /// </summary>
        internal int MaxAttempts { get { return _maxAttempts; } private init { _maxAttempts = value; } }

        /// <summary>
        /// Gets the delay between retry attempts.
        /// </summary>
        internal TimeSpan Delay { get { return _delay; } private init { _delay = value; } }

        /// <summary>
        /// Gets a value indicating whether to use exponential backoff for the delay.
        /// </summary>
        internal bool UseExponentialBackoffDelay { get { return _useExponentialBackoffDelay; } private init { _useExponentialBackoffDelay = value; } }

        /// <summary>
        /// Gets the function that determines if an exception should trigger a retry.
        /// </summary>
        internal Func<Exception, bool> ShouldRetry { get { return _shouldRetry; } private init { _shouldRetry = value; } }
    }
}
