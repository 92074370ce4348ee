/*
 * Record with code 47 whose payload comes from one of three builders; each replaces buffer and
 * length, so only the last call made reaches the output.
 */
using System;
using System.Text;

#pragma warning disable 1591

internal class PacketWriter2 : BiffRecord3
{
	public PacketWriter2()
	{
		base.SetRecordCode((short)47);
	}

	/// <summary>
	/// 54 bytes: three leading marker words, then the 16-byte salt at 6, the encrypted verifier at
	/// 22 and its hash at 38.
	/// </summary>
	internal void WriteKeyBlock(CryptoSettings settings)
	{
		base.SetLength((short)54);
		this.buffer = new byte[54];
		this.buffer[0] = 1;
		this.buffer[2] = 1;
		this.buffer[4] = 1;
		Array.Copy(settings.GetSalt(), 0, this.buffer, 6, 16);
		Array.Copy(settings.EncryptedVerifier, 0, this.buffer, 22, 16);
		Array.Copy(settings.EncryptedVerifierHash, 0, this.buffer, 38, 16);
	}

	internal void WriteHashes(string password)
	{
		base.SetLength((short)6);
		this.buffer = new byte[(int)base.GetLength()];
		// Keeps only the first two bytes of each computed value (the low-order ones on a
		// little-endian machine); bytes 0-1 stay zero.
		Array.Copy(BitConverter.GetBytes(ValueCodec.ComputeKey(password)), 0, this.buffer, 2, 2);
		Array.Copy(BitConverter.GetBytes(ValueCodec.ComputeVerifier(password)), 0, this.buffer, 4, 2);
	}

	internal void WriteNamedMessage(NamedMessage message)
	{
		base.SetLength((short)(18 + message.Salt.Length * 2 + message.EncryptedVerifierHash.Length));
		// Fixed fields plus the UTF-16 provider name and a two-byte zero terminator; with a
		// 10-character name, salt 16 and hash 20 this gives 58, and the total length is 128.
		int headerSize = 36 + message.ProviderName.Length * 2 + 2;
		base.SetLength((short)(base.GetLength() + (short)headerSize));
		this.buffer = new byte[(int)base.GetLength()];
		this.buffer[0] = 1;
		this.buffer[2] = 2;
		this.buffer[4] = 2;
		this.buffer[6] = 4;
		int offset = 10;
		// Counts the header bytes after this field, from offset 14 to the end of the name's
		// terminator.
		BitConverter.GetBytes(headerSize - 4).CopyTo(this.buffer, offset);
		offset += 4;
		this.buffer[offset] = 4;
		offset += 8;
		BitConverter.GetBytes(26625).CopyTo(this.buffer, offset);
		offset += 4;
		BitConverter.GetBytes(32772).CopyTo(this.buffer, offset);
		offset += 4;
		BitConverter.GetBytes(message.KeySize).CopyTo(this.buffer, offset);
		offset += 4;
		BitConverter.GetBytes(message.ProviderType).CopyTo(this.buffer, offset);
		offset += 12;
		byte[] bytes = Encoding.Unicode.GetBytes(message.ProviderName);
		bytes.CopyTo(this.buffer, offset);
		offset += bytes.Length + 2;
		BitConverter.GetBytes(message.Salt.Length).CopyTo(this.buffer, offset);
		offset += 4;
		message.Salt.CopyTo(this.buffer, offset);
		offset += message.Salt.Length;
		// Copies as many verifier bytes as the salt holds, so EncryptedVerifier must be at least
		// that long.
		Array.Copy(message.EncryptedVerifier, 0, this.buffer, offset, message.Salt.Length);
		offset += message.Salt.Length;
		BitConverter.GetBytes(message.EncryptedVerifierHash.Length).CopyTo(this.buffer, offset);
		offset += 4;
		message.EncryptedVerifierHash.CopyTo(this.buffer, offset);
	}
}
