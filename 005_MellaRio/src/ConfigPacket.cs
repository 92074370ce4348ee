/*
 * Builds one of three payloads under the same code. The first is a 54-byte record of three 16-byte
 * blocks from a CryptoInfo. The second is a 6-byte record holding a checksum and a hash of a
 * password. The third is a variable-length record of a PageEncryptor's settings, name, key and
 * digest. Each builder sets the length and replaces the buffer, so the last one called decides the
 * payload.
 */
using System;
using System.Text;

internal class ConfigPacket : PacketBase
{
	public ConfigPacket()
	{
		fyz((short)47);
	}

	internal void BuildKeyRecord(CryptoInfo info)
	{
		fyv(54);
		fyr = new byte[54];
		fyr[0] = 0x01;
		fyr[2] = 0x01;
		fyr[4] = 0x01;
		// The three blocks fill bytes 6 to 53 back to back and end exactly at 54.
		Array.Copy(info.hbt(), 0, fyr, 6, 0x10);
		Array.Copy(info.hbq, 0, fyr, 22, 0x10);
		Array.Copy(info.hbr, 0, fyr, 38, 0x10);
	}
	internal void BuildNameRecord(string password)
	{
		fyv(6);
		fyr = new byte[fyu()];
		// Bytes 0 and 1 stay zero, and two bytes each of the checksum and the hash follow.
		Array.Copy(BitConverter.GetBytes(KeyedByteTransform.ComputeChecksum(password)), 0, fyr, 2, 2);
		Array.Copy(BitConverter.GetBytes(KeyedByteTransform.ComputePasswordHash(password)), 0, fyr, 4, 2);
	}
	internal void BuildFullRecord(PageEncryptor encryptor)
	{
		// Worked length: an advo of 4 chars, an advs of 16 bytes and a Digest of 20 give 18 + 32 +
		// 20 = 70. Adding headerSize 36 + 8 + 2 = 46 gives 116, exactly what the writes below
		// fill.
		fyv((short)((0x12 + encryptor.advs.Length * 2) + encryptor.Digest.Length));
		// The trailing 2 leaves room for a zero UTF-16 terminator after the name.
		int headerSize = (0x24 + encryptor.advo.Length * 2) + 2;
		fyv((short)(fyu() + (short)headerSize));
		fyr = new byte[fyu()];
		fyr[0] = 1;
		fyr[2] = 2;
		fyr[4] = 2;
		fyr[6] = 4;
		int offset = 10;
		Array.Copy(BitConverter.GetBytes(headerSize - 4), 0, fyr, offset, 4);
		offset += 4;
		fyr[offset] = 4;
		offset += 8;
		Array.Copy(BitConverter.GetBytes(0x6801), 0, fyr, offset, 4);
		offset += 4;
		Array.Copy(BitConverter.GetBytes(0x8004), 0, fyr, offset, 4);
		offset += 4;
		Array.Copy(BitConverter.GetBytes(encryptor.KeySizeBits), 0, fyr, offset, 4);
		offset += 4;
		Array.Copy(BitConverter.GetBytes(encryptor.FormatVersion), 0, fyr, offset, 4);
		// Skips 12 zero bytes, so the name starts at 46.
		offset += 12;
		byte[] nameBytes = Encoding.Unicode.GetBytes(encryptor.advo);
		Array.Copy(nameBytes, 0, fyr, offset, nameBytes.Length);
		offset += nameBytes.Length + 2;
		Array.Copy(BitConverter.GetBytes(encryptor.advs.Length), 0, fyr, offset, 4);
		offset += 4;
		Array.Copy(encryptor.advs, 0, fyr, offset, encryptor.advs.Length);
		offset += encryptor.advs.Length;
		// Copies advs.Length bytes of EncryptedKey, so EncryptedKey must hold at least that many.
		Array.Copy(encryptor.EncryptedKey, 0, fyr, offset, encryptor.advs.Length);
		offset += encryptor.advs.Length;
		Array.Copy(BitConverter.GetBytes(encryptor.Digest.Length), 0, fyr, offset, 4);
		offset += 4;
		Array.Copy(encryptor.Digest, 0, fyr, offset, encryptor.Digest.Length);
	}
}
