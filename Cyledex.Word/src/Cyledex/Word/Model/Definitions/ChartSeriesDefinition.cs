/*
 * Pairs a chart series name with the binding that supplies its values; both are fixed at
 * construction.
 */
using Cyledex.Word.Model.Data;

namespace Cyledex.Word.Model.Definitions
{
    public class ChartSeriesDefinition
    {
        private string _name;
        private BindingDefinition _valueBinding;

        public ChartSeriesDefinition(string name, BindingDefinition binding)
        {
            setIntName(name);
            setIntValueBinding(binding);
        }

        public string Name
        {
            get { return _name; }
        }

        private void setIntName(string value)
        { 
            _name = value;
        }

        public BindingDefinition Binding
        {
            get { return _valueBinding; }
        }

        private void setIntValueBinding(BindingDefinition value)
        { 
            _valueBinding = value;
        }

        /// <summary>
        /// Reads Binding.Path, so it needs a non-null binding; a series "Sales" with path "/a"
        /// gives "Sales data bound to: /a".
        /// </summary>
        public override string ToString()
        {
            return Name + " data bound to: " + this.Binding.Path + "";
        }
    }
}
