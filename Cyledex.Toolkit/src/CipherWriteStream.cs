/*
 * Compresses the bytes written to it with a Deflater. Once a password is set, it also XORs each
 * compressed chunk with a byte stream drawn from three 32-bit key words, then passes the chunk to
 * the wrapped stream. Write hands input to the Deflater, and FlushTransform drains the output into
 * the shared buffer until more input is needed. Flush requests a sync flush and drains; Close runs
 * FinalizeOutput, which requests a full flush and drains until the Deflater reports finished. The
 * key words advance with every byte they process, so the password must be set before the first
 * write for all output to be transformed.
 */
#region Initialization

using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;

#endregion Initialization

#region Code
internal sealed class CipherWriteStream : Stream
{
    private string priateProperty;
    /// <summary>
    /// Three key words; null means chunks reach the wrapped stream exactly as the Deflater produced
    /// them.
    /// </summary>
    private uint[] keys;
    /// <summary>
    /// Reused for every Deflate chunk; ApplyKeyStream changes it in place just before each write.
    /// </summary>
    private byte[] buffer;
    protected Deflater blockTransformable;
    protected Stream BaseStream;
    private bool closed;
    /// <summary>
    /// Whether this stream owns the base stream; true by default, so Close also closes the wrapped
    /// stream unless this is cleared.
    /// </summary>
    private bool flag = true;

    public CipherWriteStream(Stream stream) : this(stream, new Deflater(), 512)
    {
    }

    public CipherWriteStream(Stream stream, Deflater iBlocksTransform): this(stream, iBlocksTransform, 512) {}

    public CipherWriteStream(Stream stream, Deflater iBlocksTransform, int bufferLength)
    {
        if (stream == null)
            throw new ArgumentNullException(ResourceStrings2.GetString(1197355936));
        else if (!stream.CanWrite)
            throw new ArgumentException(ResourceStrings2.GetString(1197355967), ResourceStrings2.GetString(1197355930));
        else if (iBlocksTransform == null)
            throw new ArgumentNullException(ResourceStrings2.GetString(1197355921));
        else if (bufferLength < 512)
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(1197356012));

