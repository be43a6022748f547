using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Framework.Utilities;
using Cyledex.AX.Logging;
using LazyCache;
using System;
using System.Collections.Concurrent;
using System.Runtime.Caching;

namespace Cyledex.AX.Framework.Cache
{
    /// <exclude />
    public class DocCacheManager
    {
        /// <summary>
        /// Created lazily by GetInstance under _lock, so every caller shares one cache and one set
        /// of region keys.
        /// </summary>
        private static DocCacheManager instance;
        private readonly IAppCache _cache;

        /// <summary>
        /// Each region Guid is part of the cache keys of its entries, so replacing a Guid orphans
        /// every entry built from the old one; they are never looked up again and simply expire.
        /// </summary>
        internal readonly ConcurrentDictionary<DocGlobalCacheKey, Guid> _globalCacheKeys = new ConcurrentDictionary<DocGlobalCacheKey, Guid>();

        private DocCacheManager()
        {
            _cache = new CachingService();

            // Each region starts with a random Guid so the keys are usable before any value is
            // read from Dynamics AX; GetOrAdd keeps an existing value.
            _globalCacheKeys.GetOrAdd(DocGlobalCacheKey.AzureKeyVaultAuthentication, Guid.NewGuid());
            _globalCacheKeys.GetOrAdd(DocGlobalCacheKey.AzureKeyVaultCertificate, Guid.NewGuid());
            _globalCacheKeys.GetOrAdd(DocGlobalCacheKey.AzureKeyVaultSecret, Guid.NewGuid());
        }

        private static readonly object _lock = new object();
        private static readonly object _getGlobalCacheValueFromDynamicsLock = new object();

