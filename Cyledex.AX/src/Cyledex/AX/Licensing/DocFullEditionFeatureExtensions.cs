/*
 * Maps each DocFullEditionFeature value to a localized display text, an optional license part code
 * and an optional official product name. It also reads marker attributes to tell add-on features
 * and partly free features apart. CheckLicense ties these together: it runs the license manager's
 * check, then decides from the license status, version and type whether the feature is allowed. If
 * not, it throws a DocFullEditionFeatureException whose message is built from the display text
 * and, where one exists, the official product name. The code and official name switches are kept
 * in step, so a feature that has one has the other.
 */
#region

using System;
using System.Linq;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.ResourceFiles.Localization;

#endregion

namespace Cyledex.AX.Licensing
{
	public static class DocFullEditionFeatureExtensions
	{
		/// <summary>
		/// Each listed feature maps to its own Messages entry. Any enum value without a case gets
		/// the fixed text "Unknown feature", and that text then appears in CheckLicense's error
		/// messages, so a new enum member needs a case here.
		/// </summary>
		public static string ToFeatureString(this DocFullEditionFeature feature)
		{
			switch (feature)
			{
				case DocFullEditionFeature.AlertSummaryEmails:
					return Messages.FeatureAlertSummaryEmails;
				case DocFullEditionFeature.AzureExternalBlobStorage:
					return Messages.FeatureAzureBlobStorageExternal;
				case DocFullEditionFeature.AzureFileShare:
					return Messages.FeatureAzureFileShare;
				case DocFullEditionFeature.ConfigurableBusinessDocuments:
					return Messages.FeatureConfigurableBusinessDocuments;
				case DocFullEditionFeature.ReportAttachments:
					return Messages.FeatureReportAttachments;
				case DocFullEditionFeature.EmailTemplates:
					return Messages.FeatureEmailTemplates;
				case DocFullEditionFeature.PdfAttachments:
					return Messages.FeaturePDFAttachments;
				case DocFullEditionFeature.PdfElectronicSignature:
					return Messages.FeaturePDFElectronicSignature;
				case DocFullEditionFeature.PdfEncryption:
					return Messages.FeaturePDFEncryption;
				case DocFullEditionFeature.PdfProperties:
					return Messages.FeatureChangePDFProperties;
				case DocFullEditionFeature.PdfSecurity:
					return Messages.FeaturePDFSecurity;
				case DocFullEditionFeature.PdfACompliance:
					return Messages.FeaturePDFACompliance;
				case DocFullEditionFeature.PdfToImageConversion:
					return Messages.FeaturePdfToImageConversion;
				case DocFullEditionFeature.PrintMgmtUtilsFullEdition:
					return Messages.FeaturePrintMgmtUtilsFullEdition;
				case DocFullEditionFeature.Sftp:
					return Messages.FeatureSftp;
				case DocFullEditionFeature.SharePointExtendedSecurity:
					return Messages.FeatureSharePointExtendedSecurity;
				case DocFullEditionFeature.SharePointSaveMetadataFields:
					return Messages.FeatureSharePointSaveMetadataFields;
				case DocFullEditionFeature.SharePointShareFolderItems:
					return Messages.FeatureSharePointShareFolderItems;
				case DocFullEditionFeature.UseCyledexWordTemplateDesign:
					return Messages.FeatureUseCyledexWordTemplateDesign;
				case DocFullEditionFeature.UserDefinedLabels:
					return Messages.FeatureUserDefinedLabels;
				case DocFullEditionFeature.UserDefinedPlaceholders:
					return Messages.FeatureUserDefinedPlaceholders;
				case DocFullEditionFeature.AdvancedEmailTokens:
					return Messages.FeatureAdvancedEmailTokens;
				case DocFullEditionFeature.WhsLicensePlateLabels:
					return Messages.FeatureWhsLicensePlateLabels;
                case DocFullEditionFeature.BusinessEvents:
                    return Messages.FeatureBusinessEvents;
                default:
					return "Unknown feature";
			}
		}

