internal static partial class ResourceStrings2 {
    /// <summary>
    /// Key used for every entry when the resource header starts with a non-zero length. While this
    /// is null, each entry's key comes from keyLength or from the entry itself.
    /// </summary>
    private static byte[] sharedKey;

    /// <summary>
    /// Read only when sharedKey is null. A value of -1 means each entry stores its own masked key
    /// length; any other value is the key length for all entries.
    /// </summary>
    private static short keyLength;

    /// <summary>
    /// Computed once when the resource is first opened and reused by later calls. It masks entry
    /// positions, headers and per-entry keys.
    /// </summary>
    private static int seed;

    /// <summary>
    /// Holds decoded strings by final id. It is also the lock object that serializes all reads from
    /// the shared stream.
    /// </summary>
    private static System.Collections.Concurrent.ConcurrentDictionary<int, string> cache;

    private static int seedAdjustment;

    /// <summary>
    /// Null until the first decode opens the resource stream. Its null test is how DecodeString
    /// knows setup is still pending.
    /// </summary>
    private static ResourceStrings2.ResourceReader reader;

    /// <summary>
    /// Public key token of the executing assembly, or null when it has none. When it is set and
    /// state matches, decoded bytes get an extra XOR pass.
    /// </summary>
    private static byte[] publicKeyToken;

    private static int state;

