/*
 * Decrypts a password-protected record stream using settings read from an XML encryption-info
 * blob. The constructor parses salts and encrypted key material from the XML and derives an
 * iterated SHA-1 password hash into passwordHash; CheckPassword and BeginDecode both depend on
 * that hash, so the constructor must run first. CheckPassword re-derives the verifier with two
 * AES-CBC helpers and compares it to the stored value. BeginDecode decrypts the secret key, then
 * decrypts the container's encrypted stream in 4096-byte blocks, each with its own IV, into a new
 * in-memory stream. CheckPasswordHash is a separate static check with a caller-chosen algorithm
 * and spin count.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;

internal class EncryptedDataReader
{
    private const string KeyDataElementName = "KeyDataElement";
    private const string KeyDataSaltAttributeName = "KeyDataSaltAttribute";
    private const string KeyEncryptorsElementName = "KeyEncryptorsElement";
    private const string KeyEncryptorElementName = "KeyEncryptorElement";
    private const string EncryptedKeyElementName = "EncryptedKeyElement";
    private const string PasswordSaltAttributeName = "PasswordSaltAttribute";
    private const string VerifierHashInputAttributeName = "VerifierHashInputAttribute";
    private const string VerifierHashValueAttributeName = "VerifierHashValueAttribute";
    private const string EncryptedKeyValueAttributeName = "EncryptedKeyValueAttribute";
    private const string EncryptedStreamName = "EncryptedStream";
    /// <summary>
    /// SpinCount sets the constructor's hash iterations, HeaderLength is the number of bytes
    /// skipped before the XML and before the encrypted payload, and BlockSize is the unit that gets
    /// a fresh IV in BeginDecode.
    /// </summary>
    private const int SpinCount = 100000;
    private const int HeaderLength = 8;
    private const int BlockSize = 4096;

    private RecordContainer container;

    /// <summary>
    /// Sized for a 20-byte SHA-1 digest; the constructor replaces it, and BeginDecode and
    /// CheckPassword read it.
    /// </summary>
    internal byte[] passwordHash = new byte[20];

    private byte[] keyDataSalt = new byte[16];
    private byte[] passwordSalt = new byte[16];
    private byte[] encryptedVerifierHashInput = new byte[16];
    private byte[] encryptedVerifierHashValue = new byte[0];
    private byte[] encryptedKeyValue = new byte[16];

    /// <summary>
    /// Hashes salt followed by the UTF-16 password, then rehashes spinCount times over the previous
    /// hash followed by the loop counter, and compares the final digest byte by byte with
    /// hashValue.
    /// </summary>
    internal static bool CheckPasswordHash(string password, string algorithmName, byte[] hashValue, byte[] salt, int spinCount)
    {
        byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
        HashAlgorithm hashAlgorithm = null;

        switch (algorithmName)
        {
            case "SHA512Managed":
                hashAlgorithm = new SHA512Managed();
                break;
            case "SHA1Managed":
                hashAlgorithm = new SHA1Managed();
                break;
            case "SHA256Managed":
                hashAlgorithm = new SHA256Managed();
                break;
        }
        // Any name other than the three listed gives false rather than an exception.
        if (hashAlgorithm == null) { return false; }

        byte[] saltedPassword = new byte[salt.Length + passwordBytes.Length];
        Array.Copy(salt, saltedPassword, salt.Length);
        Array.Copy(passwordBytes, 0, saltedPassword, salt.Length, passwordBytes.Length);
        byte[] hash = hashAlgorithm.ComputeHash(saltedPassword);
        // A digest-size mismatch returns false before any iteration; for example, SHA1Managed
        // produces 20 bytes, so a 32-byte hashValue fails here.
        if (hash.Length != hashValue.Length) { return false; }

        byte[] iterationBuffer = new byte[hash.Length + 4];
        // With spinCount 0 the loop is skipped and the single salted hash is compared.
        for (int iteration = 0; iteration < spinCount; iteration++)
        {
            Array.Copy(hash, iterationBuffer, hash.Length);
            Array.Copy(BitConverter.GetBytes(iteration), 0, iterationBuffer, hash.Length, 4);
            hash = hashAlgorithm.ComputeHash(iterationBuffer);
        }

        for (int index = 0; index < hash.Length; index++)
        {
            if (hash[index] != hashValue[index])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The password arrives as bytes already encoded by the caller and is not re-encoded here.
    /// </summary>
    internal EncryptedDataReader(RecordContainer container, byte[] encryptionInfo, byte[] password)
    {
        this.container = container;

        XmlDocument document = new XmlDocument();
        // With a null resolver, external references in the XML are not resolved while loading.
        document.XmlResolver = null;
        MemoryStream infoStream = new MemoryStream(encryptionInfo);
        // The XML begins after the 8-byte header.
        infoStream.Position = HeaderLength;
        document.Load(infoStream);

        XmlNode root = document.DocumentElement;
        XmlAttribute keyDataSaltAttribute = root[KeyDataElementName].Attributes[KeyDataSaltAttributeName];
        this.keyDataSalt = Convert.FromBase64String(keyDataSaltAttribute.Value);

        XmlNode keyEncryptors = root[KeyEncryptorsElementName];
        XmlNode encryptedKey = keyEncryptors[KeyEncryptorElementName][EncryptedKeyElementName];
        XmlAttribute passwordSaltAttribute = encryptedKey.Attributes[PasswordSaltAttributeName];
        this.passwordSalt = Convert.FromBase64String(passwordSaltAttribute.Value);
        XmlAttribute verifierHashInputAttribute = encryptedKey.Attributes[VerifierHashInputAttributeName];
        this.encryptedVerifierHashInput = Convert.FromBase64String(verifierHashInputAttribute.Value);
        XmlAttribute verifierHashValueAttribute = encryptedKey.Attributes[VerifierHashValueAttributeName];
        this.encryptedVerifierHashValue = Convert.FromBase64String(verifierHashValueAttribute.Value);
        XmlAttribute encryptedKeyValueAttribute = encryptedKey.Attributes[EncryptedKeyValueAttributeName];
        this.encryptedKeyValue = Convert.FromBase64String(encryptedKeyValueAttribute.Value);

        // Hash the salted password and iterate the hash.
        SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
        // The initial hash covers passwordSalt followed by the password bytes.
        byte[] hashBuffer = new byte[this.passwordSalt.Length + password.Length];
        byte[] iterationBuffer = new byte[24];
        Array.Copy(this.passwordSalt, hashBuffer, this.passwordSalt.Length);
        Array.Copy(password, 0, hashBuffer, this.passwordSalt.Length, password.Length);
        this.passwordHash = sha1.ComputeHash(hashBuffer);
        // Each round hashes a 24-byte buffer: the 4-byte counter first, then the 20-byte previous
        // hash, which is the reverse of the order used in CheckPasswordHash.
        for (int iteration = 0; iteration < SpinCount; iteration++)
        {
            Array.Copy(BitConverter.GetBytes(iteration), iterationBuffer, 4);
            Array.Copy(this.passwordHash, 0, iterationBuffer, 4, 20);
            this.passwordHash = sha1.ComputeHash(iterationBuffer);
        }
    }

    /// <summary>
    /// The stream returned is fully decrypted in memory and positioned at 0.
    /// </summary>
    internal Stream BeginDecode()
    {
        SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();

        byte[] blockKey = { 0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6 };
        byte[] hashBuffer = new byte[20 + 8];
        Array.Copy(this.passwordHash, hashBuffer, 20);
        Array.Copy(blockKey, 0, hashBuffer, 20, 8);
        // The AES key for unwrapping the secret key is the first 16 bytes of SHA-1 over
        // passwordHash followed by this 8-byte constant.
        byte[] block2 = sha1.ComputeHash(hashBuffer);

        byte[] saltValue = new byte[16];
        Array.Copy(block2, saltValue, 16);

        // Decrypt the secret key.
        byte[] verifier = new byte[16];

        RijndaelManaged rijndaelObject = new RijndaelManaged();
        rijndaelObject.BlockSize = 128; // blocksize
        rijndaelObject.KeySize = 128; // keysize
        rijndaelObject.Mode = CipherMode.CBC;
        rijndaelObject.Padding = PaddingMode.Zeros;
        // passwordSalt serves as the IV here, so it must be 16 bytes to match the 128-bit block
        // size.
        rijndaelObject.IV = this.passwordSalt;
        rijndaelObject.Key = saltValue; // the key
        ICryptoTransform transform = rijndaelObject.CreateDecryptor(); // decryption 
        MemoryStream mStream = new MemoryStream(this.encryptedKeyValue);
        CryptoStream cStream = new CryptoStream(mStream, transform, CryptoStreamMode.Read);
        cStream.Read(verifier, 0, 16);
        cStream.Close();

        // wbPosition holds the stream's total length; the loop decrypts everything after the
        // header.
        MemoryStream wb = this.container.lxv().wjm(EncryptedStreamName);
        long wbPosition = wb.Length;
        long count = 0;
        MemoryStream resulting = new MemoryStream((int)wb.Length);
        byte[] bufferRead = new byte[BlockSize];
        byte[] buffer = new byte[BlockSize];
        wb.Position = HeaderLength;
        hashBuffer = new byte[20];
        byte[] IV2 = new byte[16];
        // Any exception while decrypting blocks becomes a RecordException with DecryptionFailed;
        // failures while unwrapping the key above are not wrapped.
        try
        {
            while (count < wbPosition - HeaderLength)
            {
                // Per-block IV: the first 16 bytes of SHA-1 over keyDataSalt followed by the first
                // four bytes of the block index; for example, count 8192 gives index 2.
                Array.Copy(this.keyDataSalt, hashBuffer, 16);
                Array.Copy(BitConverter.GetBytes(count / BlockSize), 0, hashBuffer, 16, 4);
                Array.Copy(sha1.ComputeHash(hashBuffer), IV2, 16);

                rijndaelObject.IV = IV2;
                rijndaelObject.Key = verifier;
                transform = rijndaelObject.CreateDecryptor();
                // The last block may be shorter than BlockSize, and only the number of bytes read
                // is written to the output.
                int read = wb.Read(bufferRead, 0, BlockSize);
                mStream = new MemoryStream(bufferRead);
                cStream = new CryptoStream(mStream, transform, CryptoStreamMode.Read);
                cStream.Read(buffer, 0, read);
                resulting.Write(buffer, 0, read);
                cStream.Close();
                count += read;
            }
        }
        catch (Exception)
        {
            throw new RecordException(ErrorCode.DecryptionFailed, "Cracking of file was not possible. Input password is wrong, or appliccation is unsupported.");
        }
        // Rewinds so the caller reads from the start.
        resulting.Position = 0;
        return resulting;
    }

    // Checks if the password is correct.
    internal bool CheckPassword()
    {
        // The stored verifier input is decrypted and hashed, then encrypted again; the password is
        // correct when the result matches encryptedVerifierHashValue.
        byte[] verifierHash = AES_CBC_Decrypt(this.passwordHash, this.passwordSalt, this.encryptedVerifierHashInput);
        byte[] expectedHash = AES_CBC_Encrypt(this.passwordHash, this.passwordSalt, verifierHash);

        bool isCorrect = true;
        // The comparison covers expectedHash's 32 bytes and stops at the first difference.
        for (int index = 0; index < expectedHash.Length; index++)
        {
            if (expectedHash[index] != this.encryptedVerifierHashValue[index])
            {
                isCorrect = false;
                break;
            }
        }
        return isCorrect;
    }

    #region Shared by Decode and Encode

    // Decrypts the verifier input and returns its hash.
    private byte[] AES_CBC_Decrypt(byte[] salt, byte[] iV, byte[] eV)
    {
        byte[] blockKey = { 0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79 };
        SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
        byte[] hashBuffer = new byte[salt.Length + blockKey.Length];
        Array.Copy(salt, hashBuffer, salt.Length);
        Array.Copy(blockKey, 0, hashBuffer, salt.Length, blockKey.Length);

        byte[] inputKey = new byte[16];

        // The salt parameter receives passwordHash from CheckPassword, and the AES key is the
        // first 16 bytes of SHA-1 over it followed by this method's own 8-byte constant.
        Array.Copy(sha1.ComputeHash(hashBuffer), inputKey, 16);

        byte[] decrypt = new byte[eV.Length];

        RijndaelManaged rijndaelObject = new RijndaelManaged();
        rijndaelObject.BlockSize = 128; // Blocksize 
        rijndaelObject.KeySize = 128; // Keysize
        rijndaelObject.Mode = CipherMode.CBC;
        rijndaelObject.Padding = PaddingMode.Zeros;
        rijndaelObject.IV = iV;
        rijndaelObject.Key = inputKey; // the key

        // Decrypt
        ICryptoTransform transform = rijndaelObject.CreateDecryptor(); // Decryption 

        MemoryStream mStream = new MemoryStream(eV);
        CryptoStream cStream = new CryptoStream(mStream, transform, CryptoStreamMode.Read);
        // Zero padding is not stripped on decryption, so the output has the same length as eV,
        // which must be a multiple of 16.
        cStream.Read(decrypt, 0, eV.Length);
        cStream.Close();

        // Returns a 20-byte SHA-1 digest of the decrypted bytes, not the plaintext itself.
        return sha1.ComputeHash(decrypt);
    }

    private byte[] AES_CBC_Encrypt(byte[] salt, byte[] iV, byte[] eV)
    {
        byte[] blockKey = { 0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e };
        SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
        byte[] hashBuffer = new byte[salt.Length + blockKey.Length];
        Array.Copy(salt, hashBuffer, salt.Length);
        Array.Copy(blockKey, 0, hashBuffer, salt.Length, blockKey.Length);

        byte[] inputKey = new byte[16];

        Array.Copy(sha1.ComputeHash(hashBuffer), inputKey, 16);

        // The 20-byte digest is zero-filled to 32 bytes, which is two AES blocks, so zero padding
        // adds nothing and the ciphertext exactly fills result.
        byte[] sourceBytes = new byte[32];
        byte[] result = new byte[32];
        Array.Copy(eV, sourceBytes, eV.Length);

        RijndaelManaged rijndaelObject = new RijndaelManaged();
        rijndaelObject.BlockSize = 128; // blocksize 
        rijndaelObject.KeySize = 128; // keysize
        rijndaelObject.Mode = CipherMode.CBC;
        rijndaelObject.Padding = PaddingMode.Zeros;
        rijndaelObject.IV = iV;
        rijndaelObject.Key = inputKey; // the key

        // Encrypt
        ICryptoTransform transform = rijndaelObject.CreateEncryptor(); // Encryption 

        // The CryptoStream writes into the fixed 32-byte array, and closing it flushes the final
        // block.
        MemoryStream mStream = new MemoryStream(result);
        CryptoStream cStream = new CryptoStream(mStream, transform, CryptoStreamMode.Write);
        cStream.Write(sourceBytes, 0, sourceBytes.Length);
        cStream.Close();

        return result;
    }
    #endregion
}
