/*
 * Stores one line's width, paint and opacity, with width and opacity kept as integers scaled by
 * 1000, and converts them to and from doubles and a transparency between 0 and 1. ToPen wraps the
 * paint in a pen bound to the owning collection's document.
 */
using System;

internal class LineStyle
{
	private LineStyleCollection owner;
	private int widthMilli;
	internal ColorChoice paint;
	/// <summary>
	/// 100000 reads back as opacity 100, so a new line starts fully opaque with transparency 0.
	/// </summary>
	private int opacityMilli = 100000;

	internal LineStyle(LineStyleCollection owner)
	{
		this.owner = owner;
		paint = new ColorChoice(true);
	}

	public double GetWidth()
	{
		return widthMilli / 1000d;
	}

	public void SetWidth(double value)
	{
		// Rounds to the nearest thousandth: 2.0004 gives 2000.4 + 0.5, truncated to 2000, which
		// reads back as 2.0.
		widthMilli = (int)(value * 1000d + 0.5);
	}

	public ColorStyleCore ToPen()
	{
		return new ColorStyleCore(owner.GetDocument().Document) { Paint = paint };
	}

	internal int GetOpacityMilli()
	{
		return opacityMilli;
	}

	internal void SetOpacityMilli(int value)
	{
		opacityMilli = value;
	}

	internal int GetOpacity()
	{
		// Integer division drops the remainder, so 55500 gives 55.
		return opacityMilli / 1000;
	}

	internal void SetOpacity(int value)
	{
		opacityMilli = value * 1000;
	}

	public double GetTransparency()
	{
		// Opacity 40 gives (100 - 40) / 100 = 0.6.
		return Math.Round((100 - GetOpacity()) / 100d, 2);
	}

	public void SetTransparency(double value)
	{
		if (value < 0d || value > 1d)
		{
			throw new FormulaException(ErrorCode2.InvalidArgument, "Transparency must between 0.0 (opaque) and 1.0 (clear)");
		}
		// 0.25 gives opacity 75, which is stored as 75000.
		int opacity = 100 - (int)Math.Round(value * 100d);
		SetOpacity(opacity);
	}

	internal void CopyFrom(LineStyle source)
	{
		opacityMilli = source.opacityMilli;
		paint.CopyFrom(source.paint);
		widthMilli = source.widthMilli;
	}
}
