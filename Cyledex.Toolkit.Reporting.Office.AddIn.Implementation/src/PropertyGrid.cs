/*
 * A lookless WPF control that holds one untyped view model in a dependency property and takes its
 * visual tree from a default style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    public class PropertyGrid : Control
    {
        public static readonly DependencyProperty PropertyGridViewModelProperty;

        private ContentControl _contentControl;

        /// <summary>
        /// Gets/sets a view model to present.
        /// </summary>
        public object PropertyGridViewModel
        {
            get => GetValue(PropertyGridViewModelProperty);

            set => SetValue(PropertyGridViewModelProperty, value);
        }

        static PropertyGrid()
        {
            PropertyGridViewModelProperty = DependencyProperty.Register(nameof(PropertyGridViewModel), typeof(object), typeof(PropertyGrid));

            // Makes WPF look up a theme style keyed to PropertyGrid rather than the one for its
            // base Control type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PropertyGrid), new FrameworkPropertyMetadata(typeof(PropertyGrid)));
        }

        public override void OnApplyTemplate()
        {
            // The as-cast leaves the field null if the template has no part with this name or that
            // part is not a ContentControl.
            this._contentControl = this.GetTemplateChild("PART_ContentControl") as ContentControl;

            base.OnApplyTemplate();
        }
    }
}
