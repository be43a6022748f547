/*
 * Describes one override that applies a format property to a target Word object for an element,
 * with the value supplied by a binding. Each settable property raises a change notification
 * through the BusinessObject base only when its value actually changes. SetValidationRules ties
 * three rules to the property names, reporting a missing target, format property or binding, and a
 * binding whose path is empty or yields an erroneous result.
 */
using Cyledex.Word.AddIn.Model.Data;

namespace Cyledex.Word.AddIn.Model
{
    internal class VisualFormatOverride : BusinessObject<VisualFormatOverride>
    {
        private TargetWordObject _targetWordObject;
        private FormatProperty _formatProperty;
        private IBinding _binding;

        public VisualFormatOverride(IElement element)
        {
            Element = element;
        }

        public IElement Element { get; set; }

        public TargetWordObject TargetWordObject
        {
            get { return _targetWordObject; }
            set
            {
                // When the value is unchanged the setter returns early, so no notifications are
                // raised.
                if (_targetWordObject == value)
                    return;

                _targetWordObject = value;
                OnPropertyChanged(nameof(TargetWordObject));
                // FormatProperty and Binding are also announced, although their fields are left as
                // they were.
                OnPropertyChanged(nameof(FormatProperty));
                OnPropertyChanged(nameof(Binding));
            }
        }
        public FormatProperty FormatProperty
        {
            get { return _formatProperty; }
            set
            {
                // FormatProperty overrides Equals but not ==, so this compares references.
                // Registry entries are shared instances, so assigning the same entry again returns
                // here.
                if (_formatProperty == value)
                    return;

                _formatProperty = value;
                OnPropertyChanged(nameof(FormatProperty));
            }
        }

        public IBinding Binding
        {
            get { return _binding; }
            set
            {
                if (_binding == value)
                    return;

                _binding = value;
                OnPropertyChanged(nameof(Binding));
            }
        }

        public string BindingDescription
        {
            get
            {
                // A binding with no Source gives an empty string even when a Path is set.
                if (_binding == null || _binding.Source == null)
                    return "";

                // For example, a Source of Customer and a Path of Name give "[Customer] Name".
                return "[" + _binding.Source + "] " + _binding.Path;
            }
        }

        protected override void SetValidationRules()
        {
            // The base rules are registered first, then the three rules below, each keyed by the
            // property name it checks.
            base.SetValidationRules();

            AddValidationRule(nameof(TargetWordObject), ValidationRule_TargetWordObject);
            AddValidationRule(nameof(FormatProperty), ValidationRule_FormatProperty);
            AddValidationRule(nameof(Binding), ValidationRule_Binding);
        }

        private static bool ValidationRule_TargetWordObject(VisualFormatOverride target, ValidationContext context)
        {
            if (target.TargetWordObject == null)
            {
                context.Message = "Target is not set.";
                context.Severity = Severity.Error;
                return false;
            }

            return true;
        }

        private static bool ValidationRule_FormatProperty(VisualFormatOverride target, ValidationContext context)
        {
            if (target.FormatProperty == null)
            {
                context.Message = "Format property is not set.";
                context.Severity = Severity.Error;
                return false;
            }

            return true;
        }

        private static bool ValidationRule_Binding(VisualFormatOverride target, ValidationContext context)
        {
            if (target.Binding == null)
            {
                context.Message = "Binding is not set.";
                context.Severity = Severity.Error;
                return false;
            }

            // An empty path fails validation, but as a Warning rather than an Error.
            if (string.IsNullOrEmpty(target.Binding.Path))
            {
                context.Message = "The 'Path' is not set.";
                context.Severity = Severity.Warning;
                return false;
            }

            // GetResult is reached only when a binding exists and its path is non-empty. The rule
            // stops at the first failing check, so it reports just one message.
            if (target.Binding.GetResult().IsErroneous)
            {
                context.Message = "The 'Path' is invalid and does not yield a result. Check the binding path value.";
                context.Severity = Severity.Error;
                return false;
            }
            
            return true;
        }
    }
}
