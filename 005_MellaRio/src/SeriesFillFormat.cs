/*
 * Holds four integer edges, a gap and a filled flag on top of ChartFormatBase. These properties
 * store values as given, with no range checks. The constructor alone decides the initial
 * formatting, based on the owning chart's sizing mode and type.
 */
using System.Drawing;

internal class SeriesFillFormat : ChartFormatBase
{
	private int left;

	private int top;

	private int right;

	private int bottom;

	private int gap;

	private bool isFilled;

	internal bool IsFilled
	{
		get
		{
			return isFilled;
		}
		set
		{
			isFilled = value;
		}
	}

	public int Left
	{
		get
		{
			return left;
		}
		set
		{
			left = value;
		}
	}

	public int Top
	{
		get
		{
			return top;
		}
		set
		{
			top = value;
		}
	}

	public int Right
	{
		get
		{
			return right;
		}
		set
		{
			right = value;
		}
	}

	public int Bottom
	{
		get
		{
			return bottom;
		}
		set
		{
			bottom = value;
		}
	}

	public int Gap
	{
		get
		{
			return gap;
		}
		set
		{
			gap = value;
		}
	}

	internal SeriesFillFormat(ChartModel2 chart)
		: base(chart)
	{
		// For an auto-sized chart whose type fails ChartElementRules.smethod_4, method_7 gets gray
		// (192,192,192). An auto-sized chart that passes gets no call. A chart that is not
		// auto-sized has method_9 called with ElementVisibility.const_0 instead.
		if (chart.IsAutoSize)
		{
			if (!ChartElementRules.smethod_4(chart.ChartType))
			{
				method_7(Color.FromArgb(192, 192, 192));
			}
		}
		else
		{
			method_9(ElementVisibility.const_0);
		}
	}
}
