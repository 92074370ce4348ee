/*
 * Holds the position, size, font, border and fill of one chart element and turns its stored
 * coordinates into drawing rectangles. Positions and sizes are kept in a proportional unit whose
 * full span is Scale(), and ReferenceWidth/ReferenceHeight convert them to and from the units of
 * defaultBounds. UpdateBounds starts again from defaultBounds on every call and moves or resizes
 * it by element kind and auto flags. ComputeScaledArea maps that result back into the 4000 unit,
 * so defaultBounds must hold the default placement before either runs. Setting Left, Top, Width,
 * Height or Area clears the matching auto flag so the stored value is used.
 */
using System;
using System.Drawing;

internal partial class ShapeLayout : ElementBase
{
	private LayoutContext context;

	private CellBorder2 border;

	private ValueList fill;

	private Font font;

	private Color fontColor;

	private int width;

	private int height;

	private int left;

	private int top;

	/// <summary>
	/// Output of UpdateBounds, in the same units as defaultBounds and the context's horizontal and
	/// vertical limits; each UpdateBounds call overwrites it.
	/// </summary>
	internal Rectangle bounds = Rectangle.Empty;

	/// <summary>
	/// Starting placement that UpdateBounds copies into bounds before applying any stored offsets.
	/// </summary>
	internal Rectangle defaultBounds = Rectangle.Empty;

	/// <summary>
	/// The auto flags start true, so UpdateBounds leaves the default placement alone until a setter
	/// clears them.
	/// </summary>
	private bool leftAuto = true;

	private bool topAuto = true;

	private bool sizeAuto = true;

	private object source;

	private ElementKind kind;

	private bool isVisible = true;

	/// <summary>
	/// Reference extents used for converting offsets when the kind is not ChartArea, Title or
	/// PlotArea and the element is not anchored.
	/// </summary>
	private int defaultWidth;

	private int defaultHeight;

	/// <summary>
	/// Divisor returned by Scale() only for kinds outside its listed cases.
	/// </summary>
	private int scale;

	private bool isAnchored;

	private bool disposed = false;

	internal ShapeLayout(LayoutContext context, object source, ElementKind kind)
	{
		this.context = context;
		this.left = 0;
		this.top = 0;
		this.width = 0;
		this.height = 0;
		this.border = new CellBorder2(context);
		this.fill = new ValueList(context);
		this.fontColor = Color.Black;
		this.bounds = Rectangle.Empty;
		this.defaultBounds = Rectangle.Empty;
		this.source = source;
		this.kind = kind;
	}

	internal LayoutContext Sheet()
	{
		return this.context;
	}

	internal object Source()
	{
		return this.source;
	}

	public bool IsVisible()
	{
		return this.isVisible;
	}

	public void IsVisible(bool value)
	{
		this.isVisible = value;
	}

	public bool IsAnchored()
	{
		return this.isAnchored;
	}

	public void IsAnchored(bool value)
	{
		this.isAnchored = value;
	}

	internal CellBorder2 Border2()
	{
		return this.border;
	}

	public IBorder2 Border()
	{
		return this.border;
	}

	internal ValueList Fill2()
	{
		return this.fill;
	}

	public IFill Fill()
	{
		return this.fill;
	}

	public Font Font()
	{
		// Lazily creates the font on first read.
		if (this.font == null)
		{
			if (this.kind != ElementKind.TextBox)
			{
				this.font = MathHelper.ayhz(this.context.ahbq());
				// The colour is replaced as well, so a colour set through FontColor before the
				// first Font() read is overwritten.
				this.FontColor(this.context.ahbr());
			}
			else
			{
				this.font = MathHelper.ayhz("Arial", 10f, FontStyle.Regular);
				this.FontColor(Color.Black);
			}
		}
		return this.font;
	}

	public void Font(Font value)
	{
		this.font = value;
	}

	internal void SetFont(Font value)
	{
		this.font = value;
	}

	public Color FontColor()
	{
		return this.fontColor;
	}

	public void FontColor(Color value)
	{
		this.fontColor = value;
	}

	public virtual int Width()
	{
		// Only ChartArea and PlotArea with an explicit size are clipped so that Left plus width
		// stays within the 4000 span. Example: left 3000 and width 1500 give 1000.
		if ((this.kind == ElementKind.ChartArea || this.kind == ElementKind.PlotArea) && !this.SizeAuto())
		{
			if (this.width + this.Left() > 4000)
			{
				return 4000 - this.Left();
			}
		}
		return this.width;
	}

