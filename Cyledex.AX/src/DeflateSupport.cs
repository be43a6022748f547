/*
 * Decodes a DEFLATE stream through a resumable state machine held in InflateDecoder. Callers
 * supply compressed bytes with SetInput and then call Inflate. Inflate drains decoded bytes from
 * the output window into the caller's buffer and advances DecodeBlock one step at a time.
 * DecodeBlock reads the mode field to choose what to parse next: a block header, the parts of a
 * stored block, dynamic table data, or Huffman-coded data. When a step lacks input it returns
 * false and keeps its mode, so the next call resumes at the same point.
 */
using System;

internal static partial class DeflateSupport
{
    private static partial class Decompression
    {
        private sealed partial class InflateDecoder
        {
            /// <summary>
            /// Runs one step of the state machine. It returns false when it cannot go on for now,
            /// because more input is needed or the stream is finished, and true when the caller
            /// should call it again.
            /// </summary>
            private bool DecodeBlock()
            {
                // Modes 0, 1 and 11 hand off to their own methods, and mode 2 reads a block
                // header. Modes 3 to 10 fall through to the sequential checks below, so a single
                // call can move a stored block from 3 to 4 to 5.
                switch (this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd)
                {
                    case 0:
                        return this.dje_zPCERD93AW3GND7XJGNP2XCSBS5U4DSUEMX_ejd();
                    case 1:
                        return this.dje_zJ4DCKSYLPDHPJ3EUHBY8LQFMDFTCV44B3S_ejd();
                    case 11:
                        return this.dje_zQLQZVKNR64DRBFDSCPKV6P4U257A_ejd();
                    case 2:
                    {
                        // A final block was already seen, so no further header is read here.
                        if (this.dje_zU7PSTPNE8TST56MKJTHZ92WQ3XMDK5NY53_ejd)
                        {
                            if (this.dje_z9XJJ5TP8XCDEN5TSWLJMMKHECMNCE5SKUW_ejd)
                            {
                                this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd = 12;
                                return false;
                            }
                            this.input.dje_zVGJARDFS2EYVW5ZJPES42ADJT2TK5VJAJS_ejd();
                            // The trailer counter is loaded before switching to mode 11, whose
                            // handler runs on the next call.
                            this.trailerBytesLeft = 32;
                            this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd = 11;
                            return true;
                        }
                        // Reads the 3-bit DEFLATE header, and consumes it only after a
                        // non-negative result confirms that all bits are present. A negative
                        // result leaves mode 2 in place so the header is read again later.
                        int header = this.input.dje_z949A5Z9JMNYK9CJRC23ADZY9G8LSVD5TAW_ejd(3);
                        if (header < 0)
                        {
                            return false;
                        }
                        this.input.dje_z5B9CCBJ6EF7XSTY5L4FBDDFZ2VWBAUJ48S_ejd(3);
                        // Bit 0 marks the final block. For example, header 5 (binary 101) sets the
                        // final flag, and 5 >> 1 = 2 selects dynamic tables.
                        if ((header & 1) != 0)
                        {
                            this.dje_zU7PSTPNE8TST56MKJTHZ92WQ3XMDK5NY53_ejd = true;
                        }
                        // Block types are 0 for stored, 1 for fixed Huffman and 2 for dynamic
                        // Huffman. Type 3 (header 6 or 7) is reserved and throws.
                        switch (header >> 1)
                        {
                        case 0:
                            // Stored block data starts on a byte boundary, so the input is aligned
                            // before the length is read.
                            this.input.dje_zVGJARDFS2EYVW5ZJPES42ADJT2TK5VJAJS_ejd();
                            this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd = 3;
                            break;
                        case 1:
                            // Fixed blocks reuse the shared static trees and skip straight to data
                            // decoding in mode 7.
                            this.literalTable = HuffmanTree.StaticLiteralTree;
                            this.distanceTable = HuffmanTree.dje_zTF2MGDNL443ARMY27X5KZHNTR2K3E6RRBX_ejd;
                            this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd = 7;
                            break;
                        case 2:
                            // A fresh table reader is created for each dynamic block. Mode 6 then
                            // fills it from the input, possibly across several calls.
                            this.dynamicTables = new dje_zB4E4EVQ4YQP884B3NNUYPNV39NJR3M3DAQ_ejd();
                            this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd = 6;
                            break;
                        default:
                            throw new Exception("Unknown block type " + header);
                        }
                        return true;
                    }
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                        break;
                    case 12:
                        return false;
                    default:
                        throw new Exception("Unknown mode");
                }
                if (this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd == 3)
                {
                    if ((this.storedLength = this.input.dje_z949A5Z9JMNYK9CJRC23ADZY9G8LSVD5TAW_ejd(16)) < 0)
                    {
                        return false;
                    }
                    this.input.dje_z5B9CCBJ6EF7XSTY5L4FBDDFZ2VWBAUJ48S_ejd(16);
                    this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd = 4;
                }
                if (this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd == 4)
                {
                    int complement = this.input.dje_z949A5Z9JMNYK9CJRC23ADZY9G8LSVD5TAW_ejd(16);
                    if (complement < 0)
                    {
                        return false;
                    }
                    this.input.dje_z5B9CCBJ6EF7XSTY5L4FBDDFZ2VWBAUJ48S_ejd(16);
                    // NLEN must be the one's complement of LEN. For example, a length of 16
                    // requires 16 ^ 65535 = 65519.
                    if (complement != (this.storedLength ^ 65535))
                    {
                        throw new Exception("broken uncompressed block");
                    }
                    this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd = 5;
                }
                if (this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd == 5)
                {
                    // A stored block may be copied in pieces. The remaining length shrinks by each
                    // amount copied, and mode 2 returns only when it reaches 0.
                    int copied = this.window.dje_z4AR3ZTL2BV9NTVATWGGWM3WD23WQ_ejd(this.input, this.storedLength);
                    this.storedLength -= copied;
                    if (this.storedLength == 0)
                    {
                        this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd = 2;
                        return true;
                    }
                    // Keeps going only while input remains, because an empty input means nothing
                    // more can be copied now.
                    return !this.input.dje_z7C7RN2L8RGK9CB7U83N3F558EHHQP4KPR2_ejd();
                }
                if (this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd == 6)
                {
                    if (!this.dynamicTables.dje_zXGJMGLEYB43ZXANJN43HZV5DLS4PF8RXLW_ejd(this.input))
                    {
                        return false;
                    }
                    this.literalTable = this.dynamicTables.dje_zTWKEZHGXQEMLB9PF97FULH3AADAAXNTCDZ_ejd();
                    this.distanceTable = this.dynamicTables.dje_zGRQ4S7NDMWN9PMBQ43A6KDZXT5YD9JLXZQ_ejd();
                    this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd = 7;
                }
                // Modes 7 to 10 all end here, as do dynamic blocks once their tables are read.
                return this.dje_zWLBC3SLZ69V52ARF5CENMHRWYHCSYFLUBQ_ejd();
            }

