// Stand-in for the Dynamics AX host: the X++ application classes (Dynamics.AX.Application.*, assembly
// Dynamics.AX.CyledexAX) that Cyledex.AX calls by reflection. It answers from this machine and from
// plain settings; it holds no licence.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Net;
using Cyledex.AX.Framework.ToolkitEngine;
using Cyledex.AX.Logging.Model;

namespace Dynamics.AX.Application
{
    /// <summary>
    /// The installation record: the licence file and the installation id. Starts with neither.
    /// </summary>
    public static class DocInstallation
    {
        private static byte[] _license;
        private static string _installationId;

        public static byte[] getLicense() => _license;

        public static void setLicense(byte[] license) => _license = license;

        public static string getInstallationId() => _installationId;

        public static void setInstallationId(string installationId) => _installationId = installationId;
    }

    public static class DocDiagnosticsManager
    {
        public static string company() => "DAT";

        public static string language() => "en-us";

        public static string fullyQualifiedDomainName() => Dns.GetHostName();

        public static string deploymentType() => "Development";

        public static string hostingEnvironment() => "OnPremises";

        public static string lcsDeploymentType() => "None";

        public static string vsToolsCount() => "0";

        public static string d365Version() => "10.0.0.0";

        public static string d365UserLicenseCount(bool countOnly) => "0";

        public static string d365UserLicenseCountUsg(bool countOnly) => "0";

        public static string installedModels() => "";

        public static DocInstalledD365ModelCollection getInstalledD365Models() => new DocInstalledD365ModelCollection();
    }

    public static class DocGlobalHelper
    {
        public static string getAADTenantId() => Guid.Empty.ToString();
    }

    /// <summary>
    /// The host-wide cache regions: one id per key, the same for every session.
    /// </summary>
    public static class DocGlobalCache
    {
        private static readonly ConcurrentDictionary<string, Guid> Values = new ConcurrentDictionary<string, Guid>();

        public static Guid getCacheValue(string key) => Values.GetOrAdd(key, _ => Guid.NewGuid());
    }

    /// <summary>
    /// The reporting setup: the custom-font set (none here) and its version id.
    /// </summary>
    public static class DocReportingSetupHelper
    {
        private static readonly Guid FontManagerVersionId = Guid.NewGuid();

        public static Guid getFontManagerVersionId() => FontManagerVersionId;

        public static ArrayList getCustomBlobStorageFonts(string argument) => new ArrayList();

        public static ArrayList getAotResourceFonts(string argument) => new ArrayList();
    }

    /// <summary>
    /// The document engine rollout setup: answers with the context of the caller's open
    /// XppRolloutContextScope, or none.
    /// </summary>
    public static class DocNextGenRolloutContextProvider
    {
        public static DocEngineRolloutContext getContext() => XppRolloutContextScope.Current;
    }

    /// <summary>
    /// The host's own storage account: its connection string is the setting
    /// CYLEDEX_AX_INTERNAL_STORAGE_CONNECTION_STRING.
    /// </summary>
    public static class DocAzureHelper
    {
        public static string getInternalAzureStorageConnectionString() =>
            Environment.GetEnvironmentVariable("CYLEDEX_AX_INTERNAL_STORAGE_CONNECTION_STRING");
    }

    /// <summary>
    /// SharePoint sign-in is not rebuilt: the access token is the setting CYLEDEX_AX_SHAREPOINT_ACCESS_TOKEN.
    /// </summary>
    public static class DocSharePointHelperV3
    {
        public static string getAccessToken(string hostName, string siteName, string externalUserId) =>
            Environment.GetEnvironmentVariable("CYLEDEX_AX_SHAREPOINT_ACCESS_TOKEN");
    }
}
