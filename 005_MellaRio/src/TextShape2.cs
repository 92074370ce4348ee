/*
 * Holds the position, size, font, frame and shadow of a text element on a chart, and converts
 * between its stored logical units and pixel rectangles on the drawing surface of its ChartData2.
 * The logical-to-pixel conversions multiply a stored value by a plot width or height and divide by
 * a scale base; the plot extents and the scale base both depend on shapeType and the frozen flag.
 * ArrangeArea starts from DefaultArea and then shifts or replaces its position, and sometimes its
 * size, to produce Area. GetScaledArea and HasNoArea call ArrangeArea first, so Area is rebuilt on
 * each of those calls. The Left, Top, Width, Height and Bounds setters clear the matching auto
 * flags, and ArrangeArea applies stored values only where those flags are false.
 */
using System;
using System.Drawing;

internal class TextShape2 : ShapeBase2
{
	private ChartData2 chartData;

	private FillSpec frame;

	private ShadowFormat shadow;

	private Font font;

	private Color fontColor;

	private int width;

	private int height;

	private int left;

	private int top;

	private object source;

	private ColorCode shapeType;

	/// <summary>
	/// Pixel rectangle that ArrangeArea rebuilds from DefaultArea, so any value written here
	/// directly is lost on the next arrange.
	/// </summary>
	internal Rectangle Area = Rectangle.Empty;

	/// <summary>
	/// Starting rectangle for ArrangeArea and the input of GetScaledDefaultArea; it stays Empty
	/// until something outside this class sets it.
	/// </summary>
	internal Rectangle DefaultArea = Rectangle.Empty;

	/// <summary>
	/// While true, ArrangeArea keeps DefaultArea.X; the Left setter and the Bounds setter clear it.
	/// </summary>
	private bool leftAuto = true;

	private bool topAuto = true;

	private bool sizeAuto = true;

	/// <summary>
	/// Plot width for types other than 1, 8 and 10 while not frozen; it stays zero until
	/// SetFallbackWidth is called.
	/// </summary>
	private int fallbackWidth;

	private int fallbackHeight;

	/// <summary>
	/// Scale base for shape types that GetScaleBase does not list; only SetScaleBase writes it.
	/// </summary>
	private int scaleBase;

	private bool isFrozen;

	private bool disposed;

	private bool visible = true;

	internal TextShape2(ChartData2 data, object source, ColorCode shapeType)
	{
		chartData = data;
		top = 0;
		left = 0;
		width = 0;
		height = 0;
		frame = new FillSpec(data);
		shadow = new ShadowFormat(data);
		fontColor = Color.Black;
		Area = Rectangle.Empty;
		DefaultArea = Rectangle.Empty;
		this.source = source;
		this.shapeType = shapeType;
	}

	internal ChartData2 GetSheet()
	{
		return chartData;
	}

	internal object GetSource()
	{
		return source;
	}

	public bool Visible()
	{
		return visible;
	}

	public void Visible(bool value)
	{
		visible = value;
	}

	public bool IsFrozen()
	{
		return isFrozen;
	}

	public void IsFrozen(bool value)
	{
		isFrozen = value;
	}

	internal FillSpec GetFrame()
	{
		return frame;
	}

	public IFrameFormat Frame()
	{
		return frame;
	}

	internal ShadowFormat GetShadow()
	{
		return shadow;
	}

	public IShadowFormat Shadow()
	{
		return shadow;
	}

	/// <summary>
	/// Creates the font lazily on first read. Type 0 gets Arial 10 Regular in black; every other
	/// type takes its font and colour from chartData.afnq and afnr. The first read therefore also
	/// overwrites any FontColor set earlier.
	/// </summary>
	public Font Font()
	{
		if (font == null)
		{
			if (shapeType != 0)
			{
				font = MathUtil2.ScaleByExponent(chartData.afnq());
				FontColor(chartData.afnr());
			}
			else
			{
				font = MathUtil2.ScaleByExponent("Arial", 10f, FontStyle.Regular);
				FontColor(Color.Black);
			}
		}
		return font;
	}

	public void Font(Font value)
	{
		font = value;
	}

	internal void SetFont(Font value)
	{
		font = value;
	}

