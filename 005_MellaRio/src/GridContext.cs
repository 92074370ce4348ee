/*
 * Holds the text style, grid position and item list for one element of a chart model, and derives
 * pixel step and thumb sizes from the scaled height of a font. Style values start with fixed
 * defaults, and the font is filled in lazily from the owner the first time it is read.
 * GetFontScale feeds the step and thumb methods, and each of those returns 0 when the font lookup
 * yields null. Dispose releases the font and every entry in the item collection, once only.
 */
using System;
using System.Drawing;

internal partial class GridContext : IDisposable, ITextStyle2
{
	private ChartModel owner;

	private Font font;

	private Color foreColor;

	private LegendFontSource border;

	private bool isBold;

	private bool isItalic;

	private bool isUnderline;

	private bool isStrikeout;

	internal Rectangle Bounds;

	private ItemCollection items;

	private int row;

	private int column;

	private bool disposed;

	private Size size = Size.Empty;

	internal GridContext(ChartModel chartModel)
	{
		// All four style flags start true and the font stays null, so the first font read takes it
		// from the owner.
		owner = chartModel;
		foreColor = Color.Black;
		border = new LegendFontSource(chartModel);
		isBold = true;
		isItalic = true;
		isUnderline = true;
		isStrikeout = true;
		Bounds = Rectangle.Empty;
		items = new ItemCollection(chartModel);
	}

	internal ChartModel get_Owner()
	{
	    return owner;
	}

	Font ITextStyle2.get_Font()
	{
		// On the first read the owner's font is cloned and the owner's color replaces foreColor. A
		// color set before that first read is therefore overwritten.
		if (font == null)
		{
			font = ChartHelpers.CloneFont(owner.method_19());
			set_ForeColor(owner.method_20());
		}
		return font;
	}

	public void set_Font(Font value)
	{
	    font = value;
	}

	Color ITextStyle2.get_ForeColor()
	{
	    return foreColor;
	}

	public void set_ForeColor(Color value)
	{
	    foreColor = value;
	}

	internal LegendFontSource get_Layout()
	{
	    return border;
	}

	IShapeStyle ITextStyle2.get_Border()
	{
	    return border;
	}

	bool ITextStyle2.get_IsBold()
	{
	    return isBold;
	}

	public void set_IsBold(bool value)
	{
	    isBold = value;
	}

	bool ITextStyle2.get_IsItalic()
	{
	    return isItalic;
	}

	public void set_IsItalic(bool value)
	{
	    isItalic = value;
	}

	bool ITextStyle2.get_IsUnderline()
	{
	    return isUnderline;
	}

	public void set_IsUnderline(bool value)
	{
	    isUnderline = value;
	}

	bool ITextStyle2.get_IsStrikeout()
	{
	    return isStrikeout;
	}

	public void set_IsStrikeout(bool value)
	{
	    isStrikeout = value;
	}

	internal int GetLargeStep()
	{
		int result = 0;
		if (__nd0b1ff1bafc37092aa95337a() != null)
		{
			// Example: a scale of 20 gives 5, while a scale of 10 gives 2.5, which is raised to
			// the floor of 4.
			result = ChartHelpers.RoundHalfUp(GetFontScale() * 0.25f);
			if (result < 4)
			{
				return 4;
			}
			return result;
		}
		return 0;
	}

	internal int GetSmallStep()
	{
		int result = 0;
		if (__nd0b1ff1bafc37092aa95337a() != null)
		{
			result = ChartHelpers.RoundHalfUp(GetFontScale() * 0.2f);
			if (result < 4)
			{
				return 4;
			}
			return result;
		}
		return 0;
	}

	internal int GetRawStep()
	{
		int result = 0;
		if (__nd0b1ff1bafc37092aa95337a() != null)
		{
			// Unlike GetSmallStep, this uses the same 0.2 factor but applies no minimum.
			result = ChartHelpers.RoundHalfUp(GetFontScale() * 0.2f);
			return result;
		}
		return 0;
	}

	internal int GetPageSize()
	{
		SeriesCollection2 series = owner.method_7();
		int result = 0;
		// The owner's series state picks which of two values from the same owner object becomes
		// the page size.
		if (series.method_29())
		{
			result = owner.method_6().method_13();
		}
		else
		{
			result = owner.method_6().method_12();
		}
		return result;
	}

	internal int GetThumbLength()
	{
		int result = 0;
		float num = 0f;
		// A null font skips the 6-point test and falls to 0.465, but the check further down still
		// returns 0 for it.
		if (__nd0b1ff1bafc37092aa95337a() != null && __nd0b1ff1bafc37092aa95337a().Size <= 6f)
		{
			num = 0.6f;
		}
		else
		{
			num = 0.465f;
		}
		if (__nd0b1ff1bafc37092aa95337a() != null)
		{
			// Example: a scale of 10 with a font of 6 points or less gives 6, and any result below
			// 3 is raised to 3.
			result = ChartHelpers.RoundHalfUp(GetFontScale() * num);
			if (result < 3)
			{
				return 3;
			}
			return result;
		}
		return 0;
	}

	internal ItemCollection get_Items()
	{
	    return items;
	}

	internal float GetFontScale()
	{
	    return ChartHelpers.RoundUp(get_Owner().__n0961b355f556faa2ab4820cc().imethod_0().imethod_6(__nd0b1ff1bafc37092aa95337a()));
	}

	internal Size get_Size()
	{
	    return size;
	}

	internal void set_Size(Size value)
	{
	    size = value;
	}

	internal int get_Row()
	{
	    return row;
	}

	internal void set_Row(int value)
	{
	    row = value;
	}

	internal int get_Column()
	{
	    return column;
	}

	internal void set_Column(int value)
	{
	    column = value;
	}

	~GridContext()
	{
		Release(disposing: false);
	}

	void IDisposable.Dispose()
	{
		Release(disposing: true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Release(bool disposing)
	{
		// The flag makes repeat calls no-ops, so Dispose followed by the finalizer releases
		// nothing twice.
		if (disposed)
		{
			return;
		}
		// Only an explicit Dispose touches managed objects. The finalizer path only sets the flag,
		// and the font it disposes includes any font passed to set_Font.
		if (disposing)
		{
			if (font != null)
			{
				font.Dispose();
			}
			if (items != null)
			{
				foreach (RowEntry item in items)
				{
					item.__n8bf1c866f9de954caa303d86();
				}
			}
		}
		disposed = true;
	}
}
