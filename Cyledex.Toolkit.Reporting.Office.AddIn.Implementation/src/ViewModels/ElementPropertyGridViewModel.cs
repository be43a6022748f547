/*
 * Root of the property-grid view models. It holds the element and the OfficeTemplateController it
 * is given, and exposes a lazily created command for advanced properties. By default the command
 * is enabled only when the element is a RepeaterElement, and running it does nothing. Subclasses
 * override the two virtual hooks to change either behavior.
 */
using System.Windows.Input;

using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    /// <summary>
    /// Serves as a ViewModel for element 
    /// </summary>
    public abstract class ElementPropertyGridViewModel<E> : ViewModelBase
       where E : Element
    {
        /// <summary>
        /// Created on the first read of OpenAdvancedPropertiesCommand and reused after that.
        /// </summary>
        private ICommand? _openAdvancedProperties;

        /// <summary>
        /// Display label for the element kind; each concrete subclass supplies it.
        /// </summary>
        public abstract string ElementType { get; }

        /// <summary>
        /// Initialize instance of ElementPropertyGridViewModel<typeparamref name="E"/>
        /// </summary>
        public ElementPropertyGridViewModel(E element, OfficeTemplateController templateController)
        {
            Element = element;
            TemplateController = templateController;
        }

        public E Element { get; }

        public OfficeTemplateController TemplateController { get; }

        protected virtual bool OnCanOpenAdvancedProperties()
        {
            return Element is RepeaterElement;
        }

        protected virtual void OnOpenAdvancedProperties()
        {
        }

        public ICommand OpenAdvancedPropertiesCommand
        {
            // The RelayCommand is given the virtual methods, so subclass overrides decide what it
            // does and when it is enabled.
            get => _openAdvancedProperties ?? (_openAdvancedProperties = new RelayCommand(OnOpenAdvancedProperties, OnCanOpenAdvancedProperties));
        }
    }
}
