using System.Collections.Generic;
using Cyledex.AX.Services.Security;

namespace Cyledex.AX.Diagnostics
{
    /// <summary>
    /// The keys of an Azure storage connection string; the key list and the protocols are the
    /// service connection settings' own.
    /// </summary>
    internal static class DocAzureStorageTokens
    {
        internal static class ConnectionString
        {
            internal const string DefaultEndpointsProtocol = "DefaultEndpointsProtocol";
            internal const string AccountName = "AccountName";
            internal const string AccountKey = "AccountKey";
            internal const string EndpointSuffix = "EndpointSuffix";
            internal const string Endpoint = "Endpoint";
            internal const string BlobEndpoint = StorageName.Blob + Endpoint;
            internal const string FileEndpoint = StorageName.File + Endpoint;
            internal const string QueueEndpoint = StorageName.Queue + Endpoint;
            internal const string TableEndpoint = StorageName.Table + Endpoint;
            internal const string UseDevelopmentStorage = "UseDevelopmentStorage";
            internal const string TenantId = "TenantId";
            internal const string ApplicationId = "ApplicationId";
            internal const string ApplicationSecret = "ApplicationSecret";
            internal const string JwtToken = "JwtToken";
            internal const string JwtTokenType = "JwtTokenType";
            internal const string JwtTokenExpiresOn = "JwtTokenExpiresOn";
            internal const string JwtTokenScope = "JwtTokenScope";

            internal static List<string> Keys => ServiceConnectionSettingsTokens.AzureStorageConnectionSettings.AllConnectionOptions;

            internal static List<string> SupportedProtocols => ServiceConnectionSettingsTokens.AzureStorageConnectionSettings.SupportedProtocols;

            internal static class StorageName
            {
                internal const string Blob = "Blob";
                internal const string File = "File";
                internal const string Queue = "Queue";
                internal const string Table = "Table";
            }
        }
    }
}
