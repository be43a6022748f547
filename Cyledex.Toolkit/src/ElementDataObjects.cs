using System;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Element = Cyledex.Toolkit.Reporting.Model.DataObjects.Element;

// The stored (data object) forms of the template elements, as the deserializers build them and
// the execution engines read them.

/// <summary>The stored form of a binding: its source, script and expected result type.</summary>
internal sealed class BindingModel : ModelDataObject
{
    private IBindingSource _bindingSource;
    private string _bindingScript;
    private ResultType _dataType;

    public BindingModel(string id)
    {
        Id = id;
    }

    public BindingModel(Binding binding) : this(binding.Id)
    {
        _bindingSource = binding.Source;
        _bindingScript = binding.Script;
    }

    public string Id { get; }

    public IBindingSource BindingSource
    {
        get => _bindingSource;
        set => SetPropertyValue(ref _bindingSource, value);
    }

    public string BindingScript
    {
        get => _bindingScript;
        set => SetPropertyValue(ref _bindingScript, value);
    }

    /// <summary>The type the result is converted to; null leaves the result as it comes.</summary>
    public ResultType DataType
    {
        get => _dataType;
        set => SetPropertyValue(ref _dataType, value);
    }

    public override string ToString() => _bindingScript;
}

/// <summary>The stored form of a group key: its name and binding.</summary>
internal sealed class GroupByBindingModel : ModelDataObject
{
    private string _name;
    private BindingModel _binding;

    public GroupByBindingModel()
    {
    }

    public GroupByBindingModel(GroupByKey groupByKey) : base(groupByKey)
    {
        _name = groupByKey.Name;
        if (groupByKey.Binding != null)
            Binding = new BindingModel(groupByKey.Binding);
    }

    public string Name
    {
        get => _name;
        set => SetPropertyValue(ref _name, value);
    }

    public BindingModel Binding
    {
        get => _binding;
        set => SetPropertyValue(ref _binding, value);
    }
}

/// <summary>The stored form of a chart series: its header and value binding.</summary>
internal sealed class ChartColumnModel : ModelDataObject
{
    private string _header;
    private BindingModel _binding;

    public ChartColumnModel()
    {
    }

    public ChartColumnModel(ChartSeries series) : base(series)
    {
        _header = series.Name;
        if (series.Binding != null)
            Binding = new BindingModel(series.Binding);
    }

    public string Header
    {
        get => _header;
        set => SetPropertyValue(ref _header, value);
    }

    public BindingModel Binding
    {
        get => _binding;
        set => SetPropertyValue(ref _binding, value);
    }
}

/// <summary>The stored form of a format override: the document object, its property and the binding.</summary>
internal sealed class DocumentObjectPropertyOverride2 : ModelDataObject
{
    private IDocumentObject _targetObject;
    private IDocumentObjectProperty _targetProperty;
    private BindingModel _binding;

    public DocumentObjectPropertyOverride2()
    {
    }

    public DocumentObjectPropertyOverride2(DocumentObjectPropertyOverride propertyOverride) : base(propertyOverride)
    {
        _targetObject = propertyOverride.TargetObject;
        _targetProperty = propertyOverride.TargetProperty;
        if (propertyOverride.Binding != null)
            Binding = new BindingModel(propertyOverride.Binding);
    }

    public IDocumentObject TargetObject
    {
        get => _targetObject;
        set => SetPropertyValue(ref _targetObject, value);
    }

    public IDocumentObjectProperty TargetProperty
    {
        get => _targetProperty;
        set => SetPropertyValue(ref _targetProperty, value);
    }

    public BindingModel Binding
    {
        get => _binding;
        set => SetPropertyValue(ref _binding, value);
    }

    /// <summary>The binding the XPath engine checks first (the same as <see cref="Binding"/>).</summary>
    public BindingModel DataBinding => _binding;
}

/// <summary>An element holding child elements.</summary>
internal abstract class ChildCollectionHolder : ValueBoundElement
{
    private readonly ModelDataObjectCollection<Element> _elements;

    protected ChildCollectionHolder(string id) : base(id)
    {
        _elements = new ModelDataObjectCollection<Element>(this);
    }

    protected ChildCollectionHolder(CompositeElement element) : base(element)
    {
        _elements = new ModelDataObjectCollection<Element>(this, System.Linq.Enumerable.Select(element.Elements, Element.Create));
    }

    public ModelDataObjectCollection<Element> GetElements() => _elements;

    /// <summary>The child elements and all their descendants, each parent before its children.</summary>
    public System.Collections.Generic.IEnumerable<Element> EnumerateDescendants()
    {
        foreach (Element child in _elements)
        {
            yield return child;
            if (child is ChildCollectionHolder holder)
            {
                foreach (Element descendant in holder.EnumerateDescendants())
                    yield return descendant;
            }
        }
    }
}

internal sealed class FieldElementModel : ValueBoundElement
{
    private IFormattingInfo _formattingInfo;

    public FieldElementModel(string id) : base(id)
    {
    }

