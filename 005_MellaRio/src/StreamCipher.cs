/// <summary>
/// Builds and drives an RC4-style stream cipher over a CipherContext, whose aghd header records
/// algorithm, operation and chaining and whose aghe holds the CipherState. A caller gets a context
/// from BuildContext, seeds it with Transform or TransformFallback, then calls TransformSpan or
/// TransformSpanFallback any number of times. The two spans share the keystream position, so
/// successive calls continue where the last one stopped. Encryption and decryption are the same XOR
/// step. Each public entry answers KeyNotExist for a null context. It returns an enum status rather
/// than throwing, and returns null from BuildContext for unsupported settings.
/// </summary>
internal class StreamCipher
{
	private StreamCipher()
	{
	}

	public static CipherContext BuildContext(CipherAlgorithm algorithm, CipherChaining chaining)
	{
		CipherContext result_ = null;

		// Only CipherAlgorithm.Std is supported; any other value yields null, so callers must
		// check for it before use.
		if (algorithm != CipherAlgorithm.Std)
		{
			return null;
		}

		result_ = CreateContext(chaining);
		return result_;
	}

    /// <summary>
    /// Seeds the context's permutation from the key using the given key length; the reserved
    /// arguments are passed through to scheduling.
    /// </summary>
    public static CipherResult Transform(CipherContext context, CipherOperation operation, byte[] key, uint keyLength, byte[] reserved, uint reservedLength)
    {
        if (context == null)
        {
            return CipherResult.KeyNotExist;
        }

        return InitializeKey(context, operation, key, keyLength, reserved, reservedLength);
    }

    /// <summary>
    /// Same as Transform except that scheduling reads exactly the first 16 key bytes and ignores
    /// keyLength.
    /// </summary>
    public static CipherResult TransformFallback(CipherContext context, CipherOperation operation, byte[] key, uint keyLength, byte[] reserved, uint reservedLength)
    {
        if (context == null)
        {
            return CipherResult.KeyNotExist;
        }
        else
        {
            return InitializeKeyFallback(context, operation, key, keyLength, reserved, reservedLength);
        }
    }

    /// <summary>
    /// Encrypts or decrypts length bytes, advancing the shared keystream; Transform must have run
    /// first.
    /// </summary>
    public static CipherResult TransformSpan(CipherContext context, byte[] input, uint inputOffset, uint length, byte[] output, uint outputOffset, uint outputLength)
    {
        if (context == null)
        {
            return CipherResult.KeyNotExist;
        }

        return ProcessSpan(context, input, inputOffset, length, output, outputOffset, outputLength);
    }

    public static CipherResult TransformSpanFallback(CipherContext context, byte[] input, uint inputOffset, uint length, byte[] output, uint outputOffset, uint outputLength)
    {
        if (context == null)
        {
            return CipherResult.KeyNotExist;
        }
        else
        {
            return ProcessSpanFallback(context, input, inputOffset, length, output, outputOffset, outputLength);
        }
    }

    private static CipherContext CreateContext(CipherChaining chaining)
    {
        CipherContext result_ = null;

        // Only 40-bit chaining is accepted; other values yield null from BuildContext.
        if (chaining != CipherChaining.Encrypt_40_bit)
        {
            return null;
        }
        result_ = new CipherContext();
        result_.aghd.agha = CipherAlgorithm.Std;
        // RC4_or_AESV2 marks a context with no key yet: InitializeKey refuses it as an operation,
        // and ProcessSpan returns RevisionFit while it remains.
        result_.aghd.aghb = CipherOperation.RC4_or_AESV2;
        result_.aghd.aghc = CipherChaining.Encrypt_40_bit;
        return result_;
    }

    private static CipherResult InitializeKey(CipherContext context, CipherOperation operation, byte[] key, uint keyLength, byte[] reserved, uint reservedLength)
    {
        if (key == null)
        {
            return CipherResult.KeyNotExist;
        }

        if (context.aghd.agha == CipherAlgorithm.Std)
        {
            // Rejecting this value keeps the "unkeyed" marker from being set by a caller, which
            // would block every later span call.
            if (operation == CipherOperation.RC4_or_AESV2)
            {
                return CipherResult.RevisionFit;
            }

            // Recording the operation before scheduling is what lets ProcessSpan proceed
            // afterwards.
            context.aghd.aghb = operation;

            return ScheduleKey(context.aghe, key, keyLength, reserved, reservedLength);
        }
        return CipherResult.NoNeedToBeDecrypted;
    }

    private static CipherResult InitializeKeyFallback(CipherContext context, CipherOperation operation, byte[] key, uint keyLength, byte[] reserved, uint reservedLength)
    {
        if (key == null)
        {
            return CipherResult.KeyNotExist;
        }

        if (context.aghd.agha == CipherAlgorithm.Std)
        {
            if (operation == CipherOperation.RC4_or_AESV2)
            {
                return CipherResult.RevisionFit;
            }

            context.aghd.aghb = operation;

            return ScheduleKeyFallback(context.aghe, key, keyLength, reserved, reservedLength);
        }
        return CipherResult.NoNeedToBeDecrypted;
    }

