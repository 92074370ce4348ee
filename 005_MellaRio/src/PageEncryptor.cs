using System;
using System.Security.Cryptography;

internal class PageEncryptor
{
    public byte[] DerivedKey;
    public byte[] LastHash = new byte[20];
    internal uint FormatVersion;
    private uint formatFlags, hashAlgorithmId, cipherAlgorithmId;

    internal uint KeySizeBits;
    internal string EncryptionType;

    internal SHA1 Sha1Hasher;

    private bool useFallback;

    internal CipherContext Cipher;

    internal byte[] Salt;
    internal byte[] EncryptedKey;
    internal byte[] Digest;

    private uint encryptPosition = 0;
    private uint decryptPosition = 0;

    internal static PageEncryptor Create(string password, CipherDirection direction, int keySize)
    {
        byte[] salt = new byte[16];
        byte[] verifier = new byte[16];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(salt);
            rng.GetBytes(verifier);
        }
        String encryptionType = "";
        if (direction == CipherDirection.Standard)
            encryptionType = "Standard";
        else if (direction == CipherDirection.Strong)
            encryptionType = "Strong";

        PageEncryptor encryptor = new PageEncryptor(password, salt, encryptionType, 1u, 0u, Sha1AlgorithmId, Rc4AlgorithmId, (uint)keySize);
        encryptor.Salt = new byte[16];
        System.Array.Copy(salt, encryptor.Salt, 16);
        encryptor.EncryptedKey = new byte[16];
        encryptor.Digest = new byte[20];
        encryptor.PrepareBlock(0);

        StreamCipher.TransformSpanFallback(encryptor.Cipher, verifier, 0, 16, encryptor.EncryptedKey, 0, 16);
        System.Array.Copy(encryptor.Sha1Hasher.ComputeHash(verifier), encryptor.Digest, 20);
        StreamCipher.TransformSpanFallback(encryptor.Cipher, encryptor.Digest, 0, 20, encryptor.Digest, 0, 20);