	/// <summary>
	/// Any explicit width or height turns off automatic sizing for both dimensions.
	/// </summary>
	public virtual void Width(int value)
	{
		this.width = value;
		this.sizeAuto = false;
	}

	public virtual int Height()
	{
		if ((this.kind == ElementKind.ChartArea || this.kind == ElementKind.PlotArea) && !this.SizeAuto())
		{
			if (this.height + this.Top() > 4000)
			{
				return 4000 - this.Top();
			}
		}
		return this.height;
	}

	public virtual void Height(int value)
	{
		this.height = value;
		this.sizeAuto = false;
	}

	public virtual int Left()
	{
		// Negative offsets read as 0 for ChartArea and PlotArea; other kinds may go negative
		// because they are offsets from a default position.
		if ((this.kind == ElementKind.ChartArea || this.kind == ElementKind.PlotArea) && this.left < 0)
		{
			return 0;
		}
		return this.left;
	}

	public virtual void Left(int value)
	{
		this.left = value;
		this.leftAuto = false;
	}

	public virtual int Top()
	{
		if ((this.kind == ElementKind.ChartArea || this.kind == ElementKind.PlotArea) && this.top < 0)
		{
			return 0;
		}
		return this.top;
	}

	public virtual void Top(int value)
	{
		this.top = value;
		this.topAuto = false;
	}

	/// <summary>
	/// Reads the raw fields, so the clamping done by Left, Top, Width and Height does not apply
	/// here.
	/// </summary>
	public virtual Rectangle Area()
	{
		return new Rectangle(this.left, this.top, this.width, this.height);
	}

	public virtual void Area(Rectangle value)
	{
		this.left = value.X;
		this.top = value.Y;
		this.width = value.Width;
		this.height = value.Height;
		// Assigns false to all three auto flags at once.
		this.leftAuto = (this.topAuto = (this.sizeAuto = false));
	}

	public bool LeftAuto()
	{
		return this.leftAuto;
	}

	public void LeftAuto(bool value)
	{
		this.leftAuto = value;
	}

	public bool TopAuto()
	{
		return this.topAuto;
	}

	public void TopAuto(bool value)
	{
		this.topAuto = value;
	}

	public bool SizeAuto()
	{
		return this.sizeAuto;
	}

	public void SizeAuto(bool value)
	{
		this.sizeAuto = value;
	}

	/// <summary>
	/// Converts the stored proportional size into reference units: value times reference extent
	/// divided by Scale(), then passed through MathHelper.ayic. Example: width 2000, reference
	/// width 800 and scale 4000 give 400 before ayic.
	/// </summary>
	internal Size ComputeSize()
	{
		int width = MathHelper.ayic((float)this.Width() * (float)this.ReferenceWidth() / this.Scale());
		int height = MathHelper.ayic((float)this.Height() * (float)this.ReferenceHeight() / this.Scale());
		return new Size(width, height);
	}

	internal int ComputeWidth()
	{
		return MathHelper.ayic((float)this.Width() * (float)this.ReferenceWidth() / this.Scale());
	}

	internal int ComputeHeight()
	{
		return MathHelper.ayic((float)this.Height() * (float)this.ReferenceHeight() / this.Scale());
	}

	internal int ScaledLeft()
	{
		return MathHelper.ayic((float)this.Left() * (float)this.ReferenceWidth() / this.Scale());
	}

	internal int ScaledTop()
	{
		return MathHelper.ayic((float)this.Top() * (float)this.ReferenceHeight() / this.Scale());
	}

