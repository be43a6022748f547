namespace Cyledex.Toolkit.Documents
{
  using System;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Represents a set of options used when saving document as an image
  /// </summary>
  [ComVisible(true)]
  public class ImageSaveOptions : FixedDocumentSaveOptions
  {
    private ImageFormat _imageFormat;
    private float _dpiX;
    private float _dpiY;
    private float _scaleX;
    private float _scaleY;
    private Brush _pageBackground;
    private PrintPageSelection _pageSelection;
    private bool _produceSingleMultiPageTiffImage;
    private TiffCompression _tiffCompression;
    private ImageColorDepth _colorDepth;
    /// <summary>
    /// Quality starts at 100, and the setter clamps any later value into 1..100, so 0 becomes 1 and
    /// 150 becomes 100.
    /// </summary>
    private int _quality = 100;

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageSaveOptions"/> class with the specified image format.
    /// </summary>
    /// <param name="imageFormat">The image format.</param>
    public ImageSaveOptions(ImageFormat imageFormat)
    {
      ImageFormat = imageFormat;

      // Resolution starts at 96 dpi on both axes; raising both to 192 doubles the pixel width and
      // height of each page image.
      DpiX = DpiY = 96;
      // A scale of 1 keeps the document dimensions unchanged; ScaleX and ScaleY are stored
      // independently, so unequal values distort the aspect ratio.
      ScaleX = ScaleY = 1;
      // Null means no override, so the page's own background color is used.
      DefaultPageBackground = null;
      
      // LZW is the starting TIFF compression; it only matters when ImageFormat produces TIFF
      // output.
      TiffCompression = TiffCompression.Lzw;
      // ColorDepth and Quality are internal, so public callers cannot change them from these
      // defaults.
      ColorDepth = ImageColorDepth.Default;
    }

    /// <summary>
    /// Gets or sets the image format used when exporting.
    /// </summary>
    public ImageFormat ImageFormat { get => _imageFormat; set => _imageFormat = value; }

    /// <summary>
    /// Gets or sets the horizontal resolution of the image in dpi.
    /// </summary>
    public float DpiX { get => _dpiX; set => _dpiX = value; }

    /// <summary>
    /// Gets or sets the vertical resolution of the image in dpi.
    /// </summary>
    public float DpiY { get => _dpiY; set => _dpiY = value; }

    /// <summary>
    /// Gets or sets the horizontal scale factor applied to document dimensions during export.
    /// </summary>
    public float ScaleX { get => _scaleX; set => _scaleX = value; }

    /// <summary>
    /// Gets or sets the vertical scale factor applied to document dimensions during export.
    /// </summary>
    public float ScaleY { get => _scaleY; set => _scaleY = value; }

    /// <summary>
    /// Gets or sets the page background.
    /// </summary>
    /// <value>The page background. If <b>null</b>, the page background color will be used.</value>
    public Brush DefaultPageBackground { get => _pageBackground; set => _pageBackground = value; }

    /// <summary>
    /// Gets or sets which document pages will be processed.
    /// </summary>
    /// <value>The page selection.</value>
    public PrintPageSelection PageSelection { get => _pageSelection; set => _pageSelection = value; }

    /// <summary>
    /// Gets or sets a value indicating whether all pages of the document in one file (only for tif images).
    /// </summary>
    /// <value>
    /// <b>true</b> to process all document pages into single multipage tif image file; otherwise, each page of the document will be saved in separate tif image file.
    /// </value>
    public bool ProduceSingleMultiPageTiffImage { get => _produceSingleMultiPageTiffImage; set => _produceSingleMultiPageTiffImage = value; }

    /// <summary>
    /// Gets or sets tiff output image compression type.
    /// </summary>
    /// <value>The TIFF compression.</value>
    public TiffCompression TiffCompression { get => _tiffCompression; set => _tiffCompression = value; }

    /// <summary>
    /// Gets or sets the color depth of the generated image.
    /// </summary>
    /// <value>The color depth.</value>
    internal ImageColorDepth ColorDepth { get => _colorDepth; set => _colorDepth = value; }

    /// <summary>
    /// Gets or sets the quality of the image rendering.
    /// </summary>
    /// <value>The quality.</value>
    internal int Quality { get => _quality; set => _quality = Math.Max(1, Math.Min(100, value)); }
  }
}
