/*
 * Builds an 8-byte cell payload: row in bytes 0-1, column in byte 2, format index in bytes 4-5,
 * value in byte 6 and a flag in byte 7. Byte 3 is never written.
 */
using System;

/// <summary>
/// Represents the boolean or error cell record.
/// </summary>
internal class SelectionRecord2 : PacketBase
{
	internal SelectionRecord2()
	{
		SetRecordId(517);
		SetDataLength(8);
		m_data = new byte[8];
	}

	internal void SetPositionFlag(ushort row, byte column, ushort formatIndex, bool value)
	{
		Array.Copy(BitConverter.GetBytes(row), m_data, 2);
		m_data[2] = column;
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, m_data, 4, 2);
		if (value)
		{
			m_data[6] = 1;
			return;
		}
		m_data[6] = 0;
	}

	internal void SetPositionValue(ushort row, byte column, ushort formatIndex, byte value)
	{
		Array.Copy(BitConverter.GetBytes(row), m_data, 2);
		m_data[2] = column;
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, m_data, 4, 2);
		m_data[6] = value;
		// SetPositionValue always marks byte 7, while SetPositionFlag never touches it.
		m_data[7] = 1;
	}

	internal void SetPositionValueFlag(ushort row, byte column, ushort formatIndex, byte value, bool isError)
	{
		Array.Copy(BitConverter.GetBytes(row), m_data, 2);
		m_data[2] = column;
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, m_data, 4, 2);
		m_data[6] = value;
		// Byte 7 is only set here, never cleared, so a flag from an earlier call persists.
		if (isError)
			m_data[7] = 1;
	}
}
