using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.Word.Model;

namespace Cyledex.Toolkit.Reporting.Word.AddIn
{
	/// <summary>
	/// Determines whether or not specific tools should be added to be selected for visualization on the tagging element.
	/// </summary>
	public class VisualFormatControlIconSelector : IVisualFormatControlIconSelector
	{
		/// <summary>
		/// Returns the singleton instance.
		/// </summary>
		public static VisualFormatControlIconSelector Instance { get; } = new VisualFormatControlIconSelector();

		/// <summary>
		/// <para>Calculates icon visibilities for a provided element.</para>
		/// </summary>
		/// <param name="element">An element for an icon status check.</param>
		/// <param name="isAnyIconSet">Indicates whether any visual formatting is applied.</param>
		/// <param name="isBoldIconSet">Indicates whether the Bold markup icon should be visible.</param>
		/// <param name="isItalicIconSet">Indicates whether the Italic markup icon should be visible.</param>
		/// <param name="isShapeFillColorIconSet">Indicates whether the Shape fill color markup icon should be visible.</param>
		/// <param name="isBackgroundColorIconSet">Indicates whether the Fill markup icon should be visible.</param>
		/// <param name="isForegroundColorIconSet">Indicates whether the Font color markup icon should be visible.</param>
		/// <param name="isUnderlineIconSet">Indicates whether the Underline markup icon should be visible.</param>
		/// <param name="isFontSizeIconSet">Indicates whether the Font size markup icon should be visible.</param>
		/// <param name="isTableColumnVisibleIconSet">Indicates whether the Table column visibility markup icon should be visible.</param>
		public void GetVisualFormatIconStatuses(Element element, out bool isAnyIconSet, out bool isBoldIconSet, out bool isItalicIconSet, out bool isShapeFillColorIconSet, out bool isBackgroundColorIconSet, out bool isForegroundColorIconSet, out bool isUnderlineIconSet, out bool isFontSizeIconSet, out bool isTableColumnVisibleIconSet)
		{
			// All flags start false so an element with no Word property overrides reports no icons
			// at all.
			isAnyIconSet = false;
			isBoldIconSet = false;
			isItalicIconSet = false;
			isShapeFillColorIconSet = false;
			isBackgroundColorIconSet = false;
			isForegroundColorIconSet = false;
			isUnderlineIconSet = false;
			isFontSizeIconSet = false;
			isTableColumnVisibleIconSet = false;

			foreach (DocumentObjectPropertyOverride propertyOverride in element.DocumentObjectPropertyOverrides)
			{
				// Overrides targeting properties that are not Word document object properties are
				// ignored and set no flag.
				if (propertyOverride.TargetProperty is WordDocumentObjectProperty)
				{
					var dop = ((WordDocumentObjectProperty)propertyOverride.TargetProperty).Code;

					// Property codes without a case here set no flag; several overrides of the
					// same code just set the same flag again.
					switch (dop)
					{
						case WordDocumentObjectPropertyCode.Bold:
							isBoldIconSet = true;
							isAnyIconSet = true;
							break;
						case WordDocumentObjectPropertyCode.Italic:
							isItalicIconSet = true;
							isAnyIconSet = true;
							break;
						case WordDocumentObjectPropertyCode.ShapeFillColor:
							isShapeFillColorIconSet = true;
							isAnyIconSet = true;
							break;
						case WordDocumentObjectPropertyCode.Highlighting:
							isBackgroundColorIconSet = true;
							isAnyIconSet = true;
							break;
						case WordDocumentObjectPropertyCode.FontColor:
							isForegroundColorIconSet = true;
							isAnyIconSet = true;
							break;
						case WordDocumentObjectPropertyCode.Underline:
							isUnderlineIconSet = true;
							isAnyIconSet = true;
							break;
						case WordDocumentObjectPropertyCode.FontSize:
							isFontSizeIconSet = true;
							isAnyIconSet = true;
							break;
						case WordDocumentObjectPropertyCode.TableColumnVisible:
							isTableColumnVisibleIconSet = true;
							isAnyIconSet = true;
							break;
					}
				}
			}
		}
	}
}
