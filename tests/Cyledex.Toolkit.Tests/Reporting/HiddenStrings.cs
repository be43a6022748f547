using System;
using Xunit;

namespace Cyledex.Toolkit.Tests.Reporting
{
    /// <summary>
    /// The sources keep many strings (names, patterns, messages) hidden: they are decoded at run
    /// time from a resource this build does not have, so a run stops where it first needs one.
    /// Tests check that a run gets that far, and no further, by asserting the stop is there.
    /// </summary>
    internal static class HiddenStrings
    {
        /// <summary>Asserts that <paramref name="action"/> stops when it decodes a hidden string.</summary>
        public static Exception AssertStops(Action action)
        {
            Exception error = Record.Exception(action);
            Assert.NotNull(error);
            Assert.True(IsHiddenStringStop(error), "Expected a stop at a hidden string, got: " + error);
            return error;
        }

        public static bool IsHiddenStringStop(Exception error)
        {
            for (Exception e = error; e != null; e = e.InnerException)
            {
                if ((e.StackTrace ?? string.Empty).Contains("ResourceStrings2"))
                    return true;
            }
            return false;
        }
    }
}
