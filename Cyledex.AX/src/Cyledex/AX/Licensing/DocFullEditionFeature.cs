using System;

namespace Cyledex.AX.Licensing
{
    /// <summary>
    /// Features that need a full-edition licence; <see cref="DocFullEditionFeatureExtensions.CheckLicense"/> checks one.
    /// </summary>
    public enum DocFullEditionFeature
    {
        AlertSummaryEmails,
        AzureExternalBlobStorage,
        AzureFileShare,
        AzureStorage,
        BusinessEvents,
        [DocFeatureAsAddon, DocFeaturePartOfFullAndFreeEdition]
        ConfigurableBusinessDocuments,
        EmailTemplates,
        ExternalConnectionCapability,
        GenerateDocument,
        PdfACompliance,
        PdfAttachments,
        PdfElectronicSignature,
        PdfEncryption,
        PdfProperties,
        PdfSecurity,
        PdfToImageConversion,
        PrintMgmtUtilsFullEdition,
        ReportAttachments,
        Sftp,
        SharePointExtendedSecurity,
        SharePointSaveMetadataFields,
        SharePointShareFolderItems,
        UseCyledexWordTemplateDesign,
        UserDefinedLabels,
        UserDefinedPlaceholders,
        AdvancedEmailTokens,
        [DocFeatureAsAddon]
        WhsLicensePlateLabels
    }

    /// <summary>
    /// Marks a feature sold as an add-on, licensed through its own licence part.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DocFeatureAsAddonAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks an add-on feature that the full and the free edition already contain in part.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DocFeaturePartOfFullAndFreeEditionAttribute : Attribute
    {
    }

    public enum DocAxLicenseStatus
    {
        NoLicense,
        NotRetrieved,
        LicenseValid,
        LicenseInvalid,
        EvaluationExpired,
        SubscriptionExpired,
        MaintenanceExpired
    }

    /// <summary>
    /// Same values as the service's licence type, so one converts to the other by a cast.
    /// </summary>
    public enum DocAxLicenseType
    {
        Evaluation,
        Development,
        Production,
        Partner,
        FreeEditionWithPaidSupport
    }
}
