/*
 * Stores a 28-byte binary record of type 12001 that holds an unsigned tag, a date and time, and a
 * pair of integer coordinates. FillFields decodes the fields from a byte buffer at a given offset,
 * and LoadFields encodes them back at a given position. Both go through EndianBinaryCodec with the
 * same fixed layout. The properties expose the three fields directly.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal class TimestampedPointRecord : BinaryRecord
{
	internal const int TypeId = 12001;

	private uint field_2_uid;

	private DateTime field_3_last_modified;

	private Point field_4_thumbnail;

	internal TimestampedPointRecord()
	{
		RecordType = 12001;
	}

	internal TimestampedPointRecord(object obj, int recLen, int verCheck, int recInstance, byte[] data) : base(obj, recLen, verCheck, recInstance, data)
	{
	}

	/// <summary>
	/// Layout from offset: the tag at 0 (4 bytes), then 16-bit year at 4, month at 6, day of week
	/// at 8, day at 10, hour at 12, minute at 14, second at 16 and millisecond at 18, then 32-bit X
	/// at 20 and Y at 24; with offset 8, the year comes from bytes 12 and 13.
	/// </summary>
	protected override void FillFields(byte[] data, int offset, int lOffset)
	{
		field_2_uid = (uint)EndianBinaryCodec.ReadUInt32At(data, 0 + offset);
		short year = EndianBinaryCodec.ReadInt16At(data, 4 + offset);
		short month = EndianBinaryCodec.ReadInt16At(data, 6 + offset);
		// The day-of-week value is read and discarded because DateTime derives it from the date.
		EndianBinaryCodec.ReadInt16At(data, 8 + offset);
		short day = EndianBinaryCodec.ReadInt16At(data, 10 + offset);
		short hour = EndianBinaryCodec.ReadInt16At(data, 12 + offset);
		short minute = EndianBinaryCodec.ReadInt16At(data, 14 + offset);
		short second = EndianBinaryCodec.ReadInt16At(data, 16 + offset);
		short millisecond = EndianBinaryCodec.ReadInt16At(data, 18 + offset);
		// The DateTime constructor throws ArgumentOutOfRangeException for out-of-range parts, such
		// as month 0 or day 31 in April.
		field_3_last_modified = new DateTime((int)year, (int)month, (int)day, (int)hour, (int)minute, (int)second, (int)millisecond);
		int x = EndianBinaryCodec.ReadInt32At(data, 20 + offset);
		int y = EndianBinaryCodec.ReadInt32At(data, 24 + offset);
		field_4_thumbnail = new Point(x, y);
	}

	internal override int LoadFields(int pos, byte[] data)
	{
		EndianBinaryCodec.WriteUInt32At(data, pos, (long)field_2_uid);
		EndianBinaryCodec.WriteInt16At(data, 4 + pos, (short)field_3_last_modified.Year);
		EndianBinaryCodec.WriteInt16At(data, 6 + pos, (short)field_3_last_modified.Month);
		// The day of week is written from the DateTime, as 0 for Sunday through 6 for Saturday, so
		// the stored value at byte 8 always agrees with the date.
		EndianBinaryCodec.WriteInt16At(data, 8 + pos, (short)field_3_last_modified.DayOfWeek);
		EndianBinaryCodec.WriteInt16At(data, 10 + pos, (short)field_3_last_modified.Day);
		EndianBinaryCodec.WriteInt16At(data, 12 + pos, (short)field_3_last_modified.Hour);
		EndianBinaryCodec.WriteInt16At(data, 14 + pos, (short)field_3_last_modified.Minute);
		EndianBinaryCodec.WriteInt16At(data, 16 + pos, (short)field_3_last_modified.Second);
		EndianBinaryCodec.WriteInt16At(data, 18 + pos, (short)field_3_last_modified.Millisecond);
		EndianBinaryCodec.WriteInt32At(data, 20 + pos, field_4_thumbnail.X);
		EndianBinaryCodec.WriteInt32At(data, 24 + pos, field_4_thumbnail.Y);
		// Returns the fixed size 28, which is the number of bytes written from pos.
		return GetSize();
	}

	internal override int GetSize()
	{
		return 28;
	}

	internal override int GetRecordId()
	{
		return 12001;
	}

	internal uint Tag
	{
		get { return field_2_uid; }
		set { field_2_uid = value; }
	}

	internal DateTime Date
	{
		get { return field_3_last_modified; }
		set { field_3_last_modified = value; }
	}

	internal Point Point
	{
		get { return field_4_thumbnail; }
		set { field_4_thumbnail = value; }
	}
}
