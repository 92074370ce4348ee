/*
 * WriteTo fetches the ChildSerializer registered under ChildKey in tables, lets it process the
 * cell first, then writes each non-empty entry of Labels and Values to the cell by its array
 * index. Names and Codes are written only when both Marked and HasFooters are true, and then only
 * after cell.whh(true) has been called.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordSerializer
{
	internal string Title;

	internal string ChildKey;

	internal bool Marked;

	internal bool HasFooters;

	internal string[] Labels;

	internal string[] Values;

	internal string[] Names;

	internal string[] Codes;

	internal void WriteTo(Cell6 cell, ReferenceTables tables)
	{
		int num = 17;
		// A null ChildKey is replaced by a default key and stored in the field, so later calls
		// reuse that key.
		if (ChildKey == null)
		{
			ChildKey = RecordTableEnumerator.b("", num);
		}
		ChildSerializer obj = (ChildSerializer)tables.aysc.anmc[ChildKey];
		obj.sch(cell);
		if (Labels != null)
		{
			// Null or empty entries are skipped, not compacted: Labels {"a", "", "c"} writes index
			// 0 and index 2 only.
			for (int num3 = 0; num3 < Labels.Length; num3++)
			{
				if (Labels[num3] == null)
				{
					continue;
				}
				if (Labels[num3].Length == 0)
				{
					continue;
				}
				cell.wfs(num3, Labels[num3]);
			}
		}
		if (Values != null)
		{
			for (int num4 = 0; num4 < Values.Length; num4++)
			{
				if (Values[num4] == null)
				{
					continue;
				}
				if (Values[num4].Length == 0)
				{
					continue;
				}
				cell.wfy(num4, Values[num4]);
			}
		}
		// If either flag is false, Names and Codes are ignored even when they hold values.
		if (!Marked || !HasFooters)
		{
			return;
		}
		cell.whh(true);
		if (Names != null)
		{
			for (int num5 = 0; num5 < Names.Length; num5++)
			{
				if (Names[num5] == null)
				{
					continue;
				}
				if (Names[num5].Length == 0)
				{
					continue;
				}
				cell.wfn(num5, Names[num5]);
			}
		}
		if (Codes == null)
		{
			return;
		}
		for (int num6 = 0; num6 < Codes.Length; num6++)
		{
			if (Codes[num6] == null)
			{
				continue;
			}
			if (Codes[num6].Length == 0)
			{
				continue;
			}
			cell.wfu(num6, Codes[num6]);
		}
	}
}
