using System;

/// <summary>
/// Wraps other records into a future record wrapper.
/// </summary>
internal class RecordWriter4 : PacketBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RecordWriter4"/> class.
	/// </summary>
	internal RecordWriter4()
	{
		SetRecordId(2129);
	}

	internal void WriteStreamRecord(CellData3 cellData, Connection connection)
	{
		TextRecordWriter writer = new TextRecordWriter();
		writer.BuildRecord(cellData, connection);
		WrapRecord(writer);
	}

	internal void WriteCommand(NameEntry entry)
	{
		RecordBlock2 block = new RecordBlock2();
		block.Load(entry);
		WrapRecord(block);
	}

	internal void WriteRangeRecord(CellData cellData, CellStyle6 style, Connection connection)
	{
		SharedFormulaRecord record = new SharedFormulaRecord(connection);
		record.Update(cellData, style);
		WrapRecord(record);
	}

	/// <summary>
	/// Fills the data with a wrapped begin marker.
	/// </summary>
	internal void InitHeaderA()
	{
		SetDataLength(12);
		m_data = new byte[] { 81, 8, 0, 0, 51, 16, 0, 0, 0, 0, 0, 0 };
	}

	internal void WriteSheetRecord(CellStyle6 style)
	{
		ObjectPositionRecord record = new ObjectPositionRecord(false);
		record.WriteRectangleFromFrame(style);
		WrapRecord(record);
	}

	/// <summary>
	/// Wraps a value record, taking the value from the cell data when given.
	/// </summary>
	/// <returns>True if a record was written.</returns>
	internal bool TryWriteRecord(CellData3 cellData, int value)
	{
		if (cellData == null && value == -1)
			return false;
		if (cellData != null)
			value = cellData.GetIndex();
		if (value == -1)
			return false;

		ValueCommand command = new ValueCommand(value);
		WrapRecord(command);
		return true;
	}

	internal void WriteRawBytes(byte[] bytes)
	{
		BlockWriter writer = new BlockWriter();
		writer.SetBytes(bytes);
		WrapRecord(writer);
	}

	internal void WriteNamedString(Connection connection, string text)
	{
		StringRecord3 record = new StringRecord3(connection, text);
		WrapRecord(record);
	}

	internal void WriteConditional(bool enabled, RecordBase5 record)
	{
		FlagSetter setter;
		if (enabled)
			setter = new FlagSetter(3);
		else
			setter = new FlagSetter(2);
		setter.UpdateFlags(record);
		WrapRecord(setter);
	}

	internal void WriteLocatedRecord(AttributeNode node, Connection connection, ColorPalette palette)
	{
		DrawCommand command = new DrawCommand(connection, palette);
		command.WriteFlaggedPixel(node, false);
		WrapRecord(command);
	}

	internal void WriteLinkedRecord(CellFormat7 format, Connection connection, ColorPalette palette)
	{
		FillPattern2 pattern = new FillPattern2(connection, palette);
		pattern.SetStyle(format);
		WrapRecord(pattern);
	}

	internal void WriteFormulaRecords(CellFormat7 format, ColorPalette palette, RecordWriter6 writer)
	{
		if (format == null)
			return;
		if (!format.HasExtendedProperties())
			return;
		if (format.GetExtendedProperties().GetCount() == 0)
			return;

		PropertyList list = new PropertyList();
		list.Load(format.GetExtendedProperties());
		WrapRecord(list);
		WriteTo(writer);
	}

	internal void WriteEmptyRecord()
	{
		DataWriter writer = new DataWriter();
		writer.SetValues((byte)12, 0, 0);
		WrapRecord(writer);
	}

	/// <summary>
	/// Fills the data with a wrapped end marker.
	/// </summary>
	internal void InitHeaderB()
	{
		SetDataLength(12);
		m_data = new byte[] { 81, 8, 0, 0, 52, 16, 0, 0, 0, 0, 0, 0 };
	}

	/// <summary>
	/// Stores the id, length and data of the specified record.
	/// </summary>
	private void WrapRecord(PacketBase record)
	{
		if (record.GetDataLength() < 4)
			SetDataLength(12);
		else
			SetDataLength((short)(8 + record.GetDataLength()));

		m_data = new byte[GetDataLength()];
		m_data[0] = 81;
		m_data[1] = 8;
		Array.Copy(BitConverter.GetBytes(record.GetRecordId()), 0, m_data, 4, 2);
		Array.Copy(BitConverter.GetBytes(record.GetDataLength()), 0, m_data, 6, 2);
		Array.Copy(record.GetData(), 0, m_data, 8, record.GetDataLength());
	}
}
