/// <summary>
/// Represents the area chart format record.
/// </summary>
internal class AlignmentRecord : PacketBase
{
	internal AlignmentRecord()
	{
		SetRecordId(4122);
		SetDataLength(2);
		m_data = new byte[2];
	}

	internal void WriteEnumByte(RecordKind kind)
	{
		// Stacked kinds set byte 0 to 1 and percent-stacked kinds set it to 3. Any other kind
		// leaves it unchanged.
		switch (kind)
		{
			case RecordKind.Stacked:
			case RecordKind.ThreeDStacked:
				m_data[0] = 1;
				break;
			case RecordKind.PercentStacked:
			case RecordKind.ThreeDPercentStacked:
				m_data[0] = 3;
				break;
		}
	}
}
