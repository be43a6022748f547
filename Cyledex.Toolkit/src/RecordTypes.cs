/// <summary>
/// Defines the value records of a binary record format and the arithmetic for each record's
/// serialized byte size. Each type takes all of its fields in its constructor, which assigns them
/// through private setters, and exposes them only through getters. Most of the types implement
/// EmfPlusPen and report their size through ComputeSize. Container records such as NodeRecord,
/// WrapperRecord, CompositeRecord and GroupRecord add a fixed header to the sizes of their
/// children, and some round the result up to a multiple of four. The remaining types unpack bit
/// fields from packed integers or wrap a single number. ToString builds its text from format
/// strings returned by ResourceStrings2.DecodeString.
/// </summary>
internal sealed class RecordTypes
{
	/// <summary>
	/// Holds two single bytes but always reports a fixed size of 4, so the serialized form takes
	/// four bytes rather than two.
	/// </summary>
	public sealed class BytePairRecord : EmfPlusPen
	{
		private byte first;
		private byte second;

		public BytePairRecord(byte first, byte second)
		{
			SetFirst(first);
			SetSecond(second);
		}

		public byte GetFirst()
		{
			return first;
		}

		private void SetFirst(byte value)
		{
			first = value;
		}

		public byte GetSecond()
		{
			return second;
		}

		private void SetSecond(byte value)
		{
			second = value;
		}

		public uint ComputeSize()
		{
			return 4u;
		}

		public override string ToString()
		{
			// Uses the same decoded format id as ShortPair and FloatPair, passing the first byte
			// as argument 0 and the second as argument 1.
			return string.Format(ResourceStrings2.DecodeString(1197388116), GetFirst(), GetSecond());
		}
	}

	/// <summary>
	/// Holds an entry with flags, a layout, a float scale and an optional EffectRecord child whose
	/// size is added to a 12-byte fixed part.
	/// </summary>
	internal sealed class SpriteEntry : EmfPlusPen
	{
		private BinaryRecordKind.FieldFlags2 flags;
		private BinaryRecordKind.SurfaceKind layout;
		private float scale;
		private RecordTypes.EffectRecord child;

		public SpriteEntry(BinaryRecordKind.FieldFlags2 flags, BinaryRecordKind.SurfaceKind layout, float scale, RecordTypes.EffectRecord child)
		{
			SetFlags(flags);
			SetLayout(layout);
			SetScale(scale);
			SetChild(child);
		}

		public BinaryRecordKind.FieldFlags2 GetFlags()
		{
			return flags;
		}

		private void SetFlags(BinaryRecordKind.FieldFlags2 value)
		{
			flags = value;
		}

		public BinaryRecordKind.SurfaceKind GetLayout()
		{
			return layout;
		}

		private void SetLayout(BinaryRecordKind.SurfaceKind value)
		{
			layout = value;
		}

		public float GetScale()
		{
			return scale;
		}

		private void SetScale(float value)
		{
			scale = value;
		}

		public RecordTypes.EffectRecord GetChild()
		{
			return child;
		}

		private void SetChild(RecordTypes.EffectRecord value)
		{
			child = value;
		}

		public uint ComputeSize()
		{
			// A null child adds nothing, so the minimum is 12; a child reporting 28 bytes gives
			// 40. The child's own size is not padded here.
			return 12u + ((GetChild() != null) ? GetChild().ComputeSize() : 0);
		}

		public override string ToString()
		{
			// Only the scale and the layout appear in the text; the flags and the child are left
			// out.
			return string.Format(ResourceStrings2.DecodeString(1197390691), GetScale(), GetLayout());
		}
	}

	/// <summary>
	/// Holds a text record whose byte array is laid out after a 24-byte fixed part, with padding up
	/// to a four-byte boundary.
	/// </summary>
	internal sealed class TextRecord : EmfPlusPen
	{
		private uint tag;
		private float weight;
		private BinaryRecordKind.SurfaceKind layout;
		private BinaryRecordKind.TextFormat encoding;
		private uint count;
		private uint reserved;
		/// <summary>
		/// Must be non-null, because ComputeSize, GetPadding and ToString all read it without a
		/// check.
		/// </summary>
		private byte[] data;

		public TextRecord(uint tag, float weight, BinaryRecordKind.SurfaceKind layout, BinaryRecordKind.TextFormat encoding, uint count, uint reserved, byte[] data)
		{
			SetTag(tag);
			SetWeight(weight);
			SetLayout(layout);
			SetEncoding(encoding);
			SetCount(count);
			SetReserved(reserved);
			SetData(data);
		}

		public uint GetTag()
		{
			return tag;
		}

		private void SetTag(uint value)
		{
			tag = value;
		}

		public float GetWeight()
		{
			return weight;
		}

		private void SetWeight(float value)
		{
			weight = value;
		}

		public BinaryRecordKind.SurfaceKind GetLayout()
		{
			return layout;
		}

		private void SetLayout(BinaryRecordKind.SurfaceKind value)
		{
			layout = value;
		}

		public BinaryRecordKind.TextFormat GetEncoding()
		{
			return encoding;
		}

		private void SetEncoding(BinaryRecordKind.TextFormat value)
		{
			encoding = value;
		}

		public uint GetCount()
		{
			return count;
		}

		private void SetCount(uint value)
		{
			count = value;
		}

		public uint GetReserved()
		{
			return reserved;
		}

		private void SetReserved(uint value)
		{
			reserved = value;
		}

		public byte[] GetData()
		{
			return data;
		}

		private void SetData(byte[] value)
		{
			data = value;
		}

		public uint ComputeSize()
		{
			// Adds the data length and the padding to 24. For 10 data bytes, 24 + 10 = 34, and
			// GetPadding returns 2, giving 36.
			return (uint)(24 + GetData().Length) + GetPadding();
		}

		public uint GetPadding()
		{
			// Keeps the low two bits of the unpadded length, which is its remainder modulo 4. For
			// example, 34 & 3 = 2.
			uint num = (uint)((24 + GetData().Length) & 3);
			// On an unsigned value this test is true only when the result is zero. An already
			// aligned length such as 32 therefore gets no padding instead of a further 4 bytes.
			if (num <= 0)
			{
				return 0u;
			}
			return 4 - num;
		}