    public FieldElementModel(FieldElement element) : base(element)
    {
        _formattingInfo = element.FormattingInfo;
    }

    public IFormattingInfo GetFormattingInfo() => _formattingInfo;

    public void SetFormattingInfo(IFormattingInfo value) => SetPropertyValue(ref _formattingInfo, value);

    public override ElementDisplayInfo DisplayInfo => DataElementDisplayInfo.Get(ElementType.Field, GetValueBinding());
}

internal sealed class ImageElementModel : ValueBoundElement
{
    private ImageSizeMode _sizeMode;

    public ImageElementModel(string id) : base(id)
    {
    }

    public ImageElementModel(ImageElement element) : base(element)
    {
        _sizeMode = element.SizeMode;
    }

    public ImageSizeMode GetSizeMode() => _sizeMode;

    public void SetSizeMode(ImageSizeMode value) => SetPropertyValue(ref _sizeMode, value);

    public override ElementDisplayInfo DisplayInfo => DataElementDisplayInfo.Get(ElementType.Image, GetValueBinding());
}

internal sealed class IfElementModel : ChildCollectionHolder
{
    private bool _invert;

    public IfElementModel(string id) : base(id)
    {
    }

    public IfElementModel(IfElement element) : base(element)
    {
        _invert = element.Invert;
    }

    public bool GetInvert() => _invert;

    public void SetInvert(bool value) => SetPropertyValue(ref _invert, value);

    public override ElementDisplayInfo DisplayInfo => DataElementDisplayInfo.Get(ElementType.If, GetValueBinding());
}

internal sealed class HyperlinkElementModel : ChildCollectionHolder
{
    public HyperlinkElementModel(string id) : base(id)
    {
    }

    public HyperlinkElementModel(HyperlinkElement element) : base(element)
    {
    }

    public override ElementDisplayInfo DisplayInfo => DataElementDisplayInfo.Get(ElementType.Hyperlink, GetValueBinding());
}

internal sealed class ContextElementModel : ChildCollectionHolder
{
    public ContextElementModel(string id) : base(id)
    {
    }

    public ContextElementModel(ContextElement element) : base(element)
    {
    }

    public override ElementDisplayInfo DisplayInfo => DataElementDisplayInfo.Get(ElementType.Context, GetValueBinding());
}

internal sealed class SubDocumentElementModel : ValueBoundElement
{
    private SubDocumentFormat _format;

    public SubDocumentElementModel(string id) : base(id)
    {
    }

    public SubDocumentElementModel(SubDocumentElement element) : base(element)
    {
        _format = element.Format;
    }

    public SubDocumentFormat GetFormat() => _format;

    public void SetDocumentFormat(SubDocumentFormat value) => SetPropertyValue(ref _format, value);

    public override ElementDisplayInfo DisplayInfo => DataElementDisplayInfo.Get(ElementType.SubDocument, GetValueBinding());
}

internal sealed class BarcodeElementModel : ValueBoundElement
{
    private BarcodeSymbology _symbology;

    public BarcodeElementModel(string id) : base(id)
    {
    }

    public BarcodeElementModel(BarcodeElement element) : base(element)
    {
        _symbology = element.Symbology;
    }

    public BarcodeSymbology GetBarcodeSymbology() => _symbology;

    public void SetBarcodeSymbology(BarcodeSymbology value) => SetPropertyValue(ref _symbology, value);

    public override ElementDisplayInfo DisplayInfo => DataElementDisplayInfo.Get(ElementType.Barcode, GetValueBinding());
}

internal sealed class LabelDataObject : Element
{
    private LabelValue _labelValue;

    public LabelDataObject(string id) : base(id)
    {
    }

    public LabelDataObject(LabelElement element) : base(element)
    {
        _labelValue = element.Value;
    }

    public LabelValue GetLabelValue() => _labelValue;

    public void SetLabelValue(LabelValue value) => SetPropertyValue(ref _labelValue, value);

    public override ElementDisplayInfo DisplayInfo => DataElementDisplayInfo.Get(ElementType.Label, null);
}

internal sealed class VarDataObject : ValueBoundElement
{
    public VarDataObject(string id) : base(id)
    {
    }

    public VarDataObject(VarElement element) : base(element)
    {
    }

    public override ElementDisplayInfo DisplayInfo => DataElementDisplayInfo.Get(ElementType.Var, GetValueBinding());
}

/// <summary>The display info of a stored element: its type name and binding script.</summary>
internal static class DataElementDisplayInfo
{
    public static ElementDisplayInfo Get(ElementType type, BindingModel binding)
    {
        string name = Cyledex.Toolkit.Reporting.Model.Element.GetElementTypeName(type);
        return new ElementDisplayInfo(name, name + Cyledex.Toolkit.Reporting.Resources.DisplayInfoArrow + (binding?.BindingScript ?? Cyledex.Toolkit.Reporting.Resources.NoBinding) + Cyledex.Toolkit.Reporting.Resources.DisplayInfoFinishQuote);
    }
}
