/*
 * Draws one marker glyph centred on a point, filling it through a Brush2 and outlining it through
 * a ColumnInfo, both built from the same DataSeriesSource. Marker size is kept in pixels,
 * converted from points with the resolution from the source's render context. Shape, HasShape and
 * IsSameAs all read the Shape getter, so a zero colorPreset hides any stored shape everywhere.
 * Dispose releases the brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MarkerRenderer : ILegend
{
	private DataSeriesSource source;
	private Brush2 brush;
	private ColumnInfo surface;
	private int pixelSize;
	private Alignment5 shape;
	private object owner;
	private bool disposed;
	private ColorPreset colorPreset = ColorPreset.ᜁ;

	internal MarkerRenderer(DataSeriesSource source, object owner)
	{
		this.source = source;
		this.owner = owner;
		Initialize();
	}

	private void Initialize()
	{
		this.brush = new Brush2(source, owner, BrushKind.ᜅ);
		this.surface = new ColumnInfo(source, PenKind.ᜇ);
		RenderContext2 context = source.ᝅ();
		// With no render context the scale falls back to 96, so the default of 7 points becomes
		// 7*96/72 = 9.33 before MathHelper.ᜃ.
		float num = context?.ᜋ() ?? 96f;
		this.pixelSize = MathHelper.ᜃ(7f * num / 72f);
	}

	internal Brush2 Brush
	{
		get
		{
			return this.brush;
		}
	}

	public ElementWriter BrushView
	{
		get
		{
			return this.brush;
		}
	}

	ElementWriter ILegend.ᜀ()
	{
		return this.BrushView;
	}

	internal ColumnInfo Surface
	{
		get
		{
			return this.surface;
		}
	}

	public IAxis SurfaceView
	{
		get
		{
			return this.surface;
		}
	}

	IAxis ILegend.ᜁ()
	{
		return this.SurfaceView;
	}

	public int PixelSize
	{
		get
		{
			return this.pixelSize;
		}
		set
		{
			this.pixelSize = value;
		}
	}

	int ILegend.ᜂ()
	{
		return this.PixelSize;
	}

	public Alignment5 Shape
	{
		get
		{
			// While colorPreset equals zero, the stored shape is ignored and ᜅ, which draws
			// nothing, is reported.
			if (this.colorPreset == 0)
			{
				return Alignment5.ᜅ;
			}
			return this.shape;
		}
		set
		{
			this.shape = value;
		}
	}

	Alignment5 ILegend.ᜃ()
	{
		return this.Shape;
	}

	internal bool HasShape
	{
		get
		{
			if (this.Shape == Alignment5.ᜅ)
			{
				return false;
			}
			return true;
		}
	}

	internal bool IsSameAs(MarkerRenderer other)
	{
		// When neither marker has a visible shape, the remaining fields are not compared.
		if (this.HasShape != other.HasShape || !this.HasShape)
		{
			return true;
		}
		if (this.Shape != other.Shape || !this.Brush.ᜀ(other.Brush) || !this.Surface.ᜀ(other.Surface) || this.Shape != other.Shape || this.PixelSize != other.PixelSize)
		{
			return false;
		}
		return true;
	}

	internal void SetShape(Alignment5 value)
	{
		// Only fills in a shape while Shape still reads as its zero value, so an explicit shape is
		// never overwritten here.
		if (this.Shape == 0)
		{
			this.Shape = value;
		}
	}

	internal void UpdatePixelSize(int points)
	{
		// Size is recomputed only while Shape reads as zero; for example, 10 points at 96 gives
		// 10*96/72 = 13.33 before MathHelper.ᜃ.
		if (this.Shape != 0)
		{
			return;
		}
		RenderContext2 context = source.ᝅ();
		float num = context?.ᜋ() ?? 96f;
		this.pixelSize = MathHelper.ᜃ((float)points * num / 72f);
	}

	internal void DrawAt(float x, float y)
	{
		this.DrawShape(x, y, (float)this.PixelSize);
	}

	internal void DrawShape(float x, float y, float size)
	{
		if (this.Shape == Alignment5.ᜅ)
		{
			return;
		}
		source.ᝅ();
		float num2 = size;
		// Half the size gives the distance from the centre to each edge of the square, diamond and
		// triangle shapes.
		int num3 = MathHelper.ᜃ(num2 / 2f);
		GraphicsPath graphicsPath = new GraphicsPath();
		Alignment5 kind = this.Shape;
		if (kind == Alignment5.ᜂ)
		{
			int num4 = MathHelper.ᜃ(num2);
			int num5 = MathHelper.ᜃ(num2 / 4f);
			// Centres a horizontal bar of the full width and a quarter of its height on the point;
			// num4/2 is integer division.
			x -= num4 / 2;
			y -= num5 / 2;
			this.Brush.ᜀ(new RectangleF(x, y, num4, num5));
			this.surface.ᜀ(new RectangleF(x, y, num4, num5));
			return;
		}
		if (kind == Alignment5.ᜄ)
		{
			int num6 = MathHelper.ᜃ(num2 / 2f);
			int num7 = MathHelper.ᜃ(num2 / 4f);
			// This bar starts at x rather than being centred horizontally; when it is under 2
			// pixels tall, y is truncated after adding 0.5 so it lands on a whole pixel.
			if (num7 >= 2)
			{
				y -= num7 / 2;
			}
			else
			{
				y = (int)(y - num7 / 2 + 0.5);
			}
			this.Brush.ᜀ(new RectangleF(x, y, num6, num7));
			this.surface.ᜀ(new RectangleF(x, y, num6, num7));
			return;
		}
		if (kind == Alignment5.ᜆ)
		{
			x -= num3;
			y -= num3;
			this.Brush.ᜀ(new RectangleF(x, y, num3 * 2, num3 * 2));
			// Fills the square, then strokes a horizontal and a vertical line through its centre.
			this.surface.ᜀ(x, y + num3, x + num3 * 2, y + num3);
			this.surface.ᜀ(x + num3, y, x + num3, y + num3 * 2);
		}
		else if (kind == Alignment5.ᜈ)
		{
			x -= num3;
			y -= num3;
			this.Brush.ᜀ(new RectangleF(x, y, num3 * 2, num3 * 2));
			// Both diagonals plus a vertical centre line.
			this.surface.ᜀ(x, y, x + num3 * 2, y + num3 * 2);
			this.surface.ᜀ(x, y + num3 * 2, x + num3 * 2, y);
			this.surface.ᜀ(x + num3, y, x + num3, y + num3 * 2);
		}
		else if (kind == Alignment5.ᜊ)
		{
			x -= num3;
			y -= num3;
			this.Brush.ᜀ(new RectangleF(x, y, num3 * 2, num3 * 2));
			// Both diagonals only, passed as PointF pairs.
			this.surface.ᜀ(new PointF(x, y), new PointF(x + num3 * 2, y + num3 * 2));
			this.surface.ᜀ(new PointF(x, y + num3 * 2), new PointF(x + num3 * 2, y));
		}
		else if (kind == Alignment5.ᜃ)
		{
			PointF[] points = new PointF[4];
			// Four points left, top, right and bottom of the centre, forming a diamond.
			points[0].X = x - num3;
			points[0].Y = y;
			points[1].X = x;
			points[1].Y = y - num3;
			points[2].X = x + num3;
			points[2].Y = y;
			points[3].X = x;
			points[3].Y = y + num3;
			graphicsPath.AddPolygon(points);
			this.Brush.ᜀ(graphicsPath);
			this.surface.ᜀ(graphicsPath);
		}
		else if (kind == Alignment5.ᜇ)
		{
			x -= num3;
			y -= num3;
			graphicsPath.AddRectangle(new RectangleF(x, y, 2 * num3, 2 * num3));
			this.Brush.ᜀ(graphicsPath);
			this.surface.ᜀ(graphicsPath);
		}
		else if (kind == Alignment5.ᜁ)
		{
			x -= num3;
			y -= num3;
			graphicsPath.AddEllipse(x, y, num3 * 2, num3 * 2);
			this.Brush.ᜀ(graphicsPath);
			this.surface.ᜀ(graphicsPath);
		}
		else if (kind == Alignment5.ᜉ)
		{
			PointF[] array = new PointF[3];
			// Bottom-left, top-centre and bottom-right; with y increasing downward the apex points
			// up.
			array[0].X = x - num3;
			array[0].Y = y + num3;
			array[1].X = x;
			array[1].Y = y - num3;
			array[2].X = x + num3;
			array[2].Y = y + num3;
			graphicsPath.AddPolygon(array);
			this.Brush.ᜀ(graphicsPath);
			this.surface.ᜀ(graphicsPath);
		}
	}

	~MarkerRenderer()
	{
		Dispose6(false);
	}

	public void Dispose()
	{
		this.Dispose6(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose6(bool disposing)
	{
		if (!this.disposed)
		{
			// Only an explicit Dispose frees the brush; the finalizer path just marks the object
			// disposed, and the flag makes repeat calls do nothing.
			if (disposing && this.brush != null)
			{
				this.brush.Dispose();
			}
			this.disposed = true;
		}
	}
}