	public Color FontColor()
	{
		return fontColor;
	}

	public void FontColor(Color value)
	{
		fontColor = value;
	}

	/// <summary>
	/// For types 1 and 10 with a fixed size, the width is clipped so the shape ends at 4000; for
	/// example, a width of 3000 with Left 1500 returns 2500. Bounds returns the raw field without
	/// this clipping.
	/// </summary>
	public virtual int Width()
	{
		if ((shapeType == (ColorCode)1 || shapeType == (ColorCode)10) && !SizeAuto() && width + Left() > 4000)
		{
			return 4000 - Left();
		}
		return width;
	}

	public virtual void Width(int value)
	{
		width = value;
		sizeAuto = false;
	}

	public virtual int Height()
	{
		if ((shapeType == (ColorCode)1 || shapeType == (ColorCode)10) && !SizeAuto() && height + Top() > 4000)
		{
			return 4000 - Top();
		}
		return height;
	}

	public virtual void Height(int value)
	{
		height = value;
		sizeAuto = false;
	}

	/// <summary>
	/// For types 1 and 10 a negative left reads as 0. Width uses this clamped value, so the
	/// clipping there is measured from 0.
	/// </summary>
	public virtual int Left()
	{
		if ((shapeType == (ColorCode)1 || shapeType == (ColorCode)10) && left < 0)
		{
			return 0;
		}
		return left;
	}

	public virtual void Left(int value)
	{
		left = value;
		leftAuto = false;
	}

	public virtual int Top()
	{
		if ((shapeType == (ColorCode)1 || shapeType == (ColorCode)10) && top < 0)
		{
			return 0;
		}
		return top;
	}

	public virtual void Top(int value)
	{
		top = value;
		topAuto = false;
	}

	public virtual Rectangle Bounds()
	{
		return new Rectangle(left, top, width, height);
	}

	/// <summary>
	/// Clears all three auto flags at once, so ArrangeArea then uses both the stored position and
	/// the stored size.
	/// </summary>
	public virtual void Bounds(Rectangle value)
	{
		left = value.X;
		top = value.Y;
		width = value.Width;
		height = value.Height;
		leftAuto = false;
		topAuto = false;
		sizeAuto = false;
	}

	public bool LeftAuto()
	{
		return leftAuto;
	}

	public void LeftAuto(bool value)
	{
		leftAuto = value;
	}

	public bool TopAuto()
	{
		return topAuto;
	}

	public void TopAuto(bool value)
	{
		topAuto = value;
	}

	public bool SizeAuto()
	{
		return sizeAuto;
	}

	public void SizeAuto(bool value)
	{
		sizeAuto = value;
	}

	/// <summary>
	/// Converts the logical size to pixels as value × plot extent ÷ scale base; for example, width
	/// 2000, plot width 800 and base 4000 give 400 before awkl.
	/// </summary>
	internal Size GetSize()
	{
		int num = MathUtil2.awkl((float)Width() * (float)GetPlotWidth() / GetScaleBase());
		int num2 = MathUtil2.awkl((float)Height() * (float)GetPlotHeight() / GetScaleBase());
		return new Size(num, num2);
	}

	internal int GetPixelWidth()
	{
		return MathUtil2.awkl((float)Width() * (float)GetPlotWidth() / GetScaleBase());
	}

	internal int GetPixelHeight()
	{
		return MathUtil2.awkl((float)Height() * (float)GetPlotHeight() / GetScaleBase());
	}

	internal int GetPixelLeft()
	{
		return MathUtil2.awkl((float)Left() * (float)GetPlotWidth() / GetScaleBase());
	}

	/// <summary>
	/// Converts Top(), the vertical offset, to pixels using the plot height; it is the vertical
	/// counterpart of GetPixelLeft.
	/// </summary>
	internal int ScaledHeight()
	{
		return MathUtil2.awkl((float)Top() * (float)GetPlotHeight() / GetScaleBase());
	}

