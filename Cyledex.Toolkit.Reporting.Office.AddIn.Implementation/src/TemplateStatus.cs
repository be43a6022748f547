/*
 * Summarizes validation problems across a whole report template. RefreshBrokenRules walks the
 * template and all its descendants and builds one entry for each Element that has broken rules. It
 * then publishes the entries, a has-issues flag and the highest severity through dependency
 * properties with private setters, for the control's style to bind to. A refresh runs when the
 * UIServices value on the control changes and each time the current template raises
 * TemplateChanged. GotoModelObjectCommand selects an entry's element and closes the list.
 */
using Cyledex.Toolkit.Reporting.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    public class TemplateStatus : Control
    {
        /// <summary>
        /// A new list is assigned on every refresh instead of the old one being changed in place,
        /// so bindings are notified through the property itself.
        /// </summary>
        public static readonly DependencyProperty AggregatedBrokenValidationRulesProperty =
            DependencyProperty.Register(nameof(AggregatedBrokenValidationRules), typeof(List<TemplateStatusAggregatedBrokenValidationRule>), typeof(TemplateStatus)); 

        public static readonly DependencyProperty HasBrokenValidationRulesProperty =
            DependencyProperty.Register(nameof(HasBrokenValidationRules), typeof(bool), typeof(TemplateStatus));

        public static readonly DependencyProperty SeverityProperty =
           DependencyProperty.Register(nameof(Severity), typeof(BrokenRuleSeverity), typeof(TemplateStatus));

        public static readonly DependencyProperty IsBrokenRulesListOpenProperty =
            DependencyProperty.Register(nameof(IsBrokenRulesListOpen), typeof(bool), typeof(TemplateStatus));

        private ICommand _gotoModelObjectCommand;

        /// <summary>
        /// Read anew on each access and never cached; while it is null, RefreshBrokenRules does
        /// nothing.
        /// </summary>
        private UIServices UIServices => AddInSettings.GetUIServices(this);

        public List<TemplateStatusAggregatedBrokenValidationRule> AggregatedBrokenValidationRules
        {
            get => (List<TemplateStatusAggregatedBrokenValidationRule>)this.GetValue(AggregatedBrokenValidationRulesProperty);
            private set => this.SetValue(AggregatedBrokenValidationRulesProperty, value);
        }

        public bool HasBrokenValidationRules
        {
            get => (bool)this.GetValue(HasBrokenValidationRulesProperty);
            private set => this.SetValue(HasBrokenValidationRulesProperty, value);
        }

        public BrokenRuleSeverity Severity
        {
            get => (BrokenRuleSeverity)this.GetValue(SeverityProperty);
            private set => this.SetValue(SeverityProperty, value);
        }

        public bool IsBrokenRulesListOpen
        {
            get => (bool)this.GetValue(IsBrokenRulesListOpenProperty);
            set => this.SetValue(IsBrokenRulesListOpenProperty, value);
        }

        static TemplateStatus()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TemplateStatus), new FrameworkPropertyMetadata(typeof(TemplateStatus)));
        }

        /// <summary>
        /// Rebuilds everything from scratch. Only Element objects get a message, so other model
        /// objects are left out even when they break rules. Example: element A with two broken
        /// rules, element B with none and a non-element object with one broken rule give a single
        /// entry, for A, carrying the highest severity among A's two rules.
        /// </summary>
        private void RefreshBrokenRules()
        {
            if (this.UIServices == null)
            {
                return;
            }

            var aggregatedBrokenValidationRules = new List<TemplateStatusAggregatedBrokenValidationRule>();

            foreach (var modelObject in this.UIServices.TemplateController.Template.GetDescendantsAndSelf())
            {
                var brokenValidationRules = modelObject.GetBrokenValidationRules().ToList();
                if (brokenValidationRules.Any())
                {
                    string message;
                    switch (modelObject)
                    {
                        case Element element:
                            message = $"{element.DisplayInfo.Name} element has one or more issues.";
                            break;
                        default:
                            message = null;
                            break;
                    }

                    if (message != null)
                    {
                        // brokenValidationRules is non-empty here, so the call has at least one
                        // rule to rank.
                        BrokenValidationRule.TryGetHighestBrokenValidationRuleSeverity(brokenValidationRules, out var severity);
                        var aggregatedBrokenValidationRule = new TemplateStatusAggregatedBrokenValidationRule(modelObject, message, severity);
                        aggregatedBrokenValidationRules.Add(aggregatedBrokenValidationRule);
                    }
                }
            }

            // On false, only the flag is cleared and Severity keeps the value from an earlier
            // refresh, so Severity is meaningful only while HasBrokenValidationRules is true.
            if (TemplateStatusAggregatedBrokenValidationRule.TryGetHighestBrokenValidationRuleSeverity(
                    aggregatedBrokenValidationRules, out var maxSeverity))
            {
                this.Severity = maxSeverity;
                this.HasBrokenValidationRules = true;
            }
            else
            {
                this.HasBrokenValidationRules = false;
            }

            this.AggregatedBrokenValidationRules = aggregatedBrokenValidationRules;
        }

        /// <summary>
        /// Detaching from the old template before attaching to the new one keeps a single template
        /// driving refreshes. The refresh that follows shows the new services' template at once,
        /// without waiting for its first TemplateChanged.
        /// </summary>
        private void OnUIServicesChanged(UIServices newUIServices, UIServices oldUIServices)
        {
            if (oldUIServices != null)
            {
                oldUIServices.TemplateController.Template.TemplateChanged -= this.OnTemplateChanged;
            }

            if (newUIServices != null)
            {
                newUIServices.TemplateController.Template.TemplateChanged += this.OnTemplateChanged;
            }

            this.RefreshBrokenRules();
        }

        /// <summary>
        /// Matched by property name, so any dependency property named UIServices that changes on
        /// this control triggers the resubscription.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name == nameof(this.UIServices))
            {
                this.OnUIServicesChanged((UIServices)e.NewValue, (UIServices)e.OldValue);
            }

            base.OnPropertyChanged(e);
        }

        private void OnTemplateChanged(object sender, EventArgs e)
        {
            this.RefreshBrokenRules();
        }

        /// <summary>
        /// Entries that are not Element change no selection but still close the list; the entry's
        /// IsSelected flag is cleared in every case.
        /// </summary>
        private void OnGotoModelObject(TemplateStatusAggregatedBrokenValidationRule aggregatedBrokenValidationRule)
        {
            switch (aggregatedBrokenValidationRule.ModelObject)
            {
                case Element element:
                    this.UIServices.TemplateController.SelectedElement = element;
                    break;
            }

            aggregatedBrokenValidationRule.IsSelected = false;
            this.IsBrokenRulesListOpen = false;
        }

        /// <summary>
        /// Created on first access and then reused, so every binding gets the same command
        /// instance.
        /// </summary>
        public ICommand GotoModelObjectCommand => this._gotoModelObjectCommand ??
            (this._gotoModelObjectCommand =
                new RelayCommand<TemplateStatusAggregatedBrokenValidationRule>(this.OnGotoModelObject));
    }
}
