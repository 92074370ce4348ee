/*
 * Holds key info, a salt, a hash size and encrypted data, and moves them to or from a stream in
 * one fixed order. That order is the key info length, the key info, the salt, the hash size, and
 * finally the encrypted data, which takes up the rest of the stream. Write emits the fields in the
 * same order that Read consumes them.
 */
using MellaRio.Core.Parser.Biff_Records;

internal class CryptoHeader
{
	private byte[] keyInfo;

	private byte[] salt = new byte[16];

	private byte[] encryptedData;

	private int hashSize;

	public byte[] GetKeyInfo()
	{
		return keyInfo;
	}

	public void SetKeyInfo(byte[] value)
	{
		keyInfo = value;
	}

	public byte[] GetSalt()
	{
		return salt;
	}

	public void SetSalt(byte[] value)
	{
		salt = value;
	}

	public byte[] GetEncryptedData()
	{
		return encryptedData;
	}

	public void SetEncryptedData(byte[] value)
	{
		encryptedData = value;
	}

	public int GetHashSize()
	{
		return hashSize;
	}

	public void SetHashSize(int value)
	{
		hashSize = value;
	}

	public CryptoHeader()
	{
	}

	public CryptoHeader(System.IO.Stream stream)
	{
		Read(stream);
	}

	public void Read(System.IO.Stream stream)
	{
		if (stream == null)
		{
			throw new System.ArgumentNullException(FilePassRecord.b("⮇➉ౕᦒᓔṖ᩟㚙ᆛ㞝㪟᫡⬣《ျ⮧ᴩ㖫ᄭ㸯愱᮳䴵⾷㮹᭻╽哿ད丱", 16));
		}
		byte[] buffer = new byte[4];
		int keyInfoLength = BinaryHelper.axkm(stream, buffer);
		// Rejects a negative length, or one longer than the bytes left, before allocating.
		if (keyInfoLength < 0 || keyInfoLength > stream.Length - stream.Position)
		{
			throw new System.IO.InvalidDataException();
		}
		keyInfo = new byte[keyInfoLength];
		stream.Read(keyInfo, 0, keyInfoLength);
		// Fills the whole current salt array: 16 bytes unless SetSalt replaced it.
		stream.Read(salt, 0, salt.Length);
		hashSize = BinaryHelper.axkm(stream, buffer);
		// Whatever remains after the hash size becomes the encrypted data.
		int dataLength = (int)(stream.Length - stream.Position);
		encryptedData = new byte[dataLength];
		stream.Read(encryptedData, 0, dataLength);
	}

	public void Write(System.IO.Stream stream)
	{
		// keyInfo and encryptedData must both be set before calling, or reading their Length
		// throws.
		int keyInfoLength = keyInfo.Length;
		BinaryHelper.axkm(stream, keyInfoLength);
		stream.Write(keyInfo, 0, keyInfoLength);
		stream.Write(salt, 0, salt.Length);
		BinaryHelper.axkm(stream, hashSize);
		int dataLength = encryptedData.Length;
		stream.Write(encryptedData, 0, dataLength);
	}
}
