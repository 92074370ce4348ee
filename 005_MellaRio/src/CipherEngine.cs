/*
 * Derives a 16-byte value from a password and a salt, turns it into a key for each block number,
 * and checks an encrypted verifier against its encrypted hash. HashChars must run first, because
 * it fills dwSALT, which InitializeKey reads. InitializeKey then rebuilds both the cipher and the
 * hash contexts and sets the key that DecryptBlock, EncryptRange, DecryptRange and ProcessStream
 * use. Each hash input is laid out by hand in a 64-byte buffer, with a 0x80 marker after the data
 * and the data's length in bits at offset 56.
 */
using System;

internal class CipherEngine
{
    private byte[] dwSALT;
    private CipherContext m_cipher;
    private HashHandle m_hash;


    /// <summary>
    /// Initializes a new instance of the <see cref="CipherEngine"/> class.
    /// </summary>
    public CipherEngine()
    {
        m_cipher = StreamCipher.BuildContext(CipherAlgorithm.Aes128, CipherChaining.Ecb);
        m_hash = Md5Engine.StartHash(HashAlgorithm2.Md5);
        // dwSALT receives the 16-byte result of HashChars, and InitializeKey reads only its first
        // five bytes. Until HashChars runs it stays zeroed.
        dwSALT = new byte[16];
    }

    /// <summary>
    /// Hashes the specified password characters together with the salt.
    /// </summary>
    /// <param name="unichars">The password characters.</param>
    /// <param name="salt">The salt.</param>
    public void HashChars(ushort[] unichars, byte[] salt)
    {
        //Create 512-bit buffer
        byte[] buffer = new byte[64];
        int i = 0;
        int length = 16;

        // Copies at most 16 UTF-16 units, low byte first, and stops at a zero unit. An array
        // shorter than 16 with no zero unit throws IndexOutOfRangeException. For "abc", bytes 0–5
        // become 61 00 62 00 63 00.
        for (i = 0; i < length; i++)
        {
            if (unichars[i] == 0)
            {
                break;
            }
            else
            {
                buffer[2 * i] = (byte)(unichars[i] & 0xFF);
                buffer[2 * i + 1] = (byte)((unichars[i] >> 8) & 0xFF);
            }
        }

        // After the loop, i is the character count, so 0x80 follows the last byte and byte 56 gets
        // the bit length, i times 16: three characters give 48. Sixteen characters give 256, which
        // the byte cast turns into 0.
        buffer[2 * i] = 0x80;
        buffer[56] = (byte)(i << 4);

        Md5Engine.HashUpdate(m_hash, buffer, 0, (uint)buffer.Length);
        // The 16-byte digest overwrites the start of buffer; the later bytes keep their old
        // contents until they are rebuilt below.
        Md5Engine.FinishHash(m_hash, buffer, 16);

        // Sixteen rounds of the first five digest bytes plus 16 salt bytes feed 336 bytes in all.
        // The salt must therefore have at least 16 bytes.
        for (i = 0; i < 16; i++)
        {
            Md5Engine.HashUpdate(m_hash, buffer, 0, 5);
            Md5Engine.HashUpdate(m_hash, salt, 0, 16);
        }

        // Bytes 16 onward become the closing padding for those 336 bytes: 0x80, then zeros, then
        // the little-endian bit count 0x0A80 at bytes 56–57, which is 2688 bits, or 336 × 8.
        buffer[16] = 0x80;
        Array.Clear(buffer, 17, buffer.Length - 17);
        buffer[56] = 0x80;
        buffer[57] = 0x0A;

        Md5Engine.HashUpdate(m_hash, buffer, 16, (uint)(buffer.Length - 16));
        Md5Engine.FinishHash(m_hash, dwSALT, (uint)dwSALT.Length);
    }


    /// <summary>
    /// Decrypts and checks the specified verifier.
    /// </summary>
    /// <param name="encrVerifier">The encrypted verifier.</param>
    /// <param name="encrVarifierHash">The encrypted verifier hash.</param>
    public void DecryptBlock(byte[] encrVerifier, byte[] encrVarifierHash)
    {
        // Setting the key for block 0 replaces both contexts, so HashChars must already have
        // filled dwSALT.
        InitializeKey(0);

        byte[] bHash = new byte[16];
        byte[] NodecrypVerifier = new byte[64];
        StreamCipher.TransformSpan(m_cipher, encrVerifier, 0, 16, NodecrypVerifier, 0, (uint)NodecrypVerifier.Length);
        // The transformed verifier fills bytes 0–15 and is padded as a single 16-byte message; the
        // 0x80 at byte 56 stands for 128 bits.
        NodecrypVerifier[16] = 0x80;
        for (int i = 17; i < NodecrypVerifier.Length; i++)
        {
            NodecrypVerifier[i] = 0;
        }
        NodecrypVerifier[56] = 0x80;
        Md5Engine.HashUpdate(m_hash, NodecrypVerifier, 0, (uint)NodecrypVerifier.Length);
        Md5Engine.FinishHash(m_hash, bHash, (uint)bHash.Length);

        // The transformed hash overwrites the start of the same buffer, and only its first 16
        // bytes are compared with the recomputed hash. A mismatch is reported by exception, not by
        // a return value.
        StreamCipher.TransformSpan(m_cipher, encrVarifierHash, 0, 16, NodecrypVerifier, 0, (uint)NodecrypVerifier.Length);

        if (!ByteArrayUtil.BytesEqual(NodecrypVerifier, bHash, (uint)bHash.Length))
            throw new ApplicationException("verifierHash Failed");
    }

