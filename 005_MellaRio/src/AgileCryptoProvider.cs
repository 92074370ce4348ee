/// <summary>
/// Encrypts a whole package stream under a password and writes both the encrypted data and its
/// encryption description into a compound storage. EncryptPackage calls CreateEncryptionInfo first,
/// and its EncryptKeyData step stores the encryption key in the secretKey field. EncryptPackage
/// then writes the data-space substorage, an 8-byte plaintext length and the output of
/// EncryptStream, runs WriteIntegrity over that stream, and serializes the description last. Key,
/// verifier and integrity values each use their own fixed 8-byte block constant. Because secretKey
/// is shared state, EncryptStream and WriteIntegrity only have a key after CreateEncryptionInfo has
/// run.
/// </summary>
internal class AgileCryptoProvider : CryptoProviderBase {
    /// <summary>
    /// EncryptStream uses 4096 as a literal, so changing this constant alone does not change the
    /// segment size.
    /// </summary>
    internal const int BlockSize = 4096;
    internal const int HeaderFlags = 262148;
    internal const int KeySize = 64;
    /// <summary>
    /// Null until CreateEncryptionInfo runs EncryptKeyData; EncryptPackage then passes it to both
    /// EncryptStream and WriteIntegrity.
    /// </summary>
    private byte[] secretKey;
    public override void EncryptPackage(System.IO.Stream dataStream, string password, CompoundStorage storage) {
        if (dataStream == null)
            throw new System.ArgumentNullException("dataSpaceMap");
        if (password == null)
            throw new System.ArgumentOutOfRangeException("password");
        if (password.Length == 0)
            throw new System.ArgumentOutOfRangeException("password");
        // Must run first, because it fills secretKey and the values read from encryptionContext
        // below.
        EncryptionInfo encryptionContext = CreateEncryptionInfo(storage, password);
        WriteStorage(storage);
        BufferStream encryptionStream = storage.ᜀ("");
        try {
            var dataSpaceLength = dataStream.Length;
            var dataSpaceLengthData = System.BitConverter.GetBytes(dataSpaceLength);
            // Holds the unpadded length as an Int64 in BitConverter byte order, so a reader can
            // drop the padding: a 5000-byte input records 5000 while EncryptStream pads the data
            // to 5008 bytes.
            encryptionStream.Write(dataSpaceLengthData, 0, 8);
            var encryptedDataSpaceMapStream = EncryptStream(dataStream, secretKey, encryptionContext.ᜅ().ᜀ());
            var encryptedDataSpaceMapBytes = new byte[encryptedDataSpaceMapStream.Length];
            encryptedDataSpaceMapStream.Read(encryptedDataSpaceMapBytes, 0, encryptedDataSpaceMapBytes.Length);
            encryptionStream.Write(encryptedDataSpaceMapBytes, 0, encryptedDataSpaceMapBytes.Length);
            encryptedDataSpaceMapStream.Close();
            // Rewinding lets WriteIntegrity read from the start, so the length prefix is covered
            // along with the encrypted bytes.
            encryptionStream.Position = 0;
            WriteIntegrity(encryptionStream, secretKey, encryptionContext.ᜅ().ᜀ(), encryptionContext.ᜄ().HashSize, encryptionContext);
        }
        finally { if (encryptionStream != null) ((System.IDisposable)encryptionStream).Dispose(); }
        // Written only after WriteIntegrity, which stores its two results into encryptionContext
        // through ᜂ(); serializing earlier would leave them out.
        BufferStream infoStream = storage.ᜀ("");
        try {
            encryptionContext.ᜀ(infoStream);
        }
        finally { if (infoStream != null) ((System.IDisposable)infoStream).Dispose(); }
    }
    /// <summary>
    /// Reads the whole stream into memory, pads it to a multiple of 16 bytes, and processes it in
    /// 4096-byte segments, each with a block key from keySalt and the segment index. For 9000 bytes
    /// the padded length is 9008 and blocksCount is 2. Segments 0 and 1 take 4096 bytes each, and
    /// the last 816 bytes go through with index 2.
    /// </summary>
    internal System.IO.Stream EncryptStream(System.IO.Stream dataStream, byte[] key, byte[] keySalt) {
        if (dataStream == null)
            throw new System.ArgumentNullException("dataStream");
        var byteArray = new byte[dataStream.Length];
        dataStream.Read(byteArray, 0, byteArray.Length);
        var dataLength = byteArray.Length;
        var remainder = dataLength % 16;
        var paddedByteArraySize = dataLength;
        if (remainder > 0) {
            paddedByteArraySize += 16 - remainder;
            var paddedByteArray = CryptoUtils.ᜀ(byteArray, paddedByteArraySize, 0);
            byteArray = paddedByteArray;
        }
        var blocksCount = byteArray.Length / 4096;
        uint i = 0;
        byte[] encryptedBytes;
        // Padded data shorter than 4096 bytes goes through in a single call with segment index 0.
        if (blocksCount == 0) {
            var blockKeyBytes = CryptoUtils.ᜀ(keySalt, i, (string)null);
            encryptedBytes = CryptoUtils.ᜀ(byteArray, key, blockKeyBytes, 16);
        }
        else {
            encryptedBytes = new byte[byteArray.Length];
            var currentBlock = new byte[4096];
            var processedBytesCount = 0;
            while (i < blocksCount) {
                System.Buffer.BlockCopy(byteArray, processedBytesCount, currentBlock, 0, currentBlock.Length);
                var blockKeyBytes = CryptoUtils.ᜀ(keySalt, i, (string)null);
                var blockCrypto = CryptoUtils.ᜀ(currentBlock, key, blockKeyBytes, 16);
                System.Buffer.BlockCopy(blockCrypto, 0, encryptedBytes, processedBytesCount, blockCrypto.Length);
                processedBytesCount += 4096;
                i++;
            }
            // Always a multiple of 16 because the padded length is, and i already holds the next
            // segment index.
            var numBytesLeft = byteArray.Length % 4096;
            if (numBytesLeft > 0) {
                var lastBlock = new byte[numBytesLeft];
                System.Buffer.BlockCopy(byteArray, processedBytesCount, lastBlock, 0, lastBlock.Length);
                var blockKeyBytes = CryptoUtils.ᜀ(keySalt, i, (string)null);
                var blockCrypto = CryptoUtils.ᜀ(lastBlock, key, blockKeyBytes, 16);
                System.Buffer.BlockCopy(blockCrypto, 0, encryptedBytes, processedBytesCount, blockCrypto.Length);
            }
        }
        var memoryStream = new System.IO.MemoryStream(encryptedBytes);
        return memoryStream;
    }
    protected void WriteStorage(CompoundStorage storage) {
        if (storage == null)
            throw new System.ArgumentNullException("fileStructure");
        using (CompoundStorage dataSpaceMapStorage = storage.ᜄ("")) {
            ᜄ(dataSpaceMapStorage);
            ᜂ(dataSpaceMapStorage);
            ᜃ(dataSpaceMapStorage);
            ᜁ(dataSpaceMapStorage);
        }
    }
    /// <summary>
    /// Besides returning the transformed key, this overwrites secretKey, so a second call replaces
    /// the key used for the package. The derived key length follows salt.Length.
    /// </summary>
    internal byte[] EncryptKeyData(byte[] password, byte[] salt, int spinCount) {
        var intermediateKey = ᜀ(16);
        var derivedKey =
            HashWithSpins(password, salt, new byte[]
                {0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6}, spinCount, salt.Length);
        secretKey = intermediateKey;
        return CryptoUtils.ᜀ(intermediateKey, derivedKey, salt, derivedKey.Length);
    }
    internal byte[] DeriveVerifier(byte[] verifierInput, byte[] password, byte[] salt, int spinCount) {
        var byteArray = verifierInput;
        var encryptedBlockValue = HashWithSpins(password, salt, new byte[] {0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79}, spinCount, 16);
        var paddedByteArray = CryptoUtils.ᜀ(byteArray, encryptedBlockValue, salt, encryptedBlockValue.Length);
        return paddedByteArray;
    }
    /// <summary>
    /// Must receive the same verifierHashInput as DeriveVerifier so that the stored verifier input
    /// and hash value belong together.
    /// </summary>
    internal byte[] ComputeVerifierHash(byte[] verifierInput, byte[] password, byte[] salt, int spinCount) {
        var keyValue = verifierInput;
        var keyValueArray = CryptoUtils.ᜀ(keyValue, (string)null);
        keyValueArray = CryptoUtils.ᜀ(keyValueArray, 32, 0);
        var encryptedKeyValue = HashWithSpins(password, salt, new byte[] {0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e}, spinCount, salt.Length);
        var saltEncodedValue = CryptoUtils.ᜀ(keyValueArray, encryptedKeyValue, salt, encryptedKeyValue.Length);
        return saltEncodedValue;
    }
    /// <summary>
    /// Starts from the SHA-1 of ByteArrayHelper.ᜀ(salt, password). Each spin then combines the
    /// counter's four BitConverter bytes with the previous hash and rehashes. A final hash with
    /// blockKeyValue is passed with keyLength and 0x36 to CryptoUtils.ᜀ, and the work grows
    /// linearly with spinCount.
    /// </summary>
    internal byte[] HashWithSpins(byte[] password, byte[] salt, byte[] blockKeyValue, int spinCount, int keyLength) {
        System.Security.Cryptography.SHA1CryptoServiceProvider provider = new System.Security.Cryptography.SHA1CryptoServiceProvider();
        byte[] buffer = ByteArrayHelper.ᜀ(salt, password);
        var currentHash = provider.ComputeHash(buffer);
        // The uint counter and int spinCount are compared as long values, so a zero or negative
        // spinCount runs no spins.
        for (uint i = 0; i < spinCount; ++i) {
            var bytes = System.BitConverter.GetBytes(i);
            buffer = ByteArrayHelper.ᜀ(bytes, currentHash);
            currentHash = provider.ComputeHash(buffer);
        }
        buffer = ByteArrayHelper.ᜀ(currentHash, blockKeyValue);
        var computedHash = provider.ComputeHash(buffer);
        var blockKey = CryptoUtils.ᜀ(computedHash, keyLength, 0x36);
        return blockKey;
    }
    /// <summary>
    /// The password is encoded as UTF-16 little-endian. One salt and one spin count feed the key,
    /// the verifier input and the verifier hash, which keeps all three consistent with the
    /// SaltValue stored at the end.
    /// </summary>
    protected EncryptionInfo CreateEncryptionInfo(CompoundStorage storage, string password) {
        if (storage == null)
            throw new System.ArgumentNullException("fileStructure");
        var encryptionContext =
            new EncryptionInfo();
        encryptionContext.ᜁ(262148);
        encryptionContext.ᜀ(KeySize);
        var keyDataSpinCount = encryptionContext.ᜄ().SpinCount;
        var inputPasswordData = System.Text.Encoding.Unicode.GetBytes(password);
        var saltValue = ᜀ(16);
        encryptionContext.ᜄ().KeyValue =
            EncryptKeyData(inputPasswordData, saltValue, keyDataSpinCount);
        var verifierHashInput = ᜀ(16);
        encryptionContext.ᜄ().VerifierHashInput =
            DeriveVerifier(verifierHashInput, inputPasswordData, saltValue, keyDataSpinCount);
        encryptionContext.ᜄ().VerifierHashValue =
            ComputeVerifierHash(verifierHashInput, inputPasswordData, saltValue, keyDataSpinCount);
        encryptionContext.ᜄ().SaltValue = saltValue;
        encryptionContext.ᜅ().ᜀ(ᜀ(16));
        return encryptionContext;
    }
    /// <summary>
    /// The value from ᜀ(hashSize) is sized with 2 * key.Length, which is 32 for a 16-byte key. It
    /// serves as the HMAC-SHA1 key over the stream and is also stored, transformed under key and a
    /// keySalt-derived vector, via ᜂ().ᜁ. The HMAC result goes through the same steps with a second
    /// block constant and is stored via ᜂ().ᜀ.
    /// </summary>
    internal void WriteIntegrity(System.IO.Stream dataStream, byte[] key, byte[] keySalt, int hashSize, EncryptionInfo encryptionInfo) {
        if (dataStream == null) {
            throw new System.ArgumentNullException("dataStream");
        }
        var encodedVectorInputValue = ᜀ(hashSize);
        var blockValue = new byte[] {0x5f, 0xb2, 0xad, 0x01, 0x0c, 0xb9, 0xe1, 0xf6};
        var inputIntegrityKey = CryptoUtils.ᜀ(keySalt, blockValue, (string)null);
        encodedVectorInputValue = CryptoUtils.ᜀ(encodedVectorInputValue, 2 * key.Length, 0);
        var inputValueEncrypted = CryptoUtils.ᜀ(encodedVectorInputValue, key, inputIntegrityKey, key.Length);
        encryptionInfo.ᜂ().ᜁ(inputValueEncrypted);
        var hmacObj = new System.Security.Cryptography.HMACSHA1();
        hmacObj.Key = encodedVectorInputValue;
        // Reads Length bytes from the current position, which is why EncryptPackage rewinds first.
        var streamBytes = new byte[dataStream.Length];
        dataStream.Read(streamBytes, 0, streamBytes.Length);
        var hashValue = hmacObj.ComputeHash(streamBytes);
        hashValue = CryptoUtils.ᜀ(hashValue, 2 * key.Length, 0);
        blockValue = new byte[] {0xa0, 0x67, 0x7f, 0x02, 0xb2, 0x2c, 0x84, 0x33};
        inputIntegrityKey = CryptoUtils.ᜀ(keySalt, blockValue, (string)null);
        encryptionInfo.ᜂ().ᜀ(CryptoUtils.ᜀ(hashValue, key, inputIntegrityKey, key.Length));
    }
}
