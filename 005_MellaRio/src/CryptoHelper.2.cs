/*
 * Provides byte-level cryptographic helpers: a block-chaining encryptor built on BlockCipher,
 * AES-CBC decryption, lookup of HMAC and hash algorithms by upper-cased name, and an iterated key
 * derivation. DeriveKey, HashWithCounter, HashTruncated16 and ComputeHash all get their hash
 * object from CreateHashAlgorithm, so a null name means SHA-1 for each of them. EncryptBlocks
 * chains its blocks through XorBytes, and DeriveKey sizes its result through PadArray. The methods
 * keep no shared state between calls.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using MellaRio.Core.Spreadsheet.Collections;

internal sealed partial class CryptoHelper
{
    /// <summary>
    /// The first block is XORed with iv and each later block with the previous output block, and
    /// each result block is written to result at the same offset as its input. data must hold a
    /// whole number of blockSize blocks, otherwise Buffer.BlockCopy throws ArgumentException.
    /// </summary>
    internal static byte[] EncryptBlocks(byte[] data, byte[] key, byte[] iv, int blockSize)
    {
        BlockCipher cipher = new BlockCipher(BlockCipher.KeySize.Bits128, key);
        byte[] result = new byte[data.Length];
        byte[] firstBlock = new byte[blockSize];
        Buffer.BlockCopy(data, 0, firstBlock, 0, firstBlock.Length);
        byte[] xored = XorBytes(firstBlock, iv);
        byte[] output = new byte[blockSize];
        // output is reused as the chaining value for the next block, so it must be filled here
        // before the loop reads it.
        cipher.arhy(xored, output);
        Buffer.BlockCopy(output, 0, result, 0, output.Length);
        int offset = blockSize;

        while (offset < data.Length)
        {
            byte[] block = new byte[blockSize];
            Buffer.BlockCopy(data, offset, block, 0, firstBlock.Length);
            xored = XorBytes(block, output);
            cipher.arhy(xored, output);
            Buffer.BlockCopy(output, 0, result, offset, output.Length);
            offset += blockSize;
        }

        return result;
    }

    /// <summary>
    /// keySize is given in bytes and converted to bits here. With zero padding, any fill bytes in
    /// the final block stay in the returned array.
    /// </summary>
    internal static byte[] DecryptAes(byte[] data, byte[] key, byte[] iv, int keySize, int length)
    {
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.KeySize = keySize * 8;
        rijndael.BlockSize = 128;
        rijndael.Mode = CipherMode.CBC;
        rijndael.Padding = PaddingMode.Zeros;
        rijndael.Key = key;
        rijndael.IV = iv;
        ICryptoTransform decryptor = rijndael.CreateDecryptor();
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write))
            {
                cryptoStream.Write(data, 0, data.Length);
            }
            // This read happens only after the inner using has disposed cryptoStream, which pushes
            // the final block into memoryStream; reading earlier would lose that block.
            result = memoryStream.ToArray();
        }
        return result;
    }

    /// <summary>
    /// A null name gives HMAC-SHA1. Otherwise the upper-cased name is compared against strings from
    /// RecordTableEnumerator.b, and a name that matches none of them throws
    /// NotImplementedException.
    /// </summary>
    internal static HMAC CreateHmac(string algorithmName)
    {
        if (algorithmName == null)
        {
            return new HMACSHA1();
        }

        string name = algorithmName.ToUpper();
        if (name == RecordTableEnumerator.b("", 19))
        {
            return new HMACMD5();
        }
        if (name == RecordTableEnumerator.b("", 19))
        {
            return new HMACSHA384();
        }
        if (name == RecordTableEnumerator.b("", 19))
        {
            return new HMACSHA1();
        }
        if (name == RecordTableEnumerator.b("", 19))
        {
            return new HMACSHA256();
        }
        if (name == RecordTableEnumerator.b("", 19))
        {
            return new HMACSHA512();
        }

        throw new NotImplementedException(string.Format(RecordTableEnumerator.b("°ˈ盎梜欀渶渒娖欎欀洖", 19), algorithmName));
    }

    /// <summary>
    /// Uses the same lookup as CreateHmac but returns a plain hash object, and also defaults to
    /// SHA-1 for null.
    /// </summary>
    internal static HashAlgorithm CreateHashAlgorithm(string algorithmName)
    {
        if (algorithmName == null)
        {
            return new SHA1CryptoServiceProvider();
        }

        string name = algorithmName.ToUpper();
        if (name == RecordTableEnumerator.b("", 19))
        {
            return new MD5CryptoServiceProvider();
        }
        if (name == RecordTableEnumerator.b("", 19))
        {
            return new SHA1CryptoServiceProvider();
        }
        if (name == RecordTableEnumerator.b("", 19))
        {
            return new SHA256CryptoServiceProvider();
        }
        if (name == RecordTableEnumerator.b("", 19))
        {
            return new SHA384CryptoServiceProvider();
        }
        if (name == RecordTableEnumerator.b("", 19))
        {
            return new SHA512CryptoServiceProvider();
        }

        throw new NotImplementedException(string.Format(RecordTableEnumerator.b("°ˈ盎梜欀渶渒娖欎欀洖", 19), algorithmName));
    }

    /// <summary>
    /// Hashes the ByteHelper.avdl result of salt and password, then rehashes spinCount times, each
    /// time combined through avdl with the round number's four BitConverter bytes. It finishes with
    /// one more hash combined with blockKey and fits the digest to keyLength.
    /// </summary>
    internal static byte[] DeriveKey(byte[] password, byte[] salt, byte[] blockKey, int spinCount, int keyLength, string algorithmName = null)
    {
        HashAlgorithm hashAlgorithm = CreateHashAlgorithm(algorithmName);
        byte[] buffer = ByteHelper.avdl(salt, password);
        byte[] hash = hashAlgorithm.ComputeHash(buffer);
        byte[] current = hash;
        uint iterator = 0u;

        // The uint counter and int spinCount are compared as long values, so a zero or negative
        // spinCount skips the loop entirely.
        while (iterator < spinCount)
        {
            byte[] iteratorBytes = BitConverter.GetBytes(iterator);
            buffer = ByteHelper.avdl(iteratorBytes, current);
            current = hashAlgorithm.ComputeHash(buffer);
            iterator++;
        }

        buffer = ByteHelper.avdl(current, blockKey);
        byte[] derived = hashAlgorithm.ComputeHash(buffer);
        // With the default 20-byte SHA-1 digest and a keyLength of 32, the last 12 bytes become
        // 0x36; a keyLength under 20 truncates the digest instead.
        return PadArray(derived, keyLength, (byte)0x36);
    }

    /// <summary>
    /// Returns the first 16 bytes of the hash over data combined with counter's BitConverter bytes.
    /// Each algorithm CreateHashAlgorithm can return yields at least 16 bytes.
    /// </summary>
    internal static byte[] HashWithCounter(byte[] data, uint counter, string algorithmName = null)
    {
        HashAlgorithm hashAlgorithm = CreateHashAlgorithm(algorithmName);
        byte[] counterBytes = BitConverter.GetBytes(counter);
        byte[] buffer = ByteHelper.avdl(data, counterBytes);
        byte[] hash = hashAlgorithm.ComputeHash(buffer);
        byte[] result = new byte[16];
        Buffer.BlockCopy(hash, 0, result, 0, result.Length);
        return result;
    }

    /// <summary>
    /// Applies the same 16-byte truncation as HashWithCounter, over first and second combined by
    /// ByteHelper.avdl.
    /// </summary>
    internal static byte[] HashTruncated16(byte[] first, byte[] second, string algorithmName = null)
    {
        HashAlgorithm hashAlgorithm = CreateHashAlgorithm(algorithmName);
        byte[] buffer = ByteHelper.avdl(first, second);
        byte[] hash = hashAlgorithm.ComputeHash(buffer);
        byte[] result = new byte[16];
        Buffer.BlockCopy(hash, 0, result, 0, result.Length);
        return result;
    }

    internal static byte[] ComputeHash(byte[] data, string algorithmName = null)
    {
        HashAlgorithm hashAlgorithm = CreateHashAlgorithm(algorithmName);
        return hashAlgorithm.ComputeHash(data);
    }

    /// <summary>
    /// Repeats key cyclically over data: for 5 data bytes and a 2-byte key, the key indexes run
    /// 0,1,0,1,0. An empty key with non-empty data throws DivideByZeroException.
    /// </summary>
    internal static byte[] XorBytes(byte[] data, byte[] key)
    {
        byte[] result = new byte[data.Length];
        for (int i = 0; i < result.Length; i++)
        {
            int keyIndex = i % key.Length;
            result[i] = (byte)(data[i] ^ key[keyIndex]);
        }
        return result;
    }

    /// <summary>
    /// Returns data itself when it is already length bytes long. Otherwise it returns a new array,
    /// either padded with padByte or cut to length.
    /// </summary>
    internal static byte[] PadArray(byte[] data, int length, byte padByte)
    {
        byte[] result = new byte[length];
        int difference = length - data.Length;

        if (difference == 0)
        {
            // No copy is made here, so a caller that changes the result also changes data.
            return data;
        }

        if (difference >= 0)
        {
            byte[] pad = new byte[] { padByte };
            Buffer.BlockCopy(data, 0, result, 0, data.Length);
            int position = data.Length;
            while (position < length)
            {
                Buffer.BlockCopy(pad, 0, result, position, pad.Length);
                position += pad.Length;
            }
            return result;
        }

        Buffer.BlockCopy(data, 0, result, 0, result.Length);
        return result;
    }
}
