/*
 * Shows the validation status of a model object, optionally narrowed to one named property.
 * Setting ModelObject moves the PropertyChanged and DescendantChanged subscriptions from the
 * previous object to the new one. Each of those events, and any change of PropertyName, reruns
 * RefreshBokenRules. That method recomputes the three read-only outputs (the rule list, the
 * has-rules flag and the highest severity) so bindings can read them.
 */
using Cyledex.Toolkit.Reporting.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    public class PropertyStatus : Control
    {
        public static readonly DependencyProperty ModelObjectProperty;
        public static readonly DependencyProperty PropertyNameProperty;
        /// <summary>
        /// These three are outputs: their CLR setters are private, and within this class only
        /// RefreshBokenRules assigns them.
        /// </summary>
        public static readonly DependencyProperty BrokenValidationRulesProperty;
        public static readonly DependencyProperty HasBrokenValidationRulesProperty;
        public static readonly DependencyProperty SeverityProperty;

        static PropertyStatus()
        {
            ModelObjectProperty = DependencyProperty.Register(nameof(ModelObject), typeof(ModelObject), typeof(PropertyStatus));

            PropertyNameProperty = DependencyProperty.Register(nameof(PropertyName), typeof(string), typeof(PropertyStatus));

            BrokenValidationRulesProperty = DependencyProperty.Register(nameof(BrokenValidationRules), typeof(IEnumerable<BrokenValidationRule>), typeof(PropertyStatus));

            HasBrokenValidationRulesProperty = DependencyProperty.Register(nameof(HasBrokenValidationRules), typeof(bool), typeof(PropertyStatus));

            SeverityProperty = DependencyProperty.Register(nameof(Severity), typeof(BrokenRuleSeverity), typeof(PropertyStatus));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(PropertyStatus), new FrameworkPropertyMetadata(typeof(PropertyStatus)));
        }

        public ModelObject ModelObject
        {
            get => (ModelObject)GetValue(ModelObjectProperty);

            set => SetValue(ModelObjectProperty, value);
        }

        public string PropertyName
        {
            get => (string)GetValue(PropertyNameProperty);

            set => SetValue(PropertyNameProperty, value);
        }

        public IEnumerable<BrokenValidationRule> BrokenValidationRules
        {
            get => (IEnumerable<BrokenValidationRule>)GetValue(BrokenValidationRulesProperty);

            private set => SetValue(BrokenValidationRulesProperty, value);
        }

        public bool HasBrokenValidationRules
        {
            get => (bool)GetValue(HasBrokenValidationRulesProperty);

            private set => SetValue(HasBrokenValidationRulesProperty, value);
        }

        public BrokenRuleSeverity Severity
        {
            get => (BrokenRuleSeverity)GetValue(SeverityProperty);

            private set => SetValue(SeverityProperty, value);
        }

        /// <summary>
        /// Recomputes every output from the current ModelObject and PropertyName. An empty or null
        /// name keeps all rules, and a non-empty name keeps only rules whose PropertyName matches
        /// exactly. The Where filter is lazy, so it reruns over the fetched rules each time the
        /// list is enumerated.
        /// </summary>
        private void RefreshBokenRules()
        {
            // Casting to object forces a plain reference check, so any == overload on ModelObject
            // is bypassed; in this branch Severity keeps its previous value.
            if ((object)ModelObject == null)
            {
                BrokenValidationRules = Array.Empty<BrokenValidationRule>();
                HasBrokenValidationRules = false;
                return;
            }

            if (string.IsNullOrEmpty(PropertyName))
            {
                BrokenValidationRules = ModelObject.GetBrokenValidationRules();
            }
            else
            {
                // string.Equals(string) is ordinal and case-sensitive, so a PropertyName of "Name"
                // does not match a rule for "name".
                BrokenValidationRules = ModelObject.GetBrokenValidationRules().Where(bvr => bvr.PropertyName.Equals(PropertyName));
            }

            // When no highest severity is reported, only the flag is cleared and Severity keeps
            // whatever it held before.
            if (BrokenValidationRule.TryGetHighestBrokenValidationRuleSeverity(BrokenValidationRules, out var severity))
            {
                Severity = severity;
                HasBrokenValidationRules = true;
            }
            else
            {
                HasBrokenValidationRules = false;
            }
        }

        private void OnBusinessObjectChanged(ModelObject newModelObject, ModelObject oldModelObject)
        {
            // Detaching from the old object stops its later changes from refreshing this control
            // once it has been replaced.
            if ((object)oldModelObject != null)
            {
                oldModelObject.PropertyChanged -= ModelObject_PropertyChanged;
                oldModelObject.DescendantChanged -= ModelObject_DescendantChanged;
            }

            if ((object)newModelObject != null)
            {
                newModelObject.PropertyChanged += ModelObject_PropertyChanged;
                newModelObject.DescendantChanged += ModelObject_DescendantChanged;
            }

            // Refreshing here makes the outputs reflect the new object at once, including the
            // cleared state when it is null.
            RefreshBokenRules();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The cases match the registered names, because nameof yields the same strings used in
            // Register; base handling still runs afterwards.
            switch (e.Property.Name)
            {
                case nameof(ModelObject):
                    OnBusinessObjectChanged((ModelObject)e.NewValue, (ModelObject)e.OldValue);
                    break;
                case nameof(PropertyName):
                    RefreshBokenRules();
                    break;
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Any property change triggers a full recomputation, whichever property raised it.
        /// </summary>
        private void ModelObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshBokenRules();
        }

        private void ModelObject_DescendantChanged(ModelObject sender, ModelObjectChangedEventArgs pcea)
        {
            RefreshBokenRules();
        }
    }
}
