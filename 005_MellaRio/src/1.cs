/*
 * Three independent pieces live here: an HSV-style color whose components are clamped on every
 * write and converted to and from System.Drawing.Color through ColorAdjustments, an MD5 digest
 * engine with its byte helpers and per-handle state, and a cell color style. The hash is driven in
 * order: StartHash creates a handle, HashUpdate is called any number of times to feed bytes into
 * 64-byte blocks held as sixteen little-endian words in Md5State, and FinishHash pads, runs the
 * last block, writes 16 digest bytes and resets the state so the handle can be reused. ColorStyle
 * pairs a ColorValue with the workbook context it is resolved against.
 */
using System.Drawing;

class HsvColor
{

	/// <summary>
	/// A single shared instance with every component zero; because the properties have setters, a
	/// change made through Black is seen by every user of it.
	/// </summary>
	internal static readonly HsvColor Black = new HsvColor();

	private double hue = 0;

	private double saturation = 0;

	private double brightness = 0;

	internal HsvColor()
	{
	}

	internal HsvColor(double A_0, double A_1, double A_2)
	{
		// Out-of-range inputs are clamped, not wrapped: a hue of 400 becomes 360 and -10 becomes
		// 0, and saturation and brightness are held to 0..1 the same way.
		hue = ((A_0 > 360) ? 360 : ((A_0 < 0) ? 0 : A_0));
		saturation = ((A_1 > 1) ? 1 : ((A_1 < 0) ? 0 : A_1));
		brightness = ((A_2 > 1) ? 1 : ((A_2 < 0) ? 0 : A_2));
	}

	internal HsvColor(System.Drawing.Color A_0)
	{
		// The converted instance is only read; its three already-clamped values are copied into
		// this one.
		HsvColor converted = ColorAdjustments.ToHsl(A_0);
		hue = converted.Hue;
		saturation = converted.Saturation;
		brightness = converted.Value;
	}

	/// <summary>
	/// <c>Hue</c>。
	/// </summary>
	internal double Hue
	{
		get
		{
			return hue;
		}
		set
		{
			hue = ((value > 360) ? 360 : ((value < 0) ? 0 : value));
		}
	}

	/// <summary>
	/// <c>Saturation</c>。
	/// </summary>
	internal double Saturation
	{
		get
		{
			return saturation;
		}
		set
		{
			saturation = ((value > 1) ? 1 : ((value < 0) ? 0 : value));
		}
	}

	/// <summary>
	/// <c>Brightness</c>。
	/// </summary>
	internal double Value
	{
		get
		{
			return brightness;
		}
		set
		{
			brightness = ((value > 1) ? 1 : ((value < 0) ? 0 : value));
		}
	}

	public override int GetHashCode()
	{
		double h = Hue;
		// The three component hashes are combined with XOR.
		return h.GetHashCode() ^ Saturation.GetHashCode() ^ Value.GetHashCode();
	}

	internal System.Drawing.Color RgbColor
	{
		/// <summary>
		/// <c>HSL to RGB.</c>
		/// </summary>
		get
		{
			// A fresh instance is built from the current values and handed to FromHsl, so the
			// conversion never sees this object itself.
			HsvColor hsvColor = new HsvColor(Hue, Saturation, Value);
			return ColorAdjustments.FromHsl(hsvColor);
		}
		/// <summary>
		/// <c>RGB to HSL.</c>
		/// </summary>
		set
		{
			HsvColor converted = ColorAdjustments.ToHsl(value);
			hue = converted.Hue;
			saturation = converted.Saturation;
			brightness = converted.Value;
		}
	}


}
internal class ByteArrayUtil
{

	private ByteArrayUtil()
	{
	}

	public static void PackBytesIntoWords(uint[] A_0, uint A_1, byte[] A_2, uint A_3, uint A_4)
	{
		// A_1 is a byte offset into the word array, split into a word index and a byte position
		// within it; an offset of 6 gives word 1, byte 2, shift 16.
		uint num = A_1 / 4;
		int num2 = (int)A_1 % 4;
		for (long num3 = 0; num3 < (long)(ulong)A_4; num3++)
		{
			// The target byte is cleared before the OR so bytes left over from an earlier block
			// cannot mix in; the first byte lands in the lowest 8 bits of each word.
			A_0[num] &= ~(255u << num2 * 8);
			A_0[num] |= (uint)A_2[(long)(ulong)A_3 + num3] << num2 * 8;
			if (++num2 >= 4)
			{
				num++;
				num2 = 0;
			}
		}
	}

