/*
 * Writes an isolated service's error to an event source in another assembly by calling a static
 * method through reflection. The event source type and the method are named by strings and
 * resolved only at run time. The call gets the message, the original exception type name and the
 * original description. Any exception thrown while writing is swallowed, so a logging failure
 * never reaches the caller of WriteError.
 */
using System.Security.AccessControl;
using Cyledex.AX.Services.Contracts.Logging;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.AX.Framework.Utilities;

namespace Cyledex.AX.IsolatedServices.EventForwarding.ExternalApp
{
	sealed class EventForwarderDelegate :  InfiniteMarshalByRefObject, IEventLogWriter
	{
        public void WriteError(IsolatedServiceException exception)
        {
            try
            {
                // Assembly-qualified type name, so the type is looked up by name at run time
                // rather than through a compile-time reference.
                string eventSourceType =
                    "Microsoft.Dynamics.ApplicationPlatform.SSRSReportRuntime.Instrumentation.SSRSReportViewerEventSource, Microsoft.Dynamics.ApplicationPlatform.SSRSReportRuntime.Instrumentation";
                string errorMethodSignature = "EventWriteReportViewerException";
                // The order of these three values must match the parameters of the target method.
                object[] parameters = {
                    exception.Message,
                    exception.OriginalExceptionTypeFullName,
                    exception.OriginalExceptionDescription
                };
                ReflectionHelper.InvokeStaticMethod(eventSourceType, errorMethodSignature, parameters);
            }
            catch // avoid breaking execution if writting to the logs fails.
            {
                
            }
        }
    }
}
