/*
 * Holds three 16-bit values and an optional label in a fixed layout: rank, weight and angle, then
 * the label, padded to an even byte count. ReadFrom returns the offset just past the block, and
 * GetSize computes the even size the layout takes.
 */
using MellaRio.Core.Parser.Biff_Records;

internal class LayoutBlock
{
	private short rank;

	private short weight;

	private short angle;

	private string label;

	public short Rank
	{
		get
		{
			return rank;
		}
		set
		{
			rank = value;
		}
	}

	public short Weight
	{
		get
		{
			return weight;
		}
		set
		{
			weight = value;
		}
	}

	public short Angle
	{
		get
		{
			return angle;
		}
		set
		{
			angle = value;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public void WriteTo(DataProvider provider, int offset)
	{
		int start = offset;
		provider.WriteInt16(offset, rank);
		offset += 2;
		provider.WriteInt16(offset, weight);
		offset += 2;
		provider.WriteInt16(offset, angle);
		offset += 2;
		provider.WriteString16BitUpdateOffset(ref offset, label);
		int written = offset - start;
		// An odd total gets one trailing byte of value 10, and ReadFrom skips such a byte the same
		// way.
		if (written % 2 != 0)
		{
			provider.WriteByte(offset, 10);
		}
	}

	public int ReadFrom(DataProvider provider, int offset)
	{
		int start = offset;
		rank = provider.ReadInt16(offset);
		offset += 2;
		weight = provider.ReadInt16(offset);
		offset += 2;
		// Angle and label are read only while more than two bytes remain past the offset. A short
		// block leaves them at their previous values.
		if (provider.Capacity > offset + 2)
		{
			angle = provider.ReadInt16(offset);
			offset += 2;
			if (provider.Capacity > offset + 2)
			{
				label = provider.ReadString16BitUpdateOffset(ref offset);
			}
		}
		int read = offset - start;
		if (read % 2 != 0)
		{
			offset++;
		}
		return offset;
	}

	public int GetSize()
	{
		int size = 0;
		if (label != null)
		{
			// For example, label "ab" gives 4 + 3 + 6 = 13, which rounds up to 14. No label gives
			// 6.
			size += label.Length * 2;
			size += 3;
		}
		size += 6;
		if (size % 2 != 0)
		{
			size++;
		}
		return size;
	}

	public LayoutBlock Duplicate()
	{
		// This is a shallow copy, so the label string is shared, which is harmless because strings
		// are immutable.
		return (LayoutBlock)MemberwiseClone();
	}
}