	/// <summary>
	/// Each call copies DefaultArea into Area before applying offsets, so repeated calls do not
	/// accumulate shifts.
	/// </summary>
	internal void ArrangeArea()
	{
		Area.X = DefaultArea.X;
		Area.Y = DefaultArea.Y;
		Area.Width = DefaultArea.Width;
		Area.Height = DefaultArea.Height;
		// kind keeps 14 unless the shape is type 12, whose source must then be a ChartSeries2 or a
		// DataPoint for the cast to succeed.
		TokenKind3 kind = (TokenKind3)14;
		int margin = LayoutCalculator.MaxDepth;
		if (shapeType == (ColorCode)12)
		{
			if (!(source is ChartSeries2))
			{
				kind = ((DataPoint)source).wvl().obw().__n4a44dc15364204a80fe80e90();
			}
			else
			{
				kind = ((ChartSeries2)source).__n4a44dc15364204a80fe80e90();
			}
			// For type 12 with kind 44 or 35, Area stays an exact copy of DefaultArea.
			if (kind == (TokenKind3)44 || kind == (TokenKind3)35)
			{
				return;
			}
		}
		if (!leftAuto)
		{
			if ((shapeType == (ColorCode)12 || shapeType == (ColorCode)16) && !IsFrozen())
			{
				int x = Area.X;
				// For kind 6 the horizontal offset comes from top: left is temporarily replaced by
				// top so that GetPixelLeft converts it, then restored, and the result is
				// subtracted.
				if (kind == (TokenKind3)6)
				{
					int savedLeft = left;
					left = top;
					x -= GetPixelLeft();
					left = savedLeft;
				}
				else
				{
					x += GetPixelLeft();
				}
				// X is first held at no less than the margin, then pulled back so that the right
				// edge plus the margin fits within the width returned by
				// __nd4735e3a265e16eee03f5971.
				Area.X = x >= margin ? x : margin;
				if (Area.Right + margin > chartData.__nd4735e3a265e16eee03f5971())
				{
					Area.X = chartData.__nd4735e3a265e16eee03f5971() - margin - Area.Width;
				}
			}
			else if ((shapeType == (ColorCode)8 || shapeType == (ColorCode)9 || shapeType == (ColorCode)13) && !IsFrozen())
			{
				int x = Area.X;
				// For type 9 on an AxisScale, oeh modes 1 and 2 subtract the offset unless odv is
				// set; modes 0 and 3 add the converted top instead of the left.
				if (GetSource() is AxisScale && shapeType == (ColorCode)9)
				{
					AxisScale scale = (AxisScale)GetSource();
					if (scale.oeh() == (ContentMode)1 || scale.oeh() == (ContentMode)2)
					{
						if (!scale.odv)
						{
							x -= GetPixelLeft();
						}
						else
						{
							x += GetPixelLeft();
						}
					}
					else if ((int)scale.oeh() == 0 || scale.oeh() == (ContentMode)3)
					{
						int savedLeft = left;
						left = top;
						x += GetPixelLeft();
						left = savedLeft;
					}
					else
					{
						x += GetPixelLeft();
					}
				}
				else
				{
					x += GetPixelLeft();
				}
				Area.X = x >= margin ? x : margin;
				if (Area.Right + margin > chartData.__nd4735e3a265e16eee03f5971())
				{
					Area.X = chartData.__nd4735e3a265e16eee03f5971() - margin - Area.Width;
				}
			}
			else if (shapeType != (ColorCode)1)
			{
				Area.X = GetPixelLeft();
				if (shapeType == (ColorCode)10)
				{
					Area.X += margin;
				}
			}
		}
		if (!topAuto)
		{
			// The vertical branches mirror the horizontal ones, with left and top exchanging roles
			// and the height from __nc6f3ac57944a531490cd3990 as the limit.
			if ((shapeType == (ColorCode)12 || shapeType == (ColorCode)16) && !IsFrozen())
			{
				int y = Area.Y;
				if (kind == (TokenKind3)6)
				{
					int savedTop = top;
					top = left;
					y -= ScaledHeight();
					top = savedTop;
				}
				else
				{
					y += ScaledHeight();
				}
				Area.Y = y >= margin ? y : margin;
				if (Area.Bottom + margin > chartData.__nc6f3ac57944a531490cd3990())
				{
					Area.Y = chartData.__nc6f3ac57944a531490cd3990() - margin - Area.Height;
				}
			}
			else if ((shapeType == (ColorCode)8 || shapeType == (ColorCode)9 || shapeType == (ColorCode)13) && !IsFrozen())
			{
				int y = Area.Y;
				if (GetSource() is AxisScale && shapeType == (ColorCode)9)
				{
					AxisScale scale = (AxisScale)GetSource();
					if (scale.oeh() == (ContentMode)1 || scale.oeh() == (ContentMode)2)
					{
						y -= ScaledHeight();
					}
					else if ((int)scale.oeh() == 0 || scale.oeh() == (ContentMode)3)
					{
						// In oeh modes 0 and 3 the vertical offset is taken from left, and odv
						// chooses the sign.
						int savedTop = top;
						top = left;
						if (!scale.odv)
						{
							y += ScaledHeight();
						}
						else
						{
							y -= ScaledHeight();
						}
						top = savedTop;
					}
					else
					{
						y += ScaledHeight();
					}
				}
				else
				{
					y += ScaledHeight();
				}
				Area.Y = y >= margin ? y : margin;
				if (Area.Bottom + margin > chartData.__nc6f3ac57944a531490cd3990())
				{
					Area.Y = chartData.__nc6f3ac57944a531490cd3990() - margin - Area.Height;
				}
			}
			else if (shapeType != (ColorCode)1)
			{
				Area.Y = ScaledHeight();
				if (shapeType == (ColorCode)10)
				{
					Area.Y += margin;
				}
			}
		}
		// Only type 10 with a fixed size replaces the pixel size; every other type keeps
		// DefaultArea's width and height.
		if (!sizeAuto && shapeType == (ColorCode)10)
		{
			Size size = GetSize();
			Area.Width = size.Width;
			Area.Height = size.Height;
		}
	}

