using System.Collections.Generic;
using System.Xml;

using DocumentFormat.OpenXml.Packaging;

namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData
{
	internal abstract class ModelDataManager
	{
		protected ModelDataManager() { }

		/// <summary>
		/// Attempts to find a <see cref="CustomXmlPart"/> from a list that matches a known template model data namespace.
		/// </summary>
		/// <remarks>
		/// This method checks the namespace of each <see cref="CustomXmlPart"/> in <paramref name="customXmlParts"/>
		/// for both V1 and V2 template model data namespaces.
		/// The found part may be null or cannot be deserialized, since this method does not perform any content validation.
		/// </remarks>
		/// <param name="customXmlParts">Collection of custom XML parts to search.</param>
		/// <param name="modelDataCustomXmlPart">Output. The matching <see cref="CustomXmlPart"/>, or <c>null</c> if no match is found.</param>
		/// <param name="modelDataFormat">Output. The detected <see cref="ModelDataFormat"/>. Defaults to <see cref="ModelDataFormat.V1"/> if not found.</param>
		/// <returns><c>true</c> if a matching <see cref="CustomXmlPart"/> and format were found; otherwise, <c>false</c>.</returns>
		protected static bool TryGetModelDataCustomXmlPart(
			IEnumerable<CustomXmlPart> customXmlParts,
			[System.Diagnostics.CodeAnalysis.NotNullWhen(returnValue: true)]
			out CustomXmlPart modelDataCustomXmlPart,
			out ModelDataFormat modelDataFormat)
		{
			// Returns the first part whose root namespace matches; any later matching parts are
			// ignored. An empty collection returns false.
			foreach (var customXmlPart in customXmlParts)
			{
				try
				{
					var reader = new XmlTextReader(customXmlPart.GetStream(System.IO.FileMode.Open, System.IO.FileAccess.Read));
					// External entities are not resolved while the namespace is being probed.
					reader.XmlResolver = null;

					using (reader)
					{
						// Only the root element is read, so the namespace check does not parse the
						// whole part.
						reader.MoveToContent(); // Move the reader to the first content node

						if (ModelData.TryDetectFormat(reader.NamespaceURI, out modelDataFormat))
						{
							modelDataCustomXmlPart = customXmlPart;
							return true;
						}
					}
				}
				catch (XmlException)
				{
					// The part is not a valid XML so it's definitely not a model data part
				}
			}
			modelDataCustomXmlPart = null;
			modelDataFormat = ModelDataFormat.V1;
			return false;
		}
	}
}
