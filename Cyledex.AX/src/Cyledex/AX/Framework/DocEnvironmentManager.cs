/*
 * Reports two process-wide facts, each computed lazily: whether the framework runs in Development
 * or Production mode, and whether the host is an on-premise Finance or SCM deployment. Each fact
 * is computed once, on first read, under its own lock, and is then cached in a static nullable
 * field, so later changes to the environment variable, the registry or the host are not seen.
 * Reading the mode falls back to Production on any error, while the on-premise check falls back to
 * false and logs the exception. The platform's environment types are reached only by reflection,
 * by name.
 */
using System;
using System.Linq;
using Cyledex.AX.Logging;
using Microsoft.Win32;

namespace Cyledex.AX.Framework
{
    /// <summary>
    /// Provides information about the environment in which Cyledex AX Framework runs.
    /// </summary>
    public static class DocEnvironmentManager
    {
        private static readonly object developmentModeLock = new object();
        private static readonly object onPremLock = new object();

        /// <summary>
        /// Null means the value has not been computed yet; once a field is set, it is never reset.
        /// </summary>
        private static bool? isOnPremise = null;
        private static EnvironmentMode? mode = null;

        /// <summary>
        /// Gets a value indicating whether Cyledex AX Framework is running in Production mode.
        /// If <c>true</c>, all data leaving the machine of origin is encrypted - which impacts performance slightly.
        /// Default value is <c>true</c>.
        /// </summary>
        public static bool IsProduction
        {
            get { return GetEnvironmentMode() == EnvironmentMode.Production; }
        }

        /// <summary>
        /// Gets a value indicating whether Cyledex AX Framework is running in Development mode.
        /// If <c>true</c>, all data leaving the machine of origin is not encrypted.
        /// Default value is <c>false</c>.
        /// </summary>
        public static bool IsDevelopment
        {
            get { return GetEnvironmentMode() == EnvironmentMode.Development; }
        }

        /// <summary>
        /// Gets a value indicating whether this is a Finance or SCM On-Premise AX environment.
        /// </summary>
        public static bool IsOnPremise
        {
            get { return GetIsOnPremise(); }
        }

        private static EnvironmentMode GetEnvironmentMode()
        {
            // Double-checked: the outer test skips the lock on the common path, and the inner test
            // stops a thread that waited on the lock from computing again.
            if (mode == null)
            {
                lock (developmentModeLock)
                {
                    if (mode == null)
                    {
                        // Set before the try, so that an exception anywhere below leaves
                        // Production as the cached result.
                        mode = EnvironmentMode.Production;
                        try
                        {
                            // The environment variable is checked first; if it reads "true" in any
                            // casing, the registry is never opened.
                            string environmentValue = Environment.GetEnvironmentVariable("CyledexAXFramework_DevelopmentMode");
                            if (!string.IsNullOrEmpty(environmentValue) && environmentValue.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                            {
                                mode = EnvironmentMode.Development;
                            }

                            if (mode == EnvironmentMode.Production)
                            {
                                // Asks for the 64-bit registry view explicitly, so a 32-bit
                                // process reads the same key as a 64-bit one rather than the
                                // redirected location.
                                using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                                {
                                    using (var docKey = hklm.OpenSubKey(@"SOFTWARE\Cyledex AX Framework"))
                                    {
                                        if (docKey != null)
                                        {
                                            // A value stored as a non-string type makes this cast
                                            // throw, and the catch below then keeps Production.
                                            var registryValue = (string)docKey.GetValue("DevelopmentMode");
                                            if (!string.IsNullOrEmpty(registryValue) && registryValue.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                mode = EnvironmentMode.Development;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // keep running in production mode if an error occurs
                        }
                    }
                }
            }

            return mode.Value;
        }

        private static bool GetIsOnPremise()
        {
            if (isOnPremise == null)
            {
                lock (onPremLock)
                {
                    if (isOnPremise == null)
                    {
                        try
                        {
                            // Whatever is stored here, including false after a failure, is cached,
                            // so a failed check is never retried and is logged only once.
                            isOnPremise = GetIsOnPremiseInternal();
                        }
                        catch (Exception ex)
                        {
                            isOnPremise = false;
                            DocAxLogManager.GetInstance().LogException(ex);
                        }
                    }
                }
            }

            return isOnPremise.Value;
        }

        /// <summary>
        /// Walks EnvironmentFactory.GetApplicationEnvironment().Common.DeploymentType by reflection
        /// and compares the result with the DeploymentType enum member named OnPrem. A missing type
        /// or property returns false, and a missing OnPrem member throws; any exception leaves
        /// wrapped in one with a fixed message.
        /// </summary>
        internal static bool GetIsOnPremiseInternal()
        {
            try
            {
                var helper = new InternalHelper();
                var factoryType = Type.GetType("Microsoft.Dynamics.ApplicationPlatform.Environment.EnvironmentFactory, Microsoft.Dynamics.ApplicationPlatform.Environment");
                if (factoryType == null)
                    return false;

                var environment = factoryType.GetMethod("GetApplicationEnvironment", new Type[] { }).Invoke(null, null);
                if (environment == null)
                    return false;

                var common = environment.GetType().GetProperty("Common");
                if (common == null)
                    return false;

                var commonContainer = common.GetValue(environment);
                var deploymentType = commonContainer.GetType().GetProperty("DeploymentType");
                if (deploymentType == null)
                    return false;

                var dt = deploymentType.GetValue(commonContainer);

                helper.DeploymentType = Type.GetType("Microsoft.Dynamics.ApplicationPlatform.Environment.Settings.DeploymentType, Microsoft.Dynamics.ApplicationPlatform.Environment");
                if (helper.DeploymentType == null)
                    return false;

                // Matches the member by name rather than by numeric value, so the test holds
                // whatever number the platform assigns to OnPrem.
                var onPrem = Enum.GetValues(helper.DeploymentType).Cast<object>().FirstOrDefault(helper.IsOnPrem);
                if (onPrem == null)
                    throw new Exception("Enum 'DeploymentType' doesn't define element 'OnPrem'");

                // Both values are boxed members of the same enum type, so Equals compares their
                // underlying values.
                return dt.Equals(onPrem);
            }
            catch (Exception e)
            {
                throw new Exception("Error reading if this is the On-Premise environment. See inner exception for details.", e);
            }
        }

        /// <summary>
        /// Carries the reflected enum type into IsOnPrem, so that method can serve directly as the
        /// FirstOrDefault predicate.
        /// </summary>
        private class InternalHelper
        {
            public Type DeploymentType;
            public bool IsOnPrem(object dt)
            {
                return Enum.GetName(DeploymentType, dt).Equals("OnPrem");
            }
        }
    }
}
