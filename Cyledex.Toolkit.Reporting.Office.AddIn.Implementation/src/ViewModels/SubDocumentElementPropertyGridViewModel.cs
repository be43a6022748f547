/*
 * Property-grid view model for sub-document elements, labeled "Sub Document". It also lists the
 * selectable sub-document formats as records pairing each format with a display name.
 */
using System.Collections.Generic;

using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;

internal class SubDocumentElementPropertyGridViewModel : BindableElementPropertyGridViewModel<SubDocumentElement>
{
    public SubDocumentElementPropertyGridViewModel(SubDocumentElement subDocumentElement, OfficeTemplateController templateController)
        : base(subDocumentElement, templateController)
    {
    }


    public override string ElementType => "Sub Document";

    /// <summary>
    /// Each read yields new records, Word first and then Html. Records compare by value, so new
    /// instances still equal earlier ones with the same format and name.
    /// </summary>
    public IEnumerable<SubDocumentFormatViewModel> SubDocumentFormatViewModels
    {
        get
        {
            yield return new SubDocumentFormatViewModel(SubDocumentFormat.Word, "Word (.docx)");
            yield return new SubDocumentFormatViewModel(SubDocumentFormat.Html, "Html");
        }
    }

    public record SubDocumentFormatViewModel(SubDocumentFormat Format, string Name);
    
}
