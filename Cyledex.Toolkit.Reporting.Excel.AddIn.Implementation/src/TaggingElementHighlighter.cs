/*
 * Keeps the overlay window in step with the range that is selected in Excel. Callers signal
 * changes through Invalidate, which restarts a 10 ms one-shot DispatcherTimer, so a burst of calls
 * produces one update after the last call. On the tick, the selected range's position is converted
 * from Excel points to screen pixels using the active pane, the monitor scale factor, the device
 * DPI and the window zoom, and the result is handed to the overlay form. During painting, the form
 * calls back here to find the EXCEL7 grid window to clip against.
 */
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Utilities;
using Microsoft.Office.Interop.Excel;
using Range = Microsoft.Office.Interop.Excel.Range;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Windows.Threading;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn
{
    internal class TaggingElementHighlighter : IDisposable
    {
        private readonly ExcelTemplateController _templateController;
        private readonly SpreadsheetOverlayForm _excelOverlayForm;

        private readonly DispatcherTimer _invalidationTimer;

        /// <summary>
        /// Private so that instances come only from Create, which shows the overlay once
        /// construction is complete. The form is created before the timer, but it only calls back
        /// into this instance when painting.
        /// </summary>
        private TaggingElementHighlighter(ExcelTemplateController templateController)
        {
            _templateController = templateController;

            _excelOverlayForm = new SpreadsheetOverlayForm(this);

            _invalidationTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 10) };
            _invalidationTimer.Tick += OnInvalidationTimerTick;
        }

        public static TaggingElementHighlighter Create(ExcelTemplateController templateController)
        {
            var instance = new TaggingElementHighlighter(templateController);
            instance.ShowOverlayWindow();

            return instance;
        }

        /// <summary>
        /// Excel's active window becomes the owner, so the overlay stays above it and is hidden and
        /// minimised along with it.
        /// </summary>
        private void ShowOverlayWindow()
        {
            _excelOverlayForm.Visible = false;

            _excelOverlayForm.Show(
                new WindowHandleWrapper(
                    new System.IntPtr(
                        ((Microsoft.Office.Interop.Excel._Application)_templateController.Application)
                        .ActiveWindow.Hwnd)));
        }

        /// <summary>
        /// Adapts a raw window handle to the IWin32Window that Form.Show expects for its owner.
        /// </summary>
        private sealed class WindowHandleWrapper : IWin32Window
        {
            public WindowHandleWrapper(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// Stopping before starting resets the interval, so each call pushes the update a full 10
        /// ms later rather than keeping the earlier schedule.
        /// </summary>
        public void Invalidate()
        {
            if (_invalidationTimer.IsEnabled)
            {
                _invalidationTimer.Stop();
            }
            _invalidationTimer.Start();
        }

        /// <summary>
        /// Only a Range selection moves the highlight; for any other selected object, the overlay
        /// keeps its previous rectangle.
        /// </summary>
        public void DoInvalidatation()
        {
            if (_templateController.SelectedExcelObject is Microsoft.Office.Interop.Excel.Range selectedRange)
            {
                var (left, top, width, height) = GetRangeScreenPosition(selectedRange);

                _excelOverlayForm.SetRectangle(left, top, width, height);
            }
        }

        private void StartInvalidationTimer()
        {
            if (_invalidationTimer.IsEnabled)
            {
                _invalidationTimer.Stop();
            }

            _invalidationTimer.Start();
        }

        private void OnInvalidationTimerTick(object sender, EventArgs e)
        {
            // Stopping first makes each tick fire once per Invalidate.
            _invalidationTimer.Stop();
            DoInvalidatation();
        }

        internal (float left, float top, float width, float height) GetSpreadsheetVisibleArea()
        {
            var window = ((Microsoft.Office.Interop.Excel._Application)_templateController.Application).ActiveWindow;
            var visibleRange = window.VisibleRange;

            double left = window.PointsToScreenPixelsX((int)(double)visibleRange.Left);
            double top = window.PointsToScreenPixelsY((int)(double)visibleRange.Top);

            // Usable size is in points; multiplying by 96/72 converts it to pixels at 96 DPI, so
            // 540 points become 720 pixels.
            double width = (window.UsableWidth) * 96 / 72 ;
            double height = (window.UsableHeight) * 96 / 72 ;

            return ((float)left, (float)top, (float)width, (float)height);
        }

        private (float left, float top, float width, float height) GetRangeScreenPosition(Microsoft.Office.Interop.Excel.Range selectionRange)
        {
            Range range = selectionRange;

            TryGetSpreadsheetGridWindowBounds(out float spreadsheetScreenLeft, out float spreadsheetScreenTop, out float spreadsheetScreenWidth, out float spreadsheetScreenHeight);

            var window = ((Microsoft.Office.Interop.Excel._Application)_templateController.Application).ActiveWindow;
            Worksheet worksheet = range.Worksheet;
            double zoomLevelRatio = (double)window.Zoom / 100;

            // We need the pane because 'window.PointsToScreenPixelsX' does not work well 
            // when trying to calculate coordinates for row and column headings.
            var pane = window.ActivePane;

            IntPtr hMonit = Win32Helpers.MonitorFromWindow(OfficeApplicationController.This.ActiveDocumentWindowHwnd, (int)Win32Helpers.MONITOR_DEFAULTTONEAREST);

            Win32Helpers.MONITORINFOEX pIminfo = new Win32Helpers.MONITORINFOEX();
            pIminfo.Size = Marshal.SizeOf(pIminfo);
            // A failed monitor lookup throws instead of returning a rectangle built from an empty
            // monitor record.
            if (!Win32Helpers.GetMonitorInfo(hMonit, ref pIminfo))
            {
                throw new Exception("GetMonitorInfo failed.");
            }

            Win32Helpers.GetDpiForMonitor(hMonit, Win32Helpers.MonitorDpiType.MDT_DEFAULT, out int dpix, out int dpiy);

            Win32Helpers.GetScaleFactorForMonitor(hMonit, out int scaleFactor);
            // The monitor scale factor is a percentage, so 150 becomes 1.5.
            var xScaleFactor = scaleFactor / 100d;

            IntPtr dcHwnd = new IntPtr(window.Hwnd);
            // The device context is released right after the two DPI reads, because every GetDC
            // needs a matching ReleaseDC.
            IntPtr hdc = Win32Helpers.GetDC(dcHwnd);
            double dpiScalingX = Win32Helpers.GetDeviceCaps(hdc, Win32Helpers.LOGPIXELSX);
            double dpiScalingY = Win32Helpers.GetDeviceCaps(hdc, Win32Helpers.LOGPIXELSY);
            ReleaseDC(dcHwnd, hdc);

            double screenLeft = pane.PointsToScreenPixelsX((int)(double)selectionRange.Left) * xScaleFactor;
            double screenTop = pane.PointsToScreenPixelsY((int)(double)selectionRange.Top) * xScaleFactor;
            // Size goes from points to device pixels and is then scaled by zoom: a range 48 points
            // wide at 96 DPI and 150% zoom gives 48 * 96 / 72 * 1.5 = 96 pixels.
            double screenWidth = (double)selectionRange.Width * dpiScalingX / 72 * zoomLevelRatio;
            double screenHeight = (double)selectionRange.Height * dpiScalingY / 72 * zoomLevelRatio;

            return ((float)screenLeft, (float)screenTop, (float)screenWidth, (float)screenHeight);
        
        }

        /// <summary>
        /// Gives the screen rectangle of the grid child window, which the overlay uses as its clip.
        /// If there is no such window, all four outputs are zero and the result is false.
        /// </summary>
        internal bool TryGetSpreadsheetGridWindowBounds(out float screenLeft, out float screenTop, out float screenWidth, out float screenHeight)
        {
            if (!TryGetExcelChildWindowByClassName("EXCEL7", out IntPtr childWindowHwnd))
            {
                screenLeft = screenTop = screenWidth = screenHeight = 0;
                return false;
            }

            var rc = new Win32Helpers.RECT();
            Win32Helpers.GetWindowRect(childWindowHwnd, ref rc);

            screenLeft = rc.Left;
            screenTop = rc.Top;
            screenWidth = rc.Right - rc.Left;
            screenHeight = rc.Bottom - rc.Top;

            return true;
        }

        /// <summary>
        /// Searches the descendants of Excel's active window for the first one whose class name
        /// matches exactly, with case counted.
        /// </summary>
        private bool TryGetExcelChildWindowByClassName(string className, out IntPtr childWindowHwnd)
        {
            var windowHwnd = new IntPtr(((Microsoft.Office.Interop.Excel._Application)_templateController.Application).ActiveWindow.Hwnd);

            IntPtr spreadsheetGridWindowHwnd = IntPtr.Zero;
            Win32Helpers.EnumChildWindows(windowHwnd, (hwnd, lParam) =>
            {
                var wClassName = new StringBuilder(256);
                Win32Helpers.GetClassName(hwnd, wClassName, 256);
                if (wClassName.ToString().Equals(className))
                {
                    //
                    // EXCEL7 is the class used by the sheets grid window.
                    //
                    spreadsheetGridWindowHwnd = hwnd;
                    // Returning false ends the enumeration at the first match; returning true
                    // keeps searching.
                    return false;
                }

                return true;
            }, IntPtr.Zero);

            childWindowHwnd = spreadsheetGridWindowHwnd;
            // If nothing matched, the handle is still IntPtr.Zero, which is reported as not found.
            return childWindowHwnd != IntPtr.Zero;
        }

        public void Dispose()
        {
            _excelOverlayForm.Dispose();
        }
    }
}