    private static ResourceStrings2.DecodeFlags flags;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static ResourceStrings2() {
        int offset;
        int start = 428007831;
        offset = 1227776381 - start;
        ResourceStrings2.cache = new System.Collections.Concurrent.ConcurrentDictionary<int, string>();
        ResourceStrings2.seedAdjustment += -~-~-~-~~-~(-577907931 ^ start ^ offset);
        ResourceStrings2.flags |= ResourceStrings2.DecodeFlags.Initialized;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static string GetString(int id) {
        string text;
        if (ResourceStrings2.cache.TryGetValue(id, out text)) {
            return text;
        }
        return ResourceStrings2.DecodeString(id, true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static string DecodeString(int id, bool intern) {
        int mixA = -532564041;
        int mixB = mixA + 45427468;
        string result = null;
        while (true) {
            bool redirected = false;
            int localSeed;
            int header = 0;
            int rawHeader = 0;
            int currentState = 0;
            int expectedState = 0;
            int check = 0;
            byte[] key = null;
            byte[] payload = null;
            byte[] token = null;
            lock (ResourceStrings2.cache) {
                // First call only: opens the embedded resource, reads its key header and derives
                // seed and state. Later calls go straight to the entry read.
                if (ResourceStrings2.reader == null) {
                    System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                    System.Reflection.Assembly callingAssembly;
                    try {
                        callingAssembly = System.Reflection.Assembly.GetCallingAssembly();
                    }
                    catch (System.PlatformNotSupportedException)
                    {
                        callingAssembly = executingAssembly;
                    }
                    ResourceStrings2.state |= (-43817098 - mixA + mixB);
                    System.Reflection.Assembly assembly = executingAssembly;
                    System.Text.StringBuilder nameBuilder = new System.Text.StringBuilder();
                    int part = mixA ^ 1239429910 ^ mixB;
                    nameBuilder.Append((char)(byte)part).Append((char)(byte)(part >> 8)).Append((char)(byte)(part >> 16)).Append((char)(byte)(part >> 24));
                    part = -72347680 - mixA - mixB;
                    nameBuilder.Append((char)(byte)part).Append((char)(byte)(part >> 24)).Append((char)(byte)(part >> 8)).Append((char)(byte)(part >> 16));
                    part = (1920913669 ^ mixA) + mixB;
                    nameBuilder.Append((char)(byte)(part >> 24)).Append((char)(byte)(part >> 8)).Append((char)(byte)part).Append((char)(byte)(part >> 16));
                    part = -1019700497 - mixA - mixB;
                    nameBuilder.Append((char)(byte)part);
                    System.IO.Stream stream = assembly.GetManifestResourceStream(nameBuilder.ToString());
                    ResourceStrings2.reader = new ResourceStrings2.ResourceReader(stream);
                    // The first field chooses the key scheme. A non-zero length means one shared
                    // key follows; zero means a two-byte key length follows instead.
                    short sharedLength = (short)(ResourceStrings2.reader.ReadInt16() ^ (short)(-~~-~-(-~-~~(1019697935 + mixA ^ mixB))));
                    if (sharedLength == 0)
                    {
                        ResourceStrings2.keyLength = (short)(ResourceStrings2.reader.ReadInt16() ^ (short)(~-(-~-~~-~-~((-45550999 ^ mixA) + mixB))));
                    }
                    else
                    {
                        ResourceStrings2.sharedKey = ResourceStrings2.reader.ReadBytes(sharedLength);
                    }
                    assembly = executingAssembly;
                    System.Reflection.AssemblyName assemblyName = ResourceStrings2.GetAssemblyName(assembly);
                    ResourceStrings2.publicKeyToken = ResourceStrings2.GetPublicKeyToken(assemblyName);
                    localSeed = ResourceStrings2.seedAdjustment;
                    ResourceStrings2.seedAdjustment = 0;
                    localSeed ^= -1246274728 - mixA ^ mixB;
                    localSeed ^= mixA + -1223041677 + mixB;
                    int hash = 522793345 - mixA ^ mixB ^ localSeed;
                    int step = (mixA ^ 45569167) - mixB;
                    // Each value the iterator yields is folded into hash and step in order, so the
                    // final hash depends on the whole sequence.
                    INodeEnumerator<int> enumerator = ((IEnumerableSource<int>)new SequenceIterators.TransformSequenceIterator(-45427468 - mixA ^ mixB)
                    {
                        Input = hash
                    }).GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            int value = enumerator.GetCurrent();
                            hash ^= value - step;
                            step -= hash + 3 >> 8;
                        }
                    }
                    finally
                    {
                        if (enumerator != null)
                        {
                            enumerator.Release();
                        }
                    }
                    localSeed ^= ~-(-~~-(-~~-~(-1495772002 + mixA + mixB)));
                    // C# remainder keeps the sign of the dividend, so adjustment is negative when
                    // the product is negative.
                    int adjustment = (mixA + 45432761 - mixB) * hash % (mixA ^ 51386521 ^ mixB);
                    localSeed = (adjustment + localSeed);
                    ResourceStrings2.seed = localSeed;
                    ResourceStrings2.state = (ResourceStrings2.state & (-850733720 - mixA ^ mixB)) ^ ((mixA ^ 45566704) - mixB);
                    if (((int)ResourceStrings2.flags & ~-(-~-~~-(-~~(mixA + 1019700604 ^ mixB)))) == 0)
                    {
                        ResourceStrings2.state = (-45383506 - mixA + mixB);
                    }
                }
                else
                {
                    localSeed = ResourceStrings2.seed;
                }
                // In this state every id decodes to the same fixed three-character string without
                // touching the stream.
                if (ResourceStrings2.state == (mixA ^ 45612750 ^ mixB))
                {
                    char[] fallback = new char[3];
                    fallback[0] = (char)(-45427380 - mixA + mixB);
                    fallback[1] = '0';
                    fallback[2] = (char)(45427556 + mixA - mixB);
                    result = new string(fallback);
                    return result;
                }
                // The entry offset is id masked with constants and seed, so each id maps to one
                // fixed offset for the life of the process.
                int position = id ^ (-627219220 ^ mixA ^ mixB) ^ localSeed;
                position ^= 1438165568 + mixA - mixB;
                ResourceStrings2.reader.GetStream().Position = (long)position;
                if (ResourceStrings2.sharedKey != null)
                {
                    key = ResourceStrings2.sharedKey;
                }
                else
                {
                    short length;
                    // Per-entry lengths are stored XORed with the position, so identical bytes at
                    // different offsets yield different lengths.
                    if (ResourceStrings2.keyLength == -1)
                    {
                        length = (short)(ResourceStrings2.reader.ReadInt16() ^ (mixA ^ -45563316 ^ mixB) ^ position);
                    }
                    else
                    {
                        length = ResourceStrings2.keyLength;
                    }
                    if (length == 0)
                    {
                        key = null;
                    }
                    else
                    {
                        key = ResourceStrings2.reader.ReadBytes(length);
                        // Each key byte is XORed with one byte of seed, cycling from low to high.
                        // For example, i = 0 uses bits 0 to 7, and i = 5 uses bits 8 to 15 because
                        // (5 & 3) << 3 is 8.
                        for (int i = 0; i != key.Length; i = 1 + i)
                        {
                            key[i] ^= (byte)(ResourceStrings2.seed >> ((i & 3) << 3));
                        }
                    }
                }
                header = ResourceStrings2.reader.ReadInt32() ^ position ^ -~~-(-~-~~(1538928226 - mixA + mixB)) ^ localSeed;
                // A redirect entry holds a four-byte target id instead of text. For example, bytes
                // {0x11, 0x22, 0x33, 0x44} assemble to 0x22441133 before the final XOR.
                if (header == mixA + 45427466 - mixB)
                {
                    byte[] target = ResourceStrings2.reader.ReadBytes(4);
                    id = -1557662745 ^ mixA ^ mixB ^ localSeed;
                    id = (((int)target[2] | (int)target[3] << 16 | (int)target[0] << 8 | (int)target[1] << 24) ^ -id);
                    redirected = true;
                }
                else
                {
                    currentState = ResourceStrings2.state;
                    expectedState = -43819654 - mixA + mixB;
                    check = currentState - 12;
                    rawHeader = header;
                    // header becomes the payload length, while the flag bits stay readable through
                    // rawHeader, the unmasked copy.
                    header &= (mixA ^ 314004853) - mixB;
                    payload = ResourceStrings2.reader.ReadBytes(header);
                    token = ResourceStrings2.publicKeyToken;
                }
            }
            if (redirected)
            {
                // After a redirect only the target id is ever cached, so each lookup of the
                // original id reads its redirect entry again under the lock.
                if (ResourceStrings2.cache.TryGetValue(id, out result))
                {
                    return result;
                }
                continue;
            }
            bool isAscii = (rawHeader & (-2093442438 - mixA ^ mixB)) != 0;
            bool isCompressed = (rawHeader & -2102056180 + mixA - mixB) != 0;
            bool skipCache = (rawHeader & 491443444 - mixA + mixB) != 0;
            byte[] data = payload;
            ushort random = 0;
            byte keyByte = key[1];
            int count = data.Length;
            // previous starts from the payload length and a key byte, then takes each masked input
            // byte in turn. Every output byte therefore depends on the one before it, and the
            // bytes must be handled in order.
            byte previous = (byte)(11 + count ^ keyByte + 7);
            uint generator = (uint)((int)key[0] | (int)key[2] << 8) + ((uint)previous << 3);
            for (int i = 0; i < count; i++)
            {
                // On each even index the generator takes one linear congruential step. Its top 16
                // bits supply two mask bytes: the low byte for index i and the high byte for i +
                // 1.
                if ((1 & i) == 0)
                {
                    generator = generator * (uint)(45356681 ^ mixA ^ mixB) + (uint)(-1017169603 - mixA - mixB);
                    random = (ushort)(generator >> 16);
                }
                byte mask = (byte)random;
                random = (ushort)(random >> 8);
                byte current = data[i];
                data[i] = (byte)((int)keyByte ^ (int)current ^ (previous + 3) ^ (int)mask);
                previous = current;
            }
            if (token != null && currentState == expectedState)
            {
                for (int i = 0; i < header; i = 1 + i)
                {
                    byte tokenByte = token[7 & i];
                    // Rotates the token byte left by three bits, so 0x81 becomes 0x0C. Token bytes
                    // cycle through indices 0 to 7.
                    tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
                    data[i] ^= tokenByte;
                }
            }
            int textLength;
            byte[] text;
            // A compressed payload begins with its output length, with bytes [1], [0], [3], [2]
            // running from most to least significant. The compressed data starts at offset 4.
            if (!isCompressed)
            {
                textLength = header;
                text = data;
            }
            else
            {
                textLength = ((int)data[2] | (int)data[0] << 16 | (int)data[3] << 8 | (int)data[1] << 24);
                text = new byte[textLength];
                ResourceStrings2.Decompress(data, 4, text);
            }
            // One byte per character only when the ASCII flag is set and check still holds its
            // expected value. Otherwise bytes are read as little-endian UTF-16 pairs, so 0x41,
            // 0x00 becomes 'A'.
            if (isAscii && check == expectedState - 12)
            {
                char[] chars = new char[textLength];
                for (int i = 0; i < textLength; i = 1 + i)
                {
                    chars[i] = (char)text[i];
                }
                result = new string(chars);
            }
            else
            {
                char[] chars = new char[textLength / 2];
                int charIndex = 0;
                for (int i = 0; i < textLength; i += 2)
                {
                    chars[charIndex++] = (char)((int)text[i] | (int)text[1 + i] << 8);
                }
                result = new string(chars);
            }
            check += (mixA + 45427461 ^ mixB) + (check & 3) << 5;
            // The same formula is applied to check and to the expected value. Any difference
            // replaces the text with header and id mixed into a number, formatted with a
            // one-character format string.
            if (check != expectedState - 12 + ((45569269 ^ mixA) - mixB + (expectedState - 12 & 3) << 5))
            {
                int fallbackValue = header + id ^ mixA + 1020637182 + mixB ^ (check & (45568103 ^ mixA) - mixB);
                System.Text.StringBuilder formatBuilder = new System.Text.StringBuilder();
                int formatChar = mixA + 1019700702 + mixB;
                formatBuilder.Append((char)(byte)formatChar);
                result = fallbackValue.ToString(formatBuilder.ToString());
            }
            // Entries with the skip flag, and calls with intern false, return without caching. All
            // others are interned and stored under the final id.
            if (!skipCache && intern)
            {
                result = string.Intern(result);
                ResourceStrings2.cache[id] = result;
            }
            return result;
        }
    }

    /// <summary>
    /// If GetName throws, the name is rebuilt by parsing the assembly's FullName.
    /// </summary>
    private static System.Reflection.AssemblyName GetAssemblyName(System.Reflection.Assembly assembly) {
		try
		{
			return assembly.GetName();
		}
		catch {
			return new System.Reflection.AssemblyName(assembly.FullName);
		}
	}

    private static byte[] GetPublicKeyToken(System.Reflection.AssemblyName assemblyName) {
        byte[] token = assemblyName.GetPublicKeyToken();
        // An empty token becomes null, so assemblies without one skip the token pass in
        // DecodeString.
        if (token != null && token.Length == 0)
        {
            token = null;
        }
        return token;
    }

    /// <summary>
    /// Expands a byte-oriented dictionary format until output is full. A flag byte precedes each
    /// group of eight items and is read from its least significant bit: a clear bit means one
    /// literal byte, a set bit a two-byte back-reference.
    /// </summary>
    private static void Decompress(byte[] source, int offset, byte[] output) {
        int written = 0;
        int bitMask;
        int copyFrom;
        int flagByte = 0;
        bitMask = 128;
        int outputLength = output.Length;
        while (written < outputLength)
        {
            if ((bitMask <<= 1) == 256)
            {
                bitMask = 1;
                flagByte = (int)source[offset++];
            }
            if ((flagByte & bitMask) != 0)
            {
                // Length is the top six bits of the first byte plus 3; distance is the low ten
                // bits of both bytes. For example, 0x0D, 0x05 gives length 6 and distance 261.
                int length = (int)((int)source[offset] >> 2) + 3;
                int distance = ((int)source[offset] << 8 | (int)source[offset + 1]) & 1023;
                offset += 2;
                copyFrom = written - distance;
                // A distance reaching back before the start of output ends decoding early, leaving
                // the rest of output as zeros.
                if (copyFrom < 0)
                {
                    return;
                }
                // Copying one byte at a time lets a copy overlap its own output, so distance 1
                // with length 4 repeats the last byte four times.
                while ((length = length - 1) >= 0 && written < outputLength)
                {
                    output[written++] = output[copyFrom++];
                }
            }
            else
            {
                output[written++] = source[offset++];
            }
        }
    }

    private sealed class ResourceReader {
        private System.IO.Stream stream;

        private byte[] buffer;

        public ResourceReader(System.IO.Stream stream) {
            this.stream = stream;
            this.buffer = new byte[4];
        }

        public System.IO.Stream GetStream() {
            return this.stream;
        }

        public short ReadInt16() {
            this.FillBuffer(2);
            return (short)((int)this.buffer[0] | (int)this.buffer[1] << 8);
        }

        public int ReadInt32() {
            this.FillBuffer(4);
            return (int)this.buffer[0] | (int)this.buffer[1] << 8 | (int)this.buffer[2] << 16 | (int)this.buffer[3] << 24;
        }

        private static void ThrowEndOfStream() {
            throw new System.IO.EndOfStreamException();
        }

        /// <summary>
        /// Loops until exactly count bytes are in buffer and throws EndOfStreamException if the
        /// stream ends first. count must not exceed the four-byte buffer.
        /// </summary>
        private void FillBuffer(int count) {
            int read = 0;
            int chunk;
            if (count == 1)
            {
                chunk = this.stream.ReadByte();
                if (chunk == -1)
                {
                    ResourceStrings2.ResourceReader.ThrowEndOfStream();
                }
                this.buffer[0] = (byte)chunk;
                return;
            }
            do
            {
                chunk = this.stream.Read(this.buffer, read, count - read);
                if (chunk == 0)
                {
                    ResourceStrings2.ResourceReader.ThrowEndOfStream();
                }
                read += chunk;
            }
            while (read < count);
        }

        public void Release() {
            System.IO.Stream current = this.stream;
            this.stream = null;
            if (current != null)
            {
                current.Close();
            }
            this.buffer = null;
        }

        /// <summary>
        /// Unlike FillBuffer, a short stream is not an error here. Reading stops at the first
        /// zero-byte read and the array is trimmed to what was read.
        /// </summary>
        public byte[] ReadBytes(int count) {
            if (count < 0)
            {
                throw new System.ArgumentOutOfRangeException();
            }
            byte[] bytes = new byte[count];
            int read = 0;
            int chunk;
            do
            {
                chunk = this.stream.Read(bytes, read, count);
                if (chunk == 0)
                {
                    break;
                }
                read += chunk;
                count -= chunk;
            }
            while (count > 0);
            if (read != bytes.Length)
            {
                byte[] trimmed = new byte[read];
                System.Buffer.BlockCopy(bytes, 0, trimmed, 0, read);
                bytes = trimmed;
            }
            return bytes;
        }
    }
}
