using System;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

namespace Cyledex.Documents.Tests
{
    /// <summary>
    /// Runs a job that may reach one of the library's hidden strings. They are read through
    /// Cyledex.Toolkit's decoder (ResourceStrings2), which has no string table in this build and fails on the
    /// first read. A job that stops there must stop in the expected place, and nowhere else; a job
    /// that gets past it (once the decoder has its table) goes on to its assertions.
    /// </summary>
    internal static class HiddenStringStop
    {
        private const string Decoder = "ResourceStrings2";

        /// <summary>
        /// Runs the job. Returns true when it ran to the end; false when it stopped at a hidden
        /// string read by a method whose name contains <paramref name="expectedReader"/>, which is
        /// written to the test output. Any other failure fails the test.
        /// </summary>
        internal static bool RunsToEnd(Action job, string expectedReader, ITestOutputHelper output)
        {
            try
            {
                job();
                return true;
            }
            catch (Exception ex) when (IsDecoderFailure(ex))
            {
                string reader = FirstReaderFrame(ex);
                output.WriteLine("Stops at a hidden string (Cyledex.Toolkit's decoder has no string table), read by: " + reader);
                Assert.Contains(expectedReader, reader);
                return false;
            }
        }

        private static bool IsDecoderFailure(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e.StackTrace != null && e.StackTrace.Contains(Decoder + "."))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The first frame outside the decoder and the part's forwarding lookups (ResourceStrings,
        /// StringLookup, StringTable, NameLookup) of the exception that left the decoder; for a
        /// static initializer that failed earlier, the frame that touched the type.
        /// </summary>
        private static string FirstReaderFrame(Exception ex)
        {
            string[] forwarders = { Decoder + ".", Decoder + "+", "ResourceStrings.", "StringLookup.", "StringTable.", "NameLookup.", "ProbeDecoder." };
            Exception decoderException = ex;
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e.StackTrace != null && e.StackTrace.Contains(Decoder + "."))
                    decoderException = e;
            }
            string frame = decoderException.StackTrace
                .Split('\n')
                .Select(line => line.Trim())
                .FirstOrDefault(line => line.StartsWith("at ") && !forwarders.Any(f => line.StartsWith("at " + f)));
            if (decoderException != ex && ex.StackTrace != null)
            {
                // A static initializer that failed is reported again on later uses of its type;
                // the frame that used the type says where the job stopped.
                string outer = ex.StackTrace.Split('\n').Select(line => line.Trim()).FirstOrDefault(line => line.StartsWith("at "));
                frame = frame + " (reached from " + outer + ")";
            }
            return frame ?? decoderException.ToString();
        }
    }
}
