/*
 * Pairs a chart series name with the binding that supplies its values; the constructor sets both
 * once.
 */
namespace Cyledex.Documents.Reporting.Model.Definitions
{
    public class ChartSeriesDefinition
    {
        private string mName;

        public string Name
        {
            get { return this.mName; }
        }

        public ChartSeriesDefinition(string name, BindingDefinition binding)
        {
            this.SetName(name);
            this.SetBinding(binding);
        }

        private void SetName(string value)
        {
            this.mName = value;
        }

        private BindingDefinition mBinding;

        public BindingDefinition Binding
        {
            get { return this.mBinding; }
        }

        private void SetBinding(BindingDefinition value)
        {
            this.mBinding = value;
        }

        /// <summary>
        /// Shows the name followed by the binding path in parentheses.
        /// </summary>
        public override string ToString()
        {
            return this.Name + @" (Path=""" + this.Binding.Path + @""")";
        }
    }
}
