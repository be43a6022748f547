using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Represents a ViewModel for a WPF UserControl.
    /// </summary>
    /// <remarks>
    /// This class exposes a generic Messenger, created specifically for this WPF user control view model.
    /// If deriving classes need to use any services implemented by UIServices (i.e. if the WPF user control is
    /// template-level), the constructor that takes UIService instance and tries to setup the Messenger from there
    /// should be used.<br/>
    /// If deriving classes do not need the UIServices instance, the other constructor should be used, which does not take
    /// UIServices instance, and which registers to the application-level messenger.
    /// </remarks>
    public abstract class FormViewModel : ObservableRecipient
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FormViewModel" /> class.
        /// </summary>
        /// <param name="uiServices">The <see cref="UIServices" /> instance for the form.</param>
        public FormViewModel(UIServices uiServices) : base(uiServices.Messenger)
        {
            // RegisterAll subscribes every IRecipient<T> the derived class implements on this
            // form's own messenger.
            Messenger.RegisterAll(this);
            _uiServices = uiServices;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormViewModel" /> class.
        /// </summary>
        public FormViewModel() : base(ApplicationUIServices.This.ApplicationMessenger)
        {
            // Without UIServices the view model listens on the application messenger, so messages
            // reach it from every template.
            Messenger.RegisterAll(this);
        }

        /// <summary>
        /// Null for application-level forms; IsApplicationLevelForm and the UIServices getter
        /// depend on that.
        /// </summary>
        private readonly UIServices _uiServices;

        /// <summary>
        /// Gets a value indicating whether the form is an application-level form.
        /// </summary>
        public bool IsApplicationLevelForm => _uiServices == null;

        /// <summary>
        /// Gets the <see cref="UIServices" /> instance for the form.
        /// </summary>
        public UIServices UIServices => _uiServices ?? throw new Exception($"UIServices is not available because {GetType().Name} is not a template-level FormViewModel.");

        /// <summary>
        /// Gets the <see cref="OfficeTemplateController"/> instance for the form.
        /// </summary>
        public OfficeTemplateController TemplateController => UIServices.TemplateController;

        /// <summary>
        /// The cast assumes both messengers passed to the base constructor are
        /// WeakReferenceMessenger instances; any other type throws InvalidCastException.
        /// </summary>
        internal new WeakReferenceMessenger Messenger => (WeakReferenceMessenger)base.Messenger;
    }
}
