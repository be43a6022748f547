/// <summary>
/// Caches environment values fetched by reflection from X++ application classes. Each cached value
/// uses double-checked locking with its own lock object, so one slow lookup never blocks the
/// others.
/// </summary>
internal static class DiagnosticsInfoProvider
{
  /// <summary>
  /// A null or empty cached string counts as "not fetched", so an empty result is fetched again on
  /// every call rather than cached.
  /// </summary>
  private static string _hostName = null;
  private static string _deploymentType= null;
  private static string _hostingEnvironment= null;
  private static string _lcsDeploymentType= null;
  private static string _vsToolsCount= null;
  private static string _aadTenantId= null;
  private static string _d365Version= null;
  private static string _installedModels = null;
  private static Cyledex.AX.Logging.Model.DocInstalledD365ModelCollection _installedD365Models = null;
  private static string _netFrameworkVersion = null;
  private static Cyledex.AX.Framework.Utilities.OperatingSystemInfo _operatingSystemInfo = null;
  private static readonly object _hostNameLock = new object();
  private static readonly object _deploymentTypeLock = new object();
  private static readonly object _hostingEnvironmentLock = new object();
  private static readonly object _lcsDeploymentTypeLock = new object();
  private static readonly object _vsToolsCountLock = new object();
  private static readonly object _aadTenantIdLock = new object();
  private static readonly object _d365VersionLock = new object();
  private static readonly object _fullUserLicenseCountLock = new object();
  private static readonly object _usgUserLicenseCountLock = new object();
  private static readonly object _installedModelsLock = new object();
  private static readonly object _installedD365ModelsLock = new object();
  private static readonly object _netFrameworkVersionLock = new object();
  private static readonly object _operatingSystemInfoLock = new object();

  /// <summary>
  /// Provides the current company name.
  /// </summary>
  internal static string GetCompany()
  {
    // Not cached: the company can differ between calls, so it is read fresh each time.
    return (string)Cyledex.AX.Framework.Utilities.ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocDiagnosticsManager, Dynamics.AX.CyledexAX", "company");
  }

  internal static string GetLanguage()
  {
    // Not cached, like the company, so each call reflects the current language.
    return (string)Cyledex.AX.Framework.Utilities.ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocDiagnosticsManager, Dynamics.AX.CyledexAX", "language");
  }
  
  /// <summary>
  /// Provides the host name of the environment where Cyledex formatting services are running.
  /// </summary>
  internal static string GetHostName()
  {
    if (string.IsNullOrEmpty(_hostName))
    {
      lock (_hostNameLock)
      {
        // Checked again inside the lock because another thread may have filled the value while
        // this one waited; without this the reflection call could run twice.
        if (string.IsNullOrEmpty(_hostName))
        {
          _hostName = (string)Cyledex.AX.Framework.Utilities.ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocDiagnosticsManager, Dynamics.AX.CyledexAX", "fullyQualifiedDomainName");
        }
      }
    }

    return _hostName;
  }

  /// <summary>
  /// Provides the type of deployment where Cyledex formatting services are running.
  /// </summary>
  internal static string GetDeploymentType()
  {
    if (string.IsNullOrEmpty(_deploymentType))
    {
      lock (_deploymentTypeLock)
      {
        if (string.IsNullOrEmpty(_deploymentType))
        {
          _deploymentType = (string)Cyledex.AX.Framework.Utilities.ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocDiagnosticsManager, Dynamics.AX.CyledexAX", "deploymentType");
        }
      }
    }

    return _deploymentType;
  }

  /// <summary>
  /// Provides the hosting environment where Cyledex formatting services are running.
  /// </summary>
  internal static string GetHostingEnvironment()
  {
    if (string.IsNullOrEmpty(_hostingEnvironment))
    {
      lock (_hostingEnvironmentLock)
      {
        if (string.IsNullOrEmpty(_hostingEnvironment))
        {
          _hostingEnvironment = (string)Cyledex.AX.Framework.Utilities.ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocDiagnosticsManager, Dynamics.AX.CyledexAX", "hostingEnvironment");
        }
      }
    }

    return _hostingEnvironment;
  }

  /// <summary>
  /// Provides the LCS deployment type.
  /// </summary>
  internal static string GetLcsDeploymentType()
  {
    if (string.IsNullOrEmpty(_lcsDeploymentType))
    {
      lock (_lcsDeploymentTypeLock)
      {
        if (string.IsNullOrEmpty(_lcsDeploymentType))
        {
          _lcsDeploymentType = (string)Cyledex.AX.Framework.Utilities.ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocDiagnosticsManager, Dynamics.AX.CyledexAX", "lcsDeploymentType");
        }
      }
    }

    return _lcsDeploymentType;
  }

  /// <summary>
  /// Provides a number of installed Visual Studio Tools for D365.
  /// </summary>
  internal static string GetVsToolsCount()
  {
    if (string.IsNullOrEmpty(_vsToolsCount))
    {
      lock (_vsToolsCountLock)
      {
        if (string.IsNullOrEmpty(_vsToolsCount))
        {
          _vsToolsCount = (string)Cyledex.AX.Framework.Utilities.ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocDiagnosticsManager, Dynamics.AX.CyledexAX", "vsToolsCount");
        }
      }
    }

    return _vsToolsCount;
  }

