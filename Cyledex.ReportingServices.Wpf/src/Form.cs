/*
 * Form is a templated ContentControl meant to be shown modally as the content of a Telerik
 * RadWindow. ShowDialog builds that window, moves any explicit Width and Height from the Form to
 * the window, calls Start (which runs OnStarted), sets header and icon, focuses the named starting
 * element, then blocks and returns Result. The template must provide named button and panel parts.
 * Class-level command bindings send Save, Undo, Ok, Cancel, Exit and Select to virtual CanExecuteX
 * and X pairs that subclasses override. Buttons in BusinessButtons are mirrored into the
 * template's panel, and the window's PreviewClosed is turned into a cancellable Closing event.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using System.Windows.Controls;
using Telerik.Windows.Controls.Navigation;

namespace Cyledex.ReportingServices.Wpf
{
    /// <summary>
    /// OnApplyTemplate throws if any of these eight parts is missing or has the wrong type, so a
    /// replacement template must supply every one of them.
    /// </summary>
    [TemplatePart(Name = "PART_OkButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_BusinessButtonsPanel", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_CancelButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_SaveButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_SelectButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_ExitButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_UndoButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_BusinessButtonsContainer", Type = typeof(FrameworkElement))]
    public class Form : ContentControl
    {

        /// <summary>
        /// Title is an object, not just a string. The change callback moves it between logical
        /// parents so that element content used as a title takes part in the Form's logical tree.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title",
                                                                       typeof(object),
                                                                       typeof(Form),
                                                                       new FrameworkPropertyMetadata(null,
                                                                       new PropertyChangedCallback(OnTitleChanged)));

        /// <summary>
        /// Registered in the static constructor. When it is set, ShowDialog wraps it in a 16 by 16
        /// Image and uses that as the window icon.
        /// </summary>
        public static readonly DependencyProperty IconImageSourceProperty;

        /// <summary>
        /// Read-only property whose metadata is null, so its value stays at the bool default of
        /// false until a subclass calls SetCanUndo.
        /// </summary>
        private static readonly DependencyPropertyKey CanUndoPropertyKey;
        public static readonly DependencyProperty CanUndoProperty;

        /// <summary>
        /// Read-only property with Visible as its default. Outside code changes it only through
        /// SuppressFooter.
        /// </summary>
        private static readonly DependencyPropertyKey FooterVisibilityPropertyKey;
        public static readonly DependencyProperty FooterVisibilityProperty;

        /// <summary>
        /// Each button-visibility property is read-only with a default of true. Its setter is
        /// protected, so only subclasses can hide a button.
        /// </summary>
        private static readonly DependencyPropertyKey IsSelectButtonVisiblePropertyKey =
            DependencyProperty.RegisterReadOnly("IsSelectButtonVisible", typeof(bool), typeof(Form),
            new PropertyMetadata(true));

        public static readonly DependencyProperty IsSelectButtonVisibleProperty =
            IsSelectButtonVisiblePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsOKButtonVisiblePropertyKey =
            DependencyProperty.RegisterReadOnly("IsOKButtonVisible", typeof(bool), typeof(Form),
            new PropertyMetadata(true));

        public static readonly DependencyProperty IsOKButtonVisibleProperty =
            IsOKButtonVisiblePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsCancelButtonVisiblePropertyKey =
            DependencyProperty.RegisterReadOnly("IsCancelButtonVisible", typeof(bool), typeof(Form),
            new PropertyMetadata(true));

        public static readonly DependencyProperty IsCancelButtonVisibleProperty =
            IsCancelButtonVisiblePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsSaveButtonVisiblePropertyKey =
            DependencyProperty.RegisterReadOnly("IsSaveButtonVisible", typeof(bool), typeof(Form),
            new PropertyMetadata(true));

        public static readonly DependencyProperty IsSaveButtonVisibleProperty =
            IsSaveButtonVisiblePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsExitButtonVisiblePropertyKey =
            DependencyProperty.RegisterReadOnly("IsExitButtonVisible", typeof(bool), typeof(Form),
            new PropertyMetadata(true));

        public static readonly DependencyProperty IsExitButtonVisibleProperty =
            IsExitButtonVisiblePropertyKey.DependencyProperty;

        /// <summary>
        /// The window that hosts the Form. ShowDialog replaces it with a new RadWindow on every
        /// call, and Close acts on whichever window is stored here.
        /// </summary>
        private RadWindow _window;
        /// <summary>
        /// Starts as Unknown and is returned by ShowDialog once the modal window closes. Subclasses
        /// set Result before closing to report an outcome, and ShowDialog does not reset it between
        /// calls.
        /// </summary>
        private FormResult _result;
        private Button _SelectButton;
        private Button _OkButton;
        private Button _CancelButton;
        private Button _SaveButton;
        private Button _ExitButton;
        private Button _UndoButton;

        private FrameworkElement _BusinessButtonsContainer;
        private Panel _BusinessButtonsPanel;
        /// <summary>
        /// Buttons added here are copied into PART_BusinessButtonsPanel. Changes made before the
        /// template exists are picked up when OnApplyTemplate runs.
        /// </summary>
        private ObservableCollection<Button> _BusinessButtons;

        /// <summary>
        /// This event is raised when the user attempts to close the form.
        /// </summary>
        public event CancelEventHandler Closing;



        /// <summary>
        /// Static initializer
        /// </summary>
        static Form()
        {
            // Points WPF at Form's own default style rather than ContentControl's, so the template
            // that supplies the PART_ elements gets applied.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Form), new FrameworkPropertyMetadata(typeof(Form)));

            IconImageSourceProperty = DependencyProperty.Register("IconImageSource", typeof(ImageSource), typeof(Form));

            #region CanUndo

            CanUndoPropertyKey = DependencyProperty.RegisterReadOnly("CanUndo", typeof(bool), typeof(Form), null);
            CanUndoProperty = CanUndoPropertyKey.DependencyProperty;

            #endregion

            #region FooterVisibility

            FooterVisibilityPropertyKey = DependencyProperty.RegisterReadOnly("FooterVisibility",
                typeof (Visibility),
                typeof (Form),
                new PropertyMetadata(Visibility.Visible));

            FooterVisibilityProperty = FooterVisibilityPropertyKey.DependencyProperty;

            #endregion

            #region Commands

            // Each binding is registered for the Form class, so a command routed to any Form,
            // including subclasses, reaches the static handlers below. Those handlers forward to
            // the virtual instance methods.
            CommandBinding binding = new CommandBinding(FormCommands.Select, ExecuteSelect, CanExecuteSelect);
            CommandManager.RegisterClassCommandBinding(typeof(Form), binding);

            binding = new CommandBinding(ApplicationCommands.Save, ExecuteSave, CanExecuteSave);
            CommandManager.RegisterClassCommandBinding(typeof(Form), binding);

            binding = new CommandBinding(FormCommands.Ok, ExecuteOk, CanExecuteOk);
            CommandManager.RegisterClassCommandBinding(typeof(Form), binding);

            binding = new CommandBinding(FormCommands.Cancel, ExecuteCancel, CanExecuteCancel);
            CommandManager.RegisterClassCommandBinding(typeof(Form), binding);

            binding = new CommandBinding(FormCommands.Exit, ExecuteExit, CanExecuteExit);
            CommandManager.RegisterClassCommandBinding(typeof(Form), binding);

            binding = new CommandBinding(ApplicationCommands.Undo, ExecuteUndo, CanExecuteUndo);
            CommandManager.RegisterClassCommandBinding(typeof(Form), binding);

            #endregion

            #region Keyboard Support

            // Class handlers apply to every TextBox and PasswordBox in the application, not only
            // to those inside a Form. All their text is selected whenever they receive keyboard
            // focus.
            EventManager.RegisterClassHandler(typeof(TextBox), TextBox.GotKeyboardFocusEvent, new RoutedEventHandler(TextBox_GotKeyboardFocus));
            EventManager.RegisterClassHandler(typeof(PasswordBox), PasswordBox.GotKeyboardFocusEvent, new RoutedEventHandler(PasswordBox_GotKeyboardFocus));
            #endregion
        }

        /// <summary>
        /// Instance initializer
        /// </summary>
        public Form()
        {
            // NaN stands for "not set". ShowDialog copies these sizes to the window only when at
            // least one of them holds a number.
            WindowWidth = double.NaN;
            WindowHeight = double.NaN;
            CanWindowResize = false;

            _result = FormResult.Unknown;
            _BusinessButtons = new ObservableCollection<Button>();
            // The handler ignores changes until the template is applied, because the container
            // part is still null before then.
            _BusinessButtons.CollectionChanged += new NotifyCollectionChangedEventHandler(BusinessButtons_CollectionChanged);
        }

        /// <summary>
        /// The setter moves the PreviewClosed subscription from the previous window to the new one,
        /// so Closing is raised for the window assigned here last.
        /// </summary>
        public RadWindow Window
        {
            get { return _window; }
            set 
            { 
                if (_window != null)
                    _window.PreviewClosed -= new EventHandler<WindowPreviewClosedEventArgs>(window_PreviewClosed);
                _window = value;
                _window.PreviewClosed += new EventHandler<WindowPreviewClosedEventArgs>(window_PreviewClosed);
            }
        }

        public double WindowWidth { get; set; }
        public double WindowHeight { get; set; }
        public bool CanWindowResize { get; set; }
        public SizeToContent SizeToContent { get; set; }

        public FormResult Result
        {
            get { return _result; }
            set { _result = value; }
        }

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string StartingFocusedElement { get; set; }     

        /// <summary>
        /// True maps to Collapsed and false to Visible. The getter reports true for any value other
        /// than Visible.
        /// </summary>
        public bool SuppressFooter
        {
            get { return FooterVisibility == Visibility.Visible ? false : true; }
            set { FooterVisibility = value ? Visibility.Collapsed : Visibility.Visible; }
        }

        public ImageSource IconImageSource
        {
            get { return (ImageSource)GetValue(IconImageSourceProperty); }
            set { SetValue(IconImageSourceProperty, value); }
        }

        public bool IsSelectButtonVisible
        {
            get { return (bool)GetValue(IsSelectButtonVisibleProperty); }
            protected set { SetValue(IsSelectButtonVisiblePropertyKey, value); }
        }

        public bool IsOkButtonVisible
        {
            get { return (bool)GetValue(IsOKButtonVisibleProperty); }
            protected set { SetValue(IsOKButtonVisiblePropertyKey, value); }
        }

        public bool IsCancelButtonVisible
        {
            get { return (bool)GetValue(IsCancelButtonVisibleProperty); }
            protected set { SetValue(IsCancelButtonVisiblePropertyKey, value); }
        }

        public bool IsSaveButtonVisible
        {
            get { return (bool)GetValue(IsSaveButtonVisibleProperty); }
            protected set { SetValue(IsSaveButtonVisiblePropertyKey, value); }
        }

        public bool IsExitButtonVisible
        {
            get { return (bool)GetValue(IsExitButtonVisibleProperty); }
            protected set { SetValue(IsExitButtonVisiblePropertyKey, value); }
        }

        public ObservableCollection<Button> BusinessButtons
        {
            get
            {
                return _BusinessButtons;
            }
        }

        public Visibility FooterVisibility
        {
            get { return (Visibility)GetValue(FooterVisibilityProperty); }
            private set { SetValue(FooterVisibilityPropertyKey, value); }
        }

        public bool CanUndo { get { return (bool)GetValue(CanUndoProperty); } }

        /// <summary>
        /// Returns early inside a designer, so subclass start-up logic in OnStarted does not run on
        /// the design surface. ShowDialog calls this before the Form becomes the window's content.
        /// </summary>
        public void Start()
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;

            OnStarted();
        }
        /// <summary>
        /// Invokes when the dialog is about to be shown.
        /// </summary>
        protected virtual void OnStarted() 
        {
        }

        #region Overrides

        /// <summary>
        /// Called when an internal process or application calls the <see cref="M:System.Windows.FrameworkElement.ApplyTemplate"/> method, which is useful in application code when a <see cref="T:System.Windows.Controls.ControlTemplate"/> has been applied and the existence of specific named template parts can be checked.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base call comes first so the template is applied before GetTemplateChild looks
            // up the named parts.
            base.OnApplyTemplate();

            _BusinessButtonsContainer = GetTemplateChild("PART_BusinessButtonsContainer") as FrameworkElement;
            _BusinessButtonsPanel = GetTemplateChild("PART_BusinessButtonsPanel") as Panel;
            _SelectButton = GetTemplateChild("PART_SelectButton") as Button;
            _OkButton = GetTemplateChild("PART_OkButton") as Button;
            _CancelButton = GetTemplateChild("PART_CancelButton") as Button;
            _SaveButton = GetTemplateChild("PART_SaveButton") as Button;
            _ExitButton = GetTemplateChild("PART_ExitButton") as Button;
            _UndoButton = GetTemplateChild("PART_UndoButton") as Button;

            if (_BusinessButtonsContainer == null)
                throw new Exception("Template part 'PART_BusinessButtonsContainer' not found.");
            if (_BusinessButtonsPanel == null)
                throw new Exception("Template part 'PART_BusinessButtonsPanel' not found.");
            if (_SelectButton == null)
                throw new Exception("Template part 'PART_SelectButton' not found.");
            if (_OkButton == null)
                throw new Exception("Template part 'PART_OkButton' not found.");
            if (_CancelButton == null)
                throw new Exception("Template part 'PART_CancelButton' not found.");
            if (_SaveButton == null)
                throw new Exception("Template part 'PART_SaveButton' not found.");
            if (_ExitButton == null)
                throw new Exception("Template part 'PART_ExitButton' not found.");
            if (_UndoButton == null)
                throw new Exception("Template part 'PART_UndoButton' not found.");

            // Copies in any buttons that were added to BusinessButtons before the template
            // existed.
            ApplyBusinessButtons();

            // CommandTarget makes each command's CanExecute and Executed routing start at this
            // Form, whatever element has keyboard focus, so the Form's class bindings always
            // handle these buttons.
            _OkButton.Command = FormCommands.Ok;
            _OkButton.CommandTarget = this;
            _CancelButton.Command = FormCommands.Cancel;
            _CancelButton.CommandTarget = this;
            _SaveButton.Command = ApplicationCommands.Save;
            _SaveButton.CommandTarget = this;
            _ExitButton.Command = FormCommands.Exit;
            _ExitButton.CommandTarget = this;
            _UndoButton.Command = ApplicationCommands.Undo;
            _UndoButton.CommandTarget = this;
        }

        /// <summary>
        /// Dependency property callbacks are static, so this one casts the sender and forwards the
        /// old and new values to the instance method.
        /// </summary>
        private static void OnTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Form form = (Form)d;
            form.OnTitleChanged(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// Method invoked when the <see cref="Title"/> property changes.
        /// </summary>
        /// <param name="oldContent">The old value of the <see cref="Title"/> property.</param>
        /// <param name="newContent">The new value of the <see cref="Title"/> property.</param>
        private void OnTitleChanged(object oldContent, object newContent)
        {
            RemoveLogicalChild(oldContent);
            // the header might not have been connected if we don't have
            // a templated parent yet... if that's the case the template
            // will add it as a logical child once the templated parent is connected
            // however, if newValue is already a logical child of something else,
            // then the template will NOT add it as a logical child.
            // In that case we need to add it to this HeaderedContentControl
            if (TemplatedParent != null)
            {
                DependencyObject newObjectDO = newContent as DependencyObject;
                if (newObjectDO != null && LogicalTreeHelper.GetParent(newObjectDO) != null)
                    return;
            }

            AddLogicalChild(newContent);
        }

        #region ApplyBusinessButtons

        /// <summary>
        /// Rebuilds the panel from scratch: the container collapses when there are no buttons, then
        /// every button is added in collection order. With two buttons, the panel ends up holding
        /// exactly those two in that order.
        /// </summary>
        private void ApplyBusinessButtons()
        {
            if (_BusinessButtons.Count == 0)
                _BusinessButtonsContainer.Visibility = Visibility.Collapsed;
            else
                _BusinessButtonsContainer.Visibility = Visibility.Visible;

            _BusinessButtonsPanel.Children.Clear();
            foreach (Button button in _BusinessButtons)
            {
                _BusinessButtonsPanel.Children.Add(button);
            }
        }
       
        #endregion

        #endregion

        /// <summary>
        /// The only code that writes CanUndo. It is separate from CanExecuteUndo, which decides
        /// whether the Undo command can run.
        /// </summary>
        protected void SetCanUndo(bool value)
        {
            SetValue(CanUndoPropertyKey, value);
        }

        #region ShowDialog

        /// <summary>
        /// Sets the focus on the starting element
        /// </summary>
        private void SetFocusOnStartingElement()
        {
            // A null name leaves focus alone. FindName searches this Form's name scope, and an
            // unknown name throws.
            if (StartingFocusedElement != null)
            {
                FrameworkElement startChild = (FrameworkElement)FindName(StartingFocusedElement);
                if (startChild == null)
                    throw new Exception("Form.SetFocusOnStartingElement: Element with the name '" + StartingFocusedElement + "' doesn't exist.");

                startChild.Focus();
            }
        }

        /// <summary>
        /// The default resize mode is CanMinimize. CanWindowResize can still widen it in the
        /// overload.
        /// </summary>
        public FormResult ShowDialog()
        {
            return ShowDialog(ResizeMode.CanMinimize);
        }

        public FormResult ShowDialog(System.Windows.ResizeMode windowResizeMode)
        {
            // ResizeMode is not a flags enum. CanMinimize (1) OR CanResizeWithGrip (3) gives 3,
            // which is CanResizeWithGrip.
            if (CanWindowResize)
                windowResizeMode = windowResizeMode | ResizeMode.CanResizeWithGrip;

            _window = new RadWindow() { ResizeMode = windowResizeMode, SizeToContent = SizeToContent };
            // The owner comes from MessageDialog.GetCurrentWindow, and the window is centred on
            // the screen rather than on that owner.
            _window.Owner = MessageDialog.GetCurrentWindow();
            _window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            // An explicit size on the Form is moved to the window and the Form is reset to NaN, so
            // the Form fills the window instead of fixing its own size. For example, Width 400
            // becomes WindowWidth 400 and the Form's Width becomes NaN.
            if (!double.IsNaN(this.Width))
            {
                WindowWidth = this.Width;
                this.Width = double.NaN;
            }
            if (!double.IsNaN(this.Height))
            {
                WindowHeight = this.Height;
                this.Height = double.NaN;
            }

            // When either size is set, both are copied, and a NaN one leaves that dimension
            // automatic on the window.
            if (!double.IsNaN(WindowWidth) || !double.IsNaN(WindowHeight))
            {
                _window.Width = WindowWidth;
                _window.Height = WindowHeight;
            }
            // Adds 33 to the Form's minimum height for the window. For example, a MinHeight of 200
            // gives the window a MinHeight of 233.
            _window.MinHeight = this.MinHeight + 33;
            _window.MinWidth = this.MinWidth;

            // OnStarted runs before the Form is placed in the window, so overrides run before the
            // Form is placed in the window and before the dialog is shown.
            Start();

            _window.Content = this;
            _window.Header = Title;

            if (IconImageSource != null)
                _window.Icon = new Image() { Source = IconImageSource, Width = 16, Height = 16, Margin=new Thickness(0, 0, 1, 0)};

            // Height is assigned again unconditionally, so the window's final height is
            // WindowHeight, which is NaN when it was never set.
            _window.Height = WindowHeight;

            SetFocusOnStartingElement();

            // StyleManager.ApplicationTheme is static, so every call resets the Telerik theme for
            // the whole application, not only for this window.
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.Office_BlueTheme();

            // Blocks until the window closes, then returns whatever Result holds at that moment.
            _window.ShowDialog();
            return _result;
        }

        /// <summary>
        /// Does nothing when no window has been created or assigned yet.
        /// </summary>
        public void Close()
        {
            if (_window != null)
                _window.Close();
        }

        /// <summary>
        /// Raises the <see cref="Closing"/> event.
        /// </summary>
        /// <param name="e">A <see cref="CancelEventArgs"/> that contains the event data.</param>
        protected virtual void OnClosing(CancelEventArgs e) 
        {
            if (Closing != null)
                Closing(this, e);
        }

        /// <summary>
        /// Raised for windows assigned through the Window property. If any Closing handler sets
        /// Cancel, the same args object carries that back and the window stays open.
        /// </summary>
        void window_PreviewClosed(object sender, WindowPreviewClosedEventArgs e)
        {
            CancelEventArgs args = new CancelEventArgs();
            OnClosing(args);
            e.Cancel = args.Cancel;
        }

        #endregion

        #region BusinessButtons Events

        /// <summary>
        /// Before OnApplyTemplate the parts are null, so changes are skipped here and applied once
        /// the template arrives.
        /// </summary>
        private void BusinessButtons_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_BusinessButtonsContainer == null)
                return;

            ApplyBusinessButtons();
        }

        #endregion

        #region Keyboard Support

        private static void TextBox_GotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        private static void PasswordBox_GotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            (sender as PasswordBox).SelectAll();
        }

        #endregion

        #region Command bindings

        /// <summary>
        /// The target is the Form where the class binding matched. A target that is not a Form
        /// leaves CanExecute untouched, so the command stays disabled.
        /// </summary>
        private static void CanExecuteSave(object target, CanExecuteRoutedEventArgs e)
        {
            Form dlg = target as Form;
            if (dlg == null)
                return;

            dlg.CanExecuteSave(e);
        }

        private static void CanExecuteOk(object target, CanExecuteRoutedEventArgs e)
        {
            Form dlg = target as Form;
            if (dlg == null)
                return;

            dlg.CanExecuteOk(e);
        }

        private static void CanExecuteCancel(object target, CanExecuteRoutedEventArgs e)
        {
            Form dlg = target as Form;
            if (dlg == null)
                return;

            dlg.CanExecuteCancel(e);
        }

        private static void CanExecuteExit(object target, CanExecuteRoutedEventArgs e)
        {
            Form dlg = target as Form;
            if (dlg == null)
                return;

            dlg.CanExecuteExit(e);
        }

        private static void CanExecuteSelect(object target, CanExecuteRoutedEventArgs e)
        {
            Form dlg = target as Form;
            if (dlg == null)
                return;

            dlg.CanExecuteSelect(e);
        }

        private static void CanExecuteUndo(object target, CanExecuteRoutedEventArgs e)
        {
            Form dlg = target as Form;
            if (dlg == null)
                return;

            dlg.CanExecuteUndo(e);
        }

        /// <summary>
        /// The Execute wrappers forward to the virtual actions. They run only after CanExecute has
        /// allowed the command, or when it is executed directly.
        /// </summary>
        private static void ExecuteSave(object target, ExecutedRoutedEventArgs e)
        {
            Form dlg = target as Form;
            if (dlg == null)
                return;

            dlg.Save();
        }

        private static void ExecuteOk(object target, ExecutedRoutedEventArgs e)
        {
            Form dlg = target as Form;
            if (dlg == null)
                return;

            dlg.Ok();
        }

        private static void ExecuteCancel(object target, ExecutedRoutedEventArgs e)
        {
            Form dlg = target as Form;
            if (dlg == null)
                return;

            dlg.Cancel();
        }

        private static void ExecuteExit(object target, ExecutedRoutedEventArgs e)
        {
            Form dlg = target as Form;
            if (dlg == null)
                return;

            dlg.Exit();
        }

        private static void ExecuteSelect(object target, ExecutedRoutedEventArgs e)
        {
            Form dlg = target as Form;
            if (dlg == null)
                return;

            dlg.Select();
        }

        private static void ExecuteUndo(object target, ExecutedRoutedEventArgs e)
        {
            Form dlg = target as Form;
            if (dlg == null)
                return;

            dlg.Undo();
        }

        /// <summary>
        /// By default every command is disabled, so the template's buttons stay inactive until a
        /// subclass overrides the matching CanExecute method.
        /// </summary>
        protected virtual void CanExecuteSave(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        protected virtual void CanExecuteOk(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        protected virtual void CanExecuteCancel(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        protected virtual void CanExecuteExit(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        protected virtual void CanExecuteSelect(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        protected virtual void CanExecuteUndo(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        /// <summary>
        /// Default actions throw. A subclass that makes a command executable must also override the
        /// matching action, or invoking it raises this exception.
        /// </summary>
        protected virtual void Save()
        {
            throw new Exception("BaseForm.Save: Unsupported command.");
        }

        protected virtual void Undo()
        {
            throw new Exception("BaseForm.Undo: Unsupported command.");
        }

        protected virtual void Ok()
        {
            throw new Exception("BaseForm.Ok: Unsupported command.");
        }

        protected virtual void Cancel()
        {
            throw new Exception("BaseForm.Cancel: Unsupported command.");
        }

        protected virtual void Exit()
        {
            throw new Exception("BaseForm.Exit: Unsupported command.");
        }

        protected virtual void Select()
        {
            throw new Exception("BaseForm.Select: Unsupported command.");
        }

        #endregion
    }
}
