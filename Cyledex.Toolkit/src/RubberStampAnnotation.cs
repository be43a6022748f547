using Cyledex.Pdf.Pdf.Annotations;
using System;

/// <summary>
/// Represents a rubber stamp annotation.
/// </summary>
internal sealed class RubberStampAnnotation : AnnotationBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RubberStampAnnotation"/> class.
    /// </summary>
    public RubberStampAnnotation()
    {
        Initialize();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RubberStampAnnotation"/> class.
    /// </summary>
    public RubberStampAnnotation(ColorProfileHolder colorProfileHolder)
        : base(colorProfileHolder)
    {
        Initialize();
    }

    /// <summary>
    /// Every constructor marks the dictionary as a Stamp annotation and applies the default
    /// appearance.
    /// </summary>
    private void Initialize()
    {
        GetPdfDictionary().SetName("Subtype", "/Stamp");
        SetAppearance(AnnotationDefaults.GetDefault());
    }

    public PdfRubberStampAnnotationIcon GetIcon()
    {
        string iconName = GetPdfDictionary().GetName("Name");
        // A missing name is treated as an empty string and maps to NoIcon.
        if (iconName == string.Empty)
            return PdfRubberStampAnnotationIcon.NoIcon;

        // The leading name slash is removed before the enum lookup; an unknown name gives NoIcon
        // instead of throwing.
        iconName = iconName.Substring(1);
        if (!Enum.IsDefined(typeof(PdfRubberStampAnnotationIcon), iconName))
            return PdfRubberStampAnnotationIcon.NoIcon;

        return (PdfRubberStampAnnotationIcon)Enum.Parse(typeof(PdfRubberStampAnnotationIcon), iconName, false);
    }

    public void SetIcon(PdfRubberStampAnnotationIcon icon)
    {
        // NoIcon and undefined values remove the Name entry instead of writing it.
        if (Enum.IsDefined(typeof(PdfRubberStampAnnotationIcon), icon) && icon != PdfRubberStampAnnotationIcon.NoIcon)
        {
            GetPdfDictionary().SetName("Name", "/" + icon.ToString());
            return;
        }

        GetPdfDictionary().Remove("Name");
    }

    internal override MetaInfo Meta
    {
        get { return RubberStampMeta.GetMeta(); }
    }

    /// <summary>   
    /// Represents the set of metadata keys of the <see cref="RubberStampAnnotation"/> class.
    /// </summary>
    internal sealed class RubberStampMeta : AnnotationBase.AnnotationMetaBase
    {
        private static MetaInfo meta;

        public static MetaInfo GetMeta()
        {
            return meta ?? (meta = MetaFactory.CreateMeta(typeof(RubberStampMeta)));
        }
    }
}
