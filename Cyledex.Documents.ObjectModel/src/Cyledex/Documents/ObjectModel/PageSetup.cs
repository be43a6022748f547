using Cyledex.Documents.ObjectModel.Properties;
using System;
using System.Linq;

using System.Diagnostics.CodeAnalysis;

namespace Cyledex.Documents.ObjectModel
{
	/// <summary>
	/// Represents a page setup section in <see cref="OnlyContentDocument"/> or <see cref="PagedDocument"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	/// A page setup section defines page layout properties such as a page size, margins, orientation and others,
	/// and is shared by all document elements between it and the next page setup section. The last page setup section
	/// is defined in the last sections of the document.
	/// </para>
	/// <para>
	/// Report object model supports dynamically adding and removing page setup sections to and from the page setup 
	/// section list with the <see cref="Document.PageSetupSections"/> collection.
	/// </para>
	/// <para>
	/// Adding a page setup section in the middle of the existing sections affects all elements preceding it and sharing
	/// its page setup section as well as all elements following the added section. Therefore, the original document
	/// elements must be duplicated in the added page setup section.
	/// Deleting a page setup section is a bit more tricky - the document elements that belong to it are deleted as well.
	/// </para>
	/// <para>
	/// Adding or deleting the last page setup section does not affect other page setup sections.
	/// </para>
	/// </remarks>
	/// <seealso cref="Document.PageSetupSections"/>
	/// <seealso cref="LetterContent.Header"/>
	/// <seealso cref="PagedDocument.GetFirstPageHeader"/>
	/// <seealso cref="PagedDocument.GetEvenPagesHeader"/>
	/// <seealso cref="LetterContent.Footer"/>
	/// <seealso cref="PagedDocument.GetFirstPageFooter"/>
	/// <seealso cref="PagedDocument.GetEvenPagesFooter"/>
	public class PageSetup : DocumentObject
	{
		#region Ctors
		/// <summary>Initializes an instance of <see cref="PageSetup"/>.</summary>
		public PageSetup()
		{
			// PageSize has no registered default, so the constructor sets A4. The assignment
			// passes through the zero check registered in the static constructor.
			PageSize = PageSize.A4;
		}
		#endregion

		#region reflection stuff
		/// <summary>
		/// Runs before any PageSetup is constructed, so the keys below exist when the constructor
		/// assigns PageSize.
		/// </summary>
		static PageSetup()
		{
			// Count by 1 and start at 1, so every line gets a number, beginning at 1.
			p_LineNumbersCountBy = CreateProperty<PageSetup, Int32>(m => m.LineNumbersCountBy, 1);
			p_LineNumbersDistanceFromText = CreateProperty<PageSetup, Length>(m => m.LineNumbersDistanceFromText, Length.Zero);
			p_LineNumbersRestartType = CreateProperty<PageSetup, LineNumbersRestartType>(m => m.LineNumbersRestartType, LineNumbersRestartType.None);
			p_LineNumbersStartingNumber = CreateProperty<PageSetup, Int32>(m => m.LineNumbersStartingNumber, 1);
			p_Orientation = CreateProperty<PageSetup, Orientation>(m => m.Orientation, Orientation.Portrait);
			// Both components are checked on every assignment, because default(PageSize) never
			// runs the PageSize constructor's checks. The value returned here is the value that
			// gets stored, unchanged.
			p_PageSize = CreateProperty2<PageSetup, PageSize>(m => m.PageSize, (arg1, arg2) =>
			{
				if (arg2.Width == Length.Zero)
					throw new Exception(Resources.ValueNotEmptyError);

				if (arg2.Height == Length.Zero)
					throw new Exception(Resources.ValueNotEmptyError);

				return arg2;
			}, PropertyKind.Normal);
			// This is a factory lambda that builds a new PageMargins on each call, rather than one
			// instance shared by every PageSetup.
			p_PageMargins = CreateProperty<PageSetup, PageMargins>(m => m.PageMargins, m => new PageMargins(), PropertyKind.TreeNode);
			p_PageNumbersStyle = CreateProperty<PageSetup, NumberStyle>(m => m.PageNumbersStyle, NumberStyle.Decimal);
			p_PageNumbersStartingNumber = CreateProperty<PageSetup, int?>(m => m.PageNumbersStartingNumber);
			// The list is built with its owning PageSetup passed in.
			p_TextColumns = CreateProperty<PageSetup, TextColumnList>(m => m.TextColumns, m => new TextColumnList(m), PropertyKind.Normal);
			p_TextColumnsEvenlySpaced = CreateProperty<PageSetup, bool>(m => m.TextColumnsEvenlySpaced, true);
			p_TextColumnsLineBetween = CreateProperty<PageSetup, bool>(m => m.TextColumnsLineBetween, false);
			p_TextColumnsSpaceAfter = CreateProperty<PageSetup, Length>(m => m.TextColumnsSpaceAfter, Length.FromCentimeters(0));
			PageBordersProperty = CreateProperty<PageSetup, PageBorders>(m => m.PageBorders, PropertyKind.TreeNode);
		}

