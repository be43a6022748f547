using System.ComponentModel;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// One entry of the template status list: a model object with broken rules, its highest severity and a message.
    /// </summary>
    public class TemplateStatusAggregatedBrokenValidationRule : BrokenValidationRule, INotifyPropertyChanged
    {
        private bool _isSelected;

        public TemplateStatusAggregatedBrokenValidationRule(ModelObject modelObject, string message, BrokenRuleSeverity severity)
            : base(null, message, severity)
        {
            ModelObject = modelObject;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ModelObject ModelObject { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
    }
}
