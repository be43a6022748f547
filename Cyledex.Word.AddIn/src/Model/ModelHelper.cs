/*
 * Creates model elements for Word content controls and looks up element types and IDs. In
 * CreateElementForElementControl, a control's Title picks the element class, the element is
 * attached to the control's ID, and its GlobalId is stored in the control's Tag. CreateElement
 * does the same from an ElementType and an ID but never touches a control. The same thirteen type
 * names appear in the Title switch and in GetElementType, and matching cases appear in the
 * ElementType switch, so adding an element type means updating all three switches together. Global
 * IDs combine the document's hash code with an element ID, and GetNewElementId generates element
 * IDs as GUIDs.
 */
using System;
using System.Windows;
using System.Xml.XPath;
using Cyledex.Word.AddIn.ViewModel;
using Cyledex.Word.AddIn.View.ElementViews;
using Cyledex.Word.Interop;
using Cyledex.Xml;

namespace Cyledex.Word.AddIn.Model
{
    using Word = Microsoft.Office.Interop.Word;

    internal static class ModelHelper
    {
        public static IElement CreateElementForElementControl(Word.ContentControl elementControl, AddInDocument addInDocument)
        {
            IElement element;
            // Title matching is exact and case-sensitive; an unknown or null title returns null
            // before the document or control is touched.
            switch (elementControl.Title)
            {
                case "Field":
                    element = new FieldElement();
                    break;
                case "List":
                    element = new ListElement();
                    break;
                case "Group":
                    element = new GroupElement();
                    break;
                case "Image":
                    element = new ImageElement();
                    break;
                case "If":
                    element = new IfElement();
                    break;
                case "Chart":
                    element = new ChartElement();
                    break;
                case "Hyperlink":
                    element = new HyperlinkElement();
                    break;
                case "SummaryField":
                    element = new SummaryFieldElement();
                    break;
                case "SubDocument":
                    element = new SubDocumentElement();
                    break;
                case "Barcode":
                    element = new BarcodeElement();
                    break;
                case "Label":
                    element = new LabelElement();
                    break;
                case "Var":
                    element = new VarElement();
                    break;
                case "Context":
                    element = new ContextElement();
                    break;
                default:
                    return null;
            }

            // The owning document is assigned before the element is attached to the control.
            element.OwnerAddInDocument = addInDocument;
            element.AttachToElementControl(elementControl.ID);
            // Storing the GlobalId in the Tag lets GetElementControlGlobalId map the control back
            // to this element later.
            SetElementControlGlobalId(elementControl, element.GlobalId);
            return element;
        }

        public static IElement CreateElement(ElementType elementType, string id, AddInDocument addInDocument)
        {
            IElement element;
            // Unlike CreateElementForElementControl, this path neither reads nor writes any
            // control's Tag.
            switch (elementType)
            {
                case ElementType.Field:
                    element = new FieldElement();
                    break;
                case ElementType.List:
                    element = new ListElement();
                    break;
                case ElementType.Group:
                    element = new GroupElement();
                    break;
                case ElementType.Image:
                    element = new ImageElement();
                    break;
                case ElementType.If:
                    element = new IfElement();
                    break;
                case ElementType.Chart:
                    element = new ChartElement();
                    break;
                case ElementType.Hyperlink:
                    element = new HyperlinkElement();
                    break;
                case ElementType.SummaryField:
                    element = new SummaryFieldElement();
                    break;
                case ElementType.SubDocument:
                    element = new SubDocumentElement();
                    break;
                case ElementType.Barcode:
                    element = new BarcodeElement();
                    break;
                case ElementType.Label:
                    element = new LabelElement();
                    break;
                case ElementType.Var:
                    element = new VarElement();
                    break;
                case ElementType.Context:
                    element = new ContextElement();
                    break;
                default:
                    return null;
            }
            
            element.OwnerAddInDocument = addInDocument;
            element.AttachToElementControl(id);
            return element;
        }

        public static string GetNewElementId()
        {
            // Format "B" gives the GUID in braces with hyphens, in the shape
            // {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
            return Guid.NewGuid().ToString("B");
        }

        public static ElementType? GetElementType(string elementTypeText)
        {
            switch (elementTypeText)
            {
                case "Field":
                    return ElementType.Field;
                case "List":
                    return ElementType.List;
                case "Group":
                    return ElementType.Group;
                case "Image":
                    return ElementType.Image;
                case "If":
                    return ElementType.If;
                case "Chart":
                    return ElementType.Chart;
                case "Hyperlink":
                    return ElementType.Hyperlink;
                case "SummaryField":
                    return ElementType.SummaryField;
                case "SubDocument":
                    return ElementType.SubDocument;
                case "Barcode":
                    return ElementType.Barcode;
                case "Label":
                    return ElementType.Label;
                case "Var":
                    return ElementType.Var;
                case "Context":
                    return ElementType.Context;
                default:
                    return null;
            }
        }

        public static string GetElementGlobalId(AddInDocument addInDocument, string elementId)
        {
            // For example, a document hash of 12345 and element ID "{…}" give "12345-{…}", so the
            // same element ID in two documents yields distinct global IDs as long as the
            // documents' hash codes differ.
            return addInDocument.GetHashCode() + "-" + elementId;
        }

        public static void SetElementControlGlobalId(Word.ContentControl elementControl, string globalId)
        {
            // The Tag is written only when it is null or holds a different value, so a control
            // that already carries the ID is left unchanged.
            if (elementControl.Tag == null || !elementControl.Tag.Equals(globalId))
                elementControl.Tag = globalId;
        }

        public static string GetElementControlGlobalId(Word.ContentControl elementControl)
        {
            // Returns the raw Tag, which may be null or any other text if the control was never
            // set up through SetElementControlGlobalId.
            return elementControl.Tag;
        }
    }
}
