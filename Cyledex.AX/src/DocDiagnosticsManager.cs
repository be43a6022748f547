/*
 * Gathers environment diagnostics for logging: company, language, domain name, deployment and
 * hosting details, tenant id, version, user license count and installed models. Most come from
 * static methods on two application types, called by name through ReflectionHelper; the .NET
 * Framework version and operating system info come from local helpers. Each value except company
 * and language is fetched once and kept in a static field. The first fetch uses double-checked
 * locking with a separate lock per value. A string that comes back null or empty is never treated
 * as cached, so the next call fetches it again.
 */
using Cyledex.AX.Framework.Utilities;
using Cyledex.AX.Logging.Model;
using System;

internal static class DocDiagnosticsManager
{
	/// <summary>
	/// Assembly-qualified "type, assembly" name, passed as a string to ReflectionHelper so no
	/// compile-time reference to that type is needed.
	/// </summary>
	private const string DiagnosticsManagerTypeName = "Dynamics.AX.Application.DocDiagnosticsManager, Dynamics.AX.CyledexAX";
	private const string GlobalHelperTypeName = "Dynamics.AX.Application.DocGlobalHelper, Dynamics.AX.CyledexAX";

	private static string s_fullyQualifiedDomainName;
	private static string s_deploymentType;
	private static string s_hostingEnvironment;
	private static string s_aadTenantId;
	private static string s_d365Version;
	private static string s_d365UserLicenseCount;
	private static string s_installedModels;
	private static DocInstalledD365ModelCollection s_installedD365Models;
	private static string s_netFxVersion;
	private static OperatingSystemInfo s_operatingSystem;

	/// <summary>
	/// Each cached value has its own lock, so a slow first fetch of one value does not block first
	/// fetches of the others.
	/// </summary>
	private static readonly object s_fqdnSyncRoot = new object();
	private static readonly object s_deploymentSyncRoot = new object();
	private static readonly object s_hostingEnvSyncRoot = new object();
	private static readonly object s_aadTenantIdSyncRoot = new object();
	private static readonly object s_d365VersionSyncRoot = new object();
	private static readonly object s_d365UserLicSyncRoot = new object();
	private static readonly object s_installedModelsSyncRoot = new object();
	private static readonly object s_installedD365ModelsSyncRoot = new object();
	private static readonly object s_netFxVersionSyncRoot = new object();
	private static readonly object s_operatingSystemSyncRoot = new object();

	/// <summary>
	/// Not cached, unlike most getters below: every call makes a new reflective call.
	/// </summary>
	internal static string GetCompany()
	{
		return (string)ReflectionHelper.InvokeStaticMethod(DiagnosticsManagerTypeName, "company");
	}

	internal static string GetLanguage()
	{
		return (string)ReflectionHelper.InvokeStaticMethod(DiagnosticsManagerTypeName, "language");
	}

	internal static string GetFullyQualifiedDomainName()
	{
		// Fast path without a lock. The second check inside the lock covers a thread that filled
		// the field while this one waited, so the reflective call runs once per successful fetch.
		if (string.IsNullOrEmpty(s_fullyQualifiedDomainName))
		{
			lock (s_fqdnSyncRoot)
			{
				if (!string.IsNullOrEmpty(s_fullyQualifiedDomainName))
					return s_fullyQualifiedDomainName;

				s_fullyQualifiedDomainName = (string)ReflectionHelper.InvokeStaticMethod(DiagnosticsManagerTypeName, "fullyQualifiedDomainName");
			}
		}
		return s_fullyQualifiedDomainName;
	}

	internal static string GetDeploymentType()
	{
		if (string.IsNullOrEmpty(s_deploymentType))
		{
			lock (s_deploymentSyncRoot)
			{
				if (!string.IsNullOrEmpty(s_deploymentType))
					return s_deploymentType;

				s_deploymentType = (string)ReflectionHelper.InvokeStaticMethod(DiagnosticsManagerTypeName, "deploymentType");
			}
		}
		return s_deploymentType;
	}

	internal static string GetHostingEnvironment()
	{
		if (string.IsNullOrEmpty(s_hostingEnvironment))
		{
			lock (s_hostingEnvSyncRoot)
			{
				if (!string.IsNullOrEmpty(s_hostingEnvironment))
					return s_hostingEnvironment;

				s_hostingEnvironment = (string)ReflectionHelper.InvokeStaticMethod(DiagnosticsManagerTypeName, "hostingEnvironment");
			}
		}
		return s_hostingEnvironment;
	}

