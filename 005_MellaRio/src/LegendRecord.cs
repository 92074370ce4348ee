/*
 * Builds a 20-byte record body with fixed defaults that later calls adjust. WriteItemInfo fills
 * four 4-byte position and size fields and the flags at byte 18, while MarkDirty and SetKind
 * rewrite byte 16.
 */
using System;

internal class LegendRecord : RecordBase
{
	internal LegendRecord(AccessMode2 mode)
	{
		this.method_5(4117);
		this.enum560_0 = mode;
		this.method_1(20);
		this.byte_0 = new byte[20];
		this.byte_0[16] = 3;
		this.byte_0[17] = 1;
		this.byte_0[18] = 31;
		this.byte_0[0] = 103;
		this.byte_0[1] = 13;
		this.byte_0[4] = 251;
		this.byte_0[5] = 5;
		this.byte_0[8] = 24;
		this.byte_0[9] = 2;
		this.byte_0[12] = 94;
		this.byte_0[13] = 2;
	}

	internal void MarkDirty()
	{
		this.byte_0[16] = 7;
	}

	internal void WriteItemInfo(ChartSeries3 series)
	{
		Array.Copy(BitConverter.GetBytes(series.Left()), 0, this.byte_0, 0, 4);
		Array.Copy(BitConverter.GetBytes(series.Top()), 0, this.byte_0, 4, 4);
		int value = 0;
		// A zero size falls back to 532 for this field and 323 for the next, but only when
		// IsWidthFixed is true; otherwise zero is written.
		if (series.GetHeight() != 0)
		{
			value = (int)series.GetHeight();
		}
		else if (series.IsWidthFixed())
		{
			value = 532;
		}
		Array.Copy(BitConverter.GetBytes(value), 0, this.byte_0, 8, 4);
		value = 0;
		if (series.GetWidth() != 0)
		{
			value = (int)series.GetWidth();
		}
		else if (series.IsWidthFixed())
		{
			value = 323;
		}
		Array.Copy(BitConverter.GetBytes(value), 0, this.byte_0, 12, 4);
		if (!series.HasAnyFixed())
		{
			// Byte 18 is reset to 2 before 4 and 8 are ORed in, which discards the value set by
			// the constructor.
			this.byte_0[18] = 2;
			this.byte_0[16] = 7;
			if (series.IsLeftFixed())
			{
				byte[] array = this.byte_0;
				int num = 18;
				array[num] |= 4;
			}
			if (series.IsTopFixed())
			{
				byte[] array2 = this.byte_0;
				int num2 = 18;
				array2[num2] |= 8;
			}
		}
		if (series.GetPending())
		{
			byte[] array3 = this.byte_0;
			int num3 = 18;
			array3[num3] |= 16;
		}
	}

	internal void SetKind(byte kind)
	{
		this.byte_0[16] = kind;
		if (kind == 0 || kind == 2)
		{
			byte[] array = this.byte_0;
			int num = 18;
			// Masking with 239 clears only the 16 bit that a pending series sets.
			array[num] &= 239;
		}
	}
}