		public override string ToString()
		{
			// Decodes the data as UTF-16 little-endian through Encoding.Unicode and places it
			// between two decoded strings. Padding bytes are never part of the array, so they
			// never appear in the text.
			return ResourceStrings2.DecodeString(1197390402) + System.Text.Encoding.Unicode.GetString(GetData()) + ResourceStrings2.DecodeString(1197405337);
		}
	}

	/// <summary>
	/// Packs three values into 16 bits: a marker bit in the high byte, a 6-bit kind in the rest of
	/// the high byte, and a low byte.
	/// </summary>
	internal struct PackedFlags
	{
		private ushort bits;

		public PackedFlags(ushort bits) : this()
		{
			SetBits(bits);
		}

		public readonly ushort GetBits()
		{
			return bits;
		}

		private void SetBits(ushort value)
		{
			bits = value;
		}

		/// <summary>
		/// Returns the result of BitOps.aalh for the high byte and position 7, which is the top bit
		/// of the 16-bit value.
		/// </summary>
		public bool IsFlagged()
		{
			return IsHighBitSet(GetBits());
		}

		public byte GetKind()
		{
			return ExtractHighBits(GetBits());
		}

		public byte GetLowByte()
		{
			// The cast to byte keeps bits 0 to 7 only, so 0xC512 gives 0x12.
			return (byte)GetBits();
		}

		internal static bool IsHighBitSet(ushort value)
		{
			// Shifting right by 8 moves the high byte down before BitOps.aalh sees it.
			return BitOps.aalh((uint)(value >> 8), 7);
		}

		internal static byte ExtractHighBits(ushort value)
		{
			// Masks the high byte with 0x3F, dropping its top two bits. For 0xC512, the shift
			// gives 0xC5 and the mask gives 0x05.
			return (byte)((value >> 8) & 0x3F);
		}

		public override string ToString()
		{
			// Uses the same decoded format id as RefRecord and Handle, here with the raw 16-bit
			// value.
			return string.Format(ResourceStrings2.DecodeString(1197406572), GetBits());
		}
	}

	/// <summary>
	/// Holds a material description with endpoints, two tints, numeric parameters and two counts
	/// that scale its serialized size.
	/// </summary>
	internal sealed class MaterialRecord : EmfPlusPen
	{
		private uint code;
		private BinaryRecordKind.Orientation2 orientation;
		private RecordTypes.Handle primaryTint;
		private BinaryRecordKind.Point3 startPoint;
		private BinaryRecordKind.Point3 endPoint;
		private BinaryRecordKind.ScaleMode scaleMode;
		private RecordTypes.Handle secondaryTint;
		private float weight;
		private int steps;
		private float leftBound;
		private float rightBound;
		private float spread;
		private BinaryRecordKind.EaseKind easing;
		private int countA;
		private int countB;
		/// <summary>
		/// Stored and returned only; ComputeSize does not include the parent's size.
		/// </summary>
		private EmfPlusPen parent;

		public MaterialRecord(uint code, BinaryRecordKind.Orientation2 orientation, RecordTypes.Handle primaryTint, BinaryRecordKind.Point3 startPoint, BinaryRecordKind.Point3 endPoint, BinaryRecordKind.ScaleMode scaleMode, RecordTypes.Handle secondaryTint, float weight, int steps, float leftBound, float rightBound, float spread, BinaryRecordKind.EaseKind easing, int countA, int countB, EmfPlusPen parent)
		{
			SetCode(code);
			SetOrientation(orientation);
			SetPrimaryTint(primaryTint);
			SetStartPoint(startPoint);
			SetEndPoint(endPoint);
			SetScaleMode(scaleMode);
			SetSecondaryTint(secondaryTint);
			SetWeight(weight);
			SetSteps(steps);
			SetLeftBound(leftBound);
			SetRightBound(rightBound);
			SetSpread(spread);
			SetEasing(easing);
			SetCountA(countA);
			SetCountB(countB);
			SetParent(parent);
		}

		public uint GetCode()
		{
			return code;
		}

		private void SetCode(uint value)
		{
			code = value;
		}

		public BinaryRecordKind.Orientation2 GetOrientation()
		{
			return orientation;
		}

		private void SetOrientation(BinaryRecordKind.Orientation2 value)
		{
			orientation = value;
		}

		public RecordTypes.Handle GetPrimaryTint()
		{
			return primaryTint;
		}

		private void SetPrimaryTint(RecordTypes.Handle value)
		{
			primaryTint = value;
		}

		public BinaryRecordKind.Point3 GetStartPoint()
		{
			return startPoint;
		}

		private void SetStartPoint(BinaryRecordKind.Point3 value)
		{
			startPoint = value;
		}

		public BinaryRecordKind.Point3 GetEndPoint()
		{
			return endPoint;
		}

		private void SetEndPoint(BinaryRecordKind.Point3 value)
		{
			endPoint = value;
		}

		public BinaryRecordKind.ScaleMode GetScaleMode()
		{
			return scaleMode;
		}

		private void SetScaleMode(BinaryRecordKind.ScaleMode value)
		{
			scaleMode = value;
		}

		public RecordTypes.Handle GetSecondaryTint()
		{
			return secondaryTint;
		}

		private void SetSecondaryTint(RecordTypes.Handle value)
		{
			secondaryTint = value;
		}

		public float GetWeight()
		{
			return weight;
		}

		private void SetWeight(float value)
		{
			weight = value;
		}

		public int GetSteps()
		{
			return steps;
		}

		private void SetSteps(int value)
		{
			steps = value;
		}

		public float GetLeftBound()
		{
			return leftBound;
		}

		private void SetLeftBound(float value)
		{
			leftBound = value;
		}

		public float GetRightBound()
		{
			return rightBound;
		}

		private void SetRightBound(float value)
		{
			rightBound = value;
		}

		public float GetSpread()
		{
			return spread;
		}

		private void SetSpread(float value)
		{
			spread = value;
		}

