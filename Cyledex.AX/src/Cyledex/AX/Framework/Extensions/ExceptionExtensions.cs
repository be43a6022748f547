using System;
using System.Runtime;
using System.Text;

namespace Cyledex.AX.Framework.Extensions
{
    /// <summary>
    /// Contains extensions for working with exceptions.
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Flattens the message of the aggregate exception.
        /// </summary>
        /// <param name="aggregateException">The aggregate exception.</param>
        /// <returns></returns>
        public static Exception FlattenWithMessages(this AggregateException aggregateException)
        {
            // Gives one exception for a multi-error aggregate and the single inner exception
            // otherwise.
            Exception result;
            // The null-conditional makes a null count compare false, so the else branch handles
            // that case.
            if (aggregateException.InnerExceptions?.Count > 1)
            {
                // Walk all inner exceptions
                var messageBuilder = new StringBuilder();

                // Errors are numbered from 1 in the combined message.
                var index = 1;
                foreach (var innerException in aggregateException.InnerExceptions)
                    messageBuilder.AppendLine($"\tError{index++}: {innerException.Message}");

                // The combined exception keeps only the messages; the inner exceptions and their
                // stack traces are not attached.
                result = new Exception($"One or more errors occurred.\r\nAdditional information: {messageBuilder}");
            }
            else
                result = aggregateException.InnerException;
            return result;
        }
    }
}
