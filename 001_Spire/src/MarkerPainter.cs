/*
 * Draws a chart marker symbol with GDI+ paths, filling through the BrushFactory2 and outlining
 * through the LineFormat, both created when the object is built. The marker size is kept in device
 * pixels and derived from a point size and the renderer's DPI, which falls back to 96 when there
 * is no renderer. Kind reports None whenever frameKind is None. ApplyKind and RenderSymbol act
 * only while the kind is Automatic. DrawShape centres most shapes on the given point.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MarkerPainter : Hyperlink2
{
	private PrintLayout layout;
	private BrushFactory2 fill;
	private LineFormat line;
	private int pixelSize;
	private ActionKind kind;
	private object owner;
	private FrameKind frameKind = FrameKind.Default;

	internal MarkerPainter(PrintLayout layout, object owner)
	{
		this.layout = layout;
		this.owner = owner;
		InitLoc();
	}

	void InitLoc()
	{
		fill = new BrushFactory2(layout, owner, RenderStage.Marker);
		line = new LineFormat(layout, EffectKind3.Marker);

		float dpi;
		RenderContext context = layout.GetRenderer();
		if (context == null)
			dpi = 96;	// Default value for Gdi+.
		else
			dpi = context.GetDpi();

		// The default marker is 7 points converted to pixels; at 96 dpi that is 7 * 96 / 72 =
		// 9.33, rounded to 9.
		pixelSize = ShapeLayoutHelper.RoundHalfUp(7 * dpi / 72);
	}

	/// <summary>
	/// Gets the fill format.
	/// </summary>
	/// <returns>The fill format.</returns>
	internal BrushFactory2 GetFillCanvas()
	{
		return fill;
	}

	public BrushOwner FillOwner
	{
		get { return fill; }
	}

	/// <summary>
	/// Gets the line format.
	/// </summary>
	/// <returns>The line format.</returns>
	internal LineFormat GetStrokeCanvas()
	{
		return line;
	}

	public ChartElement StrokeCanvas
	{
		get { return line; }
	}

	public int PixelSize
	{
		get { return pixelSize; }
	}

	public void SetPixelSize(int value)
	{
		pixelSize = value;
	}

	public ActionKind Kind
	{
		get
		{
			// A frameKind of None overrides the stored kind, so HasKind, DiffersFrom and DrawShape
			// all treat the marker as absent.
			if (frameKind == FrameKind.None)
				return ActionKind.None;

			return kind;
		}
	}

	public void SetKind(ActionKind value)
	{
		kind = value;
	}

	/// <summary>
	/// Gets a value indicating whether a marker symbol is set.
	/// </summary>
	/// <value>
	/// <c>true</c> if a symbol is drawn; otherwise, <c>false</c>.
	/// </value>
	internal bool HasKind
	{
		get
		{
			if (Kind != ActionKind.None)
				return true;

			return false;
		}
	}

	/// <summary>
	/// Returns true when the two markers would look different. Two markers without a symbol count
	/// as equal whatever their fill, line or size, because the check stops before comparing those.
	/// </summary>
	internal bool DiffersFrom(MarkerPainter other)
	{
		if (HasKind != other.HasKind)
			return true;

		if (!HasKind)
			return false;

		if (Kind != other.Kind)
			return true;

		if (!GetFillCanvas().SameStyleAs(other.GetFillCanvas()))
			return true;

		if (!GetStrokeCanvas().SameStyleAs(other.GetStrokeCanvas()))
			return true;

		return PixelSize != other.PixelSize;
	}

	internal void ApplyKind(ActionKind value)
	{
		// Only an Automatic kind is replaced; an explicitly chosen kind is kept.
		if (Kind != ActionKind.Automatic)
			return;

		SetKind(value);
	}

	/// <summary>
	/// Converts a point size to pixels, but only for Automatic markers; for example, size 5 at 144
	/// dpi gives 5 * 144 / 72 = 10 pixels.
	/// </summary>
	internal void RenderSymbol(int size)
	{
		if (Kind != ActionKind.Automatic)
			return;

		float dpi;
		RenderContext context = layout.GetRenderer();
		if (context == null)
			dpi = 96;	// Default value for Gdi+.
		else
			dpi = context.GetDpi();

		pixelSize = ShapeLayoutHelper.RoundHalfUp(size * dpi / 72);
	}

	internal void Draw(float x, float y)
	{
		DrawShape(x, y, PixelSize);
	}

	internal void DrawShape(float x, float y, float size)
	{
		if (Kind == ActionKind.None)
			return;

		float markerSize = size;
		// Most shapes are drawn in a square of side 2 * half centred on (x, y); for example, size
		// 8 gives half 4 and an 8 by 8 box starting at (x - 4, y - 4).
		int half = ShapeLayoutHelper.RoundHalfUp(markerSize / 2);
		GraphicsPath path = new GraphicsPath();
		int dashWidth;
		int dashHeight;

		switch (Kind)
		{
			case ActionKind.Plus:
				{
					// Fills the bounding square, then draws its horizontal and vertical centre
					// lines.
					x -= half;
					y -= half;
					GetFillCanvas().FillRectangle(new RectangleF(x, y, half * 2, half * 2));
					line.DrawLine(x, y + half, x + half * 2, y + half);
					line.DrawLine(x + half, y, x + half, y + half * 2);
				}
				break;
			case ActionKind.Star:
				{
					x -= half;
					y -= half;
					GetFillCanvas().FillRectangle(new RectangleF(x, y, half * 2, half * 2));
					line.DrawLine(x, y, x + half * 2, y + half * 2);
					line.DrawLine(x, y + half * 2, x + half * 2, y);
					line.DrawLine(x + half, y, x + half, y + half * 2);
				}
				break;
			case ActionKind.X:
				{
					x -= half;
					y -= half;
					GetFillCanvas().FillRectangle(new RectangleF(x, y, half * 2, half * 2));
					line.DrawLine(new PointF(x, y), new PointF(x + half * 2, y + half * 2));
					line.DrawLine(new PointF(x, y + half * 2), new PointF(x + half * 2, y));
				}
				break;
			case ActionKind.Diamond:
				{
					// The vertices are left, top, right and bottom, each half away from the
					// centre, so x and y are not shifted here.
					PointF[] points = new PointF[4];
					points[0].X = x - half;
					points[0].Y = y;
					points[1].X = x;
					points[1].Y = y - half;
					points[2].X = x + half;
					points[2].Y = y;
					points[3].X = x;
					points[3].Y = y + half;
					path.AddPolygon(points);
					GetFillCanvas().FillPath(path);
					line.DrawPath(path);
				}
				break;
			case ActionKind.Circle:
				{
					x -= half;
					y -= half;
					path.AddEllipse(x, y, half * 2, half * 2);
					GetFillCanvas().FillPath(path);
					line.DrawPath(path);
				}
				break;
			case ActionKind.Square:
				{
					x -= half;
					y -= half;
					path.AddRectangle(new RectangleF(x, y, 2 * half, 2 * half));
					GetFillCanvas().FillPath(path);
					line.DrawPath(path);
				}
				break;
			case ActionKind.Triangle:
				{
					// The apex is at the top and the base lies along y + half.
					PointF[] points = new PointF[3];
					points[0].X = x - half;
					points[0].Y = y + half;
					points[1].X = x;
					points[1].Y = y - half;
					points[2].X = x + half;
					points[2].Y = y + half;
					path.AddPolygon(points);
					GetFillCanvas().FillPath(path);
					line.DrawPath(path);
				}
				break;
			case ActionKind.Dash:
				{
					// The width is half the size and the height a quarter of it, and x is not
					// moved, so the dash starts at x instead of being centred on it.
					dashWidth = ShapeLayoutHelper.RoundHalfUp(markerSize / 2);
					dashHeight = ShapeLayoutHelper.RoundHalfUp(markerSize / 4);
					// dashHeight / 2 is integer division, so a height of 1 gives 0, and y is
					// instead snapped to a whole pixel; for example, y 10.3 becomes (int)10.8 =
					// 10.
					if (dashHeight >= 2)
						y -= dashHeight / 2;
					else
						y = (int)(y - dashHeight / 2 + 0.5);
					GetFillCanvas().FillRectangle(new RectangleF(x, y, dashWidth, dashHeight));
					line.DrawRectangle(new RectangleF(x, y, dashWidth, dashHeight));
				}
				break;
			case ActionKind.LongDash:
				{
					dashWidth = ShapeLayoutHelper.RoundHalfUp(markerSize);
					dashHeight = ShapeLayoutHelper.RoundHalfUp(markerSize / 4);
					// Integer halving drops an odd pixel; for example, a width of 9 shifts x by 4.
					x -= dashWidth / 2;
					y -= dashHeight / 2;
					GetFillCanvas().FillRectangle(new RectangleF(x, y, dashWidth, dashHeight));
					line.DrawRectangle(new RectangleF(x, y, dashWidth, dashHeight));
				}
				break;
		}
	}
}
