/*
 * Holds a password verifier block: key size, salt, encrypted verifier, hash size and encrypted
 * verifier hash. The password constructor fills it from random GUID bytes and a CipherFactory.
 * WriteTo lays the fields out in a buffer of GetSize() bytes. Read parses the same layout from a
 * stream.
 */
using System;
using System.IO;
using System.Security.Cryptography;

internal class EncryptionHeader
{
	public uint KeySize;

	public byte[] Salt;

	public byte[] Verifier;

	public uint HashSize;

	public byte[] VerifierHash;

	public EncryptionHeader()
	{
	}

	public EncryptionHeader(string password, uint keyLength)
	{
		// KeySize is always stored as 16, whatever keyLength is. keyLength only reaches the
		// CipherFactory.
		KeySize = 16u;
		Salt = Guid.NewGuid().ToByteArray();
		CipherFactory factory = new CipherFactory(password, Salt, keyLength);
		byte[] verifier = Guid.NewGuid().ToByteArray();
		// One cipher object encrypts the verifier and then its SHA-1 hash, in that order.
		CipherWrapper cipher = factory.CreateCipher(0);
		Verifier = cipher.Transform(verifier);
		HashSize = 20u;
		SHA1 sha = new SHA1CryptoServiceProvider();
		VerifierHash = cipher.Transform(sha.ComputeHash(verifier));
	}

	internal int GetSize()
	{
		// 40 counts the two 4-byte sizes plus the 16-byte salt and the 16-byte verifier. A 20-byte
		// hash gives 60.
		return 40 + (int)HashSize;
	}

	internal void WriteTo(int offset, byte[] buffer)
	{
		// With 16-byte salt and verifier, the fields land at offsets 0, 4, 20, 36 and 40.
		EndianBinaryCodec.WriteInt32At(buffer, offset, (int)KeySize);
		Array.Copy(Salt, 0, buffer, offset + 4, Salt.Length);
		Array.Copy(Verifier, 0, buffer, offset + 4 + Salt.Length, Verifier.Length);
		EndianBinaryCodec.WriteInt32At(buffer, offset + 4 + Salt.Length + Verifier.Length, (int)HashSize);
		Array.Copy(VerifierHash, 0, buffer, offset + 4 + Salt.Length + Verifier.Length + 4, VerifierHash.Length);
	}

	public static EncryptionHeader Read(Stream stream, int hashLength)
	{
		EncryptionHeader header = new EncryptionHeader();
		header.KeySize = (uint)EndianBinaryCodec.ReadInt32FromStream(stream);
		header.Salt = EndianBinaryCodec.ReadBytesFromStream(stream, 16);
		header.Verifier = EndianBinaryCodec.ReadBytesFromStream(stream, 16);
		header.HashSize = (uint)EndianBinaryCodec.ReadInt32FromStream(stream);
		// The hash length comes from the caller, not from the HashSize value read just before it.
		header.VerifierHash = EndianBinaryCodec.ReadBytesFromStream(stream, hashLength);
		return header;
	}
}
