using System.Text.RegularExpressions;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Binding = Cyledex.Toolkit.Reporting.Model.Binding;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// A binding as the binding control shows it: its source and its script on one line.
    /// </summary>
    internal class BindingViewModel : ViewModelBase
    {
        public BindingViewModel(Binding binding, OfficeTemplate template)
        {
            Binding = binding;
            Template = template;
        }

        public Binding Binding { get; }

        public OfficeTemplate Template { get; }

        public string ScriptInShortForm => GetScriptInShortForm(Binding);

        /// <summary>
        /// The script on one line: runs of white space become one space.
        /// </summary>
        public static string GetScriptInShortForm(Binding binding) =>
            binding?.Script == null ? string.Empty : Regex.Replace(binding.Script, @"\s+", " ").Trim();
    }
}
