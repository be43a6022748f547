/*
 * Holds Word template model data, read from a custom XML part in a given format or taken from an
 * XDocument. It picks a matching deserializer or serializer for version 1 or version 2 model data.
 * Any other format throws InvalidValueException.
 */
using DocumentFormat.OpenXml.Packaging;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;

namespace Cyledex.Toolkit.Reporting.Word.Model.TemplateModelData
{
	internal class WordModelData : ModelData
	{
		public WordModelData(CustomXmlPart customXmlPart, ModelDataFormat format) : base(customXmlPart, format)
		{
		}

		public WordModelData(XDocument modelDataXDocument) : base(modelDataXDocument)
		{
		}

		protected override IModelDataDeserializer CreateDeserializer()
		{
			// The choice follows the Format of this instance, so V1 data is read by the V1
			// deserializer and V2 data by the template model deserializer.
			switch (Format)
			{
				case ModelDataFormat.V1:
					return new ModelDataDeserializerV1();
				case ModelDataFormat.V2:
					return new TemplateModelDeserializer();
				default:
					throw new InvalidValueException<ModelDataFormat>(Format);
			}
		}

		/// <summary>
		/// Static, so a serializer can be created for a template and a target format without any
		/// existing model data object.
		/// </summary>
		public static IModelDataSerializer CreateSerializer(WordTemplate template, ModelDataFormat format)
		{
			switch (format)
			{
				case ModelDataFormat.V1:
					return new Word.Model.TemplateModelData.Serialization.V1.WordModelDataSerializer(template);
				case ModelDataFormat.V2:
					return new Word.Model.TemplateModelData.Serialization.V2.WordModelDataSerializer(template);
				default:
					throw new InvalidValueException<ModelDataFormat>(format);
			}
		}
	}
}
