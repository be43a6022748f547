using System;
using System.Windows;
using System.Windows.Interop;
using Cyledex.Utilities;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Shows a form view model in a window owned by the host's active window. The window shows the view model through
    /// the add-in's data templates, closes when the view model asks (WindowAction.Close) and tells it when it closed.
    /// </summary>
    public static class WindowHelpers
    {
        private static readonly Uri ViewsResource = new Uri(
            "pack://application:,,,/Cyledex.Toolkit.Reporting.Office.AddIn.Implementation;component/Themes/Generic.xaml", UriKind.Absolute);

        public static DialogResult ShowDialog(WindowFormViewModel viewModel, string title, double width = 600, double height = 400,
            bool canResize = true, WindowStyle resizeMode = WindowStyle.ToolWindow)
        {
            var window = CreateWindow(viewModel, title, width, height, canResize, resizeMode);
            ApplicationUIServices.This.ModalWindowFormViewModels.Push(viewModel);
            try
            {
                window.ShowDialog();
            }
            finally
            {
                ApplicationUIServices.This.ModalWindowFormViewModels.Pop();
            }

            return viewModel.DialogResult;
        }

        public static void Show(WindowFormViewModel viewModel, string title, double width, double height, bool canResize,
            WindowStyle resizeMode, bool topmost)
        {
            var window = CreateWindow(viewModel, title, width, height, canResize, resizeMode);
            window.Topmost = topmost;
            window.Show();
        }

        public static void SetOwnerForWindow(Window childWindow)
        {
            var parentHwnd = Win32Helpers.GetActiveWindow();
            if (parentHwnd != IntPtr.Zero)
                new WindowInteropHelper(childWindow).Owner = parentHwnd;
        }

        private static Window CreateWindow(WindowFormViewModel viewModel, string title, double width, double height, bool canResize,
            WindowStyle resizeMode)
        {
            var window = new Window
            {
                Title = title,
                Width = width,
                Height = height,
                Content = viewModel,
                WindowStyle = resizeMode,
                ResizeMode = canResize ? ResizeMode.CanResize : ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
            };
            window.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = ViewsResource });
            if (!viewModel.IsApplicationLevelForm)
                AddInSettings.SetUIServices(window, viewModel.UIServices);

            viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(WindowFormViewModel.WindowAction) && viewModel.WindowAction == WindowAction.Close)
                    window.Close();
            };
            window.Closed += (sender, e) => viewModel.NotifyWindowClosed();
            SetOwnerForWindow(window);
            return window;
        }
    }
}
