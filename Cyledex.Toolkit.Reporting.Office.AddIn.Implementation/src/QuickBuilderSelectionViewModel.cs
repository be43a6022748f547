using System;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{    
    /// <summary>
    /// Represents the view model of a selected tagging element in the Quick Builder.
    /// </summary>
    /// <param name="QuickBuilderTaskPaneViewModel">The QuickBuilderTaskPaneViewModel to which the selected element belongs.</param>
    /// <param name="SelectedElement">The currently selected element.</param>
    internal record QuickBuilderSelectionViewModel(QuickBuilderTaskPaneViewModel QuickBuilderTaskPaneViewModel, Element SelectedElement)
    {
        /// <summary>
        /// Gets the name of the selected element.
        /// </summary>
        public string Name => SelectedElement is null ? "Document Root" : $"{Element.GetElementTypeName(SelectedElement.Type)} Element";

        /// <summary>
        /// Gets the selection type.
        /// </summary>
        public QuickBuilderSelectionType SelectionType => SelectedElement is null ? QuickBuilderSelectionType.DocumentRoot : QuickBuilderSelectionType.Element;

        /// <summary>
        /// Gets the selected element type.
        /// </summary>
        public ElementType SelectedElementType => SelectedElement?.Type ?? default(ElementType);
        
        /// <summary>
        /// Gets a value indicating whether the selected element can have a child element.
        /// </summary>
        /// <remarks>
        /// If the selection type is document root the returned value is always true. When the selection type is element, only composite 
        /// elements are allowed to have child elements.
        /// </remarks>
        public bool CanAddElement => SelectionType is QuickBuilderSelectionType.DocumentRoot || SelectedElement is CompositeElement;

        /// <summary>
        /// Gets a message that describes why a child element cannot be inserted.
        /// </summary>
        public string CannotAddElementMessage
        {
            get
            {
                // CanAddElement is false only for a selected element that is not composite,
                // because a null selection counts as the document root. The null test also keeps
                // the SelectedElement.Type read below from failing.
                if (!CanAddElement && SelectedElement is not null)
                {
                    // The type name comes from the same lookup that Name uses, so the message
                    // names the same type the panel shows.
                    return $"A tagging element cannot be inserted inside a {Element.GetElementTypeName(SelectedElement.Type)} tagging element";
                }

                // Returns an empty string rather than null when insertion is allowed, so callers
                // can show the result without a null check.
                return string.Empty;
            }
        }
        
    }
}
