using System;
using System.ComponentModel;
using System.Reflection;
using CompositionRootBootstrapper = Cyledex.AX.CompositionRoot.Bootstrapper;
using Cyledex.AX.Fonts;
using Cyledex.AX.Framework.Utilities;
using Cyledex.AX.Logging;
using Cyledex.AX.Reporting;

namespace Cyledex.AX
{
    /// <summary>
    /// Provides the main entry points for initializing and loading the Cyledex AX
    /// features and dependencies required by the application.
    /// Provides initialization of the Cyledex AX engine, along with helper
    /// methods for dynamically loading and binding platform dependencies.
    /// </summary>
    public static class CyledexAX
    {
        /// <summary>
        /// Thread-safe Lazy: InitializeCore runs once per process. Its result, false included, is
        /// cached, so a failed start is not retried.
        /// </summary>
        private static readonly Lazy<bool> Initialized = new Lazy<bool>(InitializeCore, true);

        // Once per process: the first caller claims the startup logic.
        private static readonly OnceGate AppStartupGate = new OnceGate();

        /// <summary>
        /// On app startup only the dependency assemblies are loaded. Services start later through
        /// Initialize.
        /// </summary>
        [AppStartupHandler]
        internal static void HandleAppStartup()
        {
            LoadNeededDependencies();
        }

        /// <summary>
        /// Initializes all required Cyledex AX services and internal components.
        /// </summary>
        /// <returns>
        /// True if the services and the reporting engine initialize; otherwise, false.
        /// </returns>
        public static bool Initialize()
        {
            return Initialized.Value;
        }

        /// <summary>
        /// True once something has already claimed the Cyledex startup logic in this process.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool IsAppStartupClaimed()
        {
            return AppStartupGate.IsPassed;
        }

        /// <summary>
        /// The once-per-process claim for the Cyledex startup logic. The first caller is told to
        /// run it, and the claim can be observed through <see cref="IsAppStartupClaimed"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool TryClaimAppStartup()
        {
            return AppStartupGate.TryPass();
        }

        private static bool InitializeCore()
        {
            try
            {
                // The container must exist before the reporting engine starts; a failure in either
                // step makes Initialize return false.
                CompositionRootBootstrapper.EnsureInitialized();
                ReportEngineHelper.Initialize();
            }
            catch (Exception ex)
            {
                Exception exception =
                    new Exception("Cyledex startup sync procedure failed (details: Initialize reporting engine).", ex);

                DocAxLogManager.GetInstance().LogException(exception);

                return false;
            }

            // Warm the custom-font set at session start so the first document does not pay for it.
            // Best effort: if it fails here, the first render picks it up.
            try
            {
                // Fonts are warmed only after the services are up. A failure here is logged and
                // still returns true.
                DocFontManager.Initialize();
            }
            catch (Exception ex)
            {
                // Best effort warm only; the render still loads the fonts later.
                DocAxLogManager.GetInstance().LogException(
                    new Exception(
                        "Preloading custom fonts at session start failed; they are loaded when the first document renders.",
                        ex));
            }

            return true;
        }

        /// <summary>
        /// Public entry for loading the assembly dependencies.
        /// </summary>
        public static bool LoadNeededDependencies()
        {
            // Each load is tried even after an earlier one fails, so every missing assembly is
            // logged. The result is true only if all of them load.
            bool loaded = true;

            // The base packages load first, before the libraries that reference them.
            loaded &= LoadAssemblyDependencies("System.Runtime.CompilerServices.Unsafe, System.Runtime.CompilerServices.Unsafe");

            loaded &= LoadAssemblyDependencies("System.Buffers.ArrayPool`1, System.Buffers");
            loaded &= LoadAssemblyDependencies("System.Numerics.Vector, System.Numerics.Vectors");
            loaded &= LoadAssemblyDependencies("System.Buffers.MemoryPool`1, System.Memory");
            loaded &= LoadAssemblyDependencies("System.Threading.Tasks.ValueTask, System.Threading.Tasks.Extensions");
            loaded &= LoadAssemblyDependencies("System.IAsyncDisposable, Microsoft.Bcl.AsyncInterfaces");
            loaded &= LoadAssemblyDependencies("System.Text.Encodings.Web.JavaScriptEncoder, System.Text.Encodings.Web");
            loaded &= LoadAssemblyDependencies("System.Text.Json.JsonElement, System.Text.Json");

            loaded &= LoadAssemblyDependencies("Microsoft.Identity.Client.AccountId, Microsoft.Identity.Client");
            loaded &= LoadAssemblyDependencies("Microsoft.SharePoint.Client.ClientContext, Microsoft.SharePoint.Client");
            loaded &= LoadAssemblyDependencies("Microsoft.SharePoint.Client.ClientRuntimeContext, Microsoft.SharePoint.Client.Runtime");

            return loaded;
        }

        /// <summary>
        /// Loads and binds the required .NET assembly by type name.
        /// Returns true on success (never throws).
        /// </summary>
        public static bool LoadAssemblyDependencies(string typeName, bool loadAllDependencies = true)
        {
            try
            {
                // Assembly-qualified names; with no throwOnError, a missing assembly or type gives
                // null, which becomes the logged failure below.
                Type type = Type.GetType(typeName);

                if (type == null)
                    throw new Exception($"{typeName} types can not be loaded.");

                // GetTypes forces every type in the assembly to resolve, so broken references show
                // up now rather than on first use.
                if (loadAllDependencies && !AssemblyHelper.LoadReferencingAssemblies(type.Assembly.GetTypes()))
                    throw new Exception($"{typeName} types can not be loaded.");
            }
            catch (Exception ex)
            {
                Exception x = new Exception($"Loading and binding dependencies failed (type: {typeName}).", ex);
                DocAxLogManager.GetInstance().LogException(x);
                return false;
            }

            return true;
        }
    }
}
