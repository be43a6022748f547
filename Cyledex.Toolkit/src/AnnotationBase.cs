using System;
using Cyledex.Pdf.Pdf.Annotations;

/// <summary>
/// An abstract base class for annotation objects
/// </summary>
internal abstract class AnnotationBase : ConfigStore
{
    /// <summary>
    /// Holds the owning page collection; it stays null until SetContainer is called.
    /// </summary>
    private PdfAnnotations container;

    /// <summary>
    /// Initializes a new instance of the AnnotationBase class.
    /// </summary>
    protected AnnotationBase()
        : base()
    {
        // Only newly created annotations get the common entries; the ConfigStore-based constructor
        // skips this so a wrapped item keeps its stored values.
        InitializeCommonProperties();
    }

    /// <summary>
    /// Initializes a new instance of the AnnotationBase class.
    /// </summary>
    protected AnnotationBase(ColorProfileHolder pdfDocument)
        : base(pdfDocument)
    {
        InitializeCommonProperties();
    }

    /// <summary>
    /// Wraps an existing item as is, so its identifier and date entries are neither replaced nor
    /// added.
    /// </summary>
    internal AnnotationBase(ConfigStore item)
        : base(item)
    {
    }

    /// <summary>
    /// Writes a fixed name entry, a fresh GUID string and the current time, so each new annotation
    /// starts with its own identifier.
    /// </summary>
    private void InitializeCommonProperties()
    {
        GetDictionary().SetName(ResourceStrings2.GetString(1197374040), ResourceStrings2.GetString(1197369115));
        GetDictionary().SetString(ResourceStrings2.GetString(1197369108), Guid.NewGuid().ToString(ResourceStrings2.GetString(1197406897)));
        GetDictionary().SetDate(ResourceStrings2.GetString(1197369186), DateTime.Now);
    }

    /// <summary>
    /// Removes the annotation.
    /// </summary>
    public void RemoveFromContainer()
    {
        // SetContainer must have been called first; with no container this call fails with a
        // NullReferenceException.
        GetContainer().Remove(this);
    }

    /// <summary>
    /// Gets the annotation flags.
    /// </summary>
    public PdfAnnotationFlags GetFlags()
    {
        return (PdfAnnotationFlags)GetDictionary().GetInt(ResourceStrings2.GetString(1197369211));
    }

    /// <summary>
    /// Sets the annotation flags.
    /// </summary>
    public void SetFlags(PdfAnnotationFlags flags)
    {
        GetDictionary().SetInt(ResourceStrings2.GetString(1197369211), (int)flags);
        // Every setter rewrites the same date entry that InitializeCommonProperties creates, so
        // that entry follows the latest change.
        GetDictionary().SetDate(ResourceStrings2.GetString(1197369186), DateTime.Now);
    }

    /// <summary>
    /// Gets the collection of page annotations that holds the annotation.
    /// </summary>
    public PdfAnnotations GetContainer()
    {
        return container;
    }

    /// <summary>
    /// Sets the collection of page annotations that holds the annotation.
    /// </summary>
    public void SetContainer(PdfAnnotations annotations)
    {
        container = annotations;
    }

    /// <summary>
    /// Gets the region of the annotation.
    /// </summary>
    public ClipRegion GetBorderStyle()
    {
        return GetDictionary().GetRect(ResourceStrings2.GetString(1197373974), true);
    }

    /// <summary>
    /// Sets the region of the annotation.
    /// </summary>
    public void SetBorderStyle(ClipRegion region)
    {
        GetDictionary().SetRect(ResourceStrings2.GetString(1197373974), region);
        GetDictionary().SetDate(ResourceStrings2.GetString(1197369186), DateTime.Now);
    }

    /// <summary>
    /// Gets the text label to be displayed in the title bar of the annotation's pop-up window.
    /// </summary>
    public string GetTitle()
    {
        return GetDictionary().GetString(ResourceStrings2.GetString(1197372864), true);
    }

