/// <summary>
/// Implements the RC4 stream cipher behind a context object. CreateContext builds a context only
/// for the confidential kind with the RC4 limit. ProcessBlock or ProcessBlockChecked then stores
/// the mode and fills the context's permutation from the key. ProcessRange or ProcessRangeChecked
/// XOR input bytes with the keystream into output, and they refuse to run while Mode is still none,
/// so keying must come first. Box, X and Y persist in the context across range calls, so successive
/// calls continue one keystream until the next keying resets it. Failures come back as CipherResult
/// codes, not exceptions.
/// </summary>
internal class Rc4Cipher
{
	private Rc4Cipher()
	{
	}

	/// <summary>
	/// Returns null for any kind other than confidential, and CreateRc4Context also returns null
	/// unless limit is algorithm_RC4; later calls given that null return file_damaged.
	/// </summary>
	public static CipherContext CreateContext(KeyKind kind, LimitKind limit)
	{
		CipherContext context = null;
		switch (kind)
		{
		case KeyKind.confidential:
			context = CreateRc4Context(limit);
			break;
		}
		return context;
	}

	public static CipherResult ProcessBlock(CipherContext context, CipherMode2 mode, byte[] key, uint keyLength, byte[] extra, uint extraLength)
	{
		if (context == null)
		{
			return CipherResult.file_damaged;
		}
		return InitializeContext(context, mode, key, keyLength, extra, extraLength);
	}

	/// <summary>
	/// Same checks as ProcessBlock, but keys through ScheduleKeyBlocks, which reads a fixed 16 key
	/// bytes instead of keyLength.
	/// </summary>
	public static CipherResult ProcessBlockChecked(CipherContext context, CipherMode2 mode, byte[] key, uint keyLength, byte[] extra, uint extraLength)
	{
		if (context == null)
		{
			return CipherResult.file_damaged;
		}
		return InitializeContextBlocked(context, mode, key, keyLength, extra, extraLength);
	}

	public static CipherResult ProcessRange(CipherContext context, byte[] input, uint inputOffset, uint length, byte[] output, uint outputOffset, uint outputLength)
	{
		if (context == null)
		{
			return CipherResult.file_damaged;
		}
		return CryptContext(context, input, inputOffset, length, output, outputOffset, outputLength);
	}

	public static CipherResult ProcessRangeChecked(CipherContext context, byte[] input, uint inputOffset, uint length, byte[] output, uint outputOffset, uint outputLength)
	{
		if (context == null)
		{
			return CipherResult.file_damaged;
		}
		return CryptContextChecked(context, input, inputOffset, length, output, outputOffset, outputLength);
	}

	private static CipherContext CreateRc4Context(LimitKind limit)
	{
		CipherContext context = null;
		if (limit != LimitKind.algorithm_RC4)
		{
			return null;
		}
		context = new CipherContext();
		context.Settings.Kind = KeyKind.confidential;
		// Mode starts as none, so CryptContext returns rc4_encryption_not_supported until a key
		// has been scheduled.
		context.Settings.Mode = CipherMode2.none;
		context.Settings.Limit = LimitKind.algorithm_RC4;
		return context;
	}

	private static CipherResult InitializeContext(CipherContext context, CipherMode2 mode, byte[] key, uint keyLength, byte[] extra, uint extraLength)
	{
		CipherResult result;
		if (context == null)
		{
			result = CipherResult.file_damaged;
		}
		else if (key == null)
		{
			result = CipherResult.file_damaged;
		}
		else if (context.Settings.Kind != KeyKind.confidential)
		{
			result = CipherResult.privileges_invalid;
		}
		else if (mode == CipherMode2.none)
		{
			result = CipherResult.rc4_encryption_not_supported;
		}
		else
		{
			context.Settings.Mode = mode;
			result = ScheduleKey(context.State, key, keyLength, extra, extraLength);
		}
		return result;
	}

	private static CipherResult InitializeContextBlocked(CipherContext context, CipherMode2 mode, byte[] key, uint keyLength, byte[] extra, uint extraLength)
	{
		CipherResult result;
		if (context == null)
		{
			result = CipherResult.file_damaged;
		}
		else if (key == null)
		{
			result = CipherResult.file_damaged;
		}
		else if (context.Settings.Kind != KeyKind.confidential)
		{
			result = CipherResult.privileges_invalid;
		}
		else if (mode == CipherMode2.none)
		{
			result = CipherResult.rc4_encryption_not_supported;
		}
		else
		{
			context.Settings.Mode = mode;
			result = ScheduleKeyBlocks(context.State, key, keyLength, extra, extraLength);
		}
		return result;
	}

