/*
 * Holds the settings for saving a fixed document as images: the output format, horizontal and
 * vertical resolution and scale, page background, page selection, TIFF packing and compression,
 * and the internal color depth and quality. The constructor takes the format and sets the
 * defaults: 96 DPI on both axes, scale 1, no background brush, LZW compression and default color
 * depth. Page selection and the single-TIFF flag keep their type defaults.
 */
using System;
using System.Runtime.InteropServices;
namespace Cyledex.Documents.ObjectModel
{
	[ComVisible(true)]
	public class ImageSaveOptions : FixedDocumentSaveOptions
	{
        private ImageFormat imageFormat;

        private float dpiX;

        private float dpiY;

        private float scaleX;

        private float scaleY;

        private Brush defaultPageBackground;

        private PrintPageSelection pageSelection;

        private bool produceSingleMultiPageTiffImage;

        private TiffCompression tiffCompression;

        private ImageColorDepth colorDepth;

        /// <summary>
        /// Starts at 100, the upper end of the range the Quality setter enforces; this initializer
        /// does not go through the setter.
        /// </summary>
        private int quality = 100;

        public ImageFormat ImageFormat
		{
			get
			{
                return imageFormat;
			}
			set
			{
                imageFormat = value;
			}
		}

		public float DpiX
		{
			get
			{
                return dpiX;
			}
			set
			{
                dpiX = value;
			}
		}

		public float DpiY
		{
			get
			{
                return dpiY;
			}
			set
			{
                dpiY = value;
			}
		}

		public float ScaleX
		{
			get
			{
                return scaleX;
			}
			set
			{
                scaleX = value;
			}
		}

		public float ScaleY
		{
			get
			{
                return scaleY;
			}
			set
			{
                scaleY = value;
			}
		}

		public Brush DefaultPageBackground
		{
			get
			{
                return defaultPageBackground;
			}
			set
			{
                defaultPageBackground = value;
			}
		}

		public PrintPageSelection PageSelection
		{
			get
			{
                return pageSelection;
			}
			set
			{
                pageSelection = value;
			}
		}

		public bool ProduceSingleMultiPageTiffImage
		{
			get
			{
                return produceSingleMultiPageTiffImage;
			}
			set
			{
                produceSingleMultiPageTiffImage = value;
			}
		}

		public TiffCompression TiffCompression
		{
			get
			{
                return tiffCompression;
			}
			set
			{
                tiffCompression = value;
			}
		}

		internal ImageColorDepth ColorDepth
		{
			get
			{
                return colorDepth;
			}
			set
			{
                colorDepth = value;
			}
		}

		internal int Quality
		{
			get
			{
                return quality;
			}
			set
			{
                // Clamps to 1..100 by taking the minimum with 100 and then the maximum with 1: 150
                // becomes 100, 0 or -5 becomes 1, and 75 stays 75.
                quality = Math.Max(1, Math.Min(100, value));
			}
		}

        public ImageSaveOptions(ImageFormat imageFormat)
		{
			ImageFormat = imageFormat;
			// The inner assignment runs first, so DpiY gets 96 and then DpiX gets the same value.
			DpiX = (DpiY = 96f);
			ScaleX = (ScaleY = 1f);
			DefaultPageBackground = null;
			TiffCompression = TiffCompression.Lzw;
			ColorDepth = ImageColorDepth.Default;
		}
	}
}