    /// <summary>
    /// Sets the text label to be displayed in the title bar of the annotation's pop-up window.
    /// </summary>
    public void SetTitle(string value)
    {
        GetDictionary().SetString(ResourceStrings2.GetString(1197372864), value);
        GetDictionary().SetDate(ResourceStrings2.GetString(1197369186), DateTime.Now);
    }

    /// <summary>
    /// Gets the subject of the annotation.
    /// </summary>
    public string GetSubject()
    {
        return GetDictionary().GetString(ResourceStrings2.GetString(1197369200), true);
    }

    /// <summary>
    /// Sets the subject of the annotation.
    /// </summary>
    public void SetSubject(string value)
    {
        GetDictionary().SetString(ResourceStrings2.GetString(1197369200), value);
        GetDictionary().SetDate(ResourceStrings2.GetString(1197369186), DateTime.Now);
    }

    /// <summary>
    /// Gets the text that shall be displayed for the annotation.
    /// </summary>
    public string GetContents()
    {
        return GetDictionary().GetString(ResourceStrings2.GetString(1197369164), true);
    }

    /// <summary>
    /// Sets the text that shall be displayed for the annotation.
    /// </summary>
    public void SetContents(string value)
    {
        GetDictionary().SetString(ResourceStrings2.GetString(1197369164), value);
        GetDictionary().SetDate(ResourceStrings2.GetString(1197369186), DateTime.Now);
    }

    /// <summary>
    /// Gets the color of the annotation.
    /// </summary>
    public ColorValue2 GetColor()
    {
        SectionContainer components = GetDictionary()[ResourceStrings2.GetString(1197369180)] as SectionContainer;
        // Only a three-component entry is read as RGB; a missing entry or any other count yields
        // black.
        if (components != null && components.GetItems().Count == 3)
        {
            // Stored components are fractions from 0 to 1 and the cast truncates, e.g. 0.5 gives
            // 127, not 128.
            return ColorValue2.FromRgb(
                (int)(components.GetItems().GetDouble(0) * 255d),
                (int)(components.GetItems().GetDouble(1) * 255d),
                (int)(components.GetItems().GetDouble(2) * 255d));
        }
        return AnnotationDefaults.CreateToken8();
    }

    /// <summary>
    /// Sets the color of the annotation.
    /// </summary>
    public void SetColor(ColorValue2 color)
    {
        ColorProfileHolder document = GetDocument();
        // Channels are stored as fractions, e.g. 255 becomes 1.0 and 51 becomes 0.2; reading back
        // truncates, so some values may come back one lower.
        ContentItem[] items = new NumberValue2[]
        {
            new NumberValue2(color.GetRed() / 255d),
            new NumberValue2(color.GetGreen() / 255d),
            new NumberValue2(color.GetBlue() / 255d)
        };
        SectionContainer components = new SectionContainer(document, items);
        GetDictionary()[ResourceStrings2.GetString(1197369180)] = components;
        GetDictionary().SetDate(ResourceStrings2.GetString(1197369186), DateTime.Now);
    }

    /// <summary>
    /// Gets the constant opacity value used when painting the annotation.
    /// </summary>
    public double GetOpacity()
    {
        // A missing entry means fully opaque.
        if (!GetDictionary().ContainsKey(ResourceStrings2.GetString(1197375204)))
        {
            return 1.0;
        }
        return GetDictionary().GetFloat(ResourceStrings2.GetString(1197375204), true);
    }

    /// <summary>
    /// Sets the constant opacity value used when painting the annotation.
    /// </summary>
    public void SetOpacity(double value)
    {
        // Accepts 0 to 1 inclusive, the same range GetOpacity assumes.
        if ((value < 0) || (value > 1))
        {
            throw new ArgumentOutOfRangeException("value", value, ResourceStrings2.GetString(1197368480));
        }

        GetDictionary().SetReal(ResourceStrings2.GetString(1197375204), value);
        GetDictionary().SetDate(ResourceStrings2.GetString(1197369186), DateTime.Now);
    }

    public class AnnotationMetaBase : MetaFactory
    {
    }
}
