namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Represents the formatting properties of a character or a run.
    /// </summary>
    /// <seealso cref="Format" />
    /// <seealso cref="Run" />
    /// <seealso cref="CharacterStyle" />
    [System.Runtime.InteropServices.ComVisible(true)]
    public class CharacterFormat : Format
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacterFormat"/> class.
        /// </summary>
        public CharacterFormat()
        {
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Gets or sets a value indicating whether the content of a run is rendered in all caps.
        /// </summary>
        public bool AllCaps
        {
            get { return this.GetValue<bool>(AllCapsProperty, ValueSource.Normal); }
            set { SetValue(AllCapsProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets the background color (also known as shading) of a run.
        /// </summary>
        public Brush Background
        {
            get { return this.GetValue<Brush>(BackgroundProperty, ValueSource.Normal); }
            set { SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the content of a run is rendered in bold.
        /// </summary>
        public bool Bold
        {
            get { return this.GetValue<bool>(BoldProperty, ValueSource.Normal); }
            set { SetValue(BoldProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets a run's border.
        /// </summary>
        public Border Border
        {
            get { return this.GetValue<Border>(BorderProperty, ValueSource.Normal); }
            set { SetValue(BorderProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the content of a run is rendered with double strikethrough.
        /// </summary>
        public bool DoubleStrikethrough
        {
            get { return this.GetValue<bool>(DoubleStrikethroughProperty, ValueSource.Normal); }
            set { SetValue(DoubleStrikethroughProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets the text color of a run.
        /// </summary>
        public Brush Foreground
        {
            get { return this.GetValue<Brush>(ForegroundProperty, ValueSource.Normal); }
            set { SetValue(ForegroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font of a run.
        /// </summary>
        public FontIdentifier Font
        {
            // Read as a local value only, without inherited fallback, because the font is a
            // composite property whose parts are resolved separately.
            get { return this.GetLocalValue<FontIdentifier>(FontProperty); }
            set { SetValue(FontProperty, value); }
        }

        /// <summary>
        /// Gets or sets the size of the font of a run.
        /// </summary>
        /// <remarks>The font size is specified in typesetter's points.</remarks>
        public double FontSize
        {
            get { return this.GetValue<double>(FontSizeProperty, ValueSource.Normal); }
            set { SetValue(FontSizeProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a run is visible or hidden.
        /// </summary>
        public bool Hidden
        {
            get { return this.GetValue<bool>(HiddenProperty, ValueSource.Normal); }
            set { SetValue(HiddenProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets the background highlighting color of a run.
        /// </summary>
        public Brush Highlight
        {
            get { return this.GetValue<Brush>(HighlightProperty, ValueSource.Normal); }
            set { SetValue(HighlightProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the content of a run is rendered in italic.
        /// </summary>
        public bool Italic
        {
            get { return this.GetValue<bool>(ItalicProperty, ValueSource.Normal); }
            set { SetValue(ItalicProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets a value indicating the minimum point size at which to apply kerning to a run.
        /// </summary>
        /// <remarks>
        /// <para>The kerning is specified in typesetter's points.</para>
        /// </remarks>
        public double Kerning
        {
            get { return this.GetValue<double>(KerningProperty, ValueSource.Normal); }
            set { SetValue(KerningProperty, (object)value); }
        }
        
        /// <summary>
        /// Specifies the language used during proofing for the text in a run.
        /// </summary>
        public System.Globalization.CultureInfo Language
        {
            get { return this.GetValue<System.Globalization.CultureInfo>(LanguageProperty, ValueSource.Normal); }
            set { SetValue(LanguageProperty, value); }
        }

        /// <summary>
        /// Gets or sets the distance to lower or raise the run text of <see cref="CharacterFormat.VerticalPosition"/> property.
        /// </summary>
        public Length VerticalOffset
        {
            get { return this.GetValue<Length>(VerticalOffsetProperty, ValueSource.Normal); }
            set { SetValue(VerticalOffsetProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the languages support bidirectional input text.
        /// </summary>
        public bool Bidi
        {
            get { return this.GetValue<bool>(BidiProperty, ValueSource.Normal); }
            set { SetValue(BidiProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets the scaling of a text run.
        /// </summary>
        public double Scaling
        {
            get { return this.GetValue<double>(ScalingProperty, ValueSource.Normal); }
            set { SetValue(ScalingProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the run text is rendered in small caps.
        /// </summary>
        public bool SmallCaps
        {
            get { return this.GetValue<bool>(SmallCapsProperty, ValueSource.Normal); }
            set { SetValue(SmallCapsProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets the value of spacing between characters in a run.
        /// </summary>
        public Length Spacing
        {
            get { return this.GetValue<Length>(SpacingProperty, ValueSource.Normal); }
            set { SetValue(SpacingProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the run text is rendered with strikethrough.
        /// </summary>
        public bool Strikethrough
        {
            get { return this.GetValue<bool>(StrikethroughProperty, ValueSource.Normal); }
            set { SetValue(StrikethroughProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets the underline color of a run.
        /// </summary>
        public Color UnderlineColor
        {
            get { return this.GetValue<Color>(UnderlineColorProperty, ValueSource.Normal); }
            set { SetValue(UnderlineColorProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets the style of underline applied to a run.
        /// </summary>
        public UnderlineType UnderlineType
        {
            get { return this.GetValue<UnderlineType>(UnderlineTypeProperty, ValueSource.Normal); }
            set { SetValue(UnderlineTypeProperty, (object)value); }
        }

        /// <summary>
        /// Gets or sets the type of vertical-positioning text effects that are applied to the run text.
        /// </summary>
        public CharacterVerticalPosition VerticalPosition
        {
            // Read as a local value only, so the value comes from this format or from its
            // registered default of Baseline.
            get { return this.GetLocalValue<CharacterVerticalPosition>(VerticalPositionProperty); }
            set { SetValue(VerticalPositionProperty, (object)value); }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Gets the core properties such as <see cref="Run.CharacterFormat"/> of a character and its related objects including <see cref="CharacterStyle"/> and <see cref="Document.DefaultCharacterFormat"/>.
        /// </summary>
        /// <param name="run">An object that specifies a run for which to get the properties.</param>
        /// <param name="coreProperty">An object that specifies a core property.</param>
        /// <returns>The value of the property.</returns>
        internal static object ResolveFormat(Run run, PropertyKey coreProperty)
        {
            return ResolveFormat(run, coreProperty, null, null);
        }

        /// <summary>
        /// Gets the core properties such as <see cref="Run.CharacterFormat"/> of a character, its related objects including <see cref="CharacterStyle"/> and <see cref="Document.DefaultCharacterFormat"/>,
        /// and the formatting properties of the specified location (such as the list style, table style, etc.).
        /// </summary>
        /// <param name="run">An object that specifies a run for which to get the properties.</param>
        /// <param name="coreProperty">An object that specifies a core property.</param>
        /// <param name="defaultCoreProperty">An object that specifies an alternative core property to use when the core property is not set.</param>
        /// <param name="locationInfo">An object that specifies some location info.</param>
        /// <returns>The value of the property.</returns>
        internal static object ResolveFormat(Run run, PropertyKey coreProperty, PropertyKey defaultCoreProperty, FormatContext? locationInfo)
        {
            // Resolution order: direct run formatting, the run's character style, the paragraph
            // style (or the document's default paragraph style when the paragraph has none), then
            // the table style, then document defaults. The first source that holds a value wins.
            object val;

            Document doc = run.OwnerDocument;

            val = null;

            if (run.IsSet(Run.CharacterFormatProperty) && Format.TryGetValue<CharacterFormat>(run.CharacterFormat, coreProperty, defaultCoreProperty, ref val))
            {
                return val;
            }

            if (run.Style != null && Format.TryGetStyleValue<CharacterStyle, CharacterFormat>(run.Style, CharacterStyle.CharacterFormatProperty, coreProperty, defaultCoreProperty, ref val))
            {
                return val;
            }

            Paragraph paragraph = run.GetAncestor<Paragraph>();

            // The default paragraph style is used only when the paragraph has no style, not when
            // its style lacks the property.
            if (paragraph != null && paragraph.Style != null)
            {
                if (Format.TryGetStyleValue<ParagraphStyle, CharacterFormat>(paragraph.Style, ParagraphStyle.CharacterFormatProperty, coreProperty, defaultCoreProperty, ref val))
                {
                    return val;
                }
            }
            else if (doc != null && doc.DefaultParagraphStyle != null && Format.TryGetStyleValue<ParagraphStyle, CharacterFormat>(doc.DefaultParagraphStyle, ParagraphStyle.CharacterFormatProperty, coreProperty, defaultCoreProperty, ref val))
            {
                return val;
            }

            // Each earlier step returns as soon as it finds a value, so val is still null here.
            if (val == null)
            {
                Cyledex.Documents.ObjectModel.Tables.TableCell cell = run.GetAncestor<Cyledex.Documents.ObjectModel.Tables.TableCell>();

                if (cell != null)
                {
                    Cyledex.Documents.ObjectModel.Tables.Table table = cell.GetAncestor<Cyledex.Documents.ObjectModel.Tables.Table>();

                    // Conditional table styles use locationInfo to choose which part of the table,
                    // such as a header row, applies.
                    if (table != null && table.Style != null)
                    {
                        if (Cyledex.Documents.ObjectModel.Tables.TableFormat.ApplyConditionalStyles<CharacterFormat>(table, cell, table.Style, Cyledex.Documents.ObjectModel.Tables.TableStyle.CharacterFormatProperty, coreProperty, defaultCoreProperty, locationInfo, ref val))
                        {
                            return val;
                        }
                    }
                    else if (doc != null && doc.DefaultTableStyle != null && Cyledex.Documents.ObjectModel.Tables.TableFormat.ApplyConditionalStyles<CharacterFormat>(table, cell, doc.DefaultTableStyle, Cyledex.Documents.ObjectModel.Tables.TableStyle.CharacterFormatProperty, coreProperty, defaultCoreProperty, locationInfo, ref val))
                    {
                        return val;
                    }
                }
            }

            if (val == null)
            {
                if (doc != null)
                {
                    // With an owning document the document defaults settle the value, so the unset
                    // marker and registered default below are used only for a detached run.
                    return doc.DefaultCharacterFormat.GetValue(coreProperty, defaultCoreProperty, locationInfo);
                }

                // The unset marker lets callers tell "nothing set anywhere" apart from a real
                // default value.
                if (locationInfo.HasValue && locationInfo.Value.UsesUnsetValue())
                {
                    return UnsetValue.Value;
                }

                // Falls back to the alternative property's registered default when one was given.
                if (defaultCoreProperty == null)
                {
                    return DocumentObject.GetDefaultValue(coreProperty);
                }

                return DocumentObject.GetDefaultValue(defaultCoreProperty);
            }

            return val;
        }

        /// <summary>
        /// Gets the core properties such as <see cref="Paragraph.ParagraphMarkCharacterFormat"/> of a character, its related objects including <see cref="ParagraphStyle"/> and <see cref="Document.DefaultCharacterFormat"/>,
        /// and the formatting properties of the specified location (such as the list style, table style, etc.).
        /// </summary>
        /// <param name="paragraph">An object that specifies a paragraph for which to get the properties.</param>
        /// <param name="coreProperty">An object that specifies a core property.</param>
        /// <returns>The value of the property.</returns>
        private static object ResolveParagraphFormat(Paragraph paragraph, PropertyKey coreProperty)
        {
            return ResolveParagraphFormat(paragraph, coreProperty, null, null);
        }

        /// <summary>
        /// Paragraph mark formatting shares the list and mark resolution path.
        /// </summary>
        internal static object ResolveParagraphFormat(Paragraph paragraph, PropertyKey coreProperty, PropertyKey defaultCoreProperty, FormatContext? locationInfo)
        {
            return ResolveListOrMarkFormat(paragraph, coreProperty, defaultCoreProperty, locationInfo);
        }

        /// <summary>
        /// Gets the core properties such as <see cref="Paragraph.ParagraphMarkCharacterFormat"/> of a character, its related objects including <see cref="ParagraphStyle"/> and <see cref="Document.DefaultCharacterFormat"/>,
        /// and the formatting properties of the specified location (such as the list style, table style, etc.).
        /// </summary>
        /// <param name="paragraph">An object that specifies a paragraph for which to get the properties.</param>
        /// <param name="coreProperty">An object that specifies a core property.</param>
        /// <returns>The value of the property.</returns>
        private static object ResolveListOrMarkFormat(Paragraph paragraph, PropertyKey coreProperty)
        {
            return ResolveListOrMarkFormat(paragraph, coreProperty, null, null);
        }

        /// <summary>
        /// Gets the core properties such as <see cref="Paragraph.ParagraphMarkCharacterFormat"/> of a character and its related objects including <see cref="ParagraphStyle"/>,
        /// and the formatting properties of the specified location (such as the list style, table style, etc.).
        /// </summary>
        /// <param name="paragraph">An object that specifies a paragraph for which to get the properties.</param>
        /// <param name="coreProperty">An object that specifies a core property.</param>
        /// <param name="defaultCoreProperty">An object that specifies an alternative core property to use when the core property is not set.</param>
        /// <param name="locationInfo">An object that specifies some location info.</param>
        /// <returns>The value of the property.</returns>
        internal static object ResolveListOrMarkFormat(Paragraph paragraph, PropertyKey coreProperty, PropertyKey defaultCoreProperty, FormatContext? locationInfo)
        {
            // Order: the list level's number format for bullets, the paragraph mark's direct
            // formatting, the paragraph style or default paragraph style, then document defaults.
            // Table styles are not consulted here.
            object val = null;

            if (locationInfo.HasValue)
            {
                // Only bullet and number text takes the list level's character format; other
                // locations skip it.
                if (locationInfo.Value.GetValueSource() == ValueSource.Bullet)
                {
                    // The list level itself is resolved through paragraph formatting, so inherited
                    // list settings also apply.
                    ListLevel level = (ListLevel)ParagraphFormat.ResolveFormat(paragraph, ParagraphFormat.ListLevelProperty, null, null);

                    if (level != null)
                    {
                        CharacterFormat levelNumberFormat = level.NumberCharacterFormat;

                        if (levelNumberFormat != null && Format.TryGetValue<CharacterFormat>(levelNumberFormat, coreProperty, defaultCoreProperty, ref val))
                        {
                            return val;
                        }
                    }
                }
            }

            if (paragraph.IsSet(Paragraph.ParagraphMarkCharacterFormatProperty) && Format.TryGetValue<CharacterFormat>(paragraph.ParagraphMarkCharacterFormat, coreProperty, defaultCoreProperty, ref val))
            {
                return val;
            }

            Document doc = paragraph.OwnerDocument;

            if (paragraph.Style != null)
            {
                if (Format.TryGetStyleValue<ParagraphStyle, CharacterFormat>(paragraph.Style, ParagraphStyle.CharacterFormatProperty, coreProperty, defaultCoreProperty, ref val))
                {
                    return val;
                }
            }
            else if (doc != null && doc.DefaultParagraphStyle != null && Format.TryGetStyleValue<ParagraphStyle, CharacterFormat>(doc.DefaultParagraphStyle, ParagraphStyle.CharacterFormatProperty, coreProperty, defaultCoreProperty, ref val))
            {
                return val;
            }

            if (val != null)
            {
                return val;
            }

            if (doc != null)
            {
                // The location info is not passed on here, so document defaults never return the
                // unset marker on this path.
                return doc.DefaultCharacterFormat.GetValue(coreProperty, defaultCoreProperty, null);
            }

            if (defaultCoreProperty == null)
            {
                return DocumentObject.GetDefaultValue(coreProperty);
            }

            return DocumentObject.GetDefaultValue(defaultCoreProperty);
        }

        /// <summary>
        /// Gets the core properties such as <see cref="CharacterFormat"/> of a character and its parent objects.
        /// </summary>
        /// <param name="coreProperty">An object that specifies a core property.</param>
        /// <param name="defaultCoreProperty">An object that specifies an alternative core property to use when the core property is not set.</param>
        /// <param name="locationInfo">An object that specifies some location info.</param>
        /// <returns>The value of the property.</returns>
        internal override object ResolveValue(PropertyKey coreProperty, PropertyKey defaultCoreProperty, FormatContext? locationInfo)
        {
            // How the value is resolved depends on what owns this format: a style, a paragraph, or
            // anything else, which uses only the values set on this format.
            object val;

            // Style formats fall back only to their own style chain and then the document
            // defaults, never to a paragraph or table.
            if (GetOwner() is CharacterStyle)
            {
                val = null;

                Format.TryGetStyleValue<CharacterStyle, CharacterFormat>((CharacterStyle)GetOwner(), CharacterStyle.CharacterFormatProperty, coreProperty, defaultCoreProperty, ref val);

                if (val != null)
                {
                    return val;
                }

                if (OwnerDocument != null)
                {
                    return OwnerDocument.DefaultCharacterFormat.GetValue(coreProperty, defaultCoreProperty, locationInfo);
                }
                if (defaultCoreProperty == null)
                {
                    return DocumentObject.GetDefaultValue(coreProperty);
                }
                return DocumentObject.GetDefaultValue(defaultCoreProperty);
            }

            if (GetOwner() is ParagraphStyle)
            {
                val = null;

                // Reads through ParagraphStyle.CharacterFormatProperty because the owner is a
                // paragraph style.
                Format.TryGetStyleValue<ParagraphStyle, CharacterFormat>((ParagraphStyle)GetOwner(), ParagraphStyle.CharacterFormatProperty, coreProperty, defaultCoreProperty, ref val);

                if (val != null)
                {
                    return val;
                }

                if (OwnerDocument != null)
                {
                    return OwnerDocument.DefaultCharacterFormat.GetValue(coreProperty, defaultCoreProperty, locationInfo);
                }
                if (defaultCoreProperty == null)
                {
                    return DocumentObject.GetDefaultValue(coreProperty);
                }
                return DocumentObject.GetDefaultValue(defaultCoreProperty);
            }

            // Formats owned by a paragraph are its paragraph mark formatting, so they follow the
            // list and mark resolution order.
            if (GetOwner() is Paragraph)
            {
                return ResolveParagraphFormat((Paragraph)GetOwner(), coreProperty, defaultCoreProperty, locationInfo);
            }
            // Other owners, such as runs, look only at their own set values here; the full run
            // chain is in ResolveFormat.
            val = null;

            Format.TryGetValue<CharacterFormat>(this, coreProperty, defaultCoreProperty, ref val);

            if (val == null)
            {
                // The unset marker is only returned when the caller's location asks for it;
                // otherwise the registered default is used.
                if (locationInfo.HasValue)
                {
                    if (locationInfo.Value.UsesUnsetValue())
                    {
                        return UnsetValue.Value;
                    }
                }
                if (defaultCoreProperty == null)
                {
                    return DocumentObject.GetDefaultValue(coreProperty);
                }

                return DocumentObject.GetDefaultValue(defaultCoreProperty);
            }
            return val;
        }

        #endregion methods

        #region automatic properties

        /// <summary>
        /// Metadata of the <see cref="AllCaps"/> property.
        /// </summary>
        private static readonly PropertyKey AllCapsProperty =
            DocumentObject.RegisterProperty<CharacterFormat, bool>(format => format.AllCaps, false);

        /// <summary>
        /// Metadata of the <see cref="Background"/> property.
        /// </summary>
        private static readonly PropertyKey BackgroundProperty =
            DocumentObject.RegisterProperty<CharacterFormat, Brush>(format => format.Background, null);

        /// <summary>
        /// Metadata of the <see cref="Bold"/> property.
        /// </summary>
        private static readonly PropertyKey BoldProperty =
            DocumentObject.RegisterProperty<CharacterFormat, bool>(format => format.Bold, false);

        /// <summary>
        /// Metadata of the <see cref="Border"/> property.
        /// </summary>
        private static readonly PropertyKey BorderProperty =
            DocumentObject.RegisterProperty<CharacterFormat, Border>(
                format => format.Border, Cyledex.Documents.ObjectModel.Border.None);

        /// <summary>
        /// Metadata of the <see cref="DoubleStrikethrough"/> property.
        /// </summary>
        private static readonly PropertyKey DoubleStrikethroughProperty =
            DocumentObject.RegisterProperty<CharacterFormat, bool>(format => format.DoubleStrikethrough, false);

        /// <summary>
        /// Metadata of the <see cref="Foreground"/> property.
        /// </summary>
        private static readonly PropertyKey ForegroundProperty =
            DocumentObject.RegisterProperty<CharacterFormat, Brush>(format => format.Foreground, null);

        /// <summary>
        /// Metadata of the <see cref="Font"/> property.
        /// </summary>
        private static readonly PropertyKey FontProperty =
            DocumentObject.RegisterProperty<CharacterFormat, FontIdentifier>(
                format => format.Font, owner => new FontIdentifier(), FormatFlags.CompositeFormatProperty);

        /// <summary>
        /// Metadata of the <see cref="FontSize"/> property.
        /// </summary>
        private static readonly PropertyKey FontSizeProperty =
            DocumentObject.RegisterProperty<CharacterFormat, double>(format => format.FontSize, 10);

        /// <summary>
        /// Metadata of the <see cref="Hidden"/> property.
        /// </summary>
        private static readonly PropertyKey HiddenProperty =
            DocumentObject.RegisterProperty<CharacterFormat, bool>(format => format.Hidden, false);

        /// <summary>
        /// Metadata of the <see cref="Highlight"/> property.
        /// </summary>
        private static readonly PropertyKey HighlightProperty =
            DocumentObject.RegisterProperty<CharacterFormat, Brush>(format => format.Highlight, null);

        /// <summary>
        /// Metadata of the <see cref="Italic"/> property.
        /// </summary>
        private static readonly PropertyKey ItalicProperty =
            DocumentObject.RegisterProperty<CharacterFormat, bool>(format => format.Italic, false);

        /// <summary>
        /// Metadata of the <see cref="Kerning"/> property.
        /// </summary>
        private static readonly PropertyKey KerningProperty =
            DocumentObject.RegisterProperty<CharacterFormat, double>(format => format.Kerning, double.MaxValue);

        /// <summary>
        /// Metadata of the <see cref="Language"/> property.
        /// </summary>
        private static readonly PropertyKey LanguageProperty =
            DocumentObject.RegisterProperty<CharacterFormat, System.Globalization.CultureInfo>(
                format => format.Language, null);

        /// <summary>
        /// Metadata of the <see cref="VerticalOffset"/> property.
        /// </summary>
        private static readonly PropertyKey VerticalOffsetProperty =
            DocumentObject.RegisterProperty<CharacterFormat, Length>(
                format => format.VerticalOffset, Length.Zero);

        /// <summary>
        /// Metadata of the <see cref="Bidi"/> property.
        /// </summary>
        private static readonly PropertyKey BidiProperty =
            DocumentObject.RegisterProperty<CharacterFormat, bool>(format => format.Bidi, false);

        /// <summary>
        /// Metadata of the <see cref="Scaling"/> property.
        /// </summary>
        private static readonly PropertyKey ScalingProperty =
            DocumentObject.RegisterProperty<CharacterFormat, double>(format => format.Scaling, 1);

        /// <summary>
        /// Metadata of the <see cref="SmallCaps"/> property.
        /// </summary>
        private static readonly PropertyKey SmallCapsProperty =
            DocumentObject.RegisterProperty<CharacterFormat, bool>(format => format.SmallCaps, false);

        /// <summary>
        /// Metadata of the <see cref="Spacing"/> property.
        /// </summary>
        private static readonly PropertyKey SpacingProperty =
            DocumentObject.RegisterProperty<CharacterFormat, Length>(
                format => format.Spacing, Length.Zero);

        /// <summary>
        /// Metadata of the <see cref="Strikethrough"/> property.
        /// </summary>
        private static readonly PropertyKey StrikethroughProperty =
            DocumentObject.RegisterProperty<CharacterFormat, bool>(format => format.Strikethrough, false);

        /// <summary>
        /// Metadata of the <see cref="UnderlineColor"/> property.
        /// </summary>
        private static readonly PropertyKey UnderlineColorProperty =
            DocumentObject.RegisterProperty<CharacterFormat, Color>(
                format => format.UnderlineColor, Color.Empty);

        /// <summary>
        /// Metadata of the <see cref="UnderlineType"/> property.
        /// </summary>
        private static readonly PropertyKey UnderlineTypeProperty =
            DocumentObject.RegisterProperty<CharacterFormat, UnderlineType>(format => format.UnderlineType,
                Cyledex.Documents.ObjectModel.UnderlineType.None);

        /// <summary>
        /// Metadata of the <see cref="VerticalPosition"/> property.
        /// </summary>
        private static readonly PropertyKey VerticalPositionProperty =
            DocumentObject.RegisterProperty<CharacterFormat, CharacterVerticalPosition>(
                format => format.VerticalPosition,
                Cyledex.Documents.ObjectModel.CharacterVerticalPosition.Baseline);

        #endregion automatic properties

    }
}