	internal static string GetAADTenantId()
	{
		if (string.IsNullOrEmpty(s_aadTenantId))
		{
			lock (s_aadTenantIdSyncRoot)
			{
				if (!string.IsNullOrEmpty(s_aadTenantId))
					return s_aadTenantId;

				// The only getter that calls the global helper type instead of the diagnostics
				// manager type.
				s_aadTenantId = (string)ReflectionHelper.InvokeStaticMethod(GlobalHelperTypeName, "getAADTenantId");
			}
		}
		return s_aadTenantId;
	}

	internal static string GetD365Version()
	{
		if (string.IsNullOrEmpty(s_d365Version))
		{
			lock (s_d365VersionSyncRoot)
			{
				if (!string.IsNullOrEmpty(s_d365Version))
					return s_d365Version;

				s_d365Version = (string)ReflectionHelper.InvokeStaticMethod(DiagnosticsManagerTypeName, "d365Version");
			}
		}
		return s_d365Version;
	}

	/// <summary>
	/// Takes the text before the first space and parses it. For example, "10.0.38 x" gives
	/// "10.0.38", which becomes major 10, minor 0, build 38. A null version makes ver null, and a
	/// malformed one fails to parse; either way the exception is swallowed and false is returned
	/// with d365Version null.
	/// </summary>
	internal static bool TryGetD365Version(out Version d365Version)
	{
		d365Version = null;
		try
		{
			string ver = GetD365Version()?.Split(' ')[0];
			d365Version = new Version(ver);
			return true;
		}
		catch
		{ }
		return false;
	}

	internal static string GetD365UserLicenseCount()
	{
		if (string.IsNullOrEmpty(s_d365UserLicenseCount))
		{
			lock (s_d365UserLicSyncRoot)
			{
				if (!string.IsNullOrEmpty(s_d365UserLicenseCount))
					return s_d365UserLicenseCount;

				// Passes true as the only argument; the Type array picks the overload that takes a
				// single bool.
				s_d365UserLicenseCount = (string)ReflectionHelper.InvokeStaticMethod(DiagnosticsManagerTypeName, "d365UserLicenseCount", new object[] { true }, new Type[] { typeof(bool) });
			}
		}
		return s_d365UserLicenseCount;
	}

	internal static string GetInstalledModels()
	{
		if (string.IsNullOrEmpty(s_installedModels))
		{
			lock (s_installedModelsSyncRoot)
			{
				if (!string.IsNullOrEmpty(s_installedModels))
					return s_installedModels;

				s_installedModels = (string)ReflectionHelper.InvokeStaticMethod(DiagnosticsManagerTypeName, "installedModels");
			}
		}
		return s_installedModels;
	}

	internal static DocInstalledD365ModelCollection GetInstalledD365Models()
	{
		// Any exception from the reflective call or the cast is swallowed. The lock is still
		// released, and the cached field is returned, which is null if no fetch has succeeded.
		try
		{
			if (s_installedD365Models == null)
			{
				lock (s_installedD365ModelsSyncRoot)
				{
					if (s_installedD365Models != null)
						return s_installedD365Models;

					s_installedD365Models = (DocInstalledD365ModelCollection)ReflectionHelper.InvokeStaticMethod(DiagnosticsManagerTypeName, "getInstalledD365Models");
				}
			}
		}
		catch { }
		return s_installedD365Models;
	}

	internal static string GetNetFrameworkVersion()
	{
		if (string.IsNullOrEmpty(s_netFxVersion))
		{
			lock (s_netFxVersionSyncRoot)
			{
				if (!string.IsNullOrEmpty(s_netFxVersion))
					return s_netFxVersion;

				// Filled by a local helper rather than by reflection, under the same caching rule.
				s_netFxVersion = NetFrameworkHelper.GetNetFrameworkVersion();
			}
		}
		return s_netFxVersion;
	}

	internal static OperatingSystemInfo GetOperatingSystemInfo()
	{
		// Object values use a null check instead of IsNullOrEmpty, so once constructed the
		// instance is reused for the life of the process.
		if (s_operatingSystem == null)
		{
			lock (s_operatingSystemSyncRoot)
			{
				if (s_operatingSystem != null)
					return s_operatingSystem;

				s_operatingSystem = new OperatingSystemInfo();
			}
		}
		return s_operatingSystem;
	}
}
