/*
 * Encrypts a stream into a compound storage under a password, using SHA-1 key derivation and
 * HMAC-SHA1 integrity data. The public entry point first builds an EncryptionInfo2, which also
 * produces the data key kept in secretKey, and writes the data-space storages. It then writes a
 * length-prefixed encrypted package stream, computes the integrity values over that stream into
 * the info, and only then serializes the info to a second stream. This order matters: the package
 * cannot be encrypted before secretKey is set, and the info must not be written before the
 * integrity values are stored in it.
 */
using System;
using System.Security.Cryptography;
using System.IO;
internal class EncryptedPackageWriter : EncryptorBase
{
    /// <summary>
    /// Same size as the literal 4096 that EncryptData uses to split the padded data into chunks.
    /// </summary>
    internal const int ChunkSize = 4096;
    /// <summary>
    /// Same value as the literal that CreateEncryptionInfo passes to ihd.
    /// </summary>
    internal const int AlgorithmFlags = 262148;
    internal const int KeyBlockSize = 64;
    /// <summary>
    /// Set only by CreateEncryptedKeyValue and read by the entry point, so each encryption run
    /// depends on CreateEncryptionInfo having run first.
    /// </summary>
    private byte[] secretKey;

    public override void __n5feceb66ffc86f38d952786c(System.IO.Stream data, string password, CompoundStorage storage)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }

        if (password == null)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }

        if (password.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }

        // Must come first, because building the info sets secretKey, which the encryption below
        // uses.
        EncryptionInfo2 info = CreateEncryptionInfo(storage, password);
        WriteDataSpaces(storage);
        DataStream packageStream = storage.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));

        try
        {
            // The stream starts with the plaintext length as 8 bytes, before the encrypted data is
            // padded, so a reader can cut the padding off again.
            long length = data.Length;
            byte[] lengthBytes = BitConverter.GetBytes(length);
            packageStream.Write(lengthBytes, 0, 8);
            Stream encrypted = EncryptData(data, secretKey, info.ihb().yku());
            byte[] buffer = new byte[encrypted.Length];
            encrypted.Read(buffer, 0, buffer.Length);
            packageStream.Write(buffer, 0, buffer.Length);
            encrypted.Close();
            // Rewinding makes the HMAC cover the whole stream, the length prefix included.
            packageStream.Position = 0;
            WriteDataIntegrity(packageStream, secretKey, info.ihb().yku(), info.igy().HashSize, info);
        }
        finally
        {
            if (packageStream != null)
            {
                packageStream.Dispose();
            }
        }

        // Written after WriteDataIntegrity, because that call stores the encrypted HMAC key and
        // value into info.
        DataStream infoStream = storage.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));

        try
        {
            info.igz(infoStream);
        }
        finally
        {
            if (infoStream != null)
            {
                ((System.IDisposable)infoStream).Dispose();
            }
        }
    }

    /// <summary>
    /// Reads the stream from its current position, zero-pads it to a multiple of 16, and encrypts
    /// it in 4096-byte chunks. Each chunk gets its own IV, made from keySalt and the chunk index,
    /// so every chunk can be decrypted on its own. Empty input stays zero length and goes through
    /// the single-call branch.
    /// </summary>
    internal Stream EncryptData(Stream data, byte[] key, byte[] keySalt)
    {
        byte[] buffer;
        int length;
        int remainder;
        int paddedLength;
        byte[] padded;

        if (data == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        buffer = new byte[data.Length];
        data.Read(buffer, 0, buffer.Length);
        length = buffer.Length;
        // Example: 4100 bytes leave a remainder of 4, so paddedLength becomes 4100 + 12 = 4112.
        remainder = length % 16;
        paddedLength = length;

        if (remainder > 0)
        {
            paddedLength = length + (16 - remainder);
            padded = CryptoUtil.kxu(buffer, paddedLength, 0);
            buffer = padded;
        }

        // With 4112 bytes, chunkCount is 1: one full chunk with index 0 in the loop, and the last
        // 16 bytes with index 1 after it.
        int chunkCount = buffer.Length / 4096;
        uint index = 0;
        byte[] result;

        if (chunkCount == 0)
        {
            // Data shorter than one chunk is encrypted in a single call with the index-0 IV.
            byte[] iv = CryptoUtil.kxu(keySalt, index, null);
            result = CryptoUtil.kxu(buffer, key, iv, 16);
        }
        else
        {
            result = new byte[buffer.Length];
            byte[] chunk = new byte[4096];
            int offset = 0;

            // After each pass, offset and index both point to the next chunk, and the tail block
            // below reuses them.
            while (index < chunkCount)
            {
                System.Buffer.BlockCopy(buffer, offset, chunk, 0, chunk.Length);
                byte[] chunkIv = CryptoUtil.kxu(keySalt, index, null);
                byte[] encryptedChunk = CryptoUtil.kxu(chunk, key, chunkIv, 16);
                System.Buffer.BlockCopy(encryptedChunk, 0, result, offset, encryptedChunk.Length);
                offset += 4096;
                index++;
            }

            // Because the buffer was padded, this tail is a multiple of 16 and is encrypted with
            // the next index.
            remainder = buffer.Length % 4096;

            if (remainder > 0)
            {
                chunk = new byte[remainder];
                System.Buffer.BlockCopy(buffer, offset, chunk, 0, chunk.Length);
                byte[] lastIv = CryptoUtil.kxu(keySalt, index, null);
                byte[] encryptedLast = CryptoUtil.kxu(chunk, key, lastIv, 16);
                System.Buffer.BlockCopy(encryptedLast, 0, result, offset, encryptedLast.Length);
            }
        }

        Stream output = new MemoryStream(result);
        return output;
    }

    /// <summary>
    /// Creates a child storage and fills it with four writer calls in a fixed order, disposing it
    /// even if one of them throws.
    /// </summary>
    protected void WriteDataSpaces(CompoundStorage storage)
    {
        CompoundStorage dataSpaces;

        if (storage == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }

        dataSpaces = storage.__n4b227777d4dd1fc61c6f884f(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));

        try
        {
            eww(dataSpaces);
            ewv(dataSpaces);
            ewu(dataSpaces);
            ewx(dataSpaces);
        }
        finally
        {
            if (dataSpaces != null)
            {
                ((System.IDisposable)dataSpaces).Dispose();
            }
        }
    }

    /// <summary>
    /// Asks the base class for 16 bytes to use as the data key, keeps them in secretKey, and
    /// returns them encrypted with a key derived from the password. The salt serves as IV, and the
    /// derived key is as long as the salt.
    /// </summary>
    internal byte[] CreateEncryptedKeyValue(byte[] password, byte[] salt, int spinCount)
    {
        byte[] key = base.__n5feceb66ffc86f38d952786c(16);
        byte[] blockKey = new byte[] { 20, 110, 11, 231, 171, 172, 208, 214 };
        byte[] derivedKey = DeriveKey(password, salt, blockKey, spinCount, salt.Length);
        secretKey = key;
        return CryptoUtil.kxu(key, derivedKey, salt, derivedKey.Length);
    }

    /// <summary>
    /// Encrypts the verifier input with a key derived under its own block key. The key length here
    /// is fixed at 16 rather than taken from the salt length.
    /// </summary>
    internal byte[] EncryptVerifierHashInput(byte[] verifierInput, byte[] password, byte[] salt, int spinCount)
    {
        byte[] input = verifierInput;
        byte[] blockKey = new byte[] { 254, 167, 210, 118, 59, 75, 158, 121 };
        byte[] derivedKey = DeriveKey(password, salt, blockKey, spinCount, 16);
        byte[] encrypted = CryptoUtil.kxu(input, derivedKey, salt, derivedKey.Length);
        return encrypted;
    }

    /// <summary>
    /// Hashes the verifier input and resizes the hash to 32 bytes, so it fills whole 16-byte
    /// blocks. It then encrypts the result with a key derived under a third block key.
    /// </summary>
    internal byte[] ComputeVerifierHash(byte[] verifierInput, byte[] password, byte[] salt, int spinCount)
    {
        byte[] input = verifierInput;
        byte[] hash = CryptoUtil.kxu(input, null);
        hash = CryptoUtil.kxu(hash, 32, 0);
        byte[] blockKey = new byte[] { 215, 170, 15, 109, 48, 97, 52, 78 };
        byte[] derivedKey = DeriveKey(password, salt, blockKey, spinCount, salt.Length);
        byte[] encrypted = CryptoUtil.kxu(hash, derivedKey, salt, derivedKey.Length);
        return encrypted;
    }

    /// <summary>
    /// Hashes salt joined with password once, then rehashes spinCount times, each time with the
    /// 4-byte iteration counter placed before the previous hash. A final hash with blockKey is
    /// resized to keyLength. A spinCount of zero or less skips the loop.
    /// </summary>
    internal byte[] DeriveKey(byte[] password, byte[] salt, byte[] blockKey, int spinCount, int keyLength)
    {
        SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
        byte[] buffer = ByteArrayUtil.avfw(salt, password);
        byte[] initialHash = sha1.ComputeHash(buffer);
        byte[] hash = initialHash;
        uint iteration = 0;

        while (iteration < spinCount)
        {
            byte[] iterationBytes = BitConverter.GetBytes(iteration);
            buffer = ByteArrayUtil.avfw(iterationBytes, hash);
            hash = sha1.ComputeHash(buffer);
            iteration++;
        }

        buffer = ByteArrayUtil.avfw(hash, blockKey);
        byte[] finalHash = sha1.ComputeHash(buffer);
        byte[] derivedKey = CryptoUtil.kxu(finalHash, keyLength, 54);
        return derivedKey;
    }

    /// <summary>
    /// The same salt is used for the key value, the verifier input and the verifier hash. A
    /// separate keySalt is stored through ihb().yku for the data encryption and integrity IVs.
    /// </summary>
    protected EncryptionInfo2 CreateEncryptionInfo(CompoundStorage storage, string password)
    {
        if (storage == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }

        EncryptionInfo2 info = new EncryptionInfo2();
        info.ihd(262148);
        info.igz(64);
        int spinCount = info.igy().SpinCount;
        // Encoding.Unicode yields UTF-16 little-endian bytes, so each password character adds two
        // bytes to the hash input.
        byte[] passwordBytes = System.Text.Encoding.Unicode.GetBytes(password);
        byte[] salt = base.__n5feceb66ffc86f38d952786c(16);
        info.igy().KeyValue = CreateEncryptedKeyValue(passwordBytes, salt, spinCount);
        byte[] verifierInput = base.__n5feceb66ffc86f38d952786c(16);
        info.igy().VerifierHashInput = EncryptVerifierHashInput(verifierInput, passwordBytes, salt, spinCount);
        info.igy().VerifierHashValue = ComputeVerifierHash(verifierInput, passwordBytes, salt, spinCount);
        info.igy().SaltValue = salt;
        byte[] keySalt = base.__n5feceb66ffc86f38d952786c(16);
        info.ihb().yku(keySalt);
        return info;
    }

    /// <summary>
    /// Reads the package from its current position, so the caller rewinds it first.
    /// </summary>
    internal void WriteDataIntegrity(System.IO.Stream package, byte[] key, byte[] keySalt, int hashSize, EncryptionInfo2 info)
    {
        if (package == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }

        // The HMAC key has as many bytes as the info reports for the hash size.
        byte[] hmacKey = base.__n5feceb66ffc86f38d952786c(hashSize);
        byte[] blockKey = new byte[] { 95, 178, 173, 1, 12, 185, 225, 246 };
        // Each integrity value gets its own block key, so the HMAC key and the HMAC value are
        // encrypted under different IVs.
        byte[] iv = CryptoUtil.kxu(keySalt, blockKey, null);
        // With a 16-byte data key this is 32 bytes. The resized key is also the one given to
        // HMACSHA1 below.
        hmacKey = CryptoUtil.kxu(hmacKey, 2 * key.Length, 0);
        byte[] encryptedHmacKey = CryptoUtil.kxu(hmacKey, key, iv, key.Length);
        info.iha().amre(encryptedHmacKey);
        HMACSHA1 hmac = new HMACSHA1();
        hmac.Key = hmacKey;
        // The HMAC covers all of the stream's bytes, the 8-byte length prefix included.
        byte[] content = new byte[package.Length];
        package.Read(content, 0, content.Length);
        byte[] hmacValue = hmac.ComputeHash(content);
        hmacValue = CryptoUtil.kxu(hmacValue, 2 * key.Length, 0);
        blockKey = new byte[] { 160, 103, 127, 2, 178, 44, 132, 51 };
        iv = CryptoUtil.kxu(keySalt, blockKey, null);
        info.iha().amrf(CryptoUtil.kxu(hmacValue, key, iv, key.Length));
    }
}