	public static bool BytesEqual(byte[] A_0, byte[] A_1, uint A_2)
	{
		// Only the first A_2 bytes are compared, so A_2 of 0 returns true; either array shorter
		// than A_2 throws IndexOutOfRangeException when a mismatch is not found first.
		for (long num = 0; num < (long)(ulong)A_2; num++)
		{
			if (A_0[num] != A_1[num])
			{
				return false;
			}
		}
		return true;
	}
}
internal class Md5Engine
{
	private Md5Engine()
	{
	}

	public static HashHandle StartHash(HashAlgorithm2 A_0)
	{
		HashHandle handle = null;
		// Any algorithm other than Md5 yields a null handle.
		if (A_0 == HashAlgorithm2.Md5)
		{
			handle = CreateHandle();
		}
		return handle;
	}

	public static ErrorCode2 HashUpdate(HashHandle A_0, byte[] A_1, uint A_2, uint A_3)
	{
		if (A_0 == null || A_1 == null)
		{
			return ErrorCode2.InvalidArgument;
		}
		if (A_0.axzd.axyt != HashAlgorithm2.Md5)
		{
			return ErrorCode2.UnsupportedAlgorithm;
		}
		if (A_3 == 0)
		{
			return ErrorCode2.Success;
		}
		Md5State state = A_0.axze;
		// The byte count is turned into a bit count; if the addition wraps, the new low word is
		// smaller and one is carried into LengthHigh.
		uint bitCount = state.LengthLow + (A_3 << 3);
		if (bitCount < state.LengthLow)
		{
			state.LengthHigh++;
		}
		// Adds the bits lost by the left shift by 3: for A_3 = 0x20000000 bytes the shift wraps to
		// 0 and this adds 1 to LengthHigh.
		state.LengthHigh += A_3 >> 29;
		state.LengthLow = bitCount;
		// A partly filled block is topped up first; with 60 bytes buffered and 10 new, 4 bytes
		// complete the block, it is transformed, and the other 6 start a new block.
		if (state.BufferUsed != 0)
		{
			uint used = state.BufferUsed;
			uint free = 64 - state.BufferUsed;
			if (A_3 < free)
			{
				ByteArrayUtil.PackBytesIntoWords(state.Block, used, A_1, A_2, A_3);
				state.BufferUsed += A_3;
				return ErrorCode2.Success;
			}
			ByteArrayUtil.PackBytesIntoWords(state.Block, used, A_1, A_2, free);
			A_2 += free;
			A_3 -= free;
			Transform(state);
			state.BufferUsed = 0u;
		}
		// Whole 64-byte blocks are packed and transformed straight from the input without
		// buffering.
		while (A_3 >= 64)
		{
			ByteArrayUtil.PackBytesIntoWords(state.Block, 0u, A_1, A_2, 64u);
			A_2 += 64;
			A_3 -= 64;
			Transform(state);
		}
		// The remainder, possibly zero bytes, stays in Block and BufferUsed records how much of it
		// is valid.
		ByteArrayUtil.PackBytesIntoWords(state.Block, 0u, A_1, A_2, A_3);
		state.BufferUsed = A_3;
		return ErrorCode2.Success;
	}

	public static ErrorCode2 FinishHash(HashHandle A_0, byte[] A_1, uint A_2)
	{
		uint position = 0u;
		if (A_0 == null || A_1 == null)
		{
			return ErrorCode2.InvalidArgument;
		}
		if (A_0.axzd.axyt != HashAlgorithm2.Md5)
		{
			return ErrorCode2.UnsupportedAlgorithm;
		}
		// CreateHandle sets axyu to 16, the number of digest bytes WriteWord produces, so a
		// smaller buffer is refused.
		if (A_0.axzd.axyu > A_2)
		{
			return ErrorCode2.BufferTooSmall;
		}
		Md5State state = A_0.axze;
		// The message is padded with 0x80 and zeros up to 56 bytes into a block, then the 64-bit
		// bit length fills words 14 and 15 before the last transform.
		uint lengthLow = state.LengthLow;
		uint lengthHigh = state.LengthHigh;
		byte[] padding = new byte[64];
		padding[0] = 128;
		// Padding ends with 56 bytes in the block: 10 bytes buffered gives 46 padding bytes, while
		// 60 buffered gives 60, which completes the block and leaves 56 in a new one; the largest
		// value, 64, still fits the padding array.
		uint padLength = (state.BufferUsed < 56) ? (56 - state.BufferUsed) : (120 - state.BufferUsed);
		// The lengths were read beforehand because this call adds the padding bytes to LengthLow
		// and LengthHigh.
		HashUpdate(A_0, padding, 0u, padLength);
		state.Block[14] = lengthLow;
		state.Block[15] = lengthHigh;
		Transform(state);
		// The four state words are written, low byte first.
		WriteWord(state.StateA, A_1, ref position);
		WriteWord(state.StateB, A_1, ref position);
		WriteWord(state.StateC, A_1, ref position);
		WriteWord(state.StateD, A_1, ref position);
		// The state words, BufferUsed, LengthLow and LengthHigh are reset so the handle can start
		// a new digest.
		Initialize(state);
		state.BufferUsed = 0u;
		state.LengthLow = 0u;
		state.LengthHigh = 0u;
		return ErrorCode2.Success;
	}

