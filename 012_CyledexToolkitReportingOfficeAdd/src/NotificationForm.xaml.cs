using System;
using System.Windows;
using System.Windows.Interop;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// The content of a notification: a message with OK, or Yes and No for a question. A button closes the window or
    /// Windows Forms form hosting it and leaves its answer in Result.
    /// </summary>
    internal partial class NotificationForm
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(NotificationForm));
        public static readonly DependencyProperty MessageTextProperty = DependencyProperty.Register(nameof(MessageText), typeof(string), typeof(NotificationForm));
        public static readonly DependencyProperty NotificationTypeProperty = DependencyProperty.Register(
            nameof(NotificationType), typeof(NotificationType), typeof(NotificationForm), new PropertyMetadata((d, e) => ((NotificationForm)d).RefreshButtons()));
        public static readonly DependencyProperty IsDontShowThisMessageAgainCheckBoxVisibleProperty =
            DependencyProperty.Register(nameof(IsDontShowThisMessageAgainCheckBoxVisible), typeof(bool), typeof(NotificationForm));
        public static readonly DependencyProperty DontShowThisMessageAgainProperty =
            DependencyProperty.Register(nameof(DontShowThisMessageAgain), typeof(bool), typeof(NotificationForm));
        public static readonly DependencyProperty IsHelpButtonVisibleProperty =
            DependencyProperty.Register(nameof(IsHelpButtonVisible), typeof(bool), typeof(NotificationForm));

        public NotificationForm()
        {
            InitializeComponent();
            RefreshButtons();
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public string MessageText { get => (string)GetValue(MessageTextProperty); set => SetValue(MessageTextProperty, value); }

        public NotificationType NotificationType { get => (NotificationType)GetValue(NotificationTypeProperty); set => SetValue(NotificationTypeProperty, value); }

        public bool IsDontShowThisMessageAgainCheckBoxVisible
        {
            get => (bool)GetValue(IsDontShowThisMessageAgainCheckBoxVisibleProperty);
            set => SetValue(IsDontShowThisMessageAgainCheckBoxVisibleProperty, value);
        }

        public bool DontShowThisMessageAgain
        {
            get => (bool)GetValue(DontShowThisMessageAgainProperty);
            set => SetValue(DontShowThisMessageAgainProperty, value);
        }

        public bool IsHelpButtonVisible { get => (bool)GetValue(IsHelpButtonVisibleProperty); set => SetValue(IsHelpButtonVisibleProperty, value); }

        public Action OnHelpButtonClickedCallback { get; set; }

        public NotificationResult Result { get; private set; }

        private void RefreshButtons()
        {
            var isQuestion = NotificationType == NotificationType.Question;
            cmd_Ok.Visibility = isQuestion ? Visibility.Collapsed : Visibility.Visible;
            cmd_Yes.Visibility = cmd_No.Visibility = isQuestion ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Ok_Click(object sender, RoutedEventArgs e) => Close(NotificationResult.Ok);

        private void Yes_Click(object sender, RoutedEventArgs e) => Close(NotificationResult.Yes);

        private void No_Click(object sender, RoutedEventArgs e) => Close(NotificationResult.No);

        private void Help_Click(object sender, RoutedEventArgs e) => OnHelpButtonClickedCallback?.Invoke();

        private void Close(NotificationResult result)
        {
            Result = result;
            if (Window.GetWindow(this) is Window window)
                window.Close();
            else if (PresentationSource.FromVisual(this) is HwndSource source)
                System.Windows.Forms.Control.FromChildHandle(source.Handle)?.FindForm()?.Close();
        }
    }
}