        return encryptor;
    }

    const uint Sha1AlgorithmId = 0x8004, Rc4AlgorithmId = 0x6801;
    public PageEncryptor(string password, byte[] salt, string encryptionType, uint version, uint flags, uint hashAlgorithm, uint cipherAlgorithm, uint keySizeBits)
    {
        byte[] byteHTMLUnicode;

        // parameter validation
        if (password == null || password.Length == 0) throw new ArgumentException("invalid " + "password");
        if (password.Length > 15) throw new ArgumentException("Password exceeds maximum length");
        byteHTMLUnicode = System.Text.Encoding.Unicode.GetBytes(password);

        FormatVersion = version; formatFlags = flags; hashAlgorithmId = hashAlgorithm; cipherAlgorithmId = cipherAlgorithm; KeySizeBits = keySizeBits; EncryptionType = encryptionType;
        Sha1Hasher = new SHA1CryptoServiceProvider();

        DerivedKey = ComputeKeyedHash(byteHTMLUnicode, salt);
        Cipher = StreamCipher.BuildContext(CipherAlgorithm.Rc4, CipherChaining.Stream);
        if (DerivedKey == null) throw new ArgumentException("initialization of encryptor failed");
        if (EncryptionType.Equals("Standard"))
            useFallback = true;
        else if (EncryptionType.Equals("Strong") || EncryptionType.Equals("Agile"))
            useFallback = true;
        else
            useFallback = false;
    }

    public void Reset()
    {
        encryptPosition = 0;
        decryptPosition = 0;
    }

    public byte[] ComputeKeyedHash(byte[] data, byte[] salt)
    {
        byte[] ret = new byte[data.Length + salt.Length];

        System.Array.Copy(salt, 0, ret, 0, salt.Length);
        System.Array.Copy(data, 0, ret, salt.Length, data.Length);

        LastHash = Sha1Hasher.ComputeHash(ret);
        return LastHash;
    }

    internal bool PrepareBlock(uint block)
    {
        byte[] blockBytes = new byte[4];
        blockBytes[0] = (byte)((block & 0x000000ff));
        blockBytes[1] = (byte)((block & 0x0000ff00) >> 8);
        blockBytes[2] = (byte)((block & 0x00ff0000) >> 16);
        blockBytes[3] = (byte)((block & 0xff000000) >> 24);

        byte[] temp = new byte[4 + DerivedKey.Length];
        System.Array.Copy(DerivedKey, 0, temp, 0, DerivedKey.Length);
        System.Array.Copy(blockBytes, 0, temp, DerivedKey.Length, 4);

        var hash = Sha1Hasher.ComputeHash(temp);
        var final = new byte[20];
        System.Array.Copy(hash, 0, final, 0, KeySizeBits / 8);

        if (useFallback)
            StreamCipher.TransformFallback(Cipher, CipherOperation.SetKey, final, KeySizeBits / 8, null, 0);
        else
            StreamCipher.Transform(Cipher, CipherOperation.SetKey, final, KeySizeBits / 8, null, 0);

        return true;
    }

    internal bool VerifyHash(byte[] verifier, byte[] verifierHash)
    {
        uint length = 16;
        this.PrepareBlock(0);

        StreamCipher.TransformSpan(Cipher, verifier, 0, length, verifier, 0, length);
        byte[] hash = new byte[20];

        hash = Sha1Hasher.ComputeHash(verifier);

        StreamCipher.TransformSpan(Cipher, verifierHash, 0, 20, verifierHash, 0, 20);
        return BitConverter.ToString(verifierHash).Equals(BitConverter.ToString(hash));
    }

    internal byte[] EncryptAt(byte[] data, uint position)
    {
        uint size = position - encryptPosition;
        uint blockPosition = position;
        uint count = (uint)data.Length;
        byte[] secretKey;

        if (position % 1024 == size)
            this.PrepareBlock(position >> 10);

        if (size + encryptPosition % 1024 <= 1024)
        {
            secretKey = new byte[size];
            for (var i = 0; i < secretKey.Length; i++)
            {
                secretKey[i] = (byte)0xCC;
            }

            StreamCipher.TransformSpan(Cipher, secretKey, 0, (uint)secretKey.Length, secretKey, 0, (uint)secretKey.Length);
        }
        else
        {
            secretKey = new byte[1024 - encryptPosition % 1024];
            for (var i = 0; i < secretKey.Length; i++)
            {
                secretKey[i] = (byte)0xCC;
            }

            StreamCipher.TransformSpan(Cipher, secretKey, 0, (uint)secretKey.Length, secretKey, 0, (uint)secretKey.Length);
            this.PrepareBlock(position >> 10);

            secretKey = new byte[position % 1024];
            for (var i = 0; i < secretKey.Length; i++)
            {
                secretKey[i] = (byte)0xCC;
            }

            StreamCipher.TransformSpan(Cipher, secretKey, 0, (uint)secretKey.Length, secretKey, 0, (uint)secretKey.Length);
        }

        if (position % 1024 + count < 1024)
        {
            var encryptedBytes = new byte[count];
            for (var i = 0; i < count; i++)
            {
                encryptedBytes[i] = data[i];
            }

            if (position % 1024 == 0)
                this.PrepareBlock(position >> 10);

            StreamCipher.TransformSpan(Cipher, encryptedBytes, 0, (uint)encryptedBytes.Length, encryptedBytes, 0, (uint)encryptedBytes.Length);
            encryptPosition = position + count;
            return encryptedBytes;
        }

        uint offSet = 1024 - position % 1024;
        uint rest = count - offSet;
        var chunk = new byte[offSet];
        var result = new byte[count];
        for (var i = 0; i < offSet; i++)
        {
            chunk[i] = data[i];
        }

        StreamCipher.TransformSpan(Cipher, chunk, 0, (uint)chunk.Length, chunk, 0, (uint)chunk.Length);
        System.Array.Copy(chunk, 0, result, 0, (int)offSet);
        blockPosition = blockPosition + offSet;

        while (rest > 0)
        {
            this.PrepareBlock(blockPosition >> 10);

            uint per = rest;
            if (per > 1024)
                per = 1024;

            chunk = new byte[per];
            for (var i = 0; i < per; i++)
            {
                chunk[i] = data[offSet + i];
            }

            StreamCipher.TransformSpan(Cipher, chunk, 0, (uint)chunk.Length, chunk, 0, (uint)chunk.Length);
            System.Array.Copy(chunk, 0, result, (int)offSet, (int)per);
            rest = rest - per;
            blockPosition = blockPosition + per;
            offSet = offSet + per;
        }

        encryptPosition = position + count;
        return result;
    }

    internal byte[] DecryptAt(byte[] data, uint position)
    {
        uint size = position - decryptPosition;
        uint blockPosition = position;
        uint count = (uint)data.Length;
        byte[] secretKey;

        if (position % 1024 == size)
            this.PrepareBlock(position >> 10);

        if (size + decryptPosition % 1024 <= 1024)
        {
            secretKey = new byte[size];
            for (var i = 0; i < secretKey.Length; i++)
            {
                secretKey[i] = (byte)0xCC;
            }

            StreamCipher.TransformSpan(Cipher, secretKey, 0, (uint)secretKey.Length, secretKey, 0, (uint)secretKey.Length);
        }
        else
        {
            secretKey = new byte[1024 - decryptPosition % 1024];
            for (var i = 0; i < secretKey.Length; i++)
            {
                secretKey[i] = (byte)0xCC;
            }

            StreamCipher.TransformSpan(Cipher, secretKey, 0, (uint)secretKey.Length, secretKey, 0, (uint)secretKey.Length);
            this.PrepareBlock(position >> 10);

            secretKey = new byte[position % 1024];
            for (var i = 0; i < secretKey.Length; i++)
            {
                secretKey[i] = (byte)0xCC;
            }

            StreamCipher.TransformSpan(Cipher, secretKey, 0, (uint)secretKey.Length, secretKey, 0, (uint)secretKey.Length);
        }

        if (position % 1024 + count < 1024)
        {
            var decryptedBytes = new byte[count];
            for (var i = 0; i < count; i++)
            {
                decryptedBytes[i] = data[i];
            }

            if (position % 1024 == 0)
                this.PrepareBlock(position >> 10);

            StreamCipher.TransformSpan(Cipher, decryptedBytes, 0, (uint)decryptedBytes.Length, decryptedBytes, 0, (uint)decryptedBytes.Length);
            decryptPosition = position + count;
            return decryptedBytes;
        }

        uint offSet = 1024 - position % 1024;
        uint rest = count - offSet;
        var chunk = new byte[offSet];
        var result = new byte[count];
        for (var i = 0; i < offSet; i++)
        {
            chunk[i] = data[i];
        }

        StreamCipher.TransformSpan(Cipher, chunk, 0, (uint)chunk.Length, chunk, 0, (uint)chunk.Length);
        System.Array.Copy(chunk, 0, result, 0, (int)offSet);
        blockPosition = blockPosition + offSet;

        while (rest > 0)
        {
            this.PrepareBlock(blockPosition >> 10);

            uint per = rest;
            if (per > 1024)
                per = 1024;

            chunk = new byte[per];
            for (var i = 0; i < per; i++)
            {
                chunk[i] = data[offSet + i];
            }

            StreamCipher.TransformSpan(Cipher, chunk, 0, (uint)chunk.Length, chunk, 0, (uint)chunk.Length);
            System.Array.Copy(chunk, 0, result, (int)offSet, (int)per);
            rest = rest - per;
            blockPosition = blockPosition + per;
            offSet = offSet + per;
        }

        decryptPosition = position + count;
        return result;
    }
}
