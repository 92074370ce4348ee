/*
 * Keeps a border's width as integer thousandths, a second thousandths value whose whole part is
 * tied to a 0–1 tint, and a color binding that Color wraps in a new color object on every read;
 * CopyFrom carries all three over from another instance.
 */
using System;

internal class BorderFormat2
{
	private spr9091 container;

	private int thickness;

	internal BorderSpec ColorBinding;

	private int thicknessMillis = 100000;

	public double Thickness
	{
		get
		{
			return (double)thickness / 1000.0;
		}
		set
		{
			// For positive values this rounds to the nearest thousandth, so 1.2345 is stored as
			// 1235 and read back as 1.235.
			thickness = (int)(value * 1000.0 + 0.5);
		}
	}

	public MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor Color
	{
		get
		{
			Workbook2 color = container.amla().ruv;
			return new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(color)
			{
				babk = ColorBinding
			};
		}
	}

	internal int ThicknessMillis
	{
		get
		{
			return thicknessMillis;
		}
		set
		{
			thicknessMillis = value;
		}
	}

	internal int ThicknessPoints
	{
		get
		{
			return thicknessMillis / 1000;
		}
		set
		{
			thicknessMillis = value * 1000;
		}
	}

	public double Tint
	{
		get
		{
			return Math.Round((double)(100 - ThicknessPoints) / 100.0, 2);
		}
		set
		{
			if (value < 0.0 || value > 1.0)
			{
				throw new FormulaParseException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u2516视\u1756牪楬晦牯\u1439漦慭\u7465", 1));
			}
			// The value is truncated, not rounded. 0.257 gives 25, so 75 points (75000) is stored
			// and Tint then reads 0.25. The default of 100000 reads as a tint of 0.
			int points = 100 - (int)(value * 100.0);
			ThicknessPoints = points;
		}
	}

	internal void CopyFrom(BorderFormat2 source)
	{
		thicknessMillis = source.thicknessMillis;
		ColorBinding.fnj(source.ColorBinding);
		thickness = source.thickness;
	}

	internal BorderFormat2(spr9091 owner)
	{
		container = owner;
		ColorBinding = new BorderSpec(true);
	}
}
