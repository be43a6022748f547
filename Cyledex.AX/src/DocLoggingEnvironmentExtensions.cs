/*
 * Picks the telemetry connection string for a logging environment. An environment variable
 * overrides the built-in string for each environment.
 */
using Cyledex.AX.Logging;

internal static class DocLoggingEnvironmentExtensions
{
    /// <summary>
    /// The connection string telemetry is sent with: the setting CYLEDEX_AX_TELEMETRY_CONNECTION_STRING
    /// (environment) when it is set, otherwise the environment's own.
    /// </summary>
    internal static string FromValues(DocLoggingEnvironment environment)
    {
        // GetEnvironmentVariable returns null only when the variable is missing, and only then
        // does the built-in string apply.
        return System.Environment.GetEnvironmentVariable("CYLEDEX_AX_TELEMETRY_CONNECTION_STRING") ?? environment.GetInstrumentationKey();
    }

    /// <summary>
    /// Maps each environment to a fixed connection string; any value other than Production or
    /// Development gets the same string as Production.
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
