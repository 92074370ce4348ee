/*
 * Builds a table of per-index values from a worksheet's column collection, so GetCodeLength can
 * answer for any index. The constructor picks the size limits from the workbook's IsCalcAutomatic
 * setting. BuildCodeLengths must run for a worksheet before lookups. Indices beyond the table fall
 * back to the stored default value or to 15.
 */
using System;

internal class HuffmanCodeLengthBuilder
{
	internal readonly int WindowMask;

	internal readonly short MaxCodeLength;

	internal readonly int MaxMatchLength;

	internal Workbook2 Source;

	private int[] codeLengths;

	private int defaultFromIndex = 16384;

	private int defaultCodeLength = 15;

	internal HuffmanCodeLengthBuilder(Workbook2 source)
	{
		Source = source;
		if (source.IsCalcAutomatic())
		{
			WindowMask = 1048575;
			MaxCodeLength = 16383;
			MaxMatchLength = int.MaxValue;
		}
		else
		{
			WindowMask = 65535;
			MaxCodeLength = 255;
			MaxMatchLength = 32767;
		}
	}

	public void BuildCodeLengths(Worksheet4 worksheet)
	{
		// Reset first so that building for a second worksheet does not reuse the previous
		// worksheet's table or default.
		codeLengths = null;
		defaultFromIndex = 16384;
		defaultCodeLength = 15;
		ColumnCollection columns = worksheet.method_10().method_156();
		ColumnInfo defaultColumn = worksheet.method_10().method_156().class1537_0;
		if (defaultColumn != null && defaultColumn.method_18())
		{
			defaultFromIndex = defaultColumn.method_0();
			defaultCodeLength = defaultColumn.method_9();
		}
		int count = columns.Count;
		if (count > 0)
		{
			// The last entry's key sets the size, capped by MaxCodeLength; with a cap of 255 and a
			// last key of 300, the table holds 256 slots.
			count = Math.Min(columns.method_8(count - 1).method_0(), MaxCodeLength) + 1;
			codeLengths = new int[count];
			int lastIndex;
			for (int index = 0; index < codeLengths.Length; index++)
			{
				codeLengths[index] = 15;
				if (index >= defaultFromIndex)
				{
					codeLengths[index] = defaultCodeLength;
				}
			}
			lastIndex = columns.Count - 1;
			// Drops only trailing entries whose key would fall outside the table, such as keys of
			// 256 or more in the example above.
			for (; lastIndex > -1; lastIndex--)
			{
				if (columns.method_8(lastIndex).method_0() < count)
				{
					break;
				}
			}
			lastIndex++;
			for (int position = 0; position < lastIndex; position++)
			{
				ColumnInfo column = columns.method_8(position);
				// An entry value of -1 keeps the filled-in default for that index.
				if (column.method_9() != -1)
				{
					codeLengths[column.method_0()] = column.method_9();
				}
			}
		}
	}

	public int GetCodeLength(int index)
	{
		if (codeLengths != null && index < codeLengths.Length)
		{
			return codeLengths[index];
		}
		if (index >= defaultFromIndex)
		{
			return defaultCodeLength;
		}
		return 15;
	}
}
