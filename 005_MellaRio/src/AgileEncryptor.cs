/*
 * Encrypts a stream under a password and writes the result into a storage. InitEncryptionVerifier
 * runs first: it hashes the password with SHA-1 many times, makes a 16-byte package key kept in
 * `sequence`, and fills a verifier with the wrapped key, the verifier values and the salts. Init
 * then writes the data-space storage and a stream holding an 8-byte length followed by the
 * content, encrypted in 4096-byte segments under the package key. It computes an HMAC over that
 * stream and stores the HMAC key and value, encrypted, in the verifier. It saves the verifier
 * last, because EncryptDocument fills its data-integrity fields.
 */
using cs = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

/// <summary>
/// Password encryption of a package: key derivation, segment encryption and data integrity
/// </summary>
internal class AgileEncryptor : EncryptorBase
{
    /// <summary>
    /// EncryptionAux uses this as the segment length; each 4096-byte segment gets its own IV, taken
    /// from the key-data salt and the segment index.
    /// </summary>
    internal new const int ENCRYPTION_HEADER_SIZE = 4096;
    internal new const int ENCRYPTION_VERIFIER_SIZE = 262148;
    internal new const int ENCRYPTION_VERIFIER_ROUNDS = 64;
    /// <summary>
    /// Package key set by EncryptKeyValue; Init reads it to encrypt segments and to wrap the HMAC
    /// key, so it stays null until InitEncryptionVerifier has run.
    /// </summary>
    private byte[] sequence;
    /// <summary>
    /// Init Encryption
    /// </summary>
    /// <param name="b">stream</param>
    /// <param name="password">password</param>
    public override void Init(Stream b, string password, DataSource cryptoInfo)
    {
        if (b != null)
        {
            // An empty password is rejected before anything is written to cryptoInfo.
            if (string.IsNullOrEmpty(password))
                throw new ArgumentOutOfRangeException("password");

            // Must run before EncryptionAux, because it assigns `sequence` and the key-data salt
            // that the segment encryption uses.
            ArchiveReader verifier = InitEncryptionVerifier(cryptoInfo, password);
            WriteDataSpaces(cryptoInfo);

            using (NamedStream writer = cryptoInfo.CreateStream(cs.b("", 2)))
            {
                // The original, unpadded length is written ahead of the ciphertext (8 bytes,
                // machine byte order), so the zero padding added by EncryptionAux can be trimmed
                // when reading.
                long length = b.Length;
                byte[] streamSize = BitConverter.GetBytes(length);
                writer.Write(streamSize, 0, 8);

                Stream stream = EncryptionAux(b, this.sequence, verifier.GetKeyData().GetSalt());
                byte[] bytes = new byte[stream.Length];
                stream.Read(bytes, 0, bytes.Length);
                writer.Write(bytes, 0, bytes.Length);
                stream.Close();

                // Rewinding lets EncryptDocument take its HMAC over the whole written stream,
                // length prefix included.
                writer.Position = 0;

                EncryptDocument(
                       (Stream)writer,
                       this.sequence, verifier.GetKeyData().GetSalt(),
                       verifier.GetKeyEncryptor().HashSize, verifier);
            }

            using (NamedStream stream1 = cryptoInfo.CreateStream(cs.b("", 2)))
            {
                verifier.Save((Stream)stream1);
            }
        }
        else
        {
            // Reached when the input stream is null.
            throw new ArgumentNullException("input");
        }
    }

