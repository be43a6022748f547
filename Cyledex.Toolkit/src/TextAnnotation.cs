/*
 * A text annotation backed by the dictionary from qok. Construction sets its Subtype to Text and
 * its icon to Comment, and the open flag and icon are read and written as entries of that
 * dictionary. Its metadata comes from MetaFactory once and is cached in a static field.
 */
using System;
using System.Collections.Generic;

internal sealed class TextAnnotation : AnnotationBase
{
    #region Children definitions
    internal sealed class TextAnnotationMeta : AnnotationBase.AnnotationMetaBase
    {
        private static MetaInfo meta;

        public static MetaInfo GetMeta()
        {
            return TextAnnotation.TextAnnotationMeta.meta ?? (TextAnnotation.TextAnnotationMeta.meta = MetaFactory.zqr(typeof(TextAnnotation.TextAnnotationMeta)));
        }
    }
    #endregion

    #region Construction
    public TextAnnotation()
    {
        Initialize();
    }

    public TextAnnotation(ColorProfileHolder holder)
        : base(holder)
    {
        Initialize();
    }

    private void Initialize()
    {
        qok().qpe("Subtype", "Text");
        SetIcon(Cyledex.Pdf.Pdf.Annotations.PdfTextAnnotationIcon.Comment);
    }
    #endregion

    #region Innternal preferences
    public bool GetOpen()
    {
        return qok().qou("Open");
    }

    public void SetOpen(bool value)
    {
        qok().qov("Open", value);
    }

    public Cyledex.Pdf.Pdf.Annotations.PdfTextAnnotationIcon GetIcon()
    {
        string s = qok().qpd("Name");

        // An empty Name value gives NoIcon.
        if (s == string.Empty)
        {
            return Cyledex.Pdf.Pdf.Annotations.PdfTextAnnotationIcon.NoIcon;
        }

        // Drops the leading slash that SetIcon writes, e.g. "/Comment" becomes "Comment"; a name
        // matching no enum member also gives NoIcon.
        s = s.Substring(1);

        if (Enum.IsDefined(typeof(Cyledex.Pdf.Pdf.Annotations.PdfTextAnnotationIcon), s) == false)
        {
            return Cyledex.Pdf.Pdf.Annotations.PdfTextAnnotationIcon.NoIcon;
        }
        return (Cyledex.Pdf.Pdf.Annotations.PdfTextAnnotationIcon)Enum.Parse(typeof(Cyledex.Pdf.Pdf.Annotations.PdfTextAnnotationIcon), s);
    }

    public void SetIcon(Cyledex.Pdf.Pdf.Annotations.PdfTextAnnotationIcon icon)
    {
        // Undefined values and the value 0 remove the Name entry instead of writing it.
        if (Enum.IsDefined(typeof(Cyledex.Pdf.Pdf.Annotations.PdfTextAnnotationIcon), icon) && icon != 0)
        {
            qok().qpe("Name", "/" + icon.ToString());
        }
        else
        {
            qok().Remove("Name");
        }
    }
    #endregion

    internal override MetaInfo Meta
    {
        get
        {
            return TextAnnotation.TextAnnotationMeta.GetMeta();
        }
    }
}
