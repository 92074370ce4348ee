/*
 * Serializes a cell as a 9-byte Kind 3 record holding its ube value, its position looked up in a
 * caller-supplied table, and a format code byte chosen by matching the cell's text against seven
 * fixed format strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class IndexRecord : SerializableRecord
{
	internal IndexRecord()
	{
	}

	internal void WriteEntry(Cell4 cell, Hashtable positions)
	{
		this.Kind = 3;
		this.Payload = new byte[9];
		Array.Copy(BitConverter.GetBytes(cell.ube()), 0, this.Payload, 0, 4);
		// The position key must be present, because a missing key yields null and unboxing it to
		// int throws.
		int position = (int)positions[cell.ComputePosition()];
		Array.Copy(BitConverter.GetBytes(position), 0, this.Payload, 4, 4);
		string text = cell.Text();
		if (text != null)
		{
			// The lookup is built on first use and then shared through LookupTables.bccl.
			if (LookupTables.bccl == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add("ad/MM/yy h:mm AM/PM;AA;AB", 0);
				dictionary.Add("d-MMM-yy;wxOy;WXY", 1);
				dictionary.Add("dd-MMM-yy;RST", 2);
				dictionary.Add("d-MMM;TUV", 3);
				dictionary.Add("MMM-yy;UVW", 4);
				dictionary.Add("h:mm AM/PM;ijk", 5);
				dictionary.Add("MMM-dd-yy h:mm;lmn", 6);
				LookupTables.bccl = dictionary;
			}
			int formatIndex;
			if (LookupTables.bccl.TryGetValue(text, out formatIndex))
			{
				// Null or unmatched text leaves byte 8 at zero, the same code as index 0; for
				// example "d-MMM;TUV" maps to index 3 and writes 23.
				switch (formatIndex)
				{
				case 0:
					this.Payload[8] = 0;
					return;
				case 1:
					this.Payload[8] = 7;
					return;
				case 2:
					this.Payload[8] = 15;
					return;
				case 3:
					this.Payload[8] = 23;
					return;
				case 4:
					this.Payload[8] = 29;
					return;
				case 5:
					this.Payload[8] = 36;
					return;
				case 6:
					this.Payload[8] = 42;
					return;
				}
			}
		}
	}
}
