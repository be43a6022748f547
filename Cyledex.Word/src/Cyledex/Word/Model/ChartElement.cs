using Cyledex.Word.Model.Data;
using Cyledex.Word.Model.Definitions;
using System.Collections.Generic;

namespace Cyledex.Word.Model
{
    /// <summary>Represents a chart definition element of an input WordprocessingML document.</summary>
    /// <seealso cref="SeriesList"/>
    /// <seealso cref="CategoryBinding"/>
    public class ChartElement : BindableElement, ICollectionBoundElement
    {
        /// <summary>
        /// Filled in OnLoadDefinitionData; null before that runs.
        /// </summary>
        private IList<ChartSeries> seriesList;

        private BindingBase categoryBinding;  


        internal ChartElement(DocumentGenerator docGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext) : base(docGenerator, elementDefinition, parent, dataContext)
        {
        }

        /// <summary>Gets the binding object that specifies the source connection for the chart categories (x-axis items).</summary>
        /// <seealso cref="Value"/>
        /// <seealso cref="ValueBinding"/>
        public BindingBase CategoryBinding
        {
          get { return categoryBinding; }
          private set { categoryBinding = value; }
        }
              
        /// <summary>Gets list of all chart series bindings.</summary>
        /// <seealso cref="Value"/>
        /// <seealso cref="ValueBinding"/>
        public IList<ChartSeries> SeriesList
        {
          get { return seriesList; }
          private set { seriesList = value; }
        }

        /// <summary>See <see cref="BindableElement.Value"/>.</summary>
        public new System.Collections.IEnumerable Value
        {
            get
            {
                return (System.Collections.IEnumerable)base.Value;
            }
            set
            {
                base.Value = value;
            }
        }

        /// <exclude/>
        protected override void OnLoadDefinitionData()
        {
            // Must run first so ValueBinding exists; ListItemBindingSource reads it for DataKind
            // and the origin data source.
            base.OnLoadDefinitionData();

            ChartElementDefinition definition = (ChartElementDefinition)GetDefinition();
            if (!Unbound)
            {
                CategoryBinding = BindingBase.CreateBinding(this, definition.CategoryBinding);
                // Categories are evaluated per list item, not against the element's data context,
                // so the source created from the definition is replaced.
                CategoryBinding.Source = new ListItemBindingSource(this);
            }

            /*** Fill data for the series. ***/
            SeriesList = new List<ChartSeries>();
            BindingBase binding;
            ChartSeries series;
            foreach (ChartSeriesDefinition seriesDef in definition.SeriesList)
            {
                binding = BindingBase.CreateBinding(this, seriesDef.Binding);
                // Each series is evaluated per list item as well. This step runs even when the
                // chart is unbound, and it needs every series definition to carry a binding.
                binding.Source = new ListItemBindingSource(this);
                
                series = new ChartSeries(seriesDef.Name, binding);

                SeriesList.Add(series);
            }
        }
    }

    /// <summary>Represents a chart series element definition.</summary>
    /// <seealso cref="ChartElement"/>
    public class ChartSeries
    {
        private string name;

        private BindingBase binding;


        /// <summary>Initializes a new instance of the <see cref="ChartSeries"/> class with the specified name and binding.</summary>
        public ChartSeries(string name, BindingBase binding)
        {
            Name = name;
            Binding = binding;
        }

        /// <summary>Gets or sets the name of the chart series.</summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>Gets the binding object for the series numerical values.</summary>
        public BindingBase Binding
        {
            get { return binding; }
            private set { binding = value; }
        }

        /// <exclude/>
        public override string ToString()
        {
            // Example: name "Sales" with path "Amount" gives "Sales [Amount]". Throws if Binding
            // is null.
            return Name + @" [" + Binding.Path + @"]";
        }
    }
}
