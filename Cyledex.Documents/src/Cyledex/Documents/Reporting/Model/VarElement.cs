/*
 * Marks a template variable element whose setup is otherwise inherited from BindableElement.
 * During initialization, a variable without a Name is reported to the document generator as an
 * error.
 */
using Cyledex.Documents.Reporting.Model.Definitions;
using Cyledex.Documents.Reporting.Model.Data;
using System.Runtime.InteropServices;
using Cyledex.Documents.Reporting.Resources;

namespace Cyledex.Documents.Reporting.Model
{
    /// <summary>
    /// Represents a variable inside nwp:var elements.
    /// </summary>
    [ComVisible(true)]
    public class VarElement : BindableElement
    {
        internal VarElement(DocumentGenerator generator, ElementDefinitionBase definition, ElementBase parent, DataContext context) : 
            base(generator, definition, parent, context)
        {
        }

        protected override void OnLoadDefinitionData()
        {
            base.OnLoadDefinitionData();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The check runs after base initialization, and a missing or empty Name only records
            // an error message.
            if (string.IsNullOrEmpty(Name))
            {
                GetDocumentGenerator().AddMessage(Severity.Error, string.Format(Errors.ElementWithoutTypeOrTypeValueAttribute));
                return;
            }
        }
    }
}
