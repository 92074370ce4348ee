/*
 * Record with six integer fields that it turns into a fixed-size binary payload; FixedRecordBase
 * calls ReadPayload and WritePayload, and the properties let each field be edited directly.
 */
using System.IO;

internal class FixedRecord2 : FixedRecordBase
{
	private int offsetX2;
	private int offsetY2;
	private int extentX2;
	private int extentY2;
	private int spanX2;
	private int spanY2;

	/// <summary>
	/// Passes fixed values to FixedRecordBase and sets no field, so all six fields start at zero.
	/// </summary>
	internal FixedRecord2() : base(61458, 0x0)
	{
	}

	/// <summary>
	/// Reads six little-endian 32-bit integers in declaration order, and WritePayload must keep
	/// that order so a read followed by a write round-trips.
	/// </summary>
	protected override void ReadPayload(BinaryReader reader)
	{
		offsetX2 = reader.ReadInt32();
		offsetY2 = reader.ReadInt32();
		extentX2 = reader.ReadInt32();
		extentY2 = reader.ReadInt32();
		spanX2 = reader.ReadInt32();
		spanY2 = reader.ReadInt32();
	}

	protected override void WritePayload(BinaryWriter writer)
	{
		writer.Write(offsetX2);
		writer.Write(offsetY2);
		writer.Write(extentX2);
		writer.Write(extentY2);
		writer.Write(spanX2);
		writer.Write(spanY2);
	}

	/// <summary>
	/// The size is constant and does not depend on the field values.
	/// </summary>
	internal override int GetRecordSize()
	{
		return 32;
	}

	public int OffsetX2
	{
		get { return offsetX2; }
		set { offsetX2 = value; }
	}

	public int OffsetY2
	{
		get { return offsetY2; }
		set { offsetY2 = value; }
	}

	public int ExtentX2
	{
		get { return extentX2; }
		set { extentX2 = value; }
	}

	public int ExtentY2
	{
		get { return extentY2; }
		set { extentY2 = value; }
	}

	public int SpanX2
	{
		get { return spanX2; }
		set { spanX2 = value; }
	}

	public int SpanY2
	{
		get { return spanY2; }
		set { spanY2 = value; }
	}
}