        /// <summary>
        /// Gets the DocCacheManager singleton instance.
        /// </summary>
        /// <returns>A DocCacheManager instance.</returns>
        public static DocCacheManager GetInstance()
        {
            // Double-checked locking: the outer check avoids taking the lock once the instance
            // exists, and the inner check stops two threads that both saw null from building two
            // managers.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new DocCacheManager();
                    }
                }
            }

            return instance;
        }

        public static void SetGlobalCacheRegion(DocGlobalCacheKey key, Guid newValue)
        {
            // Overwrites any earlier value for the key, so the last writer decides which region
            // the following lookups use.
            GetInstance()._globalCacheKeys.AddOrUpdate(key, newValue, (k, v) => newValue);
        }

        internal static Guid GetGlobalCacheRegion(DocGlobalCacheKey key)
        {
            // On failure this method returns Guid.Empty and leaves _globalCacheKeys unchanged, so
            // callers that read _globalCacheKeys afterwards still get the last known region.
            var currentGuid = Guid.Empty;

            try
            {
                //ReflectionHelper is caching the assemblies and the types and it is using explicit locks, so we just lock above
                //the reflection invocations. This lock shouldn't affect the performance since it is used only when we invalidate some of
                //the keys and the consequent queries will be cached.
                lock (_getGlobalCacheValueFromDynamicsLock)
                {
                    // Reads the current region Guid from Dynamics AX by reflection. The result is
                    // copied into _globalCacheKeys so later lookups build their keys from the
                    // shared value.
                    currentGuid = (Guid)ReflectionHelper.InvokeStaticMethod(
                        "Dynamics.AX.Application.DocGlobalCache, Dynamics.AX.CyledexAX", "getCacheValue", new object[] { key.GetName() });

                    //Update the local cache using the value that we have just retrieved by the Dynamics AX.
                    SetGlobalCacheRegion(key, currentGuid);
                }
            }
            catch (Exception ex)
            {
                //Normally it shouldn't throw an exception.
                if (DocEnvironmentManager.IsDevelopment)
                {
                    // Failures are logged only in development; elsewhere they are swallowed and
                    // Guid.Empty is returned.
                    DocAxLogManager.GetInstance().LogException(new Exception("Unable to read global cache for key '" + key.GetName() + "'.", ex));
                }
            }

            return currentGuid;
        }

        /// <summary>
        /// Clears a region here: it gets a new Guid, so every entry built from the old one is
        /// dropped (see _globalCacheKeys). The region Dynamics AX keeps is not changed.
        /// </summary>
        /// <param name="key">The region to clear.</param>
        internal static void DeleteFromCacheIfKeyExists(DocGlobalCacheKey key)
        {
            // Every region is there from the constructor on.
            SetGlobalCacheRegion(key, Guid.NewGuid());
        }

        /// <summary>
        /// Drops every entry built from the region's Guid, by clearing the region.
        /// </summary>
        /// <param name="key">The region to clear.</param>
        internal static void RemoveItemsFromCacheByPrefix(DocGlobalCacheKey key)
        {
            DeleteFromCacheIfKeyExists(key);
        }

        /// <summary>
        /// Gets the AzureKeyVaultAuthentication tenant ID if it's cached.
        /// </summary>
        /// <param name="valueFactory">The delegate used to generate a tenant ID if there is no value with the given key.</param>
        /// <param name="sharePointUrl">The SharePoint URL.</param>
        /// <returns>If successful, the tenant ID; otherwise returns null.</returns>
        internal string GetOrAddAzureKeyVaultTenantIdFromCache(Func<string> valueFactory, string sharePointUrl)
        {
            // Keyed only by SharePoint URL, with no region Guid, so this entry is dropped only by
            // RemoveAzureKeyVaultTenantId or by its expiry.
            var key = DocCacheHelper.GetUniqueCacheKey("AzureKeyVaultTenantId", sharePointUrl);
            //Default expiration time for the KeyVault item in cache is 5 hours.
            return _cache.GetOrAdd(key, valueFactory, TimeSpan.FromSeconds(18000));
        }

        /// <summary>
        /// Removes the AzureKeyVaultAuthentication tenant ID from cache.
        /// </summary>
        /// <param name="sharePointUrl">The SharePoint URL.</param>
        internal void RemoveAzureKeyVaultTenantId(string sharePointUrl)
        {
            // A null URL is mapped to "" here but not in GetOrAddAzureKeyVaultTenantIdFromCache,
            // so the key built for null may differ between the two.
            var key = DocCacheHelper.GetUniqueCacheKey("AzureKeyVaultTenantId", sharePointUrl ?? "");

            _cache.Remove(key);
        }

        /// <summary>
        /// Removes the AzureKeyVault certificate from cache.
        /// </summary>
        /// <param name="certificateId">The certificate ID.</param>
        internal void RemoveAzureKeyVaultCertificateFromCache(string certificateId)
        {
            // Refreshes the region from Dynamics AX before building the key, so the entry removed
            // is the one under the current shared region.
            var cacheGlobalKey = GetGlobalCacheRegion(DocGlobalCacheKey.AzureKeyVaultCertificate);
            var key = DocCacheHelper.GetUniqueCacheKey("AzureKeyVaultCertificates", $"{cacheGlobalKey:N}_{certificateId}");

            _cache.Remove(key);
        }

        /// <summary>
        /// Gets the AzureKeyVault certificate from cache (or adds it to the cash).
        /// </summary>
        /// <param name="certificateId">The certificate ID.</param>
        /// <param name="valueFactory">The function that is going to be called in case the certificate doesn't exists in the cache.</param>
        /// <returns>The certificate from the cache.</returns>
        internal string GetOrAddAzureKeyVaultCertificateFromCache(string certificateId, Func<string> valueFactory)
        {
            // Reads the local region without refreshing from Dynamics AX, so a region changed
            // elsewhere takes effect here only after something calls GetGlobalCacheRegion.
            var cacheGlobalKey = _globalCacheKeys[DocGlobalCacheKey.AzureKeyVaultCertificate];
            // The "N" format writes the Guid as 32 hex digits with no hyphens, then "_" and the
            // certificate ID.
            var cacheKey = DocCacheHelper.GetUniqueCacheKey("AzureKeyVaultCertificates", $"{cacheGlobalKey:N}_{certificateId}");

            //The certificate will be held in cache for 10 minutes.
            return _cache.GetOrAdd(cacheKey, valueFactory, DateTimeOffset.Now.AddSeconds(600));
        }

        /// <summary>
        /// Removes the AzureKeyVault secret from cache.
        /// </summary>
        /// <param name="secretId">The secret ID.</param>
        internal void RemoveAzureKeyVaultSecretFromCache(string secretId)
        {
            // Refreshes the region first so the key matches the one
            // GetOrAddAzureKeyVaultSecretFromCache builds after its own refresh.
            var cacheGlobalSecretKey = GetGlobalCacheRegion(DocGlobalCacheKey.AzureKeyVaultSecret);
            var key = DocCacheHelper.GetUniqueCacheKey("AzureKeyVaultSecrets", $"{cacheGlobalSecretKey:N}_{secretId}");

            _cache.Remove(key);
        }

        /// <summary>
        /// Gets the AzureKeyVault secret from cache (or adds it to the cash).
        /// </summary>
        /// <param name="secretId">The secret ID.</param>
        /// <param name="valueFactory">The function that is going to be called in case the secret doesn't exists in the cache.</param>
        /// <returns>The secret from the cache.</returns>
        internal string GetOrAddAzureKeyVaultSecretFromCache(string secretId, Func<string> valueFactory)
        {
            // The return value is ignored; the call is made to update _globalCacheKeys, which the
            // next line then reads. Keep the two lines in this order.
            GetGlobalCacheRegion(DocGlobalCacheKey.AzureKeyVaultSecret);
            var cacheGlobalSecretKey = _globalCacheKeys[DocGlobalCacheKey.AzureKeyVaultSecret];
            var secretCacheKey = DocCacheHelper.GetUniqueCacheKey("AzureKeyVaultSecrets", $"{cacheGlobalSecretKey:N}_{secretId}");

            //The secret will be held in cache for 10 minutes.
            return _cache.GetOrAdd(secretCacheKey, valueFactory, DateTimeOffset.Now.AddSeconds(600));
        }

        /// <summary>
        /// Gets the AzureKeyVault secret from cache (or adds it to the cache), under the secret region
        /// as it stands here: it is not read again from Dynamics AX, so a region cleared by
        /// DeleteFromCacheIfKeyExists holds no earlier value.
        /// </summary>
        /// <param name="secretId">The secret ID.</param>
        /// <param name="valueFactory">The function that is going to be called in case the secret doesn't exists in the cache.</param>
        /// <returns>The secret from the cache.</returns>
        internal string GetFromCacheOrSet(string secretId, Func<string> valueFactory)
        {
            var cacheGlobalSecretKey = _globalCacheKeys[DocGlobalCacheKey.AzureKeyVaultSecret];
            var secretCacheKey = DocCacheHelper.GetUniqueCacheKey("AzureKeyVaultSecrets", $"{cacheGlobalSecretKey:N}_{secretId}");

            //The secret will be held in cache for 10 minutes.
            return _cache.GetOrAdd(secretCacheKey, valueFactory, DateTimeOffset.Now.AddSeconds(600));
        }

        /// <summary>
        /// Removes certificate revocation list cached by AD LS server and issuer.
        /// </summary>
        /// <param name="cacheKeyId">The AD LS server and issuer id.</param>
        internal void RemoveCertificateRevocationListFromCache(string cacheKeyId)
        {
            var key = DocCacheHelper.GetUniqueCacheKey("CertificateRevocationList", cacheKeyId ?? "");

            _cache.Remove(key);
        }

        /// <summary>
        /// Gets the certificate revocation list from cache if present; otherwise the given delegate is executed and the result is added to the cache.
        /// </summary>
        /// <param name="cacheKeyId">The cache key identifier.</param>
        /// <param name="valueFactory">The delegate used to generate a value, if there is no value with such key.</param>
        /// <returns>The certificate revocation list.</returns>
        internal byte[] GetOrAddCertificateRevocationListFromCache(string cacheKeyId, Func<byte[]> valueFactory)
        {
            var key = DocCacheHelper.GetUniqueCacheKey("CertificateRevocationList", cacheKeyId ?? "");

            // 14400 seconds is 4 hours of absolute expiry.
            return _cache.GetOrAdd(key, valueFactory, DateTimeOffset.Now.AddSeconds(14400));
        }

        /// <summary>
        /// Removes the SharePoint users and groups from cache.
        /// </summary>
        /// <param name="globalGuid">The global cache guid.</param>
        /// <param name="sharePointUrl">The SharePoint URL.</param>
        internal void RemoveSharePointUserAndGroupsFromCache(Guid globalGuid, string sharePointUrl)
        {
            // The Guid is formatted with hyphens and joined to the URL with no separator; this
            // must match the key built in GetOrAddSharePointUserAndGroupsFromCache.
            var key = DocCacheHelper.GetUniqueCacheKey("SharePointUsersAndGroups", $"{globalGuid}{sharePointUrl}");

            _cache.Remove(key);
        }

        /// <summary>
        /// Gets the SharePoint users and groups from cache (or adds it to the cash).
        /// </summary>
        /// <param name="globalGuid">The global cache guid.</param>
        /// <param name="sharePointUrl">The SharePoint URL.</param>
        /// <param name="valueFactory">The function that is going to be called in case the secret doesn't exists in the cache.</param>
        /// <returns>The value from the cache.</returns>
        internal int GetOrAddSharePointUserAndGroupsFromCache(Guid globalGuid, string sharePointUrl, Func<int> valueFactory)
        {
            var key = DocCacheHelper.GetUniqueCacheKey("SharePointUsersAndGroups", $"{globalGuid}{sharePointUrl}");

            try
            {
                // 300 seconds is 5 minutes of absolute expiry.
                return _cache.GetOrAdd(key, valueFactory, DateTimeOffset.Now.AddSeconds(300));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Removes the SharePoint authentication from cache.
        /// </summary>
        /// <param name="authenticationMode">The authentication mode.</param>
        /// <param name="siteUrl">The SharePoint site URL .</param>
        /// <param name="userName">The SharePoint user name.</param>
        internal void RemoveSharePointAuthenticationFromCache(string authenticationMode, string siteUrl, string userName)
        {
            // The three parts are joined with no separator, so different splits of the same text
            // (for example "ab"+"c" and "a"+"bc") give the same key.
            var key = DocCacheHelper.GetUniqueCacheKey("SharePointAuthentication", authenticationMode + siteUrl + userName);

            _cache.Remove(key);
        }

        /// <summary>
        /// Gets the SharePoint authentication from cache (or adds it to the cash).
        /// </summary>
        /// <param name="authenticationMode">The authentication mode.</param>
        /// <param name="siteUrl">The SharePoint site URL.</param>
        /// <param name="userName">The SharePoint user name.</param>
        /// <param name="valueFactory">The function that is going to be called in case the secret doesn't exists in the cache.</param>
        /// <returns>The value from the cache.</returns>
        internal string GetOrAddSharePointAuthenticationFromCache(string authenticationMode, string siteUrl, string userName, Func<string> valueFactory)
        {
            var key = DocCacheHelper.GetUniqueCacheKey("SharePointAuthentication", authenticationMode + siteUrl + userName);

            try
            {
                // 3600 seconds is 1 hour of absolute expiry.
                return _cache.GetOrAdd(key, valueFactory, DateTimeOffset.Now.AddSeconds(3600));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets the SharePoint public client application from cache (or adds it to the cash).
        /// </summary>
        /// <typeparam name="T">The type of the value returned from the valueFactory argument.</typeparam>
        /// <param name="cacheKey">The cache key.</param>
        /// <param name="valueFactory">The function that is going to be called in case the secret doesn't exists in the cache.</param>
        /// <returns>The value from the cache.</returns>
        internal T GetOrAddSharePointPublicClientApplicationFromCache<T>(string cacheKey, Func<T> valueFactory)
        {
            var key = DocCacheHelper.GetUniqueCacheKey("SharePointPublicClientApplication", cacheKey);

            //Cache it the SharePoint client application for 24 hours.
            return _cache.GetOrAdd(key, valueFactory, DateTimeOffset.Now.AddSeconds(86400));
        }

        /// <summary>
        /// Checks whether the ObjectCache contains an object with the same key.
        /// </summary>
        /// <param name="key">The key of the object to search for in the ObjectCache.</param>
        /// <returns>
        /// True if key matches any key in this object cache; otherwise, false.
        /// </returns>
        public bool Contains(string key)
        {
            // Keys from outside callers are placed under the "ExternalKeys" prefix, so they cannot
            // match keys used by the typed methods above.
            var cacheKey = DocCacheHelper.GetUniqueCacheKey("ExternalKeys", key);

            return _cache.TryGetValue<object>(cacheKey, out _);
        }

        /// <summary>
        /// Adds a key/value pair to the cache using an absolute expiration value as the expiration strategy.
        /// </summary>
        /// <param name="key">The key of the value to be added</param>
        /// <param name="value">The caches value</param>
        /// <param name="expirationInSeconds">The seconds that we want the key/value pair to remain in the cache</param>
        public void Add(string key, object value, int expirationInSeconds = 600)
        {
            var cacheKey = DocCacheHelper.GetUniqueCacheKey("ExternalKeys", key);

            try
            {
                // Any existing entry is removed first so the new value and expiry replace it.
                // Errors during this removal are ignored and the add still runs.
                if (_cache.TryGetValue<object>(cacheKey, out _))
                {
                    _cache.Remove(cacheKey);
                }
            }
            catch { }

            // The default of 600 seconds gives 10 minutes of absolute expiry.
            _cache.Add(cacheKey, value, DateTimeOffset.Now.AddSeconds(expirationInSeconds));
        }

        /// <summary>
        /// Gets a cache entry with a specified key from a cache that conforms to the <see cref="T:System.Runtime.Caching.ObjectCache"/> contract.
        /// </summary>
        /// <param name="key">A unique identifier for the cache entry to get.</param>
        /// <returns>
        /// The cache entry that is identified by <paramref name="key"/> if the entry exists; otherwise, null.
        /// </returns>
        public object Get(string key)
        {
            var cacheKey = DocCacheHelper.GetUniqueCacheKey("ExternalKeys", key);

            try
            {
                // Contains and Get are separate calls, so an entry can expire between them; any
                // error is swallowed and null is returned.
                if (_cache.TryGetValue<object>(cacheKey, out _))
                {
                    var res = _cache.Get<object>(cacheKey);

                    return res;
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Removes the cache entry from the cache and returns it.
        /// </summary>
        /// <param name="key">The key for cache entry to remove.</param>
        /// <returns>
        ///   <c>true</c> if the cache entry was successfully removed; otherwise, <c>false</c>.
        /// </returns>
        public bool Remove(string key)
        {
            var cacheKey = DocCacheHelper.GetUniqueCacheKey("ExternalKeys", key);
            var isRemoved = false;

            // Returns false when the key is absent or the removal throws; exceptions must not
            // reach callers such as Dynamics AX.
            if (_cache.TryGetValue<object>(cacheKey, out _))
            {
                try
                {
                    _cache.Remove(cacheKey);

                    isRemoved = true;
                }
                //Swallow any other exception. The method could be called from Dynamics AX. 
                catch { }
            }

            return isRemoved;
        }
    }
}