	/// <summary>
	/// Rebuilds bounds from defaultBounds, then applies explicit left and top offsets per element
	/// kind, keeping legends, data labels and titles at least num inside both limits.
	/// </summary>
	internal void UpdateBounds()
	{
		this.bounds.X = this.defaultBounds.X;
		this.bounds.Y = this.defaultBounds.Y;
		this.bounds.Width = this.defaultBounds.Width;
		this.bounds.Height = this.defaultBounds.Height;
		TokenKind position = TokenKind.Top;
		int num = ArrangeLayoutHelper.DefaultSpan;
		// A legend whose position is None or Auto keeps its default bounds unchanged.
		if (this.kind == ElementKind.Legend)
		{
			if (this.source is ChartData)
			{
				position = ((ChartData)this.source).__n4a44dc15364204a80fe80e90();
			}
			else
			{
				position = ((DataPoint2)this.source).ydc().owa().__n4a44dc15364204a80fe80e90();
			}
			if (position == TokenKind.None || position == TokenKind.Auto)
			{
				return;
			}
		}
		// Legends and data labels that are not anchored treat Left as an offset from their default
		// X rather than an absolute position.
		if (!this.leftAuto)
		{
			if ((this.kind == ElementKind.Legend || this.kind == ElementKind.DataLabel) && !this.IsAnchored())
			{
				int x = this.bounds.X;
				// For a Left-positioned legend, the top field is swapped into left so ScaledLeft
				// converts it, and the saved value is restored right after. This offset is
				// subtracted.
				if (position == TokenKind.Left)
				{
					int savedLeft = this.left;
					this.left = this.top;
					x -= this.ScaledLeft();
					this.left = savedLeft;
				}
				else
				{
					x += this.ScaledLeft();
				}
				// Clamps X to at least num, then pulls the box back so its right edge stays num
				// inside the horizontal limit.
				this.bounds.X = x >= num ? x : num;
				if (this.bounds.Right + num > this.context.__nd4735e3a265e16eee03f5971())
				{
					this.bounds.X = this.context.__nd4735e3a265e16eee03f5971() - num - this.bounds.Width;
				}
			}
			else if ((this.kind == ElementKind.Title || this.kind == ElementKind.AxisTitle || this.kind == ElementKind.DisplayUnit) && !this.IsAnchored())
			{
				int x2 = this.bounds.X;
				// For a vertical axis title the offset is added or subtracted depending on
				// axis.oxz. For a horizontal axis title the top value is converted in its place,
				// using the same swap-and-restore as above.
				if (this.Source() is AxisRange && this.kind == ElementKind.AxisTitle)
				{
					AxisRange axis = (AxisRange)this.Source();
					if (axis.oyl() == AxisKind2.Left || axis.oyl() == AxisKind2.Right)
					{
						if (axis.oxz)
						{
							x2 += this.ScaledLeft();
						}
						else
						{
							x2 -= this.ScaledLeft();
						}
					}
					else if (axis.oyl() == AxisKind2.Bottom || axis.oyl() == AxisKind2.Top)
					{
						int savedLeft2 = this.left;
						this.left = this.top;
						x2 += this.ScaledLeft();
						this.left = savedLeft2;
					}
					else
					{
						x2 += this.ScaledLeft();
					}
				}
				else
				{
					x2 += this.ScaledLeft();
				}
				this.bounds.X = x2 >= num ? x2 : num;
				if (this.bounds.Right + num > this.context.__nd4735e3a265e16eee03f5971())
				{
					this.bounds.X = this.context.__nd4735e3a265e16eee03f5971() - num - this.bounds.Width;
				}
			}
			else if (this.kind != ElementKind.ChartArea)
			{
				if (this.kind == ElementKind.PlotArea)
				{
					this.bounds.X = this.ScaledLeft();
					this.bounds.X += num;
				}
				else
				{
					this.bounds.X = this.ScaledLeft();
				}
			}
		}
		if (!this.topAuto)
		{
			// Mirrors the left handling on the vertical axis, using the vertical limit and
			// ScaledTop.
			if ((this.kind == ElementKind.Legend || this.kind == ElementKind.DataLabel) && !this.IsAnchored())
			{
				int y = this.bounds.Y;
				if (position == TokenKind.Left)
				{
					int savedTop = this.top;
					this.top = this.left;
					y -= this.ScaledTop();
					this.top = savedTop;
				}
				else
				{
					y += this.ScaledTop();
				}
				this.bounds.Y = y >= num ? y : num;
				if (this.bounds.Bottom + num > this.context.__nc6f3ac57944a531490cd3990())
				{
					this.bounds.Y = this.context.__nc6f3ac57944a531490cd3990() - num - this.bounds.Height;
				}
			}
			else if ((this.kind == ElementKind.Title || this.kind == ElementKind.AxisTitle || this.kind == ElementKind.DisplayUnit) && !this.IsAnchored())
			{
				int y2 = this.bounds.Y;
				if (this.Source() is AxisRange && this.kind == ElementKind.AxisTitle)
				{
					AxisRange axis2 = (AxisRange)this.Source();
					if (axis2.oyl() == AxisKind2.Left || axis2.oyl() == AxisKind2.Right)
					{
						y2 -= this.ScaledTop();
					}
					else if (axis2.oyl() == AxisKind2.Bottom || axis2.oyl() == AxisKind2.Top)
					{
						// For a horizontal axis title the left field stands in for top during
						// conversion, and axis.oxz picks the sign.
						int savedTop2 = this.top;
						this.top = this.left;
						if (axis2.oxz)
						{
							y2 -= this.ScaledTop();
						}
						else
						{
							y2 += this.ScaledTop();
						}
						this.top = savedTop2;
					}
					else
					{
						y2 += this.ScaledTop();
					}
				}
				else
				{
					y2 += this.ScaledTop();
				}
				this.bounds.Y = y2 >= num ? y2 : num;
				if (this.bounds.Bottom + num > this.context.__nc6f3ac57944a531490cd3990())
				{
					this.bounds.Y = this.context.__nc6f3ac57944a531490cd3990() - num - this.bounds.Height;
				}
			}
			else if (this.kind != ElementKind.ChartArea)
			{
				if (this.kind == ElementKind.PlotArea)
				{
					this.bounds.Y = this.ScaledTop();
					this.bounds.Y += num;
				}
				else
				{
					this.bounds.Y = this.ScaledTop();
				}
			}
		}
		// Only PlotArea takes its explicit size; every other kind keeps the default width and
		// height.
		if (!this.sizeAuto && this.kind == ElementKind.PlotArea)
		{
			Size size = this.ComputeSize();
			this.bounds.Width = size.Width;
			this.bounds.Height = size.Height;
		}
	}

