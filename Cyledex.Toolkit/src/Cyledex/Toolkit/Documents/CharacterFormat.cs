/*
 * Character formatting with a cascading lookup: each property getter asks for an effective value,
 * and the static resolvers walk the document tree to find it. For a run the chain is direct
 * formatting, the run's character style, the paragraph style, the enclosing table's style, the
 * document default character format and finally the registered default. Paragraph marks and bullet
 * numbers use a shorter chain with no run or table stages. ResolveEffectiveValue picks the chain
 * from the object that owns this format: a character style, a paragraph style, a paragraph, or
 * something else.
 */
using System.Globalization;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    [ComVisible(true)]
    public partial class CharacterFormat : Format
    {
        public CharacterFormat()
        {
        }

        /// <summary>
        /// Every property follows one pattern: the getter casts what GetEffectiveValue returns for
        /// the property key, with no alternative key and no context, and the setter stores a local
        /// value through SetValue.
        /// </summary>
        public bool AllCaps
        {
            get { return (bool)GetEffectiveValue(AllCapsProperty, null, null); }
            set { SetValue(AllCapsProperty, value); }
        }

        public Brush Background
        {
            get { return (Brush)GetEffectiveValue(TextBackgroundProperty, null, null); }
            set { SetValue(TextBackgroundProperty, value); }
        }

        public bool Bold
        {
            get { return (bool)GetEffectiveValue(BoldProperty, null, null); }
            set { SetValue(BoldProperty, value); }
        }

        public Border Border
        {
            get { return (Border)GetEffectiveValue(BorderProperty, null, null); }
            set { SetValue(BorderProperty, value); }
        }

        public bool DoubleStrikethrough
        {
            get { return (bool)GetEffectiveValue(DoubleStrikethroughProperty, null, null); }
            set { SetValue(DoubleStrikethroughProperty, value); }
        }

        public Brush Foreground
        {
            get { return (Brush)GetEffectiveValue(ForegroundProperty, null, null); }
            set { SetValue(ForegroundProperty, value); }
        }

        public FontIdentifier Font
        {
            get { return (FontIdentifier)GetEffectiveValue(FontIdentifierProperty, null, null); }
            set { SetValue(FontIdentifierProperty, value); }
        }

        public double FontSize
        {
            get { return (double)GetEffectiveValue(FontSizeProperty, null, null); }
            set { SetValue(FontSizeProperty, value); }
        }

        public bool Hidden
        {
            get { return (bool)GetEffectiveValue(HiddenProperty, null, null); }
            set { SetValue(HiddenProperty, value); }
        }

        public Brush Highlight
        {
            get { return (Brush)GetEffectiveValue(HighlightProperty, null, null); }
            set { SetValue(HighlightProperty, value); }
        }

        public bool Italic
        {
            get { return (bool)GetEffectiveValue(ItalicProperty, null, null); }
            set { SetValue(ItalicProperty, value); }
        }

        public double Kerning
        {
            get { return (double)GetEffectiveValue(KerningProperty, null, null); }
            set { SetValue(KerningProperty, value); }
        }

        public CultureInfo Language
        {
            get { return (CultureInfo)GetEffectiveValue(CultureProperty, null, null); }
            set { SetValue(CultureProperty, value); }
        }

        /// <summary>
        /// Stored under BaselineOffsetProperty; CharacterBox.GetVerticalOffset reads its Points and
        /// negates them.
        /// </summary>
        public Length VerticalOffset
        {
            get { return (Length)GetEffectiveValue(BaselineOffsetProperty, null, null); }
            set { SetValue(BaselineOffsetProperty, value); }
        }

        public bool Bidi
        {
            get { return (bool)GetEffectiveValue(BidiProperty, null, null); }
            set { SetValue(BidiProperty, value); }
        }

        public double Scaling
        {
            get { return (double)GetEffectiveValue(FormatTextScaleProperty, null, null); }
            set { SetValue(FormatTextScaleProperty, value); }
        }

        public bool SmallCaps
        {
            get { return (bool)GetEffectiveValue(SmallCapsProperty, null, null); }
            set { SetValue(SmallCapsProperty, value); }
        }

        public Length Spacing
        {
            get { return (Length)GetEffectiveValue(CharacterSpacingProperty, null, null); }
            set { SetValue(CharacterSpacingProperty, value); }
        }

        public bool Strikethrough
        {
            get { return (bool)GetEffectiveValue(StrikethroughProperty, null, null); }
            set { SetValue(StrikethroughProperty, value); }
        }

        public Brush UnderlineBrush
        {
            get { return (Brush)GetEffectiveValue(UnderlineBrushProperty, null, null); }
            set { SetValue(UnderlineBrushProperty, value); }
        }

        public UnderlineType UnderlineType
        {
            get { return (UnderlineType)GetEffectiveValue(UnderlineTypeProperty, null, null); }
            set { SetValue(UnderlineTypeProperty, value); }
        }

        public CharacterVerticalPosition VerticalPosition
        {
            get { return (CharacterVerticalPosition)GetEffectiveValue(CharacterVerticalPositionProperty, null, null); }
            set { SetValue(CharacterVerticalPositionProperty, value); }
        }

        /// <summary>
        /// Passes no alternative key and no resolve context, so the DefaultValues.Instance path in
        /// the full overload is never taken.
        /// </summary>
        internal static object ResolveRunValue(Run run, FormatOverride property)
        {
            return ResolveRunValue(run, property, null, null);
        }

        /// <summary>
        /// Returns the first value found along the run chain; a Try call that returns true ends the
        /// search at once. A run with no owner document skips the document stages and falls back to
        /// either the DefaultValues.Instance marker, when the context asks for unresolved values to
        /// be marked, or the registered default.
        /// </summary>
        internal static object ResolveRunValue(Run run, FormatOverride property, FormatOverride alternativeProperty, ResolveContext? context)
        {
            Document document = run.OwnerDocument;
            object result = null;

            // Direct formatting is consulted only when the run has a CharacterFormat value set
            // locally.
            if (run.IsValueSet(Run.CharacterFormatProperty) && Format.TryGetFormatValue<CharacterFormat>(run.CharacterFormat, property, alternativeProperty, ref result))
            {
                return result;
            }

            // The run's character style is searched next, using the Style.BaseFormat key.
            if (run.Style != null && Format.TryGetStyleFormatValue<CharacterStyle, CharacterFormat>(run.Style, Style.BaseFormat, property, alternativeProperty, ref result))
            {
                return result;
            }

            // The document's default paragraph style is consulted only when there is no enclosing
            // paragraph or that paragraph has no style. A paragraph style that lacks the value
            // does not fall through to the default paragraph style.
            Paragraph paragraph = run.GetAncestor<Paragraph>();
            if (paragraph != null && paragraph.Style != null)
            {
                if (Format.TryGetStyleFormatValue<ParagraphStyle, CharacterFormat>(paragraph.Style, ParagraphStyle.CharacterFormatProperty, property, alternativeProperty, ref result))
                {
                    return result;
                }
            }
            else if (document != null && document.DefaultParagraphStyle != null &&
                Format.TryGetStyleFormatValue<ParagraphStyle, CharacterFormat>(document.DefaultParagraphStyle, ParagraphStyle.CharacterFormatProperty, property, alternativeProperty, ref result))
            {
                return result;
            }

            // Table styles come after paragraph styles, so a value from a paragraph style wins
            // over the table style of the cell that holds the run. This stage is skipped if an
            // earlier Try call left a value in result.
            if (result == null)
            {
                Tables.TableCell cell = run.GetAncestor<Tables.TableCell>();
                if (cell != null)
                {
                    Tables.Table table = cell.GetAncestor<Tables.Table>();
                    // Same rule as for paragraphs: the default table style applies only when there
                    // is no Table ancestor or the table has no style, and table may then be null
                    // in the call. Among the style lookups, only these receive the context.
                    if (table != null && table.Style != null)
                    {
                        if (Tables.TableFormat.TryGetTableStyleFormatValue<CharacterFormat>(table, cell, table.Style, Tables.TableStyle.CharacterFormatProperty, property, alternativeProperty, context, ref result))
                        {
                            return result;
                        }
                    }
                    else if (document != null && document.DefaultTableStyle != null &&
                        Tables.TableFormat.TryGetTableStyleFormatValue<CharacterFormat>(table, cell, document.DefaultTableStyle, Tables.TableStyle.CharacterFormatProperty, property, alternativeProperty, context, ref result))
                    {
                        return result;
                    }
                }
            }

            // If any earlier Try call stored a value in result without returning true, that value
            // is used ahead of the document defaults.
            if (result != null)
            {
                return result;
            }

            // With an owner document the search always ends here and the context is passed on, so
            // the marker below is reachable only for runs outside a document.
            if (document != null)
            {
                return document.DefaultCharacterFormat.GetEffectiveValue(property, alternativeProperty, context);
            }

            // When the caller asks for unresolved values to be marked, it gets the shared
            // DefaultValues.Instance marker instead of a concrete default.
            if (context.HasValue && context.Value.GetMarkUnresolved())
            {
                return DefaultValues.Instance;
            }

            // Registered default; when an alternative key is given, its default is used instead of
            // the primary key's.
            return alternativeProperty == null
                ? DocumentObject.GetDefaultValue(property)
                : DocumentObject.GetDefaultValue(alternativeProperty);
        }

        private static object ResolveParagraphValue(Paragraph paragraph, FormatOverride property)
        {
            return ResolveParagraphValue(paragraph, property, null, null);
        }

        /// <summary>
        /// Paragraph values resolve exactly as paragraph-mark values.
        /// </summary>
        internal static object ResolveParagraphValue(Paragraph paragraph, FormatOverride property, FormatOverride alternativeProperty, ResolveContext? context)
        {
            return ResolveParagraphMarkValue(paragraph, property, alternativeProperty, context);
        }

        private static object ResolveParagraphMarkValue(Paragraph paragraph, FormatOverride property)
        {
            return ResolveParagraphMarkValue(paragraph, property, null, null);
        }

        /// <summary>
        /// Resolves character formatting for a paragraph's mark, or for its list number when the
        /// context is in Bullet mode. The order is: the list level number format (Bullet mode
        /// only), the mark's own format, the paragraph style or the default paragraph style, any
        /// value left in result, the document default, then the registered default. It has no table
        /// stage and never returns the DefaultValues.Instance marker.
        /// </summary>
        internal static object ResolveParagraphMarkValue(Paragraph paragraph, FormatOverride property, FormatOverride alternativeProperty, ResolveContext? context)
        {
            object result = null;

            // In Bullet mode the list level's NumberCharacterFormat wins over every other source;
            // a paragraph with no list level, or a level with no number format, falls through to
            // the normal chain.
            if (context.HasValue && context.Value.GetResolveMode() == CharacterFormatResolveMode.Bullet)
            {
                ListLevel listLevel = (ListLevel)ParagraphFormat.ResolveParagraphValue(paragraph, ParagraphFormat.ParagraphListLevelProperty, null, null);
                if (listLevel != null)
                {
                    CharacterFormat numberFormat = listLevel.NumberCharacterFormat;
                    if (numberFormat != null && Format.TryGetFormatValue<CharacterFormat>(numberFormat, property, alternativeProperty, ref result))
                    {
                        return result;
                    }
                }
            }

            if (paragraph.IsValueSet(Paragraph.ParagraphMarkCharacterFormatProperty) &&
                Format.TryGetFormatValue<CharacterFormat>(paragraph.ParagraphMarkCharacterFormat, property, alternativeProperty, ref result))
            {
                return result;
            }

            Document document = paragraph.OwnerDocument;
            // As for runs, the default paragraph style is consulted only when the paragraph has no
            // style of its own.
            if (paragraph.Style != null)
            {
                if (Format.TryGetStyleFormatValue<ParagraphStyle, CharacterFormat>(paragraph.Style, ParagraphStyle.CharacterFormatProperty, property, alternativeProperty, ref result))
                {
                    return result;
                }
            }
            else if (document != null && document.DefaultParagraphStyle != null &&
                Format.TryGetStyleFormatValue<ParagraphStyle, CharacterFormat>(document.DefaultParagraphStyle, ParagraphStyle.CharacterFormatProperty, property, alternativeProperty, ref result))
            {
                return result;
            }

            if (result != null)
            {
                return result;
            }

            if (document != null)
            {
                // The caller's context is not forwarded, so the document default is resolved with
                // a null context.
                return document.DefaultCharacterFormat.GetEffectiveValue(property, alternativeProperty, null);
            }

            return alternativeProperty == null
                ? DocumentObject.GetDefaultValue(property)
                : DocumentObject.GetDefaultValue(alternativeProperty);
        }

        /// <summary>
        /// Chooses the lookup chain from the object that owns this format. A format owned by a
        /// character or paragraph style resolves through that style and then the document default.
        /// A paragraph's format resolves as its mark. Any other owner looks only at values set on
        /// this format.
        /// </summary>
        internal override object ResolveEffectiveValue(FormatOverride property, FormatOverride alternativeProperty, ResolveContext? context)
        {
            if (GetParentObject() is CharacterStyle characterStyle)
            {
                object styleResult = null;
                // The Try return value is ignored; a non-null result is the test for success.
                Format.TryGetStyleFormatValue<CharacterStyle, CharacterFormat>(characterStyle, Style.BaseFormat, property, alternativeProperty, ref styleResult);
                if (styleResult != null)
                {
                    return styleResult;
                }

                if (OwnerDocument != null)
                {
                    return OwnerDocument.DefaultCharacterFormat.GetEffectiveValue(property, alternativeProperty, context);
                }

                return alternativeProperty == null
                    ? DocumentObject.GetDefaultValue(property)
                    : DocumentObject.GetDefaultValue(alternativeProperty);
            }

            if (GetParentObject() is ParagraphStyle paragraphStyle)
            {
                object styleResult = null;
                Format.TryGetStyleFormatValue<ParagraphStyle, CharacterFormat>(paragraphStyle, ParagraphStyle.CharacterFormatProperty, property, alternativeProperty, ref styleResult);
                if (styleResult != null)
                {
                    return styleResult;
                }

                if (OwnerDocument != null)
                {
                    return OwnerDocument.DefaultCharacterFormat.GetEffectiveValue(property, alternativeProperty, context);
                }

                return alternativeProperty == null
                    ? DocumentObject.GetDefaultValue(property)
                    : DocumentObject.GetDefaultValue(alternativeProperty);
            }

            if (GetParentObject() is Paragraph paragraph)
            {
                return ResolveParagraphValue(paragraph, property, alternativeProperty, context);
            }

            // The owner is neither a style nor a paragraph, so only values set on this format
            // count and there is no document default stage.
            object result = null;
            Format.TryGetFormatValue<CharacterFormat>(this, property, alternativeProperty, ref result);
            if (result != null)
            {
                return result;
            }

            if (context.HasValue && context.Value.GetMarkUnresolved())
            {
                return DefaultValues.Instance;
            }

            return alternativeProperty == null
                ? DocumentObject.GetDefaultValue(property)
                : DocumentObject.GetDefaultValue(alternativeProperty);
        }
    }
}
