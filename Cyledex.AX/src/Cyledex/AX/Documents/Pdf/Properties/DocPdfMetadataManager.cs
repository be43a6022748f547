/*
 * Edits an XMP metadata document in place: creation checks for an x:xmpmeta root with an rdf:RDF
 * child, and afterwards callers can set simple text properties and register PDF/A extension schema
 * definitions. Both public edit methods return the same instance, so calls can be chained. A text
 * upsert overwrites every matching element anywhere under rdf:RDF. If none exists, it adds the
 * element to an rdf:Description that declares the property's namespace, creating that Description
 * when needed. A schema upsert finds or builds pdfaExtension:schemas/rdf:Bag, removes the first
 * entry with the same namespace URI and appends a freshly built rdf:li.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Cyledex.AX.Documents.Pdf.Properties.Xmp;
namespace Cyledex.AX.Documents.Pdf.Properties
{
	public class DocPdfMetadataManager
	{
		/// <summary>
		/// Every lookup and insertion starts from this node, which belongs to the caller's
		/// XDocument, so edits appear in that document directly.
		/// </summary>
		private readonly XElement rdfElement;
		private DocPdfMetadataManager(XDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			XElement root = document.Root;
			// Only the local name is compared, so an xmpmeta root in any namespace is accepted.
			if (root == null || root.Name.LocalName != DocPdfXmpVocabulary.XmpMetaElement.LocalName)
			{
				throw new InvalidOperationException("XMP metadata is missing the x:xmpmeta root element.");
			}
			// Only a direct child of the root is looked for, not a deeper rdf:RDF.
			rdfElement = root.Element(DocPdfXmpVocabulary.RdfElements.RDF) ?? throw new InvalidOperationException("XMP metadata is missing the rdf:RDF element.");
		}
		public static DocPdfMetadataManager CreateFrom(XDocument document)
		{
			// The constructor is private, so this is the only way to obtain an instance.
			return document == null ? throw new ArgumentNullException("document") : new DocPdfMetadataManager(document);
		}
		public DocPdfMetadataManager UpsertTextElement(string @namespace,string prefix,string elementName,string value)
		{
			XNamespace ns=@namespace;
			XName name = ns+elementName;
			// The search covers the whole rdf:RDF subtree, nested elements included, and the list
			// is built before any element is modified. Setting Value replaces an element's child
			// content with text, and null is written as an empty string.
			var existingElements=rdfElement.Descendants(name).ToList();
			if (existingElements.Count>0)
			{
				foreach (var element in existingElements)
				{
					element.Value = value ?? string.Empty;
				}
				return this;
			}
			// This runs only when no element with this name exists anywhere under rdf:RDF.
			XElement description = GetOrCreateDescription(ns,prefix);
			description.Add(new XElement(name,value ?? string.Empty));
			return this;
		}
		public DocPdfMetadataManager UpsertPdfaSchemaDefinition(DocPdfaExtensionSchema schema)
		{
			if (schema == null)
			{
				throw new ArgumentNullException("schema");
			}
			XElement extensionDescription = GetOrCreateDescription(DocPdfXmpVocabulary.Namespace.PdfAExtension,"pdfaExtension");
			EnsureNamespaceDeclaration(extensionDescription,"pdfaSchema",DocPdfXmpVocabulary.Namespace.PdfASchema);
			EnsureNamespaceDeclaration(extensionDescription,"pdfaProperty",DocPdfXmpVocabulary.Namespace.PdfAProperty);
			EnsureNamespaceDeclaration(extensionDescription,"pdfaType",DocPdfXmpVocabulary.Namespace.PdfAType);
			EnsureNamespaceDeclaration(extensionDescription,"pdfaField",DocPdfXmpVocabulary.Namespace.PdfAField);
			// A nested schemas element is reused as well, because Descendants is used rather than
			// Elements.
			XElement schemasElement = extensionDescription.Descendants(DocPdfXmpVocabulary.PdfAExtensionElements.Schemas).FirstOrDefault();
			if (schemasElement == null)
			{
				schemasElement = new XElement(DocPdfXmpVocabulary.PdfAExtensionElements.Schemas);
				extensionDescription.Add(schemasElement);
			}
			XElement bag = schemasElement.Descendants(DocPdfXmpVocabulary.RdfElements.Bag).FirstOrDefault();
			if (bag == null)
			{
				bag = new XElement(DocPdfXmpVocabulary.RdfElements.Bag);
				schemasElement.Add(bag);
			}
			// Entries are matched by exact string comparison of their NamespaceURI child, and only
			// the first match is removed, so a replaced schema ends up last in the bag.
			bag.Descendants(DocPdfXmpVocabulary.RdfElements.Li)
				.Where(item => (string)item.Element(DocPdfXmpVocabulary.PdfASchemaElements.NamespaceURI) == schema.NamespaceURI)
				.FirstOrDefault()?.Remove();
			bag.Add(CreateSchemaElement(schema));
			return this;
		}
		private XElement GetOrCreateDescription(XNamespace ns,string prefix)
		{
			// Only direct rdf:Description children are checked, and the prefix is ignored. Any
			// namespace declaration whose value matches counts, with case and trailing slashes
			// ignored: a declared "A/" matches a requested "a".
			XElement existingDescription = rdfElement.Elements(DocPdfXmpVocabulary.RdfElements.Description).FirstOrDefault(description=>description.Attributes().Any(attribute=>
				attribute.IsNamespaceDeclaration
				&& attribute.Value.TrimEnd('/').Equals(ns.NamespaceName.TrimEnd('/'),StringComparison.OrdinalIgnoreCase)));
			if (existingDescription != null)
			{
				return existingDescription;
			}
			// A new Description gets an empty rdf:about attribute and declares only the requested
			// prefix.
			XElement newDescription=new XElement(DocPdfXmpVocabulary.RdfElements.Description,new XAttribute(DocPdfXmpVocabulary.RdfAttributes.About,string.Empty));
			EnsureNamespaceDeclaration(newDescription,prefix,ns);
			rdfElement.Add(newDescription);
			return newDescription;
		}
		private static void EnsureNamespaceDeclaration(XElement element,string prefix,XNamespace ns)
		{
			// The check is by prefix alone, so a prefix already bound to a different URI is left
			// as it is and nothing is added.
			if (!element.Attributes().Any(attribute=>attribute.IsNamespaceDeclaration && attribute.Name.LocalName==prefix))
			{
				element.Add(new XAttribute(XNamespace.Xmlns+prefix,ns.NamespaceName));
			}
		}
		private static XElement CreateSchemaElement(DocPdfaExtensionSchema schema)
		{
			// rdf:parseType="Resource" lets the rdf:li hold the schema's fields as direct
			// children.
			XElement schemaElement=new XElement(DocPdfXmpVocabulary.RdfElements.Li,new XAttribute(DocPdfXmpVocabulary.RdfAttributes.ParseType,"Resource"),new XElement(DocPdfXmpVocabulary.PdfASchemaElements.Schema,schema.SchemaLabel),new XElement(DocPdfXmpVocabulary.PdfASchemaElements.NamespaceURI,schema.NamespaceURI),new XElement(DocPdfXmpVocabulary.PdfASchemaElements.Prefix,schema.Prefix));
			// A null or empty Properties collection adds no property element, because the
			// null-conditional comparison yields false.
			if (schema.Properties?.Count>0)
			{
				schemaElement.Add(new XElement(DocPdfXmpVocabulary.PdfASchemaElements.Property,new XElement(DocPdfXmpVocabulary.RdfElements.Seq,schema.Properties.Select(CreatePropertyElement))));
			}
			if (schema.Types?.Count>0)
			{
				schemaElement.Add(new XElement(DocPdfXmpVocabulary.PdfASchemaElements.ValueType,new XElement(DocPdfXmpVocabulary.RdfElements.Seq,schema.Types.Select(CreateTypeElement))));
			}
			return schemaElement;
		}
		private static XElement CreatePropertyElement(DocPdfaPropertyDefinition property)
		{
			object[] content = new object[5];
			content[0] = new XAttribute(DocPdfXmpVocabulary.RdfAttributes.ParseType, "Resource");
			content[1] = new XElement(DocPdfXmpVocabulary.PdfAPropertyElements.Name, property.Name);
			content[2] = new XElement(DocPdfXmpVocabulary.PdfAPropertyElements.ValueType, GetValueTypeName(property.ValueType));
			content[3] = new XElement(DocPdfXmpVocabulary.PdfAPropertyElements.Category, GetCategoryName(property.Category));
			// XElement skips null content, so a blank description produces no Description element.
			content[4] = string.IsNullOrWhiteSpace(property.Description) ? null : new XElement(DocPdfXmpVocabulary.PdfAPropertyElements.Description, property.Description);
			return new XElement(DocPdfXmpVocabulary.RdfElements.Li, content);
		}
		private static XElement CreateTypeElement(DocPdfaTypeDefinition type)
		{
			XElement typeElement=new XElement(DocPdfXmpVocabulary.RdfElements.Li,new XAttribute(DocPdfXmpVocabulary.RdfAttributes.ParseType,"Resource"),new XElement(DocPdfXmpVocabulary.PdfATypeElements.Type,type.TypeName),new XElement(DocPdfXmpVocabulary.PdfATypeElements.NamespaceURI,type.NamespaceURI),new XElement(DocPdfXmpVocabulary.PdfATypeElements.Prefix,type.Prefix));
			if (type.Fields?.Count>0)
			{
				typeElement.Add(new XElement(DocPdfXmpVocabulary.PdfATypeElements.Field, new XElement(DocPdfXmpVocabulary.RdfElements.Seq, type.Fields.Select(CreateFieldElement))));
			}
			return typeElement;
		}
		private static XElement CreateFieldElement(DocPdfaFieldDefinition field)
		{
			object[] content = new object[4];
			content[0] = new XAttribute(DocPdfXmpVocabulary.RdfAttributes.ParseType, "Resource");
			content[1] = new XElement(DocPdfXmpVocabulary.PdfAFieldElements.Name, field.Name);
			content[2] = new XElement(DocPdfXmpVocabulary.PdfAFieldElements.ValueType, GetValueTypeName(field.ValueType));
			// Unlike property descriptions, a field's Description element is written even when the
			// text is null or blank.
			content[3] = new XElement(DocPdfXmpVocabulary.PdfAFieldElements.Description, field.Description);
			return new XElement(DocPdfXmpVocabulary.RdfElements.Li, content);
		}
		private static string GetValueTypeName(DocPdfaValueTypeRef valueType)
		{
			switch (valueType)
			{
				case DocPdfaKnownValueTypeRef knownType:
				{
					return knownType.Known.ToXmlValue();
				}
				case DocPdfaCustomStructTypeRef customType:
				{
					return customType.TypeName;
				}
				default:
				{
					// Any subtype other than the two handled above throws here.
					throw new ArgumentOutOfRangeException("valueType",valueType.GetType().Name,"Unknown DocPdfaValueTypeRef subtype.");
				}
			}
		}
		private static string GetCategoryName(DocPdfaPropertyCategory category)
		{
			// Every category other than External is written as "internal".
			return (category==DocPdfaPropertyCategory.External)?"external":"internal";
		}
	}
}