	/// <summary>
	/// Resets the box to identity, then mixes it with k cycling 0 to 15 inside each group of 16
	/// entries, so only key[0] to key[15] are used and keyLength is not read; key must hold at
	/// least 16 bytes or indexing throws. Because j is a byte, += wraps modulo 256 by itself.
	/// </summary>
	private static CipherResult ScheduleKeyBlocks(Rc4State state, byte[] key, uint keyLength, byte[] extra, uint extraLength)
	{
		uint[] box = state.Box;
		for (uint i = 0u; i < 256u; i++)
		{
			box[i] = i;
		}
		byte j = 0;
		for (uint i = 0u; i < 256u; i += 16u)
		{
			for (uint k = 0u; k < 16u; k++)
			{
				j += (byte)((box[i + k] + key[k]) % 256u);
				byte swap = (byte)box[i + k];
				box[i + k] = box[(int)j];
				box[(int)j] = swap;
			}
		}
		state.X = 0u;
		state.Y = 0u;
		return CipherResult.ok;
	}

	/// <summary>
	/// Standard RC4 key schedule: the key is repeated to fill a 256-entry keyBox, then each entry i
	/// swaps with j = (j + box[i] + keyBox[i]) mod 256. Example with keyLength 100: the while loop
	/// copies the key at offsets 0 and 100, leaving remaining 56, and the final loop copies
	/// key[0..55] at offset 200. keyLength must be nonzero for the fill loop to finish.
	/// </summary>
	private static CipherResult ScheduleKey(Rc4State state, byte[] key, uint keyLength, byte[] extra, uint extraLength)
	{
		uint[] keyBox = new uint[256];
		uint[] box = state.Box;
		for (uint i = 0u; i < 256u; i++)
		{
			box[i] = i;
		}
		uint offset = 0u;
		uint remaining = 256u;
		while (remaining > keyLength)
		{
			for (uint k = 0u; k < keyLength; k++)
			{
				keyBox[offset + k] = key[k];
			}
			offset += keyLength;
			remaining -= keyLength;
		}
		for (uint k = 0u; k < remaining; k++)
		{
			keyBox[offset + k] = key[k];
		}
		uint j = 0u;
		for (uint i = 0u; i < 256u; i++)
		{
			j = (j + box[i] + keyBox[i]) % 256u;
			uint swap = box[i];
			box[i] = box[j];
			box[j] = swap;
		}
		// X and Y restart at zero so the keystream begins from its start for the new key.
		state.X = 0u;
		state.Y = 0u;
		return CipherResult.ok;
	}

	private static CipherResult CryptContext(CipherContext context, byte[] input, uint inputOffset, uint length, byte[] output, uint outputOffset, uint outputLength)
	{
		CipherResult result;
		if (context == null)
		{
			result = CipherResult.file_damaged;
		}
		else if (context.Settings.Kind != KeyKind.confidential)
		{
			result = CipherResult.privileges_invalid;
		}
		else if (context.Settings.Mode == CipherMode2.none)
		{
			result = CipherResult.rc4_encryption_not_supported;
		}
		else
		{
			result = Crypt(context.State, input, inputOffset, length, output, outputOffset, outputLength);
		}
		return result;
	}

	/// <summary>
	/// RC4 output step: for each byte, x advances by one, y adds box[x], the two entries swap, and
	/// box[(box[x] + box[y]) mod 256] is XORed with the input byte. Since it is XOR, the same call
	/// encrypts and decrypts. A length of zero or above outputLength returns invalid_length.
	/// </summary>
	private static CipherResult Crypt(Rc4State state, byte[] input, uint inputOffset, uint length, byte[] output, uint outputOffset, uint outputLength)
	{
		if (input == null)
		{
			return CipherResult.file_damaged;
		}
		if (output == null)
		{
			return CipherResult.file_damaged;
		}
		if (0u >= length)
		{
			return CipherResult.invalid_length;
		}
		if (length > outputLength)
		{
			return CipherResult.invalid_length;
		}
		uint[] box = state.Box;
		for (uint n = 0u; n < length; n++)
		{
			uint x = state.X;
			uint y = state.Y;
			x = (x + 1u) % 256u;
			y = (y + box[x]) % 256u;
			// Written back on every byte so the next call resumes the stream where this one
			// stopped.
			state.X = x;
			state.Y = y;
			uint swap = box[x];
			box[x] = box[y];
			box[y] = swap;
			uint t = (box[x] + box[y]) % 256u;
			output[outputOffset + n] = (byte)(input[inputOffset + n] ^ (byte)(box[t] & 255u));
		}
		return CipherResult.ok;
	}

	/// <summary>
	/// Same checks and work as CryptContext.
	/// </summary>
	private static CipherResult CryptContextChecked(CipherContext context, byte[] input, uint inputOffset, uint length, byte[] output, uint outputOffset, uint outputLength)
	{
		CipherResult result;
		if (context == null)
		{
			result = CipherResult.file_damaged;
		}
		else if (context.Settings.Kind != KeyKind.confidential)
		{
			result = CipherResult.privileges_invalid;
		}
		else if (context.Settings.Mode == CipherMode2.none)
		{
			result = CipherResult.rc4_encryption_not_supported;
		}
		else
		{
			result = Crypt(context.State, input, inputOffset, length, output, outputOffset, outputLength);
		}
		return result;
	}
}
