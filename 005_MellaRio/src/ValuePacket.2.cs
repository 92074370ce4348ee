/*
 * Fills a fixed 22-byte packet of type 0x1061 from a chart record: variant, auto-split flag and
 * split kind in bytes 0 to 2, then values at fixed offsets.
 */
using System;

internal partial class ValuePacket : PacketBase
{
	internal ValuePacket(CellRecord4 record)
	{
		this.SetType(0x1061);
		this.SetLength(22);
		this.Data = new byte[22];
		switch (record.GetFormatCode())
		{
			// Any other format code leaves byte 0 at zero.
			case FormatCode.PieOfPie:
				this.Data[0] = 1;
				break;
			case FormatCode.BarOfPie:
				this.Data[0] = 2;
				break;
		}
		if (record.IsAutoSplit())
			this.Data[1] = 1;
		else
			this.Data[1] = 0;
		switch (record.GetSplitType())
		{
			// Only the slot for the chosen split kind is filled, so a Percent split sets bytes 6
			// and 7 and leaves 4, 5 and 12 to 19 at zero.
			case ValueFormat.Position:
				this.Data[2] = 0;
				Array.Copy(BitConverter.GetBytes((ushort)record.GetSplitValue()), 0, this.Data, 4, 2);
				break;
			case ValueFormat.Value:
				this.Data[2] = 1;
				Array.Copy(BitConverter.GetBytes((double)record.GetSplitValue()), 0, this.Data, 12, 8);
				break;
			case ValueFormat.Percent:
				this.Data[2] = 2;
				Array.Copy(BitConverter.GetBytes((ushort)record.GetSplitValue()), 0, this.Data, 6, 2);
				break;
			case ValueFormat.Custom:
				this.Data[2] = 3;
				break;
		}
		Array.Copy(BitConverter.GetBytes((ushort)record.GetSecondSize()), 0, this.Data, 8, 2);
		Array.Copy(BitConverter.GetBytes((ushort)record.GetGap()), 0, this.Data, 10, 2);
	}
}
