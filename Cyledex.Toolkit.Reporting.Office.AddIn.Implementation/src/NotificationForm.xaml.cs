using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// The form used to display warning and information messages as well as to request an answer to a question.
    /// </summary>
    internal partial class NotificationForm
    {
        /// <summary>
        /// Initializes a new instance of <see cref="NotificationForm"/>.
        /// </summary>
        public NotificationForm()
        {
            // InitializeComponent creates the buttons and img_Icon that RefreshUI touches, so it
            // must come first. The RefreshUI call after it is needed because NotificationType
            // starts at its default, Information. Assigning Information again is not a change, so
            // the change callback never fires and would not show the OK button or icon.
            InitializeComponent();

            //Refresh buttons
            RefreshUI();
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for Title.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(NotificationForm));
        /// <summary>
        /// Gets or sets a title shown in bold above the message; an empty title is not shown.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for MessageText.
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty MessageTextProperty =
            DependencyProperty.Register("MessageText", typeof(string), typeof(NotificationForm));
        /// <summary>
        /// Gets or sets a message to be displayed in the notification form.
        /// </summary>
        public string MessageText
        {
            // Shown through a binding on the TextBlock. A null value shows an empty message.
            get { return (string)GetValue(MessageTextProperty); }
            set { SetValue(MessageTextProperty, value); }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for NotificationType.
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty NotificationTypeProperty =
            DependencyProperty.Register("NotificationType", typeof(NotificationType), typeof(NotificationForm), new PropertyMetadata(OnNotificationTypeChanged));
        /// <summary>
        /// Gets or sets the notification type for the <see cref="NotificationForm"/>.
        /// </summary>
        public NotificationType NotificationType
        {
            // Every change goes through OnNotificationTypeChanged, so set this before the window
            // is shown.
            get { return (NotificationType)GetValue(NotificationTypeProperty); }
            set { SetValue(NotificationTypeProperty, value); }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for IsDontShowThisMessageAgainCheckBoxVisible.
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty IsDontShowThisMessageAgainCheckBoxVisibleProperty =
            DependencyProperty.Register("IsDontShowThisMessageAgainCheckBoxVisible", typeof(bool), typeof(NotificationForm), new UIPropertyMetadata(false));
        /// <summary>
        /// Gets or sets whether the "Don't display this message again" checkbox is visible
        /// </summary>
        public bool IsDontShowThisMessageAgainCheckBoxVisible
        {
            get { return (bool)GetValue(IsDontShowThisMessageAgainCheckBoxVisibleProperty); }
            set { SetValue(IsDontShowThisMessageAgainCheckBoxVisibleProperty, value); }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for DontShowThisMessageAgain.
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty DontShowThisMessageAgainProperty =
            DependencyProperty.Register("DontShowThisMessageAgain", typeof(bool), typeof(NotificationForm), new UIPropertyMetadata(false));
        /// <summary>
        /// Gets or sets whether the "Don't display this message again" checkbox is cheked.
        /// </summary>
        public bool DontShowThisMessageAgain
        {
            // Bound two-way to the check box. Callers read it after the window closes, whatever
            // button was pressed.
            get { return (bool)GetValue(DontShowThisMessageAgainProperty); }
            set { SetValue(DontShowThisMessageAgainProperty, value); }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for IsHelpButtonVisible.
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty IsHelpButtonVisibleProperty =
            DependencyProperty.Register("IsHelpButtonVisible", typeof(bool), typeof(NotificationForm), new UIPropertyMetadata(false));
        /// <summary>
        /// Gets or sets whether the Help button is visible.
        /// </summary>
        public bool IsHelpButtonVisible
        {
            get { return (bool)GetValue(IsHelpButtonVisibleProperty); }
            set { SetValue(IsHelpButtonVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the callback method to use when the Help button is visible and clicked.
        /// </summary>
        public Action OnHelpButtonClickedCallback { get; set; }

        /// <summary>
        /// Gets the dialog result from the form.
        /// </summary>
        public NotificationResult Result { get; private set; }

        #region Private mehtods

        /// <summary>
        /// Every button is collapsed first, so switching from Question to Warning does not leave
        /// Yes and No visible. Each case then shows only its own set.
        /// </summary>
        private void RefreshUI()
        {
            //Hide all buttons
            cmd_Ok.Visibility = Visibility.Collapsed;
            cmd_Cancel.Visibility = Visibility.Collapsed;
            cmd_Yes.Visibility = Visibility.Collapsed;
            cmd_No.Visibility = Visibility.Collapsed;

            switch (NotificationType)
            {
                case NotificationType.Information:
                    // Relative pack URIs point into this assembly. Each image must be compiled in
                    // as a resource, or the icon stays blank.
                    img_Icon.Source = new BitmapImage(new Uri("/Cyledex.Toolkit.Reporting.Office.AddIn.Implementation;component/Resources/Images/Information_48.png", UriKind.Relative));
                    cmd_Ok.Visibility = Visibility.Visible;
                    break;
                case NotificationType.Question:
                    img_Icon.Source = new BitmapImage(new Uri("/Cyledex.Toolkit.Reporting.Office.AddIn.Implementation;component/Resources/Images/Question_48.png", UriKind.Relative));
                    cmd_Yes.Visibility = Visibility.Visible;
                    cmd_No.Visibility = Visibility.Visible;
                    break;
                case NotificationType.Warning:
                    img_Icon.Source = new BitmapImage(new Uri("/Cyledex.Toolkit.Reporting.Office.AddIn.Implementation;component/Resources/Images/Warning_48.png", UriKind.Relative));
                    cmd_Ok.Visibility = Visibility.Visible;
                    break;
                case NotificationType.Error:
                    img_Icon.Source = new BitmapImage(new Uri("/Cyledex.Toolkit.Reporting.Office.AddIn.Implementation;component/Resources/Images/Error_48.png", UriKind.Relative));
                    cmd_Ok.Visibility = Visibility.Visible;
                    break;
                // A value outside the enum removes the icon. Since every button was collapsed
                // above, none of them is shown.
                default:
                    img_Icon.Source = null;
                    break;
            }
        }

        /// <summary>
        /// Closes the WPF window the form is the content of, or the Windows Forms form whose ElementHost holds it
        /// (NotificationBox shows it that way).
        /// </summary>
        private void CloseHost()
        {
            if (Window.GetWindow(this) is Window window)
                window.Close();
            else if (PresentationSource.FromVisual(this) is HwndSource source)
                System.Windows.Forms.Control.FromChildHandle(source.Handle)?.FindForm()?.Close();
        }

        #endregion

        #region Dependency properties notifications

        /// <summary>
        /// WPF calls this only when the value really changes, and may call it from the default
        /// property system. The cast holds because the property is registered only on
        /// NotificationForm.
        /// </summary>
        static void OnNotificationTypeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((NotificationForm)sender).RefreshUI();
        }

        #endregion

        #region Commands handlers

        /// <summary>
        /// The commands are always enabled. Which answers are offered is controlled only by button
        /// visibility in RefreshUI.
        /// </summary>
        private void cb_Ok_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Like every handler here, it sets Result before closing the window or form that hosts
        /// the form. If that is closed any other way, Result keeps its default value.
        /// </summary>
        private void cb_Ok_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Remember the result
            Result = NotificationResult.Ok;
            CloseHost();
        }

        private void cb_Cancel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_Cancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Remember the result
            Result = NotificationResult.Cancel;
            CloseHost();
        }

        private void cb_Yes_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_Yes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Remember the result
            Result = NotificationResult.Yes;
            CloseHost();
        }

        private void cb_No_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_No_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Remember the result
            Result = NotificationResult.No;
            CloseHost();
        }

        private void cb_Help_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Help does not close the form or change Result. With no callback set, the click does
        /// nothing.
        /// </summary>
        private void cb_Help_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Invoke callback if it is specified
            if (OnHelpButtonClickedCallback != null)
                OnHelpButtonClickedCallback.Invoke();
        }

        #endregion
    }
}