            public void SetDictionary(byte[] buffer)
            {
                this.SetDictionary(buffer, 0, buffer.Length);
            }

            /// <summary>
            /// Loads a preset dictionary into the window. This is allowed only when NeedsDictionary
            /// reports mode 1, after which decoding resumes at a block header.
            /// </summary>
            public void SetDictionary(byte[] buffer, int index, int count)
            {
                if (buffer == null)
                {
                    throw new ArgumentNullException("buffer");
                }
                if (index < 0)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                if (count < 0)
                {
                    throw new ArgumentOutOfRangeException("count");
                }
                if (!this.NeedsDictionary())
                {
                    throw new InvalidOperationException("Dictionary is not needed");
                }
                this.window.dje_zBSJ5369FEATKBYXA65UVCM7ACATA_ejd(buffer, index, count);
                this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd = 2;
            }

            public void SetInput(byte[] buffer)
            {
                this.SetInput(buffer, 0, buffer.Length);
            }

            /// <summary>
            /// Hands the bytes to the input reader and adds count to the running total used by
            /// GetTotalInput.
            /// </summary>
            public void SetInput(byte[] buffer, int index, int count)
            {
                this.input.dje_zYZRLLYEZ6PBYNZPHBLRZPRA7RK2CQQU4JX_ejd(buffer, index, count);
                this.totalInput += (long)count;
            }

