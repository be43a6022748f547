/*
 * Carries five settable string values for a storage account connection and renders them back as
 * one string.
 */
using System;

namespace Cyledex.AX.Storage.Azure
{
	public class DocStorageAccountConnectionStringSettings
	{
		public string StorageAccountName
		{
			get; set;
		}
		public string EndpointSuffix
		{
			get; set;
		}
		public string TenantId
		{
			get; set;
		}
		public string ApplicationId
		{
			get; set;
		}
		public string ApplicationSecret
		{
			get; set;
		}

		/// <summary>
		/// Emits Name=value pairs in fixed order joined by semicolons, and a null property becomes
		/// empty text after its name.
		/// </summary>
		public override string ToString()
		{
			return "StorageAccountName=" + StorageAccountName + ";EndpointSuffix=" + EndpointSuffix + ";TenantId=" + TenantId + ";ApplicationId=" + ApplicationId + ";ApplicationSecret=" + ApplicationSecret;
		}
	}
}
