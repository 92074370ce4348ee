/*
 * Reads and writes a hash algorithm name followed by three ints: key size, salt size and block
 * size, in that order on both paths. A default instance starts with key size 16, salt size 0,
 * block size 4 and a null name. Only the key size and the name can be changed afterward.
 */
using System;
using System.IO;

internal class PasswordKeyInfo
{
	private string hashAlgorithm;

	private int keySize = 16;

	private int saltSize;

	private int blockSize = 4;

	public string HashAlgorithm()
	{
		return hashAlgorithm;
	}

	public void SetHashAlgorithm(string value)
	{
		hashAlgorithm = value;
	}

	public int KeySize()
	{
		return keySize;
	}

	public void SetKeySize(int value)
	{
		keySize = value;
	}

	public int SaltSize()
	{
		return saltSize;
	}

	public int BlockSize()
	{
		return blockSize;
	}

	public PasswordKeyInfo()
	{
	}

	public PasswordKeyInfo(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		byte[] buffer = new byte[4];
		hashAlgorithm = BinaryHelper2.smethod_1(stream);
		keySize = BinaryHelper2.smethod_0(stream, buffer);
		saltSize = BinaryHelper2.smethod_0(stream, buffer);
		blockSize = BinaryHelper2.smethod_0(stream, buffer);
	}

	public void Write(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		BinaryHelper2.smethod_4(stream, hashAlgorithm);
		BinaryHelper2.smethod_3(stream, keySize);
		BinaryHelper2.smethod_3(stream, saltSize);
		BinaryHelper2.smethod_3(stream, blockSize);
	}
}
