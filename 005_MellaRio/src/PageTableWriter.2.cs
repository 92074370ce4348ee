/*
 * Serializes page data into a type 176 record as soon as it is constructed. WriteTable sizes the
 * buffer as a 44-byte fixed part plus the byte lengths of two strings. It then writes, in order: a
 * cell range, a position, phase and index fields, counts, spans, two values, the string lengths
 * and the strings themselves. WriteEntry writes the first range.
 */
using System;

#nullable disable
internal partial class PageTableWriter : PacketBase
{
	/// <summary>
	/// Set before WriteTable runs, and read only there.
	/// </summary>
	private PageData pageData;

	internal PageTableWriter(PageData data)
	{
		this.eos((short) 176);
		this.pageData = data;
		this.WriteTable();
	}

	/// <summary>
	/// Writes four 16-bit fields: first column, last column, first row and last row. Returns the 8
	/// bytes it used.
	/// </summary>
	internal int WriteEntry(byte[] buffer, int offset, CellRange2 range)
	{
		Array.Copy((Array) BitConverter.GetBytes((ushort) range.FirstColumn), 0, (Array) buffer, offset, 2);
		Array.Copy((Array) BitConverter.GetBytes((ushort) range.LastColumn), 0, (Array) buffer, offset + 2, 2);
		Array.Copy((Array) BitConverter.GetBytes((ushort) range.FirstRow), 0, (Array) buffer, offset + 4, 2);
		// Last row is capped at 255. For example, 300 is written as 255, and 40 is written as is.
		if (range.LastRow < (int) byte.MaxValue)
			Array.Copy((Array) BitConverter.GetBytes((ushort) range.LastRow), 0, (Array) buffer, offset + 6, 2);
		else
			Array.Copy((Array) BitConverter.GetBytes((ushort) byte.MaxValue), 0, (Array) buffer, offset + 6, 2);
		return 8;
	}

	internal void WriteTable()
	{
		int textLength = WorkbookHelper.GetStringByteLength(this.pageData.kco);
		textLength += WorkbookHelper.GetStringByteLength(this.pageData.kcp);
		// Fixed part: 8 + 6 + 4 + 4 + 2 + 8 + 4 + 2 + 2 + 2 + 2 = 44 bytes.
		this.eoo((short) (44 + textLength));
		this.eok = new byte[(int) this.eon()];
		int offset = 0;
		CellInfo2 cell = this.pageData.kci;
		this.WriteEntry(this.eok, offset, cell.esr());
		offset += 8;
		CellRange2 range = cell.eso();
		// One past the range's last column. For example, 5 gives 6.
		int nextColumn = range.LastColumn + 1;
		Array.Copy((Array) BitConverter.GetBytes((ushort) cell.eps), 0, (Array) this.eok, offset, 2);
		Array.Copy((Array) BitConverter.GetBytes((ushort) nextColumn), 0, (Array) this.eok, offset + 2, 2);
		Array.Copy((Array) BitConverter.GetBytes((ushort) range.FirstRow), 0, (Array) this.eok, offset + 4, 2);
		offset += 6;
		// When epi is null, these two bytes stay zero.
		if (cell.epi != null)
			Array.Copy((Array) BitConverter.GetBytes((short) cell.epi.ajoa()), 0, (Array) this.eok, offset, 2);
		Array.Copy((Array) BitConverter.GetBytes((short) 0), 0, (Array) this.eok, offset + 2, 2);
		offset += 4;
		// With at least two kck entries, writes a phase code and an index. An index that is the
		// last one in its list becomes 0xFFFF. For example, index 3 of 4 is written as 65535.
		if (this.pageData.kck.anyn() >= 2)
		{
			BlockInfo block = cell.esj();
			int index = block.osj();
			// For any other phase, the code stays zero and the index is written unchanged.
			switch (block.orf)
			{
				case PagePhase.First:
					Array.Copy((Array) BitConverter.GetBytes((short) 1), 0, (Array) this.eok, offset, 2);
					if (index == cell.esg().anyn() - 1)
						index = -1;
					break;
				case PagePhase.Second:
					Array.Copy((Array) BitConverter.GetBytes((short) 2), 0, (Array) this.eok, offset, 2);
					if (index == cell.esf().anyn() - 1)
						index = -1;
					break;
			}
			if (index != -1)
				Array.Copy((Array) BitConverter.GetBytes((ushort) index), 0, (Array) this.eok, offset + 2, 2);
			else
				Array.Copy((Array) BitConverter.GetBytes((ushort) ushort.MaxValue), 0, (Array) this.eok, offset + 2, 2);
		}
		else
		{
			// With fewer than two entries, writes phase 1 and no index (0xFFFF).
			Array.Copy((Array) BitConverter.GetBytes((short) 1), 0, (Array) this.eok, offset, 2);
			Array.Copy((Array) BitConverter.GetBytes((ushort) ushort.MaxValue), 0, (Array) this.eok, offset + 2, 2);
		}
		offset += 4;
		int count = this.pageData.kcj.anyn();
		Array.Copy((Array) BitConverter.GetBytes((short) count), 0, (Array) this.eok, offset, 2);
		// Only 2 bytes here; the next three counts share one 8-byte block.
		offset += 2;
		count = this.pageData.kcl.anyn();
		Array.Copy((Array) BitConverter.GetBytes((short) count), 0, (Array) this.eok, offset, 2);
		count = this.pageData.kcm.anyn();
		Array.Copy((Array) BitConverter.GetBytes((short) count), 0, (Array) this.eok, offset + 2, 2);
		count = this.pageData.kcn.anyn();
		Array.Copy((Array) BitConverter.GetBytes((short) count), 0, (Array) this.eok, offset + 4, 2);
		count = this.pageData.kck.anyn();
		Array.Copy((Array) BitConverter.GetBytes((short) count), 0, (Array) this.eok, offset + 6, 2);
		offset += 8;
		int[] spans = new int[2]
		{
			cell.esm(),
			cell.esn()
		};
		// A zero span is written as 1.
		if (spans[0] == 0)
			spans[0] = 1;
		if (spans[1] == 0)
			spans[1] = 1;
		Array.Copy((Array) BitConverter.GetBytes((short) spans[0]), 0, (Array) this.eok, offset, 2);
		Array.Copy((Array) BitConverter.GetBytes((short) spans[1]), 0, (Array) this.eok, offset + 2, 2);
		offset += 4;
		Array.Copy((Array) BitConverter.GetBytes(this.pageData.kcq), 0, (Array) this.eok, offset, 2);
		offset += 2;
		Array.Copy((Array) BitConverter.GetBytes(this.pageData.kcr), 0, (Array) this.eok, offset, 2);
		offset += 2;
		// Writes the strings' Length values, while the buffer size came from GetStringByteLength.
		int length = this.pageData.kco.Length;
		Array.Copy((Array) BitConverter.GetBytes((short) length), 0, (Array) this.eok, offset, 2);
		offset += 2;
		length = this.pageData.kcp.Length;
		Array.Copy((Array) BitConverter.GetBytes((short) length), 0, (Array) this.eok, offset, 2);
		offset += 2;
		// Offset advances by whatever WriteMarkedString reports.
		offset += StringCodec.WriteMarkedString(this.eok, offset, this.pageData.kco);
		offset += StringCodec.WriteMarkedString(this.eok, offset, this.pageData.kcp);
	}
}
