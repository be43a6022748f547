/*
 * Holds a paragraph's formatting as values stored under static property keys, and finds a value
 * when the paragraph itself leaves it unset. ParagraphBorders groups six borders and four
 * distances from text under ParagraphFormat's Borders key. Setters store a value with SetValue.
 * For a paragraph, a value is looked up in a fixed order: its own format, then its list level's
 * format, then its style chain or the document's default style, then the enclosing table's style,
 * and finally the document's default paragraph format or the key's registered default. Every key
 * is created in a static constructor, which the runtime runs before any of these key fields is
 * read.
 */
namespace Cyledex.Documents.ObjectModel
{
	/// <summary>
	/// Borders around and inside a paragraph, plus their distance from the text. Each getter reads
	/// through GetFormatValue and each setter writes with SetValue under one of the keys declared
	/// below.
	/// </summary>
	public class ParagraphBorders : CompositeFormatPropertyObject
	{
		public ParagraphBorders()
	{
		}

		/// <summary>
		/// Builds a box border: one Border made from width is assigned to all four sides. Left and
		/// Right distances from text get 4 points and Top and Bottom get 1 point, whereas the
		/// parameterless constructor sets none, leaving the registered Length.Zero.
		/// InsideHorizontal and Between are not set here.
		/// </summary>
		public ParagraphBorders(Length width)
			: this()
		{
			Left = Top = Right = Bottom = new Border(width);
			LeftDistanceFromText = RightDistanceFromText = Length.FromPoints(4);
			TopDistanceFromText = BottomDistanceFromText = Length.FromPoints(1);
		}

		/// <summary>
		/// Registers the ten keys. Each lambda names the property the key backs, and the last
		/// argument is its default: Border.None for every border and Length.Zero for every
		/// distance.
		/// </summary>
		static ParagraphBorders()
		{
			LeftBorderProperty = DocumentObject.CreateProperty<ParagraphBorders, Border>((ParagraphBorders a) => a.Left, Border.None);
			TopBorderProperty = DocumentObject.CreateProperty<ParagraphBorders, Border>((ParagraphBorders a) => a.Top, Border.None);
			RightBorderProperty = DocumentObject.CreateProperty<ParagraphBorders, Border>((ParagraphBorders a) => a.Right, Border.None);
			BottomBorderProperty = DocumentObject.CreateProperty<ParagraphBorders, Border>((ParagraphBorders a) => a.Bottom, Border.None);
			InsideHorizontalBorderProperty = DocumentObject.CreateProperty<ParagraphBorders, Border>((ParagraphBorders a) => a.InsideHorizontal, Border.None);
			BetweenBorderProperty = DocumentObject.CreateProperty<ParagraphBorders, Border>((ParagraphBorders a) => a.Between, Border.None);
			LeftDistanceProperty = DocumentObject.CreateProperty<ParagraphBorders, Length>((ParagraphBorders a) => a.LeftDistanceFromText, Length.Zero);
			TopDistanceProperty = DocumentObject.CreateProperty<ParagraphBorders, Length>((ParagraphBorders a) => a.TopDistanceFromText, Length.Zero);
			RightDistanceProperty = DocumentObject.CreateProperty<ParagraphBorders, Length>((ParagraphBorders a) => a.RightDistanceFromText, Length.Zero);
			BottomDistanceProperty = DocumentObject.CreateProperty<ParagraphBorders, Length>((ParagraphBorders a) => a.BottomDistanceFromText, Length.Zero);
		}

		internal static readonly PropertyKey<Border> LeftBorderProperty;
		internal static readonly PropertyKey<Border> TopBorderProperty;
		internal static readonly PropertyKey<Border> RightBorderProperty;
		internal static readonly PropertyKey<Border> BottomBorderProperty;
		internal static readonly PropertyKey<Border> InsideHorizontalBorderProperty;
		internal static readonly PropertyKey<Border> BetweenBorderProperty;
		internal static readonly PropertyKey<Length> LeftDistanceProperty;
		internal static readonly PropertyKey<Length> TopDistanceProperty;
		internal static readonly PropertyKey<Length> RightDistanceProperty;
		internal static readonly PropertyKey<Length> BottomDistanceProperty;