	internal void DefaultWidth(int value)
	{
		this.defaultWidth = value;
	}

	internal void DefaultHeight(int value)
	{
		this.defaultHeight = value;
	}

	private void Scale(int value)
	{
		this.scale = value;
	}

	/// <summary>
	/// Converts a fixed 5 from reference units into the proportional unit, the inverse of
	/// ComputeWidth and ComputeHeight.
	/// </summary>
	internal int ComputeMinWidth()
	{
		return MathHelper.ayic(5f * this.Scale() / this.ReferenceHeight());
	}

	internal int ComputeMinHeight()
	{
		return MathHelper.ayic(5f * this.Scale() / (float)this.ReferenceWidth());
	}

	/// <summary>
	/// ChartArea, Title, PlotArea and anchored elements measure against the context's horizontal
	/// limit minus a num margin on each side. Others use the width given to DefaultWidth.
	/// </summary>
	private int ReferenceWidth()
	{
		int num = ArrangeLayoutHelper.DefaultSpan;
		switch (this.kind)
		{
		case ElementKind.ChartArea:
		case ElementKind.Title:
		case ElementKind.PlotArea:
			return this.context.__nd4735e3a265e16eee03f5971() - 2 * num;
		default:
			if (this.IsAnchored())
			{
				return this.context.__nd4735e3a265e16eee03f5971() - 2 * num;
			}
			return this.defaultWidth;
		}
	}

	private int ReferenceHeight()
	{
		int num = ArrangeLayoutHelper.DefaultSpan;
		switch (this.kind)
		{
		case ElementKind.ChartArea:
		case ElementKind.Title:
		case ElementKind.PlotArea:
			return this.context.__nc6f3ac57944a531490cd3990() - 2 * num;
		default:
			if (this.IsAnchored())
			{
				return this.context.__nc6f3ac57944a531490cd3990() - 2 * num;
			}
			return this.defaultHeight;
		}
	}

	/// <summary>
	/// Full span of the proportional unit. Whole-chart kinds and anchored elements use 4000, while
	/// unanchored titles, legends and labels use 1000.
	/// </summary>
	private int Scale()
	{
		switch (this.kind)
		{
		case ElementKind.ChartArea:
		case ElementKind.Title:
		case ElementKind.PlotArea:
			return 4000;
		case ElementKind.AxisTitle:
		case ElementKind.Legend:
		case ElementKind.DisplayUnit:
		case ElementKind.DataLabel:
			if (this.IsAnchored())
			{
				return 4000;
			}
			return 1000;
		default:
			return this.scale;
		}
	}

