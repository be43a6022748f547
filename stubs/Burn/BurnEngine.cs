// Stand-in for the WiX Burn engine: the host that loads a bootstrapper application, keeps the bundle's
// variables and runs detect, plan and apply, calling the application back as Burn does (here at once, on
// the caller's thread). One bundle with one package; what is "installed" is only remembered here.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Burn
{
    public class BurnEngine : IBootstrapperEngine
    {
        private readonly IBootstrapperApplication _application;
        private readonly Version _bundleVersion;
        private LaunchAction _plannedAction;

        /// <summary>
        /// Hands the application its Engine, as Burn's BootstrapperApplicationFactory does.
        /// </summary>
        public BurnEngine(BootstrapperApplication application, Version bundleVersion)
        {
            _application = application;
            _bundleVersion = bundleVersion;
            var engine = Activator.CreateInstance(typeof(Engine), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { this }, null);
            typeof(BootstrapperApplication).GetProperty("Engine").SetValue(application, engine);
        }

        public Dictionary<string, string> Variables { get; } = new Dictionary<string, string>();
        public List<string> LogLines { get; } = new List<string>();
        /// <summary>The version of this bundle already on the machine, or null.</summary>
        public Version InstalledVersion { get; set; }
        public int? ExitCode { get; private set; }

        public int FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut)
        {
            string formatted = Regex.Replace(wzIn, @"\[(\w+)\]", m => Variables.TryGetValue(m.Groups[1].Value, out var value) ? value : "");
            wzOut.Clear().Append(formatted);
            pcchOut = formatted.Length;
            return 0;
        }

        public void SetVariableString(string wzVariable, IntPtr wzValue)
        {
            Variables[wzVariable] = Marshal.PtrToStringUni(wzValue);
        }

        public void Log(LogLevel level, string wzMessage)
        {
            LogLines.Add(level + ": " + wzMessage);
        }

        public void Detect(IntPtr hwndParent)
        {
            _application.OnDetectBegin(InstalledVersion != null, 1);
            if (InstalledVersion != null)
            {
                RelatedOperation operation = InstalledVersion < _bundleVersion ? RelatedOperation.MajorUpgrade
                    : InstalledVersion > _bundleVersion ? RelatedOperation.Downgrade : RelatedOperation.None;
                _application.OnDetectRelatedBundle("{bundle}", RelationType.Upgrade, "", true, Engine.VersionToLong(InstalledVersion), operation);
            }
            _application.OnDetectComplete(0);
        }

        public void Plan(LaunchAction action)
        {
            _application.OnPlanBegin(1);
            _plannedAction = action;
            _application.OnPlanComplete(0);
        }

        public void Apply(IntPtr hwndParent)
        {
            _application.OnApplyBegin();
            _application.OnExecutePackageBegin("package", true);
            InstalledVersion = _plannedAction == LaunchAction.Uninstall ? null : _bundleVersion;
            _application.OnProgress(100, 100);
            _application.OnApplyComplete(0, ApplyRestart.None);
        }

        public void Quit(int dwExitCode)
        {
            ExitCode = dwExitCode;
        }

        public void GetPackageCount(out int pcPackages) { throw new NotImplementedException(); }
        public int GetVariableNumeric(string wzVariable, out long pllValue) { throw new NotImplementedException(); }
        public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue) { throw new NotImplementedException(); }
        public int GetVariableVersion(string wzVariable, out long pqwValue) { throw new NotImplementedException(); }
        public int EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut) { throw new NotImplementedException(); }
        public void EvaluateCondition(string wzCondition, out bool pf) { throw new NotImplementedException(); }
        public void SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult) { throw new NotImplementedException(); }
        public void SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult) { throw new NotImplementedException(); }
        public void SetUpdate(string wzLocalSource, string wzDownloadSource, long qwSize, UpdateHashType hashType, byte[] rgbHash, int cbHash) { throw new NotImplementedException(); }
        public void SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath) { throw new NotImplementedException(); }
        public void SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword) { throw new NotImplementedException(); }
        public void SetVariableNumeric(string wzVariable, long llValue) { throw new NotImplementedException(); }
        public void SetVariableVersion(string wzVariable, long qwValue) { throw new NotImplementedException(); }
        public void CloseSplashScreen() { throw new NotImplementedException(); }
        public int Elevate(IntPtr hwndParent) { throw new NotImplementedException(); }
        public void LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout) { throw new NotImplementedException(); }
    }
}
