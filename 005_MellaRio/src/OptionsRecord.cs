/// <summary>
/// Starts with byte 0 set to 1. Apply clears it for both surface wireframe chart types and sets bit
/// 1 when the format is shaded.
/// </summary>
internal class OptionsRecord : RecordBase
{
	internal OptionsRecord()
	{
		SetCode(4159);
		SetLength(2);
		data = new byte[2];
		data[0] = 1;
	}

	internal void Apply(ChartCommand chartType, Annotation2 format)
	{
		if (chartType == ChartCommand.SurfaceWireframe || chartType == ChartCommand.SurfaceContourWireframe)
		{
			data[0] = 0;
		}
		if (format.IsShaded())
		{
			data[0] |= 2;
		}
	}
}
