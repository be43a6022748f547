namespace Cyledex.Word.AddIn
{
    partial class ElementBuilderTaskPaneHostControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._wpfHostControl = new System.Windows.Forms.Integration.ElementHost();
            this.elementBuilderTaskPaneControl1 = new Cyledex.Word.AddIn.ElementBuilderTaskPaneControl();
            this.SuspendLayout();
            // 
            // _wpfHostControl
            // 
            this._wpfHostControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._wpfHostControl.Location = new System.Drawing.Point(0, 0);
            this._wpfHostControl.Name = "_wpfHostControl";
            this._wpfHostControl.Size = new System.Drawing.Size(150, 150);
            this._wpfHostControl.TabIndex = 1;
            this._wpfHostControl.Text = "elementHost1";
            this._wpfHostControl.Child = this.elementBuilderTaskPaneControl1;
            // 
            // ElementBuilderTaskPaneHostControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._wpfHostControl);
            this.Name = "ElementBuilderTaskPaneHostControl";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Integration.ElementHost _wpfHostControl;
        private ElementBuilderTaskPaneControl elementBuilderTaskPaneControl1;
    }
}
