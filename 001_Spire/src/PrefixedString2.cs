/*
 * Keeps a buffer whose first four bytes, read and written by EndianBinaryCodec, give the payload
 * length, followed by UTF-16 text padded with zero bytes; ToString decodes the payload and drops
 * trailing NUL characters.
 */
using System;
using System.Text;

internal class PrefixedString2
{
	private byte[] data;

	public int PayloadLength
	{
		get
		{
			return EndianBinaryCodec.ReadInt32At(this.data, 0);
		}
	}

	public byte[] Buffer
	{
		get
		{
			return this.data;
		}
	}

	public PrefixedString2()
	{
		this.data = new byte[4];
	}

	public PrefixedString2(byte[] source)
	{
		this.data = new byte[source.Length];
		Array.Copy(source, this.data, source.Length);
	}

	public override string ToString()
	{
		return Encoding.Unicode.GetString(this.data, 4, this.PayloadLength).TrimEnd(new char[1]);
	}

	public void SetValue(string value)
	{
		value = value.TrimEnd(new char[1]);
		// Prefix, text and a two-byte terminator, rounded up to a multiple of four: "ab" gives 10,
		// padded to 12, prefix 8.
		int size = 4 + (value.Length * 2) + 2;
		int remainder = size % 4;
		if (remainder != 0)
		{
			size = size - remainder + 4;
		}
		this.data = new byte[size];
		Array.Copy(Encoding.Unicode.GetBytes(value), 0, this.data, 4, value.Length * 2);
		EndianBinaryCodec.WriteInt32At(this.data, 0, size - 4);
	}
}
