/*
 * Parses and writes a binary record made of a length-prefixed salt, a fixed 16-byte verifier hash,
 * an int hash size, and encrypted data. The data has no length prefix: Read takes every byte left
 * in the stream, so the record is expected to end the stream.
 */
using System;
using System.IO;

internal class EncryptedVerifier
{
	private byte[] salt;

	private byte[] verifierHash = new byte[16];

	private byte[] encryptedData;

	private int verifierHashSize;

	public byte[] Salt()
	{
		return salt;
	}

	public void SetSalt(byte[] value)
	{
		salt = value;
	}

	public byte[] VerifierHash()
	{
		return verifierHash;
	}

	public void SetVerifierHash(byte[] value)
	{
		verifierHash = value;
	}

	public byte[] EncryptedData()
	{
		return encryptedData;
	}

	public void SetEncryptedData(byte[] value)
	{
		encryptedData = value;
	}

	public int VerifierHashSize()
	{
		return verifierHashSize;
	}

	public void SetVerifierHashSize(int value)
	{
		verifierHashSize = value;
	}

	public EncryptedVerifier()
	{
	}

	public EncryptedVerifier(Stream stream)
	{
		Read(stream);
	}

	public void Read(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		byte[] buffer = new byte[4];
		int saltLength = BinaryHelper2.smethod_0(stream, buffer);
		// The salt length is checked against the remaining bytes before allocating, so a negative
		// or oversized length fails with InvalidDataException instead of a bad allocation.
		if (saltLength < 0 || saltLength > stream.Length - stream.Position)
		{
			throw new InvalidDataException();
		}
		salt = new byte[saltLength];
		stream.Read(salt, 0, saltLength);
		stream.Read(verifierHash, 0, verifierHash.Length);
		verifierHashSize = BinaryHelper2.smethod_0(stream, buffer);
		// Whatever remains after the fixed fields becomes the data; for example, 100 bytes left at
		// this point gives a 100-byte array.
		int dataLength = (int)(stream.Length - stream.Position);
		encryptedData = new byte[dataLength];
		stream.Read(encryptedData, 0, dataLength);
	}

	public void Write(Stream stream)
	{
		int saltLength = salt.Length;
		BinaryHelper2.smethod_3(stream, saltLength);
		stream.Write(salt, 0, saltLength);
		stream.Write(verifierHash, 0, verifierHash.Length);
		BinaryHelper2.smethod_3(stream, verifierHashSize);
		int dataLength = encryptedData.Length;
		stream.Write(encryptedData, 0, dataLength);
	}
}
