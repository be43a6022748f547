/*
 * Keeps one shared logger that builds string property dictionaries describing the host environment
 * and license and sends them as exception or named event records through the telemetry service
 * resolved from Bootstrapper. Each public logging method first clears the error state, then fills
 * a fresh dictionary through the two Ensure helpers plus its own fields, then calls TrackException
 * or TrackEvent. Errors are caught and appended to LastErrorMessage instead of being thrown, and
 * LastCallSuccess reports whether any error occurred during the current call. The tick value in
 * _aosInfoEventLastTime is shared by the AosInfo methods, the report execution path and the
 * licensing path, and limits AosInfo events to one per 24 hours, with a retry 5 minutes after a
 * failed send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Framework.Utilities;
using Cyledex.AX.Licensing;
using Cyledex.AX.Logging.Model;
using Cyledex.AX.Services.Contracts.Logging;
using Cyledex.IsolatedServices;

namespace Cyledex.AX.Logging
{
    /// <summary>
    /// Represents implementation of the <see cref="IDocAxLogger"/> interface.
    /// </summary>
    public partial class DocAxLogManager : IDocAxLogger
    {
        #region Constructor

        /// <summary>
        /// The clock is passed in so that the 24-hour and 5-minute intervals can be driven by a
        /// supplied time source; the singleton passes DateTime.UtcNow.
        /// </summary>
        internal DocAxLogManager(Func<DateTime> getUtcNow)
        {
            _getUtcNow = getUtcNow;
            // The "N" format gives 32 hex digits with no hyphens, so this keeps the first 16, and
            // every record sent by this instance carries the same value under AosInfoContextId.
            _aosInfoContextId = Guid.NewGuid().ToString("N").Substring(0, 16);
        }

        #endregion

        #region Singleton implementation

        /// <summary>
        /// Lazy built from a factory uses its default thread-safe mode, so concurrent first calls
        /// to GetInstance still create only one instance.
        /// </summary>
        private static readonly Lazy<DocAxLogManager> InstanceField = new Lazy<DocAxLogManager>(() => new DocAxLogManager(() => DateTime.UtcNow));

        private static readonly TimeSpan AosInfoEventInterval = TimeSpan.FromHours(24);
        private static readonly TimeSpan AosInfoRetryInterval = TimeSpan.FromMinutes(5);

        private readonly Func<DateTime> _getUtcNow;
        /// <summary>
        /// Ticks of the last AosInfo send or attempt, read and written only through Interlocked; 0
        /// means none has happened yet and 1 is the marker set by the licensing event, and
        /// LogPeriodicAosInfoEventIfNeeded treats both as due immediately.
        /// </summary>
        private long _aosInfoEventLastTime;

        private readonly string _aosInfoContextId;

        internal string AosInfoContextId => _aosInfoContextId;

        /// <summary>
        /// Resolved from Bootstrapper on every access rather than stored, so each send uses
        /// whatever service is registered at that moment.
        /// </summary>
        private static IMainTelemetryLogger MainTelemetryLogger => Bootstrapper.GetService<IMainTelemetryLogger>();

        private static IEventLogWriter GetLogger() => Bootstrapper.GetService<IEventLogWriter>();

        /// <summary>
        /// Returns <see cref="DocAxLogManager"/> singleton instance.
        /// </summary>
        public static IDocAxLogger GetInstance() => InstanceField.Value;

        #endregion

        #region Logger

        /// <summary>
        /// Both fields are instance state rewritten by every public logging call, so they describe
        /// only the most recent call.
        /// </summary>
        private bool _lastCallSuccess;
        private string _lastErrorMessage;

        /// <summary>
        /// Returns `true` if the last call to any of the methods of the logger succeeded, otherwise it returns `false`.
        /// </summary>
        public bool LastCallSuccess => _lastCallSuccess;

        private void OnCallSucceeded(bool success) => _lastCallSuccess = success;

        /// <summary>
        /// Returns the error message returned by the last unsuccessful call to any of the methods of the logger.
        /// </summary>
        public string LastErrorMessage => _lastErrorMessage;

        private void SetLastErrorMessage(string lastErrorMessage) => _lastErrorMessage = lastErrorMessage;

        /// <summary>
        /// A null or empty message resets the error text and marks the call successful; a non-empty
        /// one is appended on a new line, so several failures inside one call, such as a helper
        /// failing and then the send failing, all remain visible.
        /// </summary>
        private void HandleException(string errorMessage)
        {
            if (!errorMessage.IsNullOrEmpty())
            {
                if (LastErrorMessage.IsNullOrEmpty())
                {
                    SetLastErrorMessage(errorMessage);
                }
                else
                {
                    SetLastErrorMessage(LastErrorMessage + "\r\n" + errorMessage);
                }
            }
            else
            {
                SetLastErrorMessage(errorMessage);
            }

            // Success is derived from the accumulated text rather than from the argument, so one
            // earlier failure within the same call keeps this false.
            OnCallSucceeded(LastErrorMessage.IsNullOrEmpty());
        }

        #endregion

        #region Methods

        /// <summary>
        /// Logs the digest of an exception that occurred while printing/generating the output(s).
        /// </summary>
        /// <param name="exception">An exception that occurred.</param>
        public void LogException(Exception exception)
        {
            // Passing null clears the previous call's error text and sets LastCallSuccess to true
            // before any work starts.
            HandleException(null);

            try
            {
                var customProperties = new Dictionary<string, string>();

                EnsureAosInfoTelemetryProperties(customProperties);
                EnsureEngineInfoTelemetryProperties(customProperties);
                customProperties.Add("Source", "Net");

                // Runs after the fixed keys are added; the loader detail key is added only when
                // the helper returns a non-empty string.
                AddLoaderExceptionsIfExists(customProperties, exception);

                MainTelemetryLogger.TrackException(new ExceptionTelemetryDto
                {
                    Exception = new IsolatedServiceException(exception),
                    Properties = customProperties
                });
            }
            catch (Exception innerException)
            {
                // The failure is recorded but not rethrown, so callers must check LastCallSuccess
                // to learn that the exception was not sent.
                HandleException($"Failed to log exception to Application Insights.\r\n\tException message: {innerException.Message}");
            }
        }

        /// <summary>
        /// Logs the digest of an exception that occurred while printing/generating the output(s).
        /// </summary>
        /// <param name="executionId">
        /// Execution ID, which is propagated to the exception telemetry to allow correlating multiple exception occurred during the execution.
        /// </param>
        /// <param name="exception">An exception that occurred.</param>
        public void LogException(string executionId, Exception exception)
        {
            HandleException(null);

            try
            {
                var customProperties = new Dictionary<string, string>();

                EnsureAosInfoTelemetryProperties(customProperties);
                EnsureEngineInfoTelemetryProperties(customProperties);
                // Dictionary.Add accepts a null value here, so a null executionId still produces
                // an ExecutionId key.
                customProperties.Add("ExecutionId", executionId);
                customProperties.Add("Source", "Net");

                AddLoaderExceptionsIfExists(customProperties, exception);

                MainTelemetryLogger.TrackException(new ExceptionTelemetryDto
                {
                    Exception = new IsolatedServiceException(exception),
                    Properties = customProperties
                });
            }
            catch (Exception innerException)
            {
                HandleException($"Failed to log exception to Application Insights.\r\n\tException message: {innerException.Message}");
            }
        }

        private static void AddLoaderExceptionsIfExists(Dictionary<string, string> properties, Exception exception)
        {
            var propertyLoaderExceptions = ExceptionHelper.GetLoaderExceptionsDetail(exception);
            if (!string.IsNullOrEmpty(propertyLoaderExceptions))
            {
                properties.Add("StandardPropertiesLoaderExceptions", propertyLoaderExceptions);
            }
        }

        /// <summary>
        /// Logs an event about the deployment, uninstallation, or modification of the Cyledex AX package in AOS.
        /// </summary>
        /// <param name="fromVersion">Specifies the version number before deployment.</param>
        /// <param name="toVersion">Specifies the version number after deployment.</param>
        /// <param name="installationType">Specifies the type of event. Supported values are `'Install'`, `'Uninstall'`, `'Repair'`, `'Modify'`.</param>
        /// <param name="status">Specifies the status of the event. Supported values are `'Success'`, `'Failure'`, `'Rollback'`.</param>
        /// <param name="message">Specifies additional information about the event.</param>
        public void LogInstallationEvent(string fromVersion, string toVersion, string installationType, string status, string message)
        {
            HandleException(null);

            try
            {
                var customProperties = new Dictionary<string, string>();

                EnsureAosInfoTelemetryProperties(customProperties);
                EnsureEngineInfoTelemetryProperties(customProperties);

                customProperties.Add("FromVersion", fromVersion);
                customProperties.Add("ToVersion", toVersion);
                customProperties.Add("InstallationType", installationType);
                customProperties.Add("Status", status);
                customProperties.Add("Message", message);
                customProperties.Add("D365UserLicenseCount", DiagnosticsInfoProvider.GetFullUserLicenseCount());
                customProperties.Add("D365UserLicenseCountUsg", DiagnosticsInfoProvider.GetUsgUserLicenseCount());

                var installedModels = DiagnosticsInfoProvider.GetInstalledD365Models();
                // The model list is serialized to JSON and added only when it exists and has at
                // least one entry, otherwise the key is left out.
                if (installedModels != null && installedModels.Count > 0)
                {
                    customProperties.Add("InstalledModels", installedModels.SerializeToJson());
                }

                MainTelemetryLogger.TrackEvent(new EventTelemetryDto { EventName = "Installation", Properties = customProperties });
            } catch (Exception exception)
            {
                HandleException($"Failed to log installation event to Application Insights.\r\n\tException message: {exception.Message}");
            }
        }

        /// <summary>
        /// Logs an event about AOS environmental information.
        /// </summary>
        /// <param name="eventType">The type of event. Supported values are `FirstUse` and `Periodic`.</param>
        public void LogAosInfoEvent(string eventType)
        {
            HandleException(null);

            // An explicit call skips the 24-hour check and always sends, but it still records the
            // current time so the periodic path waits a full interval afterwards.
            var time = _getUtcNow().Ticks;
            Interlocked.Exchange(ref _aosInfoEventLastTime, time);

            LogAosInfoEvent(eventType, time);
        }

        private void LogPeriodicAosInfoEventIfNeeded()
        {
            var current = Interlocked.Read(ref _aosInfoEventLastTime);
            var time = _getUtcNow().Ticks;

            // Values 0 and 1 fall through regardless of elapsed time; any real timestamp within
            // the last 24 hours stops here, for example a send 23 hours ago returns while one 25
            // hours ago continues.
            if (current > 1 && time - current < AosInfoEventInterval.Ticks)
                return;

            // Compare-and-swap makes sure that when several threads pass the time check together
            // only the one that replaces the value it read goes on to send; the others return.
            if (Interlocked.CompareExchange(ref _aosInfoEventLastTime, time, current) != current)
                return;

            // Only a value of 0 reports FirstUse, so after the licensing event has stored 1 the
            // next send is reported as Periodic.
            LogAosInfoEvent(current == 0 ? "FirstUse" : "Periodic", time);
        }

        /// <summary>
        /// Shared by the explicit and periodic paths; currentTimeTicks must be the value already
        /// stored in _aosInfoEventLastTime, or the rollback on failure will not apply.
        /// </summary>
        private void LogAosInfoEvent(string eventType, long currentTimeTicks)
        {
            var success = false;

            try
            {
                var customProperties = new Dictionary<string, string>();

                EnsureAosInfoTelemetryProperties(customProperties);
                EnsureEngineInfoTelemetryProperties(customProperties);

                customProperties.Add("EventType", eventType);

                MainTelemetryLogger.TrackEvent(new EventTelemetryDto {EventName = "AosInfo", Properties = customProperties});

                // The send counts as successful only if the engine info helper did not record its
                // failure marker; a failure in the company or language lookup uses a different key
                // and does not trigger a retry.
                success = !customProperties.ContainsKey("AosInfoPropertiesException");
            }
            catch (Exception exception)
            {
                HandleException($"Failed to log AOS info event to Application Insights.\r\n\tException message: {exception.Message}");
            }

            if (!success)
            {
                // Moves the stored time back to 24 hours minus 5 minutes before the attempt, so
                // the periodic check lets the next send through 5 minutes later; at attempt time T
                // the next call passes once now minus T reaches 5 minutes.
                var newValue = currentTimeTicks - AosInfoEventInterval.Ticks + AosInfoRetryInterval.Ticks;
                // The rollback is skipped if another thread has stored a newer time since this
                // attempt, so a later successful send is not overwritten.
                Interlocked.CompareExchange(ref _aosInfoEventLastTime, newValue, currentTimeTicks);
            }
        }

        /// <summary>
        /// Logs an event about the report execution.
        /// </summary>
        /// <param name="data">The data for the event (the event name will be `ReportExecution`).</param>
        public void LogReportExecutionEvent(DocReportExecutionData data)
        {
            // The reset comes before the periodic check so that a failed AosInfo send is reported
            // through this call's LastErrorMessage.
            HandleException(null);
            LogPeriodicAosInfoEventIfNeeded();

            try
            {
                var customProperties = new Dictionary<string, string>();
                var measurements = new Dictionary<string, double>();

                EnsureAosInfoTelemetryProperties(customProperties);
                // Unlike the other events, this one adds only the company and context fields plus
                // the report data and measurements, without the engine and license fields.
                data.AddToProperties(customProperties);
                data.AddToMeasurements(measurements);

                MainTelemetryLogger.TrackEvent(new EventTelemetryDto { EventName = "ReportExecution", Properties = customProperties, Metrics = measurements });
            }
            catch (Exception exception)
            {
                HandleException($"Failed to log report execution event to Application Insights.\r\n\tException message: {exception.Message}");
            }
        }

        /// <summary>
        /// Logs an event about the result of the assembly licensing.
        /// </summary>
        /// <param name="data">The data for the event (the event name will be `Licensing`).</param>
        public void LogLicensingEvent(DocLicensingData data)
        {
            HandleException(null);
            // Stored before the try, so even if this event fails the next report execution sends
            // an AosInfo event marked Periodic without waiting for the 24-hour interval.
            Interlocked.Exchange(ref _aosInfoEventLastTime, 1);

            try
            {
                var properties = new Dictionary<string, string>();

                EnsureAosInfoTelemetryProperties(properties);
                EnsureEngineInfoTelemetryProperties(properties);

                // The license fields below are written into data.CustomData, not into properties;
                // only properties is sent, after data.AddToProperties has written into it.
                var customProperties = data.CustomData;
                customProperties.Add("LicenseStatus", DocAxLicenseManager.LicenseStatus.GetName());
                customProperties.Add("LicenseErrorMessage", DocAxLicenseManager.LicenseErrorMessage);

                // Stays Free Edition only when there is no LicenseInfo.
                var type = "Free Edition";

                if (DocAxLicenseManager.LicenseInfo != null)
                {
                    customProperties.Add("LicenseCode", DocAxLicenseManager.LicenseInfo.Code);
                    customProperties.Add("LicenseDetails", DocAxLicenseManager.LicenseInfo.Details);

                    // A license counts as perpetual when it has no end date or its end date equals
                    // DateTime.MaxValue; in that case a type whose name is T is reported as "T
                    // (Perpetual)" and no expiration date is added.
                    var perpetual = !DocAxLicenseManager.LicenseInfo.ValidEndDate.HasValue ||
                                        !(DocAxLicenseManager.LicenseInfo.ValidEndDate < DateTime.MaxValue);

                    type = string.Format(perpetual ? "{0} (Perpetual)" : "{0}", DocAxLicenseManager.LicenseInfo.Type.GetName());

                    if (DocAxLicenseManager.LicenseInfo.ValidStartDate.HasValue)
                        customProperties.Add("LicenseStartDate", DocAxLicenseManager.LicenseInfo.ValidStartDate.Value);

                    if (DocAxLicenseManager.LicenseInfo.ValidEndDate.HasValue && !perpetual)
                        customProperties.Add("LicenseExpirationDate", DocAxLicenseManager.LicenseInfo.ValidEndDate.Value);

                    customProperties.Add("LicenseSubscriptionStart", DocAxLicenseManager.LicenseInfo.SubscriptionStartDate);
                    customProperties.Add("LicenseSubscriptionEnd", DocAxLicenseManager.LicenseInfo.SubscriptionEndDate);
                }

                // A LicenseType already present in the custom data is kept, and the computed type
                // is used only when none was supplied.
                if (!customProperties.GetKeys().Contains("LicenseType"))
                    customProperties.Add("LicenseType", type);

                customProperties.Add("D365UserLicenseCount", DiagnosticsInfoProvider.GetFullUserLicenseCount());
                customProperties.Add("D365UserLicenseCountUsg", DiagnosticsInfoProvider.GetUsgUserLicenseCount());

                data.AddToProperties(properties);

                MainTelemetryLogger.TrackEvent(new EventTelemetryDto { EventName = "Licensing", Properties = properties});
            }
            catch (Exception exception)
            {
                HandleException($"Failed to log licensing event to Application Insights.\r\n\tException message: {exception.Message}");
            }
        }

        /// <summary>
        /// Logs an event about enabling/disabling the popup dialog for asking the user for help.
        /// </summary>
        /// <param name="enabled">Specifies whether the send feedback popup is enabled or note.</param>
        public void LogSendFeedbackChangedEvent(bool enabled)
        {
            HandleException(null);

            try
            {
                var customProperties = new Dictionary<string, string>();

                EnsureAosInfoTelemetryProperties(customProperties);
                EnsureEngineInfoTelemetryProperties(customProperties);
                customProperties.Add("Enabled", enabled.ToLowerString());

                MainTelemetryLogger.TrackEvent(new EventTelemetryDto { EventName = "SendFeedbackChanged", Properties = customProperties });
            }
            catch (Exception exception)
            {
                HandleException($"Failed to log send feedback changed event to Application Insights.\r\n\tException message: {exception.Message}");
            }
        }

        /// <summary>
        /// Flushes the local telemetry buffer for the singleton instance of <see cref="IDocAxLogger"/> and sends its contents to Azure Cloud.
        /// </summary>
        public void Flush()
        {
            // Does not reset or update LastCallSuccess or LastErrorMessage, so they still describe
            // the previous logging call.
            MainTelemetryLogger.Flush();
        }

        /// <summary>
        /// Mutates the caller's dictionary and runs before any event-specific keys are added.
        /// </summary>
        private void EnsureAosInfoTelemetryProperties(IDictionary<string, string> properties)
        {
            // Added outside the try, so a duplicate key here throws to the calling method's catch
            // instead of being handled by this helper.
            properties.Add("AosInfoContextId", AosInfoContextId);

            try
            {
                // If the company lookup throws, the language key is never added either, because
                // both lookups share this try.
                properties.Add("Company", DiagnosticsInfoProvider.GetCompany());
                properties.Add("Language", DiagnosticsInfoProvider.GetLanguage());
            }
            catch (Exception exception)
            {
                HandleException($"Failed to ensure standard telemetry properties.\r\n\tException message: {exception.Message}");
                GetLogger().WriteError(new IsolatedServiceException("Cyledex Logger failed", exception));
                // The indexer is used instead of Add so that recording the failure cannot itself
                // throw on a duplicate key.
                properties["StandardPropertiesException"] = exception.ToString();
            }
        }

        /// <summary>
        /// Adds the version, license, deployment and host fields; the first failing lookup stops
        /// the rest, so the keys added before it stay in the dictionary while the later ones are
        /// missing.
        /// </summary>
        private void EnsureEngineInfoTelemetryProperties(IDictionary<string, string> properties)
        {
            try
            {
                properties.Add("ProductVersion", DocAxLicenseManager.ProductVersion);

                if (DocAxLicenseManager.LicenseInfo != null)
                {
                    // LicenseVersion is added only when non-empty, while LicenseId and
                    // LicenseHolder are added whenever LicenseInfo exists.
                    if (!string.IsNullOrEmpty(DocAxLicenseManager.LicenseInfo.Version))
                    {
                        properties.Add("LicenseVersion", DocAxLicenseManager.LicenseInfo.Version);
                    }
                    properties.Add("LicenseId", DocAxLicenseManager.LicenseInfo.Id);
                    properties.Add("LicenseHolder", DocAxLicenseManager.LicenseInfo.HolderName);
                }

                properties.Add("D365Version", DiagnosticsInfoProvider.GetD365Version());
                properties.Add("Deployment", DiagnosticsInfoProvider.GetDeploymentType());
                properties.Add("HostingEnvironment", DiagnosticsInfoProvider.GetHostingEnvironment());
                properties.Add("LCSDeploymentType", DiagnosticsInfoProvider.GetLcsDeploymentType());

                properties.Add("VSToolsCount", DiagnosticsInfoProvider.GetVsToolsCount());
                properties.Add("NETFramework", DiagnosticsInfoProvider.GetNetFrameworkVersion());

                properties.Add("FullyQualifiedDomainName", DiagnosticsInfoProvider.GetHostName());
                properties.Add("TenantId", DiagnosticsInfoProvider.GetAadTenantId());
                properties.Add("InstallationId", DocAxLicenseManager.InstallationId);
                properties.Add("OSInfo", DiagnosticsInfoProvider.GetOperatingSystemInfo().SerializeToJson());
            }
            catch (Exception exception)
            {
                HandleException($"Failed to ensure AOS info telemetry properties.\r\n\tException message: {exception.Message}");
                GetLogger().WriteError(new IsolatedServiceException("Cyledex Logger failed", exception));
                // This key is the marker that the private LogAosInfoEvent checks to decide that
                // its send failed and a retry should be scheduled.
                properties["AosInfoPropertiesException"] = exception.ToString();
            }
        }

        #endregion
    }
}