  /// <summary>
  /// Provides the Tenant Id of the Azure AD instance.
  /// </summary>
  internal static string GetAadTenantId()
  {
    if (string.IsNullOrEmpty(_aadTenantId))
    {
      lock (_aadTenantIdLock)
      {
        if (string.IsNullOrEmpty(_aadTenantId))
        {
          // This value comes from DocGlobalHelper, not DocDiagnosticsManager, so both types must
          // resolve in the Dynamics.AX.CyledexAX assembly.
          _aadTenantId = (string)Cyledex.AX.Framework.Utilities.ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocGlobalHelper, Dynamics.AX.CyledexAX", "getAADTenantId");
        }
      }
    }

    return _aadTenantId;
  }

  /// <summary>
  /// Provides the version of the Dynamics 365 AX Platform.
  /// </summary>
  internal static string GetD365Version()
  {
    if (string.IsNullOrEmpty(_d365Version))
    {
      lock (_d365VersionLock)
      {
        if (string.IsNullOrEmpty(_d365Version))
        {
          _d365Version = (string)Cyledex.AX.Framework.Utilities.ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocDiagnosticsManager, Dynamics.AX.CyledexAX", "d365Version");
        }
      }
    }

    return _d365Version;
  }

  /// <summary>
  /// Tries to retrieve the version of the Dynamics 365 AX Platform and indicates if the retrieval succeeded.
  /// </summary>  
  /// <param name="d365Version">Contains the version of the Dynamics 365 AX Platform.</param>
  /// <returns>true if the version retrieval succeeded and false otherwise.</returns>
  internal static bool TryGetD365Version(out System.Version d365Version)
  {
    d365Version = null;
    try
    {
      // Only the first space-separated token is parsed, so "10.0.1234.5 (build)" becomes
      // 10.0.1234.5. A null version, or text that System.Version rejects, throws and is caught
      // below.
      string version = GetD365Version()?.Split(' ')[0];
      d365Version = new System.Version(version);
      return true;
    }
    catch { }

    return false;
  }

  /// <summary>
  /// Provides the amount of Full users.
  /// </summary>
  internal static string GetFullUserLicenseCount()
  {
    // Licence counts are never cached and are read on every call. The lock only serializes
    // concurrent calls to the reflected method.
    string localvarret;

    lock (_fullUserLicenseCountLock)
    {
      // The true argument and the explicit bool parameter type pick the matching one-bool overload
      // of d365UserLicenseCount.
      localvarret =  (string)Cyledex.AX.Framework.Utilities.ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocDiagnosticsManager, Dynamics.AX.CyledexAX", "d365UserLicenseCount", new object[]{true}, new System.Type[]{typeof(bool)});
    }

    return localvarret;
  }

  /// <summary>
  /// Provides the amount of Users using USG.
  /// </summary>
  internal static string GetUsgUserLicenseCount()
  {
    string localvarret;

    lock (_usgUserLicenseCountLock)
    {
      // Same call shape as the full-user count, aimed at the USG variant.
      localvarret =  (string)Cyledex.AX.Framework.Utilities.ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocDiagnosticsManager, Dynamics.AX.CyledexAX", "d365UserLicenseCountUsg", new object[]{true}, new System.Type[]{typeof(bool)});
    }

    return localvarret;
  }

  /// <summary>
  /// Provides the installed MS D365 models.
  /// </summary>
  internal static string GetInstalledModels()
  {
    if (string.IsNullOrEmpty(_installedModels))
    {
      lock (_installedModelsLock)
      {
        if (string.IsNullOrEmpty(_installedModels))
        {
          _installedModels = (string)Cyledex.AX.Framework.Utilities.ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocDiagnosticsManager, Dynamics.AX.CyledexAX", "installedModels");
        }
      }
    }

    return _installedModels;
  }

  /// <summary>
  /// Provides the collection of installed MS D365 models.
  /// </summary>
  internal static Cyledex.AX.Logging.Model.DocInstalledD365ModelCollection GetInstalledD365Models()
  {
    // Unlike the string getters, failures here are swallowed. The method then returns null, and
    // the fetch is retried on the next call.
    try
    {
      if (_installedD365Models == null)
      {
        lock (_installedD365ModelsLock)
        {
          if (_installedD365Models == null)
          {
            // A null result leaves the cache empty, so the reflection call repeats on later calls.
            _installedD365Models = (Cyledex.AX.Logging.Model.DocInstalledD365ModelCollection)Cyledex.AX.Framework.Utilities.ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocDiagnosticsManager, Dynamics.AX.CyledexAX", "getInstalledD365Models");
          }
        }
      }
    }
    catch { }

    return _installedD365Models;
  }

  /// <summary>
  /// Provides the level of the .NET framework.
  /// </summary>
  internal static string GetNetFrameworkVersion()
  {
    if (string.IsNullOrEmpty(_netFrameworkVersion))
    {
      lock (_netFrameworkVersionLock)
      {
        if (string.IsNullOrEmpty(_netFrameworkVersion))
        {
          _netFrameworkVersion = Cyledex.AX.Framework.Utilities.NetFrameworkHelper.GetNetFrameworkVersion();
        }
      }
    }

    return _netFrameworkVersion;
  }

  /// <summary>
  /// Provides the Operation System info.
  /// </summary>
  internal static Cyledex.AX.Framework.Utilities.OperatingSystemInfo GetOperatingSystemInfo()
  {
    if (_operatingSystemInfo == null)
    {
      lock (_operatingSystemInfoLock)
      {
        if (_operatingSystemInfo == null)
        {
          // Built once and shared by all callers, since the operating system does not change while
          // the process runs.
          _operatingSystemInfo = new Cyledex.AX.Framework.Utilities.OperatingSystemInfo();
        }
      }
    }

    return _operatingSystemInfo;
  }
}
