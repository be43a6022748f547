using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

// Types the licence files use that are not in the sources: the licence kinds, the identifiers
// (registry names, the licence-code pattern, the signature names), the messages, the public key
// source and the signer.

namespace Cyledex.Toolkit.Licensing
{
    /// <summary>The feature tables of the licence catalog.</summary>
    internal enum LicenseKind
    {
        Trial,
        Standard,
        Runtime,
        TrialPro,
        Pro,
        Enterprise,
    }

    /// <summary>
    /// Where the licence signatures are checked against. The vendor's RSA public key is not in the
    /// sources, so there is none: every signature check refuses (see
    /// CyledexLicenseProvider.VerifySignature), and no licence file is accepted.
    /// </summary>
    internal static class LicenseSource
    {
        /// <summary>The RSA public key (XML form); null, since the key is not in the sources.</summary>
        public static string RsaPublicKey => null;
    }

    /// <summary>Signs licence documents with an RSA private key (an enveloped XML signature).</summary>
    internal static class LicenseSigner
    {
        public static XmlDocument Sign(XmlDocument document, string privateKeyXml)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));
            if (string.IsNullOrEmpty(privateKeyXml))
                throw new ArgumentNullException(nameof(privateKeyXml));

            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(privateKeyXml);
                var signedXml = new SignedXml(document) { SigningKey = rsa };
                var reference = new Reference(string.Empty);
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signedXml.AddReference(reference);
                signedXml.ComputeSignature();
                document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
                return document;
            }
        }
    }

    /// <summary>
    /// Fixed names of the licensing code. Each value is the text its identifier is named after.
    /// </summary>
    internal static class Identifiers
    {
        /// <summary>The registry key of the installed product (under HKCU and HKLM).</summary>
        public const string IDS_SOFTWARE_CYLEDEX_BRAROLIO_WORD = @"SOFTWARE\Cyledex\BraroLio\Word";

        public const string IDS_INSTALLDIR = "InstallDir";

        /// <summary>The install date, in minutes since 1 January 2000 (see UtilityMethods.GetInstallDate).</summary>
        public const string IDS_INSTALLDATE = "InstallDate";

        /// <summary>The XML signature element and its namespace.</summary>
        public const string IDS_SIGNATURE = "Signature";

        public const string IDS_HTTPWWW_W3_ORGTR2000_RECXMLDSIG = SignedXml.XmlDsigNamespaceUrl;

        /// <summary>
        /// The licence code as CyledexToolkitLicense.CalculateCode writes it: "DGU", then 0 with the
        /// user count (or I) and "UPL" for an end-user licence, or 1 with P or D users and P, I or
        /// D deployment locations ("U…L") for a developer licence, then the support level S or E.
        /// </summary>
        public const string IDS_DGU_0_1_U__U__SL__0_9_D__0_9_D__0_9___0_9__L__S_E_ =
            @"(?i)^DGU(?:0(?<NumberUsers>[0-9]+|I)U(?<EndUserLicense>P)L|1(?<NumberUsers>[PD])U(?<NumberDeploymentLocations>[PDI])L)(?<SupportLevel>[SE])$";

        public const string IDS_ENDUSERLICENSE = "EndUserLicense";

        public const string IDS_P = "P";

        public const string IDS_SUPPORTLEVEL = "SupportLevel";

        public const string IDS_NUMBERUSERS = "NumberUsers";

        public const string IDS_NUMBERDEPLOYMENTLOCATIONS = "NumberDeploymentLocations";
    }
}

namespace Cyledex.Toolkit.Licensing.Toolkit
{
    /// <summary>The kinds of Cyledex Toolkit licences; the developer kinds come first, in this order.</summary>
    internal enum LicenseType
    {
        Developer,
        DeveloperOEM,
        Team,
        TeamOEM,
        EndUser,
    }

    internal enum SupportLevel
    {
        Standard,
        Enhanced,
    }

    /// <summary>The products built on the Cyledex Toolkit library.</summary>
    internal enum CyledexToolkitBasedSubProduct
    {
        Unknown,
        Word,
        Excel,
    }
}

