using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Xml.Schema;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using Cyledex.Toolkit.Reporting.Office.Model;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using DataSourcePackage = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage;
using ScriptingLanguage = Cyledex.Toolkit.Reporting.Model.ScriptingLanguage;
using Element = Cyledex.Toolkit.Reporting.Model.DataObjects.Element;
using Cyledex;

namespace Cyledex.Toolkit.Reporting.Model.DataObjects
{
    /// <summary>The data objects one data object owns; adding an item makes the owner its parent.</summary>
    internal class ModelDataObjectCollection<T> : Collection<T> where T : ModelDataObject
    {
        private readonly ModelDataObject _owner;

        public ModelDataObjectCollection(ModelDataObject owner)
        {
            _owner = owner;
        }

        public ModelDataObjectCollection(ModelDataObject owner, IEnumerable<T> items) : this(owner)
        {
            foreach (T item in items)
                Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            ModelDataObject.SetParentChildRelationship(_owner, item);
            base.InsertItem(index, item);
        }
    }
}

/// <summary>
/// The stored form of a template: its header, data sources and stories. Execution runs on a
/// frozen copy, which nothing can change any more.
/// </summary>
internal class ReportTemplate : ModelDataObject
{
    private readonly string _revisionId;
    private readonly bool _legacyCompatibilityMode;
    private readonly ScriptingLanguage _scriptingLanguage;
    private readonly Version _modifiedProductVersion;
    private readonly Version _minimumProductVersion;
    private readonly DataSourcePackage _dataSourcePackage;
    private readonly UISettings _uiSettings;
    private readonly ModelDataObjectCollection<DataSourceModel> _dataSources;
    private readonly ModelDataObjectCollection<StoryDataObject> _stories;
    private bool _isFrozen;

    public ReportTemplate(string revisionId, bool legacyCompatibilityMode, ScriptingLanguage scriptingLanguage, ProductType productType, Version modifiedProductVersion, Version minimumProductVersion, DataSourcePackage dataSourcePackage, UISettings uiSettings)
    {
        _revisionId = revisionId;
        _legacyCompatibilityMode = legacyCompatibilityMode;
        _scriptingLanguage = scriptingLanguage;
        ProductType = productType;
        _modifiedProductVersion = modifiedProductVersion;
        _minimumProductVersion = minimumProductVersion;
        _dataSourcePackage = dataSourcePackage;
        _uiSettings = uiSettings;
        _dataSources = new ModelDataObjectCollection<DataSourceModel>(this);
        _stories = new ModelDataObjectCollection<StoryDataObject>(this);
    }

    /// <summary>The stored form of a template of the model.</summary>
    protected ReportTemplate(OfficeTemplate source) : base(source)
    {
        _revisionId = source.GetRevisionId();
        _legacyCompatibilityMode = source.LegacyCompatibilityMode;
        _scriptingLanguage = source.ScriptingLanguage;
        ProductType = source.ProductType;
        _modifiedProductVersion = source.ModifiedProductVersion;
        _minimumProductVersion = source.MinimumProductVersion;
        _dataSourcePackage = source.DataSourcePackage;
        _uiSettings = source.UISettings;
        _dataSources = new ModelDataObjectCollection<DataSourceModel>(this, source.DataSources.Select(d => new DataSourceModel(d)));
        _stories = new ModelDataObjectCollection<StoryDataObject>(this, source.Stories.Select(s => new StoryDataObject(s)));
    }

    public ProductType ProductType { get; }

    public string GetRevisionId() => _revisionId;

    public ScriptingLanguage GetScriptingLanguage() => _scriptingLanguage;

    public Version GetModifiedProductVersion() => _modifiedProductVersion;

    public Version GetMinimumProductVersion() => _minimumProductVersion;

    public bool IsLegacyTemplateDescriptor() => _legacyCompatibilityMode;

    public DataSourcePackage GetDataPackage() => _dataSourcePackage;

    public UISettings GetInterfaceSettings() => _uiSettings;

    public ModelDataObjectCollection<DataSourceModel> GetDocumentDataSources() => _dataSources;

    public ModelDataObjectCollection<StoryDataObject> GetStories() => _stories;

