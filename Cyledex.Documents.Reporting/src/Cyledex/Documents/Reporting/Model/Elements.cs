using System.Collections.Generic;
using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;

namespace Cyledex.Documents.Reporting.Model
{
    /// <summary>A chart bound to a collection: categories and series per item (written from Cyledex.Word's ChartElement).</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ChartElement : BindableElement, ICollectionBoundElement
    {
        internal ChartElement(DocumentGenerator documentGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
            : base(documentGenerator, elementDefinition, parent, dataContext)
        {
        }

        public BindingBase CategoryBinding { get; private set; }

        public IList<ChartSeries> SeriesList { get; private set; }

        public new System.Collections.IEnumerable Value
        {
            get { return (System.Collections.IEnumerable)base.Value; }
            set { base.Value = value; }
        }

        protected override void OnLoadDefinitionData()
        {
            base.OnLoadDefinitionData();
            ChartElementDefinition definition = (ChartElementDefinition)GetDefinition();
            if (!Unbound)
            {
                CategoryBinding = BindingBase.Create(this, definition.CategoryBinding);
                CategoryBinding.Source = new ListItemBindingSource(this);
            }
            SeriesList = new List<ChartSeries>();
            foreach (ChartSeriesDefinition seriesDefinition in definition.SeriesList)
            {
                BindingBase binding = BindingBase.Create(this, seriesDefinition.Binding);
                binding.Source = new ListItemBindingSource(this);
                SeriesList.Add(new ChartSeries(seriesDefinition.Name, binding));
            }
        }
    }

    /// <summary>A named series of a chart and the binding of its values.</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ChartSeries
    {
        public ChartSeries(string name, BindingBase binding)
        {
            Name = name;
            Binding = binding;
        }

        public string Name { get; set; }

        public BindingBase Binding { get; private set; }

        public override string ToString()
        {
            return Name + " [" + Binding.Path + "]";
        }
    }

    /// <summary>A barcode: the bound text drawn in the definition's symbology.</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BarcodeElement : BindableElement
    {
        internal BarcodeElement(DocumentGenerator documentGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
            : base(documentGenerator, elementDefinition, parent, dataContext)
        {
        }

        public BarcodeSymbology Symbology { get; set; }

        /// <summary>Gets the text the barcode encodes.</summary>
        public string Text { get; private set; }

        protected override void OnLoadDefinitionData()
        {
            base.OnLoadDefinitionData();
            Symbology = ((BarcodeElementDefinition)GetDefinition()).Symbology;
        }

        protected override void OnValueObjectChanged()
        {
            Text = FieldElement.FormatValue(GetValueObject(), null);
        }
    }

    /// <summary>A label: its text comes from the generator's <see cref="DocumentGenerator.LabelRequest"/> handlers.</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class LabelElement : ElementBase
    {
        internal LabelElement(DocumentGenerator documentGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
            : base(documentGenerator, elementDefinition, parent, dataContext)
        {
        }

        public string Text { get; set; }

        protected override void OnInitialize()
        {
            var args = new ObjectModel.Reporting.LabelRequestEventArgs(((LabelElementDefinition)GetDefinition()).LabelCode);
            GetDocumentGenerator().OnLabelRequest(args);
            Text = args.Text;
        }
    }

    /// <summary>A context: its bound value is the data context of its children.</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ContextElement : BindableElement
    {
        internal ContextElement(DocumentGenerator documentGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
            : base(documentGenerator, elementDefinition, parent, dataContext)
        {
        }
    }
}