		public BinaryRecordKind.EaseKind GetEasing()
		{
			return easing;
		}

		private void SetEasing(BinaryRecordKind.EaseKind value)
		{
			easing = value;
		}

		public int GetCountA()
		{
			return countA;
		}

		private void SetCountA(int value)
		{
			countA = value;
		}

		public int GetCountB()
		{
			return countB;
		}

		private void SetCountB(int value)
		{
			countB = value;
		}

		public EmfPlusPen GetParent()
		{
			return parent;
		}

		private void SetParent(EmfPlusPen value)
		{
			parent = value;
		}

		public uint ComputeSize()
		{
			// Uses a 60-byte fixed part plus 4 bytes for each countA unit and 8 bytes for each
			// countB unit. With countA = 3 and countB = 2, that is 60 + 12 + 16 = 88. The sum is
			// computed as int and then cast to uint.
			return (uint)(60 + GetCountA() * 4 + GetCountB() * 8);
		}

		public override string ToString()
		{
			// Only the start and end points are shown; every other field is left out of the text.
			return string.Format(ResourceStrings2.DecodeString(1197390687), GetStartPoint(), GetEndPoint());
		}
	}

	/// <summary>
	/// Wraps one required child behind an 8-byte header and pads the total to a multiple of four.
	/// </summary>
	internal sealed class NodeRecord : EmfPlusPen
	{
		private uint key;
		private BinaryRecordKind.Channel channel;
		private EmfPlusPen child;

		public NodeRecord(uint key, BinaryRecordKind.Channel channel, EmfPlusPen child)
		{
			SetKey(key);
			SetChannel(channel);
			SetChild(child);
		}

		public uint GetKey()
		{
			return key;
		}

		private void SetKey(uint value)
		{
			key = value;
		}

		public BinaryRecordKind.Channel GetChannel()
		{
			return channel;
		}

		private void SetChannel(BinaryRecordKind.Channel value)
		{
			channel = value;
		}

		public EmfPlusPen GetChild()
		{
			return child;
		}

		private void SetChild(EmfPlusPen value)
		{
			child = value;
		}

		public uint ComputeSize()
		{
			// The child must be non-null. With a 6-byte child the sum is 8 + 6 = 14, and a padding
			// of 2 gives 16. The child's ComputeSize runs twice, once here and once inside
			// GetPadding.
			return 8u + GetChild().ComputeSize() + GetPadding();
		}

