internal partial class Md5Hasher
{

	/// <summary>
	/// Returns a fresh context only for Md5Status.Ok. Any other status yields null, which
	/// UpdateHash and FinalizeHash reject as InvalidArgument.
	/// </summary>
	public static Md5Context GetOrCreateContext(Md5Status status)
	{
		Md5Context result = null;
		if (status == Md5Status.Ok)
		{
			result = Md5Hasher.CreateContext();
		}
		return result;
	}

	public static Md5Result UpdateHash(Md5Context context, byte[] data, uint offset, uint length)
	{
		if (context == null)
		{
			return Md5Result.InvalidArgument;
		}
		if (data == null)
		{
			return Md5Result.InvalidArgument;
		}
		if (context.Info.Status != Md5Status.Ok)
		{
			return Md5Result.InvalidState;
		}
		// A zero length returns Success before the bit count or the buffer is touched.
		if (length == 0u)
		{
			return Md5Result.Success;
		}
		Md5State state = context.State;
		// The message length in bits is kept as two words. length << 3 may wrap the low word,
		// which shows as the sum dropping below the old value, and length >> 29 restores the top
		// three bits lost by the shift. For example, length 0x20000000 gives length << 3 == 0 and
		// adds 1 to the high word.
		uint bitCount = state.BitCountLow + (length << 3);
		if (bitCount < state.BitCountLow)
		{
			state.BitCountHigh++;
		}
		state.BitCountHigh += length >> 29;
		state.BitCountLow = bitCount;
		// BufferedBytes counts bytes already in Block from earlier calls. A partial block must be
		// topped up to 64 bytes before any whole block can be transformed.
		if (state.BufferedBytes != 0u)
		{
			uint start = state.BufferedBytes;
			uint free = 64u - state.BufferedBytes;
			// If the input still leaves the block short, it is appended and the call ends without
			// a transform. For example, with 10 buffered and 30 new, free is 54, the bytes land at
			// positions 10–39, and BufferedBytes becomes 40.
			if (length < free)
			{
				Md5ByteHelpers.CopyBytesToWords(state.Block, start, data, offset, length);
				state.BufferedBytes += length;
				return Md5Result.Success;
			}
			Md5ByteHelpers.CopyBytesToWords(state.Block, start, data, offset, free);
			offset += free;
			length -= free;
			Md5Hasher.Transform(state);
			state.BufferedBytes = 0u;
		}
		// Whole 64-byte chunks are processed directly, and the leftover of 0 to 63 bytes is parked
		// at the start of Block for the next call. For example, 10 buffered plus 100 new: 54 bytes
		// fill the block, and the remaining 46 become BufferedBytes.
		while (length >= 64u)
		{
			Md5ByteHelpers.CopyBytesToWords(state.Block, 0u, data, offset, 64u);
			offset += 64u;
			length -= 64u;
			Md5Hasher.Transform(state);
		}
		Md5ByteHelpers.CopyBytesToWords(state.Block, 0u, data, offset, length);
		state.BufferedBytes = length;
		return Md5Result.Success;
	}

	public static Md5Result FinalizeHash(Md5Context context, byte[] output, uint length)
	{
		uint position = 0u;
		if (context == null)
		{
			return Md5Result.InvalidArgument;
		}
		if (output == null)
		{
			return Md5Result.InvalidArgument;
		}
		if (context.Info.Status != Md5Status.Ok)
		{
			return Md5Result.InvalidState;
		}
		// The output must hold at least HashSize bytes, which CreateContext sets to 16.
		if (context.Info.HashSize > length)
		{
			return Md5Result.BufferTooSmall;
		}
		Md5State state = context.State;
		// The four state words are written little-endian in A, B, C, D order, filling bytes 0–15.
		// A–D are then reloaded with their starting values.
		Md5Hasher.WriteWord(state.A, output, ref position);
		Md5Hasher.WriteWord(state.B, output, ref position);
		Md5Hasher.WriteWord(state.C, output, ref position);
		Md5Hasher.WriteWord(state.D, output, ref position);
		Md5Hasher.ResetState(state);
		return Md5Result.Success;
	}