    /// <summary>
    /// Encrypt the stream in segments
    /// </summary>
    /// <param name="b">stream</param>
    /// <param name="sequence">key</param>
    /// <param name="salt">Salt value</param>
    internal Stream EncryptionAux(Stream b, byte[] sequence, byte[] salt)
    {
        if (b == null)
        {
            throw new ArgumentNullException(cs.b("", 12));
        }
        // Reads b.Length bytes from the stream's current position.
        byte[] fswbuff = new byte[b.Length];
        byte[] blockBytes;
        b.Read(fswbuff, 0, fswbuff.Length);
        Int32 blockcount = fswbuff.Length;
        // The content is zero-padded to a multiple of 16; for example, 4100 bytes leave a
        // remainder of 4 and are padded to 4112.
        int blocksize = blockcount % 16;
        int remain = blockcount;
        if (blocksize > 0)
        {
            remain = blockcount + (16 - blocksize);
            byte[] data = CryptoHelper.PadBuffer(fswbuff, remain, 0);
            fswbuff = data;
        }
        // Counts the full segments: 4112 / 4096 gives 1 full segment and leaves 16 bytes.
        Int32 iterations = fswbuff.Length / AgileEncryptor.ENCRYPTION_HEADER_SIZE;
        uint block = 0;
        if (iterations != 0)
        {
            byte[] encBytes = new byte[fswbuff.Length];
            byte[] keyByts = new byte[AgileEncryptor.ENCRYPTION_HEADER_SIZE];
            Int32 number = 0;
            while (block < iterations)
            {
                Buffer.BlockCopy(fswbuff, number, keyByts, 0, keyByts.Length);
                // The IV comes from the salt and the segment index, so each segment is encrypted
                // on its own.
                byte[] decESByte = CryptoHelper.HashWithCounter(salt, block, null);
                byte[] encbuff = CryptoHelper.ProcessBlocks(keyByts, sequence, decESByte, 16);
                Buffer.BlockCopy(encbuff, 0, encBytes, number, encbuff.Length);
                number = number + AgileEncryptor.ENCRYPTION_HEADER_SIZE;
                block++;
            }
            // The leftover tail is encrypted with the next index; in the 4112-byte example, 16
            // bytes go out with index 1.
            blocksize = fswbuff.Length % AgileEncryptor.ENCRYPTION_HEADER_SIZE;
            if (blocksize > 0)
            {
                keyByts = new byte[blocksize];
                Buffer.BlockCopy(fswbuff, number, keyByts, 0, keyByts.Length);
                byte[] decESByte = CryptoHelper.HashWithCounter(salt, block, null);
                byte[] encbuff = CryptoHelper.ProcessBlocks(keyByts, sequence, decESByte, 16);
                Buffer.BlockCopy(encbuff, 0, encBytes, number, encbuff.Length);
            }
            blockBytes = encBytes;
        }
        else
        {
            // Padded input shorter than 4096 bytes is encrypted as one segment with index 0.
            byte[] decESByte = CryptoHelper.HashWithCounter(salt, block, null);
            byte[] encbuff = CryptoHelper.ProcessBlocks(fswbuff, sequence, decESByte, 16);
            blockBytes = encbuff;
        }
        // The MemoryStream starts at position 0, so Init can read it from the start.
        Stream posttxtRD = new MemoryStream(blockBytes);
        return posttxtRD;
    }

    /// <summary>
    /// Write the data spaces storage
    /// </summary>
    /// <param name="cryptoInfo">target storage</param>
    protected void WriteDataSpaces(DataSource cryptoInfo)
    {
        if (cryptoInfo == null)
        {
            throw new ArgumentNullException(cs.b("", 17));
        }
        // Version, map, data-space info and transform info are written in this order into one
        // sub-storage, which is disposed after the last write.
        using (DataSource storage = cryptoInfo.CreateStorage(cs.b("", 17)))
        {
            WriteVersion(storage);
            WriteDataSpaceMap(storage);
            WriteDataSpaceInfo(storage);
            WriteTransformInfo(storage);
        }
    }

