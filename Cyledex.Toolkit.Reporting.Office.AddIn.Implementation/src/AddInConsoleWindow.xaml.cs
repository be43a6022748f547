using System.Windows;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Shows the add-in console's lines.
    /// </summary>
    public partial class AddInConsoleWindow : Window
    {
        public static readonly DependencyProperty ConsoleTextProperty =
            DependencyProperty.Register(nameof(ConsoleText), typeof(string), typeof(AddInConsoleWindow));

        public AddInConsoleWindow()
        {
            InitializeComponent();
        }

        public string ConsoleText
        {
            get => (string)GetValue(ConsoleTextProperty);
            set => SetValue(ConsoleTextProperty, value);
        }
    }
}