    public void EncryptBlock(byte[] unencrypVerifier, out byte[] encrVerifier, out byte[] encrVevifierHash)
    {
        byte[] encrWithSalt = Compressor.Compress(unencrypVerifier);
        encrVerifier = new byte[16];
        InitializeKey(0);
        StreamCipher.TransformSpanFallback(m_cipher, encrWithSalt, 0, 16, encrVerifier, 0, 16);

        byte[] NodecrypVerifier = new byte[64];
        Array.Copy(unencrypVerifier, 0, NodecrypVerifier, 0, unencrypVerifier.Length);
        NodecrypVerifier[16] = 0x80;
        for (int i = 17; i < NodecrypVerifier.Length; i++)
        {
            NodecrypVerifier[i] = 0;
        }
        NodecrypVerifier[56] = 0x80;
        byte[] verifierHash = new byte[16];

        Md5Engine.HashUpdate(m_hash, NodecrypVerifier, 0, (uint)NodecrypVerifier.Length);
        Md5Engine.FinishHash(m_hash, verifierHash, (uint)verifierHash.Length);

        StreamCipher.TransformSpanFallback(m_cipher, verifierHash, 0, (uint)verifierHash.Length, NodecrypVerifier, 0, (uint)NodecrypVerifier.Length);

        encrVerifier = null;
        encrVevifierHash = null;
    }

    public bool InitializeKey(uint block)
    {
        byte[] pb = new byte[64];

        //first five salt bytes
        Array.Copy(dwSALT, pb, 5);

        //block copy
        pb[5] = (byte)(block & 0xFF);
        // The hashed block holds the first five dwSALT bytes, then the block number as four
        // little-endian bytes, so block 258 gives 02 01 00 00. A 0x80 marker follows, and 0x48 at
        // byte 56 is 72 bits, which is those 9 bytes.
        pb[6] = (byte)((block >> 8) & 0xFF);
        pb[7] = (byte)((block >> 16) & 0xFF);
        pb[8] = (byte)((block >> 24) & 0xFF);

        //padding            
        pb[9] = 0x80;
        pb[56] = 0x48;

        //cipher and hash reset
        m_cipher = StreamCipher.BuildContext(CipherAlgorithm.Aes128, CipherChaining.Ecb);
        m_hash = Md5Engine.StartHash(HashAlgorithm2.Md5);
        Md5Engine.HashUpdate(m_hash, pb, 0, (uint)pb.Length);
        Md5Engine.FinishHash(m_hash, pb, 16);
        //derive key from pb[0..16]
        CipherResult code = StreamCipher.Transform(m_cipher, CipherOperation.SetKey, pb, 16, null, 0);
        // Only the result of setting the key is returned; the hash steps are not checked.
        return code == CipherResult.Success;

    }

    public bool EncryptRange(byte[] indata, uint inoffset, uint inlen, byte[] outdata, uint outoff, uint outlen)
    {
        CipherResult code = StreamCipher.TransformSpan(m_cipher, indata, inoffset, inlen, outdata, outoff, outlen);
        return (code == CipherResult.Success);
    }

    public bool DecryptRange(byte[] indata, uint inoffset, uint inlen, byte[] outdata, uint outoff, uint outlen)
    {
        CipherResult code = StreamCipher.TransformSpanFallback(m_cipher, indata, inoffset, inlen, outdata, outoff, outlen);
        return (code == CipherResult.Success);
    }

    public bool ProcessStream(uint length)
    {
        // Runs length bytes of zeros through EncryptRange in chunks of at most 1024, discarding
        // the output, and stops at the first failure. A length of 2500 is processed as 1024, 1024
        // and 452 bytes. A length of 0 returns true without any call.
        uint remaining = length;
        uint blocksize = 1024;
        byte[] data = new byte[blocksize];
        bool status = true;

        while (status && remaining != 0)
        {
            uint lnext = (uint)(Math.Min((long)remaining, (long)data.Length));
            status = EncryptRange(data, 0, lnext, data, 0, lnext);
            remaining -= lnext;
        }

        return status;
    }

}
