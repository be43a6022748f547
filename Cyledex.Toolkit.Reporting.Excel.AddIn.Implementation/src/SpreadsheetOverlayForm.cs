/*
 * Draws the selection highlight in a borderless, half-transparent window that is stretched over
 * the screens and lets mouse clicks pass through to Excel. Anything painted White becomes
 * see-through via TransparencyKey. Each paint therefore clears to White and then draws only a
 * framed "Field" title tab and a thick border around the rectangle last passed to SetRectangle.
 * The highlighter supplies that rectangle in screen coordinates and is asked on every paint for
 * the grid window bounds used as the clip.
 */
using Cyledex.Utilities;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn
{
    internal class SpreadsheetOverlayForm : Form
    {
        private TaggingElementHighlighter _highlighter;
        private RectangleF _currentRectangle;

        public SpreadsheetOverlayForm(TaggingElementHighlighter highlighter)
        {
            _highlighter = highlighter;

            FormBorderStyle = FormBorderStyle.None;
            Opacity = 0.5;
            ShowInTaskbar = false;

            MaximizeForm();
            // Reading Handle forces the native window to be created, so the extended styles are
            // applied before the form is first shown.
            SetFormTransparent(Handle);
            SetTheLayeredWindowAttribute();
        }

        public void SetFormTransparent(IntPtr Handle)
        {
            //Manipulate the extended window style to make it transparent
            int wl = Win32Helpers.GetWindowLong(Handle, Win32Helpers.GWL_EXSTYLE);

            //Set the window to be layered and transparent to mouse clicks
            Win32Helpers.SetWindowLong(Handle, Win32Helpers.GWL_EXSTYLE,
                Convert.ToInt32(wl | Win32Helpers.WS_EX_LAYERED | Win32Helpers.WS_EX_TRANSPARENT));
        }

        public void SetTheLayeredWindowAttribute()
        {
            const uint LWA_ALPHA = 0x2;
            // When only LWA_ALPHA is passed, the colour key argument is ignored and the whole
            // window is blended with alpha 125 out of 255.
            uint crKey = uint.MaxValue;

            Win32Helpers.SetLayeredWindowAttributes(Handle, crKey, (byte)(125), LWA_ALPHA);

            //Set the transparency key
            TransparencyKey = Color.White;
        }

        public static Point GetTopLeft()
        {
            // Starting from int.MaxValue lets the first screen's working area win. With a monitor
            // placed left of the primary at x = -1920, the overlay's left edge becomes -1920.
            int screenMinLeft = int.MaxValue;
            int screenMinTop = int.MaxValue;

            foreach (var screen in Screen.AllScreens)
            {
                screenMinLeft = Math.Min(screen.WorkingArea.Left, screenMinLeft);
                screenMinTop = Math.Min(screen.WorkingArea.Top, screenMinTop);
            }

            return new Point(screenMinLeft, screenMinTop);
        }

        public static Size GetFullScreensSize()
        {
            // Width sums the full screen bounds, which covers monitors laid out side by side,
            // while height is the tallest working area; two 1920-wide screens give 3840.
            int maxHeight = int.MinValue;
            int totalWidth = 0;

            foreach (var screen in Screen.AllScreens)
            {
                maxHeight = Math.Max(screen.WorkingArea.Height, maxHeight);
                totalWidth = totalWidth + screen.Bounds.Width;
            }

            return new Size(totalWidth, maxHeight);
        }

        private void MaximizeForm()
        {
            Location = GetTopLeft();
            Size = GetFullScreensSize();

            StartPosition = FormStartPosition.Manual;
        }

        public void SetRectangle(float left, float top, float width, float height)
        {
            _currentRectangle = new RectangleF(left, top, width, height);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var graphics = e.Graphics;
            graphics.Clear(Color.White);

            // Without the grid window nothing more is drawn, so the form stays fully transparent
            // after the clear.
            if (!_highlighter.TryGetSpreadsheetGridWindowBounds(out float screenLeft, out float screenTop, out float screenWidth, out float screenHeight))
            {
                return;
            }

            var clientOrigin = PointToScreen(Point.Empty);
            // Shifting by the client origin lets the rest of this method draw in screen
            // coordinates, which matches both the highlighter's rectangle and the clip.
            graphics.TranslateTransform(-clientOrigin.X, -clientOrigin.Y);
            graphics.Clip = new Region(new RectangleF(screenLeft, screenTop, screenWidth, screenHeight));

            var textFont = new Font("Segoe UI", 8);
            var text = "Field";
            var textSize = graphics.MeasureString(text, textFont);

            var selectedRectangle = _currentRectangle;
            // Grows the border by one pixel on every side, so a 64x20 selection is outlined at
            // 66x22.
            selectedRectangle.Inflate(1, 1);

            var titleRectangle = _currentRectangle;
            // The title tab sits one text height above the selection; with a selection top of 200
            // and a text height of 15, it spans 185 to 200.
            titleRectangle.Offset(0, -textSize.Height);

            var titlePadding = _currentRectangle.Location;
            titlePadding.Y += -textSize.Height;

            Color highlightColor = Color.FromArgb(33, 44, 240);
            var titleFrame = new RectangleF(titlePadding, textSize);

            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(100, highlightColor)), titleFrame);
            e.Graphics.DrawRectangle(new Pen(highlightColor, 2), titleFrame.X, titleFrame.Y, titleFrame.Width, titleFrame.Height);

            graphics.DrawString(text, textFont, new SolidBrush(Color.Black), titleRectangle);
            e.Graphics.DrawRectangle(new Pen(highlightColor, 4), selectedRectangle.X, selectedRectangle.Y, selectedRectangle.Width, selectedRectangle.Height);
        }

        /// <summary>
        /// Left empty so the default background fill is skipped; OnPaint clears to the transparency
        /// key itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void DrawTitlePart(Graphics graphics)
        {
        }
    }
}
