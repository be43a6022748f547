using System;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Office.Model;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V1;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Xml;

namespace Cyledex.Toolkit.Reporting.Word.Model.TemplateModelData.Serialization.V1
{
	/// <summary>
	/// Serializes a <see cref="WordModelData"/> object to XML model data.
	/// </summary>
	internal class WordModelDataSerializer : ModelDataSerializer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WordModelDataSerializer"/> class.
		/// </summary>
		/// <param name="template">The template.</param>
		public WordModelDataSerializer(WordTemplate template)
			: base(template)
		{
		}

		/// <summary>
		/// Serializes the attached properties of a <see cref="Element" /> object to an <see cref="XElement"/> object.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="elementXElement">The <see cref="XElement"/> to serialize the properties to.</param>
		protected override void SerializeElementAttachedProperties(Element element, XElement elementXElement)
		{
			// Only repeater elements carry Word attached properties; every other element type
			// writes no extra attributes.
			switch (element)
			{
				case RepeaterElement repeaterElement:
					RepeatMode repeatMode = element.GetAttachedPropertyValue(
						AttachedProperties.RepeatMode);

					// V1 stores the repeat mode as its raw integer code, so renumbering the code
					// enum changes the meaning of existing V1 files.
					elementXElement.AddAttribute(TemplateXmlNames._ELM_Repeater_RepeatMode, (Int32)repeatMode.Code);

					Model.SectionRepeatMode sectionRepeatMode = element.GetAttachedPropertyValue(
						AttachedProperties.SectionRepeatMode);

					// The section repeat mode is always written, even when it still holds its
					// default, so a reader always finds both attributes on a repeater.
					elementXElement.AddAttribute<Model.SectionRepeatMode, SectionRepeatModeV1Converter>(TemplateXmlNames._ELM_Repeater_SectionRepeatMode, sectionRepeatMode);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Serializes the target document object and property of a <see cref="DocumentObjectPropertyOverride"/> object to an
		/// <see cref="XElement"/> object.
		/// </summary>
		/// <param name="documentObjectPropertyOverride">The <see cref="DocumentObjectPropertyOverride"/> object.</param>
		/// <param name="visualFormatOverrideXElement">The <see cref="XElement"/> to serialize the properties to.</param>
		protected override void SerializeVisualFormatOverrideTargetDocumentObjectAndProperty(DocumentObjectPropertyOverride documentObjectPropertyOverride, XElement visualFormatOverrideXElement)
		{
			// An override whose target object is not a Word object writes no target-type attribute
			// here.
			if (documentObjectPropertyOverride.TargetObject is WordDocumentObject targetObject)
			{
				visualFormatOverrideXElement.AddAttribute(TemplateXmlNames._ELM_VisualFormatOverride_TargetWordObjectType, (Int32)targetObject.Code);
			}

			// Like the object code, the property code is stored as an integer, so its numbering
			// must stay stable for V1 files to read back correctly.
			if (documentObjectPropertyOverride.TargetProperty is WordDocumentObjectProperty targetProperty)
			{
				visualFormatOverrideXElement.AddAttribute(TemplateXmlNames._ELM_VisualFormatOverride_FormatProperty, (Int32)targetProperty.Code);
			}
		}
	}
}
