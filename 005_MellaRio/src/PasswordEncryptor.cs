/*
 * Derives an RC4 key from a password and salt with SHA-1, builds and checks a password verifier,
 * and encrypts or decrypts byte ranges of a stream that is rekeyed every 1024 bytes. The
 * constructor hashes the salt and password into KeyBytes. InitBlockKey then hashes KeyBytes with a
 * block number to key the shared Context. Create makes a fresh salt and verifier, and
 * VerifyPassword replays the same keystream to check one. EncryptRange and DecryptRange each keep
 * their own offset of how far the stream has run, and each call skips forward from the end of the
 * previous one.
 */
using System;
using System.Text;
using System.Security.Cryptography;

internal class PasswordEncryptor
{
    /// <summary>
    /// SHA-1 of the salt followed by the password bytes. After construction this is the same array
    /// that LastHash refers to.
    /// </summary>
    public byte[] KeyBytes;
    
    public byte[] LastHash = new byte[20];
    
    internal uint Flags;
    
    private uint sizeExtra;
    
    private uint hashAlgorithmId;
    
    private uint algorithmId;
    
    internal uint KeySize;
    
    internal string ProviderName;
    
    internal SHA1 Sha1;
    
    private bool useProviderKey;
    
    /// <summary>
    /// Stream cipher state shared by the verifier code and both range methods. Every InitBlockKey
    /// call rekeys it.
    /// </summary>
    internal CipherContext Context;
    
    internal byte[] KeyMaterial;
    
    internal byte[] EncryptedVerifier;
    
    internal byte[] VerifierHash;
    
    /// <summary>
    /// End position of the last EncryptRange call. The next call skips the keystream from here up
    /// to its own position.
    /// </summary>
    private uint encryptOffset;
    
    private uint decryptOffset;

    public PasswordEncryptor(string password, byte[] salt, string providerName, uint flags, uint extraSize, uint hashAlgorithm, uint algorithm, uint keySize)
    {
        // Passwords must be 1 to 15 characters long. Encoding.Unicode turns them into
        // little-endian UTF-16 at two bytes per character, so at most 30 bytes are hashed with the
        // salt.
        if (password == null || password.Length == 0)
        {
            throw new ArgumentException("Incorrect length of Password!");
        }
        if (password.Length > 15)
        {
            throw new ArgumentException("Incorrect length of Password!");
        }
        byte[] array = Encoding.Unicode.GetBytes(password);
        Flags = flags;
        sizeExtra = extraSize;
        hashAlgorithmId = hashAlgorithm;
        algorithmId = algorithm;
        KeySize = keySize;
        ProviderName = providerName;
        Sha1 = new SHA1CryptoServiceProvider();
        KeyBytes = this.HashWithSalt(array, salt);
        Context = CipherHelper.CreateContext(CipherAlgorithm.RC4, CipherChainMode.Stream);
        if (KeyBytes == null)
        {
            throw new ArgumentException("Cannot create the encryption key!");
        }
        // Only a provider name of "RC4" sets useProviderKey, which makes InitBlockKey pass its key
        // through Encrypt instead of Decrypt.
        if (ProviderName.Equals("RC4") || ProviderName.Equals("RC4") || ProviderName.Equals("RC4") || ProviderName.Equals("RC4"))
        {
            useProviderKey = true;
            return;
        }
        useProviderKey = false;
    }