		/// <summary>
		/// Reports ParagraphFormat.BordersProperty as the format group of these settings, which is
		/// the key under which a ParagraphFormat holds its ParagraphBorders.
		/// </summary>
		internal override FormatContext GetFormatGroup()
		{
			return ParagraphFormat.BordersProperty;
		}

		public Border Left
		{
			get { return GetFormatValue<Border>(LeftBorderProperty); }
			set { SetValue(LeftBorderProperty, value); }
		}

		public Border Top
		{
			get { return GetFormatValue<Border>(TopBorderProperty); }
			set { SetValue(TopBorderProperty, value); }
		}

		public Border Right
		{
			get { return GetFormatValue<Border>(RightBorderProperty); }
			set { SetValue(RightBorderProperty, value); }
		}

		public Border Bottom
		{
			get { return GetFormatValue<Border>(BottomBorderProperty); }
			set { SetValue(BottomBorderProperty, value); }
		}

		public Border InsideHorizontal
		{
			get { return GetFormatValue<Border>(InsideHorizontalBorderProperty); }
			set { SetValue(InsideHorizontalBorderProperty, value); }
		}

		public Border Between
		{
			get { return GetFormatValue<Border>(BetweenBorderProperty); }
			set { SetValue(BetweenBorderProperty, value); }
		}

		public Length LeftDistanceFromText
		{
			get { return GetFormatValue<Length>(LeftDistanceProperty); }
			set { SetValue(LeftDistanceProperty, value); }
		}

		public Length TopDistanceFromText
		{
			get { return GetFormatValue<Length>(TopDistanceProperty); }
			set { SetValue(TopDistanceProperty, value); }
		}

		public Length RightDistanceFromText
		{
			get { return GetFormatValue<Length>(RightDistanceProperty); }
			set { SetValue(RightDistanceProperty, value); }
		}

		public Length BottomDistanceFromText
		{
			get { return GetFormatValue<Length>(BottomDistanceProperty); }
			set { SetValue(BottomDistanceProperty, value); }
		}
	}

	/// <summary>
	/// Paragraph-level formatting. Every public property reads through GetCharacterValue with the
	/// Normal resolve mode, except ListLevel and TabStops, which read through GetValue. Every
	/// property writes with SetValue.
	/// </summary>
	public class ParagraphFormat : Format
	{
		public ParagraphFormat()
	{
		}