	/// <summary>
	/// Runs UpdateBounds and expresses the result as parts of 4000 of the area inside the margins.
	/// </summary>
	internal Rectangle ComputeScaledArea()
	{
		this.UpdateBounds();
		Rectangle result = new Rectangle(this.bounds.X, this.bounds.Y, this.bounds.Width, this.bounds.Height);
		int num = ArrangeLayoutHelper.DefaultSpan;
		// The margin is removed only when the coordinate exceeds it. Example: X 410 with num 10
		// becomes 400, and with an inner width of 800 gives 2000 before ayic.
		if (result.X > num)
		{
			result.X -= num;
		}
		if (result.Y > num)
		{
			result.Y -= num;
		}
		int num2 = 4000;
		int num3 = this.context.__nc6f3ac57944a531490cd3990() - 2 * num;
		int num4 = this.context.__nd4735e3a265e16eee03f5971() - 2 * num;
		TokenKind position = TokenKind.Top;
		if (this.kind == ElementKind.Legend)
		{
			if (this.source is ChartData)
			{
				position = ((ChartData)this.source).__n4a44dc15364204a80fe80e90();
			}
			else
			{
				position = ((DataPoint2)this.source).ydc().owa().__n4a44dc15364204a80fe80e90();
			}
		}
		// A Left-positioned legend swaps X and Y during conversion, matching the swapped offsets
		// in UpdateBounds.
		if (this.kind == ElementKind.Legend && position == TokenKind.Left)
		{
			int x = result.X;
			result.X = MathHelper.ayic((double)num2 * (double)result.Y / (double)num3);
			result.Y = MathHelper.ayic((double)num2 * (double)x / (double)num4);
		}
		else
		{
			result.X = MathHelper.ayic((double)num2 * (double)result.X / (double)num4);
			result.Y = MathHelper.ayic((double)num2 * (double)result.Y / (double)num3);
		}
		// Width and height always use the 4000 span, whatever Scale() returns for this kind.
		result.Width = MathHelper.ayic((double)num2 * (double)result.Width / (double)num4);
		result.Height = MathHelper.ayic((double)num2 * (double)result.Height / (double)num3);
		return result;
	}

	/// <summary>
	/// Same conversion applied to defaultBounds, except that it uses this kind's Scale() and
	/// reference extents instead of the fixed 4000 and inner context size.
	/// </summary>
	internal Rectangle ComputeDefaultArea()
	{
		Rectangle result = new Rectangle(this.defaultBounds.X, this.defaultBounds.Y, this.defaultBounds.Width, this.defaultBounds.Height);
		int num = ArrangeLayoutHelper.DefaultSpan;
		if (result.X > num)
		{
			result.X -= num;
		}
		if (result.Y > num)
		{
			result.Y -= num;
		}
		result.X = MathHelper.ayic((double)this.Scale() * (double)result.X / (double)this.ReferenceWidth());
		result.Y = MathHelper.ayic((double)this.Scale() * (double)result.Y / (double)this.ReferenceHeight());
		result.Width = MathHelper.ayic((double)this.Scale() * (double)result.Width / (double)this.ReferenceWidth());
		result.Height = MathHelper.ayic((double)this.Scale() * (double)result.Height / (double)this.ReferenceHeight());
		return result;
	}

	/// <summary>
	/// Calls Font(), which may create the default font and reset the font colour.
	/// </summary>
	internal float ComputeFontSize()
	{
		return MathHelper.ayia(this.Sheet().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.Font()));
	}

	/// <summary>
	/// Recomputes bounds first, so the answer reflects the current offsets and size.
	/// </summary>
	internal bool IsEmptyArea()
	{
		this.UpdateBounds();
		return this.bounds.Width <= 0 || this.bounds.Height <= 0;
	}

	/// <summary>
	/// The finalizer path only marks the object disposed; managed font and border are released only
	/// through Dispose().
	/// </summary>
	~ShapeLayout()
	{
		this.Dispose(false);
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (!this.disposed)
		{
			// The disposed flag makes repeated Dispose calls do nothing after the first.
			if (disposing)
			{
				if (this.font != null)
				{
					this.font.Dispose();
				}
				if (this.border != null)
				{
					this.border.Dispose();
				}
			}
			this.disposed = true;
		}
	}
}
