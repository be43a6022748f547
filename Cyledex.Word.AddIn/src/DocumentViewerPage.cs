/*
 * A page element that shows one DrawingVisual. SetDrawingVisual creates a private host element as
 * the page content when it is first needed, then swaps the visual that the host holds. The host
 * registers that visual as its only visual child.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cyledex.Word.AddIn
{
    public class DocumentViewerPage : ContentControl
    {
        private VisualHost _visualHost;

        static DocumentViewerPage()
        {
            DefaultStyleKeyProperty
                .OverrideMetadata(typeof(DocumentViewerPage),
                    new FrameworkPropertyMetadata(typeof(DocumentViewerPage)));
        }

        public void SetDrawingVisual(DrawingVisual drawingVisual)
        {
            // The host is created on the first call; later calls reuse it and replace only the
            // visual.
            if (_visualHost == null)
            {
                _visualHost = new VisualHost();
                this.Content = _visualHost;
            }

            _visualHost.Visual = drawingVisual;
        }

        private class VisualHost : FrameworkElement
        {
            public VisualHost() : base()
            {
                // The hosted drawing takes no part in hit testing.
                base.IsHitTestVisible = false;
                this.UseLayoutRounding = true;
                RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
                this.SnapsToDevicePixels = true;
                RenderOptions.SetClearTypeHint(this, ClearTypeHint.Enabled);
            }

            private Visual _visual;

            public Visual Visual 
            { 
                get { return _visual; }
                set 
                {
                    // The old visual is detached before the new one is attached, so at most one is
                    // a child at any time; assigning null clears the host.
                    if (_visual == value)
                        return;
                    if (_visual != null)
                        RemoveVisualChild(_visual);
                    _visual = value;
                    if (_visual != null)
                        AddVisualChild(_visual);
                    InvalidateMeasure();
                    InvalidateVisual();
                }
            }

            /// <summary>
            /// Reports one child when a visual is set; GetVisualChild ignores the index and returns
            /// that visual.
            /// </summary>
            protected override int VisualChildrenCount { get { return Visual == null ? 0 : 1; } }
            protected override Visual GetVisualChild(int index) { return Visual; }
        }
    }
}
