/// <summary>
/// Serializes a worksheet as Kind 147. The payload is 23 bytes plus two per lri character, byte 1
/// sets bit 1 when lpz().why() is false and bit 4 when lpc is true, the color is written from
/// offset 3, bytes 11 to 18 are set to 255, and the text is written from offset 19.
/// </summary>
internal class TextRecord : SerializableRecord
{
	internal TextRecord()
	{
		Kind = 147;
	}

	internal void WriteText(Worksheet2 sheet)
	{
		int flags = 0;
		int size = 23;
		string text = sheet.lri();
		if (text != null)
		{
			size += text.Length * 2;
		}
		this.Payload = new byte[size];
		if (!sheet.lpz().why())
		{
			flags |= 1;
		}
		if (sheet.lpc())
		{
			flags |= 4;
		}
		this.Payload[0] = 201;
		this.Payload[1] = (byte)flags;
		this.WriteColor(this.Payload, 3, sheet.loz());
		for (int index = 11; index <= 18; index++)
		{
			this.Payload[index] = 255;
		}
		int offset = 19;
		BinarySerializer.WriteString(this.Payload, ref offset, text);
	}
}
