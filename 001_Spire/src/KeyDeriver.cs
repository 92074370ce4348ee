/*
 * Derives per-block keys from a password and an id. The SHA-1 of the id followed by the UTF-16
 * password bytes is computed once as a base hash. Each block key is the SHA-1 of that base hash
 * plus the block index, truncated to the key length.
 */
using System;
using System.Text;
using System.Security.Cryptography;

internal class KeyDeriver : IDisposable
{
	private readonly SHA1 hash = new SHA1CryptoServiceProvider();
	private readonly byte[] baseHash;
	private readonly uint keyByteLength;
	private readonly uint keyLength;

	public KeyDeriver(string @password, byte[] @id, uint @keyLength)
	{
		byte[] passwordBytes = Encoding.Unicode.GetBytes(@password);
		byte[] ID = new byte[id.Length + passwordBytes.Length];
		Array.Copy(@id, ID, @id.Length);
		Array.Copy(passwordBytes, 0, ID, @id.Length, passwordBytes.Length);
		baseHash = this.hash.ComputeHash(ID);
		uint byteLength = @keyLength / 8;
		// A 40-bit key is held as 16 bytes, of which DeriveBlock keeps only the first 5 (40 / 8)
		// nonzero.
		if (@keyLength == 40)
		{
			byteLength = 16;
		}
		this.keyByteLength = byteLength;
		this.keyLength = @keyLength;
	}

	public ByteTransformer GetBlock(int @count)
	{
		byte[] blockKey = this.DeriveBlock(@count);
		ByteTransformer result = new ByteTransformer(blockKey);
		return result;
	}

	public byte[] DeriveBlock(int blockIndex)
	{
		// BitConverter uses machine byte order, so block 1 is usually appended as 01 00 00 00.
		byte[] indexBytes = BitConverter.GetBytes(blockIndex);
		byte[] input = new byte[this.baseHash.Length + 4];
		Array.Copy(this.baseHash, input, this.baseHash.Length);
		Array.Copy(indexBytes, 0, input, this.baseHash.Length, indexBytes.Length);
		byte[] digest = this.hash.ComputeHash(input);
		byte[] key = new byte[this.keyByteLength];
		// The key length must not exceed the 20-byte SHA-1 digest, or this copy throws.
		Array.Copy(digest, key, (long)this.keyByteLength);
		if (this.keyLength == 40)
		{
			for (int i = 5; i < key.Length; i++)
			{
				key[i] = 0;
			}
		}
		return key;
	}

	public void Dispose()
	{
		((IDisposable)this.hash).Dispose();
	}
}