	/// <summary>
	/// Runs the 64 MD5 steps over the 16 words in Block as four rounds of 16, each round with its
	/// own mixing function, message-word order and shift set. Each step updates a different one of
	/// a, b, c and d. At the end the results are added back into the state words, so state carries
	/// over from one block to the next.
	/// </summary>
	private static void Transform(Md5State state)
	{
		uint a = state.A;
		uint b = state.B;
		uint c = state.C;
		uint d = state.D;
		uint[] block = state.Block;
		// Step arguments are the word to update, then the other three in order, the message word,
		// the rotate amount and the additive constant.
		Md5Hasher.StepF(ref a, ref b, ref c, ref d, ref block[0], 7, 3614090360L);
		Md5Hasher.StepF(ref d, ref a, ref b, ref c, ref block[1], 12, 3905402710L);
		Md5Hasher.StepF(ref c, ref d, ref a, ref b, ref block[2], 17, 606105819L);
		Md5Hasher.StepF(ref b, ref c, ref d, ref a, ref block[3], 22, 3250441966L);
		Md5Hasher.StepF(ref a, ref b, ref c, ref d, ref block[4], 7, 4118548399L);
		Md5Hasher.StepF(ref d, ref a, ref b, ref c, ref block[5], 12, 1200080426L);
		Md5Hasher.StepF(ref c, ref d, ref a, ref b, ref block[6], 17, 2821735955L);
		Md5Hasher.StepF(ref b, ref c, ref d, ref a, ref block[7], 22, 4249261313L);
		Md5Hasher.StepF(ref a, ref b, ref c, ref d, ref block[8], 7, 1770035416L);
		Md5Hasher.StepF(ref d, ref a, ref b, ref c, ref block[9], 12, 2336552879L);
		Md5Hasher.StepF(ref c, ref d, ref a, ref b, ref block[10], 17, 4294925233L);
		Md5Hasher.StepF(ref b, ref c, ref d, ref a, ref block[11], 22, 2304563134L);
		Md5Hasher.StepF(ref a, ref b, ref c, ref d, ref block[12], 7, 1804603682L);
		Md5Hasher.StepF(ref d, ref a, ref b, ref c, ref block[13], 12, 4254626195L);
		Md5Hasher.StepF(ref c, ref d, ref a, ref b, ref block[14], 17, 2792965006L);
		Md5Hasher.StepF(ref b, ref c, ref d, ref a, ref block[15], 22, 1236535329L);
		Md5Hasher.StepG(ref a, ref b, ref c, ref d, ref block[1], 5, 4129170786L);
		Md5Hasher.StepG(ref d, ref a, ref b, ref c, ref block[6], 9, 3225465664L);
		Md5Hasher.StepG(ref c, ref d, ref a, ref b, ref block[11], 14, 643717713L);
		Md5Hasher.StepG(ref b, ref c, ref d, ref a, ref block[0], 20, 3921069994L);
		Md5Hasher.StepG(ref a, ref b, ref c, ref d, ref block[5], 5, 3593408605L);
		Md5Hasher.StepG(ref d, ref a, ref b, ref c, ref block[10], 9, 38016083L);
		Md5Hasher.StepG(ref c, ref d, ref a, ref b, ref block[15], 14, 3634488961L);
		Md5Hasher.StepG(ref b, ref c, ref d, ref a, ref block[4], 20, 3889429448L);
		Md5Hasher.StepG(ref a, ref b, ref c, ref d, ref block[9], 5, 568446438L);
		Md5Hasher.StepG(ref d, ref a, ref b, ref c, ref block[14], 9, 3275163606L);
		Md5Hasher.StepG(ref c, ref d, ref a, ref b, ref block[3], 14, 4107603335L);
		Md5Hasher.StepG(ref b, ref c, ref d, ref a, ref block[8], 20, 1163531501L);
		Md5Hasher.StepG(ref a, ref b, ref c, ref d, ref block[13], 5, 2850285829L);
		Md5Hasher.StepG(ref d, ref a, ref b, ref c, ref block[2], 9, 4243563512L);
		Md5Hasher.StepG(ref c, ref d, ref a, ref b, ref block[7], 14, 1735328473L);
		Md5Hasher.StepG(ref b, ref c, ref d, ref a, ref block[12], 20, 2368359562L);
		Md5Hasher.StepH(ref a, ref b, ref c, ref d, ref block[5], 4, 4294588738L);
		Md5Hasher.StepH(ref d, ref a, ref b, ref c, ref block[8], 11, 2272392833L);
		Md5Hasher.StepH(ref c, ref d, ref a, ref b, ref block[11], 16, 1839030562L);
		Md5Hasher.StepH(ref b, ref c, ref d, ref a, ref block[14], 23, 4259657740L);
		Md5Hasher.StepH(ref a, ref b, ref c, ref d, ref block[1], 4, 2763975236L);
		Md5Hasher.StepH(ref d, ref a, ref b, ref c, ref block[4], 11, 1272893353L);
		Md5Hasher.StepH(ref c, ref d, ref a, ref b, ref block[7], 16, 4139469664L);
		Md5Hasher.StepH(ref b, ref c, ref d, ref a, ref block[10], 23, 3200236656L);
		Md5Hasher.StepH(ref a, ref b, ref c, ref d, ref block[13], 4, 681279174L);
		Md5Hasher.StepH(ref d, ref a, ref b, ref c, ref block[0], 11, 3936430074L);
		Md5Hasher.StepH(ref c, ref d, ref a, ref b, ref block[3], 16, 3572445317L);
		Md5Hasher.StepH(ref b, ref c, ref d, ref a, ref block[6], 23, 76029189L);
		Md5Hasher.StepH(ref a, ref b, ref c, ref d, ref block[9], 4, 3654602809L);
		Md5Hasher.StepH(ref d, ref a, ref b, ref c, ref block[12], 11, 3873151461L);
		Md5Hasher.StepH(ref c, ref d, ref a, ref b, ref block[15], 16, 530742520L);
		Md5Hasher.StepH(ref b, ref c, ref d, ref a, ref block[2], 23, 3299628645L);
		Md5Hasher.StepI(ref a, ref b, ref c, ref d, ref block[0], 6, 4096336452L);
		Md5Hasher.StepI(ref d, ref a, ref b, ref c, ref block[7], 10, 1126891415L);
		Md5Hasher.StepI(ref c, ref d, ref a, ref b, ref block[14], 15, 2878612391L);
		Md5Hasher.StepI(ref b, ref c, ref d, ref a, ref block[5], 21, 4237533241L);
		Md5Hasher.StepI(ref a, ref b, ref c, ref d, ref block[12], 6, 1700485571L);
		Md5Hasher.StepI(ref d, ref a, ref b, ref c, ref block[3], 10, 2399980690L);
		Md5Hasher.StepI(ref c, ref d, ref a, ref b, ref block[10], 15, 4293915773L);
		Md5Hasher.StepI(ref b, ref c, ref d, ref a, ref block[1], 21, 2240044497L);
		Md5Hasher.StepI(ref a, ref b, ref c, ref d, ref block[8], 6, 1873313359L);
		Md5Hasher.StepI(ref d, ref a, ref b, ref c, ref block[15], 10, 4264355552L);
		Md5Hasher.StepI(ref c, ref d, ref a, ref b, ref block[6], 15, 2734768916L);
		Md5Hasher.StepI(ref b, ref c, ref d, ref a, ref block[13], 21, 1309151649L);
		Md5Hasher.StepI(ref a, ref b, ref c, ref d, ref block[4], 6, 4149444226L);
		Md5Hasher.StepI(ref d, ref a, ref b, ref c, ref block[11], 10, 3174756917L);
		Md5Hasher.StepI(ref c, ref d, ref a, ref b, ref block[2], 15, 718787259L);
		Md5Hasher.StepI(ref b, ref c, ref d, ref a, ref block[9], 21, 3951481745L);
		state.A += a;
		state.B += b;
		state.C += c;
		state.D += d;
	}

