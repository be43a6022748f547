using Cyledex.AX.Logging;

internal static class DocLoggingEnvironmentExtensions
{
    /// <summary>
    /// Returns a full Application Insights connection string, not just the key. Any environment
    /// that is not Development gets the production string.
    /// </summary>
    internal static string GetInstrumentationKey(this DocLoggingEnvironment environment)
    {
        switch (environment)
        {
            case DocLoggingEnvironment.Production:
            {
                return "InstrumentationKey=<production-instrumentation-key>;IngestionEndpoint=https://northeurope-0.in.applicationinsights.azure.com/";
            }
            case DocLoggingEnvironment.Development:
            {
                return "InstrumentationKey=<development-instrumentation-key>;IngestionEndpoint=https://northeurope-0.in.applicationinsights.azure.com/";
            }
            default:
            {
                return "InstrumentationKey=<production-instrumentation-key>;IngestionEndpoint=https://northeurope-0.in.applicationinsights.azure.com/";
            }
        }
    }
}
