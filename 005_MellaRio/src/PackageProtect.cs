using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
/// <summary>
/// This segment of the document describes processing functions that are used to encrypt a
/// Spreadsheet document.
/// EncryptedPackage Stream Structure
/// Size (bytes) Field Description
/// +-------------------------------------------+
/// |         8       |     Original Package    |
/// |                 | Size as a 64-bit unsigned|
/// |                 | integer                 |
/// +-------------------------------------------+
/// |          Y      |      Encrypted Package  |
/// |                 |      The encrypted      |
/// |                 | Package bytes. The size |
/// |                 | of this field MUST be   |
/// |                 | modulo 16. Possible     |
/// |                 | padding is inside the   |
/// |                 | encrypted content       |
/// +-------------------------------------------+
///
/// </summary>
internal class PackageProtect : an {
    /// <summary>
    /// The Package bytes are split into 4096-byte segments and encrypted independently.
    /// </summary>
    internal const int SegmentSize = 0x1000;
    /// <summary>
    /// Flags stored in the encryption info.
    /// </summary>
    internal const int EncryptionFlags = 0x40004;
    /// <summary>
    /// Key size stored in the encryption info.
    /// </summary>
    internal const int KeySize = 0x40;
    /// <summary>
    /// Represents the key used to encrypt the package.
    /// </summary>
    byte[] m_salt;
    /// <summary>
    /// Used to encrypt the input package data.
    /// </summary>
    /// <param name="package">Input package data.</param>
    /// <param name="password">Password string.</param>
    /// <param name="encryption">Storage that receives the encrypted package.</param>
    public override void Encrypt(Stream package, string password,
              ArchiveIndex encryption) {
        if (package == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        if ((password == null) || (password.Length == 0))
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14));
        gd info = CreateEncryptionInfo(encryption, password);
        WriteStreams(encryption);
        using (NamedStream packageWithLength = encryption.ᜀ(RecordTableEnumerator.b("", 14))) {
            //Preserve the size of the package as a 64-bit unsigned integer
            long length = package.Length;
            byte[] arrLengthBytes = BitConverter.GetBytes(length);
            packageWithLength.Write(arrLengthBytes, 0, 8);
            //Encrypted Package
            Stream streamWithEncryptedData = EncryptStream(package, m_salt,
                   info.ᜅ().ᜀ());
            byte[] arrEncryptedData = new byte[streamWithEncryptedData.Length];
            streamWithEncryptedData.Read(arrEncryptedData, 0, arrEncryptedData.Length);
            packageWithLength.Write(arrEncryptedData, 0, arrEncryptedData.Length);
            streamWithEncryptedData.Close();
            //seek for read from 0 position
            packageWithLength.Position = 0;
            WriteIntegrityData(packageWithLength, m_salt,
                   info.ᜅ().ᜀ(), info.ᜄ().HashSize, info);
        }
        using (NamedStream infoStream = encryption.ᜀ(RecordTableEnumerator.b("", 14))) {
            info.ᜀ(infoStream);
        }
    }
    /// <summary>
    /// Encrypts.
    /// </summary>
    /// <param name="input">Input data.</param>
    /// <param name="key">Key data.</param>
    /// <param name="salt">Salt used to build the initial vector of each segment.</param>
    /// <returns>Encrypted data.</returns>
    internal Stream EncryptStream(Stream input, byte[] key, byte[] salt) {
        if (input == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        byte[] inputData = new byte[input.Length];
        input.Read(inputData, 0, inputData.Length);
        int lenth = inputData.Length;
        int Remainder = lenth % 16;
        //if the input length doesn't align with 16,extend length for alignment
        int extendedLenth = lenth;
        //fill data
        if (Remainder > 0) {
            extendedLenth = lenth + (16 - Remainder);
            byte[] extendedInputData = ku.ᜀ(inputData, extendedLenth, (byte)0);
            inputData = extendedInputData;
        }
        byte[] outputData;
        //use 4096 byte length as one blocks
        int numbers = inputData.Length / SegmentSize;
        uint blockIndex = 0;
        if (numbers == 0) {
            //data shorter than one segment is encrypted at once
            byte[] blockKey = ku.ᜀ(salt, blockIndex, (string)null);
            outputData = ku.ᜀ(inputData, key, blockKey, 16);
            return new MemoryStream(outputData);
        }
        outputData = new byte[inputData.Length];
        byte[] blockData = new byte[SegmentSize];
        int startIndex = 0;
        for (; blockIndex < numbers; blockIndex++) {
            //get each block
            System.Buffer.BlockCopy(inputData, startIndex,
                  blockData, 0, blockData.Length);
            byte[] blockKey = ku.ᜀ(salt, blockIndex, (string)null);
            byte[] tempBuffer = ku.ᜀ(blockData, key, blockKey, 16);
            //feed encrypted block data
            System.Buffer.BlockCopy(tempBuffer, 0, outputData,
                   startIndex, tempBuffer.Length);
            startIndex += SegmentSize;
        }
        //if input length doesn't align with SegmentSize,last block length 
        //need define
        Remainder = inputData.Length % SegmentSize;
        //encrypt last block
        if (Remainder > 0) {
            blockData = new byte[Remainder];
            System.Buffer.BlockCopy(inputData, startIndex,
                  blockData, 0, blockData.Length);
            byte[] blockKey = ku.ᜀ(salt, blockIndex, (string)null);
            byte[] tempBuffer = ku.ᜀ(blockData, key, blockKey, 16);
            //feed encrypted block data
            System.Buffer.BlockCopy(tempBuffer, 0, outputData,
                   startIndex, tempBuffer.Length);
        }
        Stream outputStream = new MemoryStream(outputData);
        return outputStream;
    }
    /// <summary>
    /// Writes the storage streams of the encrypted document.
    /// </summary>
    /// <param name="package">The encryption package.</param>
    protected void WriteStreams(ArchiveIndex package) {
        if (package == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        using (ArchiveIndex storage = package.ᜄ(RecordTableEnumerator.b("", 16))) {
            ᜄ(storage);
            ᜂ(storage);
            ᜃ(storage);
            ᜁ(storage);
        }
    }
    /// <summary>
    /// Generates the package key and returns it encrypted with the password key.
    /// </summary>
    internal byte[] GenerateVerifier(byte[] passwordBytes, byte[] salt, int iterationCount) {
        byte[] keyValue = base.ᜀ(16);
        byte[] blockKey = new byte[] { 0x14, 0x6E, 0x0B, 0xE7, 0xAB, 0xAC, 0xD0, 0xD6 };
        byte[] hashedKey = DeriveHashedKey(passwordBytes, salt, blockKey, iterationCount, salt.Length);
        m_salt = keyValue;
        return ku.ᜀ(keyValue, hashedKey, salt, hashedKey.Length);
    }
    /// <summary>
    /// Encrypts the verifier input with the password key.
    /// </summary>
    internal byte[] EncryptVerifierInput(byte[] verifierInput, byte[] passwordBytes,
           byte[] salt, int iterationCount) {
        byte[] blockKey = new byte[] { 0xFE, 0xA7, 0xD2, 0x76, 0x3B, 0x4B, 0x9E, 0x79 };
        byte[] hashedKey = DeriveHashedKey(passwordBytes, salt, blockKey, iterationCount, 16);
        byte[] result = ku.ᜀ(verifierInput, hashedKey, salt, hashedKey.Length);
        return result;
    }
    /// <summary>
    /// Encrypts the hash of the verifier input with the password key.
    /// </summary>
    internal byte[] EncryptVerifierHash(byte[] verifierInput, byte[] passwordBytes,
           byte[] salt, int iterationCount) {
        byte[] hash = ku.ᜀ(verifierInput, (string)null);
        hash = ku.ᜀ(hash, 32, (byte)0);
        byte[] blockKey = new byte[] { 0xD7, 0xAA, 0x0F, 0x6D, 0x30, 0x61, 0x34, 0x4E };
        byte[] hashedKey = DeriveHashedKey(passwordBytes, salt, blockKey, iterationCount, salt.Length);
        byte[] result = ku.ᜀ(hash, hashedKey, salt, hashedKey.Length);
        return result;
    }
    /// <summary>
    /// Derives a key from the password, salt and block key.
    /// </summary>
    internal byte[] DeriveHashedKey(byte[] passwordBytes, byte[] salt, byte[] blockKey,
           int iterationCount, int keyLength) {
        SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
        byte[] buffer = StreamPrimitives.ᜀ(salt, passwordBytes);
        byte[] hash = sha1.ComputeHash(buffer);
        for (uint iteration = 0; iteration < iterationCount; iteration++) {
            byte[] iterationBytes = BitConverter.GetBytes(iteration);
            buffer = StreamPrimitives.ᜀ(iterationBytes, hash);
            hash = sha1.ComputeHash(buffer);
        }
        buffer = StreamPrimitives.ᜀ(hash, blockKey);
        byte[] finalHash = sha1.ComputeHash(buffer);
        return ku.ᜀ(finalHash, keyLength, (byte)0x36);
    }
    /// <summary>
    /// Creates the encryption info.
    /// </summary>
    /// <param name="package">The encryption package.</param>
    /// <param name="password">The password.</param>
    /// <returns></returns>
    protected gd CreateEncryptionInfo(ArchiveIndex package,
           string password) {
        if (package == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        gd info = new gd();
        info.ᜁ(EncryptionFlags);
        info.ᜀ(KeySize);
        int iterationCount = info.ᜄ().SpinCount;
        //Save password in a byte array.
        byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
        byte[] salt = base.ᜀ(16);
        info.ᜄ().KeyValue = GenerateVerifier(passwordBytes,
               salt, iterationCount);
        byte[] verifierInput = base.ᜀ(16);
        info.ᜄ().VerifierHashInput = EncryptVerifierInput(verifierInput,
                passwordBytes, salt, iterationCount);
        info.ᜄ().VerifierHashValue = EncryptVerifierHash(verifierInput,
                passwordBytes, salt, iterationCount);
        info.ᜄ().SaltValue = salt;
        info.ᜅ().ᜀ(base.ᜀ(16));
        return info;
    }
    /// <summary>
    /// Add verify hash.
    /// </summary>
    /// <param name="package">Input package data.</param>
    internal void WriteIntegrityData(Stream package, byte[] key,
        byte[] keySalt, int hashSize, gd info) {
        if (package == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        byte[] keyValue = base.ᜀ(hashSize);
        byte[] blockKey = new byte[] { 0x5F, 0xB2, 0xAD, 0x01, 0x0C, 0xB9, 0xE1, 0xF6 };
        byte[] iv = ku.ᜀ(keySalt, blockKey, (string)null);
        keyValue = ku.ᜀ(keyValue, 2 * key.Length, (byte)0);
        byte[] IVValue = ku.ᜀ(keyValue, key, iv, key.Length);
        info.ᜂ().Salt = IVValue;
        HMACSHA1 hmacSHA = new HMACSHA1();
        hmacSHA.Key = keyValue;
        byte[] packageData = new byte[package.Length];
        package.Read(packageData, 0, packageData.Length);
        byte[] resultValue = hmacSHA.ComputeHash(packageData);
        resultValue = ku.ᜀ(resultValue, 2 * key.Length, (byte)0);
        blockKey = new byte[] { 0xA0, 0x67, 0x7F, 0x02, 0xB2, 0x2C, 0x84, 0x33 };
        iv = ku.ᜀ(keySalt, blockKey, (string)null);
        info.ᜂ().EncryptedHash = ku.ᜀ(resultValue, key, iv, key.Length);
    }
}
