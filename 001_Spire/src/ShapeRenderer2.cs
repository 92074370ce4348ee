/*
 * Holds one shape's outline path together with its fill and outline settings, and turns them into
 * GDI+ brushes and pens when the shape is drawn. The constructor stores the raw settings.
 * CreateFillBrush and CreatePen each pick a branch by fill mode or outline kind, and both read the
 * Transform and Rotation fields, which the constructor does not set.
 */
using Spire.Presentation.Converter.Entity;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class ShapeRenderer2 {
	internal ShapeRenderer BoundingBox;

	internal GraphicsPath OutlinePath;

	internal bool IsClosed;

	internal TransitionKind JoinStyle;

	internal TripleMode FillMode;

	internal ColorHolder FillData;

	internal OutlineLevel CapStyle;

	internal ElementOptions LineStyle;

	internal float Rotation;

	internal TransformMatrix Transform;

	/// <summary>
	/// Each of these accessors returns its field unchanged, and the Create methods read their
	/// settings through them.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public ShapeRenderer Box()
	{
		return BoundingBox;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GraphicsPath Outline()
	{
		return OutlinePath;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TransitionKind Join()
	{
		return JoinStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TripleMode Fill()
	{
		return FillMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ColorHolder FillInfo()
	{
		return FillData;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public OutlineLevel Cap()
	{
		return CapStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ElementOptions Line()
	{
		return LineStyle;
	}

	internal void ApplyTransform(TransformMatrix A_0)
	{
		// A null matrix leaves the path untouched; otherwise the path itself is changed in place.
		if (A_0 == null)
		{
			return;
		}
		OutlinePath.Transform(TransformConverter.ToMatrix(A_0));
	}

	public Brush CreateFillBrush()
	{
		FillSource fillSource = null;
		Brush brush = null;
		switch (Fill())
		{
		case TripleMode.None:
			return null;
		case TripleMode.Shape:
			fillSource = Box().GetGeometry();
			// Only a non-linear gradient with a transform set takes this branch; every other Shape
			// fill falls through to the general brush built after the switch.
			if (Transform != null && fillSource.GetFillType() == FillType.Gradient && fillSource.GetBrushKind() != BrushKind.Linear)
			{
				ShapeRenderer box = Box();
				float x = box.ComputeCenterX();
				float y = box.ComputeCenterY();
				float width = box.ComputeRotatedWidth();
				float height = box.ComputeRotatedHeight();
				// The corners start at the box's centre point and extend by the rotated width and
				// height, and are then mapped by Transform, so the brush receives the transformed
				// area.
				System.Drawing.PointF[] corners = new System.Drawing.PointF[4];
				corners[0] = new System.Drawing.PointF(x, y);
				corners[1] = new System.Drawing.PointF(x + width, y);
				corners[2] = new System.Drawing.PointF(x + width, y + height);
				corners[3] = new System.Drawing.PointF(x, y + height);
				Transform.TransformPoints(corners);
				return fillSource.CreateBrush(new System.Drawing.RectangleF(x, y, width, height), corners, -Rotation, 576f, null);
			}
			break;
		default:
			// Solid and any other unlisted mode land here, but FillData is assigned by the
			// constructor only when the mode is Solid.
			return new SolidBrush(FillInfo().GetValue());
		}
		brush = fillSource.CreateBrush(Box(), -Rotation, null);
		// Only texture and linear gradient brushes get the transform appended; any other brush
		// kind is returned exactly as built.
		if (Transform != null)
		{
			if (brush is TextureBrush)
			{
				((TextureBrush)brush).MultiplyTransform(TransformConverter.ToMatrix(Transform), MatrixOrder.Append);
			}
			else if (brush is LinearGradientBrush)
			{
				((LinearGradientBrush)brush).MultiplyTransform(TransformConverter.ToMatrix(Transform), MatrixOrder.Append);
			}
		}
		return brush;
	}

	public Pen CreatePen()
	{
		Pen pen = null;
		switch (Cap())
		{
		case OutlineLevel.None:
			return null;
		case OutlineLevel.Solid:
			// Solid outlines take their pen from the bounding shape's style, not from LineStyle.
			return Box().GetStyle().CreatePen();
		default:
			ElementOptions options = Line();
			pen = IThemeSource.BuildPen(576f, options.GetColor(), (double)options.GetWidth(), options.GetDashStyle(), options.GetDashPattern(), options.GetCompoundType(), options.GetLineJoin(), options.GetMiterLimit(), options.GetStartCap(), options.GetEndCap(), options.GetStartArrow(), options.GetEndArrow(), null);
			// With a mitered join, the miter limit is forced to 1 after the pen is built, which
			// overrides the limit taken from the options.
			if (Join() == TransitionKind.Mitered)
			{
				pen.MiterLimit = 1f;
			}
			break;
		}
		return pen;
	}

	internal ShapeRenderer2(ShapeRenderer A_0, GraphicsPath A_1, TransitionKind A_2, bool A_3, TripleMode A_4, ColorHolder A_5, OutlineLevel A_6, ElementOptions A_7)
	{
		BoundingBox = A_0;
		OutlinePath = A_1;
		IsClosed = A_3;
		JoinStyle = A_2;
		FillMode = A_4;
		// The fill colour and the line options are kept only for the modes that use them, so in
		// every other mode FillData and LineStyle stay null.
		if (A_4 == TripleMode.Solid)
		{
			FillData = A_5;
		}
		CapStyle = A_6;
		if (A_6 == OutlineLevel.Custom)
		{
			LineStyle = A_7;
		}
	}
}
