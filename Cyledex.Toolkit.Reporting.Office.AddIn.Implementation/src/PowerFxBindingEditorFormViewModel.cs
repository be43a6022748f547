/*
 * Backs the dialog for editing a PowerFx binding on a working copy: the constructor builds a new
 * VirtualBinding for the same site and copies the script, plus the source unless the site fixes
 * it, so OriginalEditedBinding is not changed here. OnOk and OnCancel only set the dialog result
 * and close the window.
 */
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    internal class PowerFxBindingEditorFormViewModel : WindowFormViewModel
    {
        #region Init
        public PowerFxBindingEditorFormViewModel(VirtualBinding editedBinding, UIServices uiServices)
            : base(uiServices)
        {
            OriginalEditedBinding = editedBinding;
            EditedBinding = new VirtualBinding(OriginalEditedBinding.Site);

            if (!OriginalEditedBinding.Site.IsBindingSourceFixed)
                EditedBinding.Source = OriginalEditedBinding.Source;
            EditedBinding.Script = OriginalEditedBinding.Script;
        }
        #endregion // Init

        #region Properties
        public VirtualBinding OriginalEditedBinding { get; }
        public VirtualBinding EditedBinding { get; }
        #endregion // Properties

        #region Commands

        public void OnOk()
        {
            this.DialogResult = DialogResult.OK;
            this.WindowAction = WindowAction.Close;
        }

        public void OnCancel()
        {
            this.DialogResult = DialogResult.Cancel;
            this.WindowAction = WindowAction.Close;
        }

        #endregion // Commands
    }
}
