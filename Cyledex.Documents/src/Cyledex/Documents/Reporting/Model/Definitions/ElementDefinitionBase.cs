/*
 * Loads one report template element from XML and keeps it as a node in a tree of element
 * definitions held by a DocumentGenerator. CreateFromXml turns the element's type attribute into
 * an ElementType, builds the matching subclass and lets OnDeserialize read the key, name, binding
 * entries and child keys; subclasses extend OnDeserialize after calling the base. Children are
 * stored only as keys and looked up in the generator's elementDefinitions. LinkChildren,
 * EnumerateChildren and MarkResolved therefore work only after every element has been loaded and
 * registered there. Marking one element resolved spreads the flag through its ancestors and
 * descendants.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions;

[System.Runtime.InteropServices.ComVisible(true)]
public abstract class ElementDefinitionBase
{
	/// <summary>
	/// Keys of the child elements in document order, filled by OnDeserialize; it stays null until
	/// then, so EnumerateChildren and LinkChildren need a prior load.
	/// </summary>
	private string[] childKeys;

	private bool resolved;

	/// <summary>
	/// Normalized decimal text of the element's numeric key, used by Reload to find the element in
	/// the custom XML part; child keys are normalized the same way so they match entries in
	/// elementDefinitions.
	/// </summary>
	private string key;

	private DocumentGenerator generator;

	private string name;

	private IList<BindingEntry> bindings;

	/// <summary>
	/// Set by a parent's LinkChildren; null for root elements and for any element that has not been
	/// linked yet.
	/// </summary>
	private ElementDefinitionBase parent;

	internal abstract ElementType GetElementType();

	internal ElementDefinitionBase(DocumentGenerator generator)
	{
		SetGenerator(generator);
	}

	internal string GetKey()
	{
		return key;
	}

	private void SetKey(string value)
	{
		key = value;
	}

	internal DocumentGenerator GetGenerator()
	{
		return generator;
	}

	private void SetGenerator(DocumentGenerator value)
	{
		generator = value;
	}

	public string Name => name;

	private void SetName(string value)
	{
		name = value;
	}

	internal IList<BindingEntry> GetBindings()
	{
		return bindings;
	}

	private void SetBindings(IList<BindingEntry> value)
	{
		bindings = value;
	}

	public ElementDefinitionBase Parent => parent;

	internal void SetParent(ElementDefinitionBase value)
	{
		parent = value;
	}

	/// <summary>
	/// Resolves each child key against the generator's elementDefinitions lazily, as the sequence
	/// is walked, so a key with no entry fails only when it is reached.
	/// </summary>
	internal IEnumerable<ElementDefinitionBase> EnumerateChildren()
	{
		string[] array = childKeys;
		foreach (string childKey in array)
		{
			yield return GetGenerator().elementDefinitions[childKey];
		}
	}

	internal bool IsResolved()
	{
		return resolved;
	}

	/// <summary>
	/// Setting true also marks every ancestor and descendant reachable through Parent and the child
	/// keys; setting false clears only this element.
	/// </summary>
	internal void SetResolved(bool value)
	{
		resolved = value;
		if (resolved)
		{
			MarkResolved();
		}
	}

	/// <summary>
	/// Re-reads this element from the generator's custom XML part using the current key; if no
	/// element is found nothing changes, otherwise bindings and child keys are rebuilt from
	/// scratch.
	/// </summary>
	internal void Reload()
	{
		System.Xml.XmlElement xmlElement = GetGenerator().GetCustomXmlPartManager().GetElement(GetKey());
		if (xmlElement != null)
		{
			OnDeserialize(xmlElement);
		}
	}

	protected virtual void OnDeserialize(System.Xml.XmlElement elementXElement)
	{
		int index = 0;
		string keyText = XmlValueReader.GetAttribute(elementXElement, ResourceStrings.hwa(1626279277));
		// A missing or empty key attribute is fatal, because the key is what identifies the
		// element to Reload and to its parent.
		if (string.IsNullOrEmpty(keyText))
		{
			throw new Exception(string.Format(ResourceStrings.hwa(1626279268)));
		}
		// Parsing as uint and casting to int normalizes the text: "007" becomes "7" and
		// "4294967295" wraps to "-1"; text outside 0 to 4294967295 throws.
		SetKey(((int)uint.Parse(keyText)).ToString(CultureInfo.InvariantCulture));
		SetName(elementXElement.GetAttribute(ResourceStrings.hwa(1626281321)));
		// A fresh list on every load, so Reload replaces the bindings instead of appending to
		// them.
		SetBindings(new List<BindingEntry>());
		System.Xml.XmlNodeList bindingNodes = elementXElement.SelectNodes(ResourceStrings.hwa(1626279223));
		foreach (System.Xml.XmlElement item in bindingNodes)
		{
			// Missing or empty flag and mode attributes fall back to ElementFlags.Default and
			// BindingMode.None; any other text must be an integer.
			ElementFlags flags = ElementFlags.Default;
			string flagsText = item.GetAttribute(ResourceStrings.hwa(1626279398));
			if (!string.IsNullOrEmpty(flagsText))
			{
				flags = (ElementFlags)int.Parse(flagsText);
			}
			BindingMode mode = BindingMode.None;
			string modeText = item.GetAttribute(ResourceStrings.hwa(1626279371));
			if (!string.IsNullOrEmpty(modeText))
			{
				mode = (BindingMode)int.Parse(modeText);
			}
			BindingDefinition value = BindingDefinition.LoadFromXml(GetGenerator(), item, ResourceStrings.hwa(1626279067));
			GetBindings().Add(new BindingEntry(flags, mode, value));
		}
		System.Xml.XmlNodeList childNodes = elementXElement.SelectNodes(ResourceStrings.hwa(1626279382));
		childKeys = new string[childNodes.Count];
		while (index < childNodes.Count)
		{
			string childKeyText = XmlValueReader.GetAttribute(childNodes[index], ResourceStrings.hwa(1626279277));
			// A child node without the key attribute makes uint.Parse throw, so every child must
			// carry a key.
			childKeys[index] = ((int)uint.Parse(childKeyText)).ToString(CultureInfo.InvariantCulture);
			index++;
		}
	}

	/// <summary>
	/// Makes this element the Parent of each child; it must run after all definitions are
	/// registered and before SetResolved(true) is expected to reach ancestors.
	/// </summary>
	internal void LinkChildren()
	{
		string[] array = childKeys;
		foreach (string childKey in array)
		{
			GetGenerator().elementDefinitions[childKey].SetParent(this);
		}
	}

	/// <summary>
	/// Reads the type attribute, throws if it is missing or not a known type, creates the matching
	/// subclass and deserializes it before returning it.
	/// </summary>
	internal static ElementDefinitionBase CreateFromXml(DocumentGenerator generator, System.Xml.XmlElement element)
	{
		string typeText = XmlValueReader.GetAttribute(element, ResourceStrings.hwa(1626279351));
		if (string.IsNullOrEmpty(typeText))
		{
			throw new Exception(string.Format(ResourceStrings.hwa(1626279308)));
		}
		ElementType? elementType = ParseElementType(typeText);
		if (!elementType.HasValue)
		{
			throw new Exception(string.Format(ResourceStrings.hwa(1626279517), typeText));
		}
		// Each ElementType returned by ParseElementType maps to one subclass here; the null branch
		// is taken only for an ElementType not listed, which then throws.
		ElementDefinitionBase elementDefinitionBase = ((elementType == ElementType.Field) ? new FieldElementDefinition(generator) : ((elementType == ElementType.List) ? new ListElementDefinition(generator) : ((elementType == ElementType.Group) ? new GroupElementDefinition(generator) : ((elementType == ElementType.Image) ? new ImageElementDefinition(generator) : ((elementType == ElementType.If) ? new IfElementDefinition(generator) : ((elementType == ElementType.Chart) ? new ChartElementDefinition(generator) : ((elementType == ElementType.Hyperlink) ? new HyperlinkElementDefinition(generator) : ((elementType == ElementType.SummaryField) ? new SummaryFieldElementDefinition(generator) : ((elementType == ElementType.SubDocument) ? new SubDocumentElementDefinition(generator) : ((elementType == ElementType.Barcode) ? new BarcodeElementDefinition(generator) : ((elementType == ElementType.Label) ? new LabelElementDefinition(generator) : ((elementType == ElementType.Var) ? new VarElementDefinition(generator) : ((elementType != ElementType.Context) ? null : new ContextElementDefinition(generator))))))))))))));
		if (elementDefinitionBase == null)
		{
			throw new Exception(string.Format(ResourceStrings.hwa(1626279517), elementType));
		}
		elementDefinitionBase.OnDeserialize(element);
		return elementDefinitionBase;
	}

	/// <summary>
	/// Sorts names by length and, for lengths 5 and 7, by first letter, so at most one full
	/// comparison runs; the comparison is ordinal and case-sensitive, and null or any other name
	/// returns null.
	/// </summary>
	internal static ElementType? ParseElementType(string typeName)
	{
		if (typeName != null)
		{
			switch (typeName.Length)
			{
			case 5:
				switch (typeName[0])
				{
				case 'C':
					if (typeName == ResourceStrings.hwa(1626279660))
					{
						return ElementType.Chart;
					}
					break;
				case 'F':
					if (typeName == ResourceStrings.hwa(1626279472))
					{
						return ElementType.Field;
					}
					break;
				case 'G':
					if (typeName == ResourceStrings.hwa(1626279428))
					{
						return ElementType.Group;
					}
					break;
				case 'I':
					if (typeName == ResourceStrings.hwa(1626279448))
					{
						return ElementType.Image;
					}
					break;
				case 'L':
					if (typeName == ResourceStrings.hwa(1626279648))
					{
						return ElementType.Label;
					}
					break;
				}
				break;
			case 7:
				switch (typeName[0])
				{
				case 'B':
					if (typeName == ResourceStrings.hwa(1626288391))
					{
						return ElementType.Barcode;
					}
					break;
				case 'C':
					if (typeName == ResourceStrings.hwa(1626279563))
					{
						return ElementType.Context;
					}
					break;
				}
				break;
			case 4:
				if (typeName == ResourceStrings.hwa(1626279668))
				{
					return ElementType.List;
				}
				break;
			case 2:
				if (typeName == ResourceStrings.hwa(1626279625))
				{
					return ElementType.If;
				}
				break;
			case 9:
				if (typeName == ResourceStrings.hwa(1626279616))
				{
					return ElementType.Hyperlink;
				}
				break;
			case 12:
				if (typeName == ResourceStrings.hwa(1626279632))
				{
					return ElementType.SummaryField;
				}
				break;
			case 11:
				if (typeName == ResourceStrings.hwa(1626279613))
				{
					return ElementType.SubDocument;
				}
				break;
			case 3:
				if (typeName == ResourceStrings.hwa(1626279581))
				{
					return ElementType.Var;
				}
				break;
			}
		}
		return null;
	}

	/// <summary>
	/// Marks itself first so that the recursion stops when it comes back here. The parent's
	/// MarkResolved climbs further up and also walks the parent's other children, and the loop body
	/// runs at most once because it marks current resolved. Unresolved children are then marked
	/// going down.
	/// </summary>
	private void MarkResolved()
	{
		resolved = true;
		ElementDefinitionBase current = Parent;
		while (current != null && !current.IsResolved())
		{
			current.MarkResolved();
		}
		foreach (ElementDefinitionBase item in EnumerateChildren())
		{
			if (!item.resolved)
			{
				item.MarkResolved();
			}
		}
	}
}
