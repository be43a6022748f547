/*
 * Holds small helpers for report processing: a list node whose dependency target is its list's
 * collection item, a wrapper for field starts, a base class carrying an index, a chain of scopes
 * that each store a value and can read their parent's, and XML names that share one namespace.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Cyledex.Toolkit.Documents.Fields;
using Cyledex.Toolkit.Reporting.Execution;
using Cyledex.Toolkit.Reporting.Model;

internal sealed class ListElementNode : ElementWrapper2
{
	public ListElementNode(ListElement element)
		: base(element)
	{
	}

	public ListElement GetListElement()
	{
		// Throws InvalidCastException if GetElement() returns anything but a ListElement.
		return (ListElement)GetElement();
	}

	/// <summary>
	/// Yields exactly one target, built from the cast list element, so this node depends only on
	/// that list's collection item.
	/// </summary>
	public override IEnumerable<BindingTarget> GetDependencyTargets()
	{
		yield return BindingTarget.ForCollectionItem(GetListElement());
	}
}
internal sealed class FieldStartMarker : ElementBase
{
	public FieldStartMarker(FieldStart fieldStart)
		: base(fieldStart)
	{
	}
}
internal abstract class CellAnnotation
{
	private readonly int index;

	public CellAnnotation(int bookmarkNameCounter)
	{
		// The counter is stored unchanged and later returned by GetIndex.
		index = bookmarkNameCounter;
	}

	public int GetIndex()
	{
		return index;
	}
}
internal sealed class ElementScope
{
	private readonly ElementInstance instance;

	private readonly ElementScope parent;

	/// <summary>
	/// Null until SetValue is called, so GetValue returns null before that.
	/// </summary>
	private object value;

	public ElementInstance Instance => instance;

	public ElementScope(ElementInstance inst, ElementScope meta)
	{
		instance = inst;
		parent = meta;
	}

	public ElementScope GetParent()
	{
		return parent;
	}

	public object GetValue()
	{
		return value;
	}

	private void SetValueCore(object pipeData)
	{
		value = pipeData;
	}

	public object GetInheritedValue()
	{
		// Returns the parent's value, not this scope's own; a root scope with no parent throws
		// instead of returning null.
		return (GetParent() ?? throw new Exception(ResourceStrings2.GetString(1197414502))).GetValue();
	}

	public void SetValue(object val)
	{
		SetValueCore(val);
	}
}
internal static class ReportXmlNames
{
	/// <summary>
	/// Static fields initialize in textual order, so Namespace is set before the names below
	/// combine it with their local names.
	/// </summary>
	public static readonly XNamespace Namespace = (XNamespace)ResourceStrings2.GetString(1197238458);

	public static readonly XName Name1 = Namespace + ResourceStrings2.GetString(1197248646);

	public static readonly XName Name2 = Namespace + ResourceStrings2.GetString(1197371078);

	public static readonly XName Name3 = Namespace + ResourceStrings2.GetString(1197238512);

	public static readonly XName Name4 = Namespace + ResourceStrings2.GetString(1197344117);

	public static readonly XName Name5 = Namespace + ResourceStrings2.GetString(1197453981);

	public static readonly XName Name6 = Namespace + ResourceStrings2.GetString(1197344902);

	public static readonly XName Name7 = Namespace + ResourceStrings2.GetString(1197344055);

	public static readonly XName Name8 = Namespace + ResourceStrings2.GetString(1197238473);

	public static readonly XName Name9 = Namespace + ResourceStrings2.GetString(1197238470);

	public static readonly XName Name10 = Namespace + ResourceStrings2.GetString(1197238493);

	public static readonly XName Name11 = Namespace + ResourceStrings2.GetString(1197140437);
}