		/// <summary>
		/// Registers the paragraph properties (slip mended: the keys were declared but never
		/// created). The defaults are those of a paragraph with nothing set: left-aligned body text,
		/// single line spacing, no indents, spacing, borders, tabs or list.
		/// </summary>
		static ParagraphFormat()
		{
			AlignmentProperty = CreateProperty<ParagraphFormat, HorizontalAlignment>(f => f.Alignment, HorizontalAlignment.Left);
			BackgroundProperty = CreateProperty<ParagraphFormat, Brush>(f => f.Background, (Brush)null);
			// Borders is the only composite key here. Its default is a factory that builds a new
			// ParagraphBorders rather than one fixed object, and its kind is
			// CompositeFormatProperty.
			BordersProperty = CreateProperty<ParagraphFormat, ParagraphBorders>(f => f.Borders, f => new ParagraphBorders(), PropertyKind.CompositeFormatProperty);
			KeepLinesTogetherProperty = CreateProperty<ParagraphFormat, bool>(f => f.KeepLinesTogether, false);
			KeepWithNextProperty = CreateProperty<ParagraphFormat, bool>(f => f.KeepWithNext, false);
			LeftIndentationProperty = CreateProperty<ParagraphFormat, Length>(f => f.LeftIndentation, Length.Zero);
			LineSpacingProperty = CreateProperty<ParagraphFormat, LineSpacing>(f => f.LineSpacing, LineSpacing.Single);
			// ListLevel, like List further down, is a Reference key created without a default
			// value.
			ListLevelProperty = CreateProperty<ParagraphFormat, ListLevel>(f => f.ListLevel, PropertyKind.Reference);
			MirrorIndentsProperty = CreateProperty<ParagraphFormat, bool>(f => f.MirrorIndents, false);
			NoSpaceBetweenParagraphsOfSameStyleProperty = CreateProperty<ParagraphFormat, bool>(f => f.NoSpaceBetweenParagraphsOfSameStyle, false);
			OutlineLevelProperty = CreateProperty<ParagraphFormat, OutlineLevel>(f => f.OutlineLevel, OutlineLevel.BodyText);
			PageBreakBeforeProperty = CreateProperty<ParagraphFormat, bool>(f => f.PageBreakBefore, false);
			RightIndentationProperty = CreateProperty<ParagraphFormat, Length>(f => f.RightIndentation, Length.Zero);
			RightToLeftProperty = CreateProperty<ParagraphFormat, bool>(f => f.RightToLeft, false);
			SpaceAfterProperty = CreateProperty<ParagraphFormat, Length>(f => f.SpaceAfter, Length.Zero);
			SpaceBeforeProperty = CreateProperty<ParagraphFormat, Length>(f => f.SpaceBefore, Length.Zero);
			SpecialIndentationProperty = CreateProperty<ParagraphFormat, Length>(f => f.SpecialIndentation, Length.Zero);
			// TabStops defaults to null, not to an empty collection.
			TabStopsProperty = CreateProperty<ParagraphFormat, TabStopCollection>(f => f.TabStops, (TabStopCollection)null);
			WidowControlProperty = CreateProperty<ParagraphFormat, bool>(f => f.WidowControl, false);
			// The three internal spacing values default to 0, and ListDepth defaults to
			// ListDepth.One.
			SpacingAmountProperty = CreateProperty<ParagraphFormat, double>(f => f.SpacingAmount, 0d);
			SpacingOffsetProperty = CreateProperty<ParagraphFormat, double>(f => f.SpacingOffset, 0d);
			SpacingScaleProperty = CreateProperty<ParagraphFormat, double>(f => f.SpacingScale, 0d);
			ListProperty = CreateProperty<ParagraphFormat, List>(f => f.ListDefinition, PropertyKind.Reference);
			ListDepthProperty = CreateProperty<ParagraphFormat, ListDepth>(f => f.ListDepthValue, ListDepth.One);
		}

		/// <summary>
		/// Keys for the public properties below, all assigned in the static constructor above.
		/// </summary>
		internal static readonly PropertyKey<HorizontalAlignment> AlignmentProperty;
		internal static readonly PropertyKey<Brush> BackgroundProperty;
		internal static readonly PropertyKey<ParagraphBorders> BordersProperty;
		internal static readonly PropertyKey<bool> KeepLinesTogetherProperty;
		internal static readonly PropertyKey<bool> KeepWithNextProperty;
		internal static readonly PropertyKey<Length> LeftIndentationProperty;
		internal static readonly PropertyKey<LineSpacing> LineSpacingProperty;
		internal static readonly PropertyKey<ListLevel> ListLevelProperty;
		internal static readonly PropertyKey<bool> MirrorIndentsProperty;
		internal static readonly PropertyKey<bool> NoSpaceBetweenParagraphsOfSameStyleProperty;
		internal static readonly PropertyKey<OutlineLevel> OutlineLevelProperty;
		internal static readonly PropertyKey<bool> PageBreakBeforeProperty;
		internal static readonly PropertyKey<Length> RightIndentationProperty;
		internal static readonly PropertyKey<bool> RightToLeftProperty;
		internal static readonly PropertyKey<Length> SpaceAfterProperty;
		internal static readonly PropertyKey<Length> SpaceBeforeProperty;
		internal static readonly PropertyKey<Length> SpecialIndentationProperty;
		internal static readonly PropertyKey<TabStopCollection> TabStopsProperty;
		internal static readonly PropertyKey<bool> WidowControlProperty;