        this.BaseStream = stream;
        this.buffer = new byte[bufferLength];
        this.blockTransformable = iBlocksTransform;
    }

    /// <summary>
    /// Flushes data stream out.
    /// </summary>
    public void FinalizeOutput()
    {
        this.blockTransformable.RequestFullFlush();

        // A Deflate call that yields no bytes ends the loop early; the check after the loop then
        // throws if the Deflater still is not finished.
        while (!this.blockTransformable.IsFinished())
        {
            int deflated = this.blockTransformable.Deflate(this.buffer, 0, this.buffer.Length);
            if (deflated <= 0)
                break;

            if (this.keys != null)
                this.ApplyKeyStream(this.buffer, 0, deflated);

            this.BaseStream.Write(this.buffer, 0, deflated);
        }

        if (!this.blockTransformable.IsFinished())
            throw new CipherException(ResourceStrings2.GetString(1197356027));

        this.BaseStream.Flush();

        if (this.keys != null)
            this.keys = null;
    }

    public bool GetOwnsBaseStream()
    {
        return this.flag;
    }

    public void SetOwnsBaseStream(bool value)
    {
        this.flag = value;
    }

    public bool IsBaseSeekable()
    {
        return this.BaseStream.CanSeek;
    }

    public string GetPassword()
    {
        return this.priateProperty;
    }

    public void SetPassword(string value)
    {
        // An empty string is stored as null and the method returns at once.
        if (value != null && value.Length == 0)
        {
            this.priateProperty = null;
            return;
        }
        this.priateProperty = value;
        // A non-null password rebuilds the keys from their fixed start values; null drops them.
        if (value != null)
            this.InitializeKeys(value);
        else
            this.keys = null;
    }

    protected void ApplyKeyStream(byte[] buffer, int index, int count)
    {
        for (int i = index; i < index + count; i++)
        {
            // The byte is saved before the XOR so that the keys advance on the input byte, not on
            // the transformed one.
            byte temp = buffer[i];
            buffer[i] ^= this.NextKeyByte();
            this.UpdateKeys(temp);
        }
    }

    protected void InitializeKeys(string password)
    {
        this.keys = new uint[] { 0x12345678U, 0x23456789U, 0x34567890U };
        // Each byte of the converted password advances the keys once, in order, so the same
        // password always gives the same starting state.
        byte[] ansiEncodedBytes = StringBytes.wlx(password);

        for (int i = 0; i < ansiEncodedBytes.Length; i++)
        {
            this.UpdateKeys(ansiEncodedBytes[i]);
        }
    }

    protected byte NextKeyByte()
    {
        // The low 16 bits of keys[2], with bit 1 forced on, give temp; temp times (temp ^ 1),
        // shifted right 8, gives the byte. Example: if those bits are 0x0000, temp is 2, 2 * 3 =
        // 6, and 6 >> 8 = 0.
        uint temp = ((this.keys[2] & 0xFFFFU) | 0x2U);
        return (byte)((temp * (temp ^ 0x1U)) >> 8);
    }

    protected void UpdateKeys(byte value)
    {
        this.keys[0] = CryptoMath.acki(this.keys[0], value);
        // Only the low byte of keys[0] is added; keys[1] is then stepped by a uint multiply and
        // add, and keys[2] is fed only the top byte of the new keys[1].
        this.keys[1] += (byte)this.keys[0];
        this.keys[1] = this.keys[1] * 0x08088405U + 1U;
        this.keys[2] = CryptoMath.acki(this.keys[2], (byte)(this.keys[1] >> 24));
    }

    protected void FlushTransform()
    {
        // Drains until the Deflater asks for input; a zero-byte Deflate ends the loop, and the
        // check below throws if input is still not needed.
        while (!this.blockTransformable.NeedsInput())
        {
            int deflated = this.blockTransformable.Deflate(this.buffer, 0, this.buffer.Length);

            if (deflated <= 0)
                break;

            if (this.keys != null)
                this.ApplyKeyStream(this.buffer, 0, deflated);

            this.BaseStream.Write(this.buffer, 0, deflated);
        }

        if (!this.blockTransformable.NeedsInput())
            throw new CipherException(ResourceStrings2.GetString(1197355994));
    }

    #region Stream Members
    public override bool CanRead => false;

    public override bool CanSeek => false;

    /// <summary>
    /// CanWrite, Length and the Position getter come from the wrapped stream; setting Position and
    /// seeking are refused.
    /// </summary>
    public override bool CanWrite => this.BaseStream.CanWrite;

    public override long Length => this.BaseStream.Length;

    public override long Position
    {
        get => this.BaseStream.Position;
        set => throw new NotSupportedException(ResourceStrings2.GetString(1197355790));
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException(ResourceStrings2.GetString(1197355872));
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException(ResourceStrings2.GetString(1197355858));
    }

    public override int ReadByte()
    {
        throw new NotSupportedException(ResourceStrings2.GetString(1197355137));
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException(ResourceStrings2.GetString(1197355255));
    }

    public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
    {
        throw new NotSupportedException(ResourceStrings2.GetString(1197355041));
    }

    public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
    {
        throw new NotSupportedException(ResourceStrings2.GetString(1197355106));
    }

    public override void Flush()
    {
        // Requests a sync flush, drains whatever the Deflater then yields, and flushes the wrapped
        // stream.
        this.blockTransformable.RequestSyncFlush();
        this.FlushTransform();
        this.BaseStream.Flush();
    }

    public override void Close()
    {
        if (!closed)
        {

            // Marked closed before finishing, so a second Close does nothing even if
            // FinalizeOutput threw.
            closed = true;
            try
            {
                this.FinalizeOutput();
                keys = null;
            }
            finally
            {
                // This sits in finally so that an owned base stream is closed even when finishing
                // failed.
                if (this.flag)
                {
                    this.BaseStream.Close();
                }
            }
        }
    }

    public override void WriteByte(byte value)
    {
        // Allocates a one-byte array on each call and goes through Write.
        byte[] buffer = new byte[1];
        buffer[0] = value;
        this.Write(buffer, 0, 1);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        // Input goes to the Deflater with no argument checks here and is drained at once, so
        // compressed output reaches the wrapped stream during Write.
        blockTransformable.SetInput(buffer, offset, count);
        FlushTransform();
    }
    #endregion
}
#endregion Code
