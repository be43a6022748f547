/*
 * Shows which visual-format overrides an Element carries, as a row of icons in the control's
 * template, and offers EditCommand to open a modal dialog for editing them. OnApplyTemplate looks
 * up every named part and throws TemplatePartNotLoadedException when one is missing or has the
 * wrong type. RefreshUI then resets all parts to the no-override state and turns icons on
 * according to flags returned by the IVisualFormatControlIconSelector service. Refreshes happen
 * when the template is applied, when Element changes, when the element's
 * DocumentObjectPropertyOverrides collection raises CollectionChanged, and after the dialog closes
 * with OK.
 */
using Cyledex.Toolkit.Reporting.Model;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Represents a control to visually indicate if an object has
    /// visual format and adds a button to launch form to add/edit
    /// visual format overrides.
    /// </summary>
    [TemplatePart(Name = PART_EditButton)]
    [TemplatePart(Name = PART_ForegroundColorImage)]
    [TemplatePart(Name = PART_BackgroundColorImage)]
    [TemplatePart(Name = PART_FontSizeImage)]
    [TemplatePart(Name = PART_BoldImage)]
    [TemplatePart(Name = PART_ItalicImage)]
    [TemplatePart(Name = PART_UnderlineImage)]
    [TemplatePart(Name = PART_TableColumnVisibilityImage)]

    public class VisualFormatControl : Control
    {
        #region [Control part names]

        /// <summary>
        /// Each name must match a named element in the control's template, because OnApplyTemplate
        /// throws as soon as one lookup fails.
        /// </summary>
        private const string PART_EditButton = "PART_EditButton";
        private const string PART_NoneTextBlock = "PART_NoneTextBlock";
        private const string PART_ForegroundColorImage = "PART_ForegroundColorImage";
        private const string PART_BackgroundColorImage = "PART_BackgroundColorImage";
        private const string PART_FontSizeImage = "PART_FontSizeImage";
        private const string PART_BoldImage = "PART_BoldImage";
        private const string PART_ItalicImage = "PART_ItalicImage";
        private const string PART_UnderlineImage = "PART_UnderlineImage";
        private const string PART_TableColumnVisibilityImage = "PART_TableColumnVisibilityImage";

        private Button _editButton;
        private TextBlock _noneTextBlock;
        private Image _foregroundColorImage;
        private Image _backgroundColorImage;
        private Image _fontSizeImage;
        private Image _boldImage;
        private Image _italicImage;
        private Image _underlineImage;
        private Image _tableColumnVisibilityImage;

        /// <summary>
        /// These getters throw instead of returning null, so they can be used only after
        /// OnApplyTemplate has filled the fields; this is why RefreshUI checks the _editButton
        /// field first.
        /// </summary>
        private Button EditButton => _editButton ?? throw new TemplatePartNotLoadedException(PART_EditButton);
        private TextBlock NoneTextBlock => _noneTextBlock ?? throw new TemplatePartNotLoadedException(PART_NoneTextBlock);
        private Image ForegroundColorImage => _foregroundColorImage ?? throw new TemplatePartNotLoadedException(PART_ForegroundColorImage);
        private Image BackgroundColorImage => _backgroundColorImage ?? throw new TemplatePartNotLoadedException(PART_BackgroundColorImage);
        private Image FontSizeImage => _fontSizeImage ?? throw new TemplatePartNotLoadedException(PART_FontSizeImage);
        private Image BoldImage => _boldImage ?? throw new TemplatePartNotLoadedException(PART_BoldImage);
        private Image ItalicImage => _italicImage ?? throw new TemplatePartNotLoadedException(PART_ItalicImage);
        private Image UnderlineImage => _underlineImage ?? throw new TemplatePartNotLoadedException(PART_UnderlineImage);
        private Image TableColumnVisibilityImage => _tableColumnVisibilityImage ?? throw new TemplatePartNotLoadedException(PART_TableColumnVisibilityImage);

        #endregion [Control part names]

        /// <summary>
        /// Has no property-changed callback of its own; changes are caught by name in
        /// OnPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ElementProperty =
            DependencyProperty.Register(nameof(Element), typeof(Element), typeof(VisualFormatControl));

        /// <summary>
        /// Built on first access of EditCommand and kept for later accesses.
        /// </summary>
        private ICommand _editCommand;

        public Element Element
        {
            get => (Element)this.GetValue(ElementProperty);
            set => this.SetValue(ElementProperty, value);
        }

        /// <summary>
        /// Sets the default style key to this type, so WPF applies the style keyed by
        /// VisualFormatControl and supplies the template whose parts are looked up below.
        /// </summary>
        static VisualFormatControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VisualFormatControl), new FrameworkPropertyMetadata(typeof(VisualFormatControl)));
        }

        /// <summary>
        /// Until the template is applied the part fields are null and the getters would throw, so
        /// the method returns early. _editButton is the first field OnApplyTemplate assigns, which
        /// is why it is the one checked.
        /// </summary>
        private void RefreshUI()
        {
            if (this._editButton == null)
            {
                return;
            }

            // Every part is reset to the no-override state first, so icons left over from a
            // previous element or an earlier set of overrides never linger. With no element, or an
            // element whose overrides collection is null, this reset is the final state.
            this.NoneTextBlock.Visibility = Visibility.Visible;
            this.BoldImage.Visibility = Visibility.Collapsed;
            this.ItalicImage.Visibility = Visibility.Collapsed;
            this.FontSizeImage.Visibility = Visibility.Collapsed;
            this.BackgroundColorImage.Visibility = Visibility.Collapsed;
            this.ForegroundColorImage.Visibility = Visibility.Collapsed;
            this.UnderlineImage.Visibility = Visibility.Collapsed;
            this.TableColumnVisibilityImage.Visibility = Visibility.Collapsed;

            if (this.Element == null || this.Element.DocumentObjectPropertyOverrides == null)
            {
                return;
            }

            var documentObjectPropertyOverrides = this.Element.DocumentObjectPropertyOverrides;

            // The selector resolved from UIArtifactProvider decides which flags are set; this
            // method only maps those flags onto the parts.
            UIArtifactProvider.This.GetService<IVisualFormatControlIconSelector>().GetVisualFormatIconStatuses(this.Element,
                out bool hasNoVisibleIcon,
                out bool hasBoldIcon,
                out bool hasItalicIcon,
                out bool hasBackgroundIcon,
                out bool hasImageBackgroundIcon,
                out bool hasForegroundIcon,
                out bool hasUnderlineIcon,
                out bool hasFontSizeIcon,
                out bool hasTableColumnVisibilityIcon);

            // A true hasNoVisibleIcon hides the text block. The remaining flags only ever make
            // icons visible and never hide them, since the reset above has already collapsed them
            // all.
            if (hasNoVisibleIcon)
            {
                this.NoneTextBlock.Visibility = Visibility.Collapsed;
            }

            if (hasBoldIcon)
            {
                this.BoldImage.Visibility = Visibility.Visible;
            }

            if (hasItalicIcon)
            {
                this.ItalicImage.Visibility = Visibility.Visible;
            }

            if (hasFontSizeIcon)
            {
                this.FontSizeImage.Visibility = Visibility.Visible;
            }

            // Background color and image background share one icon, and either flag shows it.
            if (hasBackgroundIcon || hasImageBackgroundIcon)
            {
                this.BackgroundColorImage.Visibility = Visibility.Visible;
            }

            if (hasForegroundIcon)
            {
                this.ForegroundColorImage.Visibility = Visibility.Visible;
            }

            if (hasUnderlineIcon)
            {
                this.UnderlineImage.Visibility = Visibility.Visible;
            }

            if (hasTableColumnVisibilityIcon)
            {
                this.TableColumnVisibilityImage.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Each part is looked up and cast, then stored before base.OnApplyTemplate and RefreshUI
        /// run, so the refresh works on the parts just loaded. A later template application
        /// replaces all the stored references.
        /// </summary>
        public override void OnApplyTemplate()
        {
            this._editButton = this.GetTemplateChild(PART_EditButton) as Button ?? throw new TemplatePartNotLoadedException(PART_EditButton);
            this._noneTextBlock = this.GetTemplateChild(PART_NoneTextBlock) as TextBlock ?? throw new TemplatePartNotLoadedException(PART_NoneTextBlock);
            this._foregroundColorImage = this.GetTemplateChild(PART_ForegroundColorImage) as Image ?? throw new TemplatePartNotLoadedException(PART_ForegroundColorImage);
            this._backgroundColorImage = this.GetTemplateChild(PART_BackgroundColorImage) as Image ?? throw new TemplatePartNotLoadedException(PART_BackgroundColorImage);
            this._fontSizeImage = this.GetTemplateChild(PART_FontSizeImage) as Image ?? throw new TemplatePartNotLoadedException(PART_FontSizeImage);
            this._boldImage = this.GetTemplateChild(PART_BoldImage) as Image ?? throw new TemplatePartNotLoadedException(PART_BoldImage);
            this._italicImage = this.GetTemplateChild(PART_ItalicImage) as Image ?? throw new TemplatePartNotLoadedException(PART_ItalicImage);
            this._underlineImage = this.GetTemplateChild(PART_UnderlineImage) as Image ?? throw new TemplatePartNotLoadedException(PART_UnderlineImage);
            this._tableColumnVisibilityImage = this.GetTemplateChild(PART_TableColumnVisibilityImage) as Image ?? throw new TemplatePartNotLoadedException(PART_TableColumnVisibilityImage);

            base.OnApplyTemplate();
            this.RefreshUI();
        }

        /// <summary>
        /// The element-specific handling runs first, and base is called afterwards so normal
        /// property-change processing still happens.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name == nameof(this.Element))
            {
                this.OnElementChanged(e);
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Moves the CollectionChanged handler from the old element's overrides to the new
        /// element's, so edits to a replaced element stop refreshing this control and edits to the
        /// current one start doing so.
        /// </summary>
        private void OnElementChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is Element oldElement)
            {
                oldElement.DocumentObjectPropertyOverrides.CollectionChanged -= this.DocumentObjectPropertyOverrides_CollectionChanged;
            }

            if (e.NewValue is Element newElement)
            {
                newElement.DocumentObjectPropertyOverrides.CollectionChanged += this.DocumentObjectPropertyOverrides_CollectionChanged;
            }

            this.RefreshUI();
        }

        private void DocumentObjectPropertyOverrides_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.RefreshUI();
        }

        /// <summary>
        /// Throws when AddInSettings has no UIServices for this control, because the view model is
        /// built from it. The dialog is modal and the control refreshes explicitly only on OK,
        /// although changes reported through CollectionChanged refresh it whatever the dialog
        /// result.
        /// </summary>
        private void OnEdit()
        {
            var uiServices = AddInSettings.GetUIServices(this);
            if (uiServices == null)
            {
                throw new Exception("FormatStringControl has no value set for UIServices.");
            }

            var viewModel = new VisualFormatOverrideListFormViewModel(uiServices, this.Element);
            var dialogResult = WindowHelpers.ShowDialog(viewModel, "Visual Format Overrides", 830, 300, true, WindowStyle.SingleBorderWindow);

            if (dialogResult == DialogResult.OK )
            {
                this.RefreshUI();
            }
        }

        /// <summary>
        /// Created once on first access, so bindings share a single command that always edits the
        /// current Element.
        /// </summary>
        public ICommand EditCommand => this._editCommand ?? (this._editCommand = new RelayCommand(this.OnEdit));
    }
}
