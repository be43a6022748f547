/*
 * Maps each connection string type to localized display text and answers capability questions
 * about it: whether Azure Files work with it, whether it may manage file shares, and whether a
 * blob user delegation key can be created. Each check is a plain switch or comparison on the enum
 * value.
 */
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Storage.Azure
{
	public static class DocStorageAccountConnectionStringTypeExtensions
	{
		public static string ToLocalizedString(this DocStorageAccountConnectionStringType type)
		{
			switch (type)
			{
				case DocStorageAccountConnectionStringType.Invalid:
					return Messages.AzureStorageConnectionStringTypeInvalid;

				case DocStorageAccountConnectionStringType.FullAccess:
					return Messages.AzureStorageConnectionStringTypeFullAccess;

				case DocStorageAccountConnectionStringType.RoleBasedAccess:
					return Messages.AzureStorageConnectionStringTypeRoleBasedAccess;

				case DocStorageAccountConnectionStringType.Development:
					return Messages.AzureStorageConnectionStringTypeDevelopment;

				case DocStorageAccountConnectionStringType.JwtTokenCredentialAccess:
					return Messages.AzureStorageConnectionStringTypeJwtTokenCredentialAccess;

				default:
					// Values without a case fall back to the enum member name, unlocalized.
					return type.ToString();
			}
		}

		/// <summary>
		/// Invalid, Development and any other value yield false.
		/// </summary>
		public static bool IsSupportedForAzureFiles(this DocStorageAccountConnectionStringType type)
		{
			switch (type)
			{
				case DocStorageAccountConnectionStringType.FullAccess:
				case DocStorageAccountConnectionStringType.RoleBasedAccess:
				case DocStorageAccountConnectionStringType.JwtTokenCredentialAccess:
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Narrower than IsSupportedForAzureFiles: of the three types supported there, only
		/// FullAccess passes.
		/// </summary>
		public static bool CanManageAzureFileShares(this DocStorageAccountConnectionStringType type)
	    {
            return type == DocStorageAccountConnectionStringType.FullAccess;
        }

		/// <summary>
		/// FullAccess is excluded here even though it supports Azure Files, so the two checks are
		/// not interchangeable.
		/// </summary>
		public static bool CanAzureBlobCreateUserDelegationKey(this DocStorageAccountConnectionStringType type)
		{
			switch (type)
			{
				case DocStorageAccountConnectionStringType.RoleBasedAccess:
				case DocStorageAccountConnectionStringType.JwtTokenCredentialAccess:
					return true;

				default:
					return false;
			}
		}
	}
}
