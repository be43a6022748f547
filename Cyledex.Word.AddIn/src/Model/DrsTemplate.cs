/*
 * Holds a template's code, name, description and folder as an editable business object. Each
 * property raises a change notification only when its value actually changes. Validation rules are
 * registered with the base class: Code and Name must be non-empty and a folder id must be present.
 * A failing rule writes its message and Error severity into the supplied context and returns
 * false. Id has neither a notification nor a rule.
 */
using Cyledex.ReportingServices.Client.DrsServiceReference;
using Cyledex.ReportingServices.Client.Model;

namespace Cyledex.Word.AddIn.Model
{
    public class DrsTemplate : BusinessObject<DrsTemplate>
    {
        public int? Id { get; set; }
        
        private string _code;
        public string Code
        {
            get { return _code; }
            set
            {
                // Equal values return early, so setting the same value raises no PropertyChanged.
                // Strings compare by value, and null and empty count as different.
                if (_code == value) return;
                _code = value;
                OnPropertyChanged("Code");
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value) return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value) return;
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        private int? _templateFolderId;
        public int? TemplateFolderId
        {
            get { return _templateFolderId; }
            set
            {
                // Nullable comparison: null equals null and differs from any number, so clearing
                // an id that was set notifies once.
                if (_templateFolderId == value) return;
                _templateFolderId = value;
                OnPropertyChanged("TemplateFolderId");
            }
        }

        private string _templateFolderPath;
        public string TemplateFolderPath
        {
            get { return _templateFolderPath; }
            set
            {
                if (_templateFolderPath == value) return;
                _templateFolderPath = value;
                OnPropertyChanged("TemplateFolderPath");
            }
        }

        /// <summary>
        /// The base rules are kept, and these are added after them, keyed by the same property name
        /// strings the setters pass to OnPropertyChanged.
        /// </summary>
        protected override void SetValidationRules()
        {
            base.SetValidationRules();

            AddValidationRule("Name", ValidationRule_Name);
            AddValidationRule("Code", ValidationRule_Code);
            AddValidationRule("TemplateFolderId", ValidationRule_TemplateFolderId);
        }

        #region Validation Rules

        private static bool ValidationRule_Code(DrsTemplate target, ValidationContext context)
        {
            // IsNullOrEmpty rejects null and the empty string, but a code made only of spaces
            // passes.
            if (string.IsNullOrEmpty(target.Code))
            {
                context.Message = "Code is required.";
                context.Severity = Severity.Error;
                return false;
            }

            return true;
        }

        private static bool ValidationRule_Name(DrsTemplate target, ValidationContext context)
        {
            if (string.IsNullOrEmpty(target.Name))
            {
                context.Message = "Name is required.";
                context.Severity = Severity.Error;
                return false;
            }

            return true;
        }

        private static bool ValidationRule_TemplateFolderId(DrsTemplate target, ValidationContext context)
        {
            // Any value passes, including 0 or a negative id; only a missing value fails.
            if (!target.TemplateFolderId.HasValue)
            {
                context.Message = "Folder is required.";
                context.Severity = Severity.Error;
                return false;
            }

            return true;
        }

        #endregion
    }
}