	private static Md5Context CreateContext()
	{
		Md5Context context = new Md5Context();
		context.Info.Status = Md5Status.Ok;
		context.Info.HashSize = 16u;
		Md5Hasher.ResetState(context.State);
		return context;
	}

	private static void ResetState(Md5State state)
	{
		// Loads the standard MD5 initial chaining values into A–D.
		state.A = 1732584193u;
		state.B = 4023233417u;
		state.C = 2562383102u;
		state.D = 271733878u;
	}

	private static uint FuncF(uint x, uint y, uint z)
	{
		// Bitwise select: where x has a 1 the bit comes from y, otherwise from z. The XOR form
		// equals (x & y) | (~x & z).
		return (y ^ z) & x ^ z;
	}

	private static uint FuncG(uint x, uint y, uint z)
	{
		// The same select with z as the chooser: a 1 bit in z takes x, otherwise y.
		return (x ^ y) & z ^ y;
	}

	private static uint FuncH(uint x, uint y, uint z)
	{
		// Parity of the three words.
		return x ^ y ^ z;
	}

	private static uint FuncI(uint x, uint y, uint z)
	{
		// Unlike the other three, this function uses a complement, so all-zero inputs give all-one
		// bits.
		return (x | ~z) ^ y;
	}

	private static uint RotateLeft(uint value, int bits)
	{
		// Callers pass shifts between 4 and 23, so both shift counts stay within 1–31.
		return value << bits | value >> 32 - bits;
	}

