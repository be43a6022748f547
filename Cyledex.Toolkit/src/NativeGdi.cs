/*
 * Gathers several small pieces of a document and reporting toolkit. A memory-backed font source
 * renames the typefaces it parses, and a loader copies embedded font bytes from a binary reader.
 * Win32 GDI interop declarations and a LOGFONT layout support native font work. Two validation
 * providers each yield one fixed node, and an adapter exposes a chart series as a binding site. A
 * table of XML names describes license documents, extension methods read values annotated on XML
 * elements, and a chart text element stores its format and text as keyed properties.
 */
using Cyledex.Toolkit.Documents.Shapes.Charts;
using Cyledex.Toolkit.Fonts;
using Cyledex.Toolkit.Reporting.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
#nullable enable
/// <summary>
/// Memory font source that gives every typeface it parses the family name passed to its
/// constructor, whatever name the font data holds.
/// </summary>
internal sealed class NamedMemoryFontSource : MemoryFontSource
{
    private string _fontFamily;

    public NamedMemoryFontSource(string fontFamily, byte[] fontBytes) : base(fontBytes)
    {
        SetFontFamily(fontFamily);
    }

    public string GetFontName()
    {
        return _fontFamily;
    }

    private void SetFontFamily(string fontFamily)
    {
        _fontFamily = fontFamily;
    }

    /// <summary>
    /// CreateAllTypefaces appends to the shared list and returns how many it added, so the loop
    /// walks back only over the new entries. For example, with 3 entries already present and 2
    /// added, Count is 5 and i runs from 4 down to 3, leaving earlier entries untouched.
    /// </summary>
    internal override void ReadFontFaces(List<RecordSource> typefaces)
    {
        for (int count = FontFile.CreateAllTypefaces(typefaces, Bytes, this), i = typefaces.Count - 1;
             i >= typefaces.Count - count;
             i--)
        {
            // Only names that differ from the stored family name are overwritten, using ordinal
            // string equality.
            if (!typefaces[i].NameStrings.FontFamilyName.Equals(GetFontName()))
            {
                typefaces[i].NameStrings.FontFamilyName = GetFontName();
            }
        }
    }
}
/// <summary>
/// Yields exactly one new node on every call and never reads the container.
/// </summary>
internal sealed class DataSourceProvider : ValidationRuleBase<DataSource>
{
    protected override IEnumerable<ModelNode<DataSource>> EnumerateElements(ElementContainer container)
    {
        yield return new DataSourceNode();
    }
}
/// <summary>
/// P/Invoke declarations for user32 and gdi32. Under Win32 rules, a DC from GetDC goes back through
/// ReleaseDC, SelectObject returns the object it replaced, and a font from CreateFontIndirectW is
/// freed with DeleteObject once no DC still selects it.
/// </summary>
internal static class NativeGdi
{
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr GetDC(IntPtr hWnd);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

    /// <summary>
    /// In Win32, a table value of zero reads from the start of the font file, and a null buffer
    /// with a size of zero returns the byte count needed.
    /// </summary>
    [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern int GetFontData(IntPtr hdc, uint dwTable, uint dwOffset, byte[] lpvBuffer, int cbData);

    [DllImport("gdi32.dll", SetLastError = true)]
    public static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput,
        IntPtr lpInitData);

