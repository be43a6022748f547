using System;
using System.Windows;
using System.Windows.Controls;
using Cyledex.Toolkit.Reporting.Office.AddIn;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn
{
    /// <summary>
    /// The ribbon's settings and about windows.
    /// </summary>
    public partial class AddInRibbon
    {
        /// <summary>
        /// The settings are the active template's: its user experience mode (developer or end user).
        /// </summary>
        private void cmd_ShowSettings_Click()
        {
            try
            {
                var ctrl = Globals.ThisAddIn.ApplicationController.ActiveTemplateController;
                if (ctrl == null)
                {
                    NotificationBox.ShowInformation("The settings are those of a template: open or make a template first.");
                    return;
                }

                var mode = new ComboBox { ItemsSource = Enum.GetValues(typeof(UserExperienceMode)), SelectedItem = ctrl.UserExperienceMode };
                mode.SelectionChanged += (s, e) => ctrl.UserExperienceMode = (UserExperienceMode)mode.SelectedItem;
                var window = new Window { Title = "Settings", Width = 320, Height = 120, ResizeMode = ResizeMode.NoResize, Content = new StackPanel { Margin = new Thickness(8), Children = { new TextBlock { Text = "User experience mode" }, mode } } };
                WindowHelpers.SetOwnerForWindow(window);
                window.ShowDialog();
                RefreshUI();
            }
            catch (Exception excc)
            {
                NotificationBox.ShowError(excc.ToString());
            }
        }

        private void cmd_ShowAboutForm_Click()
        {
            try
            {
                WindowHelpers.ShowDialog(new AboutFormViewModel(), "About", 420, 300, false, WindowStyle.SingleBorderWindow);
            }
            catch (Exception excc)
            {
                NotificationBox.ShowError(excc.ToString());
            }
        }
    }
}
