/*
 * Gathers a snapshot of Windows details once, in the constructor. It reads ten string values from
 * the Windows NT CurrentVersion registry key, then the OS version string, service pack and
 * processor count from Environment. Each read is isolated, so a failing read is recorded and the
 * rest still run. Collected failures surface through HasErrors and LastException instead of being
 * thrown. Properties have only private setters, so the object is fixed after construction, which
 * lets SerializeToJson compute its JSON once and reuse it.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Cyledex.AX.ResourceFiles.Localization;
using Microsoft.Win32;

namespace Cyledex.AX.Framework.Utilities
{
    public class OperatingSystemInfo
    {
        private bool _hasErrors;
        private Exception _lastException;

        private int _processorCount;
        private string _productID;
        private string _productName;
        private string _installationType;
        private string _compositionEditionID;
        private string _editionID;
        private string _buildLab;
        private string _buildLabEx;
        private string _currentBuild;
        private string _registeredOrganization;
        private string _registeredOwner;
        private string _versionString;
        private string _servicePack;

        /// <summary>
        /// Empty means not yet serialized; SerializeToJson fills it on the first call and then
        /// returns it unchanged.
        /// </summary>
        private string _jsonCache = string.Empty;

        /// <summary>
        /// All fields get defaults before any read. A value whose read fails or whose registry
        /// entry is absent therefore stays an empty string, or zero for ProcessorCount, rather than
        /// null.
        /// </summary>
        public OperatingSystemInfo()
        {
            HasErrors = false;
            LastException = null;

            ProcessorCount = 0;
            ProductID = string.Empty;
            ProductName = string.Empty; ;
            InstallationType = string.Empty;
            CompositionEditionID = string.Empty;
            EditionID = string.Empty;
            BuildLab = string.Empty;
            BuildLabEx = string.Empty;
            CurrentBuild = string.Empty;
            RegisteredOrganization = string.Empty;
            RegisteredOwner = string.Empty;
            VersionString = string.Empty;
            ServicePack = string.Empty;

            try
            {
                // The view follows the OS bitness, so on 64-bit Windows the 64-bit view is read
                // even when this process runs as 32-bit and would otherwise be redirected.
                var rkView = RegistryView.Registry32;
                if (Environment.Is64BitOperatingSystem)
                {
                    rkView = RegistryView.Registry64;
                }

                // Failures from the individual reads below accumulate here instead of aborting the
                // constructor.
                var errors = new List<Exception>();

                // OpenSubKey yields null when the key is missing, and the using block tolerates
                // null. Every read below tests for null, so a missing key leaves all ten values
                // empty without recording an error.
                using (var rkWinNt = RegistryKey
                            .OpenBaseKey(RegistryHive.LocalMachine, rkView)
                                .OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion"))
                {
                    // Each value has its own try block. If a value exists but is not a string, the
                    // cast throws InvalidCastException; that exception is stored and the next
                    // value is still read. The same pattern repeats for the nine values that
                    // follow.
                    try
                    {
                        if (rkWinNt != null && rkWinNt.GetValue("ProductId") != null)
                        {
                            ProductID = (string)rkWinNt.GetValue("ProductId");
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex);
                    }

                    try
                    {
                        if (rkWinNt != null && rkWinNt.GetValue("ProductName") != null)
                        {
                            ProductName = (string)rkWinNt.GetValue("ProductName");
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex);
                    }

                    try
                    {
                        if (rkWinNt != null && rkWinNt.GetValue("InstallationType") != null)
                        {
                            InstallationType = (string)rkWinNt.GetValue("InstallationType");
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex);
                    }

                    try
                    {
                        if (rkWinNt != null && rkWinNt.GetValue("CompositionEditionID") != null)
                        {
                            CompositionEditionID = (string)rkWinNt.GetValue("CompositionEditionID");
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex);
                    }

                    try
                    {
                        if (rkWinNt != null && rkWinNt.GetValue("EditionID") != null)
                        {
                            EditionID = (string)rkWinNt.GetValue("EditionID");
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex);
                    }

                    try
                    {
                        if (rkWinNt != null && rkWinNt.GetValue("BuildLab") != null)
                        {
                            BuildLab = (string)rkWinNt.GetValue("BuildLab");
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex);
                    }

                    try
                    {
                        if (rkWinNt != null && rkWinNt.GetValue("BuildLabEx") != null)
                        {
                            BuildLabEx = (string)rkWinNt.GetValue("BuildLabEx");
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex);
                    }

                    try
                    {
                        if (rkWinNt != null && rkWinNt.GetValue("CurrentBuild") != null)
                        {
                            CurrentBuild = (string)rkWinNt.GetValue("CurrentBuild");
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex);
                    }

                    try
                    {
                        if (rkWinNt != null && rkWinNt.GetValue("RegisteredOrganization") != null)
                        {
                            RegisteredOrganization = (string)rkWinNt.GetValue("RegisteredOrganization");
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex);
                    }

                    try
                    {
                        if (rkWinNt != null && rkWinNt.GetValue("RegisteredOwner") != null)
                        {
                            RegisteredOwner = (string)rkWinNt.GetValue("RegisteredOwner");
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex);
                    }
                }

                // These three come from Environment, not the registry, and are read even if the
                // registry key was missing.
                try
                {
                    VersionString = Environment.OSVersion.VersionString;
                }
                catch (Exception ex)
                {
                    errors.Add(ex);
                }

                try
                {
                    ServicePack = Environment.OSVersion.ServicePack;
                }
                catch (Exception ex)
                {
                    errors.Add(ex);
                }

                try
                {
                    ProcessorCount = Environment.ProcessorCount;
                }
                catch (Exception ex)
                {
                    errors.Add(ex);
                }

                // One AggregateException carries every collected failure, and throwing it sends it
                // to the catch below so all error handling ends in one place. For example, two
                // non-string registry values give an AggregateException with two inner exceptions.
                if (errors.Count > 0)
                {
                    throw new AggregateException(Messages.ReadingOSInformationFailed, errors);
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised inside the try do not escape the constructor, so callers must
                // check HasErrors to learn whether any value is missing.
                HasErrors = true;
                LastException = ex;
                // An aggregate of per-value failures is kept as is. Any other exception, such as
                // one from opening the base key, is wrapped in an Exception that carries the same
                // localized message as the aggregate.
                if (!(ex is AggregateException))
                {
                    LastException = new Exception(Messages.ReadingOSInformationFailed, ex);
                }
            }
        }

        /// <summary>
        /// HasErrors and LastException are diagnostics for callers and are left out of the JSON.
        /// The property-level JsonIgnore overrides the Never default set in SerializeToJson.
        /// </summary>
        [JsonIgnore]
        public bool HasErrors { get => _hasErrors; private set => _hasErrors = value; }

        [JsonIgnore]
        public Exception LastException { get => _lastException; private set => _lastException = value; }

        /// <summary>
        /// The remaining properties are set only by the constructor, through their private setters,
        /// and are all written to JSON.
        /// </summary>
        public int ProcessorCount { get => _processorCount; private set => _processorCount = value; }

        public string ProductID { get => _productID; private set => _productID = value; }

        public string ProductName { get => _productName; private set => _productName = value; }

        public string InstallationType { get => _installationType; private set => _installationType = value; }

        public string CompositionEditionID { get => _compositionEditionID; private set => _compositionEditionID = value; }

        public string EditionID { get => _editionID; private set => _editionID = value; }

        public string BuildLab { get => _buildLab; private set => _buildLab = value; }

        public string BuildLabEx { get => _buildLabEx; private set => _buildLabEx = value; }

        public string CurrentBuild { get => _currentBuild; private set => _currentBuild = value; }

        public string RegisteredOrganization { get => _registeredOrganization; private set => _registeredOrganization = value; }

        public string RegisteredOwner { get => _registeredOwner; private set => _registeredOwner = value; }

        public string VersionString { get => _versionString; private set => _versionString = value; }

        public string ServicePack { get => _servicePack; private set => _servicePack = value; }

        /// <summary>
        /// Serializes once and caches the text. Because no property can change after construction,
        /// the cached JSON stays accurate for the object's lifetime.
        /// </summary>
        public string SerializeToJson()
        {
            if (_jsonCache == string.Empty)
            {
                // Passing the type explicitly serializes OperatingSystemInfo's own properties.
                // JsonIgnoreCondition.Never writes each property even if it holds null or a
                // default value such as zero.
                _jsonCache = JsonSerializer.Serialize(this, typeof(OperatingSystemInfo), new JsonSerializerOptions()
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.Never
                });
            }
            return _jsonCache;
        }
    }
}
