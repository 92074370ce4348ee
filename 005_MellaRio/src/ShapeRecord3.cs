/*
 * Type-43 record whose payload WriteContent builds from cell data: fixed fields in the first 21
 * bytes, then the label separator string.
 */
using System;

internal class ShapeRecord3 : TaggedPayload
{
	internal ShapeRecord3()
	{
		this.typeCode = 43;
	}

	internal void WriteContent(CellData3 data, EvaluationContext context)
	{
		int option = 0;
		// The size is 25 bytes plus two per separator character, so a 2-character separator gives
		// 29.
		int count = 25 + data.GetLabelSeparator().Length * 2;
		this.payload = new byte[count];
		Array.Copy(BitConverter.GetBytes((ushort)data.GetDropLinesDistance()), 0, this.payload, 0, 2);
		if (data.IsInvertIfNegative())
		{
			option |= 0x0008;
		}
		if (data.IsCategoryName())
		{
			option |= 0x0002;
		}
		// If both flags are set, the option value is 0x000A.
		Array.Copy(BitConverter.GetBytes((ushort)option), 0, this.payload, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)data.GetDropLinesWidth()), 0, this.payload, 4, 2);
		// Bytes 7 and 11 are never written and stay zero.
		this.payload[6] = data.GetUpDownBarWidth();
		this.payload[8] = (byte)Checksum.HexValue(data.GetRachange());
		this.payload[9] = data.GetRotation();
		this.payload[10] = data.GetDataSymbolSize();
		this.WriteOperandValue(this.payload, 12, data.Fill, 64, context);
		this.payload[20] = Checksum.HexValue(data.GetSeriesOverlap());
		int offset = 21;
		PacketSerializer.WriteString(this.payload, ref offset, data.GetLabelSeparator());
	}
}
