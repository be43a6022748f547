using System.Runtime.InteropServices;

namespace Cyledex.Documents.Reporting.Model.Definitions
{
    /// <summary>
    /// Represents a chart series definition.
    /// </summary>
    [ComVisible(true)]
    public class ChartSeriesDefinition
    {
        private string _name;
        private BindingDefinition _binding;

        public ChartSeriesDefinition(string name, BindingDefinition binding)
        {
            SetName(name);
            SetBinding(binding);
        }

        /// <summary>
        /// Gets the series name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return _name; }
        }

        private void SetName(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Gets the series value binding definition.
        /// </summary>
        /// <value>The value binding.</value>
        public BindingDefinition Binding
        {
            get { return _binding; }
        }

        private void SetBinding(BindingDefinition binding)
        {
            _binding = binding;
        }

        public override string ToString()
        {
            // Throws when the series was created with a null binding.
            return Name + "= {" + Binding.Path + "}";
        }
    }
}