		/// <summary>
		/// Only ConfigurableBusinessDocuments ("DAXFEAT001") and WhsLicensePlateLabels
		/// ("DAXFEAT002") return a code. Every other value, including unlisted ones, returns an
		/// empty string, which CheckLicense reads as "no license part required" on a production
		/// license.
		/// </summary>
		public static string ToFeatureLicenseCode(this DocFullEditionFeature feature)
		{
			switch (feature)
			{
				case DocFullEditionFeature.AlertSummaryEmails:
					return string.Empty;
				case DocFullEditionFeature.AzureExternalBlobStorage:
					return string.Empty;
				case DocFullEditionFeature.AzureFileShare:
					return string.Empty;
				case DocFullEditionFeature.ConfigurableBusinessDocuments:
					return "DAXFEAT001";
				case DocFullEditionFeature.ReportAttachments:
					return string.Empty;
				case DocFullEditionFeature.EmailTemplates:
					return string.Empty;
				case DocFullEditionFeature.PdfAttachments:
					return string.Empty;
				case DocFullEditionFeature.PdfElectronicSignature:
					return string.Empty;
				case DocFullEditionFeature.PdfEncryption:
					return string.Empty;
				case DocFullEditionFeature.PdfProperties:
					return string.Empty;
				case DocFullEditionFeature.PdfSecurity:
					return string.Empty;
				case DocFullEditionFeature.PdfACompliance:
					return string.Empty;
				case DocFullEditionFeature.PdfToImageConversion:
					return string.Empty;
				case DocFullEditionFeature.PrintMgmtUtilsFullEdition:
					return string.Empty;
				case DocFullEditionFeature.Sftp:
					return string.Empty;
				case DocFullEditionFeature.SharePointExtendedSecurity:
					return string.Empty;
				case DocFullEditionFeature.SharePointSaveMetadataFields:
					return string.Empty;
				case DocFullEditionFeature.SharePointShareFolderItems:
					return string.Empty;
				case DocFullEditionFeature.UseCyledexWordTemplateDesign:
					return string.Empty;
				case DocFullEditionFeature.UserDefinedLabels:
					return string.Empty;
				case DocFullEditionFeature.UserDefinedPlaceholders:
					return string.Empty;
				case DocFullEditionFeature.AdvancedEmailTokens:
					return string.Empty;
				case DocFullEditionFeature.WhsLicensePlateLabels:
					return "DAXFEAT002";
                case DocFullEditionFeature.BusinessEvents:
                    return string.Empty;
                default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Returns a name for the same two features that carry a license code. A non-empty result
		/// switches CheckLicense from the plain message to one of the add-on message variants.
		/// </summary>
		public static string ToFeatureOfficialName(this DocFullEditionFeature feature)
		{
			switch (feature)
			{
				case DocFullEditionFeature.AlertSummaryEmails:
					return string.Empty;
				case DocFullEditionFeature.AzureExternalBlobStorage:
					return string.Empty;
				case DocFullEditionFeature.AzureFileShare:
					return string.Empty;
				case DocFullEditionFeature.ConfigurableBusinessDocuments:
					return "Electronic Reporting & Business Documents";
				case DocFullEditionFeature.ReportAttachments:
					return string.Empty;
				case DocFullEditionFeature.EmailTemplates:
					return string.Empty;
				case DocFullEditionFeature.PdfAttachments:
					return string.Empty;
				case DocFullEditionFeature.PdfElectronicSignature:
					return string.Empty;
				case DocFullEditionFeature.PdfEncryption:
					return string.Empty;
				case DocFullEditionFeature.PdfProperties:
					return string.Empty;
				case DocFullEditionFeature.PdfSecurity:
					return string.Empty;
				case DocFullEditionFeature.PdfToImageConversion:
					return string.Empty;
				case DocFullEditionFeature.PdfACompliance:
					return string.Empty;
				case DocFullEditionFeature.PrintMgmtUtilsFullEdition:
					return string.Empty;
				case DocFullEditionFeature.Sftp:
					return string.Empty;
				case DocFullEditionFeature.SharePointExtendedSecurity:
					return string.Empty;
				case DocFullEditionFeature.SharePointSaveMetadataFields:
					return string.Empty;
				case DocFullEditionFeature.SharePointShareFolderItems:
					return string.Empty;
				case DocFullEditionFeature.UseCyledexWordTemplateDesign:
					return string.Empty;
				case DocFullEditionFeature.UserDefinedLabels:
					return string.Empty;
				case DocFullEditionFeature.UserDefinedPlaceholders:
					return string.Empty;
				case DocFullEditionFeature.AdvancedEmailTokens:
					return string.Empty;
				case DocFullEditionFeature.WhsLicensePlateLabels:
					return "Warehouse Labels";
                case DocFullEditionFeature.BusinessEvents:
                    return string.Empty;
                default:
					return string.Empty;
			}
		}

		/// <summary>
		/// True when the enum member carries DocFeatureAsAddonAttribute, tested as a non-null
		/// result from GetAttributeOfType.
		/// </summary>
		public static bool IsAnAddonFeature(this DocFullEditionFeature feature)
		{
			var attributeExists = feature.GetAttributeOfType<DocFeatureAsAddonAttribute>() != null;

			return attributeExists;
		}

		/// <summary>
		/// True when the enum member carries DocFeaturePartOfFullAndFreeEditionAttribute.
		/// CheckLicense uses this to choose the "partly requires" wording.
		/// </summary>
		public static bool IsPartOfFullAndFreeEdition(this DocFullEditionFeature feature)
		{
			var attributeExists = feature.GetAttributeOfType<DocFeaturePartOfFullAndFreeEditionAttribute>() != null;

			return attributeExists;
		}

		/// <summary>
		/// Returns normally when the feature is allowed and throws DocFullEditionFeatureException
		/// otherwise. For example, WhsLicensePlateLabels on a valid production license that is not
		/// version "1.0" passes only with a feature part "DAXFEAT002" whose quantity is above zero.
		/// </summary>
		public static void CheckLicense(this DocFullEditionFeature feature)
		{
			Exception checkLicenseException = null;

			// A failure from the manager's check is caught and kept rather than rethrown. The
			// decision is then made from LicenseStatus, and the original failure travels as the
			// inner exception of the exception thrown at the end.
			try
			{
				DocAxLicenseManager.CheckLicense();
			}
			catch (Exception ex)
			{
				checkLicenseException = ex;
			}

			var isFeatureAllowedByLicense = false;

			var expectedLicenseId = feature.ToFeatureLicenseCode();
			var expectedOfficialProductName = feature.ToFeatureOfficialName();

			if (DocAxLicenseManager.LicenseStatus == DocAxLicenseStatus.LicenseValid)
			{
				// Version "1.0" is tested before the license type. It allows every feature except
				// ConfigurableBusinessDocuments, which needs a Development, Partner or Evaluation
				// license, so a production 1.0 license never reaches the license-part check below.
				if (DocAxLicenseManager.LicenseInfo.Version.Equals("1.0"))
				{
					isFeatureAllowedByLicense = true;

					if (feature == DocFullEditionFeature.ConfigurableBusinessDocuments)
					{
						isFeatureAllowedByLicense =
							DocAxLicenseManager.LicenseInfo.Type == DocAxLicenseType.Development ||
							DocAxLicenseManager.LicenseInfo.Type == DocAxLicenseType.Partner ||
							DocAxLicenseManager.LicenseInfo.Type == DocAxLicenseType.Evaluation;
					}
				}
				else if (
					DocAxLicenseManager.LicenseInfo.Type != DocAxLicenseType.Production &&
					DocAxLicenseManager.LicenseInfo.Type != DocAxLicenseType.FreeEditionWithPaidSupport)
				{
					// For other versions, every type except Production and
					// FreeEditionWithPaidSupport allows all features. FreeEditionWithPaidSupport
					// matches no branch and leaves the flag false, so every feature is refused on
					// it.
					isFeatureAllowedByLicense = true;
				}
				else if (DocAxLicenseManager.LicenseInfo.Type == DocAxLicenseType.Production)
				{
					// An empty code means the feature comes with any valid production license.
					// Otherwise a license part must match the code by Id, be flagged IsFeature and
					// have Quantity above zero. If LicenseInfo or LicenseParts is null, or no part
					// matches, the lifted comparison null > 0 is false and the feature stays
					// refused.
					if (!string.IsNullOrEmpty(expectedLicenseId))
					{
						if (DocAxLicenseManager.LicenseInfo?.LicenseParts?
							.FirstOrDefault(dlp =>
								dlp.Id.Equals(expectedLicenseId) &&
								dlp.IsFeature)?.Quantity > 0)
						{
							isFeatureAllowedByLicense = true;
						}
					}
					else
						isFeatureAllowedByLicense = true;
				}
			}

			// Any status other than LicenseValid lands here whatever the feature is, since the
			// flag is only ever set inside the valid-status branch.
			if (!(DocAxLicenseManager.LicenseStatus == DocAxLicenseStatus.LicenseValid && isFeatureAllowedByLicense))
			{
				// The default message passes only the display text as the single format argument.
				var message = string.Format(Messages.FeatureRequiresFullEditionMessage, feature.ToFeatureString());

				// Features with an official name, such as ConfigurableBusinessDocuments with
				// "Electronic Reporting & Business Documents", get a two-argument message naming
				// that product. The "partly" variant is used when the feature also carries the
				// full-and-free-edition attribute.
				if (!string.IsNullOrEmpty(expectedOfficialProductName))
				{
					if (feature.IsPartOfFullAndFreeEdition())
					{
						message = string.Format(Messages.FeaturePartlyRequiresFullEditionWithAddonMessage, feature.ToFeatureString(),
							expectedOfficialProductName);
					}
					else
					{
						message = string.Format(Messages.FeatureRequiresFullEditionWithAddonMessage, feature.ToFeatureString(),
							expectedOfficialProductName);
					}
				}

				// The inner exception is null when the manager's check succeeded but the license
				// did not grant this feature.
				throw new DocFullEditionFeatureException(feature, message, checkLicenseException);
			}
		}
	}
}
