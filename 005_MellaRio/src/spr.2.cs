/*
 * Holds four drawing helpers. ElementCollection is a list of ShapeStyle entries that draws each
 * one in insertion order. CacheState stores a list of rows with a start and end offset.
 * SolidGradientStroke draws text as an outlined, filled path, and one variant adds a sheared
 * shadow copy. RotatedTextShape measures its text or child runs, stores the unrotated size, and
 * later draws them rotated around the centre of its core's bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal partial class ElementCollection : CollectionBase
{
	private object m_clsParent;

	internal ElementCollection(object clsParent)
	{
		m_clsParent = clsParent;
	}

	public ShapeStyle this[int itemIndex]
	{
		get
		{
			return (ShapeStyle)base.InnerList[itemIndex];
		}
	}

	public int Add(ShapeStyle style)
	{
		return base.InnerList.Add(style);
	}

	/// <summary>
	/// The new style gets this collection as its owner and is appended before being returned, so
	/// the caller configures it in place.
	/// </summary>
	public ShapeStyle AddNew(FunctionCategory category)
	{
		ShapeStyle shapeStyle = new ShapeStyle(this, category);
		base.InnerList.Add(shapeStyle);
		return shapeStyle;
	}

	/// <summary>
	/// Styles are drawn in insertion order, so later entries paint over earlier ones; false is
	/// passed to every Render call.
	/// </summary>
	public void Render(RenderContext2 context)
	{
		foreach (ShapeStyle item in base.InnerList)
		{
			item.Render(context, false);
		}
	}
}

internal partial class CacheState
{
	/// <summary>
	/// Rows and the two offsets are stored exactly as given, with no checks, so keeping them
	/// consistent with each other is up to the callers.
	/// </summary>
	private ArrayList m_arrChildren;

	private long m_lHeadPosition;

	private long m_lTailPosition;

	internal ArrayList Rows
	{
		get
		{
			return m_arrChildren;
		}
		set
		{
			m_arrChildren = value;
		}
	}

	internal long StartOffset
	{
		get
		{
			return m_lHeadPosition;
		}
		set
		{
			m_lHeadPosition = value;
		}
	}

	internal long EndOffset
	{
		get
		{
			return m_lTailPosition;
		}
		set
		{
			m_lTailPosition = value;
		}
	}
}

internal class SolidGradientStroke : OutLineStroke
{
	protected Color m_foreColor;

	protected Color m_backColor;

	protected int m_nLineWeight;

	protected Brush m_brush;

	protected bool m_bSolid;

	private float m_fXSkew;

	private float m_fXscale;

	private float m_fYscale;

	private float m_fYSkew;

	private float m_fXMove;

	private float m_fYMove;

	public float YSkew
	{
		get
		{
			return m_fYSkew;
		}
		set
		{
			m_fYSkew = value;
		}
	}

	public float XScale
	{
		get
		{
			return m_fXscale;
		}
		set
		{
			m_fXscale = value;
		}
	}

	public float XSkew
	{
		get
		{
			return m_fXSkew;
		}
		set
		{
			m_fXSkew = value;
		}
	}

	public float YScale
	{
		get
		{
			return m_fYscale;
		}
		set
		{
			m_fYscale = value;
		}
	}

	public float XMove
	{
		get
		{
			return m_fXMove;
		}
		set
		{
			m_fXMove = value;
		}
	}

	public float YMove
	{
		get
		{
			return m_fYMove;
		}
		set
		{
			m_fYMove = value;
		}
	}

	/// <summary>
	/// Selects solid mode: fills use foreColor and outlines use backColor. The shadow matrix values
	/// are reset here, with a translation of 130,88; the brush overload uses 50,40 instead.
	/// </summary>
	public void DefineGradient(Color foreColor, Color backColor, int lineWeight)
	{
		m_foreColor = foreColor;
		m_bSolid = true;
		m_backColor = backColor;
		m_nLineWeight = lineWeight;
		m_fXSkew = -1.5f;
		m_fXscale = 0f;
		m_fYscale = 1f;
		m_fYSkew = 0.5f;
		m_fXMove = 130f;
		m_fYMove = 88f;
	}

	public void DefineGradient(Brush brush, Color backColor, int lineWeight)
	{
		m_brush = brush;
		m_bSolid = false;
		m_backColor = backColor;
		m_nLineWeight = lineWeight;
		m_fXSkew = -1.5f;
		m_fXscale = 0f;
		m_fYscale = 1f;
		m_fYSkew = 0.5f;
		m_fXMove = 50f;
		m_fYMove = 40f;
	}

	/// <summary>
	/// Draws in three passes: a shadow fill under the custom matrix, then after ResetTransform an
	/// outline, then a fill on top. Because the fill comes last, it covers the inner half of every
	/// stroke. Only the outer halo of the outline stays visible.
	/// </summary>
	public bool DisplayTextOnPath(RenderContext2 graphics, FontFamily family, FontStyle fontStyle, int emSize, string strText, Point pt, StringFormat format)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddString(strText, family, (int)fontStyle, emSize, pt, format);
		Matrix matrix = new Matrix();
		// The XSkew and XScale fields feed Shear, while YScale and YSkew feed Scale. Matrix
		// methods prepend by default, so points are translated first, then scaled, then sheared.
		matrix.Shear(m_fXSkew, m_fXscale);
		matrix.Scale(m_fYscale, m_fYSkew);
		matrix.Translate(m_fXMove, m_fYMove);
		graphics.Transform = matrix;
		if (m_bSolid)
		{
			SolidBrush shadowBrush = new SolidBrush(m_foreColor);
			graphics.FillPath(shadowBrush, graphicsPath);
		}
		else
		{
			graphics.FillPath(m_brush, graphicsPath);
		}
		graphics.ResetTransform();
		// Strokes the same path with pens of widths 1 through lineWeight. For example, a weight of
		// 3 gives widths 1, 2 and 3 with round joins, and the widest one sets the halo. A weight
		// of 0 or less draws no outline.
		for (int i = 1; i <= m_nLineWeight; i++)
		{
			Pen pen = new Pen(m_backColor, i);
			pen.LineJoin = LineJoin.Round;
			graphics.DrawPath(pen, graphicsPath);
		}
		if (m_bSolid)
		{
			SolidBrush brush = new SolidBrush(m_foreColor);
			graphics.FillPath(brush, graphicsPath);
		}
		else
		{
			graphics.FillPath(m_brush, graphicsPath);
		}
		return true;
	}

	/// <summary>
	/// Lays the text out inside rect and draws only the outline and fill passes; no shadow is
	/// drawn.
	/// </summary>
	public bool DisplayTextOnPath(RenderContext2 graphics, FontFamily family, FontStyle fontStyle, int emSize, string strText, Rectangle rect, StringFormat format)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddString(strText, family, (int)fontStyle, emSize, rect, format);
		for (int i = 1; i <= m_nLineWeight; i++)
		{
			Pen pen = new Pen(m_backColor, i);
			pen.LineJoin = LineJoin.Round;
			graphics.DrawPath(pen, graphicsPath);
		}
		if (m_bSolid)
		{
			SolidBrush brush = new SolidBrush(m_foreColor);
			graphics.FillPath(brush, graphicsPath);
		}
		else
		{
			graphics.FillPath(m_brush, graphicsPath);
		}
		return true;
	}

	/// <summary>
	/// Draws nothing; it only measures. Width and height are seeded from pt and passed through
	/// CalculateBounds. The first amount returned by WidenBounds for the line weight is then added
	/// to both. Returns false as soon as either helper fails, leaving the ref values as they were
	/// at that point.
	/// </summary>
	public bool DisplayTextOnPath(RenderContext2 graphics, FontFamily family, FontStyle fontStyle, int emSize, string strText, Point pt, StringFormat format, ref float width, ref float height)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddString(strText, family, (int)fontStyle, emSize, pt, format);
		width = pt.X;
		height = pt.Y;
		if (!GeometryHelper.CalculateBounds(graphics, graphicsPath, ref width, ref height))
		{
			return false;
		}
		float num = 0f;
		float num2 = 0f;
		if (!GeometryHelper.WidenBounds(graphics, m_nLineWeight, 0f, ref num, ref num2))
		{
			return false;
		}
		width += num;
		height += num;
		return true;
	}

	/// <summary>
	/// Same measuring steps as the point overload, but the seed is the rectangle's width and
	/// height.
	/// </summary>
	public bool DisplayTextOnPath(RenderContext2 graphics, FontFamily family, FontStyle fontStyle, int emSize, string strText, Rectangle rect, StringFormat format, ref float width, ref float height)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddString(strText, family, (int)fontStyle, emSize, rect, format);
		width = rect.Width;
		height = rect.Height;
		if (!GeometryHelper.CalculateBounds(graphics, graphicsPath, ref width, ref height))
		{
			return false;
		}
		float num = 0f;
		float num2 = 0f;
		if (!GeometryHelper.WidenBounds(graphics, m_nLineWeight, 0f, ref num, ref num2))
		{
			return false;
		}
		width += num;
		height += num;
		return true;
	}
}

/// <summary>
/// ComputeSize must run before Draw, because it stores the unrotated size in m_size that Draw lays
/// out into. Until then m_size is empty and Draw uses a zero-sized rectangle.
/// </summary>
internal class RotatedTextShape : ITextShape
{
	private ShapeCore m_core;

	private int m_rotation;

	private string m_text;

	private TextAnchor m_startAnchor;

	private TextAnchor m_endAnchor;

	private ChildCollection m_children;

	private bool m_bDisposed;

	/// <summary>
	/// Cleared by the Rotation setter.
	/// </summary>
	internal bool autoSize = true;

	private Size m_size = Size.Empty;

	/// <summary>
	/// Fill and line colours start as None, so the shape has no background or border until they are
	/// set. Both anchors start centred.
	/// </summary>
	internal RotatedTextShape(DataSeriesSource source, object parent, BrushKind brushKind, PenKind penKind)
	{
		m_core = new ShapeCore(source, parent, brushKind, penKind);
		m_rotation = 0;
		m_text = "";
		m_core.Format.SetColor(ColorPreset.None);
		m_startAnchor = TextAnchor.Middle;
		m_endAnchor = TextAnchor.Middle;
		m_core.LineFormat.SetColor(ColorPreset.None);
		m_children = new ChildCollection();
	}

	internal ShapeCore Core => m_core;

	public IRichShape View => m_core;

	IRichShape ITextShape.View => View;

	public int Rotation
	{
		get
		{
			return m_rotation;
		}
		set
		{
			m_rotation = value;
			autoSize = false;
		}
	}

	int ITextShape.Rotation => Rotation;

	public string Text
	{
		get
		{
			return m_text;
		}
		set
		{
			m_text = value;
		}
	}

	public TextAnchor StartAnchor
	{
		get
		{
			return m_startAnchor;
		}
		set
		{
			m_startAnchor = value;
		}
	}

	TextAnchor ITextShape.StartAnchor => StartAnchor;

	public TextAnchor EndAnchor
	{
		get
		{
			return m_endAnchor;
		}
		set
		{
			m_endAnchor = value;
		}
	}

	TextAnchor ITextShape.EndAnchor => EndAnchor;

	public ChildList Children => m_children;

	internal bool HasChildren => m_children.Count > 0;

	/// <summary>
	/// False for both null and empty text.
	/// </summary>
	internal bool HasText
	{
		get
		{
			if (m_text != null && m_text.Length > 0)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Returns without drawing whenever the plain text is empty, even if child runs exist.
	/// Anti-aliasing is turned on only when both the area and this shape enable smooth text, and
	/// the saved hint is restored only under that same condition.
	/// </summary>
	internal void Draw()
	{
		RenderContext2 context = null;
		TextRenderingHint textRenderingHint = TextRenderingHint.SystemDefault;
		RectangleF rectangleF = default(RectangleF);
		if (!HasText)
		{
			return;
		}
		if (m_core.Host is ChartHost && m_core.Owner.Options.SuppressText)
		{
			return;
		}
		context = m_core.Owner.Context;
		textRenderingHint = m_core.Owner.Context.GetTextRenderingHint();
		if (m_core.Owner.Area.Format.SmoothText && m_core.Format.SmoothText)
		{
			context.SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		m_core.UpdateBounds();
		// The origin is moved to the centre of the bounds. For example, bounds of (10,20,100,40)
		// give a centre of (60,40), and an m_size of 80x20 then gives a rect of (-40,-10,80,20).
		// The division is integer division, so an odd width of 81 starts at -40.
		int centerX = m_core.Bounds.X + m_core.Bounds.Width / 2;
		int centerY = m_core.Bounds.Y + m_core.Bounds.Height / 2;
		rectangleF = new RectangleF(-m_size.Width / 2, -m_size.Height / 2, m_size.Width, m_size.Height);
		context.TranslateTransform(centerX, centerY);
		// The angle is negated and applied after the translation, so the text turns about the
		// bounds centre.
		context.RotateTransform(-Rotation);
		m_core.Format.SetBounds(rectangleF);
		m_core.TextArea.SetBounds(rectangleF);
		if (HasChildren)
		{
			TextFormat textFormat = new TextFormat();
			textFormat.Alignment = TextMeasurer.ToAlignment(StartAnchor);
			textFormat.LineAlignment = TextMeasurer.ToAlignment(EndAnchor);
			TextLayoutEngine layoutEngine = new TextLayoutEngine(rectangleF, textFormat, Children, Core.GetFont());
			layoutEngine.Draw(context);
		}
		else
		{
			TextMeasurer.DrawText(context, rectangleF, Text, 0, m_core.GetFont(), m_core.TextBrush, StartAnchor, EndAnchor);
		}
		// Resets the whole transform, not just the translation and rotation applied here.
		context.ResetTransform();
		if (m_core.Owner.Area.Format.SmoothText && m_core.Format.SmoothText)
		{
			context.SetTextRenderingHint(textRenderingHint);
		}
	}

	/// <summary>
	/// Measures the unrotated size, stores it for Draw, and returns the axis-aligned box of that
	/// size after rotation.
	/// </summary>
	internal Size ComputeSize(SizeF boundsSize)
	{
		Size size = Size.Empty;
		if (HasChildren)
		{
			TextFormat textFormat = new TextFormat();
			textFormat.Alignment = StringAlignment.Center;
			textFormat.LineAlignment = StringAlignment.Center;
			RectangleF layoutRect = new RectangleF(0f, 0f, boundsSize.Width, boundsSize.Height);
			TextLayoutEngine layoutEngine = new TextLayoutEngine(layoutRect, textFormat, Children, Core.GetFont());
			RectangleF rect = layoutEngine.Measure(Core.Owner.Context);
			// Adding 0.5 before the int cast rounds positive sizes to the nearest pixel.
			size = new Size((int)(rect.Width + 0.5), (int)(rect.Height + 0.5));
		}
		else
		{
			size = TextMeasurer.MeasureText(m_core.Owner.Context, Text, 0, m_core.GetFont(), boundsSize, StartAnchor, EndAnchor);
			// The sample string gives the height of one line of text. If the real text wraps past
			// one line, does not contain the sample, and fits on a single line within the owner's
			// width, it is forced to one line. Its width is doubled and capped at the owner width
			// minus the sample width.
			Size lineSize = TextMeasurer.MeasureText(m_core.Owner.Context, "Wqj", 0, m_core.GetFont(), boundsSize, StartAnchor, EndAnchor);
			Size stringSize = TextMeasurer.MeasureString(m_core.Owner.Context, m_text, View.TextFont);
			if (lineSize.Height < size.Height && !Text.Contains("Wqj") && m_core.Owner.Width > stringSize.Width)
			{
				size.Height = lineSize.Height;
				size.Width = 2 * size.Width;
				if (size.Width > m_core.Owner.Width - lineSize.Width)
				{
					size.Width = m_core.Owner.Width - lineSize.Width;
				}
			}
		}
		m_size = size;
		double num = (double)m_rotation * Math.PI / 180.0;
		// Bounding box of the rotated rectangle. For 100x20 at 30 degrees, the width is
		// 86.6+10+0.5, giving 97, and the height is 50+17.3+0.5, giving 67. At 90 degrees the
		// sides simply swap, giving 20x100.
		int width = (int)((double)size.Width * Math.Abs(Math.Cos(num)) + (double)size.Height * Math.Abs(Math.Sin(num)) + 0.5);
		int height = (int)((double)size.Width * Math.Abs(Math.Sin(num)) + (double)size.Height * Math.Abs(Math.Cos(num)) + 0.5);
		return new Size(width, height);
	}

	/// <summary>
	/// Runs only if Dispose was not called; it passes false, so the core is not touched from the
	/// finalizer.
	/// </summary>
	~RotatedTextShape()
	{
		Dispose7(false);
	}

	public void Dispose()
	{
		Dispose7(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The flag makes repeated calls do nothing. The core is disposed only on an explicit Dispose.
	/// </summary>
	protected virtual void Dispose7(bool disposing)
	{
		if (!m_bDisposed)
		{
			if (disposing && m_core != null)
			{
				m_core.Dispose();
			}
			m_bDisposed = true;
		}
	}
}
