using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Shows a tree item's text; while the tree is filtered, the matched part is painted over with the highlight brush.
    /// </summary>
    public class HighlightableTextBlock : Border
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel), typeof(TreeViewItemViewModel), typeof(HighlightableTextBlock), new PropertyMetadata(null, OnViewModelChanged));

        public static readonly DependencyProperty HiglightBrushProperty = DependencyProperty.Register(
            nameof(HiglightBrush), typeof(Brush), typeof(HighlightableTextBlock), new PropertyMetadata(Brushes.Yellow));

        private readonly TextBlock _textBlock = new TextBlock();

        public HighlightableTextBlock()
        {
            Child = _textBlock;
            Loaded += (sender, e) => AdornerLayer.GetAdornerLayer(_textBlock)?.Add(new HighlightAdorner(_textBlock, this));
        }

        public TreeViewItemViewModel ViewModel
        {
            get => (TreeViewItemViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public Brush HiglightBrush
        {
            get => (Brush)GetValue(HiglightBrushProperty);
            set => SetValue(HiglightBrushProperty, value);
        }

        private static void OnViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var block = (HighlightableTextBlock)d;
            if (e.OldValue is TreeViewItemViewModel oldViewModel)
                oldViewModel.PropertyChanged -= block.ViewModel_PropertyChanged;
            if (e.NewValue is TreeViewItemViewModel newViewModel)
                newViewModel.PropertyChanged += block.ViewModel_PropertyChanged;
            block.Refresh();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) => Refresh();

        private void Refresh()
        {
            _textBlock.Text = ViewModel?.Text;
            AdornerLayer.GetAdornerLayer(_textBlock)?.Update(_textBlock);
        }
    }
}
