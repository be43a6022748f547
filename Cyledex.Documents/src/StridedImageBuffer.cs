using System;

///<summary>
/// Exposes a region of a pixel buffer that stores one byte per pixel.
///</summary>
internal sealed class StridedImageBuffer : PixelSourceBase
{
    #region private fields

    private readonly byte[] _buffer;
    private readonly int _pitch;
    private readonly int _buffHeight;

    private readonly int _x;
    private readonly int _y;
    #endregion

    #region constructors / destructors

    ///<summary>
    /// Wraps existing pixel data without copying it.
    ///</summary>
    ///<param name="buffer">The pixel data to wrap.</param>
    ///<param name="pitch">Number of bytes in the full buffer per scanline.</param>
    ///<param name="buffHeight">Number of scanlines in the full image.</param>
    ///<param name="x">Left edge.</param>
    ///<param name="y">Top.</param>
    ///<param name="width">Width of region to expose.</param>
    ///<param name="height">Height of region to expose.</param>
    ///<param name="flipHorizontal">Mirror every scanline of the region (left to right).</param>
    public StridedImageBuffer(byte[] buffer, int pitch, int buffHeight, int x, int y, int width, int height,
                              bool flipHorizontal)
        : base(width, height)
    {
        // The region must fit within pitch bytes per row and buffHeight rows. For example, pitch
        // 100 with x 40 allows a width up to 60.
        if (x + width > pitch || y + height > buffHeight)
        {
            throw new ArgumentException("Bad requested region");
        }

        _buffer = buffer;
        _pitch = pitch;
        _buffHeight = buffHeight;
        _x = x;
        _y = y;

        if (flipHorizontal)
        {
            // Mirrors the caller's buffer in place, so every other view over the same array sees
            // the flipped rows.
            MirrorRows(width, height);
        }
    }

    /// <summary>
    /// View over a packed buffer whose rows are exactly width bytes, starting at the origin.
    /// </summary>
    private StridedImageBuffer(byte[] buffer, int width, int height)
        : base(width, height)
    {
        _buffer = buffer;
        Pixels = buffer;
        _pitch = width;
        _buffHeight = height;

        _x = 0;
        _y = 0;
    }
    #endregion

    #region public methods

    /// <summary>
    /// Get the raw pixel buffer.
    /// </summary>
    ///<param name="buffer">If buffer has not enough space to store the scanline a new buffer will be allocated.</param>
    ///<param name="row">The scanline to retrieve.</param>
    ///<returns>The modified buffer.</returns>
    public override byte[] GetRow(int row, byte[] buffer)
    {
        if (row < 0 || row >= Height())
        {
            throw new ArgumentException("Invalid row requested" + row.ToString());
        }

        int need = WidthBytes();

        if (buffer == null || buffer.Length < need)
        {
            buffer = new byte[need];
        }

        // identify the row being requested (relative top top left of file)
        int o1 = (row + _y)*_pitch + _x;

        Array.Copy(_buffer, o1, buffer, 0, need);

        return buffer;
    }

    /// <summary>
    /// Get all raw pixels. 
    /// </summary>
    ///<returns>The pixel buffer.</returns>
    public override byte[] Bytes()
    {
        int needWidth = WidthBytes();
        int needHeight = Height();

        // Returns the shared array itself, not a copy, so writes by the caller reach this view.
        if (needWidth == _pitch && needHeight == _buffHeight)
        {
            //if unrestricted return all the pixels
            return _buffer;
        }

        int need = needWidth*needHeight;
        byte[] pixels = new byte[need];
        int srcOff = _y*_pitch + _x;

        // Full-width rows are contiguous, so a single copy covers the whole region.
        if (needWidth == _pitch)
        {
            //whole scanlines: return them in one call
            Array.Copy(_buffer, srcOff, pixels, 0, need);
            return pixels;
        }

        // return restricted lines
        for (int i = 0; i < needHeight; i++)
        {
            int destOff = i*needWidth;
            Array.Copy(_buffer, srcOff, pixels, destOff, needWidth);
            srcOff += _pitch;
        }

        return pixels;
    }

    /// <summary>
    /// Determines if this object supports direct pixel access. 
    /// </summary>
    ///<returns>True if this object supports direct pixel access; otherwise false.</returns>
    public override bool IsDirectAccess()
    {
        return true;
    }

    public override ImageSource Clone(int x, int y, int width, int height)
    {
        // Offsets are relative to this view. No flip is passed, so the already mirrored data is
        // not mirrored again.
        return new StridedImageBuffer(_buffer, _pitch, _buffHeight, _x + x, _y + y, width, height, false);
    }

    /// <summary>
    /// Takes the top-left byte of each 2x2 block as an opaque grey ARGB value, e.g. 0x40 becomes
    /// 0xFF404040. With an odd width or height, the last column or row is dropped.
    /// </summary>
    public int[] ToDownsampledArgb()
    {
        int panelWidth = WidthBytes()/2;
        int panelHeight = Height()/2;

        int[] color = new int[panelWidth*panelHeight];
        byte[] b = _buffer;
        int o2 = _y * _pitch + _x;
        for (int i = 0; i < panelHeight; i++)
        {
            int destOff = i*panelWidth;
            for (int j = 0; j < panelWidth; j++)
            {
                int v = b[o2 + j*2] & 0xff;
                color[destOff + j] = unchecked((int) 0xff000000) | (v << 16) | (v << 8) | v;
            }

            // Skips two scanlines per output row.
            o2 += _pitch*2;
        }

        return color;
    }


    public int HalfWidth()
    {
        return WidthBytes()/2;
    }

    public int HalfHeight()
    {
        return Height()/2;
    }


    #endregion

    #region private methods

    private void MirrorRows(int width, int height)
    {
        byte[] buffer = _buffer;
        int buffOffset = _y * _pitch + _x;

        for (int y = 0; y < height; y++)
        {
            // Swaps bytes from both ends toward the middle. With an odd width the centre byte
            // stays in place, e.g. width 5 swaps 2 pairs.
            int mid = buffOffset + width / 2;
            int xReserved = buffOffset + width - 1;

            for (int xR = buffOffset; xR < mid; xR++)
            {
                byte v = buffer[xR];

                buffer[xR] = buffer[xReserved];
                buffer[xReserved] = v;

                xReserved--;
            }

            buffOffset += _pitch;
        }
    }

    #endregion

    protected override ImageSource CreateView(byte[] pixels, int width, int height)
    {
        return new StridedImageBuffer(pixels, width, height);
    }
}
