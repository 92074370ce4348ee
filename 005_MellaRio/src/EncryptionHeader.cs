/*
 * Reads and writes a size-prefixed binary header of eight int fields followed by a provider name
 * string. The size prefix counts the bytes after itself. Read uses it to jump to the header's end
 * even when the stored header holds more than Read parses. Write reserves the prefix, writes the
 * fields, then seeks back to fill it in, so both methods need a seekable stream.
 */
using System;
using System.IO;

internal class EncryptionHeader
{
	private int flags;

	private int algorithmId;

	private int algorithmIdHash;

	private int providerType;

	private int reserved1;

	private int keySize;

	private int reserved2;

	private int reserved3;

	private string providerName;

	public int Flags2()
	{
		return flags;
	}

	public void SetFlags(int value)
	{
		flags = value;
	}

	public int AlgorithmId2()
	{
		return algorithmId;
	}

	public void SetAlgorithmId(int value)
	{
		algorithmId = value;
	}

	public int AlgorithmIdHash2()
	{
		return algorithmIdHash;
	}

	public void SetAlgorithmIdHash(int value)
	{
		algorithmIdHash = value;
	}

	public int ProviderType2()
	{
		return providerType;
	}

	public void SetProviderType(int value)
	{
		providerType = value;
	}

	public int Reserved12()
	{
		return reserved1;
	}

	public void SetReserved1(int value)
	{
		reserved1 = value;
	}

	public int KeySize2()
	{
		return keySize;
	}

	public void SetKeySize(int value)
	{
		keySize = value;
	}

	public int Reserved22()
	{
		return reserved2;
	}

	public void SetReserved2(int value)
	{
		reserved2 = value;
	}

	public int Reserved32()
	{
		return reserved3;
	}

	public void SetReserved3(int value)
	{
		reserved3 = value;
	}

	public string ProviderName()
	{
		return providerName;
	}

	public void SetProviderName(string value)
	{
		// A null or empty name is refused, so any name set through this method is non-empty.
		if (value == null || value.Length == 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		providerName = value;
	}

	public EncryptionHeader()
	{
	}

	public EncryptionHeader(Stream stream)
	{
		Read(stream);
	}

	public void Read(Stream stream)
	{
		byte[] buffer = new byte[4];
		// The start is kept so the end can be found from the size prefix rather than from what was
		// parsed.
		long position = stream.Position;
		int size = BinaryHelper2.smethod_0(stream, buffer);
		flags = BinaryHelper2.smethod_0(stream, buffer);
		algorithmId = BinaryHelper2.smethod_0(stream, buffer);
		algorithmIdHash = BinaryHelper2.smethod_0(stream, buffer);
		providerType = BinaryHelper2.smethod_0(stream, buffer);
		reserved1 = BinaryHelper2.smethod_0(stream, buffer);
		keySize = BinaryHelper2.smethod_0(stream, buffer);
		reserved2 = BinaryHelper2.smethod_0(stream, buffer);
		reserved3 = BinaryHelper2.smethod_0(stream, buffer);
		providerName = BinaryHelper2.smethod_2(stream);
		// Seeks to start + 4 + size, skipping any trailing bytes; for example, start 8 and size 40
		// end at 52, whatever the string read consumed.
		stream.Position = position + size + 4;
	}

	public void Write(Stream stream)
	{
		long position = stream.Position;
		// Four bytes are left for the size, which is known only once all fields are written.
		stream.Position += 4L;
		BinaryHelper2.smethod_3(stream, flags);
		BinaryHelper2.smethod_3(stream, algorithmId);
		BinaryHelper2.smethod_3(stream, algorithmIdHash);
		BinaryHelper2.smethod_3(stream, providerType);
		BinaryHelper2.smethod_3(stream, reserved1);
		BinaryHelper2.smethod_3(stream, keySize);
		BinaryHelper2.smethod_3(stream, reserved2);
		BinaryHelper2.smethod_3(stream, reserved3);
		BinaryHelper2.smethod_5(stream, providerName);
		long endPosition = stream.Position;
		// The size excludes its own 4 bytes, matching Read; for example, start 8 and end 52 give
		// 40.
		int size = (int)(endPosition - position) - 4;
		stream.Position = position;
		BinaryHelper2.smethod_3(stream, size);
		// Returns to the end so that later writes follow the header instead of overwriting it.
		stream.Position = endPosition;
	}
}
