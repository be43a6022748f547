/*
 * WPF user control that exposes a Brush-typed Color dependency property, which markup can set,
 * style or bind.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Interaction logic for DataSourceIcon.xaml
    /// </summary>
    internal partial class DataSourceIcon : UserControl
    {
        public DataSourceIcon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so Color stays null until something assigns it.
        /// </summary>
        public static readonly DependencyProperty ColorProperty =
          DependencyProperty.Register("Color", typeof(Brush),
          typeof(DataSourceIcon));

        /// <summary>
        /// WPF bindings bypass this wrapper and use GetValue/SetValue directly, so any logic added
        /// here will not run for them.
        /// </summary>
        public Brush Color
        {
            get { return (Brush)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
    }
}
