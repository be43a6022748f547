// Plain stand-in for the Telerik WPF controls (not served): RadWindow is a WPF Window whose header is its title, with a cancellable
// PreviewClosed event, RadComboBox, RadButton and RadDateTimePicker are the WPF combo box, button and a date picker holding a
// SelectedValue, and the theme types only carry the application theme.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using Telerik.Windows.Controls.Navigation;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    public class RadWindow : Window
    {
        public event EventHandler<WindowPreviewClosedEventArgs> PreviewClosed;

        public object Header
        {
            get { return Title; }
            set { Title = Convert.ToString(value); }
        }

        public new object Icon { get; set; }

        protected override void OnClosing(CancelEventArgs e)
        {
            var args = new WindowPreviewClosedEventArgs();
            if (PreviewClosed != null)
                PreviewClosed(this, args);
            e.Cancel = args.Cancel;
            base.OnClosing(e);
        }
    }

    public class RadComboBox : System.Windows.Controls.ComboBox
    {
    }

    public class RadButton : System.Windows.Controls.Button
    {
    }

    public class RadDateTimePicker : System.Windows.Controls.Control
    {
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(DateTime?), typeof(RadDateTimePicker));
    }

    public class Theme
    {
    }

    public class Office_BlueTheme : Theme
    {
    }

    public static class StyleManager
    {
        public static Theme ApplicationTheme { get; set; }
    }
}

namespace Telerik.Windows.Controls.Navigation
{
    public class WindowPreviewClosedEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }
}
