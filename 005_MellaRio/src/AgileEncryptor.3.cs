/*
 * Writes a package into a compound storage along with the values that describe it. The entry
 * method checks its arguments and builds an EncryptionInfo through CreateEncryptionInfo. It writes
 * the data-space entries, then fills a new stream with an 8-byte length prefix followed by the
 * output of EncryptStream. The package key lives in the secretKey field, which
 * GenerateEncryptedKey sets while CreateEncryptionInfo runs, so that call must come before
 * EncryptStream and WriteDataIntegrity read it. WriteDataIntegrity stores its results on the info,
 * so the info is written to its own stream only after the package stream is finished.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class AgileEncryptor : PackageEncryptorBase
{
    /// <summary>
    /// EncryptStream splits its input into segments of this many bytes, using the literal 0x1000
    /// rather than this constant.
    /// </summary>
    internal const int SegmentLength = 0x1000;
    /// <summary>
    /// Same value that CreateEncryptionInfo passes to info.ifm.
    /// </summary>
    internal const int VersionInfo = 0x00040004;
    internal const int ReservedFlags = 64;
    /// <summary>
    /// Filled by GenerateEncryptedKey with the 16-byte value from the base method; it is null until
    /// CreateEncryptionInfo has run.
    /// </summary>
    private byte[] secretKey;

    public override void __n5feceb66ffc86f38d952786c(Stream data, string password, CompoundStorage storage)
    {
        EncryptionInfo info;
        CompoundStream packageStream;
        CompoundStream infoStream;
        Stream encrypted;
        byte[] lengthBytes;
        byte[] encryptedBytes;

        if (data == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (password == null)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 17));
        }
        if (password.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 17));
        }
        info = CreateEncryptionInfo(storage, password);
        WriteDataSpaces(storage);
        packageStream = storage.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 17));
        try
        {
            // The prefix holds the length of the unpadded input, because EncryptStream pads its
            // output up to a multiple of 16 bytes. BitConverter gives 8 bytes for the long Length.
            lengthBytes = BitConverter.GetBytes(data.Length);
            packageStream.Write(lengthBytes, 0, 8);
            encrypted = EncryptStream(data, secretKey, info.ifk().yje());
            encryptedBytes = new byte[encrypted.Length];
            // The MemoryStream returned by EncryptStream starts at position 0, so this read covers
            // the whole result.
            encrypted.Read(encryptedBytes, 0, encryptedBytes.Length);
            packageStream.Write(encryptedBytes, 0, encryptedBytes.Length);
            encrypted.Close();
            // Rewinding is needed because WriteDataIntegrity reads the package from its current
            // position. Without it, the read would start at the end and see none of the prefix or
            // body.
            packageStream.Position = 0;
            WriteDataIntegrity((Stream)packageStream, secretKey, info.ifk().yje(), info.ifh().HashSize, info);
        }
        finally
        {
            if (packageStream != null)
            {
                packageStream.Dispose();
            }
        }
        infoStream = storage.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 17));
        try
        {
            info.ifi((Stream)infoStream);
        }
        finally
        {
            if (infoStream != null)
            {
                infoStream.Dispose();
            }
        }
    }

    /// <summary>
    /// Reads the whole input, pads it with zero bytes to a multiple of 16, and passes each
    /// 4096-byte segment to CryptoUtils.kwe with its own IV. Each IV is built from the salt and the
    /// segment index. For example, 5000 input bytes have a remainder of 8, so they pad to 5008.
    /// That gives one full segment at index 0 and a 912-byte tail at index 1.
    /// </summary>
    internal Stream EncryptStream(Stream input, byte[] key, byte[] salt)
    {
        byte[] data;
        byte[] result;
        byte[] segment;
        byte[] iv;
        byte[] encrypted;
        Stream stream;
        int length;
        int remainder;
        int paddedLength;
        int segmentCount;
        int offset;
        uint index;

        if (input == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        data = new byte[input.Length];
        input.Read(data, 0, data.Length);
        length = data.Length;
        remainder = length % 16;
        if (remainder > 0)
        {
            paddedLength = length + (16 - remainder);
            data = CryptoUtils.kwe(data, paddedLength, (byte) 0);
        }
        segmentCount = data.Length / 0x1000;
        index = 0;
        // Inputs shorter than one segment are handled as a single block with index 0. An empty
        // input also reaches this branch, because its length pads to 0.
        if (segmentCount == 0)
        {
            iv = CryptoUtils.kwe(salt, index, (string)null);
            result = CryptoUtils.kwe(data, key, iv, 16);
        }
        else
        {
            result = new byte[data.Length];
            segment = new byte[0x1000];
            offset = 0;
            for (; (index < segmentCount); index++)
            {
                Buffer.BlockCopy(data, offset, segment, 0, segment.Length);
                iv = CryptoUtils.kwe(salt, index, (string)null);
                encrypted = CryptoUtils.kwe(segment, key, iv, 16);
                Buffer.BlockCopy(encrypted, 0, result, offset, encrypted.Length);
                offset += 0x1000;
            }
            // The tail is always a multiple of 16 because the data was padded first, and index has
            // already advanced past the last full segment.
            remainder = data.Length % 0x1000;
            if (remainder > 0)
            {
                segment = new byte[remainder];
                Buffer.BlockCopy(data, offset, segment, 0, segment.Length);
                iv = CryptoUtils.kwe(salt, index, (string)null);
                encrypted = CryptoUtils.kwe(segment, key, iv, 16);
                Buffer.BlockCopy(encrypted, 0, result, offset, encrypted.Length);
            }
        }
        stream = new MemoryStream(result);
        return stream;
    }

    protected void WriteDataSpaces(CompoundStorage storage)
    {
        if (storage == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        CompoundStorage dataSpaces = storage.__n4b227777d4dd1fc61c6f884f(RecordTableEnumerator.b("", 8));
        try
        {
            evf(dataSpaces);
            eve(dataSpaces);
            evd(dataSpaces);
            evg(dataSpaces);
        }
        finally
        {
            if (dataSpaces != null)
            {
                dataSpaces.Dispose();
            }
        }
    }

    /// <summary>
    /// Derives a key from the password and salt, then passes the base method's 16-byte value and
    /// that key to CryptoUtils.kwe with the salt as IV. The raw value is kept in secretKey and the
    /// transformed form is returned.
    /// </summary>
    internal byte[] GenerateEncryptedKey(byte[] password, byte[] salt, int spinCount)
    {
        byte[] key;
        byte[] derivedKey;
        byte[] encryptedKey;
        byte[] blockKey;

        key = base.__n5feceb66ffc86f38d952786c(16);
        blockKey = new byte[] {0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6};
        // The derived key length follows salt.Length, which is 16 when called from
        // CreateEncryptionInfo.
        derivedKey = DeriveKey(password, salt, blockKey, spinCount, salt.Length);
        secretKey = key;
        encryptedKey = CryptoUtils.kwe(key, derivedKey, salt, derivedKey.Length);
        return encryptedKey;
    }

    internal byte[] ComputeVerifierInput(byte[] verifier, byte[] password, byte[] salt, int spinCount)
    {
        byte[] input;
        byte[] derivedKey;
        byte[] result;
        byte[] blockKey;

        input = verifier;
        blockKey = new byte[] {0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79};
        derivedKey = DeriveKey(password, salt, blockKey, spinCount, 16);
        result = CryptoUtils.kwe(input, derivedKey, salt, derivedKey.Length);
        return result;
    }

    internal byte[] ComputeVerifierValue(byte[] verifier, byte[] password, byte[] salt, int spinCount)
    {
        byte[] input;
        byte[] derivedKey;
        byte[] result;
        byte[] blockKey;
        byte[] hash;

        input = verifier;
        // The verifier is passed through CryptoUtils.kwe and the result sized to 32 bytes with
        // zero fill before the second derived key is applied.
        hash = CryptoUtils.kwe(input, (string)null);
        hash = CryptoUtils.kwe(hash, 32, (byte) 0);
        blockKey = new byte[] {0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e};
        derivedKey = DeriveKey(password, salt, blockKey, spinCount, salt.Length);
        result = CryptoUtils.kwe(hash, derivedKey, salt, derivedKey.Length);
        return result;
    }

    /// <summary>
    /// Hashes salt and password joined by ByteArrayUtils.avec, then rehashes spinCount times, each
    /// time prefixing the 4-byte loop counter. A spinCount of 0 skips the loop. The last hash is
    /// joined with blockKey, hashed again, and sized to keyLength, filling with 0x36 if needed.
    /// </summary>
    internal byte[] DeriveKey(byte[] password, byte[] salt, byte[] blockKey, int spinCount, int keyLength)
    {
        SHA1CryptoServiceProvider sha1;
        byte[] buffer;
        byte[] initialHash;
        byte[] hash;
        uint iteration;
        byte[] iterationBytes;
        byte[] finalHash;
        byte[] result;

        sha1 = new SHA1CryptoServiceProvider();
        buffer = ByteArrayUtils.avec(salt, password);
        initialHash = sha1.ComputeHash(buffer);
        hash = initialHash;
        // With a large spinCount this loop dominates the cost of creating the info, since it runs
        // once for the key and once for each of the two verifier values.
        for (iteration = 0; (iteration < spinCount); iteration++)
        {
            iterationBytes = BitConverter.GetBytes(iteration);
            buffer = ByteArrayUtils.avec(iterationBytes, hash);
            hash = sha1.ComputeHash(buffer);
        }
        buffer = ByteArrayUtils.avec(hash, blockKey);
        finalHash = sha1.ComputeHash(buffer);
        result = CryptoUtils.kwe(finalHash, keyLength, (byte) 0x36);
        return result;
    }

    protected EncryptionInfo CreateEncryptionInfo(CompoundStorage storage, string password)
    {
        EncryptionInfo info;
        int spinCount;
        byte[] passwordBytes;
        byte[] salt;
        byte[] verifier;

        if (storage == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        info = new EncryptionInfo();
        info.ifm(0x00040004);
        info.ifi(64);
        spinCount = info.ifh().SpinCount;
        passwordBytes = Encoding.Unicode.GetBytes(password);
        // The same salt feeds the key and both verifier values and is stored on the info so they
        // can be rebuilt from the password.
        salt = base.__n5feceb66ffc86f38d952786c(16);
        info.ifh().KeyValue = GenerateEncryptedKey(passwordBytes, salt, spinCount);
        verifier = base.__n5feceb66ffc86f38d952786c(16);
        info.ifh().VerifierHashInput = ComputeVerifierInput(verifier, passwordBytes, salt, spinCount);
        info.ifh().VerifierHashValue = ComputeVerifierValue(verifier, passwordBytes, salt, spinCount);
        info.ifh().SaltValue = salt;
        // This separate 16-byte value is what the entry method passes to EncryptStream and
        // WriteDataIntegrity as the salt.
        info.ifk().yje(base.__n5feceb66ffc86f38d952786c(16));
        return info;
    }

    /// <summary>
    /// Uses a fresh hashSize-byte key to compute an HMAC-SHA1 over everything left in package. Both
    /// the key and the HMAC are zero-filled to twice the key length, which is 32 bytes for a
    /// 16-byte key. Each is then passed to CryptoUtils.kwe with an IV built from keyDataSalt and
    /// its own block bytes, and the results are stored through info.ifj.
    /// </summary>
    internal void WriteDataIntegrity(Stream package, byte[] key, byte[] keyDataSalt, int hashSize, EncryptionInfo info)
    {
        if (package == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        byte[] hmacKey;
        byte[] iv;
        byte[] encryptedHmacKey;
        byte[] content;
        byte[] hmacValue;
        byte[] blockKey;
        HMACSHA1 hmac;

        hmacKey = base.__n5feceb66ffc86f38d952786c(hashSize);
        blockKey = new byte[] {0x5f, 0xb2, 0xad, 0x01, 0x0c, 0xb9, 0xe1, 0xf6};
        iv = CryptoUtils.kwe(keyDataSalt, blockKey, (string)null);
        hmacKey = CryptoUtils.kwe(hmacKey, 2 * key.Length, (byte) 0x00);
        encryptedHmacKey = CryptoUtils.kwe(hmacKey, key, iv, key.Length);
        info.ifj().ampn(encryptedHmacKey);
        hmac = new HMACSHA1();
        // The HMAC uses the zero-filled form of the key, the same bytes that were stored in
        // transformed form above.
        hmac.Key = hmacKey;
        content = new byte[package.Length];
        package.Read(content, 0, content.Length);
        hmacValue = hmac.ComputeHash(content);
        hmacValue = CryptoUtils.kwe(hmacValue, 2 * key.Length, (byte) 0x00);
        blockKey = new byte[] {0xa0, 0x67, 0x7f, 0x02, 0xb2, 0x2c, 0x84, 0x33};
        iv = CryptoUtils.kwe(keyDataSalt, blockKey, (string)null);
        info.ifj().ampo(CryptoUtils.kwe(hmacValue, key, iv, key.Length));
        return;
    }

    public AgileEncryptor()
    {
    }
}
