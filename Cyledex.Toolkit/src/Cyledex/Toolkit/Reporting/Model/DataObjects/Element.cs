/*
 * Data-object counterpart of a model element. It holds an id, a name and a collection of property
 * overrides owned by this object. It can be created empty from an id or copied from a model
 * element. Create picks the matching concrete data-object type for a model element and throws for
 * any unlisted type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Cyledex.Toolkit.Reporting.Model.DataObjects;

internal abstract class Element : ModelDataObject
{
	private string name;

	public Element(string id)
	{
		Id = id;
		// The new collection receives this object as its owner.
		DocumentObjectPropertyOverrides = new ModelDataObjectCollection<DocumentObjectPropertyOverride2>(this);
	}

	public Element(Model.Element elementMDL) : base(elementMDL)
	{
		Id = elementMDL.Id;
		Name = elementMDL.Name;
		// Each override on the model element is wrapped in its own new data object.
		DocumentObjectPropertyOverrides =
			new ModelDataObjectCollection<DocumentObjectPropertyOverride2>(this,
				elementMDL.DocumentObjectPropertyOverrides.Select(p => new DocumentObjectPropertyOverride2(p)));
	}

	internal static Element Create(Model.Element elementMDO)
	{
		// The first matching type pattern wins; any other element type throws
		// ValueOfUnsupportedTypeException.
		return elementMDO switch
		{
			FieldElement fieldElement => new FieldElementModel(fieldElement),
			ListElement listElement => new ListElementModel(listElement),
			GroupElement groupElement => new GroupRepeaterElement(groupElement),
			ImageElement imageElement => new ImageElementModel(imageElement),
			IfElement ifElement => new IfElementModel(ifElement),
			ChartElement chartElement => new ChartModel(chartElement),
			HyperlinkElement hyperlinkElement => new HyperlinkElementModel(hyperlinkElement),
			SummaryFieldElement summaryFieldElement => new SummaryFieldModel(summaryFieldElement),
			SubDocumentElement subDocumentElement => new SubDocumentElementModel(subDocumentElement),
			BarcodeElement barcodeElement => new BarcodeElementModel(barcodeElement),
			LabelElement labelElement => new LabelDataObject(labelElement),
			VarElement varElement => new VarDataObject(varElement),
			ContextElement contextElement => new ContextElementModel(contextElement),
			_ => throw new ValueOfUnsupportedTypeException(elementMDO)
		};
	}

	public string Id { get; }
	public string Name
	{
		get => name;
		// Writes go through SetPropertyValue, so they fail once the owner template is frozen.
		set => SetPropertyValue(ref name, value);
	}

	public abstract ElementDisplayInfo DisplayInfo { get; }

	/// <summary>
	/// Null when there is no parent or the parent is not a ChildCollectionHolder.
	/// </summary>
	public ChildCollectionHolder ParentElement => Parent as ChildCollectionHolder;
	public ModelDataObjectCollection<DocumentObjectPropertyOverride2> DocumentObjectPropertyOverrides { get; }
}
