/*
 * Stores three 16-bit codes and an optional string of 16-bit characters in a DataProvider, reads
 * them back, and reports their size. WriteTo and ReadFrom follow the same layout: codes first,
 * then the string, then one pad byte when the written or read span is odd, so each record occupies
 * an even number of bytes. GetSize uses the same even rounding.
 */
using MellaRio.Core.Parser.Biff_Records;

internal class CodedLabelRecord
{

	private short firstCode;

	private short secondCode;

	private short thirdCode;

	private string label;

	public short FirstCode
	{
		get
		{
			return this.firstCode;
		}
		set
		{
			this.firstCode = value;
		}
	}

	public short SecondCode
	{
		get
		{
			return this.secondCode;
		}
		set
		{
			this.secondCode = value;
		}
	}

	public short ThirdCode
	{
		get
		{
			return this.thirdCode;
		}
		set
		{
			this.thirdCode = value;
		}
	}

	public string Label
	{
		get
		{
			return this.label;
		}
		set
		{
			this.label = value;
		}
	}

	public CodedLabelRecord()
	{
	}

	public void WriteTo(DataProvider provider, int offset)
	{
		int start = offset;
		provider.WriteInt16(offset, this.firstCode);
		offset = offset + 2;
		provider.WriteInt16(offset, this.secondCode);
		offset = offset + 2;
		provider.WriteInt16(offset, this.thirdCode);
		offset = offset + 2;
		provider.WriteString16BitUpdateOffset(ref offset, this.label);
		int length = offset - start;
		// The pad byte is written at offset, but offset is not advanced past it because the method
		// returns nothing.
		if (length % 2 != 0)
		{
			provider.WriteByte(offset, 10);
		}
	}

	public int ReadFrom(DataProvider provider, int offset)
	{
		int start = offset;
		this.firstCode = provider.ReadInt16(offset);
		offset = offset + 2;
		this.secondCode = provider.ReadInt16(offset);
		offset = offset + 2;
		// The third code and the label are read only while Capacity exceeds offset + 2, so on a
		// short buffer they keep their previous values.
		if (provider.Capacity > offset + 2)
		{
			this.thirdCode = provider.ReadInt16(offset);
			offset = offset + 2;
			if (provider.Capacity > offset + 2)
			{
				this.label = provider.ReadString16BitUpdateOffset(ref offset);
			}
		}
		// The pad byte is skipped here so that the returned offset lands on the next even-aligned
		// record.
		int length = offset - start;
		if (length % 2 != 0)
		{
			offset = offset + 1;
		}
		return offset;
	}

	public int GetSize()
	{
		int size = 0;
		if (this.label != null)
		{
			// A label adds two bytes per character plus 3, so a two-character label gives 4 + 3 +
			// 6 = 13, rounded up to 14; with no label the size is 6.
			size = size + this.label.Length * 2;
			size = size + 3;
		}
		size = size + 6;
		if (size % 2 != 0)
		{
			size = size + 1;
		}
		return size;
	}

	/// <summary>
	/// MemberwiseClone gives a shallow copy, and all fields are either shorts or an immutable
	/// string.
	/// </summary>
	public CodedLabelRecord Clone()
	{
		return (CodedLabelRecord)base.MemberwiseClone();
	}
}
