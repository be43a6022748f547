using System;
using System.Xml.Linq;

using DocumentFormat.OpenXml.Packaging;

using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2;

namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData
{
	/// <summary>
	/// Template model data stored either in a custom XML part of the package or in an XDocument.
	/// The format is fixed at construction, and a subclass chooses the deserializer.
	/// </summary>
	internal abstract class ModelData
	{
		protected abstract IModelDataDeserializer CreateDeserializer();

		public ModelData(CustomXmlPart customXmlPart, ModelDataFormat format)
		{
			DataObject = customXmlPart;
			Format = format;
		}

		public ModelData(XDocument modelDataXDocument)
		{
			DataObject = modelDataXDocument;
			// Root is used without a check, so a document with no root element throws here.
			string modelDataXmlNamespace = modelDataXDocument.Root.Name.NamespaceName;
			if (!TryDetectFormat(modelDataXmlNamespace, out ModelDataFormat format))
				throw new Exception($"Unable to detect model data format from Xml namespace \"{modelDataXmlNamespace}\".");
			Format = format;
		}

		public object DataObject { get; }

		public ModelDataFormat Format { get; }

		/// <summary>
		/// Loads and returns the template model data from the underlying <see cref="DataObject"/>.
		/// </summary>
		/// <returns>Deserialized template model data.</returns>
		/// <exception cref="Exception">Thrown when <see cref="DataObject"/> is of unexpected type.</exception>
		public ModelDataDeserializationResult Load()
		{
			return Load_Implementation(false);
		}

		/// <summary>
		/// Returns the <see cref="ReportTemplate"/> header part of the template model data.
		/// The result <see cref="ReportTemplate"/> has no children.
		/// </summary>
		/// <returns>Deserialized <see cref="ReportTemplate"/> header part of the template model data.</returns>
		/// <exception cref="Exception">Thrown when <see cref="DataObject"/> is of unexpected type.</exception>
		public ModelDataDeserializationResult LoadHeaderOnly()
		{
			return Load_Implementation(true);
		}

		private ModelDataDeserializationResult Load_Implementation(bool loadHeaderOnly)
		{
			// A custom XML part is re-read from its stream on each load, so a parsed document is
			// never cached across calls.
			if (DataObject is CustomXmlPart customXmlPart)
			{
				using (var stream = customXmlPart.GetStream())
				{
					var xDocument = XDocument.Load(stream);
					return LoadFromXDocument(xDocument, loadHeaderOnly);
				}
			}
			else if (DataObject is XDocument modelDataXDocument)
			{
				return LoadFromXDocument(modelDataXDocument, loadHeaderOnly);
			}
			else
			{
				throw new Exception($"Unexpected XML model data storage type {DataObject.GetType()}.");
			}
		}

		private ModelDataDeserializationResult LoadFromXDocument(XDocument xDocument, bool loadHeaderOnly)
		{
			IModelDataDeserializer deserializer = CreateDeserializer();
			return deserializer.Deserialize(xDocument, loadHeaderOnly);
		}

		/// <summary>
		/// Removes the underlying <see cref="DataObject"/> from the document.
		/// DataObject must be of type <see cref="CustomXmlPart"/>
		/// </summary>
		public void Remove()
		{
			// Only model data stored in a part can be removed; an XDocument has no package to
			// delete from.
			if (!(this.DataObject is CustomXmlPart customXmlPart))
				throw new Exception($"Unexpected XML model data storage type {this.DataObject.GetType()}.");

			if (customXmlPart.OpenXmlPackage.RootPart == null)
				throw new Exception("Could not find document root part.");

			// The part is deleted through the package's root part, which is expected to be the
			// part that owns it.
			customXmlPart.OpenXmlPackage.RootPart.DeletePart(customXmlPart);
		}

		/// <summary>
		/// Attempts to detect the <see cref="ModelDataFormat"/> from an XML namespace.
		/// </summary>
		/// <param name="customXmlPartNamespace">Namespace from a custom XML part to check.</param>
		/// <param name="modelDataFormat">Resolved model data format.</param>
		/// <returns><c>true</c> if the namespace is recognized as a valid template model data namespace; otherwise returns <c>false</c> and <paramref name="modelDataFormat"/> will be <see cref="ModelDataFormat.V1"/></returns>
		internal static bool TryDetectFormat(string customXmlPartNamespace, out ModelDataFormat modelDataFormat)
		{
			// The V1 namespace is checked before V2. An unrecognized namespace still sets V1, so
			// callers must check the return value before trusting the format.
			if (customXmlPartNamespace == ModelDataInfo.Current.CustomXmlNamespaceUri)
			{
				modelDataFormat = ModelDataFormat.V1;
				return true;
			}
			else if (customXmlPartNamespace == (XNamespace)SerializationV2Names.ModelDataNames.NS)
			{
				modelDataFormat = ModelDataFormat.V2;
				return true;
			}
			else
			{
				modelDataFormat = ModelDataFormat.V1;
				return false;
			}
		}
	}
}
