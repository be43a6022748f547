/*
 * Keeps a process-wide cached view of the product license. The license bytes and installation id
 * are read and written through static methods on an application type reached by reflection. The
 * bytes are parsed by the license service gateway and checked for signature and expiry, and the
 * result is kept in static fields. Every public accessor first asks IsRevalidationNeeded and, if
 * it says so, runs ValidateLicense, which records its outcome through SaveValidationResult.
 * Setting or removing a license writes the store under a lock and then revalidates at once.
 */
using System;
using System.IO;
using System.Linq;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Reporting;
using Cyledex.AX.Framework;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Framework.Utilities;
using Cyledex.AX.Services.Contracts.Licensing;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Licensing
{
    public class DocAxLicenseManager
    {
        private static string _installationId;
        private static LicenseDataDto _licenseDto;
        private static DocAxLicenseStatus _licenseStatus;
        private static string _licenseErrorMessage;
        private static DateTime LicenseStatusLastValidation;
        /// <summary>
        /// Starts true so the first accessor read validates; afterwards it holds the checkLicense
        /// flag of the last result, which is true only when reading the stored license bytes
        /// failed.
        /// </summary>
        private static bool _licenseStatusChecked = true;

        /// <summary>
        /// LicenseInfoSyncRoot guards the cached result fields, SetDeleteSyncRoot serializes writes
        /// to the license store, and LicenseInstallationIdSyncRoot guards one-time id creation.
        /// </summary>
        private static readonly object LicenseInfoSyncRoot = new object();
        private static readonly object SetDeleteSyncRoot = new object();
        private static readonly object LicenseInstallationIdSyncRoot = new object();

        /// <summary>
        /// Resolved from the Bootstrapper on every access, not cached here.
        /// </summary>
        private static Services.Documents.Licensing.LicenseServiceGateway LicenseGateway =>
            Bootstrapper.GetService<Services.Documents.Licensing.LicenseServiceGateway>();

        private static EngineTypeResolver EngineTypeResolver =>
            Bootstrapper.GetService<EngineTypeResolver>();


        public static string InstallationId
        {
            get
            {
                EnsureInstallationId();
                return _installationId;
            }
        }

        public static string ProductVersion => AssemblyHelper.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// Read from the assembly attribute on every access; throws if the attribute is absent.
        /// </summary>
        public static DateTime ProductReleaseDate => GetProductReleaseDate();

        public static DocAxLicenseInfo LicenseInfo
        {
            get
            {
                if (IsRevalidationNeeded())
                    ValidateLicense();

                // Only a license that passed every check keeps its DTO, so this is null whenever
                // the status is anything but LicenseValid.
                return _licenseDto != null ? new DocAxLicenseInfo(_licenseDto) : null;
            }
        }

        public static DocAxLicenseStatus LicenseStatus
        {
            get
            {
                if (IsRevalidationNeeded())
                    ValidateLicense();

                return _licenseStatus;
            }
        }

        public static string LicenseErrorMessage
        {
            get
            {
                if (IsRevalidationNeeded())
                    ValidateLicense();

                return _licenseErrorMessage;
            }
        }

        public static string CustomerId
        {
            get
            {
                if (IsRevalidationNeeded())
                    ValidateLicense();

                return _licenseDto?.HolderId;
            }
        }

        public static void CheckLicense()
        {
            if (IsRevalidationNeeded())
                ValidateLicense();

            DocAxLicenseStatus licenseStatus;
            string licenseErrorMessage;
            // Status and message are copied under the lock SaveValidationResult uses, so the
            // thrown message belongs to the status that was tested.
            lock (LicenseInfoSyncRoot)
            {
                licenseStatus = _licenseStatus;
                licenseErrorMessage = _licenseErrorMessage;
            }

            if (licenseStatus != DocAxLicenseStatus.LicenseValid)
            {
                // Any non-valid status, NoLicense included, throws a plain Exception carrying the
                // stored message.
                throw new Exception(licenseErrorMessage);
            }
        }

        public static void CheckLicenseFeature(DocFullEditionFeature feature)
        {
            feature.CheckLicense();
        }

        public static bool IsFeatureLicensed(DocFullEditionFeature feature)
        {
            return IsFeatureLicensed(feature, out _);
        }

        /// <summary>
        /// The feature's own CheckLicense decides; any exception counts as not licensed and its
        /// message is handed back, while success leaves errorMessage null.
        /// </summary>
        public static bool IsFeatureLicensed(DocFullEditionFeature feature, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                feature.CheckLicense();
                return true;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return false;
            }
        }

        public static void SetNewLicense(Stream licenseStream)
        {
            // The store write is serialized by SetDeleteSyncRoot; its bool result is not used, and
            // the following validation reports whatever the store then returns.
            lock (SetDeleteSyncRoot)
            {
                SetLicenseFile(licenseStream); 
            }

            ValidateLicense();
        }

        public static void RemoveLicense()
        {
            lock (SetDeleteSyncRoot)
            {
                SetLicenseFile(null); 
            }

            ValidateLicense();
        }

        /// <summary>
        /// True when no valid license is cached, the last store read failed, or more than 3600
        /// seconds lie between now and the last validation in either direction. Example: validated
        /// at 10:00, a read at 10:59 reuses the cache, one at 11:00:01 revalidates.
        /// </summary>
        private static bool IsRevalidationNeeded()
        {
            return _licenseDto == null ||
                   _licenseStatusChecked ||
                   _licenseStatus != DocAxLicenseStatus.LicenseValid ||
                   Math.Abs((DateTime.Now - LicenseStatusLastValidation).TotalSeconds) >
                   new TimeSpan(1, 0, 0).TotalSeconds;
        }

        private static void ValidateLicense()
        {
            Stream licenseStream;
            BinaryPayload dto;
            try
            {
                // GetLicenseFile gives false only when the reflective call threw; a call returning
                // no bytes gives true with a null stream. Both become NoLicense, but only the
                // failure sets the recheck flag.
                var licenseNotRetrieved = !GetLicenseFile(out licenseStream);
                if (licenseStream == null)
                {
                    SaveValidationResult(null, DocAxLicenseStatus.NoLicense, Messages.LicenseManagerNoLicenseFound, licenseNotRetrieved);
                    return;
                }

                using (var input = licenseStream)
                {
                    // The memory stream is disposed right after the payload is built; a failure
                    // here is recorded as NotRetrieved with the recheck flag set.
                    dto = BinaryPayload.FromStream(licenseStream, AccessPattern.Sequential);
                }
            }
            catch (Exception e)
            {
                SaveValidationResult(null, DocAxLicenseStatus.NotRetrieved,
                    string.Format(Messages.LicenseManagerLicenseCanNotBeRetrieved, e.Message), true);
                return;
            }

            LicenseDataDto license;
            try
            {
                // Parse errors also give NotRetrieved, but with the flag false; the payload is
                // disposed in finally on both paths.
                license = LicenseGateway.ParseLicense(EngineTypeResolver.ForManipulation(), dto);
            }
            catch (Exception e)
            {
                SaveValidationResult(null, DocAxLicenseStatus.NotRetrieved,
                    string.Format(Messages.LicenseManagerLicenseCanNotBeRetrieved, e.Message), false);
                return;
            }
            finally
            {
                dto.Dispose();
            }

            if (!license.IsSignatureValid)
            {
                SaveValidationResult(null, DocAxLicenseStatus.LicenseInvalid,
                    Messages.LicenseManagerInvalidLicenseSignature, false);
                return;
            }

            var licenseStatus = DocAxLicenseStatus.LicenseValid;
            string licenseErrorMessage = null;

            // expiryDate becomes the earlier of ValidEndDate (if any) and SubscriptionEndDate;
            // maintenanceExpiryDate is ValidEndDate, or MaxValue when absent. Example: no
            // ValidEndDate and a subscription ending in six months gives expiryDate six months out
            // and maintenanceExpiryDate MaxValue.
            var expiryDate = DateTime.MaxValue;
            var maintenanceExpiryDate = DateTime.MaxValue;
            if (license.ValidEndDate.HasValue)
            {
                expiryDate = expiryDate.Min(license.ValidEndDate.Value);
                maintenanceExpiryDate = license.ValidEndDate.Value;
            }

            expiryDate = expiryDate.Min(license.SubscriptionEndDate);

            
            // First rule: when maintenance outlasts the subscription, for example with no
            // ValidEndDate, the end date is compared with the product release date rather than
            // today, so the license stays valid past its end for builds released before it ended
            // and fails for later builds.
            if (maintenanceExpiryDate.Date > license.SubscriptionEndDate.Date &&
                expiryDate.Date < ProductReleaseDate.Date)
            {
                switch (license.Type)
                {
                    case LicenseType.Evaluation:
                        licenseStatus = DocAxLicenseStatus.EvaluationExpired; 
                        licenseErrorMessage = string.Format(
                            Messages.LicenseManagerEvaluationLicenseExpiredWithoutMaintenance,
                            expiryDate.ToShortDateString(), ProductVersion);
                        break;
                    case LicenseType.FreeWithPaidSupport:
                        licenseStatus = DocAxLicenseStatus.MaintenanceExpired; 
                        licenseErrorMessage = string.Format(
                            Messages.LicenseManagerFreeEditionWithPaidSupportLicenseExpiredWithoutMaintenance,
                            expiryDate.ToShortDateString(), ProductVersion);
                        break;
                    default:
                        licenseStatus = DocAxLicenseStatus.MaintenanceExpired; 
                        licenseErrorMessage =
                            string.Format(Messages.LicenseManagerPermanentLicenseExpired, expiryDate.ToShortDateString(),
                                ProductVersion);
                        break;
                }
            }

            // Second rule, only if the first left the license valid: when ValidEndDate is not
            // later than the subscription end, expiry is compared with today's date.
            if (licenseStatus == DocAxLicenseStatus.LicenseValid &&
                maintenanceExpiryDate.Date <= license.SubscriptionEndDate.Date &&
                expiryDate.Date < DateTime.Now.Date)
            {
                switch (license.Type)
                {
                    case LicenseType.Evaluation:
                        licenseStatus = DocAxLicenseStatus.EvaluationExpired; 
                        licenseErrorMessage =
                            string.Format(Messages.LicenseManagerEvaluationLicenseExpired,
                                expiryDate.ToShortDateString());
                        break;
                    case LicenseType.FreeWithPaidSupport:
                        licenseStatus = DocAxLicenseStatus.SubscriptionExpired; 
                        licenseErrorMessage = string.Format(
                            Messages.LicenseManagerFreeEditionWithPaidSupportLicenseExpired,
                            expiryDate.ToShortDateString());
                        break;
                    default:
                        // Other license types expire here only when they carry a ValidEndDate;
                        // otherwise they stay LicenseValid.
                        if (license.ValidEndDate.HasValue)
                        {
                            licenseStatus = DocAxLicenseStatus.SubscriptionExpired; 
                            licenseErrorMessage =
                                string.Format(Messages.LicenseManagerSubscriptionLicenseExpired,
                                    expiryDate.ToShortDateString());
                        }

                        break;
                }
            }

            SaveValidationResult(
                licenseStatus == DocAxLicenseStatus.LicenseValid ? license : null,
                licenseStatus,
                licenseErrorMessage,
                false);
        }

        /// <summary>
        /// All result fields and the validation time are written in one lock so readers using the
        /// same lock see a matching set.
        /// </summary>
        private static void SaveValidationResult(LicenseDataDto licenseDto, DocAxLicenseStatus licenseStatus, string licenseErrorMessage, bool checkLicense)
        {
            lock (LicenseInfoSyncRoot)
            {
                _licenseDto = licenseDto;
                _licenseStatus = licenseStatus;
                _licenseErrorMessage = licenseErrorMessage;
                _licenseStatusChecked = checkLicense;
                LicenseStatusLastValidation = DateTime.Now;
            }
        }

        private static DateTime GetProductReleaseDate()
        {
            // SingleOrDefault throws if the attribute appears more than once; a missing attribute
            // throws the explicit exception, which escapes ValidateLicense when the first expiry
            // rule needs the date.
            return ((ProductReleaseDateAttribute) AssemblyHelper.GetExecutingAssembly()
                       .GetCustomAttributes(typeof(ProductReleaseDateAttribute), false).SingleOrDefault() ??
                   throw new Exception("'ProductReleaseDate' attribute is missing.")).ReleaseDate;
        }

        private static bool GetLicenseFile(out Stream licenseStream)
        {
            licenseStream = null;
            try
            {
                // The store is a static getLicense method found by assembly-qualified type name;
                // any exception from lookup or call is swallowed and reported as false.
                var buffer = (byte[]) ReflectionHelper.InvokeStaticMethod(
                    "Dynamics.AX.Application.DocInstallation, Dynamics.AX.CyledexAX", 
                    "getLicense");

                if (buffer != null)
                {
                    licenseStream = new MemoryStream(buffer);
                }
                
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool SetLicenseFile(Stream licenseStream)
        {
            try
            {
                byte[] buffer = null;
                
                if (licenseStream != null)
                {
                    // Reads Length bytes from the current position, so the stream must support
                    // Length and its size must fit an int.
                    buffer = new BinaryReader(licenseStream).ReadBytes((int) licenseStream.Length);
                }

                ReflectionHelper.InvokeStaticMethod(
                    "Dynamics.AX.Application.DocInstallation, Dynamics.AX.CyledexAX",
                    "setLicense",
                    new object[] { buffer });
                
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static void EnsureInstallationId()
        {
            // Double-checked: the unlocked test skips the lock once the id is known, and the test
            // inside the lock stops two threads from both creating an id.
            if (_installationId != null)
                return;

            lock (LicenseInstallationIdSyncRoot)
            {
                if (_installationId != null)
                    return;

                var rawId = (string) ReflectionHelper.InvokeStaticMethod(
                    "Dynamics.AX.Application.DocInstallation, Dynamics.AX.CyledexAX",
                    "getInstallationId");

                // A blank stored id is replaced by a new GUID in hyphenated D format and written
                // back, so later loads return the same value.
                if (string.IsNullOrWhiteSpace(rawId))
                {
                    rawId = Guid.NewGuid().ToString("D");
                    ReflectionHelper.InvokeStaticMethod(
                        "Dynamics.AX.Application.DocInstallation, Dynamics.AX.CyledexAX",
                        "setInstallationId",
                        new object[] { rawId });
                }

                _installationId = rawId;
            } 
        }
    }
}