		public HorizontalAlignment Alignment
		{
			get { return GetCharacterValue<HorizontalAlignment>(AlignmentProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(AlignmentProperty, value); }
		}

		public Brush Background
		{
			get { return GetCharacterValue<Brush>(BackgroundProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(BackgroundProperty, value); }
		}

		public ParagraphBorders Borders
		{
			get { return GetCharacterValue<ParagraphBorders>(BordersProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(BordersProperty, value); }
		}

		public bool KeepLinesTogether
		{
			get { return GetCharacterValue<bool>(KeepLinesTogetherProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(KeepLinesTogetherProperty, value); }
		}

		public bool KeepWithNext
		{
			get { return GetCharacterValue<bool>(KeepWithNextProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(KeepWithNextProperty, value); }
		}

		public Length LeftIndentation
		{
			get { return GetCharacterValue<Length>(LeftIndentationProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(LeftIndentationProperty, value); }
		}

		public LineSpacing LineSpacing
		{
			get { return GetCharacterValue<LineSpacing>(LineSpacingProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(LineSpacingProperty, value); }
		}

		/// <summary>
		/// Unlike most properties, this one is read with GetValue. ResolveParagraphValue uses the
		/// list level held here to reach a second ParagraphFormat, which it consults when the
		/// paragraph's own format leaves a property unset.
		/// </summary>
		public ListLevel ListLevel
		{
			get { return GetValue<ListLevel>(ListLevelProperty); }
			set { SetValue(ListLevelProperty, value); }
		}

		public bool MirrorIndents
		{
			get { return GetCharacterValue<bool>(MirrorIndentsProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(MirrorIndentsProperty, value); }
		}

		public bool NoSpaceBetweenParagraphsOfSameStyle
		{
			get { return GetCharacterValue<bool>(NoSpaceBetweenParagraphsOfSameStyleProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(NoSpaceBetweenParagraphsOfSameStyleProperty, value); }
		}

		public OutlineLevel OutlineLevel
		{
			get { return GetCharacterValue<OutlineLevel>(OutlineLevelProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(OutlineLevelProperty, value); }
		}

		public bool PageBreakBefore
		{
			get { return GetCharacterValue<bool>(PageBreakBeforeProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(PageBreakBeforeProperty, value); }
		}

		public Length RightIndentation
		{
			get { return GetCharacterValue<Length>(RightIndentationProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(RightIndentationProperty, value); }
		}

		public bool RightToLeft
		{
			get { return GetCharacterValue<bool>(RightToLeftProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(RightToLeftProperty, value); }
		}

		public Length SpaceAfter
		{
			get { return GetCharacterValue<Length>(SpaceAfterProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(SpaceAfterProperty, value); }
		}

		public Length SpaceBefore
		{
			get { return GetCharacterValue<Length>(SpaceBeforeProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(SpaceBeforeProperty, value); }
		}

		public Length SpecialIndentation
		{
			get { return GetCharacterValue<Length>(SpecialIndentationProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(SpecialIndentationProperty, value); }
		}

		/// <summary>
		/// Read through GetValue like ListLevel; the registered default is null.
		/// </summary>
		public TabStopCollection TabStops
		{
			get { return GetValue<TabStopCollection>(TabStopsProperty); }
			set { SetValue(TabStopsProperty, value); }
		}

		public bool WidowControl
		{
			get { return GetCharacterValue<bool>(WidowControlProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(WidowControlProperty, value); }
		}

		/// <summary>
		/// Internal spacing and list keys, registered in the same static constructor as the public
		/// ones.
		/// </summary>
		internal static readonly PropertyKey<double> SpacingAmountProperty;
		internal static readonly PropertyKey<double> SpacingOffsetProperty;
		internal static readonly PropertyKey<double> SpacingScaleProperty;
		internal static readonly PropertyKey<List> ListProperty;
		internal static readonly PropertyKey<ListDepth> ListDepthProperty;

		internal double SpacingAmount
		{
			get { return GetCharacterValue<double>(SpacingAmountProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(SpacingAmountProperty, value); }
		}

		internal double SpacingOffset
		{
			get { return GetCharacterValue<double>(SpacingOffsetProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(SpacingOffsetProperty, value); }
		}

		internal double SpacingScale
		{
			get { return GetCharacterValue<double>(SpacingScaleProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(SpacingScaleProperty, value); }
		}

		internal List ListDefinition
		{
			get { return GetCharacterValue<List>(ListProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(ListProperty, value); }
		}

		internal ListDepth ListDepthValue
		{
			get { return GetCharacterValue<ListDepth>(ListDepthProperty, CharacterFormatResolveMode.Normal); }
			set { SetValue(ListDepthProperty, value); }
		}

		/// <summary>
		/// Finds the value of property, or of nestedProperty inside it, for a paragraph by trying
		/// sources in a fixed order and returning the first hit. A null result from any step means
		/// "not found", so a value that is itself null, such as an unset Background, falls through
		/// every step to the final default. flags is passed on only to table conditional
		/// formatting.
		/// </summary>
		internal static object ResolveParagraphValue(Paragraph paragraph, FormatContext property, FormatContext nestedProperty, ContextFlags? flags)
		{
			object obj;
			Document ownerDocument = paragraph.OwnerDocument;
			obj = null;
			ParagraphFormat paragraphFormat;

			// Step 1: the ParagraphFormat stored on the paragraph itself, if it has one.
			if (paragraph.TryGetValue<ParagraphFormat>(Paragraph.ParagraphFormatProperty, out paragraphFormat))
		{
			if (Format.TryResolveFormat<ParagraphFormat>(paragraphFormat, property, nestedProperty, out obj))
				return obj;
		}

		// Step 2: if the paragraph's own format has a ListLevel set, the list level's
		// ParagraphFormat is tried. The property test keeps ListLevel itself from being looked up
		// there. The null check on paragraphFormat covers the case where TryGetValue found
		// nothing.
		if (paragraphFormat != null && paragraphFormat.HasValue(ParagraphFormat.ListLevelProperty) && (object)property != ParagraphFormat.ListLevelProperty && paragraphFormat.ListLevel != null && Format.TryResolveFormat<ParagraphFormat>(paragraphFormat.ListLevel.ParagraphFormat, property, nestedProperty, out obj))
			return obj;

		// Step 3: the paragraph's style with its inheritance chain or, if there is no style, the
		// document's default paragraph style. A value found here wins over any table style, since
		// step 4 runs only when obj is still null.
		if (paragraph.Style != null)
		{
			obj = Format.FindInheritedValue<ParagraphStyle, ParagraphFormat>(paragraph.Style, ParagraphStyle.ParagraphFormatProperty, property, nestedProperty);
		}
		else if (ownerDocument != null && ownerDocument.DefaultParagraphStyle != null)
		{
			obj = Format.FindInheritedValue<ParagraphStyle, ParagraphFormat>(ownerDocument.DefaultParagraphStyle, ParagraphStyle.ParagraphFormatProperty, property, nestedProperty);
		}

		if (obj == null)
		{
			// Step 4, for a paragraph inside a table cell only: conditional formatting from the
			// table's own style if it has one, otherwise from the document's default table style.
			// The second branch also runs when the cell has no Table ancestor, passing table as
			// null.
			Cyledex.Documents.ObjectModel.Tables.TableCell tableCell = paragraph.FindAncestor<Cyledex.Documents.ObjectModel.Tables.TableCell>();
			if (tableCell != null)
			{
				Cyledex.Documents.ObjectModel.Tables.Table table = tableCell.FindAncestor<Cyledex.Documents.ObjectModel.Tables.Table>();
				if (table != null && table.Style != null)
					obj = Cyledex.Documents.ObjectModel.Tables.TableFormat.ApplyConditionalFormatting<ParagraphFormat>(table, tableCell, table.Style, Cyledex.Documents.ObjectModel.Tables.TableStyle.ParagraphFormatProperty, property, nestedProperty, flags);
				else if (ownerDocument != null && ownerDocument.DefaultTableStyle != null)
					obj = Cyledex.Documents.ObjectModel.Tables.TableFormat.ApplyConditionalFormatting<ParagraphFormat>(table, tableCell, ownerDocument.DefaultTableStyle, Cyledex.Documents.ObjectModel.Tables.TableStyle.ParagraphFormatProperty, property, nestedProperty, flags);
			}
		}

		// Step 5: no source set the value, so the document's DefaultParagraphFormat resolves it.
		// It is called with no flags, not with the flags given here.
		if (obj == null)
		{
			// With no owner document the registered default of nestedProperty is returned when it is given, and
			// otherwise that of property.
			if (ownerDocument != null)
				return ownerDocument.DefaultParagraphFormat.ResolveProperty(property, nestedProperty, default(ContextFlags?));
			else
				return nestedProperty == null ? DocumentObject.GetPropertyDefaultBoxed(property) : DocumentObject.GetPropertyDefaultBoxed(nestedProperty);
		}
		else
			return obj;
		}

		/// <summary>
		/// Resolves a value for this format according to where it sits. A format owned by a
		/// Paragraph defers to the full paragraph chain. A format whose parent is a ParagraphStyle
		/// walks that style's inheritance and then the document default. Any other format looks
		/// only at its own stored values.
		/// </summary>
		internal override object ResolveProperty(FormatContext property, FormatContext nestedProperty, ContextFlags? flags)
		{
			if (OwnerElement is Paragraph)
				return ResolveParagraphValue((Paragraph)OwnerElement, property, nestedProperty, flags);

			object obj;
			if (GetParent() is ParagraphStyle)
			{
				obj = Format.FindInheritedValue<ParagraphStyle, ParagraphFormat>((ParagraphStyle)GetParent(), ParagraphStyle.ParagraphFormatProperty, property, nestedProperty);
				if (obj != null)
					return obj;
				// Here, unlike in the paragraph path, flags are passed on to the document's
				// default format. Without an owner document, the nested key's default is returned
				// when nestedProperty is given.
				return OwnerDocument != null ? OwnerDocument.DefaultParagraphFormat.ResolveProperty(property, nestedProperty, flags) : nestedProperty == null ? DocumentObject.GetPropertyDefaultBoxed(property) : DocumentObject.GetPropertyDefaultBoxed(nestedProperty);
			}

			// Only values stored on this format count; after that comes the registered default.
			// Example: for BordersProperty with nestedProperty ParagraphBorders.TopBorderProperty
			// and nothing set, the result is Border.None, the nested key's default, not a
			// ParagraphBorders.
			if (Format.TryResolveFormat<ParagraphFormat>(this, property, nestedProperty, out obj))
				return obj;

			return nestedProperty == null ? DocumentObject.GetPropertyDefaultBoxed(property) : DocumentObject.GetPropertyDefaultBoxed(nestedProperty);
		}

		private static ParagraphBorders CreateDefaultBorders(ParagraphFormat a)
		{
			return new ParagraphBorders();
		}

		private static TabStopCollection CreateDefaultTabStops(ParagraphFormat a)
		{
			return new TabStopCollection();
		}
	}
}
