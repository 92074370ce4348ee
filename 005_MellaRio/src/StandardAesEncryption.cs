/*
 * Derives a cipher key from a password and salt with 50,000 rounds of SHA-1, then uses it to build
 * or check a password verifier and to encrypt or decrypt streams in 16-byte blocks. The first
 * constructor takes values read from an existing header, including the verifier pair that
 * VerifyPassword checks. The second picks a key strength and a fresh salt for
 * CreateEncryptionHeader and Encrypt. Both constructors compute passwordKey once. Each operation
 * then rebuilds the shared cipher field from it through InitCipher. Encrypt writes an 8-byte
 * length header that Decrypt skips.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.Xml;

using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class StandardAesEncryption
{
    /// <summary>
    /// The second constructor maps 128, 192 and 256 to these values, and InitCipher turns them into
    /// 16-, 24- or 32-byte keys.
    /// </summary>
    private const uint AlgorithmAes128 = 0x660e;
    private const uint AlgorithmAes192 = 0x660f;
    private const uint AlgorithmAes256 = 0x6610;

    /// <summary>
    /// This is null until InitCipher runs, and each operation that uses it replaces it first.
    /// </summary>
    private sprⱠ cipher;

    private uint headerSize = 0x18;	// 24

    private uint encryptionFlags = 0x8004;

    private uint algorithmId = AlgorithmAes128;

    private uint keyLength = 0;

    private byte[] verifier;

    private byte[] verifierHash;

    /// <summary>
    /// Holds the password as UTF-16 little-endian bytes, so an 8-character password gives 16 bytes.
    /// </summary>
    private byte[] passwordBytes;

    private byte[] salt;

    private byte[] aesKey;

    /// <summary>
    /// Each constructor creates this before calling HashPassword, which hashes through this field.
    /// </summary>
    private System.Security.Cryptography.SHA1 sha1;

    /// <summary>
    /// HashPassword reassigns this on every call. Right after construction it is the same array as
    /// passwordKey.
    /// </summary>
    public byte[] PasswordHash = new byte[20];

    private byte[] passwordKey = new byte[20];

    public static void LoadEncryptionInfo(byte[] data, byte[] passwordVerifier, byte[] passwordVerifierHash, byte[] ExternalEncryptionKey, ref string password, ref uint cspAlgorithmClass, ref uint algorithmID, ref uint encryptionFlags, ref uint keyLength, ref int reserved1, ref CipherMode mode)
    {
        XmlDocument xml = new XmlDocument();
        // With a null resolver, loading does not fetch external DTDs or entities that the data
        // refers to.
        xml.XmlResolver = null;
        MemoryStream ms = new MemoryStream(data);
        xml.Load(ms);
    }

    /// <summary>
    /// Any algorithmID other than the three AES values throws, and so does an empty password. A
    /// null password throws inside GetBytes. The 50,000 hash rounds make construction slow on
    /// purpose.
    /// </summary>
    public StandardAesEncryption(string password, byte[] salt, byte[] pwVerifier, byte[] pwVerifierHash, string provider, uint cspAlgorithmClass, uint keyLength, uint encryptionFlags, uint algorithmID)
    {
        this.passwordBytes = System.Text.UnicodeEncoding.Unicode.GetBytes(password);

        if (this.passwordBytes.Length > 0 && this.passwordBytes != null)
        {
            switch (algorithmID)
            {
                case AlgorithmAes128:
                case AlgorithmAes192:
                case AlgorithmAes256:
                    algorithmId = algorithmID;

                    headerSize = cspAlgorithmClass;
                    this.keyLength = keyLength;
                    this.encryptionFlags = encryptionFlags;

                    verifier = pwVerifier;
                    verifierHash = pwVerifierHash;
                    this.salt = salt;

                    sha1 = new SHA1CryptoServiceProvider();
                    this.passwordKey = this.HashPassword(this.passwordBytes, this.salt);
                    break;
                default:
                    throw new System.ArgumentException(RecordTableEnumerator.b("", 15));
            }
        }
        else
            throw new System.ArgumentException(RecordTableEnumerator.b("", 15));

    }

    //Used when making the EncryptionInfo record
    public StandardAesEncryption(string password, int encStrength)
    {
        this.passwordBytes = System.Text.UnicodeEncoding.Unicode.GetBytes(password);
        switch (encStrength)
        {
            case 128:
                algorithmId = AlgorithmAes128;
                break;
            case 192:
                algorithmId = AlgorithmAes192;
                break;
            case 256:
                algorithmId = AlgorithmAes256;
                break;
            default:
                throw new System.ArgumentException(RecordTableEnumerator.b("", 16));
        }
        if (this.passwordBytes.Length > 0 && this.passwordBytes != null)
        {
            this.salt = Guid.NewGuid().ToByteArray();

            sha1 = new SHA1CryptoServiceProvider();
            this.passwordKey = this.HashPassword(this.passwordBytes, this.salt);
        }
        else
            throw new System.ArgumentException(RecordTableEnumerator.b("", 16));
    }

    /// <summary>
    /// Expands the 20-byte password key into 40 bytes by hashing it with a zero counter, XORing
    /// that hash into two 64-byte buffers, and hashing each buffer. The key size then decides how
    /// many of those bytes the cipher uses.
    /// </summary>
    private void InitCipher(byte[] key)
    {
        byte[] keyhash = new byte[20];
        byte[] k1 = new byte[24];
        // The last four bytes of the 24-byte buffer stay zero, so the hash covers the key followed
        // by a zero 32-bit counter.
        System.Array.Copy(key, 0, k1, 0, key.Length);
        System.Security.Cryptography.SHA1 sha = new SHA1CryptoServiceProvider();
        keyhash = sha.ComputeHash(k1);

        byte[] ipad = new byte[64];
        for (int i = 0; i < 64; i++)
            ipad[i] = 0x36;

        byte[] opad = new byte[64];
        for (int i = 0; i < 64; i++)
            opad[i] = 0x5c;

        // Only the first 20 bytes of each buffer take the hash. The other 44 keep their fill
        // value.
        for (int i = 0; i < 20; i++)
            ipad[i] ^= keyhash[i];

        for (int i = 0; i < 20; i++)
            opad[i] ^= keyhash[i];

        // Bytes 0–19 come from the inner buffer and bytes 20–39 from the outer one. A 32-byte key
        // therefore reaches 12 bytes into the second hash.
        byte[] derivedKey = new byte[40];
        System.Array.Copy(sha.ComputeHash(ipad), 0, derivedKey, 0, 20);
        System.Array.Copy(sha.ComputeHash(opad), 0, derivedKey, 20, 20);

        switch (algorithmId)
        {
            case AlgorithmAes128:
                aesKey = new byte[16];
                System.Array.Copy(derivedKey, 0, aesKey, 0, 16);
                cipher = new sprⱠ(sprⱠ.axt.ᜀ, aesKey, CipherMode.ECB);
                break;
            case AlgorithmAes192:
                aesKey = new byte[24];
                System.Array.Copy(derivedKey, 0, aesKey, 0, 24);
                cipher = new sprⱠ(sprⱠ.axt.ᜁ, aesKey, CipherMode.ECB);
                break;
            case AlgorithmAes256:
                aesKey = new byte[32];
                System.Array.Copy(derivedKey, 0, aesKey, 0, 32);
                cipher = new sprⱠ(sprⱠ.axt.ᜂ, aesKey, CipherMode.ECB);
                break;
        }
    }

    /// <summary>
    /// Runs the stored verifier through the rebuilt cipher and hashes the 16-byte result with
    /// SHA-1. It then compares that hash with the verifier hash after the cipher has also been
    /// applied to it.
    /// </summary>
    public bool VerifyPassword()
    {
        InitCipher(this.passwordKey);

        byte[] decrypted = new byte[16];
        cipher.ᜀ(verifier, decrypted);

        //compare hashs
        byte[] hash = sha1.ComputeHash(decrypted);
        cipher.ᜀ(verifierHash, verifierHash);

        // Returns false at the first difference within bytes 0 to 13.
        for (int i = 0; i < 14; i++)
            if (verifierHash[i] != hash[i])
                return false;

        return true;
    }

    /// <summary>
    /// First hashes the salt followed by the password. Then, 50,000 times, it hashes a 4-byte round
    /// counter followed by the previous 20-byte hash.
    /// </summary>
    private byte[] HashPassword(byte[] key, byte[] salt)
    {
        byte[] psk = new byte[salt.Length + key.Length];
        System.Array.Copy(salt, 0, psk, 0, salt.Length);
        System.Array.Copy(key, 0, psk, salt.Length, key.Length);
        this.PasswordHash = sha1.ComputeHash(psk);

        psk = new byte[24];
        byte[] i = new byte[4];
        for (uint iters = 0; iters < 50000; iters++)
        {
            // BitConverter writes the counter in machine byte order, so on little-endian hardware
            // round 1 hashes 01 00 00 00 and then the previous hash.
            i = System.BitConverter.GetBytes(iters);
            System.Array.Copy(i, 0, psk, 0, 4);
            System.Array.Copy(this.PasswordHash, 0, psk, 4, 20);
            this.PasswordHash = sha1.ComputeHash(psk);
        }

        return this.PasswordHash;
    }

    /// <summary>
    /// Reads the input after its header in 16-byte chunks, passes each chunk through the cipher in
    /// place, and returns the output stream rewound to the start.
    /// </summary>
    public MemoryStream Decrypt(MemoryStream dataIn)
    {
        InitCipher(this.passwordKey);
        BinaryReader br = new BinaryReader(dataIn);
        // The initial capacity rounds up to whole blocks, so a 100-byte input reserves 112 bytes.
        MemoryStream decryptedData = new MemoryStream((int)(dataIn.Length + 15) / 16 * 16);
        BinaryWriter bw = new BinaryWriter(decryptedData);

        // Skips the 8-byte length header that Encrypt writes before the blocks.
        br.BaseStream.Seek(8, SeekOrigin.Begin);
        byte[] chunk = new byte[16];
        for (int i = 0; i < (dataIn.Length + 15) / 16; i++)
        {
            br.Read(chunk, 0, 16);
            cipher.ᜀ(chunk, chunk);
            bw.Write(chunk);
        }
        // Closing the reader also closes dataIn.
        br.Close();

        decryptedData.Seek(0, SeekOrigin.Begin);
        return decryptedData;
    }

    #region EncryptionHeader
    /// <summary>
    /// Writes the fixed header fields, the algorithm id, the salt, the cipher-processed verifier
    /// and its cipher-processed SHA-1 hash. The stream comes back rewound. It needs a salt and
    /// passwordBytes, as the second constructor sets them.
    /// </summary>
    public MemoryStream CreateEncryptionHeader()
    {
        MemoryStream ms = new MemoryStream(0xf8);
        BinaryWriter bw = new BinaryWriter(ms);

        byte[] header = new byte[16];

        header[0] = 0x03; header[1] = 0x00; header[2] = 0x02; header[3] = 0x00;
        header[4] = 0x24; header[5] = 0x00; header[6] = 0x00; header[7] = 0x00;
        header[8] = 0xa4; header[9] = 0x00; header[10] = 0x00; header[11] = 0x00;
        header[12] = 0x24; header[13] = 0x00; header[14] = 0x00; header[15] = 0x00;
        bw.Write(header);

        header = new byte[16];
        // The id is stored little-endian in bytes 4–5, so 0x6610 is written as 10 66.
        header[4] = (byte)(algorithmId & 0x000000ff);
        header[5] = (byte)((algorithmId & 0x0000ff00) >> 8);
        header[8] = (byte)0x04; header[9] = (byte)0x80;
        header[12] = (byte)0x80;
        bw.Write(header);

        header = new byte[16];
        header[0] = (byte)(headerSize & 0x000000ff);
        bw.Write(header, 0, 12);

        bw.Write(System.Text.UnicodeEncoding.Unicode.GetBytes(RecordTableEnumerator.b("", 2)));

        this.HashPassword(passwordBytes, salt);
        byte[] buff = new byte[16] { 0x00, 0x11, 0x11, 0x22, 0x22, 0x32, 0x33, 0x43, 0x44, 0x54, 0x55, 0x45, 0x24, 0x3C, 0x44, 0x04 };

        header = new byte[4];
        // The length is fixed at 16, which matches the 16-byte Guid salt from the second
        // constructor.
        header[0] = 0x10; // -- Length of the salt. (16 = 0x10)
        bw.Write(header, 0, 4);
        bw.Write(salt);

        // The 20-byte hash of the plain verifier is zero-padded to 32 bytes to fill two cipher
        // blocks. The length field below still states 20.
        verifierHash = new byte[32];
        Array.Copy(sha1.ComputeHash(buff), verifierHash, 20);

        this.InitCipher(passwordKey);
        // This in-place pass overwrites the verifier, so its hash has to be taken above, first.
        cipher.ᜁ(buff, buff);
        bw.Write(buff);

        header = new byte[4];
        header[0] = 0x14; // -- Length of the verifier hash. (20 = 0x14)
        bw.Write(header, 0, 4);
        byte[] buf2 = new byte[16];
        // Each 16-byte half passes through the cipher separately via buf2 and is copied back into
        // place.
        System.Array.Copy(verifierHash, buf2, 16);
        cipher.ᜁ(buf2, buf2);
        System.Array.Copy(buf2, verifierHash, 16);
        System.Array.Copy(verifierHash, 16, buf2, 0, 16);
        cipher.ᜁ(buf2, buf2);
        System.Array.Copy(buf2, 0, verifierHash, 16, 16);
        bw.Write(verifierHash);

        bw.Seek(0, SeekOrigin.Begin);
        return ms;
    }
    #endregion

    #region Encrypt
    /// <summary>
    /// Reads from dataIn's current position, so the caller must position it at the data start. It
    /// writes an 8-byte header and then one cipher block for each 16 input bytes or part of 16.
    /// </summary>
    public MemoryStream Encrypt(MemoryStream dataIn)
    {
        InitCipher(this.passwordKey);
        BinaryReader br = new BinaryReader(dataIn);
        // This is only an initial capacity, and the stream grows as blocks are written.
        MemoryStream decryptedData = new MemoryStream((int)(dataIn.Length / 16) * 16 + 8);
        BinaryWriter bw = new BinaryWriter(decryptedData);

        byte[] header = new byte[8];
        // Stores the low 32 bits of the length little-endian and leaves the last four bytes zero,
        // so 1000 bytes give E8 03 00 00 00 00 00 00.
        header[0] = (byte)(dataIn.Length & 0x00000000000000ff);
        header[1] = (byte)((dataIn.Length & 0x000000000000ff00) >> 8);
        header[2] = (byte)((dataIn.Length & 0x0000000000ff0000) >> 16);
        header[3] = (byte)((dataIn.Length & 0x00000000ff000000) >> 24);
        bw.Write(header);

        for (int i = 0; i < (dataIn.Length + 15) / 16; i++)
        {
            // A fresh zeroed chunk pads the last block. For 1000 bytes the loop runs 63 times, and
            // the last block holds 8 data bytes followed by 8 zeros.
            byte[] chunk = new byte[16];
            br.Read(chunk, 0, 16);
            cipher.ᜁ(chunk, chunk);
            bw.Write(chunk);
        }
        // This also closes dataIn, so the caller cannot read it again.
        br.Close();

        decryptedData.Seek(0, SeekOrigin.Begin);
        return decryptedData;
    }
    #endregion
}
