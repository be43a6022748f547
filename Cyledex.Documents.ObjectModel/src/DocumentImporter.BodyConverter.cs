// The older reader's methods moved into the built importer: BodyConverter's ApplyParagraphProperties,
// ApplyRunProperties, ApplyTableProperties (DocumentConverter.BodyConverter.RunsAndTables.cs) and ConvertFieldChar (DocumentConverter.BodyConverter.FieldsAndDrawings.cs),
// moved out of the older reader in Cyledex.Documents.ObjectModel (not in the build); the importer's BodyConverter is the same class.
using System;

using OxmlWat = DocumentFormat.OpenXml.Wordprocessing;
using OpenXmlWord = DocumentFormat.OpenXml.Wordprocessing;

using D = Cyledex.Documents.ObjectModel;
using d2cCF = Cyledex.Documents.ObjectModel.Fields;

internal sealed partial class DocumentImporter
{
	internal sealed partial class BodyConverter
	{
		private void ApplyParagraphProperties(OxmlWat.ParagraphProperties oxmlPara)
		{
			D.Paragraph dsPara = elementStack.Count > 0 ? elementStack.Peek() as D.Paragraph : null;
			if (dsPara == null)
				return;

			if (oxmlPara.ParagraphStyleId != null && oxmlPara.ParagraphStyleId.Val != null && oxmlPara.ParagraphStyleId.Val.HasValue)
			{
				dsPara.Style = owner.GetStyle<D.ParagraphStyle>(oxmlPara.ParagraphStyleId.Val.Value);
			}

			// The paragraph format is always replaced as a whole, even when the properties element
			// is empty.
			dsPara.ParagraphFormat = this.owner.ReadParagraphFormat(oxmlPara);

			if (oxmlPara.ParagraphMarkRunProperties != null)
				dsPara.ParagraphMarkCharacterFormat = this.owner.ReadCharacterFormat(oxmlPara.ParagraphMarkRunProperties);

			// Section properties in the paragraph end a section. ApplySectionProperties marks it
			// as pending.
			if (oxmlPara.SectionProperties != null)
				this.ProcessElement(oxmlPara.SectionProperties);
		}

		private void ApplyRunProperties(OxmlWat.RunProperties oxmlRunProperties)
		{
			D.Run dsRun = this.elementStack.Count > 0 ? this.elementStack.Peek() as D.Run : null;
			if (dsRun == null)
				return;

			if (oxmlRunProperties.RunStyle != null && oxmlRunProperties.RunStyle.Val != null && oxmlRunProperties.RunStyle.Val.HasValue)
			{
				dsRun.Style = this.owner.GetStyle<D.CharacterStyle>(oxmlRunProperties.RunStyle.Val.Value);
			}

			dsRun.CharacterFormat = this.owner.ReadCharacterFormat(oxmlRunProperties);
		}

		private void ApplyTableProperties(OxmlWat.TableProperties oxmlTableProperties)
		{
			D.Tables.Table tbl = this.elementStack.Count > 0 ? this.elementStack.Peek() as D.Tables.Table : null;
			if (tbl == null)
				return;

			tbl.ConditionalFormattingUsage = this.owner.ConvertConditionalFormatting(oxmlTableProperties.TableLook);

			if (oxmlTableProperties.TableStyle != null && oxmlTableProperties.TableStyle.Val != null && oxmlTableProperties.TableStyle.Val.HasValue)
			{
				tbl.Style = this.owner.GetStyle<D.Tables.TableStyle>(oxmlTableProperties.TableStyle.Val.Value);
			}

			tbl.TableFormat = this.owner.ReadTableFormat(oxmlTableProperties);
		}

		void WriteFieldChar(OpenXmlWord.FieldChar source)
		{
			d2cCF.FieldCharacter fc;

			// If the field char type cannot be parsed, no character is emitted, which can leave
			// the surrounding field sequence unbalanced.
			OpenXmlWord.FieldCharValues? charType = source.FieldCharType != null && source.FieldCharType.HasValue ? source.FieldCharType.Value : (OpenXmlWord.FieldCharValues?)null;
			if (!charType.HasValue)
			{
				return;
			}

			switch (charType.Value)
			{
				case var _ when charType.Value == OpenXmlWord.FieldCharValues.Begin:
					fc = new d2cCF.FieldStart();
					break;
				case var _ when charType.Value == OpenXmlWord.FieldCharValues.End:
					fc = new d2cCF.FieldEnd();
					break;
				case var _ when charType.Value == OpenXmlWord.FieldCharValues.Separate:
					fc = new d2cCF.FieldSeparator();
					break;
				default:
					// Any enumeration value outside begin, separate and end fails the whole
					// conversion instead of being skipped.
					throw new Exception(string.Format(StringTable.azt(-527950413), typeof(OpenXmlWord.FieldCharValues), charType.Value));
			}

			collectionStack.Peek().Add(fc);
			// Only a begin character converts its children, so the FieldStart is the parent that
			// form field data sees when it is nested inside.
			if (fc is d2cCF.FieldStart)
			{
				ProcessChildren(source.ChildElements, fc);
			}
		}
	}
}