	private static void StepF(ref uint a, ref uint b, ref uint c, ref uint d, ref uint x, int shift, long constant)
	{
		// The three addends are summed in 64 bits and then truncated, which equals their sum
		// modulo 2^32. The constants are long because several exceed the range of int.
		a += (uint)((ulong)x + (ulong)constant + (ulong)Md5Hasher.FuncF(b, c, d));
		a = Md5Hasher.RotateLeft(a, shift);
		a += b;
	}

	private static void StepG(ref uint a, ref uint b, ref uint c, ref uint d, ref uint x, int shift, long constant)
	{
		a += (uint)((ulong)x + (ulong)constant + (ulong)Md5Hasher.FuncG(b, c, d));
		a = Md5Hasher.RotateLeft(a, shift);
		a += b;
	}

	private static void StepH(ref uint a, ref uint b, ref uint c, ref uint d, ref uint x, int shift, long constant)
	{
		a += (uint)((ulong)x + (ulong)constant + (ulong)Md5Hasher.FuncH(b, c, d));
		a = Md5Hasher.RotateLeft(a, shift);
		a += b;
	}

	private static void StepI(ref uint a, ref uint b, ref uint c, ref uint d, ref uint x, int shift, long constant)
	{
		a += (uint)((ulong)x + (ulong)constant + (ulong)Md5Hasher.FuncI(b, c, d));
		a = Md5Hasher.RotateLeft(a, shift);
		a += b;
	}

	private static void WriteWord(uint value, byte[] output, ref uint position)
	{
		// Writes the least significant byte first and advances position by four. For example,
		// 0x11223344 is written as 44 33 22 11.
		output[position++] = (byte)(value & 255u);
		output[position++] = (byte)(value >> 8 & 255u);
		output[position++] = (byte)(value >> 16 & 255u);
		output[position++] = (byte)(value >> 24 & 255u);
	}

}
