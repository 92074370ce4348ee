/*
 * Builds a payload tagged 156: byte 0 holds 0, 1 or 2 from two checks on ahmh, offset 4 holds
 * ahmj, then two strings follow from offset 8.
 */
using System;

internal partial class RecordSerializer2 : TaggedPayload
{
	internal RecordSerializer2()
	{
		base.typeCode = 156;
	}
	internal void WriteRecord(WorkbookContext4 context)
	{
		int size = 8;
		string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + context.ahmj;
		// Reserves 4 bytes plus two per character for each string, so a 3-character text adds 10
		// bytes.
		size += 4 + text.Length * 2;
		size += 4 + context.ahmh.lns().Length * 2;
		this.payload = new byte[size];
		if (!context.ahmh.lpp())
		{
			this.payload[0] = 1;
			if (context.ahmh.lpq())
			{
				this.payload[0] = 2;
			}
		}
		Array.Copy(BitConverter.GetBytes(context.ahmj), 0, this.payload, 4, 4);
		int offset = 8;
		PacketSerializer.WriteString(this.payload, ref offset, text);
		PacketSerializer.WriteString(this.payload, ref offset, context.ahmh.lns());
	}
}
