/*
 * Writes the Word-specific parts of version 2 template model data as XML attributes by overriding
 * hooks of the base ModelDataSerializer. It declares the Word namespace on the template element.
 * It writes the repeat settings of repeater elements and the Word target object and property of
 * visual format overrides. It also writes the type of each story. Every value is written through
 * the converter type named in its AddAttribute call, not as a raw number.
 */
using Cyledex.Toolkit.Reporting.Office.Model;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Xml;
using System.Xml.Linq;

namespace Cyledex.Toolkit.Reporting.Word.Model.TemplateModelData.Serialization.V2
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

		protected override void OnAddNamespaceDeclarations(XElement templateXElement)
		{
			// The base declarations are added first, then the "word" prefix is bound to the Word
			// element namespace, so that attributes in that namespace are written with this prefix
			// instead of a generated one.
			base.OnAddNamespaceDeclarations(templateXElement);

			templateXElement.AddNamespaceDeclarationAttribute("word", SerializationV2Names.ModelDataNames.elm.word.NS);
		}

		/// <summary>
		/// Serializes the attached properties of a <see cref="Element" /> object to an <see cref="XElement"/> object.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="elementXElement">The <see cref="XElement"/> to serialize the properties to.</param>
		protected override void SerializeElementAttachedProperties(Element element, XElement elementXElement)
		{
			// Only a RepeaterElement gets Word attributes here; any other element type adds
			// nothing.
			switch (element)
			{
				case RepeaterElement repeaterElement:
					// Both repeat settings are written for every repeater, whatever their values,
					// so a reader finds both attributes on each repeater element.
					RepeatMode repeatMode = element.GetAttachedPropertyValue(
						AttachedProperties.RepeatMode);

					elementXElement.AddAttribute<RepeatModeCode, RepeatModeCodeConverter>(SerializationV2Names.ModelDataNames.elm.word._RepeaterElementRepeatMode, repeatMode.Code);

					Model.SectionRepeatMode sectionRepeatMode = element.GetAttachedPropertyValue(
						AttachedProperties.SectionRepeatMode);

					elementXElement.AddAttribute<Model.SectionRepeatMode, SectionRepeatModeConverter>(SerializationV2Names.ModelDataNames.elm.word._RepeaterElementSectionRepeatMode, sectionRepeatMode);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// The target object and the target property are checked on their own; a target that is not
		/// the Word type is skipped without error, so either attribute can be missing while the
		/// other is present.
		/// </summary>
		protected override void SerializeVisualFormatOverrideTargetDocumentObjectAndProperty(DocumentObjectPropertyOverride documentObjectPropertyOverride, XElement visualFormatOverrideXElement)
		{
			if (documentObjectPropertyOverride.TargetObject is WordDocumentObject targetObject)
			{
				visualFormatOverrideXElement.AddAttribute<WordDocumentObjectCode, WordDocumentObjectCodeConverter>(SerializationV2Names.ModelDataNames.elm.word._VisualFormatOverrideTargetObject, targetObject.Code);
			}

			if (documentObjectPropertyOverride.TargetProperty is WordDocumentObjectProperty targetProperty)
			{
				visualFormatOverrideXElement.AddAttribute<WordDocumentObjectPropertyCode, WordPropertyCodeSerializer>(SerializationV2Names.ModelDataNames.elm.word._VisualFormatOverrideFormatProperty, targetProperty.Code);
			}
		}

		/// <summary>
		/// Reduces the story identifier to a StoryType before writing it: a body identifier always
		/// maps to Body, and a side-story identifier supplies its own type.
		/// </summary>
		protected override void SerializeStoryIdentifier(Story story, XElement storyXElement)
		{
			IStoryIdentifier storyIdentifier = story.Identifier;

			StoryType storyType;
			switch (storyIdentifier)
			{
				case BodyStoryIdentifier bodyStoryIdentifier:
					storyType = StoryType.Body;
					break;

				case SideStoryIdentifier sideStoryIdentifier:
					storyType = sideStoryIdentifier.StoryType;
					break;

				default:
					// An identifier of any other type stops serialization here, and no story
					// attribute is written.
					throw new ValueOfUnsupportedTypeException(story.Identifier);
			}

			storyXElement.AddAttribute<StoryType, StoryTypeConverter>(SerializationV2Names.ModelDataNames.elm.word._StoryIdentifier, storyType);
		}
	}
}
