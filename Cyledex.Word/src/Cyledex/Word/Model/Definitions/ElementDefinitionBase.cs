using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Cyledex.Word.Model.Definitions
{
	/// <summary>
	/// Base class for document element definitions.
	/// </summary>
	public abstract class ElementDefinitionBase
	{
		#region Fields

		/// <summary>
		/// Identifiers of the elements that are contained in this element.
		/// </summary>
		private string[] childIds;

		/// <summary>
		/// True, when the element definition is normalized.
		/// </summary>
		private bool isNormalized;

		/// <summary>
		/// Unique identifier of the element.
		/// </summary>
		private string id;

		/// <summary>
		/// Document generator where this element definition belongs.
		/// </summary>
		private DocumentGenerator documentGeneratorField;

		/// <summary>
		/// Name of the element.
		/// </summary>
		private string name;

		/// <summary>
		/// Parent of this document element definition.
		/// </summary>
		/// <remarks>
		/// The parent is <b>null</b> until it is set by the parent definition
		/// when the child definitions are linked.
		/// </remarks>
		/// <seealso cref="ElementBase.Parent"/>
		private ElementDefinitionBase parent;
		#endregion Fields

		/// <summary>
		/// Initializes a new instance of the <see cref="ElementDefinitionBase"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator.</param>
		internal ElementDefinitionBase(DocumentGenerator documentGenerator)
		{
			this.SetGenerator(documentGenerator);
		}

		/// <summary>
		/// Gets the unique identifier of the element within the XML tree.
		/// </summary>
		/// <returns>The unique identifier within XML tree.</returns>
		internal string GetElementId()
		{
			return this.id;
		}

		private void SetElementId(string id)
		{
			this.id = id;
		}
		
		/// <summary>
		/// Gets the type of the element as a system type enum (for faster comparison).
		/// </summary>
		/// <returns>The type of the element.</returns>
		internal abstract ElementType GetElementType();

		/// <summary>
		/// Gets the document generator where the definition belongs.
		/// </summary>
		/// <returns>The document generator.</returns>
		internal DocumentGenerator GetGenerator()
		{
			return this.documentGeneratorField;
		}

		private void SetGenerator(DocumentGenerator documentGenerator)
		{
			this.documentGeneratorField = documentGenerator;
		}
		
		/// <summary>
		/// Gets the name of the element, specified by a user.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return this.name; }
			private set { this.name = value; }
		}

		/// <summary>
		/// Gets the parent of this element definition.
		/// </summary>
		/// <value>The parent.</value>
		public ElementDefinitionBase Parent
		{
			get { return this.parent; }
		}

		internal void SetParent(ElementDefinitionBase parent)
		{
			this.parent = parent;
		}

		/// <summary>
		/// Gets an enumerable of child element definitions.
		/// </summary>
		/// <returns>The child definitions of this element definition.</returns>
		internal IEnumerable<ElementDefinitionBase> EnumerateChildren()
		{
			// Each child id must already be registered in the generator's element map, otherwise
			// the indexer lookup fails during enumeration.
			foreach (string currId in this.childIds)
				yield return this.GetGenerator().ElementDefinitionCollection[currId];
		}

		/// <summary>
		/// Gets a value indicating whether the element is normalized.
		/// </summary>
		/// <returns>True, when the element definition is normalized.</returns>
		internal bool IsProcessed()
		{
			return this.isNormalized;
		}

		/// <summary>
		/// Sets a value indicating whether the element is normalized.
		/// When set, its parent and descendants are normalized too.
		/// </summary>
		/// <param name="isNormalized">True, when the element definition is normalized.</param>
		internal void SetProcessed(bool isNormalized)
		{
			// Clearing the flag only resets this definition; the parent and descendants keep
			// whatever state they already had.
			this.isNormalized = isNormalized;
			if (this.isNormalized)
				this.MakeDescendantsNormalized();
		}

		/// <summary>
		/// Activates normalization of this element definition, its parent and all its descendants.
		/// </summary>
		private void MakeDescendantsNormalized()
		{
			this.isNormalized = true;

			// Normalization spreads upward as well as downward, so marking any node eventually
			// marks the whole connected tree; the processed checks stop the walk from bouncing
			// back between a parent and a child forever.
			if (this.Parent != null && !this.Parent.IsProcessed())
				this.Parent.MakeDescendantsNormalized();
			foreach (ElementDefinitionBase childDef in this.EnumerateChildren())
			{
				// Children already marked are skipped, which also keeps the upward and downward
				// recursion from revisiting nodes.
				if (!childDef.isNormalized)
					childDef.MakeDescendantsNormalized();
			}
		}

		/// <summary>
		/// Loads this element definition from the XML element definitions of the document generator.
		/// </summary>
		/// <exception cref="System.Exception">Element xml definition does not contain 'Id' attribute</exception>
		internal void LoadFromDocument()
		{
			// The lookup uses the id stored on this definition, so an id must already be set; when
			// no XML element carries that id, nothing is loaded and the current state is kept.
			XmlElement elementXElement = this.GetGenerator().ElementDefinitionsXDom.GetElement(this.GetElementId());
			if (elementXElement != null)
				OnDeserialize(elementXElement);
		}
		
		/// <summary>
		/// Called when element definition is loaded.
		/// </summary>
		/// <param name="elementXElement">The XML element.</param>
		/// <exception cref="System.Exception">Element xml definition does not contain 'Id' attribute</exception>
		protected virtual void OnDeserialize(XmlElement elementXElement)
		{
			string elemId = XmlAttributeHelpers.GetAttribute(elementXElement, Resources.AttrId);
			if (string.IsNullOrEmpty(elemId))
				throw new Exception(string.Format(Resources.ErrElementNoIdAttr));
			// Round-tripping through uint.Parse canonicalizes the id, so "007" and "7" both become
			// "7" and match the keys used for the generator's element lookup; a negative or
			// non-numeric id throws here.
			this.SetElementId((uint.Parse(elemId)).ToString());

			this.Name = elementXElement.GetAttribute(Resources.AttrName);

			XmlNodeList childNodes = elementXElement.SelectNodes(Resources.ChildElement);
			// A definition with no child nodes gets an empty array, so enumerating or linking
			// children is then a no-op rather than a null dereference.
			this.childIds = new string[childNodes.Count];
			for (int i = 0; i < childNodes.Count; i++)
			{
				string id = XmlAttributeHelpers.GetAttribute(childNodes[i], Resources.AttrId);
				// Child ids are canonicalized the same way as the element's own id so that lookups
				// in the generator's element map agree; a child node without a numeric id
				// attribute makes uint.Parse throw.
				this.childIds[i] = (uint.Parse(id)).ToString();
			}
		}

		/// <summary>
		/// Sets this element definition as the parent of its child definitions.
		/// </summary>
		internal void LinkChildren()
		{
			foreach (string id in this.childIds)
			{
				// set back-links
				this.GetGenerator().ElementDefinitionCollection[id].SetParent(this);
			}
		}
		
		/// <summary>
		/// Deserializes the element definition from the specified XML element.
		/// </summary>
		/// <param name="documentGenerator">The document generator where the element definition will belong</param>
		/// <param name="elementXElement">The XML element of the element definition</param>
		/// <returns>Deserialized element definition</returns>
		/// <exception cref="System.Exception">
		/// Element xml definition does not contain 'Type' attribute
		/// or <paramref name="elementXElement"/> does not contain valid element type definition.
		/// </exception>
		internal static ElementDefinitionBase CreateFromXml(DocumentGenerator documentGenerator, XmlElement elementXElement)
		{
			string typeStr = XmlAttributeHelpers.GetAttribute(elementXElement, Resources.AttrType);
			if (string.IsNullOrEmpty(typeStr))
				throw new Exception(string.Format(Resources.ErrElementNoTypeAttr));
			// An unknown type string yields null here instead of throwing, which lets the caller
			// report it together with the offending text.
			System.Nullable<ElementType> elemType = ParseElementType(typeStr);
			if (!elemType.HasValue)
				throw new Exception(string.Format(Resources.ErrNoSuchElementType, typeStr));
			ElementDefinitionBase elemdefbase;
			switch (elemType.Value)
			{
				case ElementType.Field:
					elemdefbase = new FieldElementDefinition(documentGenerator);
					break;

				case ElementType.List:
					elemdefbase = new ListElementDefinition(documentGenerator);
					break;

				case ElementType.Group:
					elemdefbase = new GroupElementDefinition(documentGenerator);
					break;

				case ElementType.Image:
					elemdefbase = new ImageElementDefinition(documentGenerator);
					break;

				case ElementType.If:
					elemdefbase = new IfElementDefinition(documentGenerator);
					break;

				case ElementType.Chart:
					elemdefbase = new ChartElementDefinition(documentGenerator);
					break;

				case ElementType.Hyperlink:
					elemdefbase = new HyperlinkElementDefinition(documentGenerator);
					break;

				case ElementType.SummaryField:
					elemdefbase = new SummaryFieldElementDefinition(documentGenerator);
					break;

				case ElementType.SubDocument:
					elemdefbase = new SubDocumentElementDefinition(documentGenerator);
					break;

				default:
					// This is only reached when a new element type is parsed but has no definition
					// class mapped here.
					throw new Exception(string.Format(Resources.ErrNoSuchElementType, elemType));
			}
			// Deserialization runs after construction so the virtual override of the concrete type
			// handles type-specific attributes.
			elemdefbase.OnDeserialize(elementXElement);
			return elemdefbase;
		}

		/// <summary>
		/// Maps the XML type attribute to an element type; matching is exact and case-sensitive,
		/// and unknown strings return null.
		/// </summary>
		internal static System.Nullable<ElementType> ParseElementType(string elementTypeString)
		{
			switch (elementTypeString)
			{
				case Resources.AttrTypeField:
					return ElementType.Field;
				case Resources.AttrTypeList:
					return ElementType.List;
				case Resources.AttrTypeGroup:
					return ElementType.Group;
				case Resources.AttrTypeImage:
					return ElementType.Image;
				case Resources.AttrTypeIf:
					return ElementType.If;
				case Resources.AttrTypeChart:
					return ElementType.Chart;
				case Resources.AttrTypeHyperlink:
					return ElementType.Hyperlink;
				case Resources.AttrTypeSummaryField:
					return ElementType.SummaryField;
				case Resources.AttrTypeSubDocument:
					return ElementType.SubDocument;
				default:
					return null;
			}
		}
	}
}
