/// <summary>
/// Serializes CellBorders as a 51-byte Kind 46 record. Byte 0 holds IsUniform as bit 1 and IsMerged
/// as bit 2, and the top, bottom, left and right lines take 10-byte slots at offsets 1, 11, 21 and
/// 31. The diagonal fills offset 41 only when either flag is set and otherwise stays zero.
/// </summary>
internal class PageSetupRecord : SerializableRecord
{
	internal PageSetupRecord()
	{
		Kind = 46;
	}

	internal void WriteOptions(CellBorders borders)
	{
		this.Payload = new byte[51];
		int flags = 0;
		if (borders.IsUniform)
		{
			flags |= 1;
		}
		if (borders.IsMerged)
		{
			flags |= 2;
		}
		WriteBorder(1, borders.Top);
		WriteBorder(11, borders.Bottom);
		WriteBorder(21, borders.Left);
		WriteBorder(31, borders.Right);
		if (borders.IsMerged || borders.IsUniform)
		{
			WriteBorder(41, borders.Diagonal);
		}
		this.Payload[0] = ((byte)flags);
	}

	private void WriteBorder(int offset, BorderLine2 line)
	{
		this.Payload[offset] = ((byte)NumericHelper.bblz(line.aprs));
		this.WriteReference(this.Payload, offset + 2, line.aprr, 64);
	}
}
