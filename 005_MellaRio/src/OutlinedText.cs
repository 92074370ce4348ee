/// <summary>
/// Draws text as a filled glyph path with an outline around it, and measures that text. One of the
/// SetFill overloads must run first: it chooses a solid colour or a given brush, stores the outline
/// colour and width, and resets the six transform fields. The point-based DrawText turns those six
/// fields into a matrix. Drawing builds a GraphicsPath from the string, strokes it with pens of
/// widths 1 through outlineWidth, and fills it, all through the hk wrapper. MeasureText hands the
/// path and the outline width to ayp helpers, and returns false if either helper fails.
/// </summary>
internal class OutlinedText : sprᬦ
{
	protected System.Drawing.Color fillColor;

	protected System.Drawing.Color outlineColor;

	protected int outlineWidth;

	protected System.Drawing.Brush fillBrush;

	/// <summary>
	/// When true, fillColor is used for the fill; when false, fillBrush is. Only the SetFill
	/// overloads set this flag.
	/// </summary>
	protected bool useSolidFill;

	private float shearX;

	private float shearY;

	private float scaleX;

	private float scaleY;

	private float translateX;

	private float translateY;

	public float ShearX
	{
		get
		{
			return shearX;
		}
		set
		{
			shearX = value;
		}
	}

	public float ShearY
	{
		get
		{
			return shearY;
		}
		set
		{
			shearY = value;
		}
	}

	public float ScaleX
	{
		get
		{
			return scaleX;
		}
		set
		{
			scaleX = value;
		}
	}

	public float ScaleY
	{
		get
		{
			return scaleY;
		}
		set
		{
			scaleY = value;
		}
	}

	public float TranslateX
	{
		get
		{
			return translateX;
		}
		set
		{
			translateX = value;
		}
	}

	public float TranslateY
	{
		get
		{
			return translateY;
		}
		set
		{
			translateY = value;
		}
	}

	public void SetFill(System.Drawing.Color fill, System.Drawing.Color outline, int width)
	{
		fillColor = fill;
		useSolidFill = true;
		outlineColor = outline;
		outlineWidth = width;
		// This overwrites any transform set earlier through the properties, so those properties
		// must be set after SetFill.
		shearX = -1.5f;
		shearY = 0f;
		scaleX = 1f;
		scaleY = 0.5f;
		translateX = 130f;
		translateY = 88f;
	}

	public void SetFill(System.Drawing.Brush fill, System.Drawing.Color outline, int width)
	{
		fillBrush = fill;
		useSolidFill = false;
		outlineColor = outline;
		outlineWidth = width;
		shearX = -1.5f;
		shearY = 0f;
		scaleX = 1f;
		scaleY = 0.5f;
		translateX = 50f;
		translateY = 40f;
	}

	public bool DrawText(hk graphics, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int emSize, string text, System.Drawing.Point origin, System.Drawing.StringFormat format)
	{
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		path.AddString(text, family, (int)style, emSize, origin, format);
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
		// With the GDI+ default prepend order, points are translated first, then scaled, then
		// sheared. After the colour SetFill, the origin (0,0) becomes (130,88), then (130,44),
		// then x = 130 - 1.5 × 44 = 64, ending at (64,44). After the brush SetFill it ends at
		// (20,20).
		matrix.Shear(shearX, shearY);
		matrix.Scale(scaleX, scaleY);
		matrix.Translate(translateX, translateY);
		graphics.ᜁ(matrix);
		if (useSolidFill)
		{
			System.Drawing.Brush brush = new System.Drawing.SolidBrush(fillColor);
			graphics.ᜀ(brush, path);
		}
		else
		{
			graphics.ᜀ(fillBrush, path);
		}
		graphics.ᜃ();
		// Strokes go from width 1 upward, so the widest round-joined stroke is drawn last. An
		// outlineWidth of zero or less draws no outline.
		for (int width = 1; width <= outlineWidth; width++)
		{
			System.Drawing.Pen pen = new System.Drawing.Pen(outlineColor, width);
			pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
			graphics.ᜀ(pen, path);
		}
		// Filling again over the strokes covers their inner half, so only the part outside the
		// glyphs shows as outline.
		if (useSolidFill)
		{
			System.Drawing.Brush brush = new System.Drawing.SolidBrush(fillColor);
			graphics.ᜀ(brush, path);
		}
		else
		{
			graphics.ᜀ(fillBrush, path);
		}
		return true;
	}

	public bool DrawText(hk graphics, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int emSize, string text, System.Drawing.Rectangle bounds, System.Drawing.StringFormat format)
	{
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		path.AddString(text, family, (int)style, emSize, bounds, format);
		// Unlike the point overload, this one applies no matrix and does not fill before stroking.
		// The single fill afterwards still covers the inner half of the strokes.
		for (int width = 1; width <= outlineWidth; width++)
		{
			System.Drawing.Pen pen = new System.Drawing.Pen(outlineColor, width);
			pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
			graphics.ᜀ(pen, path);
		}
		if (useSolidFill)
		{
			System.Drawing.Brush brush = new System.Drawing.SolidBrush(fillColor);
			graphics.ᜀ(brush, path);
		}
		else
		{
			graphics.ᜀ(fillBrush, path);
		}
		return true;
	}

	public bool MeasureText(hk graphics, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int emSize, string text, System.Drawing.Point origin, System.Drawing.StringFormat format, ref float x, ref float y)
	{
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		path.AddString(text, family, (int)style, emSize, origin, format);
		// x and y start at the origin and are passed by reference to ayp.ᜁ along with the path,
		// which produces their final values.
		x = origin.X;
		y = origin.Y;
		if (!ayp.ᜁ(graphics, path, ref x, ref y))
		{
			return false;
		}
		float penX = 0f;
		float penY = 0f;
		// penX from this call is then added to both outputs.
		if (!ayp.ᜀ(graphics, outlineWidth, 0f, ref penX, ref penY))
		{
			return false;
		}
		x += penX;
		y += penX;
		return true;
	}

	public bool MeasureText(hk graphics, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int emSize, string text, System.Drawing.Rectangle bounds, System.Drawing.StringFormat format, ref float width, ref float height)
	{
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		path.AddString(text, family, (int)style, emSize, bounds, format);
		width = bounds.Width;
		height = bounds.Height;
		if (!ayp.ᜁ(graphics, path, ref width, ref height))
		{
			return false;
		}
		float penX = 0f;
		float penY = 0f;
		if (!ayp.ᜀ(graphics, outlineWidth, 0f, ref penX, ref penY))
		{
			return false;
		}
		width += penX;
		height += penX;
		return true;
	}
}
