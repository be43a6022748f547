/*
 * Parses and checks Azure storage connection strings, given either as semicolon-separated
 * key=value text or as a settings object, into a case-insensitive property dictionary. If no
 * string is given, the connection string returned by a helper type loaded through reflection is
 * used instead, and the account is flagged internal; a given string that compares equal to that
 * one is flagged internal as well. The account type is worked out lazily, on the first property
 * read that needs it. That step also checks the required keys, adds a default https protocol and
 * throws when keys are missing. Endpoint URIs and a rebuilt connection string are then derived
 * from the stored properties according to that type.
 */
using Cyledex.AX.Diagnostics;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Storage.Azure.Exceptions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text;

namespace Cyledex.AX.Storage.Azure
{
    /// <summary>
    /// Specifies possible values for the type of Azure storage account.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The values are different from UX standard.")]
    public enum DocStorageAccountConnectionStringType
    {
        /// <summary>
        /// Invalid storage account type.
        /// </summary>
        Invalid,

        /// <summary>
        /// Storage account with full access.
        /// </summary>
        FullAccess,

        /// <summary>
        /// Storage account for development.
        /// </summary>
        Development,

        /// <summary>
        /// Storage account with JWT token only access.
        /// </summary>
        JwtTokenCredentialAccess,

        /// <summary>
        /// Storage account receiving token using AAD.
        /// </summary>
        RoleBasedAccess
    }

    /// <summary>
    /// Holds one parsed storage connection string. Construction checks only syntax; the
    /// required-key check waits until ComputeConnectionStringAccess first runs, so an instance that
    /// was built without error can still throw AzureStorageInvalidConnectionStringException on a
    /// later property read.
    /// </summary>
    internal class DocStorageAccountConnectionString
    {
        /// <summary>
        /// Cached result of ComputeConnectionStringAccess. It is meaningful only once
        /// _connectionStringTypeCalculated is true, and GetStorageUri and ComputeConnectionString
        /// read it directly after forcing that computation.
        /// </summary>
        private DocStorageAccountConnectionStringType _connectionStringType;
        /// <summary>
        /// Set by the string constructor when the input was blank or compared equal to the
        /// reflected internal connection string; the settings constructor leaves it false.
        /// </summary>
        private readonly bool _isInternalStorageAccount;

        /// <summary>
        /// Guards the lazy type computation so that it runs its checks once.
        /// </summary>
        private bool _connectionStringTypeCalculated;
        /// <summary>
        /// Parsed settings, with trimmed values. Keys compare case-insensitively, so AccountName
        /// and accountname collide as duplicates. ComputeConnectionStringAccess may add a default
        /// protocol entry to this dictionary.
        /// </summary>
        private readonly IDictionary<string, string> _connectionStringProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The internal connection string is read first on every call. A reflection failure
        /// therefore throws AzureStorageInternalConnectionStringReadException even when a non-empty
        /// string is supplied.
        /// </summary>
        public DocStorageAccountConnectionString(string connectionString)
        {
            _isInternalStorageAccount = false;
            var internalConnectionString = GetInternalAzureStorageConnectionString();
            // A blank argument falls back to the internal string. A non-blank one that equals the
            // internal string is kept as given but is still flagged internal.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                _isInternalStorageAccount = true;
                connectionString = internalConnectionString;
            }
            else if (IsInternalConnectionString(connectionString, internalConnectionString))
            {
                _isInternalStorageAccount = true;
            }

