/*
 * Prints a list of pre-rendered page metafiles, one printed page per image, through System.Drawing
 * printing. The constructor checks its inputs and copies the printer's paper sources. Print builds
 * a PrintDocument with two handlers: QueryPageSettings sets orientation and paper tray for the
 * next page, and PrintPage draws that page's metafile. Both handlers read the shared pageIndex
 * field, which PrintPage advances only after drawing, so for each page both refer to the same
 * image.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;

using Cyledex.Toolkit.Documents;

internal sealed class ImagePrinter
{
    private SaveAsImageResult result;

    private PrinterSettings printerSettings;

    private PrintPageSelection pageSelection;

    private string documentName;

    private int pageIndex;

    private System.Drawing.Printing.PaperSource[] paperSources;

    public ImagePrinter (SaveAsImageResult result, PrinterSettings printerSettings, PrintPageSelection pageSelection, string documentName)
    {
        if (result == null) throw new ArgumentNullException (ResourceStrings2.DecodeString (1197442895));
        if (printerSettings == null) throw new ArgumentNullException (ResourceStrings2.DecodeString (1197442906));
        if (pageSelection == null) throw new ArgumentNullException (ResourceStrings2.DecodeString (1197442897));
        this.result = result;
        this.printerSettings = printerSettings;
        this.pageSelection = pageSelection;
        this.documentName = documentName;
        // Copied once into an array so that FindPaperSource can search it for every page without
        // enumerating the printer's collection again.
        paperSources = this.printerSettings.PaperSources.Cast<System.Drawing.Printing.PaperSource> ().ToArray ();
    }

    public void Print ()
    {
        System.Drawing.Printing.PrintDocument a = new System.Drawing.Printing.PrintDocument ();

        try
        {
            // StandardPrintController prints without the progress dialog that the default
            // controller shows.
            a.PrintController = new StandardPrintController ();
            a.PrinterSettings = printerSettings;
            a.OriginAtMargins = false;
            if (!string.IsNullOrEmpty (documentName?.Trim ())) a.DocumentName = documentName;
            a.QueryPageSettings += OnQueryPageSettings;
            a.PrintPage += (sender, args) =>
            {
                PageImage pageImage = result.PageImages[pageIndex];

                MemoryStream memoryStream = new MemoryStream (pageImage.Data);

                try
                {
                    using (Metafile metafile = (Metafile) System.Drawing.Image.FromStream (memoryStream))
                    {
                        args.Graphics.PageUnit = System.Drawing.GraphicsUnit.Point;
                        // HardMarginX is in hundredths of an inch, so a value of 25 becomes 0.25
                        // inch before conversion to points, the page unit set just above.
                        float xOffset = (float) Length.FromInches (args.PageSettings.HardMarginX / 100f).Points;
                        float yOffset = (float) Length.FromInches (args.PageSettings.HardMarginY / 100f).Points;
                        // With OriginAtMargins false, drawing starts at the corner of the
                        // printable area. Shifting back by the hard margins puts the metafile's
                        // origin at the physical corner of the page.
                        args.Graphics.TranslateTransform (-xOffset, -yOffset);

                        args.Graphics.DrawImageUnscaled (metafile, 0, 0);
                    }
                }
                finally { memoryStream.Dispose (); }

                // Evaluated before the increment. With 3 images, the calls for indexes 0 and 1
                // report more pages and the call for index 2 ends the job.
                args.HasMorePages = pageIndex < result.PageImages.Count - 1;
                pageIndex++;
            };
            // Reset before printing so that a second call to Print starts again from the first
            // image.
            pageIndex = 0;
            a.Print ();
        }
        finally { a.Dispose (); }
    }

    private void OnQueryPageSettings (object sender, QueryPageSettingsEventArgs e)
    {
        PageImage pageImage = result.PageImages[pageIndex];
        PageSetup pageSetup = pageImage.RelatedDocumentSection.PageSetup;
        e.PageSettings.Landscape = pageSetup.Orientation == Orientation.Landscape;

        System.Drawing.Printing.PaperSource printerPaperSource = FindPaperSource (pageImage);
        if (printerPaperSource != null) e.PageSettings.PaperSource = printerPaperSource;
    }

    private System.Drawing.Printing.PaperSource FindPaperSource (PageImage pageImage)
    {
        if (pageImage.RelatedDocumentSection.TryGetValue3<PaperSourceSettings> (Section.PaperSourceProperty, out PaperSourceSettings paperSourceSettings) && paperSourceSettings != null)
        {
            // Only a section's first page (section page index 0) uses the FirstPage tray; every
            // later page of the section uses OtherPages.
            Cyledex.Toolkit.Documents.PaperSource wantedSource = pageImage.RelatedSectionPageIndex == 0
                ? paperSourceSettings.FirstPage
                : paperSourceSettings.OtherPages;
            // A code of 0 returns null, and so does a code that matches no printer tray's RawKind.
            // In both cases OnQueryPageSettings leaves the page's paper source unchanged.
            if (wantedSource.Code == 0) return null;
            System.Drawing.Printing.PaperSource matchingSource = paperSources.FirstOrDefault (x => x.RawKind == wantedSource.Code);
            if (matchingSource != null)
            {
                return matchingSource;
            }

            return null;
        }

        return null;
    }
}
