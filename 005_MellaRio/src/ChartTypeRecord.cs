/*
 * Builds a 17-byte record of type 0x0810 from a SheetInfo. Bytes 0-1 repeat the type, bytes 8-11
 * hold the field's options, bytes 12-15 hold an item-type code, and the other bytes stay zero.
 */
using System;

#pragma warning disable
internal class ChartTypeRecord : BiffRecord3
{
	internal ChartTypeRecord(SheetInfo field)
	{
		SetRecordType((short)0x0810);
		SetLength(17);
		this.buffer = new byte[GetLength()];
		this.buffer[0] = 0x10;
		this.buffer[1] = 0x08;
		int options = field.Flags;
		if (field.HasMergedSXItem())
		{
			// Bit 0x0004 is added when the field has a merged item, on top of whatever Flags
			// already holds.
			options |= 0x0004;
		}
		Array.Copy(BitConverter.GetBytes(options), 0, this.buffer, 8, 4);
		Array.Copy(BitConverter.GetBytes(GetItemType(field.ItemType)),
			0, this.buffer, 12, 4);
	}
	/// <summary>
	/// Maps each ChartKind to a code, mostly from 0x1000 upward in case order with Auto at 0x1015.
	/// None and any unlisted value give 1.
	/// </summary>
	private static int GetItemType(ChartKind itemType)
	{
		switch (itemType)
		{
			case ChartKind.Auto:
				return 0x1015;
			case ChartKind.None:
				return 1;
			case ChartKind.Integer:
				return 0x1000;
			case ChartKind.Boolean:
				return 0x1001;
			case ChartKind.String:
				return 0x1002;
			case ChartKind.Double:
				return 0x1003;
			case ChartKind.Real:
				return 0x1004;
			case ChartKind.ErrorCode:
				return 0x1005;
			case ChartKind.DateTime:
				return 0x1006;
			case ChartKind.LogicalEmptyCell:
				return 0x1007;
			case ChartKind.TypeLogicalNumeric:
				return 0x1008;
			case ChartKind.Missing:
				return 0x1009;
			case ChartKind.Integer2:
				return 0x100A;
			case ChartKind.Day:
				return 0x100B;
			case ChartKind.Year:
				return 0x100C;
			case ChartKind.Month:
				return 0x100D;
			case ChartKind.Quarter:
				return 0x100E;
			case ChartKind.Week:
				return 0x100F;
			case ChartKind.Hour:
				return 0x1010;
			case ChartKind.Minute:
				return 0x1011;
			case ChartKind.Second:
				return 0x1012;
			case ChartKind.Range:
				return 0x1013;
		}
		return 1;
	}
}
