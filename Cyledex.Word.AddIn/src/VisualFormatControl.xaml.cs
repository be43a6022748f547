/*
 * Button that summarizes an element's visual format overrides as icons and opens the override list
 * form when clicked. Setting Element moves the CollectionChanged subscription from the old
 * element's VisualFormatOverrides to the new one's and redraws, so later additions or removals
 * redraw too. RefreshUI collapses every indicator, then turns on the icon matching each override's
 * format property code, or the 'none' text when the list is empty.
 */
using System.Windows;
using System.Windows.Controls;
using Cyledex.Word.AddIn.Model;

namespace Cyledex.Word.AddIn
{
	/// <summary>
	/// Shows the visual format overrides applied to an element
	/// and opens their list when clicked.
	/// </summary>
	internal partial class VisualFormatControl : Button
	{
        /// <summary>
        /// The change callback makes the event subscriptions follow the element; no default value
        /// is given, so Element starts null.
        /// </summary>
        public static readonly DependencyProperty ElementProperty = DependencyProperty.Register("Element", typeof(IElement), typeof(VisualFormatControl), new PropertyMetadata(OnElementPropertyChanged));

		public VisualFormatControl()
		{
			InitializeComponent();
		}

		public IElement Element
		{
			get { return (IElement)GetValue(ElementProperty); }
			set { SetValue(ElementProperty, value); }
		}

        private static void OnElementPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            VisualFormatControl c = (VisualFormatControl)sender;
            
            if (((IElement)e.OldValue) != null)
            {
                ((IElement)e.OldValue).VisualFormatOverrides.CollectionChanged -= c.VisualFormatOverrides_CollectionChanged;
            }
            if (((IElement)e.NewValue) != null)
            {
                ((IElement)e.NewValue).VisualFormatOverrides.CollectionChanged += c.VisualFormatOverrides_CollectionChanged;
            }
            // Redraws after rewiring so the icons reflect the new element, including null, which
            // leaves all indicators collapsed.
            c.RefreshUI();
        }

        private void VisualFormatOverrides_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any change to the collection, whatever its action, triggers a full rebuild rather
            // than an incremental update.
            this.RefreshUI();
        }

        private void cmd_Select_Click(object sender, RoutedEventArgs e)
        {
            // Passes the current Element, which is null if nothing has been assigned yet.
            UtilityMethods.ShowForm(new VisualFormatOverrideListForm(this.Element),
                "Visual Format Overrides", 700, 300, true, WindowStyle.SingleBorderWindow);
        }

        private void RefreshUI()
        {
            //Reset
            this.txb_None.Visibility = Visibility.Collapsed;
            // Every indicator, including the 'none' text, is collapsed first so icons from a
            // previous element or a removed override do not linger.
            this.img_BackgroundColor.Visibility = Visibility.Collapsed;
            this.img_Bold.Visibility = Visibility.Collapsed;
            this.img_FontSize.Visibility = Visibility.Collapsed;
            this.img_ForegroundColor.Visibility = Visibility.Collapsed;
            this.img_Italic.Visibility = Visibility.Collapsed;
            this.img_Underline.Visibility = Visibility.Collapsed;
            this.img_TableColumnVisibility.Visibility = Visibility.Collapsed;

            // With no element or no override list the method stops here, so neither any icon nor
            // the 'none' text is shown.
            if (this.Element == null || this.Element.VisualFormatOverrides == null)
                return;
            VisualFormatOverrideList vfol = this.Element.VisualFormatOverrides;
            if (vfol.Count > 0)
            {
                // Visibility is only ever set to Visible inside the loop, so the order of
                // overrides does not matter and repeats are harmless; for example, overrides Bold,
                // TextColor and Bold again show only img_Bold and img_ForegroundColor.
                foreach (VisualFormatOverride vfo in vfol)
                {
                    // Overrides without a FormatProperty are skipped, so a non-empty list made
                    // only of such overrides shows no icon and no 'none' text.
                    if (vfo.FormatProperty != null)
                    {
                        switch (vfo.FormatProperty.Code)
                        {
                            case FormatPropertyCode.Bold:
                                this.img_Bold.Visibility = Visibility.Visible;
                                break;
                            case FormatPropertyCode.Italic:
                                this.img_Italic.Visibility = Visibility.Visible;
                                break;
                            // Shape fill and table cell background colors share the single
                            // background color icon.
                            case FormatPropertyCode.ShapeFillColor:
                                this.img_BackgroundColor.Visibility = Visibility.Visible;
                                break;
                            case FormatPropertyCode.TableCellBackgroundColor:
                                this.img_BackgroundColor.Visibility = Visibility.Visible;
                                break;
                            case FormatPropertyCode.TextColor:
                                this.img_ForegroundColor.Visibility = Visibility.Visible;
                                break;
                            case FormatPropertyCode.Underline:
                                this.img_Underline.Visibility = Visibility.Visible;
                                break;
                            case FormatPropertyCode.FontSize:
                                this.img_FontSize.Visibility = Visibility.Visible;
                                break;
                            case FormatPropertyCode.TableColumnVisible:
                                this.img_TableColumnVisibility.Visibility = Visibility.Visible;
                                break;
                            // Any code not listed above also lights the background color icon.
                            default:
                                this.img_BackgroundColor.Visibility = Visibility.Visible;
                                break;
                        }
                    }
                }
            }
            else
            {
                // Reached only when the list exists and is empty.
                this.txb_None.Visibility = Visibility.Visible;
            }
        }
	}
}
