using System;
using System.Text;

/// <summary>
/// Writes a string with a 7-byte header holding the code, length, char count and a flag that is 1
/// when the encoding is not one byte per char. A body of 8224 bytes or more is split: the first
/// record carries 8221 or 8220 bytes, and the rest follow under 5-byte headers with code 60, each
/// carrying up to 8223 or 8222 bytes.
/// </summary>
internal class StringRecord2 : RecordBase
{
	private int charCount;

	/// <summary>
	/// True when the encoding gives one byte per char; it stays true when no bytes are produced.
	/// </summary>
	private bool isCompressed = true;

	internal StringRecord2(string value)
	{
		SetCode(519);
		data = StringHelper.GetStringBytes(value);
		charCount = value.Length;
		if (data != null)
		{
			isCompressed = data.Length == value.Length;
		}
	}

	internal override void WriteTo(RecordWriter writer)
	{
		// With no encoded bytes, only a header with length 3 and zero count is written.
		if (data == null)
		{
			data = new byte[7];
			data[0] = 7;
			data[1] = 2;
			data[2] = 3;
			writer.Write(data);
			return;
		}
		int totalLength = 3 + data.Length;
		byte[] header = new byte[7];
		header[0] = 7;
		header[1] = 2;
		Array.Copy(BitConverter.GetBytes(charCount), 0, header, 4, 2);
		if (!isCompressed)
		{
			header[6] = 1;
		}
		if (totalLength < 8224)
		{
			Array.Copy(BitConverter.GetBytes(3 + data.Length), 0, header, 2, 2);
			writer.Write(header);
			writer.Write(data);
			return;
		}
		// For example, 10000 one-byte chars give a first record of 8221 bytes and one continuation
		// of 1779.
		int chunkLength = ((!isCompressed) ? 8220 : 8221);
		Array.Copy(BitConverter.GetBytes(3 + chunkLength), 0, header, 2, 2);
		writer.Write(header);
		writer.Write(data, 0, chunkLength);
		int offset = chunkLength;
		chunkLength = ((!isCompressed) ? 8222 : 8223);
		header = new byte[5];
		header[0] = 60;
		if (!isCompressed)
		{
			header[4] = 1;
		}
		while (offset < data.Length)
		{
			if (chunkLength > data.Length - offset)
			{
				chunkLength = data.Length - offset;
			}
			Array.Copy(BitConverter.GetBytes(1 + chunkLength), 0, header, 2, 2);
			writer.Write(header);
			writer.Write(data, offset, chunkLength);
			offset += chunkLength;
		}
	}
}
