/// <summary>
/// Builds a 2-byte record whose first byte collects option bits from a chart node: 1 when values
/// are shown, 2 for percentages on pie charts and 4 when category names also show there, 16 for
/// category names or labels in label mode, and 32 for bubble sizes on bubble charts. Bits are only
/// ORed in, so calling SetOptionFlags again never clears any.
/// </summary>
internal class OptionFlagsRecord : BiffRecord3
{
	internal OptionFlagsRecord()
	{
		this.SetCode((short)4108);
		this.SetLength((short)2);
		this.buffer = new byte[2];
	}

	internal void SetOptionFlags(ChartNode node, Session session)
	{
		if (node.IsValueShown())
		{
			this.buffer[0] = (byte)((uint)this.buffer[0] | 1u);
		}
		if (node.IsPercentageShown() && ColorGroup.IsPieType(node.GetChartType()))
		{
			this.buffer[0] = (byte)((uint)this.buffer[0] | 2u);
			if (node.IsCategoryNameShown())
			{
				this.buffer[0] = (byte)((uint)this.buffer[0] | 4u);
			}
		}
		if (node.IsCategoryNameShown())
		{
			this.buffer[0] = (byte)((uint)this.buffer[0] | 16u);
		}
		if (node.IsLabelShown() && ColorGroup.IsLabelMode(node.GetRenderer().ColorModeValue()))
		{
			this.buffer[0] = (byte)((uint)this.buffer[0] | 16u);
		}
		if (node.IsBubbleSizeShown() && ColorGroup.IsBubbleType(node.GetChartType()))
		{
			this.buffer[0] = (byte)((uint)this.buffer[0] | 32u);
		}
	}
}