		private static readonly PropertyKey<Int32> p_LineNumbersCountBy;
		private static readonly PropertyKey<Length> p_LineNumbersDistanceFromText;
		private static readonly PropertyKey<LineNumbersRestartType> p_LineNumbersRestartType;
		private static readonly PropertyKey<Int32> p_LineNumbersStartingNumber;
		private static readonly PropertyKey<Orientation> p_Orientation;
		private static readonly PropertyKey<PageSize> p_PageSize;
		private static readonly PropertyKey<PageMargins> p_PageMargins;
		private static readonly PropertyKey<NumberStyle> p_PageNumbersStyle;
		private static readonly PropertyKey<int?> p_PageNumbersStartingNumber;
		private static readonly PropertyKey<TextColumnList> p_TextColumns;
		private static readonly PropertyKey<bool> p_TextColumnsEvenlySpaced;
		private static readonly PropertyKey<bool> p_TextColumnsLineBetween;
		private static readonly PropertyKey<Length> p_TextColumnsSpaceAfter;
		internal static readonly PropertyKey<PageBorders> PageBordersProperty;
		#endregion

		/// <summary>
		/// Gets or sets the borders drawn around the section's pages.
		/// </summary>
		public PageBorders PageBorders
		{
			get { return GetValue(PageBordersProperty); }
			set { SetValue(PageBordersProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value specifying to show the line number for every nth line.
		/// </summary>
		/// <value>The value specifying to show the line number for every nth line.</value>
		public Int32 LineNumbersCountBy
		{
			get { return GetValue<Int32>(p_LineNumbersCountBy); }
			set { SetValue(p_LineNumbersCountBy, value); }
		}

		/// <summary>
		/// Gets or sets the distance between a line number and the document element it is located next to.
		/// </summary>
		/// <value>The distance between a line number and the document element it accompanies.</value>
		public Length LineNumbersDistanceFromText
		{
			get { return GetValue<Length>(p_LineNumbersDistanceFromText); }
			set { SetValue(p_LineNumbersDistanceFromText, value); }
		}

		/// <summary>
		/// Gets or sets a value specifying when restarting the line number count.
		/// </summary>
		/// <value>A value specifying when restarting the line number count.</value>
		public LineNumbersRestartType LineNumbersRestartType
		{
			get { return GetValue<LineNumbersRestartType>(p_LineNumbersRestartType); }
			set { SetValue(p_LineNumbersRestartType, value); }
		}

		/// <summary>
		/// Gets or sets a value specifying The starting line number.
		/// </summary>
		/// <value>The value specifying The starting line number.</value>
		public Int32 LineNumbersStartingNumber
		{
			get { return GetValue<Int32>(p_LineNumbersStartingNumber); }
			set { SetValue(p_LineNumbersStartingNumber, value); }
		}

		/// <summary>Gets or sets the orientation of the paper for printing or compositing.</summary>
		/// <value>
		/// An instance of the <see cref="Cyledex.Documents.ObjectModel.Orientation"/> enum that specifies the orientation of the paper
		/// on which the page will be printed.
		/// </value>
		public Orientation Orientation
		{
			get { return GetValue<Orientation>(p_Orientation); }
			set { SetValue(p_Orientation, value); }
		}

		/// <summary>Gets or sets the size of paper used for printing or compositing the page, in portrait orientation.</summary>
		/// <value>
		/// An instance of the <see cref="PageSize"/> structure that specifies the page size, <b>in portrait orientation</b>. 
		/// Use the <see cref="Orientation"/> property to override the orientation.
		/// </value>
		/// <exception cref="System.Exception">
		/// The value assigned is neither <see cref="PageSize.IsEmpty">empty</see> nor a valid page size;
		/// both of its components must be positive values.
		/// </exception>
		/// <remarks>
		/// <para>
		/// The values of the <see cref="PageSize.Width"/> and <see cref="PageSize.Height"/> properties 
		/// of the assigned structure are ALWAYS stored with portrait orientation, regardless of the caller's intentions. 
		/// So, setting them to specific values in landscape orientation, will result in values that are swapped automatically 
		/// when the structure is assigned i.e. the values will be swapped by the property setter. 
		/// For example, to specify the standard legal page size of 8.5 inches for the <see cref="PageSize.Width"/> property 
		/// and 11 inches for the <see cref="PageSize.Height"/> property, for the document page, but in
		/// portrait orientation, write the following: <code>pageSetup.PageSize = new PageSize(Letter.Height, Letter.Width);</code>
		/// If the <see cref="Orientation"/> property is set to <b>Portrait</b>, the document pages will have
		/// a 8.5 wide and 11 inches height, but if the orientation is changed to <b>Landscape</b>, the page will have a 
		/// 11 inches width and 8.5 inches height. 
		/// If, however, the properties of the <see cref="PageSize"/> structure were swapped on value assignment, 
		/// the pages would have a 8.5 inches width and 11 inches height, regardless of the orientation settings.
		/// </para>
		/// <para>
		/// The <see cref="PageSize"/> structure provides a number of utility properties that help specifying paper sizes
		/// e.g. <see cref="PageSize.Letter"/> etc. 
		/// </para>
		/// </remarks>
		public PageSize PageSize
		{
			get { return GetValue<PageSize>(p_PageSize); }
			set { SetValue(p_PageSize, value); }
		}

		/// <summary>
		/// Gets the <see cref="Cyledex.Documents.ObjectModel.PageMargins"/> object
		/// that defines page margins.
		/// </summary>
		/// <value>
		/// An instance of the <see cref="Cyledex.Documents.ObjectModel.PageMargins"/> class
		/// that defines page margins.
		/// </value>
		public PageMargins PageMargins
		{
			get { return GetValue<PageMargins>(p_PageMargins); }
			set { SetValue(p_PageMargins, value); }
		}

		/// <summary>Gets or sets the style to be used for displaying page numbering in this page setup section.</summary>
		/// <value>
		/// An instance of the <see cref="Cyledex.Documents.ObjectModel.NumberStyle"/> enum
		/// that defines the page numbering style in this page setup section.
		/// </value>
		public NumberStyle PageNumbersStyle
		{
			get { return GetValue<NumberStyle>(p_PageNumbersStyle); }
			set { SetValue(p_PageNumbersStyle, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating what the starting page number is, for this page setup section.
		/// </summary>
		/// <value>
		/// An number that specifies what the starting page number is, for this page setup section.
		/// If this property's value is <b>null</b> then this page setup section continues the page numbering
		/// started in the page setup section preceding this one.
		/// </value>
		public int? PageNumbersStartingNumber
		{
			get { return GetValue<int?>(p_PageNumbersStartingNumber); }
			set { SetValue(p_PageNumbersStartingNumber, value); }
		}

		/// <summary>Gets the <see cref="TextColumnList"/> object that define text columns.</summary>
		/// <value>An instance of the <see cref="TextColumnList"/> class that define text columns.</value>
		/// <remarks>
		/// Modifying the elements of this list immediately affects the page layout.
		/// </remarks>
		/// <seealso cref="TextColumn"/>
		/// <seealso cref="TextColumnsEvenlySpaced"/>
		/// <seealso cref="TextColumnsLineBetween"/>
		/// <seealso cref="TextColumnsSpaceAfter"/>
		public TextColumnList TextColumns
		{
			get { return GetValue<TextColumnList>(p_TextColumns); }
			// Private setter: callers change columns through the list returned by the getter and
			// never replace the list itself.
			private set { SetValue(p_TextColumns, value); }
		}

		/// <summary>Gets or sets a value indicating whether all text columns are spaced evenly i.e. their width is equal.</summary>
		/// <value>
		/// <c>true</c> if all text columns are spaced evenly i.e. their width is equal;
		/// otherwise, <c>false</c> to let the author control the width and space after each individual text column.
		/// </value>
		/// <seealso cref="TextColumnList.Add(TextColumn)"/>
		/// <seealso cref="TextColumnList.Insert(Int32,TextColumn)"/>
		public bool TextColumnsEvenlySpaced
		{
			get { return GetValue<bool>(p_TextColumnsEvenlySpaced); }
			set { SetValue(p_TextColumnsEvenlySpaced, value); }
		}

		/// <summary>Gets or sets a value indicating whether a vertical line should be drawn between columns.</summary>
		/// <value>
		/// <c>true</c> if a vertical line should be drawn between columns; otherwise, <c>false</c>.
		/// </value>
		public bool TextColumnsLineBetween
		{
			get { return GetValue<bool>(p_TextColumnsLineBetween); }
			set { SetValue(p_TextColumnsLineBetween, value); }
		}

		/// <summary>
		/// Gets or sets the spacing in points to add after each text column unless specified otherwise by the former text column.
		/// </summary>
		/// <value>
		/// The spacing in points to add after each text column unless specified otherwise by the former text column.
		/// </value>
		public Length TextColumnsSpaceAfter
		{
			get { return GetValue<Length>(p_TextColumnsSpaceAfter); }
			set { SetValue(p_TextColumnsSpaceAfter, value); }
		}

		/// <summary>Sets up document text columns, evenly sized and spaced.</summary>
		/// <param name="numberOfColumns">The number of text columns.</param>
		/// <param name="spaceBetween">The space between text columns.</param>
		public void SetupIdenticalTextColumns(int numberOfColumns, Length spaceBetween)
		{
			Length space = spaceBetween;
			// n columns have n - 1 gaps between them.
			double totalSpacePoints = space.Points * (numberOfColumns - 1);
			// Width per column = (page width - left - right - gaps) / n. At 72 points per inch,
			// take A4 (595.44 pt) with the default 2.5 cm margins (70.87 pt each) and three
			// columns 1 cm (28.35 pt) apart. The gaps total 56.69 pt, so each column is (595.44 -
			// 141.73 - 56.69) / 3 ≈ 132.34 pt. PageSize.Width is used as stored, whatever
			// Orientation is.
			double columnPointWidth = (PageSize.Width.Points - PageMargins.Left.Points - PageMargins.Right.Points - totalSpacePoints) / numberOfColumns;

			// Clearing first makes the new columns replace the existing ones instead of being
			// appended to them.
			TextColumns.Clear();

			// With numberOfColumns 0 the loop adds nothing and the list stays empty. The double
			// division above then yields a non-finite value without throwing, and that value is
			// never used.
			for (int i = 0; i < numberOfColumns; i++)
			{
				var c = new TextColumn();
				c.Width = Length.FromPoints(columnPointWidth);
				// Every column, including the last, gets SpaceAfter, but the width above subtracts
				// only n - 1 gaps.
				c.SpaceAfter = space;
				TextColumns.Add(c);
			}
		}

		/// <summary>
		/// Spreads the usable width evenly over the columns already in the list, using
		/// TextColumnsSpaceAfter as the gap. The column count is kept; only Width and SpaceAfter
		/// are overwritten. The width formula is the same as in SetupIdenticalTextColumns.
		/// </summary>
		internal void RecalculateTextColumnWidths()
		{
			// With an empty list, Count - 1 is -1 and the division below is by zero. That gives a
			// non-finite double without throwing, and the loop then has nothing to update.
			double totalSpacePoints = TextColumnsSpaceAfter.Points * (TextColumns.Count - 1);
			// PageSize.Width is taken as stored, whatever Orientation is.
			double columnPointWidth = (PageSize.Width.Points -
									   PageMargins.Left.Points -
									   PageMargins.Right.Points -
									   totalSpacePoints) / TextColumns.Count;

			foreach (var column in TextColumns)
			{
				column.Width = Length.FromPoints(columnPointWidth);
				// Every column's own SpaceAfter is overwritten with the section-wide value.
				column.SpaceAfter = TextColumnsSpaceAfter;
			}
		}
	}
}
