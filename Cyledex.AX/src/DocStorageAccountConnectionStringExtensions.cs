/*
 * Converts a storage account connection setting into the DTO that the storage services use,
 * copying only the fields that belong to its kind. Role-based and JWT token kinds count as Entra
 * access: they carry endpoints instead of a connection string. All other kinds carry only the
 * connection string.
 */
using Cyledex.AX.Services.Contracts.Storage.Azure;
using Cyledex.AX.Storage.Azure;

internal static class DocStorageAccountConnectionStringExtensions
{
    internal static AzureStorageConnectionDto ToDto(this DocStorageAccountConnectionString connectionString)
    {
        var kind = connectionString.ConnectionStringType;

        // Example: RoleBasedAccess yields Kind Entra with endpoints, tenant, application id and
        // secret, with JwtToken null. A JWT kind yields endpoints, token and expiry, with no
        // tenant or secret.
        bool isEntraIdBased = kind == DocStorageAccountConnectionStringType.RoleBasedAccess ||
                              kind == DocStorageAccountConnectionStringType.JwtTokenCredentialAccess;
        
        return new AzureStorageConnectionDto()
        {
            Kind = isEntraIdBased ? AzureStorageConnectionKind.Entra : AzureStorageConnectionKind.ConnectionString,

            ConnectionString = isEntraIdBased
                ? null
                : connectionString.ConnectionString,

            BlobServiceEndpoint = isEntraIdBased
                ? connectionString.BlobServiceEndpoint?.ToString()
                : null,

            FileServiceEndpoint = isEntraIdBased
                ? connectionString.FileServiceEndpoint?.ToString()
                : null,

            TenantId = kind == DocStorageAccountConnectionStringType.RoleBasedAccess
                ? connectionString.TenantId
                : null,

            ApplicationId = kind == DocStorageAccountConnectionStringType.RoleBasedAccess
                ? connectionString.ApplicationId
                : null,

            ApplicationSecret = kind == DocStorageAccountConnectionStringType.RoleBasedAccess
                ? connectionString.ApplicationSecret
                : null,

            JwtToken = kind == DocStorageAccountConnectionStringType.JwtTokenCredentialAccess
                ? connectionString.JwtToken
                : null,

            JwtTokenExpiresOn = kind == DocStorageAccountConnectionStringType.JwtTokenCredentialAccess
                ? connectionString.JwtTokenExpiresOn
                : default,
            
            CanCreateUserDelegationKey = kind.CanAzureBlobCreateUserDelegationKey()
        };
    }
}
