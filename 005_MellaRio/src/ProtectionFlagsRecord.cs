/// <summary>
/// Represents the data label options record.
/// </summary>
internal class ProtectionFlagsRecord : PacketBase
{
	internal ProtectionFlagsRecord()
	{
		SetRecordId(4108);
		SetDataLength(2);
		m_data = new byte[2];
	}

	internal void WriteFlags(BorderRecord2 label, Connection connection)
	{
		// Bits are only ORed in and never cleared, so repeated calls accumulate.
		if (label.ShowValue())
			m_data[0] |= 1;

		// Bits 2 and 4 need a chart type that supports percentages. Bit 16 comes from the category
		// name alone, or from the series name on a supporting parent.
		if (label.ShowPercentage() && AttributeRules.SupportsPercentage(label.GetChartType()))
		{
			m_data[0] |= 2;
			if (label.ShowCategoryName())
				m_data[0] |= 4;
		}

		if (label.ShowCategoryName())
			m_data[0] |= 16;

		if (label.ShowSeriesName() && AttributeRules.SupportsSeriesName(label.GetParent().GetChartType()))
			m_data[0] |= 16;

		if (label.ShowBubbleSize() && AttributeRules.IsBubble(label.GetChartType()))
			m_data[0] |= 32;
	}
}
