/*
 * A WPF drop-down control for viewing and editing the report binding attached to a binding site.
 * Setting BindingSiteInfo resolves to BindingSite, which copies the site's Binding and
 * fixed-source flag, subscribes to the site's BindingChanged event and raises BindingSiteChanged.
 * Every change of Binding rebuilds BindingViewModel from the binding and the owning template. The
 * popup opens only when the site's template has a data source, and CommitEditedBinding applies an
 * edited binding through the site and closes the popup. Closing with unsaved script edits asks for
 * confirmation, except in Excel.
 */
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn.SyntaxEditor;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    using Model = Cyledex.Toolkit.Reporting.Model;
    public class BindingControl : DropDownSelectionControl
    {
        public static readonly DependencyProperty BindingSiteInfoProperty;
        public static readonly DependencyProperty BindingSiteProperty;
        public static readonly DependencyProperty BindingProperty;
        public static readonly DependencyProperty IsBindingSourceFixedProperty;
        public static readonly DependencyProperty BindingViewModelProperty;

        static BindingControl()
        {
#pragma warning disable CA2255
            // Typed as object, but OnPropertyChanged accepts only null or a BindingSite and throws
            // for any other value.
            BindingSiteInfoProperty = DependencyProperty.Register(
                "BindingSiteInfo", typeof (object), typeof (BindingControl));

            BindingSiteProperty = DependencyProperty.Register(
                "BindingSite", typeof (BindingSite), typeof (BindingControl));

            // Two-way by default, so bindings set internally from the site or from a commit flow
            // back to a bound source.
            BindingProperty = DependencyProperty.Register(
                "Binding", typeof (Model.Binding), typeof (BindingControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

            // Only the BindingSite change handler sets this, copying the site's flag, since the
            // setter is private.
            IsBindingSourceFixedProperty = DependencyProperty.Register("IsBindingSourceFixed", typeof(bool), typeof(BindingControl));

            BindingViewModelProperty = DependencyProperty.Register("BindingViewModel", typeof(BindingViewModel), typeof(BindingControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

            // Makes WPF look up the default style keyed by BindingControl instead of the base
            // control's type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (BindingControl), new FrameworkPropertyMetadata(typeof (BindingControl)));
#pragma warning restore CA2255
        }

        public ScriptingLanguage ScriptingLanguage
        {
            get
            {
                // Throws rather than returning a default, so BindingSite must be set before this
                // is read.
                if (BindingSite == null)
                {
                    throw new Exception("ScriptingLanguage cannot be retrieved because BindingSite is not set.");
                }

                return BindingSite.OwnerModelObject.OwnerTemplate.ScriptingLanguage;
            }
        }

        private UserExperienceMode UserExperienceMode => AddInSettings.GetUserExperienceMode(this);

        public object BindingSiteInfo
        {
            get => GetValue(BindingSiteInfoProperty);
            set => SetValue(BindingSiteInfoProperty, value);
        }

        internal BindingSite BindingSite
        {
            get => (BindingSite)GetValue(BindingSiteProperty);
            set => SetValue(BindingSiteProperty, value);
        }

        public Model.Binding Binding
        {
            get => (Model.Binding)GetValue(BindingProperty);
            set => SetValue(BindingProperty, value);
        }

        public bool IsBindingSourceFixed
        {
            get => (bool)GetValue(IsBindingSourceFixedProperty);
            private set => SetValue(IsBindingSourceFixedProperty, value);
        }

        internal BindingViewModel BindingViewModel
        {
            get => (BindingViewModel)GetValue(BindingViewModelProperty);
            set => SetValue(BindingViewModelProperty, value);
        }
        
        /// <summary>
        /// The cast holds because OnOpenPopup creates a BindingControlPopup whenever it opens a
        /// popup.
        /// </summary>
        internal BindingControlPopup Popup => (BindingControlPopup)base.Popup;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        protected override bool OnOpenPopup(out Control popup)
        {
            // The null-conditional covers both a missing site and a site without an owner object,
            // and Any requires at least one data source. Returning false with a null popup keeps
            // the drop-down closed after the message.
            if (this.BindingSite?.OwnerModelObject == null || !this.BindingSite.OwnerModelObject.OwnerTemplate.DataSources.Any())
            {
                MessageBox.Show("There is no data source(s) to bind to. First add at least one data source to the template and then try again.",
                    "Cyledex Toolkit",MessageBoxButton.OK, MessageBoxImage.Exclamation);
                popup = null;
                return false;
            }

            popup = new BindingControlPopup(this);
            return true;
        }
        protected override void OnAllowsQuickClose(out bool allowClose)
        {
            // In Excel a quick close is always allowed and unsaved edits are not checked.
            if (OfficeApplicationController.This.AddInType == AddInType.Excel)
            {
                allowClose = true;
                return;
            }

            // The question is shown only when the popup reports a changed script, and closing
            // proceeds only on Yes.
            allowClose = !Popup.IsEditedBindingChanged || NotificationBox.ShowQuestion(
                             "Binding script has been changed. Do you want to close the editor and discard the changes?") == NotificationResult.Yes;
        }

        internal void CommitEditedBinding(VirtualBinding editedBinding)
        {
            if (editedBinding != null && this.BindingSite != null && this.BindingSite.OwnerModelObject != null)
            {
                // Applies only when there is no current binding, the source differs, or the
                // scripts differ by Equals, which also handles null scripts. With the same source
                // and script nothing is applied, but the popup still closes.
                if (this.Binding == null || editedBinding.Source != this.Binding.Source || !Equals(editedBinding.Script, this.Binding.Script))
                {
                    // Assigning the result raises the Binding case in OnPropertyChanged, which
                    // rebuilds BindingViewModel.
                    this.Binding = this.BindingSite.ApplyBinding(editedBinding);
                }
            }

            // Runs whether or not anything was applied, including when editedBinding is null.
            this.IsPopupOpen = false;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Dispatches on the registered name strings, so these cases must match the names
            // passed to Register.
            switch (e.Property.Name)
            {
                case "BindingSiteInfo":
                    switch (e.NewValue)
                    {
                        case null:
                            BindingSite = null;
                            break;

                        case BindingSite bindingSite:
                            this.BindingSite = bindingSite;
                            break;

                        default:
                            throw new Exception($"Unexpected value of type '{e.NewValue.GetType()}' for {nameof(BindingSiteInfo)}.");
                    }

                    break;

                case "BindingSite":
                    // Unsubscribing from the replaced site stops it from pushing later changes
                    // into this control.
                    if (e.OldValue is BindingSite oldSite)
                    {
                        oldSite.BindingChanged -= this.BindingSite_BindingChanged;
                    }

                    if (e.NewValue is BindingSite newSite)
                    {
                        this.Binding = newSite.Binding;
                        this.IsBindingSourceFixed = newSite.IsBindingSourceFixed;
                        newSite.BindingChanged += this.BindingSite_BindingChanged;
                    }
                    else
                    {
                        // Clearing the site also resets Binding and the fixed-source flag, which
                        // in turn clears BindingViewModel.
                        this.Binding = null;
                        this.IsBindingSourceFixed = false;
                    }

                    // Raised after Binding and the flag are updated, so handlers see the new
                    // state.
                    this.BindingSiteChanged?.Invoke(this, new EventArgs());
                    break;

                case "Binding":
                    this.OnBindingChanged();
                    break;
            }

            base.OnPropertyChanged(e);
        }

        public event EventHandler BindingSiteChanged;

        private void OnBindingChanged()
        {
            // Both values are needed, and the owner template is cast to OfficeTemplate, so a
            // template of any other type throws here.
            if (this.BindingSite != null && this.Binding != null)
            {
                this.BindingViewModel = new BindingViewModel(this.Binding, (OfficeTemplate)this.BindingSite.OwnerModelObject.OwnerTemplate);
            }
            else
            {
                this.BindingViewModel = null;
            }
        }

        private void BindingSite_BindingChanged(object sender, EventArgs e)
        {
            // Re-reads the binding from the current site whenever the site reports a change,
            // giving null if the site is gone.
            this.Binding = BindingSite?.Binding;
        }
    }
}
