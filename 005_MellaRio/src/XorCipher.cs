/*
 * Byte-wise stream cipher whose state is three 32-bit keys, mixed by a password. Each byte is
 * XORed with a keystream byte derived from keys[2], and the plaintext byte is then fed back into
 * the keys. An instance is therefore stateful: encryption and decryption must process the same
 * bytes in the same order from the same seeded state. CreateFromHeader also reads a 12-byte
 * header, decrypts it and checks its last byte against values on the entry.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

class XorCipher
{
    /// <summary>
    /// Every instance starts from these fixed keys, and SeedKey and later bytes then change them in
    /// place.
    /// </summary>
    private uint[] keys = new uint[] { 0x12345678u, 0x23456789u, 0x34567890u };
    private MixFunction mixer = new MixFunction();

    private XorCipher()
	{
	}

    public static XorCipher Create(string password)
    {
        XorCipher cipher;
        cipher = new XorCipher();
        if (password == null)
            throw new CipherException(RecordTableEnumerator.b("wfdep€`dk|¢³åóåÊâæážš®°´®´µ·", 7));
        cipher.SeedKey(password);
        return cipher;
    }

    public static XorCipher CreateFromHeader(string password, CacheEntry entry)
    {
        System.IO.Stream stream = entry.fho;
        byte[] header;
        XorCipher cry;
        byte[] buffer;
        buffer = new byte[12];
        // The 12-byte buffer is stored on the entry as fhn, and the same array is given to
        // CacheEntry.fiy with the stream before decryption.
        entry.fhn = buffer;
        header = entry.fhn;
        cry = new XorCipher();
        if (password == null)
            throw new CipherException(RecordTableEnumerator.b("ŒŒ‘‹‘§˜šœŸ¦ª¦£ £­¯²°²¯±", 13));
        cry.SeedKey(password);
        CacheEntry.fiy(stream, header);
        byte[] decrypted = cry.Decrypt(header, header.Length);
        // The first check compares decrypted byte 11 with bits 24–31 of entry.fgq.
        if (decrypted[11] == (byte)(((entry.fgq >> 24) & 0xff)))
            return cry;
        // When bit 3 of entry.fge is set, bits 8–15 of entry.fgo are accepted instead, and a
        // mismatch there throws.
        if ((entry.fge & (0x8)) == 0x8)
        {
            if (decrypted[11] == (byte)(((entry.fgo >> 8) & 0xFF)))
                return cry;
            throw new CipherException(RecordTableEnumerator.b("™šššœ‘”–˜••", 13));
        }
        throw new CipherException(RecordTableEnumerator.b("ŒŒœ’‘›—	‘‘‹š™ž ›˜œœ", 13));
    }

    private byte StreamByte
    {
        get
        {
            // Bit 1 is forced on. For example, if the low 16 bits of keys[2] are 0, tmp is 2, the
            // product is 2*3 = 6 and the result is 0. The int product may wrap, but that does not
            // change bits 8–15, which are the only bits kept.
            ushort tmp = (ushort)((keys[2] & 0xFFFF) | 2);
            return (byte)((tmp * (tmp ^ 1)) >> 8);
        }
    }

    public byte[] Decrypt(byte[] data, int count)
    {
        byte[] iDecryptedData;
        int index;
        byte value;
        if (data == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("¯°°£¥¢ €¥µ¥¨ ¤¤", 16));
        // A smaller count processes only a prefix of data, and a negative count fails at the array
        // allocation.
        if (count > data.Length)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("‰ˆ‰‹Š’•“‡•”šŒ˜Ž", 16), RecordTableEnumerator.b("‹ˆ‘Š‘Š’•“‚ŽŽœ’‚…ˆ˜‘Ž…ˆŽ", 16));
        iDecryptedData = new byte[count];
        index = 0;
        while (index < count)
        {
            value = (byte)(data[index] ^ StreamByte);
            // The keys are updated with the decrypted byte, the same value Encrypt feeds them, so
            // both directions stay in step.
            UpdateKeys(value);
            iDecryptedData[index] = value;
            index++;
        }
        return iDecryptedData;
    }

    public byte[] Encrypt(byte[] data, int count)
    {
        byte[] iEncryptedData;
        int index;
        byte value;
        if (data == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("©¦ ¡§¤££§¶¦§", 10));
        if (count > data.Length)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ŒŒŽŒ’”’‡Ž’š‹“‰", 10), RecordTableEnumerator.b("‹ˆ‘Š‘Š’•“‚ŽŽœ’‚…ˆ˜‘Ž…ˆŽ", 10));
        iEncryptedData = new byte[count];
        index = 0;
        while (index < count)
        {
            // The plaintext is saved before the XOR because the key update needs the plaintext,
            // not the ciphertext.
            value = data[index];
            iEncryptedData[index] = (byte)(data[index] ^ StreamByte);
            UpdateKeys(value);
            index++;
        }
        return iEncryptedData;
    }

    public void SeedKey(string password)
    {
        // Feeds the bytes from ByteEncoder.arfk into UpdateKeys one at a time, with the loop
        // bounded by password.Length.
        byte[] bytes = ByteEncoder.arfk(password);
        int index = 0;
        while (index < password.Length)
        {
            UpdateKeys(bytes[index]);
            index++;
        }
    }

    /// <summary>
    /// keys[0] is mixed with the byte through mixer.ahvv. keys[1] then adds the low byte of keys[0]
    /// and takes a multiply-by-134775813-plus-one step that wraps modulo 2^32 when unchecked.
    /// Finally keys[2] is mixed with the top byte of keys[1].
    /// </summary>
    private void UpdateKeys(byte value)
    {
        keys[0] = (uint)mixer.ahvv((int)keys[0], value);
        keys[1] = keys[1] + (byte)keys[0];
        keys[1] = keys[1] * 134775813 + 1;
        keys[2] = (uint)mixer.ahvv((int)keys[2], (byte)(keys[1] >> 24));
    }
}
