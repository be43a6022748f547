using System.Globalization;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Represents directly applied formatting (character-level formatting).
    /// </summary>
    public class CharacterFormat : Format
    {
        /// <summary>
        /// Gets or sets a value indicating whether text is formatted as all capital letters. 
        /// </summary>
        public bool AllCaps
        {
            // Every getter here resolves in Normal mode, so reading a property never consults
            // list-bullet formatting; only callers passing Bullet through ContextFlags reach the
            // list level's number format.
            get { return this.GetCharacterValue<bool>(AllCapsKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(AllCapsKey, value); }
        }

        /// <summary>
        /// The last argument is the built-in default returned once no format, style or document
        /// default supplies a value, so changing it changes every run that sets nothing.
        /// </summary>
        internal static readonly PropertyKey<bool> AllCapsKey =
            CreateProperty<CharacterFormat, bool>(obj => obj.AllCaps, false);

        /// <summary>
        /// Gets or sets a background <see cref="Brush"/> used as a shading for the text.
        /// </summary>
        public Brush Background
        {
            get { return this.GetCharacterValue<Brush>(BackgroundKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(BackgroundKey, value); }
        }

        internal static readonly PropertyKey<Brush> BackgroundKey =
            CreateProperty<CharacterFormat, Brush>(obj => obj.Background, null);

        /// <summary>
        /// Gets or sets a value that indicates whether text is formatted bold. 
        /// </summary>
        public bool Bold
        {
            get { return this.GetCharacterValue<bool>(BoldKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(BoldKey, value); }
        }

        internal static readonly PropertyKey<bool> BoldKey =
            CreateProperty<CharacterFormat, bool>(obj => obj.Bold, false);

        /// <summary>
        /// Gets or sets a value that indicates specifications for identifying border box around a range of text.
        /// </summary>
        public Border Border
        {
            get { return this.GetCharacterValue<Border>(BorderKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(BorderKey, value); }
        }

        internal static readonly PropertyKey<Border> BorderKey =
            CreateProperty<CharacterFormat, Border>(obj => obj.Border, Border.None);

        /// <summary>
        /// Gets or sets a value indicating whether text has double strikethroughs applied.
        /// </summary>
        public bool DoubleStrikethrough
        {
            get { return this.GetCharacterValue<bool>(DoubleStrikethroughKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(DoubleStrikethroughKey, value); }
        }

        internal static readonly PropertyKey<bool> DoubleStrikethroughKey =
            CreateProperty<CharacterFormat, bool>(obj => obj.DoubleStrikethrough, false);

        /// <summary>
        /// Gets or sets a <see cref="Brush"/> used for the foreground (text color) of one or more objects.
        /// </summary>
        public Brush Foreground
        {
            get { return this.GetCharacterValue<Brush>(ForegroundKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(ForegroundKey, value); }
        }

        internal static readonly PropertyKey<Brush> ForegroundKey =
            CreateProperty<CharacterFormat, Brush>(obj => obj.Foreground, null);

        /// <summary>
        /// Gets or sets the font family of the text. 
        /// </summary>
        public string FontName
        {
            // The font of the text is held per script in Font (as the reader and writer keep it);
            // this is its ASCII (else other) font, with FontNameKey's default when none is set.
            get
            {
                FontIdentifier font = Font;
                string name = font == null ? null : (font.FontNameAscii ?? font.FontNameOther);
                return name ?? GetPropertyDefault(FontNameKey);
            }
            set { Font = new FontIdentifier(value); }
        }

        /// <summary>
        /// Gets or sets the fonts of the text, one per script (ASCII, other, East Asian,
        /// complex script). Merged from Cyledex.Documents' CharacterFormat.
        /// </summary>
        public FontIdentifier Font
        {
            // A format of its own (not yet part of a document) hands out its own font group, created
            // on first use, so its script fonts can be set one by one (format.Font.FontNameAscii = ...).
            get
            {
                if (HasValue(FontProperty) || GetParent() == null)
                    return GetValue(FontProperty);
                return this.GetCharacterValue<FontIdentifier>(FontProperty, CharacterFormatResolveMode.Normal);
            }
            set { SetValue(FontProperty, value); }
        }

        internal static readonly PropertyKey<FontIdentifier> FontProperty =
            CreateProperty<CharacterFormat, FontIdentifier>(obj => obj.Font, obj => new FontIdentifier(), PropertyKind.CompositeFormatProperty);

        /// <summary>
        /// Unset text with no document, style or default font falls back to this font name, so
        /// renaming it changes layout for such text.
        /// </summary>
        internal static readonly PropertyKey<string> FontNameKey =
            CreateProperty<CharacterFormat, string>(obj => obj.FontName, "Calibri");

        /// <summary>
        /// Gets or sets the size of the text in points.
        /// </summary>
        public double FontSize
        {
            get { return this.GetCharacterValue<double>(FontSizeKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(FontSizeKey, value); }
        }

        /// <summary>
        /// Sizes are in points; a run with nothing set anywhere renders at 10.0 points.
        /// </summary>
        internal static readonly PropertyKey<double> FontSizeKey =
            CreateProperty<CharacterFormat, double>(obj => obj.FontSize, 10.0);

        /// <summary>
        /// Gets or sets a value that indicates whether text is marked as hidden in the document.
        /// </summary>
        public bool Hidden
        {
            get { return this.GetCharacterValue<bool>(HiddenKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(HiddenKey, value); }
        }

        /// <summary>
        /// Unlike the other keys, no default is passed here, so the built-in value for Hidden is
        /// whatever CreateProperty uses when none is given.
        /// </summary>
        internal static readonly PropertyKey<bool> HiddenKey =
            CreateProperty<CharacterFormat, bool>(obj => obj.Hidden);

        /// <summary>
        /// Gets or sets a value indicating whether text is highlighted.
        /// </summary>
        public Brush Highlight
        {
            get { return this.GetCharacterValue<Brush>(HighlightKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(HighlightKey, value); }
        }

        internal static readonly PropertyKey<Brush> HighlightKey =
            CreateProperty<CharacterFormat, Brush>(obj => obj.Highlight, null);

        /// <summary>
        /// Gets or sets a value indicating whether text is italicized.
        /// </summary>
        public bool Italic
        {
            get { return this.GetCharacterValue<bool>(ItalicKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(ItalicKey, value); }
        }

        internal static readonly PropertyKey<bool> ItalicKey =
            CreateProperty<CharacterFormat, bool>(obj => obj.Italic, false);

        /// <summary>
        /// Gets or sets a value that indicates whether kerning is on or off for this font.
        /// The text is kerned when the character spacing is changed. 
        /// </summary>
        public bool Kerning
        {
            get { return this.GetCharacterValue<bool>(KerningKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(KerningKey, value); }
        }

        internal static readonly PropertyKey<bool> KerningKey =
            CreateProperty<CharacterFormat, bool>(obj => obj.Kerning, false);

        /// <summary>
        /// Gets or sets the culture information of a specific start location for the object.
        /// </summary>
        public CultureInfo Language
        {
            get { return this.GetCharacterValue<CultureInfo>(LanguageKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(LanguageKey, value); }
        }

        internal static readonly PropertyKey<CultureInfo> LanguageKey =
            CreateProperty<CharacterFormat, CultureInfo>(obj => obj.Language, null);

        /// <summary>
        /// Gets or sets the amount that text baseline gets raised or lowered
        /// by using the <see cref="Subscript"/> or <see cref="Superscript"/> properties.
        /// </summary>
        public Length Position
        {
            get { return this.GetCharacterValue<Length>(PositionKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(PositionKey, value); }
        }

        internal static readonly PropertyKey<Length> PositionKey =
            CreateProperty<CharacterFormat, Length>(obj => obj.Position, Length.Zero);

        /// <summary>
        /// Gets or sets whether character is put on a Complex Script side of layout in bi-directional text. 
        /// </summary>
        public bool RightToLeft
        {
            get { return this.GetCharacterValue<bool>(RightToLeftKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(RightToLeftKey, value); }
        }

        internal static readonly PropertyKey<bool> RightToLeftKey =
            CreateProperty<CharacterFormat, bool>(obj => obj.RightToLeft, false);

        /// <summary>
        /// Gets or sets the percentage horizontal scaling factor of the text.
        /// </summary>
        public int Scaling
        {
            get { return this.GetCharacterValue<int>(ScalingKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(ScalingKey, value); }
        }

        /// <summary>
        /// Scaling is a whole-number percentage, so 100 means unscaled and 150 means text drawn one
        /// and a half times as wide.
        /// </summary>
        internal static readonly PropertyKey<int> ScalingKey =
            CreateProperty<CharacterFormat, int>(obj => obj.Scaling, 100);

        /// <summary>
        /// Gets or sets a value indicating whether text is formatted as small capital letters. 
        /// </summary>
        public bool SmallCaps
        {
            get { return this.GetCharacterValue<bool>(SmallCapsKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(SmallCapsKey, value); }
        }

        internal static readonly PropertyKey<bool> SmallCapsKey =
            CreateProperty<CharacterFormat, bool>(obj => obj.SmallCaps, false);

        /// <summary>
        /// Gets or sets the amount of space in points between characters
        /// that is added when the document is printed.
        /// </summary>
        public Length Spacing
        {
            get { return this.GetCharacterValue<Length>(SpacingKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(SpacingKey, value); }
        }

        internal static readonly PropertyKey<Length> SpacingKey =
            CreateProperty<CharacterFormat, Length>(obj => obj.Spacing, Length.Zero);

        /// <summary>
        /// Gets or sets a value indicating whether text has a line drawn through it.
        /// </summary>
        public bool Strikethrough
        {
            get { return this.GetCharacterValue<bool>(StrikethroughKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(StrikethroughKey, value); }
        }

        internal static readonly PropertyKey<bool> StrikethroughKey =
            CreateProperty<CharacterFormat, bool>(obj => obj.Strikethrough, false);

        /// <summary>
        /// Gets or sets a value indicating whether text is formatted like subscript.
        /// </summary>
        public bool Subscript
        {
            get { return this.GetCharacterValue<bool>(SubscriptKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(SubscriptKey, value); }
        }

        internal static readonly PropertyKey<bool> SubscriptKey =
            CreateProperty<CharacterFormat, bool>(obj => obj.Subscript, false);

        /// <summary>
        /// Gets or sets a value indicating whether text is formatted like superscript.
        /// </summary>
        public bool Superscript
        {
            get { return this.GetCharacterValue<bool>(SuperscriptKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(SuperscriptKey, value); }
        }

        internal static readonly PropertyKey<bool> SuperscriptKey =
            CreateProperty<CharacterFormat, bool>(obj => obj.Superscript, false);

        /// <summary>
        /// Gets or sets the color of underline applied to a text.
        /// </summary>
        public Color UnderlineColor
        {
            get { return this.GetCharacterValue<Color>(UnderlineColorKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(UnderlineColorKey, value); }
        }

        internal static readonly PropertyKey<Color> UnderlineColorKey =
            CreateProperty<CharacterFormat, Color>(obj => obj.UnderlineColor, Color.Empty);

        /// <summary>
        /// Gets or sets the type of underline (if any) applied to a text.
        /// </summary>
        public UnderlineType UnderlineType
        {
            get { return this.GetCharacterValue<UnderlineType>(UnderlineTypeKey, CharacterFormatResolveMode.Normal); }
            set { SetValue(UnderlineTypeKey, value); }
        }

        internal static readonly PropertyKey<UnderlineType> UnderlineTypeKey =
            CreateProperty<CharacterFormat, UnderlineType>(obj => obj.UnderlineType, UnderlineType.None);

        /// <summary>
        /// Resolves with no fallback store and no options, so the last step falls back to the
        /// built-in default held by overridesStore.
        /// </summary>
        internal static object ResolveRunFormat(Run run, FormatContext overridesStore)
        {
            return ResolveRunFormatFull(run, overridesStore, null, null);
        }


        /// <summary>
        /// Lookup order is direct formatting, then the run's character style or the document's
        /// default character style, then the paragraph style or the default paragraph style, then
        /// the table style, then the document's default character format, and finally built-in
        /// defaults. Each step runs only while value is still null, so the first level that
        /// supplies a value wins.
        /// </summary>
        internal static object ResolveRunFormatFull(
            Run run, FormatContext overridesStore, FormatContext fallbackStore, ContextFlags? options)
        {
            Document document = run.OwnerDocument;
            object value = null;

            // Check for direct formatting

            if (run.HasValue(Run.CharacterFormatProperty))
            {
                // CheckValue reports whether the direct format actually holds the property; having
                // a CharacterFormat object alone is not enough to stop the lookup.
                bool exists =
                    TryResolveFormat(run.CharacterFormat, overridesStore, fallbackStore, out value);

                if (exists)
                {
                    return value;
                }
            }

            // Check run's character style

            if (run.Style != null)
            {
                // A run's own style replaces the document's default character style instead of
                // being combined with it, so the default style is consulted only when Style is
                // null.
                value = FindInheritedValue<CharacterStyle, CharacterFormat>(
                    run.Style, CharacterStyle.CharacterFormatKey, overridesStore, fallbackStore);
            }
            else if (document != null && document.DefaultCharacterStyle != null)
            {
                value = FindInheritedValue<CharacterStyle, CharacterFormat>(
                    document.DefaultCharacterStyle, CharacterStyle.CharacterFormatKey, overridesStore, fallbackStore);
            }

            // Check parent paragraph's style

            if (value == null)
            {
                // A run outside any paragraph skips this step; when a paragraph exists but has no
                // style, the document's default paragraph style is used instead.
                Paragraph ownerParagraph = run.FindAncestor<Paragraph>();
                if (ownerParagraph != null && ownerParagraph.Style != null)
                {
                    value = FindInheritedValue<ParagraphStyle, CharacterFormat>(
                        ownerParagraph.Style, ParagraphStyle.CharacterFormatProperty,
                        overridesStore, fallbackStore);
                }
                else if (document != null && document.DefaultParagraphStyle != null)
                {
                    value = FindInheritedValue<ParagraphStyle, CharacterFormat>(
                        document.DefaultParagraphStyle, ParagraphStyle.CharacterFormatProperty,
                        overridesStore, fallbackStore);
                }
            }

            // Check owner table's character format or style

            if (value == null)
            {
                // The table step runs only for runs inside a cell. If the cell has no owning
                // table, the table passed to conditional formatting is null.
                Tables.TableCell owner = run.FindAncestor<Tables.TableCell>();
                if (owner != null)
                {
                    Tables.Table table = owner.FindAncestor<Tables.Table>();
                    if (table != null && table.Style != null)
                    {
                        // The table step goes through conditional formatting, so a cell's position
                        // can change the value it gets from the same style.
                        value = Tables.TableFormat.ApplyConditionalFormatting<CharacterFormat>(table, owner, table.Style,
                            Tables.TableStyle.CharacterFormatProperty, overridesStore, fallbackStore, options);
                    }
                    else if (document != null && document.DefaultTableStyle != null)
                    {
                        value = Tables.TableFormat.ApplyConditionalFormatting<CharacterFormat>(table, owner, document.DefaultTableStyle,
                            Tables.TableStyle.CharacterFormatProperty, overridesStore, fallbackStore, options);
                    }
                }
            }

            if (value == null)
            {
                if (document != null)
                {
                    // Once a document exists, it always has the last word, and the built-in
                    // default below is reached only for detached runs.
                    return document.DefaultCharacterFormat.ResolveProperty(overridesStore, fallbackStore, options);
                }

                if (options.HasValue)
                {
                    ContextFlags opts = options.Value;
                    if (opts.ReturnsPropertyChanged)
                    {
                        // When the caller asks for change notification, this sentinel is returned
                        // instead of a default, so the caller can tell that nothing in the chain
                        // set the value.
                        return Sentinels.Changed;
                    }
                }

                // The built-in default comes from the fallback store when one is given, otherwise
                // from the overrides store.
                if (fallbackStore == null)
                {
                    return GetPropertyDefaultBoxed(overridesStore);
                }

                return GetPropertyDefaultBoxed(fallbackStore);
            }

            return value;
        }


        private static object ResolveParagraphFormat(Paragraph paragraph, FormatContext overridesStore)
        {
            return ResolveParagraphFormatWith(paragraph, overridesStore, null, null);
        }


        internal static object ResolveParagraphFormatWith(
            Paragraph paragraph, FormatContext overridesStore, FormatContext fallbackStore, ContextFlags? options)
        {
            return ResolveListOrParagraphFormat(paragraph, overridesStore, fallbackStore, options);
        }


        private static object ResolveListOrParagraphFormat(Paragraph paragraph, FormatContext overridesStore)
        {
            return ResolveListOrParagraphFormat(paragraph, overridesStore, null, null);
        }


        /// <summary>
        /// Resolves character properties for a paragraph as a whole, such as its mark. The order is
        /// list number format in Bullet mode only, then the paragraph-mark format, then the
        /// paragraph style or default paragraph style, then document defaults, then built-in
        /// defaults.
        /// </summary>
        internal static object ResolveListOrParagraphFormat(
            Paragraph paragraph, FormatContext overridesStore, FormatContext fallbackStore, ContextFlags? options)
        {
            object value = null;

            // Check the number format of the paragraph's list level

            if (options.HasValue)
            {
                // The list level is resolved with no stores or options, so it comes from the
                // paragraph's ordinary formatting chain regardless of the caller's context.
                if (options.Value.ResolveMode == CharacterFormatResolveMode.Bullet)
                {
                    ListLevel listLevel = (ListLevel)ParagraphFormat.ResolveParagraphValue(
                        paragraph, ParagraphFormat.ListLevelProperty, null, null);
                    if (listLevel != null)
                    {
                        CharacterFormat numberFormat = listLevel.NumberCharacterFormat;
                        if (numberFormat != null && TryResolveFormat(numberFormat, overridesStore, fallbackStore, out value))
                        {
                            return value;
                        }
                    }
                }
            }

            // Formatting on the paragraph mark acts as the paragraph's direct character formatting
            // and overrides its styles.
            if (paragraph.HasValue(Paragraph.ParagraphMarkCharacterFormatProperty))
            {
                bool exists =
                    TryResolveFormat(paragraph.ParagraphMarkCharacterFormat, overridesStore, fallbackStore, out value);

                if (exists)
                {
                    return value;
                }
            }

            // Check paragraph's style

            Document document = paragraph.OwnerDocument;

            if (paragraph.Style != null)
            {
                value = FindInheritedValue<ParagraphStyle, CharacterFormat>(
                    paragraph.Style, ParagraphStyle.CharacterFormatProperty, overridesStore, fallbackStore);
            }
            else if (document != null && document.DefaultParagraphStyle != null)
            {
                value = FindInheritedValue<ParagraphStyle, CharacterFormat>(
                    document.DefaultParagraphStyle, ParagraphStyle.CharacterFormatProperty,
                    overridesStore, fallbackStore);
            }

            if (value != null)
            {
                return value;
            }

            if (document != null)
            {
                // Options are deliberately dropped here, so Bullet mode and change notification do
                // not reach the document default from this path.
                return document.DefaultCharacterFormat.ResolveProperty(overridesStore, fallbackStore, null);
            }

            if (fallbackStore == null)
            {
                return GetPropertyDefaultBoxed(overridesStore);
            }

            return GetPropertyDefaultBoxed(fallbackStore);
        }


        /// <summary>
        /// Dispatches on what owns this format. Formats held by a style resolve through that style,
        /// and formats owned by a paragraph resolve through the paragraph's chain. Only formats
        /// with some other parent read their own values, then fall to the sentinel or the built-in
        /// default.
        /// </summary>
        internal override object ResolveProperty(
            FormatContext overridesStore, FormatContext fallbackStore, ContextFlags? options)
        {
            // Check if this format is a direct formatting of an applicable object,
            // and if so, resolve value from it

            object value;

            var characterStyle = GetParent() as CharacterStyle;
            if (characterStyle != null)
            {
                // Style resolution goes through the style collection, which can include formatting
                // inherited from other styles, rather than only reading this object.
                value = FindInheritedValue<CharacterStyle, CharacterFormat>(
                    characterStyle, CharacterStyle.CharacterFormatKey, overridesStore, fallbackStore);

                if (value != null)
                {
                    return value;
                }

                if (OwnerDocument != null)
                {
                    return OwnerDocument.DefaultCharacterFormat.ResolveProperty(overridesStore, fallbackStore, options);
                }
                else if (fallbackStore == null)
                {
                    return GetPropertyDefaultBoxed(overridesStore);
                }
                else
                {
                    return GetPropertyDefaultBoxed(fallbackStore);
                }
            }

            var paragraphStyle = GetParent() as ParagraphStyle;
            if (paragraphStyle != null)
            {
                // The paragraph style's own character format property is searched (slip mended:
                // the character style's key was passed here, so nothing was ever found).
                value = FindInheritedValue<ParagraphStyle, CharacterFormat>(
                    paragraphStyle, ParagraphStyle.CharacterFormatProperty, overridesStore, fallbackStore);

                if (value != null)
                {
                    return value;
                }

                if (OwnerDocument != null)
                {
                    return OwnerDocument.DefaultCharacterFormat.ResolveProperty(overridesStore, fallbackStore, options);
                }
                else if (fallbackStore == null)
                {
                    return GetPropertyDefaultBoxed(overridesStore);
                }
                else
                {
                    return GetPropertyDefaultBoxed(fallbackStore);
                }
            }

            // A paragraph-owned format resolves through the whole paragraph chain, so a property
            // unset here can still come from the paragraph's style.
            var ownerParagraph = GetParent() as Paragraph;
            if (ownerParagraph != null)
            {
                return ResolveParagraphFormatWith(ownerParagraph, overridesStore, fallbackStore, options);
            }

            // Reached for formats that belong to no style or paragraph, such as the document
            // default, so this is the end of every delegation above.
            bool exists = TryResolveFormat(this, overridesStore, fallbackStore, out value);
            if (exists)
            {
                return value;
            }

            if (options.HasValue)
            {
                ContextFlags opts = options.Value;
                if (opts.ReturnsPropertyChanged)
                {
                    return Sentinels.Changed;
                }
            }

            if (fallbackStore == null)
            {
                return GetPropertyDefaultBoxed(overridesStore);
            }

            return GetPropertyDefaultBoxed(fallbackStore);
        }
    }
}
