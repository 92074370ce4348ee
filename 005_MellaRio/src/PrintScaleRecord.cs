using System;

/// <summary>
/// Represents the chart position and size record.
/// </summary>
internal class PrintScaleRecord : PacketBase
{
	internal PrintScaleRecord(WorkbookContext2 context)
	{
		SetRecordId(4098);
		SetDataLength(16);
		m_data = new byte[16];
		if (context.GetSheet().GetKind() == SheetKind.Embedded)
		{
			WriteScaledValue(context, context.GetChartArea().GetLeft(), 0);
			WriteScaledValue(context, context.GetChartArea().GetTop(), 4);
		}
		WriteScaledValue(context, context.GetChartArea().GetWidth(), 8);
		WriteScaledValue(context, context.GetChartArea().GetHeight(), 12);
	}

	/// <summary>
	/// Writes the value in points as a fixed point number.
	/// </summary>
	internal void WriteScaledValue(WorkbookContext2 context, int value, int offset)
	{
		double points = value * 72f / context.GetGraphics().GetResolution();
		Array.Copy(BitConverter.GetBytes((ushort)points), 0, m_data, offset + 2, 2);
		points -= (int)points;
		Array.Copy(BitConverter.GetBytes((ushort)(points * 65535d + 0.5)), 0, m_data, offset, 2);
	}
}
