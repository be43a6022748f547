using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Cyledex.AX.Services.Security
{
	/// <summary>
	/// Specifies the settings of the connection to an external storage.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
	[ExcludeFromCodeCoverage]
	internal sealed class ServiceConnectionSettingsAttribute : Attribute
	{
		/// <summary>
		/// The field name is set once in the constructor and can only be read back through
		/// GetFieldName.
		/// </summary>
		private readonly string _fieldName;

		/// <summary>
		/// Creates a new instance of the ServiceConnectionSettingsAttribute class.
		/// </summary>
		/// <param name="fieldName">The name of the field containing the settings.</param>
		public ServiceConnectionSettingsAttribute(string fieldName)
		{
			_fieldName = fieldName;
		}

		/// <summary>
		/// Gets the name of the field containing the settings.
		/// </summary>
		/// <returns>The name of the field containing the settings.</returns>
		public string GetFieldName()
		{
			return _fieldName;
		}
	}

	/// <summary>
	/// Contains a set of constants that are used in the service API.
	/// </summary>
	internal static class ServiceConnectionSettingsTokens
	{
		/// <summary>
		/// Contains a set of tokens for azure storage connection settings.
		/// </summary>
		internal static class AzureStorageConnectionSettings
		{
			/// <summary>
			/// The list of available connection options.
			/// </summary>
			public static readonly List<string> AllConnectionOptions = new List<string>(16)
			{
				"DefaultEndpointsProtocol",
				"AccountName",
				"EndpointSuffix",
				"BlobEndpoint",
				"QueueEndpoint",
				"TableEndpoint",
				"FileEndpoint",
				"UseDevelopmentStorage",
				"AccountKey",
				"TenantId",
				"ApplicationId",
				"ApplicationSecret",
				"JwtToken",
				"JwtTokenType",
				"JwtTokenExpiresOn",
				"JwtTokenScope"
			};

			/// <summary>
			/// Contains the supported protocols of the azure storage services.
			/// </summary>
			public static readonly List<string> SupportedProtocols = new List<string>(2)
			{
				"http", "https"
			};
		}
	}
}
