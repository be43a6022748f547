using System.Text.RegularExpressions;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.DataSources
{
    /// <summary>
    /// The text a tagging element shows in the document: its binding script made short, or its label.
    /// </summary>
    internal abstract class TaggingElementDisplayTextProvider
    {
        /// <summary>
        /// Shown for a script too long to show.
        /// </summary>
        protected const string COMPLEX_SCRIPT = "(Script)";

        protected TaggingElementDisplayTextProvider(OfficeTemplateController templateController)
        {
            TemplateController = templateController;
        }

        protected OfficeTemplateController TemplateController { get; }

        public string GetDisplayText(Element element) => element switch
        {
            LabelElement labelElement => labelElement.Value?.Name ?? labelElement.Value?.Code ?? string.Empty,
            BindableElement { ValueBinding: { } binding } when !string.IsNullOrEmpty(binding.Script) => GetBindingScriptDisplayText(binding),
            _ => string.Empty,
        };

        protected abstract string GetBindingScriptDisplayText(Binding binding);

        /// <summary>
        /// Runs of white space (line breaks, tabs) become one space; the ends are trimmed.
        /// </summary>
        protected static string CleanStringForRangeText(string text) => Regex.Replace(text, @"\s+", " ").Trim();
    }
}