    [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

    [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr CreateFontIndirectW([In] LogFont lplf);

    [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

    [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
    public static extern bool DeleteObject(IntPtr hdc);

    [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
    public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

    /// <summary>
    /// Sequential layout that mirrors the Win32 LOGFONT structure, so the field order and types
    /// must not change. Being a class, it is marshalled by reference. CharSet.Auto makes strings
    /// Unicode on NT-family Windows, which matches the W entry point.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public sealed class LogFont
    {
        public int Height;

        public int Width;

        public int Escapement;

        public int Orientation;

        public int Weight;

        public byte Italic;

        public byte Underline;

        public byte StrikeOut;

        public byte FontCharSet;

        public byte OutPrecision;

        public byte ClipPrecision;

        public byte Quality;

        public byte PitchAndFamily;

        /// <summary>
        /// Marshalled inline as a fixed buffer of 32 characters, the LOGFONT face-name length,
        /// including the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string FaceName;

        /// <summary>
        /// Sets every field to zero and the face name to empty. The public constructor leaves
        /// FaceName null instead.
        /// </summary>
        private LogFont(int notUsed)
        {
            Height = 0;
            Width = 0;
            Escapement = 0;
            Orientation = 0;
            Weight = 0;
            Italic = 0;
            Underline = 0;
            StrikeOut = 0;
            FontCharSet = 0;
            OutPrecision = 0;
            ClipPrecision = 0;
            Quality = 0;
            PitchAndFamily = 0;
            FaceName = string.Empty;
        }

        public LogFont()
        {
        }

        /// <summary>
        /// Builds a diagnostic string that uses the Win32 field names.
        /// </summary>
        public override string ToString()
        {
            return "LOGFONT lfHeight: " + Height + "; lfWidth: " + Width + "; lfEscapement: " + Escapement +
                   "; lfOrientation: " 
                   + Orientation + "; lfWeight: " + Weight + "; lfItalic: " + Italic + "; lfUnderline: " 
                   + Underline + "; lfStrikeOut: " + StrikeOut + "; lfCharSet: " + FontCharSet + "; lfOutP"
                   + "recision: " + OutPrecision + "; lfClipPrecision: " + ClipPrecision + "; lfQuality: " +
                   Quality + "; lfPitchAndFamily: " 
                   + PitchAndFamily + "; lfFaceName: " + FaceName;
        }
    }
}
/// <summary>
/// Like the data source provider, yields one new node on every call.
/// </summary>
internal sealed class LabelElementProvider : ValidationRuleBase<LabelElement>
{
    protected override IEnumerable<ModelNode<LabelElement>> EnumerateElements(ElementContainer container)
    {
        yield return new LabelElementNode();
    }
}
/// <summary>
/// Binding adapter whose owner is the chart series handed to the base constructor.
/// </summary>
internal sealed class ChartSeriesAdapter : ModelBindingBase
{
    public ChartSeriesAdapter(ChartSeries series) : base(series)
    {
    }

    public override BindingTarget CreateBindingReference()
    {
        return BindingTarget.ForChartSeries(GetSeries());
    }

    public ChartSeries GetSeries()
    {
        // The cast relies on the owner being that series and throws InvalidCastException
        // otherwise.
        return (ChartSeries)GetOwner();
    }

    public override BindingSiteKind GetSiteKind()
    {
        return BindingSiteKind.ChartSeries;
    }

    /// <summary>
    /// Reports a single dependency: the binding site of the wrapped series.
    /// </summary>
    public override IEnumerable<BindingTarget> GetDependencyTargets()
    {
        yield return BindingTarget.ForBindingSite(GetSeries().BindingSite);
    }
}
internal sealed class LicenseSchema
{
    /// <summary>
    /// Element names are built with the shared namespace given as the second argument. Names with a
    /// leading underscore are built without a namespace.
    /// </summary>
    internal static class LicenseXmlNames
    {
        public const string LicensingHost = "www.vendor.example/licensing";

        public static readonly XName license = XName.Get(ResourceStrings2.DecodeString(1197432104), ResourceStrings2.DecodeString(1197435071));

        public static readonly XName identification = XName.Get(ResourceStrings2.DecodeString(1197432122), ResourceStrings2.DecodeString(1197435071));

        public static readonly XName validity = XName.Get(ResourceStrings2.DecodeString(1197432079), ResourceStrings2.DecodeString(1197435071));

        public static readonly XName subscription = XName.Get(ResourceStrings2.DecodeString(1197432094), ResourceStrings2.DecodeString(1197435071));

        public static readonly XName product = XName.Get(ResourceStrings2.DecodeString(1197432173), ResourceStrings2.DecodeString(1197435071));

        public static readonly XName holder = XName.Get(ResourceStrings2.DecodeString(1197432191), ResourceStrings2.DecodeString(1197435071));

        public static readonly XName details = XName.Get(ResourceStrings2.DecodeString(1197432136), ResourceStrings2.DecodeString(1197435071));

        public static readonly XName _id = XName.Get(ResourceStrings2.DecodeString(1197344902));

        public static readonly XName _code = XName.Get(ResourceStrings2.DecodeString(1197432154));

        public static readonly XName _name = XName.Get(ResourceStrings2.DecodeString(1197369898));

        public static readonly XName _issuedDate = XName.Get(ResourceStrings2.DecodeString(1197432145));

        public static readonly XName _startDate = XName.Get(ResourceStrings2.DecodeString(1197425318));

        public static readonly XName _endDate = XName.Get(ResourceStrings2.DecodeString(1197425334));

        public static readonly XName _address = XName.Get(ResourceStrings2.DecodeString(1197425280));

        public static readonly XName version = XName.Get(ResourceStrings2.DecodeString(1197425298), ResourceStrings2.DecodeString(1197435071));

        public static readonly XName _number = XName.Get(ResourceStrings2.DecodeString(1197425388));

        public static readonly XName licenseParts = XName.Get(ResourceStrings2.DecodeString(1197425401), ResourceStrings2.DecodeString(1197435071));

        public static readonly XName licensePart = XName.Get(ResourceStrings2.DecodeString(1197425356), ResourceStrings2.DecodeString(1197435071));

        public static readonly XName _isFeature = XName.Get(ResourceStrings2.DecodeString(1197425362));

        public static readonly XName _quantiy = XName.Get(ResourceStrings2.DecodeString(1197425196));
    }
}
internal static class XElementExtensions2
{
    /// <summary>
    /// Returns null when the element has no dictionary annotation or the key is absent.
    /// </summary>
    public static ArgumentList? FindAnnotatedValue(this XElement element, string key)
    {
        Dictionary<string, ArgumentList>? annotations = element.Annotation<Dictionary<string, ArgumentList>>();
        if (annotations != null && annotations.ContainsKey(key))
        {
            return annotations[key];
        }

        return null;
    }

    public static string GetAnnotatedString(this XElement element, string key)
    {
        // An annotated value takes priority over reading the element itself.
        ArgumentList? value = FindAnnotatedValue(element, key);
        if (value != null)
        {
            return value.ToString();
        }

        // The fallback passes null for the first and last arguments of the attribute reader.
        return AttributeValueReader.Read(null, element, key, null).ToString();
    }
}
internal sealed partial class ChartTextElement : ShapeStyleBase
{
    /// <summary>
    /// Keys for the keyed property store that holds the character format and the text.
    /// </summary>
    internal static readonly PropertyKey<ChartCharacterFormat> CharacterFormatProperty = new PropertyKey<ChartCharacterFormat>();

    internal static readonly PropertyKey<TextBlock> TextProperty = new PropertyKey<TextBlock>();

    public ChartCharacterFormat CharacterFormat
    {
        // The character format is created on first read, but Text can come back null.
        get => GetOrCreate(CharacterFormatProperty);
        set => SetValue(CharacterFormatProperty, value);
    }

    public TextBlock Text
    {
        get => GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public void SetText(string text)
    {
        // Replaces any existing text block instead of editing it.
        Text = new TextBlock(text);
    }

    public override string ToString()
    {
        // A null Text gives two quote marks, because concatenating null adds nothing.
        return "\"" + Text?.GetPlainText() + "\"";
    }
}
/// <summary>
/// Holds the raw bytes of an embedded font, read from the stream when the loader is built.
/// </summary>
internal sealed class EmbeddedFontLoader : BinaryRecord2
{
    private byte[] bytes;

    public EmbeddedFontLoader(RecordSource source, BinaryDataReader reader) : base(source, "base64")
    {
        Descriptor.Label = "base64";
        // Swaps in the source's container registered under that key, whose Length then decides how
        // many bytes are read.
        Descriptor = source.Containers["base64"];
        ReadFontBytes(reader);
    }

    public void ReadFontBytes(BinaryDataReader reader)
    {
        try
        {
            // A length of zero gives an empty array. Any exception from the reader, such as
            // running out of data, is wrapped in InvalidOperationException with the cause kept as
            // its inner exception.
            int count = Descriptor.Length;
            bytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                bytes[i] = reader.ReadByte();
            }
        }
        catch (Exception exception)
        {
            throw new InvalidOperationException(ErrorMessages.InvalidData(), exception);
        }
    }
}
