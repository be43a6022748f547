using System;
using System.Linq;
using Cyledex.Pdf.Drawing;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Bmp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;

/// <summary>
/// Provides means for querying an image.
/// </summary>
internal class ImageInfoHolder : IDisposable
{
	private OwnerContext owner;

	private bool disposed;
	private ImageKind imageKind;
	private PendingOperation activeOperation;
	internal IImageInfo ImageInfo;
	internal IImageFormat ImageFormat;
	private bool enabled = true;
	internal string uniqueName;
	internal byte[] data;
	internal ResultHandler resultHandler;

	internal OwnerContext GetOwner()
	{
		return owner;
	}

	internal void SetOwner(OwnerContext value)
	{
		owner = value;
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="ImageInfoHolder" /> class.
	/// </summary>
	protected ImageInfoHolder()
	{
	}

	private ImageInfoHolder(byte[] source)
	{
		uniqueName = ResourceStrings2.DecodeString(1197406636) + Guid.NewGuid().ToString(ResourceStrings2.DecodeString(1197406881));
		ImageInfo = Image.Identify(source, out ImageFormat);
		data = source;
		// Must run after Identify, because it reads both ImageInfo and ImageFormat.
		ResolveImageKind();
	}

	/// <summary>
	/// Creates an image holder from the source byte array.
	/// </summary>
	/// <param name="source">Array of bytes from which the image will be constructed</param>
	/// <returns>An initialized object that represents the image.</returns>
	public static ImageInfoHolder FromBytes(byte[] source)
	{
		// Checked here so the private constructor never receives null.
		if (source == null)
		{
			throw new ArgumentNullException(ResourceStrings2.DecodeString(1197375902));
		}
		return new ImageInfoHolder(source);
	}

	public static bool IsNotEmpty(string value)
	{
		if (TextUtil.zqs(value) > 0) return true;
		return false;
	}

	internal void ResolveImageKind()
	{
		// When ImageInfo is null, imageKind keeps its default value.
		if (ImageInfo != null)
		{
			// BMP, GIF and any format not listed below share one kind; only JPEG and PNG get their
			// own.
			if (ImageFormat is BmpFormat)
			{
				imageKind = ImageKind.vuy();
				return;
			}

			if (ImageFormat is GifFormat)
			{
				imageKind = ImageKind.vuy();
				return;
			}

			if (ImageFormat is JpegFormat)
			{
				imageKind = ImageKind.vuz();
				return;
			}

			if (ImageFormat is PngFormat)
			{
				imageKind = ImageKind.vux();
				return;
			}

			imageKind = ImageKind.vuy();
		}
	}
	/// <summary>
	/// Closes all allocated resources.
	/// </summary>
	public void Dispose()
	{
		Dispose2(true);
	}

	/// <summary>
	/// Internal method for resource cleanup.
	/// </summary>
	/// <param name="disposing">A value indicating whether to dispose all allocated resources.</param>
	protected virtual void Dispose2(bool disposing)
	{
		if (!disposed)
		{
			disposed = true;
		}
	}

	/// <summary>
	/// Gets the image width in pixels.
	/// </summary>
	/// <returns>The width in pixels.</returns>
	public virtual double GetWidth()
	{
		return ImageInfo.Width;
	}

	/// <summary>
	/// Gets the image height in pixels.
	/// </summary>
	/// <returns>The height in pixels.</returns>
	public virtual double GetHeight()
	{
		return ImageInfo.Height;
	}

	/// <summary>
	/// Gets the image width in points.
	/// </summary>
	/// <returns>The width in points.</returns>
	public virtual double GetWidthInPoints()
	{
		// 72 points per inch over 96 pixels per inch, so 800 px wide is 600 pt.
		return ((double)ImageInfo.Width) * 72 / 96;
	}

	/// <summary>
	/// Gets the image height in points.
	/// </summary>
	/// <returns>The height in points.</returns>
	public virtual double GetHeightInPoints()
	{
		return ((double)ImageInfo.Height) * 72 / 96;
	}

	public virtual int GetPixelWidth()
	{
		return (int)ImageInfo.Width;
	}

	public virtual int GetPixelHeight()
	{
		return (int)ImageInfo.Height;
	}

	/// <summary>
	/// Converts pixels to points at a fixed 96 pixels per inch, ignoring the stored resolution; for
	/// example, 800 px gives 800 * 72 / 96 = 600 pt.
	/// </summary>
	public virtual XSize GetSizeInPoints()
	{
		return new XSize(GetWidthInPoints(), GetHeightInPoints());
	}

	public virtual double GetHorizontalResolution()
	{
		return ImageInfo.Metadata.HorizontalResolution;
	}

	public virtual double GetVerticalResolution()
	{
		return ImageInfo.Metadata.VerticalResolution;
	}

	public virtual bool IsEnabled()
	{
		return enabled;
	}

	public virtual void SetEnabled(bool value)
	{
		enabled = value;
	}

	public ImageKind GetImageKind()
	{
		return imageKind;
	}

	internal void BeginOperation(PendingOperation operation)
	{
		// Only one operation may be active at a time; a second BeginOperation before EndOperation
		// throws.
		if (activeOperation != null)
		{
			throw new InvalidOperationException(ResourceStrings2.DecodeString(1197375893));
		}
		activeOperation = operation;
	}

	internal void CompleteOperation()
	{
		if (activeOperation == null)
		{
			throw new InvalidOperationException(ResourceStrings2.DecodeString(1197375941));
		}
		// This does not clear activeOperation, so EndOperation with the same instance is still
		// required afterwards.
		activeOperation.gtl();

	}

	internal void EndOperation(PendingOperation operation)
	{
		// This is a reference comparison, so calling it with null while no operation is active
		// passes.
		if (activeOperation != operation)
		{
			throw new InvalidOperationException(ResourceStrings2.DecodeString(1197375941));
		}
		activeOperation = null;
	}

	internal PendingOperation GetActiveOperation()
	{
		return activeOperation;
	}

	/// <summary>
	/// Sets the field directly, without the single-operation check in BeginOperation.
	/// </summary>
	internal void SetActiveOperation(PendingOperation operation)
	{
		activeOperation = operation;
	}
}