namespace Cyledex.Toolkit.Licensing.Toolkit.Version2
{
    internal static class Version2LicenseConstants
    {
        /// <summary>The namespace of the version 2 licence elements (the one CyledexLicense reads them in).</summary>
        public const string LicenseXmlNamespace = "http://www.w3.org/2001/XMLSchema";
    }
}

namespace Cyledex.Toolkit.Licensing.AX
{
    /// <summary>The kinds of Cyledex AX licences.</summary>
    internal enum LicenseType
    {
        Evaluation,
        Development,
        Production,
        Partner,
        FreeEditionWithPaidSupport,
        Test,
    }

    /// <summary>The display names and code prefixes of the AX licence kinds.</summary>
    internal static class LicenseTypeNames
    {
        public static string GetLicenseName(LicenseType licenseType) => licenseType switch
        {
            LicenseType.Evaluation => "Evaluation",
            LicenseType.Development => "Development",
            LicenseType.Production => "Production",
            LicenseType.Partner => "Partner",
            LicenseType.FreeEditionWithPaidSupport => "Free Edition with Paid Support",
            LicenseType.Test => "Test",
            _ => throw new InvalidValueException<LicenseType>(licenseType),
        };

        /// <summary>The four characters a licence code of the kind starts with (as CyledexAxLicense.ParseCode reads them).</summary>
        public static string GetCodePrefix(LicenseType licenseType) => licenseType switch
        {
            LicenseType.Evaluation => ResourceStrings2.DecodeString(1197434506),
            LicenseType.Development => ResourceStrings2.DecodeString(1197432987),
            LicenseType.Production => ResourceStrings2.DecodeString(1197433080),
            LicenseType.Partner => ResourceStrings2.DecodeString(1197432982),
            LicenseType.FreeEditionWithPaidSupport => ResourceStrings2.DecodeString(1197434497),
            LicenseType.Test => ResourceStrings2.DecodeString(1197433069),
            _ => throw new InvalidValueException<LicenseType>(licenseType),
        };
    }
}

/// <summary>Messages of the licensing code.</summary>
internal static partial class ErrorMessages
{
    internal const string LicenseFileNotFound = "The license file could not be found.";
    internal const string LicenseFileIntegrityVerificationFailed = "The license file is not valid: its signature could not be verified.";
    internal const string Format_LicenseFileIsExpired = "The license expired on {0}.";
    internal const string Format_ReleaseDateIsAfterSubscriptionEndDate = "The subscription of the license ended on {0}, before version {1} of the product was released.";
    internal const string Format_LicenseFilePathIsNotAbsoluteAndTheEntryAssemblyCannotBeRecognized = "The license file path is relative and the directory of the application cannot be determined.";
    internal const string CannotFindLicenseFile4 = "Cannot find the license file '{0}'.";
    internal const string ParameterOfTypeXmlDocumentNullError = "The XML document to verify is null.";
    internal const string CyledexToolkitLicense_ConstructorInvalidLicense_ = "The license is not a license of the product '{0}'.";
    internal const string CyledexToolkitLicense_ParseCodeInvalidCode_ = "The license code '{0}' is not valid.";
    internal const string CyledexToolkitLicenseProvider_CreateDesigntimeLicenseNotSupported = "Design-time licenses are not supported.";
    internal const string LicenseFileExpiredMessage = "The evaluation period has expired. A license is needed to continue.";
    internal const string CannotStartWithoutALicenseMessage = "The product cannot start without a license.";
    internal const string InvalidLicenseFileMessage = "The license file is not valid: ";
    internal const string InvalidLicenseDirectoryMessage = "The license directory is not valid: ";
    internal const string NoAccessToLicenseFileMessage = "The license file cannot be read: ";
    internal const string LicenseFileCannotBeLocatedMessage = "The license file cannot be located: ";
    internal const string EngineLicenseManager_ExceptiontOnLicenseInitialization = "The license could not be checked.";
    internal const string EngineLicenseManager_InvalidLicenseOnInitialization = "The license is not valid.";
}