    protected override bool GetIsTemplateFrozen() => _isFrozen;

    /// <summary>Makes the template read-only; execution works on frozen templates only.</summary>
    public void Freeze() => _isFrozen = true;

    /// <summary>
    /// Gives bindings stored without a source the one source their place allows: the sort
    /// descriptors, group keys, chart categories and chart series read their fixed source.
    /// </summary>
    public void ResolveBindingAmbiguities()
    {
        foreach (Element element in _stories.SelectMany(s => s.EnumerateElements()))
        {
            if (element is RepeaterElementModel repeater)
                foreach (SortDescriptor2 sortDescriptor in repeater.GetSortDescriptors())
                    ResolveSource(sortDescriptor.GetBinding(), SortDescriptorBindingSource.Get());
            if (element is GroupRepeaterElement group)
                foreach (GroupByBindingModel groupByKey in group.GetDataObjects())
                    ResolveSource(groupByKey.Binding, GroupByKeyBindingSource.Get());
            if (element is ChartModel chart)
            {
                ResolveSource(chart.CategoryBinding, CategoryBindingSource.Get());
                foreach (ChartColumnModel series in chart.GetSeries())
                    ResolveSource(series.Binding, ChartSeriesBindingSource.Get());
            }
            if (element is SummaryFieldModel summaryField)
                ResolveSource(summaryField.GetAggregateBy(), AggregateByBindingSource.Get());
        }
    }

    private static void ResolveSource(BindingModel binding, IBindingSource fixedSource)
    {
        if (binding != null && binding.BindingSource == null)
            binding.BindingSource = fixedSource;
    }
}

/// <summary>The stored form of a template data source: its name and the schema of its value.</summary>
internal sealed class DataSourceModel : ModelDataObject
{
    private readonly string _name;
    private DataSourceBase _valueType;

    public DataSourceModel(string name)
    {
        _name = name;
    }

    public DataSourceModel(DataSource dataSource) : base(dataSource)
    {
        _name = dataSource.Name;
        _valueType = dataSource.Schema switch
        {
            null => null,
            HdmDataSourceSchema hdmSchema => new HdmDataSourceSchemaDataObject(hdmSchema.Name, hdmSchema.RootValueType),
            XmlDataSourceSchema xmlSchema => new XmlSchemaSource(xmlSchema.Name, xmlSchema.XmlSchemaSet),
            _ => throw new ValueOfUnsupportedTypeException(dataSource.Schema),
        };
    }

    public string GetName() => _name;

    public DataSourceBase ValueType
    {
        get => _valueType;
        set => SetPropertyValue(ref _valueType, value);
    }

    public override string ToString() => _name;
}

/// <summary>The stored schema of a data source.</summary>
internal abstract class DataSourceBase : ModelDataObject
{
    protected DataSourceBase(string name)
    {
        Name = name ?? Guid.NewGuid().ToString();
    }

    public string Name { get; }
}

/// <summary>An XML schema set describing a data source's XML.</summary>
internal sealed class XmlSchemaSource : DataSourceBase
{
    private readonly XmlSchemaSet _xmlSchemaSet;

    public XmlSchemaSource(XmlSchemaSet xmlSchemaSet) : this(null, xmlSchemaSet)
    {
    }

    public XmlSchemaSource(string name, XmlSchemaSet xmlSchemaSet) : base(name)
    {
        _xmlSchemaSet = xmlSchemaSet;
    }

    public XmlSchemaSet GetSchemaSet() => _xmlSchemaSet;

    public XmlSchemaSet CreateXmlSchemaSet() => _xmlSchemaSet;
}

/// <summary>An HDM type describing a data source's value.</summary>
internal sealed class HdmDataSourceSchemaDataObject : DataSourceBase
{
    private readonly IType _rootValueType;

    public HdmDataSourceSchemaDataObject(IType rootValueType) : this(null, rootValueType)
    {
    }

    public HdmDataSourceSchemaDataObject(string name, IType rootValueType) : base(name)
    {
        _rootValueType = rootValueType;
    }

    public IType ToHdmType() => _rootValueType;
}
