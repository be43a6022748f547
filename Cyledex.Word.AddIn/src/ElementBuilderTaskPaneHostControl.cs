/*
 * Windows Forms user control that hosts the WPF element-builder pane in an ElementHost and
 * forwards document set and unset calls to it.
 */
using System.Windows.Forms;

namespace Cyledex.Word.AddIn
{
    public partial class ElementBuilderTaskPaneHostControl : UserControl
    {
        public ElementBuilderTaskPaneHostControl()
        {
            InitializeComponent();
        }

        internal void SetAddInDocument(AddInDocument addInDocument)
        {
            this.elementBuilderTaskPaneControl1.SetAddInDocument(addInDocument);
        }

        public void UnsetAddInDocument()
        {
            this.elementBuilderTaskPaneControl1.UnsetAddInDocument();
        }
    }
}
