/*
 * Describes how one chart element's background is painted: its fill mode, its fill and display
 * colors, and its gradient, texture or picture brushes. Solid colors are resolved lazily: the
 * first brush request calls ComputeFillColor, which picks a theme color from the area's index and
 * the pattern kind, and it then stays fixed. Every Fill overload ends in one method that builds a
 * brush over a brush path, paints a second path with it through the area, and then releases the
 * brush. UseSharedBrush decides whether a brush uses displayColor or fillColor, and the refresh
 * fields steer that choice.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CellBackground : ContentRendererRoot
{
	/// <summary>
	/// Supplies the index, the theme colors and the drawing target that ComputeFillColor and Fill
	/// depend on.
	/// </summary>
	private ChartArea area;
	private readonly PatternKind2 usage;
	private Color displayColor;
	private readonly BrushBuilder brushBuilder;
	private Color fillColor;
	private FillMode mode;
	private bool needsRefreshFlag;
	internal bool needsRefresh = true;
	private object owner;
	private bool disposed;
	/// <summary>
	/// Set until ComputeFillColor runs once in Solid mode; after that the resolved color is not
	/// recomputed.
	/// </summary>
	private bool colorPending = true;

	internal CellBackground(ChartArea fill, object owner, PatternKind2 usage)
	{
		area = fill;
		this.owner = owner;
		this.usage = usage;
		fillColor = Color.Empty;
		displayColor = Color.Empty;
		needsRefreshFlag = false;
		needsRefresh = true;
		mode = FillMode.Solid;
		brushBuilder = new BrushBuilder(this);
	}

	internal ChartArea Context()
	{
		return area as ChartArea;
	}

	internal PatternKind2 Pattern()
	{
		return usage;
	}

	/// <summary>
	/// Once the setter below is called, needsRefresh becomes false and UseSharedBrush reads this
	/// stored flag instead of asking the owner.
	/// </summary>
	public bool NeedsRefreshFlag()
	{
		return needsRefreshFlag;
	}

	public void NeedsRefreshFlag(bool value)
	{
		needsRefreshFlag = value;
		needsRefresh = false;
	}

	/// <summary>
	/// In None mode the getters return Color.Empty but leave the stored colors as they are, so
	/// switching the mode back restores them.
	/// </summary>
	public Color DisplayColor()
	{
		return (mode == FillMode.None) ? Color.Empty : displayColor;
	}

	public void DisplayColor(Color value)
	{
		displayColor = value;
	}

	internal BrushBuilder BrushFactory()
	{
		return brushBuilder as BrushBuilder;
	}

	public GradientSink BrushProvider()
	{
		return brushBuilder;
	}

	public Color FillColor()
	{
		return (mode == FillMode.None) ? Color.Empty : fillColor;
	}

	public void FillColor(Color value)
	{
		fillColor = value;
	}

	public FillMode Mode()
	{
		return mode;
	}

	public void Mode(FillMode value)
	{
		mode = value;
	}

	internal bool IsCustomFill()
	{
		if (mode == FillMode.Gradient || mode == FillMode.Texture
			|| mode == FillMode.Picture)
		{
			return true;
		}
		return false;
	}

	internal bool IsFullyOpaque()
	{
		if (IsCustomFill())
		{
			return false;
		}
		return mode == FillMode.None || fillColor.A <= 250;
	}

	/// <summary>
	/// With two custom fills, both are painted onto 100×100 bitmaps and the xil result decides.
	/// With one custom fill the answer is false. Otherwise mode and visible colors are compared, so
	/// two None fills count as equal whatever colors they store.
	/// </summary>
	public bool HasSameFill(CellBackground other)
	{
		//check the graph with 2 fill
		if (IsCustomFill() || other.IsCustomFill())
		{
			if (IsCustomFill() != other.IsCustomFill())
			{
				return false;
			}
			var bmp1 = new Bitmap(100, 100);
			var g1 = Graphics.FromImage(bmp1);
			RectangleF rect1 = new RectangleF(0, 0, 100, 100);
			var brush1 = this.CreateRectBrush(rect1);
			g1.FillRectangle(brush1, rect1);

			var bmp2 = new Bitmap(100, 100);
			var g2 = Graphics.FromImage(bmp2);
			var brush2 = other.CreateRectBrush(rect1);
			g2.FillRectangle(brush2, rect1);

			BitmapComparer artCompare = new BitmapComparer();
			bool result = artCompare.xil(bmp1, bmp2);
			brush1.Dispose();
			brush2.Dispose();
			g1.Dispose();
			g2.Dispose();
			bmp1.Dispose();
			bmp2.Dispose();

			return result;
		}
		return Mode() == other.Mode()
			&& DisplayColor().Equals(other.DisplayColor())
			&& FillColor().Equals(other.FillColor());
	}

	/// <summary>
	/// Ignored unless the mode is Solid.
	/// </summary>
	internal void SetSolidColor(Color value)
	{
		if (mode == FillMode.Solid)
			FillColor(value);
	}

	internal void ComputeFillColor()
	{
		Color baseColor;
		int i;
		int start;
		//the TintAndShade
		if (mode != FillMode.Solid || !colorPending)
		{
			return;
		}
		baseColor = area.akbi().rmw().alvo("Window");
		switch (usage)
		{
			// Indexes up to 32 take WindowText, 33 to 40 take Color0, and higher indexes take
			// Window, always at full alpha.
			case PatternKind2.TextColor:
				i = area.__n785f3ec7eb32f30b90cd0fcf();
				if (i <= 32)
				{
					fillColor = area.akbi().rmw().alvo("WindowText");
				}
				else if (i <= 40)
				{
					fillColor = area.akbi().rmw().alvo("Color0");
				}
				else
				{
					fillColor = baseColor;
				}
				fillColor = Color.FromArgb(255, fillColor);
				break;
			case PatternKind2.FontColor:
				// Hyperlink element kinds, or a true akbj, switch the mode to None, so no fill is
				// drawn afterwards.
				if (area.akbj() ||
				    area.__n6b51d431df5d7f141cbececc() == ElementKind2.FindLink ||
				    area.__n6b51d431df5d7f141cbececc() == ElementKind2.FollowedLink ||
				    area.__n6b51d431df5d7f141cbececc() == ElementKind2.HyperlinkTextToBeFollowed ||
				    area.__n6b51d431df5d7f141cbececc() == ElementKind2.HyperlinkTextToBeVisited ||
				    area.__n6b51d431df5d7f141cbececc() == ElementKind2.HyperlinkTextVisited)
				{
					mode = FillMode.None;
				}
				else
				{
					ApplyDefaultShade(true);
				}
				break;
			case PatternKind2.Interior:
			case PatternKind2.FontColorAndResetTextColor:
				ApplyDefaultShade(false);
				break;
			case PatternKind2.BorderHorizontal:
				i = area.__n785f3ec7eb32f30b90cd0fcf();
				if (i > 48)
				{
					break;
				}
				// Blocks of eight: for example index 27 has start 25, so it takes "Color1"
				// (27-25-1) passed through alvm with 0.25. In the block starting at 33, every
				// index takes Color0.
				start = BlockStart(i);
				if (start == 33)
				{
					fillColor = area.akbi().rmw().alvo("Color0");
				}
				else if (i == start)
				{
					fillColor = area.akbi().rmw().alvm(baseColor, 0.25);
				}
				else if (i == start + 1)
				{
					fillColor = start == 41
						? area.akbi().rmw().alvo("Color0")
						: area.akbi().rmw().alvm(baseColor, 0.05);
				}
				else
				{
					fillColor = area.akbi().rmw().alvo("Color" + (i - start - 1));
					fillColor = area.akbi().rmw().alvm(fillColor, 0.25);
				}
				fillColor = Color.FromArgb(255, fillColor);
				break;
			case PatternKind2.BorderVertical:
				i = area.__n785f3ec7eb32f30b90cd0fcf();
				if (i > 48)
				{
					break;
				}
				// Same blocks as the horizontal case but with other factors. For example index 44
				// has start 41, so "Color2" goes through alvn with 0.25. The second slot of the
				// last block uses Window directly.
				start = BlockStart(i);
				if (i == start)
				{
					fillColor = area.akbi().rmw().alvm(baseColor, 0.85);
				}
				else if (i == start + 1)
				{
					fillColor = start == 41
						? baseColor
						: area.akbi().rmw().alvm(baseColor, 0.95);
				}
				else
				{
					fillColor = area.akbi().rmw().alvo("Color" + (i - start - 1));
					fillColor = area.akbi().rmw().alvn(fillColor, 0.25);
				}
				fillColor = Color.FromArgb(255, fillColor);
				break;
			default:
				break;
		}
		colorPending = false;
	}

	/// <summary>
	/// Maps 1–8 to 1, 9–16 to 9 and so on up to 33–40 to 33. Everything from 41 up, and also zero
	/// and negatives, maps to 41 or 1 as the comparisons fall.
	/// </summary>
	private static int BlockStart(int index)
	{
		if (index <= 8)
			return 1;
		if (index <= 16)
			return 9;
		if (index <= 24)
			return 17;
		if (index <= 32)
			return 25;
		if (index <= 40)
			return 33;
		return 41;
	}

	/// <summary>
	/// Up to index 32, fillColor changes only when useBaseColor is true. Indexes 33–34 use Color0
	/// with 0.2. Indexes 35–40 use Color1–Color6 (index minus 34). Higher indexes use Color0 with
	/// 0.95.
	/// </summary>
	private void ApplyDefaultShade(bool useBaseColor)
	{
		int i;
		if (area.__n785f3ec7eb32f30b90cd0fcf() <= 32)
		{
			if (useBaseColor)
			{
				fillColor = area.akbi().rmw().alvo("Color0");
				fillColor = Color.FromArgb(255, fillColor);
			}
		}
		else if (area.__n785f3ec7eb32f30b90cd0fcf() <= 34)
		{
			fillColor = area.akbi().rmw().alvo("Color0");
			fillColor = area.akbi().rmw().alvm(fillColor, 0.2);
			fillColor = Color.FromArgb(255, fillColor);
		}
		else if (area.__n785f3ec7eb32f30b90cd0fcf() <= 40)
		{
			i = area.__n785f3ec7eb32f30b90cd0fcf() - 34;
			fillColor = area.akbi().rmw().alvo("Color" + i);
			fillColor = area.akbi().rmw().alvm(fillColor, 0.2);
			fillColor = Color.FromArgb(255, fillColor);
		}
		else
		{
			fillColor = area.akbi().rmw().alvo("Color0");
			fillColor = area.akbi().rmw().alvm(fillColor, 0.95);
			fillColor = Color.FromArgb(255, fillColor);
		}
	}

	internal void Fill(Rectangle rect)
	{
		Fill(new RectangleF(rect.X, rect.Y, rect.Width, rect.Height));
	}

	internal void Fill(RectangleF rect)
	{
		var path = new GraphicsPath();
		path.AddRectangle(rect);
		Fill(path);
	}

	internal void Fill(GraphicsPath path)
	{
		Fill(path, 1f);
	}

	internal void Fill(GraphicsPath path, float scale)
	{
		Fill(path, scale, path);
	}

	internal void Fill(Rectangle rect, GraphicsPath brushPath)
	{
		var rectF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		Fill(rectF, brushPath);
	}

	internal void Fill(RectangleF rect, GraphicsPath brushPath)
	{
		var path = new GraphicsPath();
		path.AddRectangle(rect);
		Fill(path, 1f, brushPath);
	}

	internal void Fill(GraphicsPath path, GraphicsPath brushPath)
	{
		Fill(path, 1f, brushPath);
	}

	/// <summary>
	/// All other Fill overloads end here. The brush is laid out over brushPath but paints path, so
	/// a brush sized for a larger region can fill a smaller shape. None mode and null paths draw
	/// nothing.
	/// </summary>
	internal void Fill(GraphicsPath path, float scale, GraphicsPath brushPath)
	{
		if (Mode() != FillMode.None)
		{
			if (path == null)
			{
				return;
			}
			if (brushPath == null)
			{
				return;
			}
			Brush brush = CreateScaledBrush(brushPath, scale);
			var drawingCore = area.__n5feceb66ffc86f38d952786c();
			drawingCore.__n5feceb66ffc86f38d952786c(brush, path);
			// Custom brushes go back to brushBuilder; solid brushes are owned here and disposed.
			ReleaseBrush(brush);
		}
	}

	internal Brush CreateBrush(Rectangle rect)
	{
		var rectF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		return this.CreateRectBrush(rectF);
	}

	internal Brush CreateRectBrush(RectangleF rect)
	{
		var path = new GraphicsPath();
		path.AddRectangle(rect);
		return this.CreateScaledBrush(path, 1f);
	}

	internal Brush CreatePathBrush(GraphicsPath path)
	{
		return this.CreateScaledBrush(path, 1f);
	}

	/// <summary>
	/// Runs ComputeFillColor first so that a pending solid color is resolved before it is read.
	/// Scale multiplies R, G and B but not alpha: (200,100,50) at 0.5 becomes (100,50,25). Each
	/// channel must stay within 0–255 or Color.FromArgb throws.
	/// </summary>
	internal Brush CreateScaledBrush(GraphicsPath path, float scale)
	{
		this.ComputeFillColor();
		bool model = this.UseSharedBrush();
		Color colorLocal = Color.Empty;
		Brush brushForeGround = null;

		if (IsCustomFill())
		{
			brushForeGround = brushBuilder.__n5feceb66ffc86f38d952786c(path, model, scale);
		}
		else
		{
			colorLocal = model ? displayColor : fillColor;
			brushForeGround = new SolidBrush(Color.FromArgb(colorLocal.A,
				(int)(colorLocal.R * scale), (int)(colorLocal.G * scale), (int)(colorLocal.B * scale)));
		}
		return brushForeGround;
	}

	private void ReleaseBrush(Brush brush)
	{
		if (IsCustomFill())
			brushBuilder.__n5feceb66ffc86f38d952786c(brush);
		else
			brush.Dispose();
	}

	/// <summary>
	/// Only the BorderDiagonalKnownToCalProperty kind can return true, and that kind needs owner to
	/// be a DataPoint2 or the cast throws. Before any flag is set, the owner chain decides; after
	/// that, the stored flag decides. Both paths also require aqkm.
	/// </summary>
	internal bool UseSharedBrush()
	{
		DataPoint2 nc;
		bool _model = false;

		if (usage == PatternKind2.BorderDiagonalKnownToCalProperty)
		{
			nc = (DataPoint2)owner;
			if (needsRefresh)
			{
				if (nc.aqkh().hgz().afvp().__n5feceb66ffc86f38d952786c() && nc.aqkm())
				{
					_model = true;
				}
			}
			else
			{
				if (NeedsRefreshFlag() && nc.aqkm())
				{
					_model = true;
				}
			}
		}
		return _model;
	}

	~CellBackground()
	{
		ReleaseManaged(false);
	}

	public void Dispose()
	{
		ReleaseManaged(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The finalizer passes false so that brushBuilder, itself a finalizable object, is not
	/// touched. Repeated calls do nothing after the first.
	/// </summary>
	protected virtual void ReleaseManaged(bool disposing)
	{
		if (disposed == false)
		{
			if (disposing && brushBuilder != null)
			{
				brushBuilder.Dispose();
			}
		}
		disposed = true;
	}
}
