using System;

internal class CryptoEngine
{

    private byte[] keyDigest;
    private CipherContext cipher;
    private HashState hash;

    public CryptoEngine()
    {
        this.cipher = CipherHelper.CreateContext(CipherAlgorithm.Rc4, CipherChainMode.Stream);
        this.hash = HashApi.Create(HashAlgorithm.Md5);
        this.keyDigest = new byte[16];
    }

    public void HashWords(ushort[] password, byte[] salt)
    {
        byte[] buffer;
        int index;
        int limit;

        buffer = new byte[64];
        index = 0;
        limit = 16;

        while (index < limit)
        {
            if (password[index] != 0)
            {
                buffer[2 * index] = (byte)(password[index] & 0xFF);
                buffer[2 * index + 1] = (byte)((password[index] >> 8) & 0xFF);
            }
            else
                break;

            index++;
        }

        buffer[2 * index] = 128;
        buffer[56] = (byte)(index << 4);

        HashApi.Update(this.hash, buffer, (uint)0, (uint)buffer.Length);
        HashApi.Final(this.hash, buffer, (uint)16);

        for (index = 0; index < 16; index++)
        {
            HashApi.Update(this.hash, buffer, (uint)0, (uint)5);
            HashApi.Update(this.hash, salt, (uint)0, (uint)16);
        }

        buffer[16] = 128;
        Array.Clear(buffer, 17, buffer.Length - 17);
        buffer[56] = 128;
        buffer[57] = 10;

        HashApi.Update(this.hash, buffer, (uint)16, (uint)(buffer.Length - 16));
        HashApi.Final(this.hash, this.keyDigest, (uint)this.keyDigest.Length);
    }

    public void VerifyTag(byte[] verifier, byte[] verifierHash)
    {
        byte[] expected;
        byte[] buffer;

        this.ResetWithNonce(0);
        expected = new byte[16];
        buffer = new byte[64];

        CipherHelper.Encrypt(this.cipher, verifier, (uint)0, (uint)16, buffer, (uint)0, (uint)buffer.Length);

        buffer[16] = 128;
        Array.Clear(buffer, 17, buffer.Length - 17);
        buffer[56] = 128;

        HashApi.Update(this.hash, buffer, (uint)0, (uint)buffer.Length);
        HashApi.Final(this.hash, expected, (uint)expected.Length);

        CipherHelper.Encrypt(this.cipher, verifierHash, (uint)0, (uint)16, buffer, (uint)0, (uint)buffer.Length);

        if (!ByteComparer.AreEqual(buffer, expected, (uint)expected.Length))
            throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
    }

    public void EncryptBlock(byte[] data, out byte[] verifier, out byte[] verifierHash)
    {
        byte[] derived = KeyDerivation.Derive(data);
        verifier = new byte[16];
        this.ResetWithNonce(0);
        CipherHelper.Decrypt(this.cipher, derived, (uint)0, (uint)16, verifier, (uint)0, (uint)16);

        byte[] buffer = new byte[64];
        System.Array.Copy(data, 0, buffer, 0, data.Length);
        buffer[16] = 128;
        Array.Clear(buffer, 17, buffer.Length - 17);
        buffer[56] = 128;

        byte[] digest = new byte[16];
        HashApi.Update(this.hash, buffer, 0, (uint)buffer.Length);
        HashApi.Final(this.hash, digest, (uint)digest.Length);
        CipherHelper.Decrypt(this.cipher, digest, 0, (uint)digest.Length, buffer, 0, (uint)buffer.Length);

        verifier = null;
        verifierHash = null;
    }

    public bool ResetWithNonce(uint block)
    {
        CipherResult result;
        byte[] buffer = new byte[64];
        Array.Copy(this.keyDigest, buffer, 5);
        buffer[5] = (byte)(block & 0xFFU);
        buffer[6] = (byte)((block >> 8) & 0xFFU);
        buffer[7] = (byte)((block >> 16) & 0xFFU);
        buffer[8] = (byte)((block >> 24) & 0xFFU);
        buffer[9] = 128;
        buffer[56] = 72;
        this.cipher = CipherHelper.CreateContext(CipherAlgorithm.Rc4, CipherChainMode.Stream);
        this.hash = HashApi.Create(HashAlgorithm.Md5);
        HashApi.Update(this.hash, buffer, (uint)0, (uint)buffer.Length);
        HashApi.Final(this.hash, buffer, (uint)16);
        result = CipherHelper.Encrypt(this.cipher, ValueKind6.Key, buffer, (uint)16, null, (uint)0);
        return result == CipherResult.Success;
    }

    public bool EncryptRange(byte[] input, uint inputOffset, uint inputCount, byte[] output, uint outputOffset, uint outputCount)
    {
        CipherResult result = CipherHelper.Encrypt(this.cipher, input, inputOffset, inputCount, output, outputOffset, outputCount);
        return result == CipherResult.Success;
    }

    public bool DecryptRange(byte[] input, uint inputOffset, uint inputCount, byte[] output, uint outputOffset, uint outputCount)
    {
        CipherResult result = CipherHelper.Decrypt(this.cipher, input, inputOffset, inputCount, output, outputOffset, outputCount);
        return result == CipherResult.Success;
    }

    public bool ProcessStream(uint length)
    {
        byte[] buffer;
        uint remaining;
        bool success;
        uint count;

        buffer = new byte[1024];
        remaining = length;
        success = true;

        while (success && remaining != 0)
        {
            count = (uint)Math.Min((long)remaining, (long)buffer.Length);
            success = this.EncryptRange(buffer, (uint)0, count, buffer, (uint)0, count);
            remaining -= count;
        }

        return success;
    }
}




internal partial class EntryCollection2 : System.Collections.CollectionBase
{

    internal EntryCollection2()
    {
    }

    public int AddOrSetValue(string key, string value)
    {
        for (int index = 0; index < this.Count; index++)
        {
            if (this[index].Key == key)
            {
                this[index].Value = value;
                return index;
            }
        }

        SourceItem item = new SourceItem();
        item.Key = key;
        item.Value = value;
        this.InnerList.Add(item);
        return this.InnerList.Count - 1;
    }

    public SourceItem this[int index]
    {
        get
        {
            return (SourceItem)this.InnerList[index];
        }
    }

    public SourceItem this[string key]
    {
        get
        {
            for (int index = 0; index < this.Count; index++)
            {
                if (this[index].Key == key)
                    return this[index];
            }

            return null;
        }
    }
}
