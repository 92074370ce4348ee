/*
 * Builds a 20-byte record for a rectangle, with 32-bit x, y, width and height fields at offsets 4,
 * 8, 12 and 16 and mode bytes at 0 and 2. Each Write or Compute method fills these fields from a
 * different layout source, and several first ask the chart to update its layout so the values they
 * read are current.
 */
using System;

internal class PlotAreaRecord : PacketBase
{
	internal PlotAreaRecord(bool isAutomatic)
	{
		SetType((short)4175);
		SetLength(20);
		Data = new byte[20];
		if (isAutomatic)
		{
			Data[0] = 5;
		}
		else
		{
			Data[0] = 2;
		}
		Data[2] = 2;
	}

	internal void SetDefaults()
	{
		Data[12] = 44;
		Data[16] = 23;
	}

	internal void WritePosition(BlockContext context)
	{
		// A zero width plus height is treated as a layout not yet computed, so the chart is
		// updated before reading.
		if (context.GetWidth() + context.GetHeight() == 0)
		{
			context.GetChart().UpdateLayout(false, false);
		}
		Array.Copy(BitConverter.GetBytes(context.GetLeft()), 0, Data, 4, 2);
		Array.Copy(BitConverter.GetBytes(context.GetTop()), 0, Data, 8, 4);
		Array.Copy(BitConverter.GetBytes(context.GetWidth()), 0, Data, 12, 4);
		Array.Copy(BitConverter.GetBytes(context.GetHeight()), 0, Data, 16, 4);
	}

	/// <summary>
	/// Returns the computed width and height; when auto-sized it returns {0, 0} and leaves the size
	/// fields and byte 2 unchanged.
	/// </summary>
	internal int[] ComputePosition(ChartLayoutInfo info)
	{
		int[] array = new int[2];
		Array.Copy(BitConverter.GetBytes(info.GetLeft()), 0, Data, 4, 4);
		Array.Copy(BitConverter.GetBytes(info.GetTop()), 0, Data, 8, 4);
		if (!info.IsAutoSize())
		{
			// For example width 2000, scale width 800 and margin 10 give 2000 / 4000 * 800 - 10 =
			// 390, truncated to an int.
			array[0] = (int)(info.GetWidth() / 4000f * info.GetChart().GetArea().GetScaleWidth() - info.GetMarginX());
			array[1] = (int)(info.GetHeight() / 4000f * info.GetChart().GetArea().GetScaleHeight() - info.GetMarginY());
			Array.Copy(BitConverter.GetBytes(array[0]), 0, Data, 12, 4);
			Array.Copy(BitConverter.GetBytes(array[1]), 0, Data, 16, 4);
			Data[2] = 1;
		}
		return array;
	}

	/// <summary>
	/// Custom markers with manual position or size use left and top minus offsets, relative markers
	/// with a source store thousandths of the chart area, and all others use raw X and Y.
	/// </summary>
	internal void WriteLayout(CellInfo3 cell)
	{
		bool positioned = false;
		if (cell.GetMarkerType() == MarkerType.Custom)
		{
			if (cell.IsManualPosition() || cell.IsManualSize())
			{
				cell.GetChart().UpdateLayout(false, false);
				int num18 = cell.GetLeft() - cell.GetOffsetX();
				int num19 = cell.GetTop() - cell.GetOffsetY();
				Array.Copy(BitConverter.GetBytes(num18), 0, Data, 4, 4);
				Array.Copy(BitConverter.GetBytes(num19), 0, Data, 8, 4);
				positioned = true;
			}
		}
		else if (cell.GetMarkerType() == MarkerType.Relative && (cell.IsManualPosition() || cell.IsManualSize()) && cell.Source != null)
		{
			cell.GetChart().UpdateLayout(false, false);
			int left = cell.GetLeft() - cell.GetOffsetX();
			int top = cell.GetTop() - cell.GetOffsetY();
			CellFormatSource source = cell.Source;
			float num10 = left * source.GetOwner().GetArea().GetUnitWidth() / 4000f;
			float num11 = top * source.GetOwner().GetArea().GetUnitHeight() / 4000f;
			float num12 = source.GetOwner().GetChartArea().GetWidth() * source.GetOwner().GetArea().GetUnitWidth() / 4000f;
			float num13 = source.GetOwner().GetChartArea().GetHeight() * source.GetOwner().GetArea().GetUnitHeight() / 4000f;
			// With a nonzero unit width this is the position in thousandths of the chart area, so
			// left 250 in a 1000-wide area gives 250; adding 0.5 rounds only non-negative results
			// to nearest.
			int num14 = (int)(num10 * 1000f / num12 + 0.5);
			int num15 = (int)(num11 * 1000f / num13 + 0.5);
			int num16 = 0;
			int num17 = 0;
			// The object type sets each ratio's axis and sign; other types write 0 to both fields.
			switch (source.GetObjectType())
			{
			case ObjectType.Horizontal:
				num16 = num14;
				num17 = -num15;
				break;
			case ObjectType.HorizontalReversed:
				num16 = -num14;
				num17 = -num15;
				break;
			case ObjectType.Vertical:
				num16 = num15;
				num17 = num14;
				break;
			case ObjectType.VerticalReversed:
				num16 = -num15;
				num17 = num14;
				break;
			}
			Array.Copy(BitConverter.GetBytes(num16), 0, Data, 4, 4);
			Array.Copy(BitConverter.GetBytes(num17), 0, Data, 8, 4);
			positioned = true;
		}
		if (!positioned)
		{
			Array.Copy(BitConverter.GetBytes(cell.GetX()), 0, Data, 4, 4);
			Array.Copy(BitConverter.GetBytes(cell.GetY()), 0, Data, 8, 4);
		}
		// A zero width writes fixed low bytes 25 and 23 without consulting the height.
		if (cell.GetWidth() == 0)
		{
			Data[12] = 25;
			Data[16] = 23;
			return;
		}
		double num20 = cell.GetWidth() * cell.GetChart().GetArea().GetScaleWidth() / 4000d;
		double num21 = cell.GetHeight() * cell.GetChart().GetArea().GetScaleHeight() / 4000d;
		Array.Copy(BitConverter.GetBytes((int)num20), 0, Data, 12, 4);
		Array.Copy(BitConverter.GetBytes((int)num21), 0, Data, 16, 4);
	}

	internal void WriteBounds(BorderOptions options)
	{
		Array.Copy(BitConverter.GetBytes(options.GetX()), 0, Data, 4, 4);
		Array.Copy(BitConverter.GetBytes(options.GetY()), 0, Data, 8, 4);
		Array.Copy(BitConverter.GetBytes(options.GetWidth()), 0, Data, 12, 4);
		Array.Copy(BitConverter.GetBytes(options.GetHeight()), 0, Data, 16, 4);
	}

	internal void WriteExtent(ChartShape shape)
	{
		Array.Copy(BitConverter.GetBytes(shape.GetX()), 0, Data, 4, 4);
		Array.Copy(BitConverter.GetBytes(shape.GetY()), 0, Data, 8, 4);
		Array.Copy(BitConverter.GetBytes(shape.GetWidth()), 0, Data, 12, 4);
		Array.Copy(BitConverter.GetBytes(shape.GetHeight()), 0, Data, 16, 4);
	}
}