	private static void Transform(Md5State A_0)
	{
		// The four chaining words are copied into locals, run through 64 steps in four groups of
		// 16, each group with its own mixing function and word order, and then added back to the
		// state.
		uint a = A_0.StateA;
		uint b = A_0.StateB;
		uint c = A_0.StateC;
		uint d = A_0.StateD;
		uint[] x = A_0.Block;
		// Each step updates one local and the roles rotate a, d, c, b, so every local is updated
		// four times per group.
		StepF(ref a, ref b, ref c, ref d, ref x[0], 7, 3614090360L);
		StepF(ref d, ref a, ref b, ref c, ref x[1], 12, 3905402710L);
		StepF(ref c, ref d, ref a, ref b, ref x[2], 17, 606105819L);
		StepF(ref b, ref c, ref d, ref a, ref x[3], 22, 3250441966L);
		StepF(ref a, ref b, ref c, ref d, ref x[4], 7, 4118548399L);
		StepF(ref d, ref a, ref b, ref c, ref x[5], 12, 1200080426L);
		StepF(ref c, ref d, ref a, ref b, ref x[6], 17, 2821735955L);
		StepF(ref b, ref c, ref d, ref a, ref x[7], 22, 4249261313L);
		StepF(ref a, ref b, ref c, ref d, ref x[8], 7, 1770035416L);
		StepF(ref d, ref a, ref b, ref c, ref x[9], 12, 2336552879L);
		StepF(ref c, ref d, ref a, ref b, ref x[10], 17, 4294925233L);
		StepF(ref b, ref c, ref d, ref a, ref x[11], 22, 2304563134L);
		StepF(ref a, ref b, ref c, ref d, ref x[12], 7, 1804603682L);
		StepF(ref d, ref a, ref b, ref c, ref x[13], 12, 4254626195L);
		StepF(ref c, ref d, ref a, ref b, ref x[14], 17, 2792965006L);
		StepF(ref b, ref c, ref d, ref a, ref x[15], 22, 1236535329L);
		StepG(ref a, ref b, ref c, ref d, ref x[1], 5, 4129170786L);
		StepG(ref d, ref a, ref b, ref c, ref x[6], 9, 3225465664L);
		StepG(ref c, ref d, ref a, ref b, ref x[11], 14, 643717713L);
		StepG(ref b, ref c, ref d, ref a, ref x[0], 20, 3921069994L);
		StepG(ref a, ref b, ref c, ref d, ref x[5], 5, 3593408605L);
		StepG(ref d, ref a, ref b, ref c, ref x[10], 9, 38016083L);
		StepG(ref c, ref d, ref a, ref b, ref x[15], 14, 3634488961L);
		StepG(ref b, ref c, ref d, ref a, ref x[4], 20, 3889429448L);
		StepG(ref a, ref b, ref c, ref d, ref x[9], 5, 568446438L);
		StepG(ref d, ref a, ref b, ref c, ref x[14], 9, 3275163606L);
		StepG(ref c, ref d, ref a, ref b, ref x[3], 14, 4107603335L);
		StepG(ref b, ref c, ref d, ref a, ref x[8], 20, 1163531501L);
		StepG(ref a, ref b, ref c, ref d, ref x[13], 5, 2850285829L);
		StepG(ref d, ref a, ref b, ref c, ref x[2], 9, 4243563512L);
		StepG(ref c, ref d, ref a, ref b, ref x[7], 14, 1735328473L);
		StepG(ref b, ref c, ref d, ref a, ref x[12], 20, 2368359562L);
		StepH(ref a, ref b, ref c, ref d, ref x[5], 4, 4294588738L);
		StepH(ref d, ref a, ref b, ref c, ref x[8], 11, 2272392833L);
		StepH(ref c, ref d, ref a, ref b, ref x[11], 16, 1839030562L);
		StepH(ref b, ref c, ref d, ref a, ref x[14], 23, 4259657740L);
		StepH(ref a, ref b, ref c, ref d, ref x[1], 4, 2763975236L);
		StepH(ref d, ref a, ref b, ref c, ref x[4], 11, 1272893353L);
		StepH(ref c, ref d, ref a, ref b, ref x[7], 16, 4139469664L);
		StepH(ref b, ref c, ref d, ref a, ref x[10], 23, 3200236656L);
		StepH(ref a, ref b, ref c, ref d, ref x[13], 4, 681279174L);
		StepH(ref d, ref a, ref b, ref c, ref x[0], 11, 3936430074L);
		StepH(ref c, ref d, ref a, ref b, ref x[3], 16, 3572445317L);
		StepH(ref b, ref c, ref d, ref a, ref x[6], 23, 76029189L);
		StepH(ref a, ref b, ref c, ref d, ref x[9], 4, 3654602809L);
		StepH(ref d, ref a, ref b, ref c, ref x[12], 11, 3873151461L);
		StepH(ref c, ref d, ref a, ref b, ref x[15], 16, 530742520L);
		StepH(ref b, ref c, ref d, ref a, ref x[2], 23, 3299628645L);
		StepI(ref a, ref b, ref c, ref d, ref x[0], 6, 4096336452L);
		StepI(ref d, ref a, ref b, ref c, ref x[7], 10, 1126891415L);
		StepI(ref c, ref d, ref a, ref b, ref x[14], 15, 2878612391L);
		StepI(ref b, ref c, ref d, ref a, ref x[5], 21, 4237533241L);
		StepI(ref a, ref b, ref c, ref d, ref x[12], 6, 1700485571L);
		StepI(ref d, ref a, ref b, ref c, ref x[3], 10, 2399980690L);
		StepI(ref c, ref d, ref a, ref b, ref x[10], 15, 4293915773L);
		StepI(ref b, ref c, ref d, ref a, ref x[1], 21, 2240044497L);
		StepI(ref a, ref b, ref c, ref d, ref x[8], 6, 1873313359L);
		StepI(ref d, ref a, ref b, ref c, ref x[15], 10, 4264355552L);
		StepI(ref c, ref d, ref a, ref b, ref x[6], 15, 2734768916L);
		StepI(ref b, ref c, ref d, ref a, ref x[13], 21, 1309151649L);
		StepI(ref a, ref b, ref c, ref d, ref x[4], 6, 4149444226L);
		StepI(ref d, ref a, ref b, ref c, ref x[11], 10, 3174756917L);
		StepI(ref c, ref d, ref a, ref b, ref x[2], 15, 718787259L);
		StepI(ref b, ref c, ref d, ref a, ref x[9], 21, 3951481745L);
		A_0.StateA += a;
		A_0.StateB += b;
		A_0.StateC += c;
		A_0.StateD += d;
	}

