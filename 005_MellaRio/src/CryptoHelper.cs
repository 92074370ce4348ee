/*
 * Supplies the hashing, key-derivation and block-cipher steps of a decryption scheme. Hash and
 * HMAC objects come from algorithm names, and a null name gives SHA-1. DeriveKey salts and
 * repeatedly hashes an input hash, then pads or cuts the result to a fixed key length.
 * ProcessBlocks chains fixed-size blocks through ChainedCipher by XOR with the previous output,
 * while DecryptAes runs the platform Rijndael in CBC mode. Each hash helper builds its own
 * algorithm object, so calls share no state.
 */
using System;
using System.IO;
using System.Security.Cryptography;

internal sealed partial class CryptoHelper
{
    /// <summary>
    /// keySize is the block length in bytes here, and the output has the same length as the input.
    /// The input length must be a whole multiple of keySize, because every step copies one full
    /// block.
    /// </summary>
    internal static byte[] ProcessBlocks(byte[] bytesToBeEncrypted, byte[] aesKey, byte[] aivVector, int keySize)
    {
        int offset = 0;

        ChainedCipher cipher = new ChainedCipher(ChainedCipher.ChainMode.Encrypt, aesKey);

        byte[] bytesDecry = new byte[bytesToBeEncrypted.Length];
        byte[] tempBytes = new byte[keySize];
        Buffer.BlockCopy(bytesToBeEncrypted, 0, tempBytes, 0, tempBytes.Length);
        // Only the first block is XORed with the IV. Every later block uses the previous output
        // block instead.
        byte[] encry = CryptoHelper.XorBytes(tempBytes, aivVector);

        byte[] encryArr = new byte[keySize];
        cipher.asqa(encry, encryArr);
        Buffer.BlockCopy(encryArr, 0, bytesDecry, 0, encryArr.Length);
        offset += keySize;
        while (true)
        {
            if (offset >= bytesToBeEncrypted.Length)
                break;
            byte[] tmpBytes = new byte[keySize];
            Buffer.BlockCopy(bytesToBeEncrypted, offset, tmpBytes, 0, tempBytes.Length);
            // encryArr is read here as the chain value before asqa overwrites it. The copy below
            // therefore has to happen before the next pass.
            encry = CryptoHelper.XorBytes(tmpBytes, encryArr);
            cipher.asqa(encry, encryArr);
            Buffer.BlockCopy(encryArr, 0, bytesDecry, offset, encryArr.Length);
            offset += keySize;
        }
        return bytesDecry;
    }

    internal static byte[] DecryptAes(byte[] bytesToBeDecry, byte[] aesKey, byte[] aivVector, int keySize, int blockSize)
    {
        RijndaelManaged rmDecry = new RijndaelManaged();
        // keySize is given in bytes and the platform wants bits, so 32 becomes 256.
        rmDecry.KeySize = keySize * 8;
        rmDecry.BlockSize = 128;
        rmDecry.Mode = CipherMode.CBC;
        // With zero padding nothing is stripped on decryption, so any trailing zero bytes stay in
        // the result. The input length must be a multiple of 16.
        rmDecry.Padding = PaddingMode.Zeros;
        rmDecry.Key = aesKey;
        rmDecry.IV = aivVector;
        ICryptoTransform DeCrypto = rmDecry.CreateDecryptor();
        byte[] miwen2;

        using (MemoryStream ms = new MemoryStream())
        {
            using (CryptoStream cs = new CryptoStream(ms, DeCrypto, CryptoStreamMode.Write))
            {
                cs.Write(bytesToBeDecry, 0, bytesToBeDecry.Length);
            }
            // ToArray runs only after the CryptoStream has been disposed, which writes out the
            // final block.
            miwen2 = ms.ToArray();
        }

        return miwen2;
    }

    internal static HMAC CreateHmac(string name)
    {
        if (name == null)
            return new HMACSHA1();

        // Matching ignores case, and the hyphen is optional, so "sha-256" and "SHA256" give the
        // same result.
        switch (name.ToUpper())
        {
            case "SHA-1":
            case "SHA1":
                return new HMACSHA1();
            case "MD5":
                return new HMACMD5();
            case "SHA-256":
            case "SHA256":
                return new HMACSHA256();
            case "SHA-512":
            case "SHA512":
                return new HMACSHA512();
            case "SHA-384":
            case "SHA384":
                return new HMACSHA384();
            default:
                // Any name outside the listed five throws instead of falling back to SHA-1.
                throw new NotImplementedException(
                  string.Format("There is no HMAC implementation for '{0}'", name));
        }
    }

    internal static HashAlgorithm CreateHashAlgorithm(string name)
    {
        if (name == null)
            return new SHA1CryptoServiceProvider();

        switch (name.ToUpper())
        {
            case "SHA-1":
            case "SHA1":
                return new SHA1CryptoServiceProvider();
            case "MD5":
                return new MD5CryptoServiceProvider();
            case "SHA-256":
            case "SHA256":
                return new SHA256CryptoServiceProvider();
            case "SHA-512":
            case "SHA512":
                return new SHA512CryptoServiceProvider();
            case "SHA-384":
            case "SHA384":
                return new SHA384CryptoServiceProvider();
            default:
                throw new NotImplementedException(
                  string.Format("There is no Hash implementation for '{0}'", name));
        }
    }

