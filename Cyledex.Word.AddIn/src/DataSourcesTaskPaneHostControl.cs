/*
 * Hosts a WPF task pane inside an ElementHost that fills this Windows Forms control, and picks the
 * pane type from the document's product. SetAddInDocument must run before UnsetAddInDocument,
 * because the latter calls into the pane the former creates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cyledex.Word.AddIn.ProductModel;

namespace Cyledex.Word.AddIn
{
    public class DataSourcesTaskPaneHostControl : UserControl
    {
        private TaskPaneControlBase _taskPaneControl;
        private IContainer components;
        private System.Windows.Forms.Integration.ElementHost _wpfHostControl;

        public DataSourcesTaskPaneHostControl()
        {
            InitializeComponent();
        }

        internal void SetAddInDocument(AddInDocument addInDocument)
        {
            // Toolkit and CyledexAx each get their own pane class. Any other product throws before
            // the host's child is changed.
            if (addInDocument.ProductId == ProductId.Toolkit)
            {
                _taskPaneControl = new DataSourcesTaskPaneControl();
            }
            else if (addInDocument.ProductId == ProductId.CyledexAx)
            {
                _taskPaneControl = new AxDataSourcesTaskPaneControl();
            }
            else
            {
                throw new Exception(String.Format("Invalid product: {0}", addInDocument.ProductId));
            }

            this._wpfHostControl.Child = _taskPaneControl;
            _taskPaneControl.SetAddInDocument(addInDocument);
        }

        public void UnsetAddInDocument()
        {
            _taskPaneControl.UnsetAddInDocument();
        }

        protected override void Dispose(bool disposing)
        {
            // Child controls such as the ElementHost are disposed by the base Control disposal.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._wpfHostControl = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // _wpfHostControl
            // 
            this._wpfHostControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._wpfHostControl.Location = new System.Drawing.Point(0, 0);
            this._wpfHostControl.Name = "_wpfHostControl";
            this._wpfHostControl.Size = new System.Drawing.Size(150, 150);
            this._wpfHostControl.TabIndex = 0;
            this._wpfHostControl.Text = "elementHost1";
            this._wpfHostControl.Child = null;
            // 
            // DataSourcesTaskPaneHostControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._wpfHostControl);
            this.Name = "DataSourcesTaskPaneHostControl";
            this.ResumeLayout(false);
        }
    }
}