	private static HashHandle CreateHandle()
	{
		HashHandle handle = new HashHandle();
		handle.axzd.axyt = HashAlgorithm2.Md5;
		handle.axzd.axyu = 16u;
		Initialize(handle.axze);
		return handle;
	}

	private static void Initialize(Md5State A_0)
	{
		// Sets the fixed starting chaining values that both a new handle and a handle reset by
		// FinishHash begin from.
		A_0.StateA = 1732584193u;
		A_0.StateB = 4023233417u;
		A_0.StateC = 2562383102u;
		A_0.StateD = 271733878u;
	}

	private static uint F(uint A_0, uint A_1, uint A_2)
	{
		// For each bit this picks A_1 where A_0 is 1 and A_2 where A_0 is 0.
		return (A_1 ^ A_2) & A_0 ^ A_2;
	}

	private static uint G(uint A_0, uint A_1, uint A_2)
	{
		// For each bit this picks A_0 where A_2 is 1 and A_1 where A_2 is 0.
		return (A_0 ^ A_1) & A_2 ^ A_1;
	}

	private static uint H(uint A_0, uint A_1, uint A_2)
	{
		return A_0 ^ A_1 ^ A_2;
	}

	private static uint I(uint A_0, uint A_1, uint A_2)
	{
		return (A_0 | ~A_2) ^ A_1;
	}

