/// <summary>
/// Stores a position and a size as integers and exposes them as doubles. X and Y are scaled by
/// UnitConversion.double_0, and Width and Height by 1000. Each setter multiplies, adds 0.5 and
/// truncates, which rounds half up for non-negative input. For example, Width = 12.3456 stores
/// 12346 and reads back as 12.346. CopyFrom copies all six fields from another instance.
/// </summary>
internal class LayoutMetrics
{
	private int x;

	private int y;

	/// <summary>
	/// Width and Height both start at 100000 stored, so each reads 100 until set.
	/// </summary>
	private int width = 100000;

	private int height = 100000;

	private MeasureUnit2 measureUnit;

	private ScaleKind scaleKind = ScaleKind.const_7;

	public double X
	{
		get
		{
			return x / UnitConversion.double_0;
		}
		set
		{
			// Negative input is truncated toward zero after the 0.5 is added. So -1.7 units rounds
			// to -1.2 units scaled, not to -2.
			x = (int)(value * UnitConversion.double_0 + 0.5);
		}
	}

	public double Y
	{
		get
		{
			return y / UnitConversion.double_0;
		}
		set
		{
			y = (int)(value * UnitConversion.double_0 + 0.5);
		}
	}

	public double Width
	{
		get
		{
			return width / 1000d;
		}
		set
		{
			width = (int)(value * 1000d + 0.5);
		}
	}

	public double Height
	{
		get
		{
			return height / 1000d;
		}
		set
		{
			height = (int)(value * 1000d + 0.5);
		}
	}

	public MeasureUnit2 MeasureUnit
	{
		get
		{
			return measureUnit;
		}
		set
		{
			measureUnit = value;
		}
	}

	public ScaleKind ScaleKind
	{
		get
		{
			return scaleKind;
		}
		set
		{
			scaleKind = value;
		}
	}

	internal void CopyFrom(LayoutMetrics source)
	{
		x = source.x;
		width = source.width;
		y = source.y;
		height = source.height;
		measureUnit = source.measureUnit;
		scaleKind = source.scaleKind;
	}
}
