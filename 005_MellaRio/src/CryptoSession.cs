/*
 * Derives an AES key from a password and salt, then uses it to check a stored password verifier,
 * to write an encryption header and to run streams through the cipher in 16-byte ECB blocks. Both
 * constructors turn the UTF-16 password and the salt into baseHash through 50,000 rounds of SHA-1.
 * Each public operation calls DeriveKey first, so cipher is rebuilt from baseHash before it is
 * used. The first constructor takes verifier data read from an existing header. The second makes a
 * fresh random salt for writing, which BuildHeaderStream records along with a verifier encrypted
 * under the same key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class CryptoSession
{
    private const uint AlgorithmAes128 = 0x660E;
    private const uint AlgorithmAes192 = 0x660F;
    private const uint AlgorithmAes256 = 0x6610;

    private uint keySize;
    private byte[] encryptedVerifier;
    private byte[] encryptedVerifierHash;
    private byte[] passwordBytes;
    private byte[] salt;
    private byte[] derivedKey;
    private BlockCipher cipher;
    private SHA1 sha1;

    /// <summary>
    /// Set by every DeriveHash call to that call's final 20-byte result.
    /// </summary>
    public byte[] IntermediateHash = new byte[20];
    private byte[] baseHash = new byte[20];
    private uint providerType = 24u;
    private uint hashAlgorithm = 0x8004;
    private uint algorithm = AlgorithmAes128;

    public static void LoadXmlPart(byte[] data, byte[] saltValue, byte[] verifier, byte[] verifierHash, ref string providerName, ref uint provider, ref uint size, ref uint hash, ref uint algorithmId, ref int spinCount, ref CipherMode mode)
    {
        XmlDocument document = new XmlDocument();
        // With no resolver, the loaded document cannot fetch external DTDs or entities.
        document.XmlResolver = null;
        MemoryStream stream = new MemoryStream(data);
        document.Load(stream);
    }

    /// <summary>
    /// Rebuilds a session from header values read from existing data. Only the three AES algorithm
    /// ids are accepted; an empty password or any other id throws ArgumentException before any
    /// hashing is done.
    /// </summary>
    public CryptoSession(string password, byte[] saltValue, byte[] verifier, byte[] verifierHash, string providerName, uint provider, uint size, uint hash, uint algorithmId)
    {
        passwordBytes = Encoding.Unicode.GetBytes(password);
        if (passwordBytes == null || passwordBytes.Length < 1)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 0));
        }

        switch (algorithmId)
        {
            case AlgorithmAes128:
            case AlgorithmAes192:
            case AlgorithmAes256:
                algorithm = algorithmId;
                providerType = provider;
                keySize = size;
                hashAlgorithm = hash;
                encryptedVerifier = verifier;
                encryptedVerifierHash = verifierHash;
                salt = saltValue;
                sha1 = new SHA1CryptoServiceProvider();
                baseHash = DeriveHash(passwordBytes, salt);
                return;
            default:
                throw new ArgumentException(RecordTableEnumerator.b("", 0));
        }
    }

    /// <summary>
    /// Starts a session for writing new encrypted data. keyBits must be 128, 192 or 256, and the
    /// salt is the 16 bytes of a new random Guid. The size check runs before the empty-password
    /// check, so a bad size is reported first.
    /// </summary>
    public CryptoSession(string password, int keyBits)
    {
        passwordBytes = Encoding.Unicode.GetBytes(password);
        switch (keyBits)
        {
            case 128:
                algorithm = AlgorithmAes128;
                break;
            case 192:
                algorithm = AlgorithmAes192;
                break;
            case 256:
                algorithm = AlgorithmAes256;
                break;
            default:
                throw new ArgumentException(RecordTableEnumerator.b("", 14));
        }

        if (passwordBytes == null || passwordBytes.Length < 1)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 14));
        }

        salt = Guid.NewGuid().ToByteArray();
        sha1 = new SHA1CryptoServiceProvider();
        baseHash = DeriveHash(passwordBytes, salt);
    }

    /// <summary>
    /// Expands a 20-byte hash into the AES key. The hash plus four zero bytes is hashed, and that
    /// digest is XORed into 64 bytes of 0x36 and into 64 bytes of 0x5C. The SHA-1 of each gives 40
    /// bytes of key material. AES-256, for example, takes all 20 bytes of the first digest and 12
    /// of the second. The hash must be at most 24 bytes, or Array.Copy throws.
    /// </summary>
    private void DeriveKey(byte[] hash)
    {
        byte[] blockHash = new byte[20];
        byte[] block = new byte[24];
        Array.Copy(hash, 0, block, 0, hash.Length);
        SHA1 hasher = new SHA1CryptoServiceProvider();
        blockHash = hasher.ComputeHash(block);

        byte[] inner = new byte[64];
        for (int e = 0; e < 64; e++)
        {
            inner[e] = 0x36;
        }
        for (int g = 0; g < 20; g++)
        {
            inner[g] ^= blockHash[g];
        }

        byte[] outer = new byte[64];
        for (int l = 0; l < 64; l++)
        {
            outer[l] = 0x5C;
        }
        for (int n = 0; n < 20; n++)
        {
            outer[n] ^= blockHash[n];
        }

        byte[] keyMaterial = new byte[40];
        Array.Copy(hasher.ComputeHash(inner), 0, keyMaterial, 0, 20);
        Array.Copy(hasher.ComputeHash(outer), 0, keyMaterial, 20, 20);

        // Only the algorithm field picks the key length; keySize is not read here.
        switch (algorithm)
        {
            case AlgorithmAes128:
                derivedKey = new byte[16];
                Array.Copy(keyMaterial, 0, derivedKey, 0, 16);
                cipher = new BlockCipher(BlockCipher.du.Aes128, derivedKey, CipherMode.ECB);
                return;
            case AlgorithmAes192:
                derivedKey = new byte[24];
                Array.Copy(keyMaterial, 0, derivedKey, 0, 24);
                cipher = new BlockCipher(BlockCipher.du.Aes192, derivedKey, CipherMode.ECB);
                return;
            case AlgorithmAes256:
                derivedKey = new byte[32];
                Array.Copy(keyMaterial, 0, derivedKey, 0, 32);
                cipher = new BlockCipher(BlockCipher.du.Aes256, derivedKey, CipherMode.ECB);
                return;
        }
    }

    /// <summary>
    /// Runs the stored verifier through akqj and hashes the 16-byte result with SHA-1. That hash is
    /// compared with the stored verifier hash after the same akqj call, so a key derived from
    /// another password gives a mismatch.
    /// </summary>
    public bool VerifyPassword()
    {
        DeriveKey(baseHash);
        byte[] verifier = new byte[16];
        cipher.akqj(encryptedVerifier, verifier);
        byte[] verifierHash = sha1.ComputeHash(verifier);
        // Works in place, so after this call the field no longer holds the bytes passed to the
        // constructor.
        cipher.akqj(encryptedVerifierHash, encryptedVerifierHash);
        // Only the first 14 of the 20 hash bytes are compared.
        for (int c = 0; c < 14; c++)
        {
            if (encryptedVerifierHash[c] != verifierHash[c])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Computes SHA-1 of the salt followed by the password. It then, 50,000 times, hashes a 24-byte
    /// buffer holding the round counter followed by the previous hash. The counter bytes come from
    /// BitConverter and so follow the machine's byte order, which is little-endian on common
    /// platforms.
    /// </summary>
    private byte[] DeriveHash(byte[] password, byte[] saltValue)
    {
        byte[] buffer = new byte[password.Length + saltValue.Length];
        Array.Copy(saltValue, 0, buffer, 0, saltValue.Length);
        Array.Copy(password, 0, buffer, saltValue.Length, password.Length);
        IntermediateHash = sha1.ComputeHash(buffer);

        // Reused every round; each round overwrites all 24 bytes.
        buffer = new byte[24];
        byte[] counter = new byte[4];
        for (uint c = 0u; c < 50000u; c++)
        {
            counter = BitConverter.GetBytes(c);
            Array.Copy(counter, 0, buffer, 0, 4);
            Array.Copy(IntermediateHash, 0, buffer, 4, 20);
            IntermediateHash = sha1.ComputeHash(buffer);
        }
        return IntermediateHash;
    }

    /// <summary>
    /// Skips the first 8 bytes of input, where EncryptStreamWithLength puts its length prefix, and
    /// passes the rest through akqj, the same call VerifyPassword applies to stored data. The block
    /// count still comes from the full input length, including those 8 bytes.
    /// </summary>
    public MemoryStream EncryptStream(MemoryStream input)
    {
        DeriveKey(baseHash);
        BinaryReader reader = new BinaryReader(input);
        // Capacity rounds up to whole 16-byte blocks: a 40-byte input gives (40+15)/16 = 3 blocks,
        // or 48 bytes.
        MemoryStream output = new MemoryStream((int)((input.Length + 15L) / 16L) * 16);
        BinaryWriter writer = new BinaryWriter(output);
        reader.BaseStream.Seek(8L, SeekOrigin.Begin);
        byte[] block = new byte[16];
        for (int e = 0; e < (input.Length + 15L) / 16L; e++)
        {
            reader.Read(block, 0, 16);
            cipher.akqj(block, block);
            writer.Write(block);
        }
        // Closing the reader also closes input, so the caller cannot reuse that stream.
        reader.Close();
        output.Seek(0L, SeekOrigin.Begin);
        return output;
    }

    /// <summary>
    /// Writes the header in this order: fixed fields with the algorithm id and provider type, a
    /// Unicode name, the salt size and salt, a fixed 16-byte verifier encrypted with akqk, and the
    /// verifier's 20-byte SHA-1 hash padded to 32 bytes and encrypted.
    /// </summary>
    public MemoryStream BuildHeaderStream()
    {
        MemoryStream stream = new MemoryStream(248);
        BinaryWriter writer = new BinaryWriter(stream);

        byte[] buffer = new byte[16];
        buffer[0] = 3;
        buffer[2] = 2;
        buffer[4] = 36;
        buffer[8] = 164;
        buffer[12] = 36;
        writer.Write(buffer);

        buffer = new byte[16];
        // Only the low two bytes of algorithm are written, little-endian; every AES id here fits
        // in two bytes.
        buffer[4] = (byte)(algorithm & 255u);
        buffer[5] = (byte)((algorithm & 65280u) >> 8);
        buffer[8] = 4;
        buffer[9] = 128;
        buffer[12] = 128;
        writer.Write(buffer);

        buffer = new byte[16];
        buffer[0] = (byte)(providerType & 255u);
        writer.Write(buffer, 0, 12);

        buffer = new byte[16];
        writer.Write(Encoding.Unicode.GetBytes(RecordTableEnumerator.b("", 17)));
        // The return value is discarded. With password and salt unchanged, the key below still
        // comes from baseHash.
        DeriveHash(passwordBytes, salt);

        byte[] verifier = new byte[] { 0, 17, 17, 34, 34, 50, 51, 67, 68, 84, 85, 69, 36, 60, 68, 4 };
        buffer = new byte[4];
        buffer[0] = 16;
        // Salt size 16 as a 4-byte little-endian count, matching the Guid salt made by the second
        // constructor.
        writer.Write(buffer, 0, 4);
        writer.Write(salt);

        // Sized at 32 so the 20-byte hash, zero-padded, fills exactly two cipher blocks.
        encryptedVerifierHash = new byte[32];
        // The hash is taken from the plain verifier, before the next lines encrypt it in place.
        Array.Copy(sha1.ComputeHash(verifier), encryptedVerifierHash, 20);
        DeriveKey(baseHash);
        cipher.akqk(verifier, verifier);
        writer.Write(verifier);

        buffer = new byte[4];
        buffer[0] = 20;
        writer.Write(buffer, 0, 4);

        // Each 16-byte half is encrypted on its own through a temporary buffer, as ECB works block
        // by block.
        byte[] half = new byte[16];
        Array.Copy(encryptedVerifierHash, half, 16);
        cipher.akqk(half, half);
        Array.Copy(half, encryptedVerifierHash, 16);
        Array.Copy(encryptedVerifierHash, 16, half, 0, 16);
        cipher.akqk(half, half);
        Array.Copy(half, 0, encryptedVerifierHash, 16, 16);
        writer.Write(encryptedVerifierHash);

        writer.Seek(0, SeekOrigin.Begin);
        return stream;
    }

    /// <summary>
    /// Writes an 8-byte length prefix, then the input in 16-byte blocks passed through akqk. Input
    /// is read from its current position, so it should be at 0.
    /// </summary>
    public MemoryStream EncryptStreamWithLength(MemoryStream input)
    {
        DeriveKey(baseHash);
        BinaryReader reader = new BinaryReader(input);
        // This capacity rounds down, but the MemoryStream grows as blocks are written.
        MemoryStream output = new MemoryStream((int)(input.Length / 16L) * 16 + 8);
        BinaryWriter writer = new BinaryWriter(output);

        byte[] block = new byte[8];
        // Holds the low four bytes of the length, little-endian: 0x012345 gives 45 23 01 00. Bytes
        // 4 to 7 stay zero.
        block[0] = (byte)(input.Length & 255L);
        block[1] = (byte)((input.Length & 65280L) >> 8);
        block[2] = (byte)((input.Length & 16711680L) >> 16);
        block[3] = (byte)((input.Length & 4278190080L) >> 24);
        writer.Write(block);

        for (int e = 0; e < (input.Length + 15L) / 16L; e++)
        {
            // A fresh buffer each round means a short final read leaves the rest of that block
            // zero; 40 bytes give three blocks, with 8 zero bytes at the end.
            block = new byte[16];
            reader.Read(block, 0, 16);
            cipher.akqk(block, block);
            writer.Write(block);
        }
        // This also closes input.
        reader.Close();
        output.Seek(0L, SeekOrigin.Begin);
        return output;
    }
}