    /// <summary>
    /// Generate the package key and encrypt it with the password key
    /// </summary>
    /// <param name="keyByts">password bytes</param>
    /// <param name="salt">salt</param>
    /// <param name="spinCount">hash iterations</param>
    /// <returns>encrypted key</returns>
    internal byte[] EncryptKeyValue(byte[] keyByts, byte[] salt, int spinCount)
    {
        // New 16-byte package key; it is the value that gets wrapped here.
        byte[] initializerBytes = GetBytes(16);

        byte[] valueBlocks = new byte[] { 0x14, 0x6E, 0x0B, 0xE7, 0xAB, 0xAC, 0xD0, 0xD6 };

        // The password key comes from HashPassword with this block key and is sized to the salt
        // length (16 bytes).
        byte[] scrambleValue = HashPassword(keyByts, salt, valueBlocks, spinCount, salt.Length);

        // Side effect: keeps the plain package key for segment encryption and for the HMAC step.
        this.sequence = initializerBytes;

        // Encrypts the package key with the password key, using the salt as IV.
        return CryptoHelper.ProcessBlocks(initializerBytes, scrambleValue, salt, scrambleValue.Length);
    }

    /// <summary>
    /// Encrypts the random verifier input under a password key that uses a different block key,
    /// sized to 16 bytes.
    /// </summary>
    internal byte[] AuxKeyEncryption(byte[] keyByts, byte[] ecryptData, byte[] salt, int size)
    {
        byte[] ecryptby = keyByts;

        byte[] valueBlocks = new byte[] { 0xFE, 0xA7, 0xD2, 0x76, 0x3B, 0x4B, 0x9E, 0x79 };
        byte[] xorValue = HashPassword(ecryptData, salt, valueBlocks, size, 16);
        byte[] scrambleValue = CryptoHelper.ProcessBlocks(ecryptby, xorValue, salt, xorValue.Length);

        return scrambleValue;
    }

    /// <summary>
    /// Compute the encrypted verifier hash
    /// </summary>
    /// <param name="kbts">verifier input</param>
    /// <param name="ecryptData">password bytes</param>
    /// <param name="salt">salt</param>
    /// <param name="size">hash iterations</param>
    /// <returns>encrypted verifier hash</returns>
    internal byte[] ComputeVerifierHash(byte[] kbts, byte[] ecryptData, byte[] salt, int size)
    {
        byte[] keyByts = kbts;

        // SHA-1 gives 20 bytes; zero padding to 32 makes the buffer a whole number of 16-byte
        // blocks before it is encrypted.
        byte[] buff = CryptoHelper.HashBytes(keyByts, null);
        buff = CryptoHelper.PadBuffer(buff, 32, 0);

        byte[] valueBlocks = new byte[] { 0xD7, 0xAA, 0x0F, 0x6D, 0x30, 0x61, 0x34, 0x4E };
        byte[] key = HashPassword(ecryptData, salt, valueBlocks, size, salt.Length);

        return CryptoHelper.ProcessBlocks(buff, key, salt, key.Length);
    }

    /// <summary>
    /// Key derivation: H = SHA1(salt + password), then, for i from 0 to number - 1, H = SHA1(4-byte
    /// i + H), then SHA1(H + blockKey), sized to hashsize by PadBuffer with 0x36 as the fill byte.
    /// With number 0, only the first and last hashes are taken.
    /// </summary>
    internal byte[] HashPassword(byte[] password, byte[] salt, byte[] blockKey, int number, int hashsize)
    {
        SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
        byte[] blockBytesData = BinaryIo.ConcatArrays(salt, password);
        byte[] cOut = sha.ComputeHash(blockBytesData);
        byte[] blockBytes = cOut;

        uint iterator;

        for (iterator = 0; iterator < number; iterator++)
        {
            byte[] iter = BitConverter.GetBytes(iterator);

            blockBytesData = BinaryIo.ConcatArrays(iter, blockBytes);

            cOut = sha.ComputeHash(blockBytesData);
            blockBytes = cOut;
        }

        blockBytesData = BinaryIo.ConcatArrays(blockBytes, blockKey);
        cOut = sha.ComputeHash(blockBytesData);
        byte[] tempHash = CryptoHelper.PadBuffer(cOut, hashsize, 0x36);

        return tempHash;
    }