		public uint GetPadding()
		{
			// Repeats the unpadded sum from ComputeSize, so the two expressions must change
			// together or the padding will no longer match.
			uint num = (8 + GetChild().ComputeSize()) & 3;
			if (num <= 0)
			{
				return 0u;
			}
			return 4 - num;
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197390768), GetChild());
		}
	}

	/// <summary>
	/// Holds a reference to another record through a HexId and takes a fixed 4 bytes.
	/// </summary>
	internal sealed class RefRecord : EmfPlusPen
	{
		private RecordTypes.HexId target;

		public RefRecord(RecordTypes.HexId target)
		{
			SetTarget(target);
		}

		public RecordTypes.HexId GetTarget()
		{
			return target;
		}

		private void SetTarget(RecordTypes.HexId value)
		{
			target = value;
		}

		public uint ComputeSize()
		{
			return 4u;
		}

		public override string ToString()
		{
			// The HexId is passed as a format argument, so its own ToString produces the text of
			// the id.
			return string.Format(ResourceStrings2.DecodeString(1197406572), GetTarget());
		}
	}

	/// <summary>
	/// Places an 8-byte header carrying an index and a direction in front of a required inner
	/// record. Unlike NodeRecord, it adds no padding.
	/// </summary>
	internal sealed class WrapperRecord : EmfPlusPen
	{
		private uint index;
		private BinaryRecordKind.Direction direction;
		private EmfPlusPen inner;

		public WrapperRecord(uint index, BinaryRecordKind.Direction direction, EmfPlusPen inner)
		{
			SetIndex(index);
			SetDirection(direction);
			SetInner(inner);
		}

		public uint GetIndex()
		{
			return index;
		}

		private void SetIndex(uint value)
		{
			index = value;
		}

		public BinaryRecordKind.Direction GetDirection()
		{
			return direction;
		}

		private void SetDirection(BinaryRecordKind.Direction value)
		{
			direction = value;
		}

		public EmfPlusPen GetInner()
		{
			return inner;
		}

		private void SetInner(EmfPlusPen value)
		{
			inner = value;
		}

		public uint ComputeSize()
		{
			// A null inner record makes this call throw NullReferenceException.
			return 8u + GetInner().ComputeSize();
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197390357), GetInner());
		}
	}

	/// <summary>
	/// Holds raw bytes whose size is exactly the array length, with no header and no padding. The
	/// array must be non-null for ComputeSize.
	/// </summary>
	internal sealed class RawBlob : EmfPlusPen
	{
		private byte[] bytes;

		public RawBlob(byte[] bytes)
		{
			SetBytes(bytes);
		}

		public byte[] GetBytes()
		{
			return bytes;
		}

		private void SetBytes(byte[] value)
		{
			bytes = value;
		}

		public uint ComputeSize()
		{
			return (uint)GetBytes().Length;
		}

		public override string ToString()
		{
			// Returns a constant text that does not depend on the bytes.
			return ResourceStrings2.DecodeString(1197390459);
		}
	}

	/// <summary>
	/// Holds a control record: three integers, a packed mode word, a shape kind and a required body
	/// behind a 20-byte fixed part.
	/// </summary>
	internal sealed class ControlRecord : EmfPlusPen
	{
		private int order;
		private int priority;
		private int level;
		/// <summary>
		/// Packs six flag bits, starting at bit 16, together with the two bytes below them. The
		/// accessors below cast the mode to uint and split it apart.
		/// </summary>
		private BinaryRecordKind.SubtypeFlags mode;
		private BinaryRecordKind.ShapeKind kind;
		private EmfPlusPen body;

		public ControlRecord(int order, int priority, int level, BinaryRecordKind.SubtypeFlags mode, BinaryRecordKind.ShapeKind kind, EmfPlusPen body)
		{
			SetOrder(order);
			SetPriority(priority);
			SetLevel(level);
			SetMode(mode);
			SetKind(kind);
			SetBody(body);
		}

		public int GetOrder()
		{
			return order;
		}

		private void SetOrder(int value)
		{
			order = value;
		}

		public int GetPriority()
		{
			return priority;
		}

		private void SetPriority(int value)
		{
			priority = value;
		}

		public int GetLevel()
		{
			return level;
		}

		private void SetLevel(int value)
		{
			level = value;
		}

		public BinaryRecordKind.SubtypeFlags GetMode()
		{
			return mode;
		}

		private void SetMode(BinaryRecordKind.SubtypeFlags value)
		{
			mode = value;
		}

		public bool HasFlagFive()
		{
			return TestFlagFive((uint)GetMode());
		}

		public bool HasFlagFour()
		{
			return TestFlagFour((uint)GetMode());
		}

		public bool HasFlagThree()
		{
			return TestFlagThree((uint)GetMode());
		}

		public bool HasFlagTwo()
		{
			return TestFlagTwo((uint)GetMode());
		}

		public bool HasFlagOne()
		{
			return TestFlagOne((uint)GetMode());
		}

		public bool HasFlagZero()
		{
			return TestFlagZero((uint)GetMode());
		}

		public byte GetHighByte()
		{
			return ExtractHighByte((uint)GetMode());
		}

		public byte GetLowByte()
		{
			return ExtractLowByte((uint)GetMode());
		}

		public BinaryRecordKind.ShapeKind GetKind()
		{
			return kind;
		}

		private void SetKind(BinaryRecordKind.ShapeKind value)
		{
			kind = value;
		}

		public EmfPlusPen GetBody()
		{
			return body;
		}

		private void SetBody(EmfPlusPen value)
		{
			body = value;
		}

		public uint ComputeSize()
		{
			// With a body of 16 bytes, such as a FloatRect, the size is 36. The body must be
			// non-null.
			return 20u + GetBody().ComputeSize();
		}

		internal static bool TestFlagFive(uint value)
		{
			// Each flag test shifts the mode right by 16 and passes the result to BitOps.aalh with
			// positions 5 down to 0. For mode 0x00210304, the tests see 0x21.
			return BitOps.aalh(value >> 16, 5);
		}

		internal static bool TestFlagFour(uint value)
		{
			return BitOps.aalh(value >> 16, 4);
		}

		internal static bool TestFlagThree(uint value)
		{
			return BitOps.aalh(value >> 16, 3);
		}

		internal static bool TestFlagTwo(uint value)
		{
			return BitOps.aalh(value >> 16, 2);
		}

		internal static bool TestFlagOne(uint value)
		{
			return BitOps.aalh(value >> 16, 1);
		}

		internal static bool TestFlagZero(uint value)
		{
			return BitOps.aalh(value >> 16, 0);
		}

		internal static byte ExtractHighByte(uint value)
		{
			// The shift followed by the byte cast keeps bits 8 to 15. For 0x00210304, this gives
			// 0x03.
			return (byte)(value >> 8);
		}

		internal static byte ExtractLowByte(uint value)
		{
			// Keeps bits 0 to 7. For 0x00210304, this gives 0x04.
			return (byte)value;
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197390385), GetBody());
		}
	}

	/// <summary>
	/// Holds four floats of four bytes each, which gives the fixed 16-byte size.
	/// </summary>
	public sealed class FloatRect : EmfPlusPen
	{
		private float left;
		private float top;
		private float right;
		private float bottom;

		public FloatRect(float left, float top, float right, float bottom)
		{
			SetLeft(left);
			SetTop(top);
			SetRight(right);
			SetBottom(bottom);
		}

		public float GetLeft()
		{
			return left;
		}

		private void SetLeft(float value)
		{
			left = value;
		}

		public float GetTop()
		{
			return top;
		}

		private void SetTop(float value)
		{
			top = value;
		}

		public float GetRight()
		{
			return right;
		}

		private void SetRight(float value)
		{
			right = value;
		}

		public float GetBottom()
		{
			return bottom;
		}

		private void SetBottom(float value)
		{
			bottom = value;
		}

		public uint ComputeSize()
		{
			return 16u;
		}

		public override string ToString()
		{
			// Shares its decoded format id with QuadShort and passes the four edges in left, top,
			// right, bottom order.
			return string.Format(ResourceStrings2.DecodeString(1197389477), GetLeft(), GetTop(), GetRight(), GetBottom());
		}
	}

	/// <summary>
	/// Describes a record whose size depends only on count and on two flag bits. The contents of
	/// the primary and secondary lists play no part in the size.
	/// </summary>
	internal sealed class BranchRecord : EmfPlusPen
	{
		private uint opcode;
		private uint count;
		/// <summary>
		/// Bit 11 selects the long layout, and bit 14 selects the wide layout when bit 11 is clear.
		/// </summary>
		private uint flags;
		private System.Collections.Generic.List<object> primary;
		private System.Collections.Generic.List<object> secondary;

		public BranchRecord(uint opcode, uint count, uint flags, System.Collections.Generic.List<object> primary, System.Collections.Generic.List<object> secondary)
		{
			SetOpcode(opcode);
			SetCount(count);
			SetFlags(flags);
			SetPrimary(primary);
			SetSecondary(secondary);
		}

		public uint GetOpcode()
		{
			return opcode;
		}

		private void SetOpcode(uint value)
		{
			opcode = value;
		}

		public uint GetCount()
		{
			return count;
		}

		private void SetCount(uint value)
		{
			count = value;
		}

		public uint GetFlags()
		{
			return flags;
		}

		private void SetFlags(uint value)
		{
			flags = value;
		}

		public bool IsLong()
		{
			return TestLongBit(GetFlags());
		}

		public bool IsWide()
		{
			return TestWideBit(GetFlags());
		}

		public System.Collections.Generic.List<object> GetPrimary()
		{
			return primary;
		}

		private void SetPrimary(System.Collections.Generic.List<object> value)
		{
			primary = value;
		}

		public System.Collections.Generic.List<object> GetSecondary()
		{
			return secondary;
		}

		private void SetSecondary(System.Collections.Generic.List<object> value)
		{
			secondary = value;
		}

		/// <summary>
		/// The long bit wins when both bits are set. Long uses 12 + 4 bytes per entry, wide uses 12
		/// + 5, and the default uses 12 + 9, each padded to a multiple of four. With count 3 these
		/// give 24 (no padding), 27 + 1 = 28 and 39 + 1 = 40.
		/// </summary>
		public uint ComputeSize()
		{
			if (IsLong())
			{
				return 12u + GetCount() * 2 + GetCount() * 2 + GetPadding();
			}
			if (!IsLong() && IsWide())
			{
				return 12u + GetCount() * 4 + GetCount() + GetPadding();
			}
			if (!IsLong() && !IsWide())
			{
				return 12u + GetCount() * 8 + GetCount() + GetPadding();
			}
			throw new System.Exception(ResourceStrings2.DecodeString(1197389534));
		}

		/// <summary>
		/// Rebuilds the same unpadded total as ComputeSize and returns the bytes needed to reach
		/// the next multiple of four. Both methods must keep identical branch formulas.
		/// </summary>
		public uint GetPadding()
		{
			uint num;
			if (IsLong())
			{
				num = 12 + GetCount() * 2 + GetCount() * 2;
			}
			else if (!IsLong() && IsWide())
			{
				num = 12 + GetCount() * 4 + GetCount();
			}
			else
			{
				if (IsLong() || IsWide())
				{
					throw new System.Exception(ResourceStrings2.DecodeString(1197389534));
				}
				num = 12 + GetCount() * 8 + GetCount();
			}
			uint num2 = num & 3;
			if (num2 <= 0)
			{
				return 0u;
			}
			return 4 - num2;
		}

		internal static bool TestLongBit(uint value)
		{
			// Tests position 11 of the full flags word through BitOps.aalh, with no shift.
			return BitOps.aalh(value, 11);
		}

		internal static bool TestWideBit(uint value)
		{
			// Tests position 14 of the full flags word in the same way.
			return BitOps.aalh(value, 14);
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197390813), GetCount());
		}
	}

	/// <summary>
	/// Splits one byte into two 4-bit halves, each cast to its own enum. It does not implement
	/// EmfPlusPen and has no size.
	/// </summary>
	internal sealed class NibblePair
	{
		private byte packed;

		public NibblePair(byte packed)
		{
			SetPacked(packed);
		}

		public byte GetPacked()
		{
			return packed;
		}

		private void SetPacked(byte value)
		{
			packed = value;
		}

		public BinaryRecordKind.HighKind GetHighKind()
		{
			return (BinaryRecordKind.HighKind)ExtractHighNibble(GetPacked());
		}

		public BinaryRecordKind.LowKind GetLowKind()
		{
			return (BinaryRecordKind.LowKind)ExtractLowNibble(GetPacked());
		}

		internal static byte ExtractHighNibble(byte value)
		{
			// For 0xA3 the high half is 0x0A and the low half is 0x03. Both results always fall
			// between 0 and 15.
			return (byte)(value >> 4);
		}

		internal static byte ExtractLowNibble(byte value)
		{
			return (byte)(value & 0xFu);
		}

		public override string ToString()
		{
			// Passes the low kind as argument 0 and the high kind as argument 1, which is the
			// reverse of the byte order.
			return string.Format(ResourceStrings2.DecodeString(1197390626), GetLowKind(), GetHighKind());
		}
	}

	/// <summary>
	/// Holds an effect whose optional parts each count toward the size only when the mask reports
	/// them present.
	/// </summary>
	internal sealed class EffectRecord : EmfPlusPen
	{
		private BinaryRecordKind.FieldFlags2 mask;
		private RecordTypes.TransformRecord style;
		private int x;
		private int y;
		private int z;
		private float alpha;
		private BinaryRecordKind.Blend blend;
		private BinaryRecordKind.Filter filter;
		private float radius;
		private EmfPlusPen shadow;
		private int count;
		private EmfPlusPen glow;
		private EmfPlusPen outline;
		private EmfPlusPen overlay;

		/// <summary>
		/// Every argument except the mask defaults to null or zero, so a caller can pass only a
		/// mask. A child left null must not be flagged in the mask, or ComputeSize will dereference
		/// null.
		/// </summary>
		public EffectRecord(BinaryRecordKind.FieldFlags2 mask, RecordTypes.TransformRecord style = null, int x = 0, int y = 0, int z = 0, float alpha = 0f, BinaryRecordKind.Blend blend = default(BinaryRecordKind.Blend), BinaryRecordKind.Filter filter = default(BinaryRecordKind.Filter), float radius = 0f, EmfPlusPen shadow = null, int count = 0, EmfPlusPen glow = null, EmfPlusPen outline = null, EmfPlusPen overlay = null)
		{
			SetMask(mask);
			SetStyle(style);
			SetX(x);
			SetY(y);
			SetZ(z);
			SetAlpha(alpha);
			SetBlend(blend);
			SetFilter(filter);
			SetRadius(radius);
			SetShadow(shadow);
			SetCount(count);
			SetGlow(glow);
			SetOutline(outline);
			SetOverlay(overlay);
		}

		public BinaryRecordKind.FieldFlags2 GetMask()
		{
			return mask;
		}

		private void SetMask(BinaryRecordKind.FieldFlags2 value)
		{
			mask = value;
		}

		public RecordTypes.TransformRecord GetStyle()
		{
			return style;
		}

		private void SetStyle(RecordTypes.TransformRecord value)
		{
			style = value;
		}

		public int GetX()
		{
			return x;
		}

		private void SetX(int value)
		{
			x = value;
		}

		public int GetY()
		{
			return y;
		}

		private void SetY(int value)
		{
			y = value;
		}

		public int GetZ()
		{
			return z;
		}

		private void SetZ(int value)
		{
			z = value;
		}

		public float GetAlpha()
		{
			return alpha;
		}

		private void SetAlpha(float value)
		{
			alpha = value;
		}

		public BinaryRecordKind.Blend GetBlend()
		{
			return blend;
		}

		private void SetBlend(BinaryRecordKind.Blend value)
		{
			blend = value;
		}

		public BinaryRecordKind.Filter GetFilter()
		{
			return filter;
		}

		private void SetFilter(BinaryRecordKind.Filter value)
		{
			filter = value;
		}

		public float GetRadius()
		{
			return radius;
		}

		private void SetRadius(float value)
		{
			radius = value;
		}

		public EmfPlusPen GetShadow()
		{
			return shadow;
		}

		private void SetShadow(EmfPlusPen value)
		{
			shadow = value;
		}

		public int GetCount()
		{
			return count;
		}

		private void SetCount(int value)
		{
			count = value;
		}

		public EmfPlusPen GetGlow()
		{
			return glow;
		}

		private void SetGlow(EmfPlusPen value)
		{
			glow = value;
		}

		public EmfPlusPen GetOutline()
		{
			return outline;
		}

		private void SetOutline(EmfPlusPen value)
		{
			outline = value;
		}

		public EmfPlusPen GetOverlay()
		{
			return overlay;
		}

		private void SetOverlay(EmfPlusPen value)
		{
			overlay = value;
		}

		/// <summary>
		/// Checks 13 mask bits through FlagHelper.qmw. Bits 1, 256, 1024, 2048 and 4096 add the
		/// size of the style, shadow, glow, outline and overlay records. The other eight bits add 4
		/// bytes each. If bits 1 and 2 pass, the size is 24 for the TransformRecord plus 4, which
		/// is 28. No header or padding is added.
		/// </summary>
		public uint ComputeSize()
		{
			uint num = 0u;
			if (FlagHelper.qmw(GetMask(), (BinaryRecordKind.FieldFlags2)1u))
			{
				num += GetStyle().ComputeSize();
			}
			if (FlagHelper.qmw(GetMask(), (BinaryRecordKind.FieldFlags2)2u))
			{
				num += 4u;
			}
			if (FlagHelper.qmw(GetMask(), (BinaryRecordKind.FieldFlags2)4u))
			{
				num += 4u;
			}
			if (FlagHelper.qmw(GetMask(), (BinaryRecordKind.FieldFlags2)8u))
			{
				num += 4u;
			}
			if (FlagHelper.qmw(GetMask(), (BinaryRecordKind.FieldFlags2)16u))
			{
				num += 4u;
			}
			if (FlagHelper.qmw(GetMask(), (BinaryRecordKind.FieldFlags2)32u))
			{
				num += 4u;
			}
			if (FlagHelper.qmw(GetMask(), (BinaryRecordKind.FieldFlags2)64u))
			{
				num += 4u;
			}
			if (FlagHelper.qmw(GetMask(), (BinaryRecordKind.FieldFlags2)128u))
			{
				num += 4u;
			}
			if (FlagHelper.qmw(GetMask(), (BinaryRecordKind.FieldFlags2)256u))
			{
				num += GetShadow().ComputeSize();
			}
			if (FlagHelper.qmw(GetMask(), (BinaryRecordKind.FieldFlags2)512u))
			{
				num += 4u;
			}
			if (FlagHelper.qmw(GetMask(), (BinaryRecordKind.FieldFlags2)1024u))
			{
				num += GetGlow().ComputeSize();
			}
			if (FlagHelper.qmw(GetMask(), (BinaryRecordKind.FieldFlags2)2048u))
			{
				num += GetOutline().ComputeSize();
			}
			if (FlagHelper.qmw(GetMask(), (BinaryRecordKind.FieldFlags2)4096u))
			{
				num += GetOverlay().ComputeSize();
			}
			return num;
		}

		public override string ToString()
		{
			// Returns a constant text that does not depend on the mask or the field values.
			return ResourceStrings2.DecodeString(1197390709);
		}
	}

	/// <summary>
	/// Connects two HexId values under a frame head and takes a fixed 12 bytes.
	/// </summary>
	internal sealed class LinkRecord : EmfPlusPen
	{
		private BinaryRecordKind.Frame head;
		private RecordTypes.HexId from;
		private RecordTypes.HexId to;

		public LinkRecord(BinaryRecordKind.Frame head, RecordTypes.HexId from, RecordTypes.HexId to)
		{
			SetHead(head);
			SetFrom(from);
			SetTo(to);
		}

		public BinaryRecordKind.Frame GetHead()
		{
			return head;
		}

		private void SetHead(BinaryRecordKind.Frame value)
		{
			head = value;
		}

		public RecordTypes.HexId GetFrom()
		{
			return from;
		}

		private void SetFrom(RecordTypes.HexId value)
		{
			from = value;
		}

		public RecordTypes.HexId GetTo()
		{
			return to;
		}

		private void SetTo(RecordTypes.HexId value)
		{
			to = value;
		}

		public uint ComputeSize()
		{
			return 12u;
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197390428), GetHead(), GetFrom(), GetTo());
		}
	}

	/// <summary>
	/// Holds two 16-bit values, which gives the fixed 4-byte size. It is a struct, so copies are
	/// made by value.
	/// </summary>
	public struct ShortPair
	{
		private short x;
		private short y;

		public ShortPair(short x, short y) : this()
		{
			SetX(x);
			SetY(y);
		}

		public readonly short GetX()
		{
			return x;
		}

		private void SetX(short value)
		{
			x = value;
		}

		public readonly short GetY()
		{
			return y;
		}

		private void SetY(short value)
		{
			y = value;
		}

		public uint ComputeSize()
		{
			return 4u;
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197388116), GetX(), GetY());
		}
	}

	/// <summary>
	/// Holds six floats, which gives 24 bytes. EffectRecord and GroupRecord use it as their style
	/// and transform.
	/// </summary>
	public sealed class TransformRecord : EmfPlusPen
	{
		private float scaleX;
		private float scaleY;
		private float skewX;
		private float skewY;
		private float translateX;
		private float translateY;

		public TransformRecord(float scaleX, float scaleY, float skewX, float skewY, float translateX, float translateY)
		{
			SetScaleX(scaleX);
			SetScaleY(scaleY);
			SetSkewX(skewX);
			SetSkewY(skewY);
			SetTranslateX(translateX);
			SetTranslateY(translateY);
		}

		public float GetScaleX()
		{
			return scaleX;
		}

		private void SetScaleX(float value)
		{
			scaleX = value;
		}

		public float GetScaleY()
		{
			return scaleY;
		}

		private void SetScaleY(float value)
		{
			scaleY = value;
		}

		public float GetSkewX()
		{
			return skewX;
		}

		private void SetSkewX(float value)
		{
			skewX = value;
		}

		public float GetSkewY()
		{
			return skewY;
		}

		private void SetSkewY(float value)
		{
			skewY = value;
		}

		public float GetTranslateX()
		{
			return translateX;
		}

		private void SetTranslateX(float value)
		{
			translateX = value;
		}

		public float GetTranslateY()
		{
			return translateY;
		}

		private void SetTranslateY(float value)
		{
			translateY = value;
		}

		public uint ComputeSize()
		{
			return 24u;
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197390003), GetScaleX(), GetScaleY(), GetSkewX(), GetSkewY(), GetTranslateX(), GetTranslateY());
		}
	}

	/// <summary>
	/// Combines a SpriteEntry header and a WrapperRecord trailer behind an 8-byte prefix.
	/// </summary>
	internal sealed class CompositeRecord : EmfPlusPen
	{
		private uint version;
		/// <summary>
		/// Stored as given. ComputeSize derives the size from the children and never compares the
		/// result with this value.
		/// </summary>
		private uint length;
		private RecordTypes.SpriteEntry header;
		private RecordTypes.WrapperRecord trailer;

		public CompositeRecord(uint version, uint length, RecordTypes.SpriteEntry header, RecordTypes.WrapperRecord trailer)
		{
			SetVersion(version);
			SetLength(length);
			SetHeader(header);
			SetTrailer(trailer);
		}

		public uint GetVersion()
		{
			return version;
		}

		private void SetVersion(uint value)
		{
			version = value;
		}

		public uint GetLength()
		{
			return length;
		}

		private void SetLength(uint value)
		{
			length = value;
		}

		public RecordTypes.SpriteEntry GetHeader()
		{
			return header;
		}

		private void SetHeader(RecordTypes.SpriteEntry value)
		{
			header = value;
		}

		public RecordTypes.WrapperRecord GetTrailer()
		{
			return trailer;
		}

		private void SetTrailer(RecordTypes.WrapperRecord value)
		{
			trailer = value;
		}

		public uint ComputeSize()
		{
			// Both children must be non-null. A header with no child gives 12, and a trailer
			// around a 5-byte RawBlob gives 13, for a total of 8 + 12 + 13 = 33, unpadded.
			return 8u + GetHeader().ComputeSize() + GetTrailer().ComputeSize();
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197390623), GetHeader(), GetTrailer());
		}
	}

	/// <summary>
	/// Holds two floats, which gives 8 bytes.
	/// </summary>
	public struct FloatPair
	{
		private float x;
		private float y;

		public FloatPair(float x, float y) : this()
		{
			SetX(x);
			SetY(y);
		}

		public readonly float GetX()
		{
			return x;
		}

		private void SetX(float value)
		{
			x = value;
		}

		public readonly float GetY()
		{
			return y;
		}

		private void SetY(float value)
		{
			y = value;
		}

		public uint ComputeSize()
		{
			return 8u;
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197388116), GetX(), GetY());
		}
	}

	/// <summary>
	/// Wraps a 32-bit id and prints it with a decoded numeric format string.
	/// </summary>
	internal struct HexId
	{
		private uint value;

		public HexId(uint value) : this()
		{
			SetValue(value);
		}

		public readonly uint GetValue()
		{
			return value;
		}

		private void SetValue(uint newValue)
		{
			value = newValue;
		}

		public override string ToString()
		{
			return GetValue().ToString(ResourceStrings2.DecodeString(1197387925)) ?? "";
		}
	}

	/// <summary>
	/// Wraps a 32-bit value that MaterialRecord uses for its primary and secondary tints.
	/// </summary>
	internal struct Handle
	{
		private uint value;

		public Handle(uint value) : this()
		{
			SetValue(value);
		}

		public readonly uint GetValue()
		{
			return value;
		}

		private void SetValue(uint newValue)
		{
			value = newValue;
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197406572), GetValue());
		}
	}

	/// <summary>
	/// Holds a model with a material, a mesh, a rectangle, two ids, two counts and an optional
	/// GroupRecord inside a 40-byte fixed part.
	/// </summary>
	internal sealed class ModelRecord : EmfPlusPen
	{
		private BinaryRecordKind.FieldFlags material;
		private BinaryRecordKind.Mesh mesh;
		private RecordTypes.FloatRect scale;
		private RecordTypes.HexId min;
		private RecordTypes.HexId max;
		private uint countA;
		private uint countB;
		private RecordTypes.GroupRecord child;

		public ModelRecord(BinaryRecordKind.FieldFlags material, BinaryRecordKind.Mesh mesh, RecordTypes.FloatRect scale, RecordTypes.HexId min, RecordTypes.HexId max, uint countA, uint countB, RecordTypes.GroupRecord child)
		{
			SetMaterial(material);
			SetMesh(mesh);
			SetScale(scale);
			SetMin(min);
			SetMax(max);
			SetCountA(countA);
			SetCountB(countB);
			SetChild(child);
		}

		public BinaryRecordKind.FieldFlags GetMaterial()
		{
			return material;
		}

		private void SetMaterial(BinaryRecordKind.FieldFlags value)
		{
			material = value;
		}

		public BinaryRecordKind.Mesh GetMesh()
		{
			return mesh;
		}

		private void SetMesh(BinaryRecordKind.Mesh value)
		{
			mesh = value;
		}

		public RecordTypes.FloatRect GetScale()
		{
			return scale;
		}

		private void SetScale(RecordTypes.FloatRect value)
		{
			scale = value;
		}

		public RecordTypes.HexId GetMin()
		{
			return min;
		}

		private void SetMin(RecordTypes.HexId value)
		{
			min = value;
		}

		public RecordTypes.HexId GetMax()
		{
			return max;
		}

		private void SetMax(RecordTypes.HexId value)
		{
			max = value;
		}

		public uint GetCountA()
		{
			return countA;
		}

		private void SetCountA(uint value)
		{
			countA = value;
		}

		public uint GetCountB()
		{
			return countB;
		}

		private void SetCountB(uint value)
		{
			countB = value;
		}

		public RecordTypes.GroupRecord GetChild()
		{
			return child;
		}

		private void SetChild(RecordTypes.GroupRecord value)
		{
			child = value;
		}

		public uint ComputeSize()
		{
			// A null child adds nothing. A group holding only a TransformRecord adds 24, for a
			// total of 64. The two counts do not change the size.
			return 40u + ((GetChild() != null) ? GetChild().ComputeSize() : 0);
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197390721), GetMin(), GetMax());
		}
	}

	/// <summary>
	/// The only struct here that implements EmfPlusPen. When it is stored in a field of type
	/// EmfPlusPen, a boxed copy is stored, so later copies of the struct are independent of it.
	/// </summary>
	public struct QuadShort : EmfPlusPen
	{
		private short firstValue;
		private short secondValue;
		private short thirdValue;
		private short fourthValue;

		public QuadShort(short firstValue, short secondValue, short thirdValue, short fourthValue) : this()
		{
			SetFirstValue(firstValue);
			SetSecondValue(secondValue);
			SetThirdValue(thirdValue);
			SetFourthValue(fourthValue);
		}

		public readonly short GetFirstValue()
		{
			return firstValue;
		}

		private void SetFirstValue(short value)
		{
			firstValue = value;
		}

		public readonly short GetSecondValue()
		{
			return secondValue;
		}

		private void SetSecondValue(short value)
		{
			secondValue = value;
		}

		public readonly short GetThirdValue()
		{
			return thirdValue;
		}

		private void SetThirdValue(short value)
		{
			thirdValue = value;
		}

		public readonly short GetFourthValue()
		{
			return fourthValue;
		}

		private void SetFourthValue(short value)
		{
			fourthValue = value;
		}

		public uint ComputeSize()
		{
			return 8u;
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197389477), GetFirstValue(), GetSecondValue(), GetThirdValue(), GetFourthValue());
		}
	}

	/// <summary>
	/// Combines a required transform with up to three optional child records, without a header or
	/// padding of its own.
	/// </summary>
	internal sealed class GroupRecord : EmfPlusPen
	{
		private BinaryRecordKind.FieldFlags material;
		private RecordTypes.TransformRecord transform;
		private EmfPlusPen first;
		private EmfPlusPen second;
		private EmfPlusPen third;

		public GroupRecord(BinaryRecordKind.FieldFlags material, RecordTypes.TransformRecord transform, EmfPlusPen first, EmfPlusPen second, EmfPlusPen third)
		{
			SetMaterial(material);
			SetTransform(transform);
			SetFirst(first);
			SetSecond(second);
			SetThird(third);
		}

		public BinaryRecordKind.FieldFlags GetMaterial()
		{
			return material;
		}

		private void SetMaterial(BinaryRecordKind.FieldFlags value)
		{
			material = value;
		}

		public RecordTypes.TransformRecord GetTransform()
		{
			return transform;
		}

		private void SetTransform(RecordTypes.TransformRecord value)
		{
			transform = value;
		}

		public EmfPlusPen GetFirst()
		{
			return first;
		}

		private void SetFirst(EmfPlusPen value)
		{
			first = value;
		}

		public EmfPlusPen GetSecond()
		{
			return second;
		}

		private void SetSecond(EmfPlusPen value)
		{
			second = value;
		}

		public EmfPlusPen GetThird()
		{
			return third;
		}

		private void SetThird(EmfPlusPen value)
		{
			third = value;
		}

		public uint ComputeSize()
		{
			// A null transform throws here, unlike the three optional children below, which count
			// as zero when null.
			uint num = GetTransform().ComputeSize();
			int num2 = (GetFirst() != null) ? ((int)GetFirst().ComputeSize()) : 0;
			int num3 = ((int)num + num2) + ((GetSecond() != null) ? ((int)GetSecond().ComputeSize()) : 0);
			int num4 = (GetThird() != null) ? ((int)GetThird().ComputeSize()) : 0;
			// The parts are summed as int and cast back to uint. For example, a transform of 24, a
			// first child of 8, a null second child and a third child of 16 give 48.
			return (uint)(num3 + num4);
		}

		public override string ToString()
		{
			return ResourceStrings2.DecodeString(1197390843);
		}
	}

	/// <summary>
	/// Places an optional prefix record in front of an optional byte payload, with no header and no
	/// padding.
	/// </summary>
	internal sealed class PayloadRecord : EmfPlusPen
	{
		private EmfPlusPen prefix;
		private byte[] payload;

		public PayloadRecord(EmfPlusPen prefix, byte[] payload)
		{
			SetPrefix(prefix);
			SetPayload(payload);
		}

		public EmfPlusPen GetPrefix()
		{
			return prefix;
		}

		private void SetPrefix(EmfPlusPen value)
		{
			prefix = value;
		}

		public byte[] GetPayload()
		{
			return payload;
		}

		private void SetPayload(byte[] value)
		{
			payload = value;
		}

		public uint ComputeSize()
		{
			EmfPlusPen record = GetPrefix();
			int num;
			if (record != null)
			{
				num = (int)record.ComputeSize();
			}
			else
			{
				num = 0;
			}
			// Counts a null prefix or a null payload as zero. A 16-byte FloatRect prefix with a
			// 10-byte payload gives 26.
			return (uint)(num + ((GetPayload() != null) ? GetPayload().Length : 0));
		}

		public override string ToString()
		{
			return ResourceStrings2.DecodeString(1197390343);
		}
	}
}