            public int Inflate(byte[] buffer)
            {
                if (buffer == null)
                {
                    throw new ArgumentNullException("buffer");
                }
                return this.Inflate(buffer, 0, buffer.Length);
            }

            /// <summary>
            /// Fills buffer[offset..offset+count) and returns how many bytes were written, which
            /// may be fewer than count when input runs out or the stream ends.
            /// </summary>
            public int Inflate(byte[] buffer, int offset, int count)
            {
                if (buffer == null)
                {
                    throw new ArgumentNullException("buffer");
                }
                if (count < 0)
                {
                    throw new ArgumentOutOfRangeException("count");
                }
                if (offset < 0)
                {
                    throw new ArgumentOutOfRangeException("offset");
                }
                if (offset + count > buffer.Length)
                {
                    throw new ArgumentException("count exceeds buffer bounds");
                }
                // A zero-length request still advances the decoder by one step unless it is
                // finished.
                if (count == 0)
                {
                    if (!this.IsFinished())
                    {
                        this.DecodeBlock();
                    }
                    return 0;
                }
                int totalRead = 0;
                do
                {
                    // In mode 11 no output is copied to the caller.
                    if (this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd != 11)
                    {
                        // Output already in the window is copied first. The loop stops as soon as
                        // the request is fully met, without decoding further.
                        int copied = this.window.dje_zGQG4YVFM9NJAKQ94DUR63VFUDWHZKQQDF3_ejd(buffer, offset, count);
                        if (copied > 0)
                        {
                            offset += copied;
                            totalRead += copied;
                            this.totalOutput += (long)copied;
                            count -= copied;
                            if (count == 0)
                            {
                                break;
                            }
                        }
                    }
                }
                while (this.DecodeBlock() || (this.window.dje_zSUC8MASLTMMBQWRUUGM2ZAF7UGCQJ739YZ_ejd() > 0 && this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd != 11));
                // The do-while loop continues while DecodeBlock makes progress, or while the
                // window still holds output and the mode is not 11.
                return totalRead;
            }

            public bool NeedsInput()
            {
                return this.input.dje_z7C7RN2L8RGK9CB7U83N3F558EHHQP4KPR2_ejd();
            }

            public bool NeedsDictionary()
            {
                // Mode 1 asks for a dictionary only once the trailer counter has reached 0.
                return this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd == 1 && this.trailerBytesLeft == 0;
            }

            public bool IsFinished()
            {
                // Finishing requires both mode 12 and an empty window, so pending output keeps the
                // decoder unfinished.
                return this.dje_z5C5HX7BY7XDSB79NDYT44HHVYUQA_ejd == 12 && this.window.dje_zSUC8MASLTMMBQWRUUGM2ZAF7UGCQJ739YZ_ejd() == 0;
            }

            public long GetTotalOutput()
            {
                return this.totalOutput;
            }

            public long GetTotalInput()
            {
                long total = this.totalInput;
                // Counts only consumed bytes. For example, 100 bytes supplied with 30 still
                // available gives 70.
                return total - (long)this.GetAvailableInput();
            }

            public int GetAvailableInput()
            {
                return this.input.dje_zSDDT6KLAZYVQ4SPL7ENN6X8ZWFDQZQRFLZ_ejd();
            }
        }
    }
}
