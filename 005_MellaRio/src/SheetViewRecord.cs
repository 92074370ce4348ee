/*
 * Holds a 20-byte payload: left, top, width and height as 4-byte integers at offsets 0-12, plus
 * flag bytes at 16 and 18. The constructor seeds defaults, and WriteProperties overwrites all four
 * integers.
 */
using System;

/// <summary>
/// Represents the legend record.
/// </summary>
internal class SheetViewRecord : PacketBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="SheetViewRecord"/> class.
	/// </summary>
	internal SheetViewRecord(Connection connection)
	{
		SetRecordId(4117);
		m_connection = connection;
		SetDataLength(20);
		m_data = new byte[20];
		m_data[16] = 3;
		m_data[17] = 1;
		m_data[18] = 31;
		m_data[0] = 103;
		m_data[1] = 13;
		m_data[4] = 251;
		m_data[5] = 5;
		m_data[8] = 24;
		m_data[9] = 2;
		m_data[12] = 94;
		m_data[13] = 2;
	}

	internal void SetSelectionMode()
	{
		m_data[16] = 7;
	}

	/// <summary>
	/// Writes position, size and layout flags of the specified writer.
	/// </summary>
	internal void WriteProperties(CellValueWriter writer)
	{
		Array.Copy(BitConverter.GetBytes(writer.GetLeft()), 0, m_data, 0, 4);
		Array.Copy(BitConverter.GetBytes(writer.GetTop()), 0, m_data, 4, 4);

		// A nonzero width wins. Otherwise auto size gives 532, else 0. Height follows the same
		// rule with 323.
		int value = 0;
		if (writer.GetWidth() != 0)
			value = writer.GetWidth();
		else if (writer.IsAutoSize())
			value = 532;
		Array.Copy(BitConverter.GetBytes(value), 0, m_data, 8, 4);

		value = 0;
		if (writer.GetHeight() != 0)
			value = writer.GetHeight();
		else if (writer.IsAutoSize())
			value = 323;
		Array.Copy(BitConverter.GetBytes(value), 0, m_data, 12, 4);

		if (!writer.IsDocked())
		{
			// Assigning 2 drops every earlier bit in byte 18.
			m_data[18] = 2;
			m_data[16] = 7;
			if (writer.IsAutoLeft())
				m_data[18] |= 4;
			if (writer.IsAutoTop())
				m_data[18] |= 8;
		}

		if (writer.IsVertical())
			m_data[18] |= 16;
	}

	internal void SetFlagState(byte state)
	{
		m_data[16] = state;
		// The mask 239 clears only bit 16, the vertical-layout bit.
		if (state == 0 || state == 2)
			m_data[18] &= 239;
	}
}
