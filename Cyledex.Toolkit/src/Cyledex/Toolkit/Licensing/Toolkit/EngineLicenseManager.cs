using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Cyledex.Toolkit.Licensing.Toolkit
{
    /// <summary>
    /// Validates the license for a single Cyledex Toolkit Library based product.
    /// </summary>
    [LicenseProvider(typeof(CyledexToolkitLicenseProvider))]
    internal static class EngineLicenseManager
    {
        private static bool _isLicenseChecked = false;
        private static bool _isEvaluationCopy = false;

        /// <summary>
        /// Retrieves a value indicating whether the license for the current process is valid as evaluation only.
        /// </summary>
        public static bool IsEvaluationCopy { get { return _isEvaluationCopy; } }

        /// <summary>
        /// Resets the state of the EngineLicenseManager to the one similar to the state after initial construction.
        /// </summary>
        public static void Reset()
        {
            _isLicenseChecked = false;
            _isEvaluationCopy = false;
        }

        /// <summary>
        /// Resets the evaluation flag of the Cyledex Tookit library based product.
        /// </summary>
        public static void CheckLicense()
        {
            _isEvaluationCopy = false;
        }

        private static void CheckLicense_Private()
        {
            if (_isLicenseChecked) return;

            if (Debugger.IsAttached)
            {
                bool isLicensed = true;
                try
                {
                    isLicensed = LicenseManager.IsLicensed(typeof(EngineLicenseManager));
                }
                catch (Exception ex)
                {
                    throw new Exception(ErrorMessages.EngineLicenseManager_ExceptiontOnLicenseInitialization, ex);
                }

                if (isLicensed)
                {
                    _isEvaluationCopy = ((CyledexToolkitLicense)LicenseManager.Validate(typeof(EngineLicenseManager), null)).IsTemporary;
                }
                else
                    throw new Exception(ErrorMessages.EngineLicenseManager_InvalidLicenseOnInitialization);

                _isLicenseChecked = true;
            }
            else
                _isEvaluationCopy = false;
        }
    }
}
