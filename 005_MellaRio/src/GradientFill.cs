/*
 * Holds the three stops of a colour-scale style fill, each pairing an ArgumentValue (threshold
 * kind and number, bound to the owning Cell4) with a ColorChoice that stores its colour.
 * CreateDefault builds a three-stop fill and CreateWithoutMiddle a two-stop one, both with
 * Lowest/0 and Highest/100 ends. CopyFrom duplicates another fill's stops across workbooks, and
 * the Start/Middle/End getters create a missing stop on first access. Colours are read through the
 * workbook field, so it must be set before the colour getters are used.
 */
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;

internal partial class GradientFill
{
	/// <summary>
	/// May be null; a null Middle is how a two-stop fill is marked, so test the field rather than
	/// get_Middle, which would create a Percentile 50 stop.
	/// </summary>
	internal ArgumentValue Start;

	internal ArgumentValue Middle;

	internal ArgumentValue End;

	/// <summary>
	/// The three colour holders are created by the constructor, so they are non-null unless a set_
	/// method stores null.
	/// </summary>
	internal ColorChoice StartData;

	internal ColorChoice MiddleData;

	internal ColorChoice EndData;

	private Workbook2 workbook;

	private Cell4 owner;

	internal GradientFill(Workbook2 workbook, Cell4 owner)
	{
		this.workbook = workbook;
		this.owner = owner;
		EndData = new ColorChoice(false);
		MiddleData = new ColorChoice(false);
		StartData = new ColorChoice(false);
	}

	/// <summary>
	/// Stops that are null in the source are left unchanged here rather than cleared. Present ones
	/// are rebuilt against this fill's owner and remapped from the source workbook's sheets to this
	/// one's with the row and column offsets. The colour holders are always copied into the
	/// existing objects.
	/// </summary>
	internal void CopyFrom(GradientFill source, CopyContext context, int rowOffset, int columnOffset)
	{
		if (source.End != null)
		{
			End = new ArgumentValue(owner);
			End.CopyFrom(source.End, source.workbook.Sheets(), workbook.Sheets(), context, rowOffset, columnOffset);
		}
		if (source.Middle != null)
		{
			Middle = new ArgumentValue(owner);
			Middle.CopyFrom(source.Middle, source.workbook.Sheets(), workbook.Sheets(), context, rowOffset, columnOffset);
		}
		if (source.Start != null)
		{
			Start = new ArgumentValue(owner);
			Start.CopyFrom(source.Start, source.workbook.Sheets(), workbook.Sheets(), context, rowOffset, columnOffset);
		}
		MiddleData.CopyFrom(source.MiddleData);
		StartData.CopyFrom(source.StartData);
		EndData.CopyFrom(source.EndData);
	}

	internal static GradientFill CreateDefault(Workbook2 workbook, Cell4 owner)
	{
		// Thresholds are lowest value, 50th percentile and highest value.
		GradientFill fill = new GradientFill(workbook, owner)
		{
			Start = new ArgumentValue(owner, ConditionValueKind.Lowest, 0),
			Middle = new ArgumentValue(owner, ConditionValueKind.Percentile, 50),
			End = new ArgumentValue(owner, ConditionValueKind.Highest, 100)
		};
		// One scratch ColorChoice is set and then copied into each stop's own holder in turn.
		ColorChoice color = new ColorChoice(false);
		color.SetValue(ThicknessLevel.Code2, TextUtil.ParseArgb(""));
		fill.get_StartData().CopyFrom(color);
		color.SetValue(ThicknessLevel.Code2, TextUtil.ParseArgb(""));
		fill.get_MiddleData().CopyFrom(color);
		color.SetValue(ThicknessLevel.Code2, TextUtil.ParseArgb(""));
		fill.get_EndData().CopyFrom(color);
		fill.workbook = workbook;
		return fill;
	}

	internal static GradientFill CreateWithoutMiddle(Workbook2 workbook, Cell4 owner)
	{
		// With Middle null, HasMiddleStop returns false and MiddleData keeps the constructor's
		// default.
		GradientFill fill = new GradientFill(workbook, owner)
		{
			Start = new ArgumentValue(owner, ConditionValueKind.Lowest, 0),
			Middle = null,
			End = new ArgumentValue(owner, ConditionValueKind.Highest, 100)
		};
		ColorChoice color = new ColorChoice(false);
		color.SetValue(ThicknessLevel.Code2, TextUtil.ParseArgb(""));
		fill.get_StartData().CopyFrom(color);
		color.SetValue(ThicknessLevel.Code2, TextUtil.ParseArgb(""));
		fill.get_EndData().CopyFrom(color);
		fill.workbook = workbook;
		return fill;
	}

	[SpecialName]
	public ArgumentValue get_Start()
	{
		if (Start == null)
		{
			Start = new ArgumentValue(owner, ConditionValueKind.Lowest, 0);
		}
		return Start;
	}

	[SpecialName]
	public ArgumentValue get_Middle()
	{
		if (Middle == null)
		{
			Middle = new ArgumentValue(owner, ConditionValueKind.Percentile, 50);
		}
		return Middle;
	}

	/// <summary>
	/// True only when a middle stop exists and has either a value or a formula.
	/// </summary>
	internal bool HasMiddleStop()
	{
		if (Middle != null)
		{
			if (Middle.GetValue() == null)
			{
				return Middle.GetFormula() != null;
			}
			return true;
		}
		return false;
	}

	[SpecialName]
	public ArgumentValue get_End()
	{
		if (End == null)
		{
			End = new ArgumentValue(owner, ConditionValueKind.Highest, 100);
		}
		return End;
	}

	[SpecialName]
	public Color get_StartColor()
	{
		return StartData.GetColor(workbook);
	}

	/// <summary>
	/// Stores the ARGB integer with the same ThicknessLevel.Code2 tag the factory methods use.
	/// </summary>
	[SpecialName]
	public void set_StartColor(Color color)
	{
		StartData.SetValue(ThicknessLevel.Code2, color.ToArgb());
	}

	[SpecialName]
	public Color get_MiddleColor()
	{
		return MiddleData.GetColor(workbook);
	}

	[SpecialName]
	public void set_MiddleColor(Color color)
	{
		MiddleData.SetValue(ThicknessLevel.Code2, color.ToArgb());
	}

	[SpecialName]
	public Color get_EndColor()
	{
		return EndData.GetColor(workbook);
	}

	[SpecialName]
	public void set_EndColor(Color color)
	{
		EndData.SetValue(ThicknessLevel.Code2, color.ToArgb());
	}

	[SpecialName]
	internal ColorChoice get_StartData()
	{
		return StartData;
	}

	[SpecialName]
	internal void set_StartData(ColorChoice value)
	{
		StartData = value;
	}

	[SpecialName]
	internal ColorChoice get_MiddleData()
	{
		return MiddleData;
	}

	[SpecialName]
	internal void set_MiddleData(ColorChoice value)
	{
		MiddleData = value;
	}

	[SpecialName]
	internal ColorChoice get_EndData()
	{
		return EndData;
	}

	[SpecialName]
	internal void set_EndData(ColorChoice value)
	{
		EndData = value;
	}
}