            // Reached with a blank value only when the argument and the internal string are both
            // blank. This ArgumentNullException overload takes a message and an inner exception,
            // so the first argument is message text, not a parameter name.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ArgumentNullException(
                    Messages.AzureStorageConnectionStringIsMissing, innerException: null);
            }

            // Empty segments are dropped, so a trailing semicolon or ';;' is accepted.
            var keyValuePairs = connectionString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Problems are gathered across the whole string before anything is thrown, so each
            // exception message can list every offending key rather than only the first.
            List<string> invalidKeyValuePairs = new();
            List<string> duplicateKeys = new();
            List<string> invalidKeys = new();

            foreach (string keyValuePair in keyValuePairs)
            {
                // The limit of two parts keeps any further '=' inside the value, so
                // AccountKey=abc== gives key AccountKey and value abc==. Empty parts are removed,
                // so a segment such as Key= yields a single part and is reported as malformed.
                var kvp = keyValuePair.Split(new[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                var key = kvp[0].Trim();

                // A malformed segment is recorded under its trimmed text; a repeat of the same
                // malformed segment also lists it as a duplicate.
                if (kvp.Length != 2)
                {
                    if (!invalidKeyValuePairs.Contains(key))
                    {
                        invalidKeyValuePairs.Add(key);
                    }
                    else if (!duplicateKeys.Contains(key))
                    {
                        duplicateKeys.Add(key);
                    }
                }
                else if (!DocAzureStorageTokens.ConnectionString.Keys.Contains(key))
                {
                    if (!invalidKeys.Contains(key))
                    {
                        invalidKeys.Add(key);
                    }
                    else if (!duplicateKeys.Contains(key))
                    {
                        duplicateKeys.Add(key);
                    }
                }
                else if (_connectionStringProperties.ContainsKey(key))
                {
                    if (!duplicateKeys.Contains(key))
                    {
                        duplicateKeys.Add(key);
                    }
                }
                else
                {
                    // Values are trimmed, so "AccountName = acct" stores acct.
                    var value = kvp[1].Trim();
                    _connectionStringProperties.Add(key, value);
                }
            }

            // The three checks throw in a fixed order: malformed pairs come before duplicates, and
            // duplicates before unknown keys. A string with faults of several kinds reports only
            // the first kind.
            if (invalidKeyValuePairs.Count > 0)
            {
                throw new FormatException(string.Format(Messages.AzureStorageInvalidConnectionStringFormat, string.Join(", ", invalidKeyValuePairs)));
            }

            if (duplicateKeys.Count > 0)
            {
                throw new FormatException(string.Format(Messages.AzureStorageDuplicateConnectionStringSetting, string.Join(", ", duplicateKeys)));
            }

            if (invalidKeys.Count > 0)
            {
                throw new FormatException(string.Format(Messages.AzureStorageInvalidConnectionStringKeys, string.Join(", ", invalidKeys)));
            }
        }

        /// <summary>
        /// Builds an account from separate settings. The settings object must be non-null and all
        /// five string values non-blank; each failure throws ArgumentNullException named after the
        /// offending property. Nothing further is checked until the type is first computed.
        /// </summary>
        public DocStorageAccountConnectionString(DocStorageAccountConnectionStringSettings connectionStringSettings)
        {
            if (connectionStringSettings == null)
            {
                throw new ArgumentNullException(nameof(connectionStringSettings));
            }

            if (string.IsNullOrWhiteSpace(connectionStringSettings.StorageAccountName))
            {
                throw new ArgumentNullException(nameof(connectionStringSettings.StorageAccountName));
            }

            if (string.IsNullOrWhiteSpace(connectionStringSettings.TenantId))
            {
                throw new ArgumentNullException(nameof(connectionStringSettings.TenantId));
            }

            if (string.IsNullOrWhiteSpace(connectionStringSettings.ApplicationId))
            {
                throw new ArgumentNullException(nameof(connectionStringSettings.ApplicationId));
            }

            if (string.IsNullOrWhiteSpace(connectionStringSettings.ApplicationSecret))
            {
                throw new ArgumentNullException(nameof(connectionStringSettings.ApplicationSecret));
            }

            if (string.IsNullOrWhiteSpace(connectionStringSettings.EndpointSuffix))
            {
                throw new ArgumentNullException(nameof(connectionStringSettings.EndpointSuffix));
            }

            // The protocol is fixed to https. Tenant, application and secret are all present and
            // neither an account key nor a JWT token is added, so the lazy computation classifies
            // this instance as RoleBasedAccess.
            _connectionStringProperties.Add(DocAzureStorageTokens.ConnectionString.TenantId, connectionStringSettings.TenantId);
            _connectionStringProperties.Add(DocAzureStorageTokens.ConnectionString.ApplicationId, connectionStringSettings.ApplicationId);
            _connectionStringProperties.Add(DocAzureStorageTokens.ConnectionString.ApplicationSecret, connectionStringSettings.ApplicationSecret);
            _connectionStringProperties.Add(DocAzureStorageTokens.ConnectionString.AccountName, connectionStringSettings.StorageAccountName);
            _connectionStringProperties.Add(DocAzureStorageTokens.ConnectionString.DefaultEndpointsProtocol, "https");
            _connectionStringProperties.Add(DocAzureStorageTokens.ConnectionString.EndpointSuffix, connectionStringSettings.EndpointSuffix);
            _isInternalStorageAccount = false;
        }

        /// <summary>
        /// Rebuilt on every read rather than cached. Reading it triggers validation and can throw.
        /// </summary>
        public string ConnectionString => ComputeConnectionString();
        /// <summary>
        /// Computed once; the first read runs the required-key checks.
        /// </summary>
        public DocStorageAccountConnectionStringType ConnectionStringType => ComputeConnectionStringAccess();
        public string AccountName => GetProperty(DocAzureStorageTokens.ConnectionString.AccountName, true);
        /// <summary>
        /// Short-circuits on the stored flag, so for an internal account the type computation is
        /// not triggered here. Otherwise a Development classification also counts as internal.
        /// </summary>
        public bool IsInternalStorageAccount => _isInternalStorageAccount || ConnectionStringType == DocStorageAccountConnectionStringType.Development;

        /// <summary>
        /// Each endpoint is null for Invalid or Development accounts, or when neither an explicit
        /// endpoint nor an endpoint suffix is stored.
        /// </summary>
        public Uri FileServiceEndpoint => GetStorageUri(DocAzureStorageTokens.ConnectionString.StorageName.File);
        public Uri BlobServiceEndpoint => GetStorageUri(DocAzureStorageTokens.ConnectionString.StorageName.Blob);
        public Uri QueueServiceEndpoint => GetStorageUri(DocAzureStorageTokens.ConnectionString.StorageName.Queue);
        public Uri TableServiceEndpoint => GetStorageUri(DocAzureStorageTokens.ConnectionString.StorageName.Table);

        /// <summary>
        /// These values are null when their keys are absent; they are read only after the lazy
        /// validation has run.
        /// </summary>
        public string ApplicationSecret => GetProperty(DocAzureStorageTokens.ConnectionString.ApplicationSecret, true);
        public string ApplicationId => GetProperty(DocAzureStorageTokens.ConnectionString.ApplicationId, true);
        public string TenantId => GetProperty(DocAzureStorageTokens.ConnectionString.TenantId, true);

        #region JWT Configuration Settings
        #pragma warning disable CCN0002 // Non inlinable member.

        /// <summary>
        /// Like the other getters, these force the type computation first. The token is returned
        /// unmasked here, unlike in ConnectionString.
        /// </summary>
        internal string JwtToken => GetProperty(DocAzureStorageTokens.ConnectionString.JwtToken, true);
        /// <summary>
        /// A missing or unparsable expiry yields DateTimeOffset.MaxValue instead of throwing.
        /// </summary>
        internal DateTimeOffset JwtTokenExpiresOn => DateTimeOffset.TryParse(GetProperty(DocAzureStorageTokens.ConnectionString.JwtTokenExpiresOn, true), out DateTimeOffset expiresOn) ? expiresOn : DateTimeOffset.MaxValue;
        /// <summary>
        /// The token type is parsed case-insensitively; a missing or unknown name yields
        /// DocJwtAccessTokenType.None.
        /// </summary>
        internal DocJwtAccessTokenType JwtTokenType => Enum.TryParse(GetProperty(DocAzureStorageTokens.ConnectionString.JwtTokenType, true), true, out DocJwtAccessTokenType accessToken) ? accessToken : DocJwtAccessTokenType.None;
        internal string JwtTokenScope => GetProperty(DocAzureStorageTokens.ConnectionString.JwtTokenScope, true);

        #pragma warning restore CCN0002 // Non inlinable member.
        #endregion

        /// <summary>
        /// Loads a helper type by its assembly-qualified name and invokes its static method of that
        /// name, whether public or non-public. Every failure is wrapped in
        /// AzureStorageInternalConnectionStringReadException: a missing type or method, an
        /// exception from the invoked method, or a result that is not a string.
        /// </summary>
        private static string GetInternalAzureStorageConnectionString()
        {
            // We don't have direct dependency on Cyledex framework.
            try
            {
                Type docAzureHelperType = Type.GetType("Dynamics.AX.Application.DocAzureHelper, Dynamics.AX.CyledexAX") ?? throw new TypeLoadException("Type 'Dynamics.AX.Application.DocAzureHelper, Dynamics.AX.CyledexAX' not found.");

                var method = docAzureHelperType.GetMethod(
                    "getInternalAzureStorageConnectionString",
                    BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public) ?? throw new MissingMethodException("Type 'Dynamics.AX.Application.DocAzureHelper, Dynamics.AX.CyledexAX' does not define a public static method 'getInternalAzureStorageConnectionString'.");

                // The target is static, so null is passed as the instance and an empty array as
                // the arguments; a null result is returned as null.
                return (string)method.Invoke(null, Array.Empty<object>());
            }
            catch (Exception ex)
            {
                throw new AzureStorageInternalConnectionStringReadException(ex);
            }
        }

        /// <summary>
        /// Compares the supplied connection string to the internal one.
        /// </summary>
        /// <param name="connectionString">The connection string to compare.</param>
        /// <param name="internalConnectionString">The internal connection string to compare to.</param>
        /// <returns>
        /// true if connectionString and internalConnectionString are both either null, empty, or white space or if the key value pairs in theme are Ordinal case insensitive equal (the order of the key value pairs doesn't matter, but the values are case sensitive); otherwise, false.
        /// </returns>
        private bool IsInternalConnectionString(string connectionString, string internalConnectionString) 
        {
            if (string.IsNullOrWhiteSpace(connectionString) && string.IsNullOrWhiteSpace(internalConnectionString))
            {
                return true;
            }

            // A blank string and a non-blank one never match.
            if (string.IsNullOrWhiteSpace(connectionString) || string.IsNullOrWhiteSpace(internalConnectionString))
            {
                return false;
            }

            // Here we can be reasonably certain both connection strings are not null.
            connectionString = connectionString.Trim();
            internalConnectionString = internalConnectionString.Trim();
            // Comparing lengths after trimming is a cheap early rejection. Reordered pairs keep
            // the same length and pass on, but extra spaces around a separator change the length,
            // so "a=x;b=y" and "a = x;b=y" compare as different.
            if (connectionString.Length != internalConnectionString.Length)
            {
                return false;
            }

            // ToDictionary compares keys ordinally. Unlike the parsed properties, a key that
            // differs only in case does not match here.
            var keyValues = ToDictionary(connectionString); //key=value pairs in the supplied connection string.
            var internalKeyValues = ToDictionary(internalConnectionString); //key=value pairs in the supplied internal connection string.
            // Both key sets have unique keys, so equal counts plus every supplied key being found
            // in the internal set means the two sets are identical.
            if (keyValues.Count != internalKeyValues.Count)
            {
                return false;
            }

            foreach (var kv in keyValues)
            {
                // Values compare ordinally, so a difference only in the case of a value makes the
                // strings different.
                if (!internalKeyValues.TryGetValue(kv.Key, out string internalKeyValue) || !StringComparer.Ordinal.Equals(kv.Value, internalKeyValue))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Converts a value comprised of key=value pairs delimited by ';' to a dictionary.
        /// </summary>
        /// <param name="value">A string comprised of key=value pairs that are semi-colon delimited.</param>
        /// <returns>
        /// A dictionary with the key-value pairs obtained from the supplied value.
        /// </returns>
        internal static Dictionary<string, string> ToDictionary(string value) 
        {
            // Keys are case-sensitive and the first occurrence of a repeated key wins. Segments
            // that lack a key or a value are skipped silently, whereas the constructor reports
            // them.
            var dictionary = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (string keyValuePair in value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var kvp = keyValuePair.Split(new[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (kvp.Length == 2)
                {
                    var key = kvp[0].Trim();
                    var val = kvp[1].Trim();
                    if (!dictionary.ContainsKey(key))
                    {
                        dictionary[key] = val;
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// When passwordProperty is true the type is computed first, so any read of stored values
        /// goes through the required-key validation. Every caller in this class passes true. Inside
        /// ComputeConnectionStringAccess the guard flag is already set, so this does not recurse.
        /// </summary>
        private string GetProperty(string propertyKey, bool passwordProperty)
        {                
            if (passwordProperty) //This is to address the else condition where _connectionStringType is unavailable.
            {
                _ = ConnectionStringType;
            }

            // TryGetValue leaves propertyValue null on a miss, so absent keys read as null.
            _connectionStringProperties.TryGetValue(propertyKey, out string propertyValue);
            return propertyValue;
        }

        /// <summary>
        /// Derives the URI for one storage service, preferring an explicit endpoint key over a URI
        /// built from the endpoint suffix.
        /// </summary>
        private Uri GetStorageUri(string storageName)
        {
            // Forces the lazy computation so that _connectionStringType, read directly below, is
            // set and the default protocol has been added.
            _ = ConnectionStringType;
            if (_connectionStringType == DocStorageAccountConnectionStringType.Invalid
                || _connectionStringType == DocStorageAccountConnectionStringType.Development)
            {
                return null;
            }

            // The explicit endpoint key is the storage name followed by the endpoint token.
            var uriConnectionString = storageName + DocAzureStorageTokens.ConnectionString.Endpoint;

            if (_connectionStringProperties.ContainsKey(uriConnectionString))
            {
                // An explicit endpoint is used as given. A value that is not an absolute URI makes
                // the Uri constructor throw UriFormatException.
                return new Uri(GetProperty(uriConnectionString, true));
            }

            if (_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.EndpointSuffix))
            {
                // The host joins the account name, the lowercased storage name and the suffix with
                // dots: account acct, storage name Blob and suffix example.net give
                // acct.blob.example.net. The scheme is the stored protocol, which the type
                // computation defaults to https.
                var builder = new UriBuilder
                {
                    Scheme = GetProperty(DocAzureStorageTokens.ConnectionString.DefaultEndpointsProtocol, true),
                    Host = GetProperty(DocAzureStorageTokens.ConnectionString.AccountName, true) + "."
                                                                                           + storageName.ToLower() + "."
                                                                                           + GetProperty(DocAzureStorageTokens.ConnectionString.EndpointSuffix, true)
                };

                return builder.Uri;
            }

            // Reached when this service has no explicit endpoint and no suffix is stored, so
            // validation was satisfied by another service's explicit endpoint.
            return null;
        }

        /// <summary>
        /// Reassembles a connection string from the stored properties in a fixed key order,
        /// whatever the input order: explicit endpoints first, then the suffix, then a tail chosen
        /// by account type.
        /// </summary>
        private string ComputeConnectionString()
        {
            // Computing the type first may throw, and it adds the default protocol that the tail
            // sections rely on.
            _ = ConnectionStringType;
            var connectionStringAssembled = new System.Text.StringBuilder();
            // Each optional endpoint is written, with a trailing semicolon, only when it is
            // present and non-empty.
            if (!string.IsNullOrEmpty(GetProperty(DocAzureStorageTokens.ConnectionString.BlobEndpoint, true)))
            {
                connectionStringAssembled.Append(DocAzureStorageTokens.ConnectionString.BlobEndpoint + "=" +
                                                 GetProperty(DocAzureStorageTokens.ConnectionString.BlobEndpoint, true) +
                                                 ";");
            }

            if (!string.IsNullOrEmpty(GetProperty(DocAzureStorageTokens.ConnectionString.FileEndpoint, true)))
            {
                connectionStringAssembled.Append(DocAzureStorageTokens.ConnectionString.FileEndpoint + "=" +
                                                 GetProperty(DocAzureStorageTokens.ConnectionString.FileEndpoint, true) +
                                                 ";");
            }

            if (!string.IsNullOrEmpty(GetProperty(DocAzureStorageTokens.ConnectionString.QueueEndpoint, true)))
            {
                connectionStringAssembled.Append(DocAzureStorageTokens.ConnectionString.QueueEndpoint + "=" +
                                                 GetProperty(DocAzureStorageTokens.ConnectionString.QueueEndpoint, true) +
                                                 ";");
            }

            if (!string.IsNullOrEmpty(GetProperty(DocAzureStorageTokens.ConnectionString.TableEndpoint, true)))
            {
                connectionStringAssembled.Append(DocAzureStorageTokens.ConnectionString.TableEndpoint + "=" +
                                                 GetProperty(DocAzureStorageTokens.ConnectionString.TableEndpoint, true) +
                                                 ";");
            }

            if (!string.IsNullOrEmpty(GetProperty(DocAzureStorageTokens.ConnectionString.EndpointSuffix, true)))
            {
                connectionStringAssembled.Append(DocAzureStorageTokens.ConnectionString.EndpointSuffix + "=" +
                                                 GetProperty(DocAzureStorageTokens.ConnectionString.EndpointSuffix, true) +
                                                 ";");
            }

            // The last pair of each tail has no trailing semicolon, so a non-empty result never
            // ends in ';'.
            if (_connectionStringType == DocStorageAccountConnectionStringType.FullAccess)
            {
                // FullAccess is chosen only when an account key is present, so this tail always
                // carries a real key.
                connectionStringAssembled.Append(DocAzureStorageTokens.ConnectionString.DefaultEndpointsProtocol + "=" +
                                                 GetProperty(DocAzureStorageTokens.ConnectionString
                                                     .DefaultEndpointsProtocol, true) + ";")
                    .Append(DocAzureStorageTokens.ConnectionString.AccountName + "=" +
                            GetProperty(DocAzureStorageTokens.ConnectionString.AccountName, true) + ";")
                    .Append(DocAzureStorageTokens.ConnectionString.AccountKey + "=" +
                            GetProperty(DocAzureStorageTokens.ConnectionString.AccountKey, true));
            }
            else if (_connectionStringType == DocStorageAccountConnectionStringType.JwtTokenCredentialAccess)
            {
                // The JWT token value is replaced by ten x characters, so the assembled string
                // never holds the real token. An absent account key is written with an empty
                // value. The expiry is formatted as date, time and UTC offset, and a missing
                // expiry prints as DateTimeOffset.MaxValue.
                connectionStringAssembled.Append(DocAzureStorageTokens.ConnectionString.DefaultEndpointsProtocol + "=" +
                                                 GetProperty(DocAzureStorageTokens.ConnectionString.DefaultEndpointsProtocol, true) + ";")
                    .Append(DocAzureStorageTokens.ConnectionString.AccountName + "=" +
                            GetProperty(DocAzureStorageTokens.ConnectionString.AccountName, true) + ";")
                    .Append(DocAzureStorageTokens.ConnectionString.AccountKey + "=" +
                            GetProperty(DocAzureStorageTokens.ConnectionString.AccountKey, true) + ";")
                    .Append(DocAzureStorageTokens.ConnectionString.JwtToken + "=" +
                            new string('x', 10) + ";")
                    .Append(DocAzureStorageTokens.ConnectionString.JwtTokenType + "=" +
                            GetProperty(DocAzureStorageTokens.ConnectionString.JwtTokenType, true) + ";")
                    .Append($"{DocAzureStorageTokens.ConnectionString.JwtTokenExpiresOn}={JwtTokenExpiresOn:yyyy-MM-ddTHH:mm:sszzz};")
                    .Append(DocAzureStorageTokens.ConnectionString.JwtTokenScope + "=" +
                            GetProperty(DocAzureStorageTokens.ConnectionString.JwtTokenScope, true));
            }
            else if (_connectionStringType == DocStorageAccountConnectionStringType.RoleBasedAccess)
            {
                // The application secret is written out in plain text in this tail.
                connectionStringAssembled.Append(DocAzureStorageTokens.ConnectionString.DefaultEndpointsProtocol + "=" +
                                                 GetProperty(DocAzureStorageTokens.ConnectionString
                                                     .DefaultEndpointsProtocol, true) + ";")
                    .Append(DocAzureStorageTokens.ConnectionString.AccountName + "=" +
                            GetProperty(DocAzureStorageTokens.ConnectionString.AccountName, true) + ";")
                    .Append(DocAzureStorageTokens.ConnectionString.TenantId + "=" +
                            GetProperty(DocAzureStorageTokens.ConnectionString.TenantId, true) + ";")
                    .Append(DocAzureStorageTokens.ConnectionString.ApplicationId + "=" +
                            GetProperty(DocAzureStorageTokens.ConnectionString.ApplicationId, true) + ";")
                    .Append(DocAzureStorageTokens.ConnectionString.ApplicationSecret + "=" +
                            GetProperty(DocAzureStorageTokens.ConnectionString.ApplicationSecret, true));
            }
            else if (_connectionStringType == DocStorageAccountConnectionStringType.Development)
            {
                // Only the development flag is written, after any endpoints appended above.
                connectionStringAssembled.Append(DocAzureStorageTokens.ConnectionString.UseDevelopmentStorage + "=" +
                                                 GetProperty(DocAzureStorageTokens.ConnectionString
                                                     .UseDevelopmentStorage, true));
            }
            else
            {
                // An Invalid type yields an empty string and discards any endpoints already
                // appended.
                return string.Empty;
            }

            return connectionStringAssembled.ToString();
        }

        /// <summary>
        /// Compute the connection string type, check for missing properties
        /// </summary>
        /// <returns>Connection string type</returns>
        private DocStorageAccountConnectionStringType ComputeConnectionStringAccess()
        {
            // Later calls return the cached type without re-running the checks.
            if (_connectionStringTypeCalculated)
            {
                return _connectionStringType;
            }

            _connectionStringType = DocStorageAccountConnectionStringType.Invalid;
            // The flag is set before any GetProperty call below. GetProperty with true re-enters
            // this method, so without the flag those calls would recurse endlessly.
            _connectionStringTypeCalculated = true;

            // Development wins over every other setting and skips all checks. The value must be
            // exactly lowercase true, so UseDevelopmentStorage=True falls through to the rules
            // below.
            if (_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.UseDevelopmentStorage))
            {
                if (GetProperty(DocAzureStorageTokens.ConnectionString.UseDevelopmentStorage, true) == "true")
                {
                    _connectionStringType = DocStorageAccountConnectionStringType.Development;
                    return _connectionStringType;
                }
            }

            // Precedence is JWT token, then account key, then any one of the three role-based
            // keys: a string with both JwtToken and AccountKey is JwtTokenCredentialAccess. With
            // none of these keys the type stays Invalid.
            if (_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.JwtToken))
            {
                _connectionStringType = DocStorageAccountConnectionStringType.JwtTokenCredentialAccess;
            }
            else if (_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.AccountKey))
            {
                _connectionStringType = DocStorageAccountConnectionStringType.FullAccess;
            }
            else if (_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.TenantId) || _connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.ApplicationId) || _connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.ApplicationSecret))
            {
                _connectionStringType = DocStorageAccountConnectionStringType.RoleBasedAccess;
            }

            // The three lists are reported together in one exception, in this order.
            var missingKeys = new List<string>();
            var invalidKeys = new List<string>();
            var invalidKeyCombination = new List<string>();

            // A missing protocol is stored as https, so ConnectionString and the built endpoints
            // always have a scheme. A supplied protocol must be one of the supported ones;
            // otherwise it throws at once, before the missing-key checks.
            if (!_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString
                .DefaultEndpointsProtocol))
            {
                _connectionStringProperties.Add(DocAzureStorageTokens.ConnectionString.DefaultEndpointsProtocol, "https");
            }
            else
            {
                var blobEndpointProtocolValue =
                    GetProperty(DocAzureStorageTokens.ConnectionString.DefaultEndpointsProtocol, true);

                if (!DocAzureStorageTokens.ConnectionString.SupportedProtocols.Contains(blobEndpointProtocolValue))
                {
                    throw new AzureStorageInvalidConnectionStringException(string.Format(
                        Messages.AzureStorageInvalidConnectionStringProtocol,
                        blobEndpointProtocolValue,
                        string.Join(",",
                            DocAzureStorageTokens.ConnectionString.SupportedProtocols)));
                }
            }

            // Every non-development type needs an account name.
            if ((!_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.AccountName)))
            {
                missingKeys.Add(DocAzureStorageTokens.ConnectionString.AccountName);
            }

            // At least an endpoint suffix or one explicit service endpoint is required. When all
            // are absent, the suffix is reported as missing.
            if (!_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString
                    .EndpointSuffix) && !_connectionStringProperties.ContainsKey(
                    DocAzureStorageTokens.ConnectionString.BlobEndpoint) &&
                !_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.FileEndpoint) &&
                !_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.QueueEndpoint) &&
                !_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.TableEndpoint))
            {
                missingKeys.Add(DocAzureStorageTokens.ConnectionString.EndpointSuffix);
            }

            // An account key is demanded for Invalid as well as FullAccess. A string with no
            // credential key at all therefore reports the account key here and the three
            // role-based keys below.
            if (_connectionStringType == DocStorageAccountConnectionStringType.Invalid ||
                _connectionStringType == DocStorageAccountConnectionStringType.FullAccess)
            {
                if (!_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.AccountKey))
                {
                    invalidKeys.Add(DocAzureStorageTokens.ConnectionString.AccountKey);
                }
            }

            // A role-based account needs all three of tenant, application and secret. Supplying
            // only one still selects RoleBasedAccess at the precedence step and then fails here.
            // JWT accounts need none of these keys.
            if (_connectionStringType == DocStorageAccountConnectionStringType.Invalid ||
                _connectionStringType == DocStorageAccountConnectionStringType.RoleBasedAccess)
            {
                if (!_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.TenantId))
                {
                    invalidKeyCombination.Add(DocAzureStorageTokens.ConnectionString.TenantId);
                }

                if (!_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.ApplicationId))
                {
                    invalidKeyCombination.Add(DocAzureStorageTokens.ConnectionString.ApplicationId);
                }

                if (!_connectionStringProperties.ContainsKey(DocAzureStorageTokens.ConnectionString.ApplicationSecret))
                {
                    invalidKeyCombination.Add(DocAzureStorageTokens.ConnectionString.ApplicationSecret);
                }
            }

            if (missingKeys.Count > 0 || invalidKeys.Count > 0 || invalidKeyCombination.Count > 0)
            {
                var result = new List<string>();
                result.AddRange(missingKeys);
                result.AddRange(invalidKeys);
                result.AddRange(invalidKeyCombination);
                // All collected names go into one message. For example, a string holding only a
                // JwtToken lists the account name key followed by the endpoint suffix key.
                throw new AzureStorageInvalidConnectionStringException(string.Format(
                    Messages.AzureStorageMissingRequiredConnectionStringKeys, string.Join(", ", result)));
            }

            // Reached only when every check passed, so a first run never returns Invalid: an
            // Invalid type always lacks an account key and throws above.
            return _connectionStringType;
        }
    }
}