    /// <summary>
    /// The salt result is hashed once, then rehashed spinCount times, each time with a 4-byte
    /// counter. The last digest is hashed with blockKey and fitted to keySize bytes with 0x36.
    /// </summary>
    internal static byte[] DeriveKey(byte[] hashBytes, byte[] salt, byte[] blockKey, int spinCount, int keySize, string cryptoName = null)
    {
        HashAlgorithm cryptoServiceProvider = CryptoHelper.CreateHashAlgorithm(cryptoName);
        byte[] buffer1 = BinaryIo.awmm(salt, hashBytes);
        byte[] localBytes = cryptoServiceProvider.ComputeHash(buffer1);

        byte[] buffer2 = null;

        UInt32 blockIterator = 0;
        // A spinCount of zero or less skips the loop, so only the salt hash feeds the final step.
        while ((long)blockIterator < spinCount)
        {
            // BitConverter uses the platform's byte order for the 4-byte counter.
            byte[] bytes = BitConverter.GetBytes(blockIterator);

            buffer2 = BinaryIo.awmm(bytes, localBytes);
            localBytes = cryptoServiceProvider.ComputeHash(buffer2);
            blockIterator++;
        }

        buffer2 = BinaryIo.awmm(localBytes, blockKey);

        byte[] localResult = cryptoServiceProvider.ComputeHash(buffer2);


        byte[] newResult = PadBuffer(localResult, keySize, 0x36);

        return newResult;
    }

    internal static byte[] HashWithCounter(byte[] hashBytes, UInt32 blockIterator, string cryptoName = null)
    {
        HashAlgorithm hashAlgorithm = CryptoHelper.CreateHashAlgorithm(cryptoName);
        byte[] temp = BitConverter.GetBytes(blockIterator);
        byte[] buffer1 = BinaryIo.awmm(hashBytes, temp);
        byte[] tmp1 = hashAlgorithm.ComputeHash(buffer1);
        // Only the first 16 bytes of the digest are kept. Every listed algorithm yields at least
        // 16, and MD5 yields exactly 16.
        byte[] result = new byte[16];
        Buffer.BlockCopy(tmp1, 0, result, 0, result.Length);
        return result;
    }

    internal static byte[] HashConcat(byte[] hashBytes, byte[] temp, string cryptoName = null)
    {
        HashAlgorithm hashAlgorithm = CryptoHelper.CreateHashAlgorithm(cryptoName);
        byte[] buffer1 = BinaryIo.awmm(hashBytes, temp);
        byte[] tmp1 = hashAlgorithm.ComputeHash(buffer1);
        byte[] result = new byte[16];
        Buffer.BlockCopy(tmp1, 0, result, 0, result.Length);
        return result;
    }

    /// <summary>
    /// Unlike the two helpers above, this returns the full digest without cutting it.
    /// </summary>
    internal static byte[] HashBytes(byte[] hashBytes, string cryptoName = null)
    {
        HashAlgorithm hashAlgorithm = CryptoHelper.CreateHashAlgorithm(cryptoName);
        return hashAlgorithm.ComputeHash(hashBytes);
    }

    internal static byte[] XorBytes(byte[] tmpBytes, byte[] encryArr)
    {
        byte[] result = new byte[tmpBytes.Length];
        for (int i = 0; i < tmpBytes.Length; i++)
        {
            // The second array repeats cyclically: with 4 input bytes and a 2-byte key, byte 2 is
            // XORed with key byte 0.
            int j = i % encryArr.Length;
            result[i] = (byte)(tmpBytes[i] ^ encryArr[j]);
        }
        return result;
    }

    /// <summary>
    /// A 20-byte SHA-1 digest with keySize 32 gets 12 bytes of v added. With keySize 16 it is cut
    /// to its first 16 bytes.
    /// </summary>
    internal static byte[] PadBuffer(byte[] hashBytes, int keySize, byte v)
    {
        byte[] result = new byte[keySize];
        int length = keySize - hashBytes.Length;
        // When the lengths already match, the same array is returned rather than a new one.
        if (length == 0)
            return hashBytes;
        byte[] tmp = null;
        if (length >= 0)
        {
            byte[] localbyte = new byte[1];
            localbyte[0] = v;
            tmp = localbyte;
            Buffer.BlockCopy(hashBytes, 0, result, 0, hashBytes.Length);
            int blockIterator = hashBytes.Length;
            while (true)
            {
                if (blockIterator >= keySize)
                    break;
                Buffer.BlockCopy(tmp, 0, result, blockIterator, tmp.Length);
                blockIterator += tmp.Length;
            }
        }
        else
        {
            Buffer.BlockCopy(hashBytes, 0, result, 0, result.Length);
        }
        return result;
    }
}
