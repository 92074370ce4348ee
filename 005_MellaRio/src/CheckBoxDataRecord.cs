/*
 * Models a check box's object sub-record as a one-byte state and an enabled flag. It reads both
 * from the raw payload and writes them back in a fixed 12-byte layout in which every other byte is
 * zero.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;
using System;

[CLSCompliant(false)]
internal class CheckBoxDataRecord : ObjSubRecord
{
	private byte state;

	private bool isEnabled;

	public CheckState State
	{
		get
		{
			return (CheckState)this.state;
		}
		set
		{
			this.state = (byte)value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}

	public CheckBoxDataRecord() : base(TObjSubRecordType.ftCblsData)
	{
	}

	public CheckBoxDataRecord(TObjSubRecordType type, ushort length, byte[] data) : base(type, length, data)
	{
	}

	/// <summary>
	/// The payload starts after the 4-byte header that WriteData emits, so data[0] is the byte
	/// written at offset 4 and data[6] the byte written at offset 10.
	/// </summary>
	protected override void ParseData(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		this.state = data[0];
		// Only the value 3 means disabled; any other byte, such as the 2 that WriteData uses,
		// reads as enabled.
		this.isEnabled = data[6] != 3;
	}

	public override void WriteData(DataProvider provider, int offset)
	{
		provider.WriteInt16(offset, (short)this.fdo());
		offset += 2;
		provider.WriteInt16(offset, (short)(this.__n5feceb66ffc86f38d952786c(ExcelVersion.Version97to2003) - 4));
		offset += 2;
		provider.WriteByte(offset, this.state);
		offset++;
		provider.WriteInt32(offset, 0);
		offset += 4;
		provider.WriteByte(offset, 0);
		offset++;
		provider.WriteByte(offset, this.isEnabled ? (byte)2 : (byte)3);
		offset++;
		provider.WriteByte(offset, 0);
		offset++;
	}

	public override int GetDataSize(ExcelVersion version)
	{
		return 12;
	}
}
