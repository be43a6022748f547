/*
 * Displays a code in a text box alongside a popup and a copy-to-clipboard command, tracking an
 * IsEditing flag that key presses can end.
 */
namespace Cyledex.Word.AddIn.Controls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Markup;

    using Telerik.Windows.Controls;

    public partial class EntityCodeControl : UserControl, IComponentConnector
    {
        /// <summary>
        /// Registered without metadata, so IsEditing starts as false.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register("IsEditing", typeof(bool), typeof (EntityCodeControl));

        public EntityCodeControl()
        {
            this.InitializeComponent();
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { this.SetValue(IsEditingProperty, value); }
        }

        private void popup_Opened(object sender, EventArgs e)
        {
            // Focusing on open lets typing go straight into the code box.
            this.txt_Code.Focus();
        }

        private void cmd_CopyToClipboard_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(this.txt_Code.Text);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (this.IsEditing)
            {
                // Escape and Return both only end editing; the event still reaches the base
                // handler unhandled.
                if (e.Key == Key.Escape || e.Key == Key.Return)
                {
                    this.IsEditing = false;
                }
            }
            base.OnKeyDown(e);
        }
    }
}