	private static uint RotateLeft(uint A_0, int A_1)
	{
		// Bits shifted out on the left come back on the right; Transform only passes counts from 4
		// to 23.
		return (A_0 << A_1) | (A_0 >> 32 - A_1);
	}

	private static void StepF(ref uint A_0, ref uint A_1, ref uint A_2, ref uint A_3, ref uint A_4, int A_5, long A_6)
	{
		// The constant is cast to uint and every addition wraps modulo 2^32; the block word is
		// passed by ref but only read.
		A_0 += A_4 + (uint)A_6 + F(A_1, A_2, A_3);
		A_0 = RotateLeft(A_0, A_5);
		A_0 += A_1;
	}

	private static void StepG(ref uint A_0, ref uint A_1, ref uint A_2, ref uint A_3, ref uint A_4, int A_5, long A_6)
	{
		A_0 += A_4 + (uint)A_6 + G(A_1, A_2, A_3);
		A_0 = RotateLeft(A_0, A_5);
		A_0 += A_1;
	}

	private static void StepH(ref uint A_0, ref uint A_1, ref uint A_2, ref uint A_3, ref uint A_4, int A_5, long A_6)
	{
		A_0 += A_4 + (uint)A_6 + H(A_1, A_2, A_3);
		A_0 = RotateLeft(A_0, A_5);
		A_0 += A_1;
	}

	private static void StepI(ref uint A_0, ref uint A_1, ref uint A_2, ref uint A_3, ref uint A_4, int A_5, long A_6)
	{
		A_0 += A_4 + (uint)A_6 + I(A_1, A_2, A_3);
		A_0 = RotateLeft(A_0, A_5);
		A_0 += A_1;
	}

	private static void WriteWord(uint A_0, byte[] A_1, ref uint A_2)
	{
		// The word is written lowest byte first and the position advances by 4, so four calls fill
		// bytes 0 to 15.
		A_1[A_2++] = (byte)(A_0 & 0xFF);
		A_1[A_2++] = (byte)((A_0 >> 8) & 0xFF);
		A_1[A_2++] = (byte)((A_0 >> 16) & 0xFF);
		A_1[A_2++] = (byte)((A_0 >> 24) & 0xFF);
	}
}

internal class Md5State
{

	/// <summary>
	/// Count of valid bytes in Block, from 0 to 63 between calls to HashUpdate.
	/// </summary>
	public uint BufferUsed = 0u;

	public uint StateA = 0u;

	public uint StateB = 0u;

	public uint StateC = 0u;

	public uint StateD = 0u;

	/// <summary>
	/// LengthLow and LengthHigh together hold the number of message bits hashed so far as a 64-bit
	/// value.
	/// </summary>
	public uint LengthLow = 0u;

	public uint LengthHigh = 0u;

	/// <summary>
	/// One 64-byte block as sixteen words, filled by PackBytesIntoWords and consumed by Transform.
	/// </summary>
	public uint[] Block = new uint[16u];
}

partial class ColorStyle
{

	private ColorValue color;

	private AlignmentKind6 brush;

	private WorkbookContext3 context;

	internal ColorStyle(ArrayCell A_0)
	{
		color = new ColorValue(false);
		// The context comes from the cell and is later used to resolve the color into a
		// displayable value.
		context = A_0.rgj;
	}

	internal void CopyFrom(ColorStyle A_0)
	{
		// The context is copied together with the color so the copy resolves its color against the
		// same context.
		context = A_0.context;
		color = A_0.color;
		brush = A_0.brush;
	}

	internal ColorValue Map
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	public System.Drawing.Color DisplayColor
	{
		get
		{
			// The displayed color depends on the context, so the same ColorValue can resolve
			// differently under another context.
			return color.GetColor(context);
		}
		set
		{
			// Setting a color stores it as the Rgb kind with its packed ARGB integer.
			color.SetKind(BorderLineStyle.Rgb, value.ToArgb());
		}
	}

	public AlignmentKind6 Brush
	{
		get
		{
			return brush;
		}
		set
		{
			brush = value;
		}
	}


}
