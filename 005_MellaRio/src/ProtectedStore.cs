/*
 * Opens a password-protected package: the constructor reads salts and encrypted key material from
 * an XML descriptor and stretches the supplied password bytes into a 20-byte SHA-1 key. IsValid
 * checks that key against the stored verifier, and OpenPayload uses it to unwrap a 16-byte AES key
 * and decrypt a stream from the storage in 4096-byte segments. The derived key and the decoded
 * attributes live in instance fields, so the constructor must finish before either instance method
 * is called. VerifyHashChain is a separate static check of a password against a salted, iterated
 * hash and uses no instance state.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class ProtectedStore
{
    private CompoundStorage storage;
    /// <summary>
    /// Result of the password stretching; the constructor replaces this array with the 20-byte
    /// output of the final SHA-1 round.
    /// </summary>
    internal byte[] derivedKey = new byte[20];
    /// <summary>
    /// Salt of the payload key data; OpenPayload copies its first 16 bytes into every segment IV
    /// computation, so a shorter decoded value makes decryption fail.
    /// </summary>
    private byte[] keyDataSalt = new byte[16];
    /// <summary>
    /// Salt of the password key encryptor, used both as the stretching salt and as the CBC IV when
    /// decrypting the verifier and unwrapping the key.
    /// </summary>
    private byte[] passwordSalt = new byte[16];
    private byte[] encryptedVerifierHashInput = new byte[16];
    /// <summary>
    /// Starts empty and is filled by the constructor; IsValid compares it against a freshly
    /// computed 32-byte value.
    /// </summary>
    private byte[] encryptedVerifierHashValue = new byte[0];
    private byte[] encryptedKeyValue = new byte[16];

    /// <summary>
    /// Returns true only when the named algorithm, applied to the salt followed by the UTF-16LE
    /// password and then re-hashed spinCount times, reproduces expectedHash byte for byte. Unlike
    /// the constructor's chain, each round hashes the previous digest followed by the 4-byte
    /// counter.
    /// </summary>
    internal static bool VerifyHashChain(string password, string algorithmName, byte[] expectedHash, byte[] salt, int spinCount)
    {
        int key = 10;
        byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
        HashAlgorithm hashAlgorithm = null;
        string name = algorithmName;
        if (name != null)
        {
            if (name == RecordTableEnumerator.b("", key))
            {
                hashAlgorithm = new SHA256Managed();
            }
            else if (name == RecordTableEnumerator.b("", key))
            {
                hashAlgorithm = new SHA1Managed();
            }
            else if (name == RecordTableEnumerator.b("", key))
            {
                hashAlgorithm = new SHA512Managed();
            }
        }
        // A null or unrecognised algorithm name leaves hashAlgorithm null, so the method returns
        // false.
        if (hashAlgorithm == null)
        {
            return false;
        }
        byte[] buffer = new byte[salt.Length + passwordBytes.Length];
        Array.Copy(salt, buffer, salt.Length);
        Array.Copy(passwordBytes, 0, buffer, salt.Length, passwordBytes.Length);
        byte[] hash = hashAlgorithm.ComputeHash(buffer);
        // A digest size that differs from expectedHash fails early, for example 32 bytes from
        // SHA-256 against a 20-byte expected value. This check also keeps the comparison loop
        // below from reading past the end of expectedHash.
        if (hash.Length != expectedHash.Length)
        {
            return false;
        }
        // Holds the digest plus a 4-byte little-endian counter, e.g. 36 bytes for SHA-256; a
        // spinCount of zero or less skips the loop and compares the initial digest.
        byte[] iterationBuffer = new byte[hash.Length + 4];
        for (int i = 0; i < spinCount; i++)
        {
            Array.Copy(hash, iterationBuffer, hash.Length);
            Array.Copy(BitConverter.GetBytes(i), 0, iterationBuffer, hash.Length, 4);
            hash = hashAlgorithm.ComputeHash(iterationBuffer);
        }
        bool result = true;
        for (int j = 0; j < hash.Length; j++)
        {
            if (hash[j] != expectedHash[j])
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Parses the XML descriptor and derives derivedKey from password, which is hashed as the given
    /// bytes with no text encoding applied here. A missing element or attribute makes the lookup
    /// return null and the following access throw; malformed Base64 throws FormatException.
    /// </summary>
    internal ProtectedStore(CompoundStorage storage, byte[] encryptionInfo, byte[] password)
    {
        int key = 18;
        this.storage = storage;
        XmlDocument document = new XmlDocument();
        // With no resolver, external resources referenced by the XML are not fetched while
        // loading.
        document.XmlResolver = null;
        MemoryStream infoStream = new MemoryStream(encryptionInfo);
        // The first 8 bytes of encryptionInfo come before the XML and are skipped.
        infoStream.Position = 8L;
        document.Load(infoStream);
        XmlNode root = document.DocumentElement;
        XmlAttribute keyDataSaltAttribute = root[RecordTableEnumerator.b("", key)].Attributes[RecordTableEnumerator.b("", key)];
        keyDataSalt = Convert.FromBase64String(keyDataSaltAttribute.Value);
        XmlNode keyEncryptors = root[RecordTableEnumerator.b("", key)];
        // The encrypted key element sits two levels below the key encryptors element; its four
        // attributes supply the salt, the verifier input, the verifier value and the wrapped key.
        XmlNode encryptedKey = keyEncryptors[RecordTableEnumerator.b("", key)][RecordTableEnumerator.b("", key)];
        XmlAttribute saltAttribute = encryptedKey.Attributes[RecordTableEnumerator.b("", key)];
        passwordSalt = Convert.FromBase64String(saltAttribute.Value);
        XmlAttribute hashInputAttribute = encryptedKey.Attributes[RecordTableEnumerator.b("", key)];
        encryptedVerifierHashInput = Convert.FromBase64String(hashInputAttribute.Value);
        XmlAttribute hashValueAttribute = encryptedKey.Attributes[RecordTableEnumerator.b("", key)];
        encryptedVerifierHashValue = Convert.FromBase64String(hashValueAttribute.Value);
        XmlAttribute keyValueAttribute = encryptedKey.Attributes[RecordTableEnumerator.b("", key)];
        encryptedKeyValue = Convert.FromBase64String(keyValueAttribute.Value);
        SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
        byte[] buffer = new byte[passwordSalt.Length + password.Length];
        byte[] iterationBuffer = new byte[24];
        Array.Copy(passwordSalt, buffer, passwordSalt.Length);
        Array.Copy(password, 0, buffer, passwordSalt.Length, password.Length);
        // The initial key is SHA-1 of the salt followed by the password bytes.
        derivedKey = sha1.ComputeHash(buffer);
        // Each of the 100000 rounds hashes a 24-byte buffer: the 4-byte little-endian round
        // number, then the previous 20-byte digest.
        for (int i = 0; i < 100000; i++)
        {
            Array.Copy(BitConverter.GetBytes(i), iterationBuffer, 4);
            Array.Copy(derivedKey, 0, iterationBuffer, 4, 20);
            derivedKey = sha1.ComputeHash(iterationBuffer);
        }
    }

    /// <summary>
    /// Derives a 16-byte AES key as the first 16 bytes of SHA-1 over hashKey followed by the 8-byte
    /// blockKey array. It then decrypts encryptedInput in CBC mode with the given IV and returns
    /// the 20-byte SHA-1 of the decrypted bytes rather than the plaintext.
    /// </summary>
    private byte[] DecryptVerifierHash(byte[] hashKey, byte[] iv, byte[] encryptedInput)
    {
        byte[] blockKey = new byte[8];
        SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
        byte[] buffer = new byte[hashKey.Length + blockKey.Length];
        Array.Copy(hashKey, buffer, hashKey.Length);
        Array.Copy(blockKey, 0, buffer, hashKey.Length, blockKey.Length);
        byte[] aesKey = new byte[16];
        Array.Copy(sha1.ComputeHash(buffer), aesKey, 16);
        byte[] decrypted = new byte[encryptedInput.Length];
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.BlockSize = 128;
        rijndael.KeySize = 128;
        rijndael.Mode = CipherMode.CBC;
        rijndael.Padding = PaddingMode.Zeros;
        rijndael.IV = iv;
        rijndael.Key = aesKey;
        ICryptoTransform transform = rijndael.CreateDecryptor();
        MemoryStream input = new MemoryStream(encryptedInput);
        CryptoStream cryptoStream = new CryptoStream(input, transform, CryptoStreamMode.Read);
        cryptoStream.Read(decrypted, 0, encryptedInput.Length);
        cryptoStream.Close();
        return sha1.ComputeHash(decrypted);
    }

    /// <summary>
    /// Uses the same key derivation as DecryptVerifierHash but encrypts. verifierHash is copied
    /// into a 32-byte buffer whose tail stays zero, so a 20-byte SHA-1 value fills two AES blocks
    /// and the result is 32 bytes.
    /// </summary>
    private byte[] EncryptVerifierHash(byte[] hashKey, byte[] iv, byte[] verifierHash)
    {
        byte[] blockKey = new byte[8];
        SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
        byte[] buffer = new byte[hashKey.Length + blockKey.Length];
        Array.Copy(hashKey, buffer, hashKey.Length);
        Array.Copy(blockKey, 0, buffer, hashKey.Length, blockKey.Length);
        byte[] aesKey = new byte[16];
        Array.Copy(sha1.ComputeHash(buffer), aesKey, 16);
        byte[] plain = new byte[32];
        byte[] encrypted = new byte[32];
        Array.Copy(verifierHash, plain, verifierHash.Length);
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.BlockSize = 128;
        rijndael.KeySize = 128;
        rijndael.Mode = CipherMode.CBC;
        rijndael.Padding = PaddingMode.Zeros;
        rijndael.IV = iv;
        rijndael.Key = aesKey;
        ICryptoTransform transform = rijndael.CreateEncryptor();
        MemoryStream output = new MemoryStream(encrypted);
        CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
        cryptoStream.Write(plain, 0, plain.Length);
        cryptoStream.Close();
        return encrypted;
    }

    /// <summary>
    /// Returns true when re-encrypting the hash of the decrypted verifier input reproduces the
    /// stored encrypted verifier value, which shows that derivedKey came from the right password.
    /// The comparison covers all 32 computed bytes.
    /// </summary>
    internal bool IsValid()
    {
        byte[] verifierHash = DecryptVerifierHash(derivedKey, passwordSalt, encryptedVerifierHashInput);
        byte[] encryptedHash = EncryptVerifierHash(derivedKey, passwordSalt, verifierHash);
        bool result = true;
        for (int i = 0; i < encryptedHash.Length; i++)
        {
            if (encryptedHash[i] != encryptedVerifierHashValue[i])
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Unwraps the package key and decrypts the payload into a new MemoryStream positioned at 0.
    /// The key that unwraps encryptedKeyValue is the first 16 bytes of SHA-1 over derivedKey
    /// followed by an 8-byte block, with passwordSalt as the IV.
    /// </summary>
    internal Stream OpenPayload()
    {
        int key = 12;
        SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
        byte[] buffer = new byte[28];
        Array.Copy(derivedKey, buffer, 20);
        Array.Copy(new byte[8], 0, buffer, 20, 8);
        byte[] hash = sha1.ComputeHash(buffer);
        buffer = new byte[16];
        Array.Copy(hash, buffer, 16);
        byte[] packageKey = new byte[16];
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.BlockSize = 128;
        rijndael.KeySize = 128;
        rijndael.Mode = CipherMode.CBC;
        rijndael.Padding = PaddingMode.Zeros;
        rijndael.IV = passwordSalt;
        rijndael.Key = buffer;
        ICryptoTransform transform = rijndael.CreateDecryptor();
        MemoryStream input = new MemoryStream(encryptedKeyValue);
        CryptoStream cryptoStream = new CryptoStream(input, transform, CryptoStreamMode.Read);
        cryptoStream.Read(packageKey, 0, 16);
        cryptoStream.Close();
        MemoryStream package = storage.lyq().wkh(RecordTableEnumerator.b("", key));
        long length = package.Length;
        long position = 0L;
        MemoryStream result = new MemoryStream((int)package.Length);
        byte[] encryptedBlock = new byte[4096];
        byte[] decryptedBlock = new byte[4096];
        package.Position = 8L;
        buffer = new byte[20];
        byte[] iv = new byte[16];
        try
        {
            // Each 4096-byte segment gets its own IV: the first 16 bytes of SHA-1 over
            // keyDataSalt's first 16 bytes followed by the first 4 bytes of BitConverter's form of
            // the segment index (its low-order bytes on a little-endian platform). For example,
            // position 8192 gives index 2. The first 8 stream bytes were skipped, so the bound is
            // the length minus 8.
            while (position < length - 8L)
            {
                Array.Copy(keyDataSalt, buffer, 16);
                Array.Copy(BitConverter.GetBytes(position / 4096L), 0, buffer, 16, 4);
                Array.Copy(sha1.ComputeHash(buffer), iv, 16);
                rijndael.IV = iv;
                rijndael.Key = packageKey;
                transform = rijndael.CreateDecryptor();
                // The last segment may be shorter than 4096 bytes. Exactly count decrypted bytes
                // are written, so the output is as long as the ciphertext after the 8-byte prefix,
                // padding included.
                int count = package.Read(encryptedBlock, 0, 4096);
                input = new MemoryStream(encryptedBlock);
                cryptoStream = new CryptoStream(input, transform, CryptoStreamMode.Read);
                cryptoStream.Read(decryptedBlock, 0, count);
                result.Write(decryptedBlock, 0, count);
                cryptoStream.Close();
                position += count;
            }
        }
        catch (Exception)
        {
            // Any exception raised inside the loop is reported as a DecryptionFailed
            // FormulaException.
            throw new FormulaException(ErrorCode3.DecryptionFailed, RecordTableEnumerator.b("", key));
        }
        result.Position = 0L;
        return result;
    }
}
