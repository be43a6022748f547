/*
 * Gives an element an optional value binding that can be switched off through the Unbound flag,
 * and keeps serialization, copying, change notification and validation in step with that choice.
 * Assigning ValueBinding, or any property change raised by the assigned binding, runs one path:
 * the derived hook, then binding repair, then a ValueBinding change notification, with child
 * validation after an assignment. When Unbound is true, the binding is neither written nor read
 * and its validation rule passes, while a Name becomes required.
 */
using System.Xml.Linq;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.Sys;
using Cyledex.Xml;

namespace Cyledex.Word.AddIn.Model
{
    internal abstract class BindableElement<T> : ElementBase<T>, IBindableElement where T:BindableElement<T>
    {
        private IBinding _valueBinding;
        /// <summary>
        /// Swapping the binding moves the PropertyChanged subscription from the old instance to the
        /// new one, so only the current binding can trigger change handling; assigning the same
        /// instance returns before any notification.
        /// </summary>
        public IBinding ValueBinding 
        { 
            get => _valueBinding;
            set
            {
                if (_valueBinding == value)
                    return;

                if (_valueBinding != null)
                {
                    _valueBinding.PropertyChanged -= ValueBinding_PropertyChanged;
                }
                _valueBinding = value;
                if (_valueBinding != null)
                {
                    _valueBinding.PropertyChanged += ValueBinding_PropertyChanged;
                }
                OnValueBindingChanged_Private();

                ValidateChildren();
            }
        }

        private bool _unbound;
        public bool Unbound 
        { 
            get => _unbound; 
            set
            {
                if (_unbound == value)
                    return;

                _unbound = value;
                OnPropertyChanged(nameof(Unbound));
                // An empty property name is the INotifyPropertyChanged convention for "all
                // properties changed", because Unbound changes the outcome of the Name and
                // ValueBinding rules.
                OnPropertyChanged("");
                ValidateChildren();
            }
        }

        /// <summary>
        /// Derived elements return true to require a Name even while bound; otherwise a Name is
        /// required only when Unbound is set.
        /// </summary>
        protected virtual bool IsNameAlwaysRequired => false;

        protected override void OnSerialize(XElement xElement)
        {
            base.OnSerialize(xElement);

            // The binding is written only for bound elements, and the Unbound attribute only when
            // true, so a bound element's XML has no Unbound attribute at all.
            if (!Unbound && ValueBinding != null)
            {
                BindingManager.SerializeBinding(xElement, ValueBinding, nameof(ValueBinding));
            }

            if (_unbound)
            {
                xElement.AddAttribute("Unbound", _unbound);
            }
        }

        protected override void OnDeserialize(XElement xElement)
        {
            base.OnDeserialize(xElement);

            // A missing attribute reads as false, and Unbound is set before the binding is read so
            // that an unbound element skips reading it.
            Unbound = xElement.GetAttributeBoolean("Unbound") ?? false;
            if (!_unbound)
            {
                ValueBinding = BindingManager.DeserializeBinding(this, xElement, nameof(ValueBinding));
            }
        }

        protected override void OnCopyFrom(T sourceElement)
        {
            base.OnCopyFrom(sourceElement);

            Unbound = sourceElement._unbound;
            if (sourceElement.ValueBinding != null)
            {
                // The binding is copied with this element as its owner rather than shared; if the
                // source has none, this element keeps its current binding.
                ValueBinding = sourceElement.ValueBinding.CopyForElement(this);
            }

        }

        private void OnValueBindingChanged_Private()
        {
            OnValueBindingChanged();
            RepairBindings();
            OnPropertyChanged(nameof(ValueBinding));
        }

        #region Virtuals
        protected virtual void OnValueBindingChanged()
        {
            //nothing here, descendants can override
        }

        protected override void OnRepairBindings()
        {
            base.OnRepairBindings();

            if (ValueBinding != null)
            {
                ValueBinding = ValueBinding.Repair();
            }
        }
        #endregion

        private void ValueBinding_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnValueBindingChanged_Private();
        }

        #region Validation
        protected override void SetValidationRules()
        {
            base.SetValidationRules();
            AddValidationRule(nameof(Name), ValidationRule_Name);
            AddValidationRule(nameof(ValueBinding), ValidationRule_ValueBinding);
        }

        /// <summary>
        /// For example, an unbound element with an empty Name fails with a warning, while a bound
        /// element with an empty Name passes unless IsNameAlwaysRequired is overridden.
        /// </summary>
        private static bool ValidationRule_Name(T target, ValidationContext context)
        {
            if (target.IsNameAlwaysRequired || target.Unbound)
            {
                if (string.IsNullOrEmpty(target.Name))
                {
                    context.Message = "The 'Name' field is not set.";
                    context.Severity = Severity.Warning;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks run in order: an unbound element always passes, a missing binding is a warning,
        /// and a binding whose result is erroneous is an error.
        /// </summary>
        private static bool ValidationRule_ValueBinding(T target, ValidationContext context)
        {
            if (target.Unbound)
            {
                return true;
            }

            if (target.ValueBinding == null)
            {
                context.Message = "The 'Value' binding is not set.";
                context.Severity = Severity.Warning;
                return false;
            }

            if (target.ValueBinding.GetResult().IsErroneous)
            {
                context.Message = "The 'Value' binding has an error and does not yield a result. Check the binding path value.";
                context.Severity = Severity.Error;
                return false;
            }

            return true;
        }
        #endregion
    }
}