	internal void SetFallbackWidth(int value)
	{
		fallbackWidth = value;
	}

	internal void SetFallbackHeight(int value)
	{
		fallbackHeight = value;
	}

	private void SetScaleBase(int value)
	{
		scaleBase = value;
	}

	/// <summary>
	/// Gives the number of logical units that span 5 pixels of plot height; for example, base 4000
	/// and plot height 400 give 50.
	/// </summary>
	internal int GetLineHeight()
	{
		return MathUtil2.awkl(5f * GetScaleBase() / GetPlotHeight());
	}

	internal int GetLineHeightByWidth()
	{
		return MathUtil2.awkl(5f * GetScaleBase() / GetPlotWidth());
	}

	/// <summary>
	/// Types 1, 8 and 10, and any frozen shape, use the chart width minus one margin on each side;
	/// unfrozen shapes of other types use fallbackWidth.
	/// </summary>
	private int GetPlotWidth()
	{
		int margin = LayoutCalculator.MaxDepth;
		switch (shapeType)
		{
		case (ColorCode)1:
		case (ColorCode)8:
		case (ColorCode)10:
			return chartData.__nd4735e3a265e16eee03f5971() - 2 * margin;
		}
		if (!IsFrozen())
		{
			return fallbackWidth;
		}
		return chartData.__nd4735e3a265e16eee03f5971() - 2 * margin;
	}

	private int GetPlotHeight()
	{
		int margin = LayoutCalculator.MaxDepth;
		switch (shapeType)
		{
		case (ColorCode)1:
		case (ColorCode)8:
		case (ColorCode)10:
			return chartData.__nc6f3ac57944a531490cd3990() - 2 * margin;
		}
		if (!IsFrozen())
		{
			return fallbackHeight;
		}
		return chartData.__nc6f3ac57944a531490cd3990() - 2 * margin;
	}

	/// <summary>
	/// Types 9, 12, 13 and 16 switch from base 1000 to base 4000 when frozen, matching the change
	/// in GetPlotWidth and GetPlotHeight.
	/// </summary>
	private int GetScaleBase()
	{
		switch (shapeType)
		{
		case (ColorCode)1:
		case (ColorCode)8:
		case (ColorCode)10:
			return 4000;
		case (ColorCode)9:
		case (ColorCode)12:
		case (ColorCode)13:
		case (ColorCode)16:
			if (!IsFrozen())
			{
				return 1000;
			}
			return 4000;
		default:
			return scaleBase;
		}
	}

