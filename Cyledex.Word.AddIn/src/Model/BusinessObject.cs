using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Cyledex.Word.AddIn.Model
{
    /// <summary>
    /// An object that reports property changes and the validation rules it breaks.
    /// </summary>
    internal interface IBusinessObject : INotifyPropertyChanged
    {
        IEnumerable<BrokenValidationRule> GetBrokenValidationRules();
    }

    /// <summary>
    /// Base of the model objects: property change notification and per-property validation rules
    /// (registered once in <see cref="SetValidationRules"/>), re-checked after each change.
    /// </summary>
    public abstract class BusinessObject<T> : IBusinessObject, IDataErrorInfo where T : BusinessObject<T>
    {
        private readonly List<KeyValuePair<string, ValidationRuleHandler<T>>> _rules = new List<KeyValuePair<string, ValidationRuleHandler<T>>>();
        private List<BrokenValidationRule> _brokenRules = new List<BrokenValidationRule>();

        protected BusinessObject()
        {
            SetValidationRules();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SetValidationRules()
        {
        }

        internal void AddValidationRule(string propertyName, ValidationRuleHandler<T> rule)
        {
            _rules.Add(new KeyValuePair<string, ValidationRuleHandler<T>>(propertyName, rule));
        }

        /// <summary>
        /// Runs every rule; the result stays in <see cref="IsValid"/> and the broken rules.
        /// </summary>
        public void Validate()
        {
            var broken = new List<BrokenValidationRule>();
            foreach (var rule in _rules)
            {
                var context = new ValidationContext(rule.Key);
                if (!rule.Value((T)this, context))
                    broken.Add(new BrokenValidationRule(rule.Key, context.Message, context.Severity));
            }
            _brokenRules = broken;
        }

        public bool IsValid => _brokenRules.Count == 0;

        IEnumerable<BrokenValidationRule> IBusinessObject.GetBrokenValidationRules() => GetBrokenValidationRules();

        internal IEnumerable<BrokenValidationRule> GetBrokenValidationRules() => _brokenRules;

        protected virtual void OnPropertyHasChanged(string propertyName)
        {
        }

        protected void OnPropertyChanged(string propertyName)
        {
            Validate();
            OnPropertyHasChanged(propertyName);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        string IDataErrorInfo.Error => string.Join(Environment.NewLine, _brokenRules.Select(r => r.Message));

        string IDataErrorInfo.this[string columnName] => _brokenRules.FirstOrDefault(r => r.PropertyName == columnName)?.Message;
    }
}