    /// <summary>
    /// The key must hold at least 16 bytes. Using the first 16 bytes, this gives the same
    /// permutation as ScheduleKey with keyLength 16.
    /// </summary>
    private static CipherResult ScheduleKeyFallback(CipherState state, byte[] key, uint keyLength, byte[] reserved, uint reservedLength)
    {
        uint[] sBox = state.SBox;
        uint block = 0u;
        while (block < 256u)
        {
            sBox[block] = block;
            block += 1u;
        }

        // Declared as byte so the += wraps modulo 256 without an explicit reduction.
        byte j = 0;
        block = 0u;
        while (block < 256u)
        {
            uint index = 0u;
            while (index < 16u)
            {
                // block + index walks 0..255 in sixteen groups of 16, while key[index] repeats the
                // 16 key bytes across the table.
                j += (byte)((sBox[block + index] + key[index]) % 256u);
                byte swap = (byte)sBox[block + index];
                sBox[block + index] = sBox[(int)j];
                sBox[(int)j] = swap;
                index += 1u;
            }
            block += 16u;
        }

        state.IndexI = 0u;
        state.IndexJ = 0u;
        return CipherResult.Success;
    }

    private static CipherResult ScheduleKey(CipherState state, byte[] key, uint keyLength, byte[] reserved, uint reservedLength)
    {
        // The key is repeated to fill 256 bytes. With keyLength 5, the loop copies 51 full copies
        // (255 bytes) and leaves remaining 1; the tail loop then puts key[0] at position 255.
        uint[] keyStream = new uint[256u];
        uint[] sBox = state.SBox;
        uint index = 0u;
        while (index < 256u)
        {
            sBox[index] = index;
            index += 1u;
        }

        uint offset = 0u;
        uint remaining = 256u;
        // Strict > means that when keyLength divides 256, such as 16, the final full copy is done
        // by the tail loop; with keyLength 256 only the tail loop runs.
        while (remaining > keyLength)
        {
            uint position = 0u;
            while (position < keyLength)
            {
                keyStream[offset + position] = key[(int)position];
                position += 1u;
            }
            offset += keyLength;
            remaining -= keyLength;
        }

        uint last = 0u;
        while (last < remaining)
        {
            keyStream[offset + last] = key[(int)last];
            last += 1u;
        }

        uint j = 0u;
        index = 0u;
        while (index < 256u)
        {
            // Standard key scheduling: j accumulates permutation and key bytes modulo 256, and
            // each step swaps two entries, so the table stays a permutation of 0..255.
            j = (j + sBox[index] + keyStream[index]) % 256u;
            uint swap = sBox[index];
            sBox[index] = sBox[j];
            sBox[j] = swap;
            index += 1u;
        }
        // Resetting both indices makes the first span call start at the beginning of the
        // keystream.
        state.IndexI = 0u;
        state.IndexJ = 0u;
        return CipherResult.Success;
    }

    private static CipherResult ProcessSpan(CipherContext context, byte[] input, uint inputOffset, uint length, byte[] output, uint outputOffset, uint outputLength)
    {
        if (context.aghd.agha == CipherAlgorithm.Std)
        {
            // Crypt runs only when the operation has been set by a successful key initialisation;
            // otherwise RevisionFit is returned.
            if (context.aghd.aghb != CipherOperation.RC4_or_AESV2)
            {
                return Crypt(context.aghe, input, inputOffset, length, output, outputOffset, outputLength);
            }

            return CipherResult.RevisionFit;
        }
        return CipherResult.NoNeedToBeDecrypted;
    }

    private static CipherResult Crypt(CipherState state, byte[] input, uint inputOffset, uint length, byte[] output, uint outputOffset, uint outputLength)
    {
        if (input == null || output == null)
        {
            return CipherResult.KeyNotExist;
        }

        // Zero length is rejected. outputLength is compared only with length; offsets are not
        // checked against the arrays.
        if (length == 0u || length > outputLength)
        {
            return CipherResult.InvalidLength;
        }

        uint[] sBox = state.SBox;
        uint index;
        for (index = 0u; index < length; index += 1u)
        {
            // The indices are read from and written back to the state on every byte, so keystream
            // position carries over between calls.
            uint i = state.IndexI;
            uint j = state.IndexJ;
            i = (i + 1u) % 256u;
            j = (j + sBox[i]) % 256u;
            state.IndexI = i;
            state.IndexJ = j;
            uint swap = sBox[i];
            sBox[i] = sBox[j];
            sBox[j] = swap;
            // The output byte is the permutation entry at (S[i] + S[j]) mod 256, XORed with the
            // input; applying it twice with the same key restores the data.
            swap = (sBox[i] + sBox[j]) % 256u;
            output[outputOffset + index] = (byte)(input[inputOffset + index] ^ (byte)(sBox[swap] & 255u));
        }
        return CipherResult.Success;
    }

    /// <summary>
    /// Identical in behaviour to ProcessSpan; both delegate to Crypt.
    /// </summary>
    private static CipherResult ProcessSpanFallback(CipherContext context, byte[] input, uint inputOffset, uint length, byte[] output, uint outputOffset, uint outputLength)
    {
        if (context.aghd.agha == CipherAlgorithm.Std)
        {
            if (context.aghd.aghb != CipherOperation.RC4_or_AESV2)
            {
                return Crypt(context.aghe, input, inputOffset, length, output, outputOffset, outputLength);
            }
            return CipherResult.RevisionFit;
        }
        return CipherResult.NoNeedToBeDecrypted;
    }
}