	/// <summary>
	/// Reverses ArrangeArea back to 4000-based units over the full chart plot size, whatever the
	/// type or frozen state. X and Y each lose one margin only when they exceed it; for example, X
	/// 410, margin 10 and plot width 800 give 400 × 4000 ÷ 800 = 2000. For type 12 with kind 6, X
	/// and Y are swapped, mirroring the swap in ArrangeArea.
	/// </summary>
	internal Rectangle GetScaledArea()
	{
		ArrangeArea();
		Rectangle result = new Rectangle(Area.X, Area.Y, Area.Width, Area.Height);
		int margin = LayoutCalculator.MaxDepth;
		if (result.X > margin)
		{
			result.X -= margin;
		}
		if (result.Y > margin)
		{
			result.Y -= margin;
		}
		int scale = 4000;
		int plotHeight = chartData.__nc6f3ac57944a531490cd3990() - 2 * margin;
		int plotWidth = chartData.__nd4735e3a265e16eee03f5971() - 2 * margin;
		TokenKind3 kind = (TokenKind3)14;
		if (shapeType == (ColorCode)12)
		{
			if (!(source is ChartSeries2))
			{
				kind = ((DataPoint)source).wvl().obw().__n4a44dc15364204a80fe80e90();
			}
			else
			{
				kind = ((ChartSeries2)source).__n4a44dc15364204a80fe80e90();
			}
		}
		if (shapeType == (ColorCode)12 && kind == (TokenKind3)6)
		{
			int x = result.X;
			result.X = MathUtil2.awkl((double)scale * (double)result.Y / (double)plotHeight);
			result.Y = MathUtil2.awkl((double)scale * (double)x / (double)plotWidth);
		}
		else
		{
			result.X = MathUtil2.awkl((double)scale * (double)result.X / (double)plotWidth);
			result.Y = MathUtil2.awkl((double)scale * (double)result.Y / (double)plotHeight);
		}
		result.Width = MathUtil2.awkl((double)scale * (double)result.Width / (double)plotWidth);
		result.Height = MathUtil2.awkl((double)scale * (double)result.Height / (double)plotHeight);
		return result;
	}

	/// <summary>
	/// Unlike GetScaledArea, this uses the type-dependent scale base and plot extents, and it does
	/// not rearrange Area.
	/// </summary>
	internal Rectangle GetScaledDefaultArea()
	{
		int num = LayoutCalculator.MaxDepth;
		Rectangle result = new Rectangle(DefaultArea.X, DefaultArea.Y, DefaultArea.Width, DefaultArea.Height);
		if (result.X > num)
		{
			result.X -= num;
		}
		if (result.Y > num)
		{
			result.Y -= num;
		}
		result.X = MathUtil2.awkl((double)GetScaleBase() * (double)result.X / (double)GetPlotWidth());
		result.Y = MathUtil2.awkl((double)GetScaleBase() * (double)result.Y / (double)GetPlotHeight());
		result.Width = MathUtil2.awkl((double)GetScaleBase() * (double)result.Width / (double)GetPlotWidth());
		result.Height = MathUtil2.awkl((double)GetScaleBase() * (double)result.Height / (double)GetPlotHeight());
		return result;
	}

	internal float GetFontScale()
	{
		// Calls Font(), so it also triggers the lazy font creation.
		return MathUtil2.awkj(GetSheet().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(Font()));
	}

	/// <summary>
	/// Arranges first, so Area is overwritten; it returns true when the arranged width or height is
	/// zero or negative.
	/// </summary>
	internal bool HasNoArea()
	{
		ArrangeArea();
		if (Area.Width <= 0)
		{
			return true;
		}
		if (Area.Height > 0)
		{
			return false;
		}
		return true;
	}

	~TextShape2()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Managed resources (the font and the frame) are disposed only on an explicit Dispose; a
	/// finalizer run only sets the flag. Later calls do nothing. A font passed in through Font or
	/// SetFont is disposed here as well.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing)
		{
			if (font != null)
			{
				font.Dispose();
			}
			if (frame != null)
			{
				frame.Dispose();
			}
		}
		disposed = true;
	}
}