    /// <summary>
    /// Init encryption info with key and verifier
    /// </summary>
    /// <param name="cryptoInfo">target storage</param>
    /// <param name="password">password</param>
    /// <returns>encryption info</returns>
    protected ArchiveReader InitEncryptionVerifier(DataSource cryptoInfo, string password)
    {
        if (cryptoInfo == null)
        {
            throw new ArgumentNullException("cryptoInfo");
        }
        ArchiveReader verifier = new ArchiveReader();
        // Fixed version and reserved values, the same numbers as ENCRYPTION_VERIFIER_SIZE and
        // ENCRYPTION_VERIFIER_ROUNDS.
        verifier.SetVersion(262148);
        verifier.SetReserved(64);
        int spinCount = verifier.GetKeyEncryptor().SpinCount;

        // The password is turned into UTF-16 little-endian bytes.
        byte[] keyByts = Encoding.Unicode.GetBytes(password);
        // The password salt is shared by all three derivations below and stored as SaltValue, so
        // the same keys can be derived again from it.
        byte[] valueblocks = GetBytes(16);
        verifier.GetKeyEncryptor().KeyValue = EncryptKeyValue(keyByts, valueblocks, spinCount);

        // Random verifier input; AuxKeyEncryption and ComputeVerifierHash each use it, so the two
        // stored values describe the same input.
        byte[] verifierSalt = GetBytes(16);
        verifier.GetKeyEncryptor().VerifierHashInput = AuxKeyEncryption(verifierSalt, keyByts, valueblocks, spinCount);
        verifier.GetKeyEncryptor().VerifierHashValue = ComputeVerifierHash(verifierSalt, keyByts, valueblocks, spinCount);
        verifier.GetKeyEncryptor().SaltValue = valueblocks;

        // Key-data salt, separate from the password salt; it seeds the segment IVs and the HMAC
        // IVs.
        verifier.GetKeyData().SetSalt(GetBytes(16));

        return verifier;
    }

    /// <summary>
    /// Compute the encrypted HMAC key and HMAC value of the package
    /// </summary>
    /// <param name="document">encrypted package</param>
    internal void EncryptDocument(Stream document, byte[] keyByts,
        byte[] salt, int hashsize, ArchiveReader header)
    {
        if (document == null)
        {
            throw new ArgumentNullException("document");
        }
        // HMAC key of hashsize bytes, zero-padded to twice the package key length (32 bytes for a
        // 16-byte key) before it is encrypted.
        byte[] ecryptData = GetBytes(hashsize);

        byte[] valueBlocks = new byte[] { 0x5F, 0xB2, 0xAD, 0x01, 0x0C, 0xB9, 0xE1, 0xF6 };
        // The IV is the salt hashed together with this block key; the second block key below gives
        // the HMAC value a different IV.
        byte[] scrmbleSystem = CryptoHelper.HashConcat(salt, valueBlocks, null);
        ecryptData = CryptoHelper.PadBuffer(ecryptData, 2 * keyByts.Length, 0);
        header.GetDataIntegrity().SetEncryptedHmacKey(
            CryptoHelper.ProcessBlocks(ecryptData, keyByts, scrmbleSystem, keyByts.Length));

        HMACSHA1 hmac = new HMACSHA1();
        hmac.Key = ecryptData;
        byte[] srcBuff = new Byte[document.Length];
        // Reads from the current position, which is why Init rewinds the stream first.
        document.Read(srcBuff, 0, srcBuff.Length);

        byte[] compBuff = hmac.ComputeHash(srcBuff);
        // The 20-byte HMAC is zero-padded to 32 bytes so it fills whole blocks.
        compBuff = CryptoHelper.PadBuffer(compBuff, 2 * keyByts.Length, 0);

        valueBlocks = new byte[] { 0xA0, 0x67, 0x7F, 0x02, 0xB2, 0x2C, 0x84, 0x33 };
        scrmbleSystem = CryptoHelper.HashConcat(salt, valueBlocks, null);
        header.GetDataIntegrity().SetEncryptedHmacValue(
            CryptoHelper.ProcessBlocks(compBuff, keyByts, scrmbleSystem, keyByts.Length));
    }
}