    internal static PasswordEncryptor Create(string password, EncryptionMode mode, int keySize)
    {
        // Sixteen random bytes serve as the salt and also as the verifier plaintext.
        byte[] a = new byte[16];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(a);
        }
        string empty = string.Empty;
        // Both listed modes give "RC4". Any other mode leaves the name empty, so the constructor
        // sets useProviderKey to false.
        switch (mode)
        {
            case EncryptionMode.Standard:
                empty = "RC4";
                break;
            case EncryptionMode.Strong:
                empty = "RC4";
                break;
        }
        // The fixed numbers are stored as the hash and algorithm ids, with flags set to 1 and the
        // extra size set to 0.
        PasswordEncryptor encryptor = new PasswordEncryptor(password, a, empty, 1u, 0u, 32772u, 26625u, (uint)keySize);
        encryptor.KeyMaterial = (byte[])a.Clone();
        encryptor.EncryptedVerifier = new byte[16];
        encryptor.VerifierHash = new byte[20];
        // Block 0 is keyed once, and then 16 and 20 bytes are encrypted with no rekey between
        // them. The verifier therefore uses keystream bytes 0–15 and its hash uses bytes 16–35,
        // and VerifyPassword must consume them in that same order.
        encryptor.InitBlockKey(0u);
        CipherHelper.Encrypt(encryptor.Context, a, 0u, 16u, encryptor.EncryptedVerifier, 0u, 16u);
        Array.Copy(encryptor.Sha1.ComputeHash(encryptor.KeyMaterial), encryptor.VerifierHash, 20);
        CipherHelper.Encrypt(encryptor.Context, encryptor.VerifierHash, 0u, 20u, encryptor.VerifierHash, 0u, 20u);
        return encryptor;
    }

    /// <summary>
    /// Makes the next range calls measure their gaps from position 0. The Context itself is not
    /// rekeyed here.
    /// </summary>
    public void ResetOffsets()
    {
        encryptOffset = 0u;
        decryptOffset = 0u;
    }

    /// <summary>
    /// Puts the salt first and the data after it, then hashes the result with SHA-1. The 20-byte
    /// hash is also kept in LastHash.
    /// </summary>
    public byte[] HashWithSalt(byte[] data, byte[] salt)
    {
        byte[] array = new byte[data.Length + salt.Length];
        Array.Copy(salt, 0, array, 0, salt.Length);
        Array.Copy(data, 0, array, salt.Length, data.Length);
        LastHash = Sha1.ComputeHash(array);
        return LastHash;
    }

    /// <summary>
    /// Builds the key for a 1024-byte block: SHA-1 of KeyBytes followed by the block number as four
    /// little-endian bytes, cut to KeySize/8 bytes. For block 0x01020304 the appended bytes are 04
    /// 03 02 01, and for KeySize 40 only the first 5 hash bytes are passed on. A KeySize above 160
    /// makes the Array.Copy throw, because the hash is 20 bytes. The method always returns true.
    /// </summary>
    internal bool InitBlockKey(uint block)
    {
        byte[] array = new byte[4];
        array[0] = (byte)(block & 0xFFu);
        array[1] = (byte)((block & 0xFF00u) >> 8);
        array[2] = (byte)((block & 0xFF0000u) >> 16);
        array[3] = (byte)((block & 0xFF000000u) >> 24);
        byte[] array2 = new byte[4 + KeyBytes.Length];
        Array.Copy(KeyBytes, 0, array2, 0, KeyBytes.Length);
        Array.Copy(array, 0, array2, KeyBytes.Length, 4);
        byte[] array3 = Sha1.ComputeHash(array2);
        byte[] array4 = new byte[20];
        Array.Copy(array3, 0, array4, 0, (int)(KeySize / 8));
        if (useProviderKey)
        {
            CipherHelper.Encrypt(Context, ValueKind6.Key, array4, KeySize / 8, null, 0u);
        }
        else
        {
            CipherHelper.Decrypt(Context, ValueKind6.Key, array4, KeySize / 8, null, 0u);
        }
        return true;
    }

    /// <summary>
    /// Rekeys block 0 and decrypts both arrays in place, so the caller's verifier and verifierHash
    /// are overwritten. The decrypted verifier is hashed and compared as a hex string with the
    /// decrypted hash, and a wrong password gives a mismatch and false.
    /// </summary>
    internal bool VerifyPassword(byte[] verifier, byte[] verifierHash)
    {
        uint num = 16u;
        this.InitBlockKey(0u);
        CipherHelper.Decrypt(Context, verifier, 0u, num, verifier, 0u, num);
        byte[] array = new byte[20];
        array = Sha1.ComputeHash(verifier);
        CipherHelper.Decrypt(Context, verifierHash, 0u, 20u, verifierHash, 0u, 20u);
        return BitConverter.ToString(verifierHash).Equals(BitConverter.ToString(array));
    }

    /// <summary>
    /// Handles data that sits at absolute stream offset position. It first skips the keystream from
    /// encryptOffset to position, then processes the data block by block with a rekey at each
    /// 1024-byte boundary.
    /// </summary>
    internal byte[] EncryptRange(byte[] data, uint position)
    {
        uint current = position;
        uint length = (uint)data.Length;
        uint gap = position - encryptOffset;
        // True when the gap equals the offset inside the block, meaning the skip starts at the
        // block's start, so the block is rekeyed first. For example, encryptOffset 1024 and
        // position 1030 give a gap of 6 and 1030 % 1024 = 6, so block 1 is rekeyed and 6 bytes are
        // skipped.
        if (position % 1024 == gap)
        {
            this.InitBlockKey(position >> 10);
        }
        // When the skip stays inside the current block, the gap's filler bytes are simply run
        // through the cipher. Otherwise the old block is finished, the target block is rekeyed,
        // and the stream skips to position within it. For example, encryptOffset 1000 and position
        // 1500 give 500 + 1000 > 1024, so 24 bytes end block 0, block 1 is keyed, and 476 bytes
        // are skipped.
        if (gap + encryptOffset % 1024 <= 1024)
        {
            byte[] skip = new byte[gap];
            for (int i = 0; i < skip.Length; i++)
            {
                // The filler value does not matter; only the number of bytes pushed through the
                // cipher moves the stream.
                skip[i] = 204;
            }
            CipherHelper.Decrypt(Context, skip, 0u, (uint)skip.Length, skip, 0u, (uint)skip.Length);
        }
        else
        {
            byte[] skip = new byte[1024 - encryptOffset % 1024];
            for (int i = 0; i < skip.Length; i++)
            {
                skip[i] = 204;
            }
            CipherHelper.Decrypt(Context, skip, 0u, (uint)skip.Length, skip, 0u, (uint)skip.Length);
            this.InitBlockKey(position >> 10);
            skip = new byte[position % 1024];
            for (int j = 0; j < skip.Length; j++)
            {
                skip[j] = 204;
            }
            CipherHelper.Decrypt(Context, skip, 0u, (uint)skip.Length, skip, 0u, (uint)skip.Length);
        }
        // Data that ends before the next block boundary is handled in one pass. A position at a
        // block start rekeys that block first.
        if (position % 1024 + length < 1024)
        {
            byte[] result = new byte[length];
            for (uint k = 0u; k < length; k++)
            {
                result[k] = data[k];
            }
            if (position % 1024 == 0)
            {
                this.InitBlockKey(position >> 10);
            }
            CipherHelper.Decrypt(Context, result, 0u, (uint)result.Length, result, 0u, (uint)result.Length);
            // Records where the stream now stands, for the next call's gap.
            encryptOffset = position + length;
            return result;
        }
        // offset is how many bytes finish the current block. For position 1000 and length 2000, 24
        // bytes use the current key, then block 1 takes 1024 bytes and block 2 the last 952, each
        // after its own InitBlockKey.
        uint offset = 1024 - position % 1024;
        uint remaining = length - offset;
        byte[] block = new byte[offset];
        byte[] output = new byte[length];
        for (uint l = 0u; l < offset; l++)
        {
            block[l] = data[l];
        }
        CipherHelper.Decrypt(Context, block, 0u, (uint)block.Length, block, 0u, (uint)block.Length);
        Array.Copy(block, 0, output, 0, (int)offset);
        // current tracks the absolute position, so current >> 10 gives the next block number.
        current += offset;
        while (remaining > 0)
        {
            this.InitBlockKey(current >> 10);
            uint size = remaining > 1024 ? 1024u : remaining;
            block = new byte[size];
            for (uint m = 0u; m < size; m++)
            {
                block[m] = data[offset + m];
            }
            CipherHelper.Decrypt(Context, block, 0u, (uint)block.Length, block, 0u, (uint)block.Length);
            Array.Copy(block, 0, output, (int)offset, (int)size);
            remaining -= size;
            current += size;
            offset += size;
        }
        encryptOffset = position + length;
        return output;
    }

    /// <summary>
    /// Follows the same steps as EncryptRange but measures from decryptOffset. Both methods drive
    /// the same Context, so each relies on its skip and rekeys to place the stream.
    /// </summary>
    internal byte[] DecryptRange(byte[] data, uint position)
    {
        uint current = position;
        uint length = (uint)data.Length;
        uint gap = position - decryptOffset;
        if (position % 1024 == gap)
        {
            this.InitBlockKey(position >> 10);
        }
        if (gap + decryptOffset % 1024 <= 1024)
        {
            byte[] skip = new byte[gap];
            for (int i = 0; i < skip.Length; i++)
            {
                skip[i] = 204;
            }
            CipherHelper.Decrypt(Context, skip, 0u, (uint)skip.Length, skip, 0u, (uint)skip.Length);
        }
        else
        {
            byte[] skip = new byte[1024 - decryptOffset % 1024];
            for (int i = 0; i < skip.Length; i++)
            {
                skip[i] = 204;
            }
            CipherHelper.Decrypt(Context, skip, 0u, (uint)skip.Length, skip, 0u, (uint)skip.Length);
            this.InitBlockKey(position >> 10);
            skip = new byte[position % 1024];
            for (int j = 0; j < skip.Length; j++)
            {
                skip[j] = 204;
            }
            CipherHelper.Decrypt(Context, skip, 0u, (uint)skip.Length, skip, 0u, (uint)skip.Length);
        }
        if (position % 1024 + length < 1024)
        {
            byte[] result = new byte[length];
            for (uint k = 0u; k < length; k++)
            {
                result[k] = data[k];
            }
            if (position % 1024 == 0)
            {
                this.InitBlockKey(position >> 10);
            }
            CipherHelper.Decrypt(Context, result, 0u, (uint)result.Length, result, 0u, (uint)result.Length);
            decryptOffset = position + length;
            return result;
        }
        uint offset = 1024 - position % 1024;
        uint remaining = length - offset;
        byte[] block = new byte[offset];
        byte[] output = new byte[length];
        for (uint l = 0u; l < offset; l++)
        {
            block[l] = data[l];
        }
        CipherHelper.Decrypt(Context, block, 0u, (uint)block.Length, block, 0u, (uint)block.Length);
        Array.Copy(block, 0, output, 0, (int)offset);
        current += offset;
        while (remaining > 0)
        {
            this.InitBlockKey(current >> 10);
            uint size = remaining > 1024 ? 1024u : remaining;
            block = new byte[size];
            for (uint m = 0u; m < size; m++)
            {
                block[m] = data[offset + m];
            }
            CipherHelper.Decrypt(Context, block, 0u, (uint)block.Length, block, 0u, (uint)block.Length);
            Array.Copy(block, 0, output, (int)offset, (int)size);
            remaining -= size;
            current += size;
            offset += size;
        }
        decryptOffset = position + length;
        return output;
    }
}
