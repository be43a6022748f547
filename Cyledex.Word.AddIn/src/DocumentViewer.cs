/*
 * A WPF control that shows a list of rendered pages, lets the user zoom with Ctrl and the mouse
 * wheel, and pans by dragging with the left button. OnApplyTemplate has to run first, because it
 * looks up the template parts named PagesItemsControl and ScrollViewer that the other handlers
 * use. Each arrange pass fits the zoom to the width of the first page unless a Ctrl-wheel zoom is
 * active, and releasing left Ctrl ends that mode and fits again. Pan deltas are measured from a
 * mouse position stored on each mouse down and each move.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Pagination;
using Cyledex.Documents.ObjectModel.Saving.FixedDocument;
using ContextMenu = System.Windows.Controls.ContextMenu;

namespace Cyledex.Word.AddIn
{
    public class DocumentViewer : Control
    {
        /// <summary>
        /// Zoom change per wheel unit; a standard notch of 120 gives 120 × 0.0005 = 0.06.
        /// </summary>
        private const double ZOOM_MOUSE_WHEEL_SENSITIVITY = 0.0005;
        /// <summary>
        /// Applied only in ChangeZoom, so values from FitToWidth or set through the Zoom property
        /// can lie outside this range.
        /// </summary>
        private const double ZOOM_MAX = 20;
        private const double ZOOM_MIN = 0.2;

        public static readonly DependencyProperty PagesProperty;
        public static readonly DependencyProperty ZoomProperty;
        public static readonly DependencyProperty ZoomCenterProperty;

        private ScrollViewer _scrollViewer;
        private ItemsControl _pagesItemsControl;
        /// <summary>
        /// Set by Ctrl+wheel and cleared on left Ctrl key up; while it is set, ArrangeOverride
        /// skips FitToWidth so the manual zoom is kept.
        /// </summary>
        private bool _isInZoomingMode;
        /// <summary>
        /// Last mouse position relative to the scroll viewer, used as the origin of the next pan
        /// delta.
        /// </summary>
        private Point _panningCurrentMousePosition = new Point();


        static DocumentViewer()
        {
            PagesProperty = DependencyProperty.Register("Pages",
                typeof(ObservableCollection<DocumentViewerPage>),
                typeof(DocumentViewer));
            // Defaults to 1.0, the unscaled page size.
            ZoomProperty = DependencyProperty.Register("Zoom",
                typeof(double),
                typeof(DocumentViewer),
                new PropertyMetadata(1.0));
            ZoomCenterProperty = DependencyProperty.Register("ZoomCenter", 
                typeof(Point),
                typeof(DocumentViewer),
                new PropertyMetadata(new Point(0, 0)));

            DefaultStyleKeyProperty
                .OverrideMetadata(typeof(DocumentViewer),
                    new FrameworkPropertyMetadata(typeof(DocumentViewer)));
        }

        public ObservableCollection<DocumentViewerPage> Pages
        {
            get { return (ObservableCollection<DocumentViewerPage>)GetValue(PagesProperty); }
            set { SetValue(PagesProperty, value); }
        }

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        public Point ZoomCenter
        {
            get { return (Point)GetValue(ZoomCenterProperty); }
            set { SetValue(ZoomCenterProperty, value); }
        }

        public void FitToWidth()
        {
            if(Pages == null || Pages.Count == 0) 
                return;
            
            // Only the first page's width is used, and 35 units of the viewport are left free;
            // e.g. a viewport 835 wide and a page 400 wide gives (835 − 35) / 400 = 2.0.
            double newZoom = (_scrollViewer.ActualWidth - 35) / Pages[0].ActualWidth;
            if (newZoom != Zoom)
            {
                Zoom = newZoom;
            }
        }

        /// <summary>
        /// Adds the delta and clamps to [ZOOM_MIN, ZOOM_MAX]; e.g. Zoom 19.98 plus 0.06 becomes 20.
        /// </summary>
        private void ChangeZoom(double zoomDelta)
        {
            double newZoom = Zoom + zoomDelta;
            if (newZoom < ZOOM_MIN)
            {
                newZoom = ZOOM_MIN;
            }
            if (newZoom > ZOOM_MAX)
            {
                newZoom = ZOOM_MAX;
            }

            Zoom = newZoom;
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must contain an ItemsControl with this name; otherwise the as-cast
            // yields null and subscribing on the next line throws.
            _pagesItemsControl = Template.FindName("PagesItemsControl", this) as ItemsControl;
            _pagesItemsControl.PreviewMouseMove += PagesItemsControl_PreviewMouseMove;
            _pagesItemsControl.PreviewMouseLeftButtonUp += PagesItemsControl_PreviewMouseLeftButtonUp;

            // FitToWidth, wheel zoom and panning all read this without a null check, so it must
            // resolve before they run.
            _scrollViewer = Template.FindName("ScrollViewer", this) as ScrollViewer;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            var result = base.ArrangeOverride(arrangeBounds);
            // Refits on every arrange, so resizing the viewer rescales the pages unless the user
            // has zoomed manually.
            if (!_isInZoomingMode)
            {
                FitToWidth();
            }
            return result;
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);

            // Only Ctrl on its own counts; with Ctrl+Shift or other combinations the wheel is left
            // to scroll normally.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                _isInZoomingMode = true;

                // Marking the event handled stops the ScrollViewer from also scrolling for this
                // wheel turn.
                e.Handled = true;

                double zoomDelta = e.Delta * ZOOM_MOUSE_WHEEL_SENSITIVITY;
                ZoomCenter = e.GetPosition(_pagesItemsControl);

                // Moves each offset toward the pointer in proportion to the delta; e.g. offset
                // 100, center X 500 and delta 0.06 give 100 + 400 × 0.06 = 124.
                double horzOffsetNew = _scrollViewer.HorizontalOffset + (ZoomCenter.X - _scrollViewer.HorizontalOffset) * zoomDelta;
                double vertOffsetNew = _scrollViewer.VerticalOffset + (ZoomCenter.Y * Zoom - _scrollViewer.VerticalOffset) * zoomDelta;

                _scrollViewer.ScrollToHorizontalOffset(horzOffsetNew);
                _scrollViewer.ScrollToVerticalOffset(vertOffsetNew);

                // Zoom changes after the offsets are set, so the vertical formula above uses the
                // Zoom from before this step.
                ChangeZoom(zoomDelta);
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // Seeds the pan origin so the first move after a press does not jump by the distance
            // covered since the last tracked position.
            _panningCurrentMousePosition = e.GetPosition(_scrollViewer);
        }

        private void PagesItemsControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                e.Handled = true;

                // Capture keeps move events arriving when the drag leaves the control; it is
                // released on left button up or on any key up.
                _pagesItemsControl.CaptureMouse();

                Vector diff = e.GetPosition(_scrollViewer) - _panningCurrentMousePosition;
                if (diff != new Vector())
                {
                    // Offsets move opposite to the pointer so the content follows the drag; e.g.
                    // dragging 10 to the right lowers HorizontalOffset by 10.
                    _scrollViewer.ScrollToHorizontalOffset(_scrollViewer.HorizontalOffset - diff.X);
                    _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset - diff.Y);
                }
            }
            // Updated on every move, pressed or not, so each delta covers only one move step.
            _panningCurrentMousePosition = e.GetPosition(_scrollViewer);
        }

        private void PagesItemsControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Capture is kept while Ctrl is held.
            if (Keyboard.Modifiers != ModifierKeys.Control
                && _pagesItemsControl.IsMouseCaptured)
            {
                _pagesItemsControl.ReleaseMouseCapture();
            }
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            // Only left Ctrl ends zoom mode; releasing right Ctrl leaves it set.
            if (e.Key == Key.LeftCtrl)
            {
                _isInZoomingMode = false;
                FitToWidth();
            }
            // Runs for every key up, ending any pan in progress.
            _pagesItemsControl.ReleaseMouseCapture();
        }


        /// <summary>
        /// Passes the drawing to Document.Render, using a WpfDrawingDocumentRenderer built on this
        /// viewer and new DocumentViewerSaveOptions.
        /// </summary>
        internal void RenderDocument(Document document, LayoutingResult layoutingResult, FlatFormatProvider flatFormatProvider, 
            Dictionary<Paragraph, string> paragraphToBulletTextMappings)
        {
            document.Render(new WpfDrawingDocumentRenderer(this), layoutingResult, flatFormatProvider, paragraphToBulletTextMappings, new DocumentViewerSaveOptions());
        }
    }
}
