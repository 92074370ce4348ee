/// <summary>
/// Builds a 2-byte record body whose first byte WriteStyleCode sets to 1 or 3 according to the
/// command; other commands leave it unchanged.
/// </summary>
internal class LineChartRecord : RecordBase
{
	internal LineChartRecord()
	{
		this.method_5(4120);
		this.method_1(2);
		this.byte_0 = new byte[2];
	}

	internal void WriteStyleCode(ChartCommand command)
	{
		switch (command)
		{
		case ChartCommand.const_38:
		case ChartCommand.const_41:
			this.byte_0[0] = 1;
			return;
		case ChartCommand.const_39:
		case ChartCommand.const_42:
			break;
		default:
			return;
		}
		this.byte_0[0] = 3;
	}
}
