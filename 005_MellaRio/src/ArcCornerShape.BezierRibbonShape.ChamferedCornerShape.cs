/// <summary>
/// Builds and draws GDI+ outlines for three shapes derived from ShapeBase. ArcCornerShape draws
/// itself: it builds five sub-paths whose size comes from the first adjust value (or a default)
/// scaled against the shorter side. It fills them when the text body is not empty, strokes them
/// when an outline is set, and then draws the contents. BezierRibbonShape and ChamferedCornerShape
/// only return a path from CreatePath. Their sizes come from shape.hyperlink.adjustValues divided
/// by adjustScale. In ArcCornerShape and ChamferedCornerShape, shape.corner (1 to 4) picks which
/// corner the geometry is built around.
/// </summary>
class ArcCornerShape : ShapeBase
{
	internal ArcCornerShape(IGraphicsCanvas canvas, float offsetX, float offsetY, DrawingShape drawingShape) : base(canvas, offsetX, offsetY, drawingShape)
	{
	}

	/// <summary>
	/// Draws the five pieces from CreateCornerPath at the same shape bounds. Fill and stroke are
	/// gated separately, so a shape can be filled without an outline, or outlined without a fill.
	/// </summary>
	internal override void DrawShape()
	{
		float left = shape.Left();
		float top = shape.Top();
		float width = shape.Width();
		float height = shape.Height();
		// The brush is made from a path covering the whole bounding rectangle, not from any one of
		// the five pieces, so all pieces share one brush.
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(left, top, width, height);
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		path.AddRectangle(rect);
		System.Drawing.Brush brush = GraphicsHelper.CreatePathFillBrush(shape.TextBody(), path);
		System.Drawing.Pen pen = GraphicsHelper.CreateLinePen(shape.Outline());
		// Part indexes 0 to 4 select the branches inside CreateCornerPath. Each call recomputes
		// the same radius from the shape, so the pieces line up.
		System.Drawing.Drawing2D.GraphicsPath firstPart = CreateCornerPath(left, top, width, height, 0);
		System.Drawing.Drawing2D.GraphicsPath secondPart = CreateCornerPath(left, top, width, height, 1);
		System.Drawing.Drawing2D.GraphicsPath thirdPart = CreateCornerPath(left, top, width, height, 2);
		System.Drawing.Drawing2D.GraphicsPath fourthPart = CreateCornerPath(left, top, width, height, 3);
		System.Drawing.Drawing2D.GraphicsPath fifthPart = CreateCornerPath(left, top, width, height, 4);
		if (!shape.TextBody().IsEmpty())
		{
			// Fills run in the order 0, 1, 3, 2, 4. Where pieces overlap, a later fill paints over
			// an earlier one.
			canvas.FillPath(brush, firstPart);
			canvas.FillPath(brush, secondPart);
			canvas.FillPath(brush, fourthPart);
			canvas.FillPath(brush, thirdPart);
			canvas.FillPath(brush, fifthPart);
		}
		if (!shape.Outline().IsNone())
		{
			canvas.DrawPathSimple(pen, firstPart);
			canvas.DrawPathSimple(pen, secondPart);
			canvas.DrawPathSimple(pen, thirdPart);
			canvas.DrawPathSimple(pen, fourthPart);
			canvas.DrawPathSimple(pen, fifthPart);
		}
		// Runs after the fills and strokes, so whatever the base draws lands on top of the
		// geometry.
		base.DrawContents();
	}

	/// <summary>
	/// Returns one piece of the outline for the given corner layout. An unknown corner value falls
	/// through the switch and returns an empty path. Corner 1 puts the large roll along the top and
	/// the small curl at bottom-left. Corner 2 puts the roll along the bottom and the curl at
	/// top-left. Corner 3 puts the roll along the bottom and the curl at top-right. Corner 4 puts
	/// the roll along the top and the curl at bottom-right.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath CreateCornerPath(float x, float y, float width, float height, int part)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float size = 0f;
		if (shape.hyperlink != null)
		{
			if (shape.hyperlink.adjustValues.Count > 0)
			{
				// The adjust value is scaled against the shorter side. For a 200 by 100 shape, a
				// value equal to a quarter of adjustScale gives size 25.
				size = System.Convert.ToSingle(shape.hyperlink.adjustValues[0]) * ((shape.Width() > shape.Height()) ? shape.Height() : shape.Width()) / adjustScale;
			}
			else
			{
				// The same default applies when the hyperlink has no adjust values or is missing
				// altogether.
				size = 13630f * ((shape.Width() > shape.Height()) ? shape.Height() : shape.Width()) / adjustScale;
			}
		}
		else
		{
			size = 13630f * ((shape.Width() > shape.Height()) ? shape.Height() : shape.Width()) / adjustScale;
		}
		// The value is passed to AddArc as the width and height of the bounding box, so each drawn
		// circle's true radius is half of it. The many radius / 2 offsets mark circle centres and
		// midlines.
		float radius = size;
		switch (shape.corner)
		{
		case 1:
			if (part == 0)
			{
				// Sweeping from 0 to -180 runs counterclockwise on screen, because y grows
				// downward. This traces the upper half of the top circle. The following AddLine is
				// joined to the arc's end with a straight segment, because both are in the same
				// figure.
				graphicsPath.AddArc(x + radius, y, radius, radius, 0f, -180f);
				graphicsPath.AddLine(x + radius, y + radius / 2f, x + radius, y + height - radius / 2f);
				graphicsPath.AddArc(x, y + height - radius, radius, radius, 0f, 90f);
				// Starts a new figure so the bottom edge is not joined by a stray line to where
				// the previous arc ended.
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + radius / 2f, y + height, x + width - 1.5f * radius, y + height);
				graphicsPath.AddArc(x + width - 2f * radius, y + height - radius, radius, radius, 90f, -90f);
				graphicsPath.AddLine(x + width - radius, y + height - radius / 2f, x + width - radius, y + radius);
				// This half-size box is centred at x + 1.5r, y + 0.75r. The sweep from 90 through
				// 180 to 270 traces its left half, forming the inner curl under the top roll.
				graphicsPath.AddArc(x + 1.25f * radius, y + radius / 2f, radius / 2f, radius / 2f, 90f, 180f);
				graphicsPath.AddLine(x + 1.5f * radius, y + radius / 2f, x + 2f * radius, y + radius / 2f);
			}
			else if (part == 1)
			{
				// Traces the right half of the top circle, then a band between y and y + r that
				// runs to the right end. The band finishes in the rounded cap drawn by the next
				// arc.
				graphicsPath.AddArc(x + radius, y, radius, radius, -90f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + 1.5f * radius, y + radius, x + width - radius / 2f, y + radius);
				graphicsPath.AddArc(x + width - radius, y, radius, radius, 90f, -180f);
				graphicsPath.AddLine(x + width - radius / 2f, y, x + 1.5f * radius, y);
			}
			else if (part == 2)
			{
				// CloseFigure joins the end of the small half circle back to the start of the
				// quarter arc, giving a closed region that can be filled.
				graphicsPath.AddArc(x + radius, y, radius, radius, 0f, 90f);
				graphicsPath.AddArc(x + 1.25f * radius, y + radius / 2f, radius / 2f, radius / 2f, 90f, 180f);
				graphicsPath.CloseFigure();
			}
			else if (part == 3)
			{
				// Draws a small half circle at the bottom-left curl, then, as a separate figure,
				// three sides of a small rectangle between x + r/2 and x + r.
				graphicsPath.AddArc(x + 0.25f * radius, y + height - radius, radius / 2f, radius / 2f, -90f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + radius / 2f, y + height - radius / 2f, x + radius, y + height - radius / 2f);
				graphicsPath.AddLine(x + radius, y + height - radius / 2f, x + radius, y + height - radius);
				graphicsPath.AddLine(x + radius, y + height - radius, x + radius / 2f, y + height - radius);
			}
			else
			{
				graphicsPath.AddArc(x + 0.25f * radius, y + height - radius, radius / 2f, radius / 2f, 90f, -180f);
				graphicsPath.StartFigure();
				// A sweep of -270 starting at -90 runs from the top through the left side and the
				// bottom to the right side: three quarters of the bottom-left circle.
				graphicsPath.AddArc(x, y + height - radius, radius, radius, -90f, -270f);
				graphicsPath.AddLine(x + radius, y + height - radius / 2f, x + radius / 2f, y + height - radius / 2f);
			}
			break;
		// Builds the same five pieces as corner 1, reflected top to bottom. The roll sits on the
		// bottom edge and the curl at the top-left.
		case 2:
			if (part == 0)
			{
				graphicsPath.AddArc(x + radius, y + height - radius, radius, radius, 0f, 180f);
				graphicsPath.AddLine(x + radius, y + height - radius / 2f, x + radius, y + radius / 2f);
				graphicsPath.AddArc(x, y, radius, radius, 0f, -90f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + radius / 2f, y, x + width - 1.5f * radius, y);
				graphicsPath.AddArc(x + width - 2f * radius, y, radius, radius, 270f, 90f);
				graphicsPath.AddLine(x + width - radius, y + radius / 2f, x + width - radius, y + height - radius);
				graphicsPath.AddArc(x + 1.25f * radius, y + height - radius, radius / 2f, radius / 2f, 270f, -180f);
				graphicsPath.AddLine(x + 1.5f * radius, y + height - radius / 2f, x + 2f * radius, y + height - radius / 2f);
			}
			else if (part == 1)
			{
				graphicsPath.AddArc(x + radius, y + height - radius, radius, radius, 270f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + 1.5f * radius, y + height, x + width - radius / 2f, y + height);
				graphicsPath.AddArc(x + width - radius, y + height - radius, radius, radius, 90f, -180f);
				graphicsPath.AddLine(x + width - radius / 2f, y + height - radius, x + 1.5f * radius, y + height - radius);
			}
			else if (part == 2)
			{
				graphicsPath.AddArc(x + radius, y + height - radius, radius, radius, 0f, -90f);
				graphicsPath.AddArc(x + 1.25f * radius, y + height - radius, radius / 2f, radius / 2f, 270f, -180f);
				graphicsPath.CloseFigure();
			}
			else if (part == 3)
			{
				graphicsPath.AddArc(x + 0.25f * radius, y + radius / 2f, radius / 2f, radius / 2f, 270f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + radius / 2f, y + radius, x + radius, y + radius);
				graphicsPath.AddLine(x + radius, y + radius, x + radius, y + radius / 2f);
				graphicsPath.AddLine(x + radius, y + radius / 2f, x + radius / 2f, y + radius / 2f);
			}
			else
			{
				graphicsPath.AddArc(x + 0.25f * radius, y + radius / 2f, radius / 2f, radius / 2f, 270f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x, y, radius, radius, 90f, 270f);
				graphicsPath.AddLine(x + radius, y + radius / 2f, x + radius / 2f, y + radius / 2f);
			}
			break;
		// Builds the pieces of corner 2 reflected left to right: the roll sits along the bottom
		// and the curl at the top-right. Horizontal offsets are measured from x + width.
		case 3:
			if (part == 0)
			{
				graphicsPath.AddArc(x + width - 2f * radius, y + height - radius, radius, radius, 180f, -180f);
				graphicsPath.AddLine(x + width - radius, y + height - radius / 2f, x + width - radius, y + radius / 2f);
				graphicsPath.AddArc(x + width - radius, y, radius, radius, 180f, 90f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - radius / 2f, y, x + 1.5f * radius, y);
				graphicsPath.AddArc(x + radius, y, radius, radius, 270f, -90f);
				graphicsPath.AddLine(x + radius, y + radius / 2f, x + radius, y + height - radius);
				graphicsPath.AddLine(x + radius, y + height - radius, x + width - 1.5f * radius, y + height - radius);
				graphicsPath.AddArc(x + width - 1.75f * radius, y + height - radius, radius / 2f, radius / 2f, 270f, 180f);
				graphicsPath.AddLine(x + width - 1.5f * radius, y + height - radius / 2f, x + width - 2f * radius, y + height - radius / 2f);
			}
			else if (part == 1)
			{
				graphicsPath.AddLine(x + width - 1.5f * radius, y + height - radius, x + radius / 2f, y + height - radius);
				graphicsPath.AddArc(x, y + height - radius, radius, radius, 270f, -180f);
				graphicsPath.AddLine(x + radius / 2f, y + height, x + width - 1.5f * radius, y + height);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x + width - 2f * radius, y + height - radius, radius, radius, 90f, 180f);
			}
			else if (part == 2)
			{
				graphicsPath.AddArc(x + width - 2f * radius, y + height - radius, radius, radius, 270f, -90f);
				graphicsPath.AddArc(x + width - 1.75f * radius, y + height - radius, radius / 2f, radius / 2f, 90f, -180f);
				graphicsPath.CloseFigure();
			}
			else if (part == 3)
			{
				graphicsPath.AddArc(x + width - 0.75f * radius, y + radius / 2f, radius / 2f, radius / 2f, 270f, -180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - radius / 2f, y + radius, x + width - radius, y + radius);
				graphicsPath.AddLine(x + width - radius, y + radius, x + width - radius, y + radius / 2f);
				graphicsPath.AddLine(x + width - radius, y + radius / 2f, x + width - radius / 2f, y + radius / 2f);
			}
			else
			{
				graphicsPath.AddArc(x + width - 0.75f * radius, y + radius / 2f, radius / 2f, radius / 2f, 270f, -180f);
				graphicsPath.AddArc(x + width - radius, y, radius, radius, 90f, -270f);
				graphicsPath.AddLine(x + width - radius, y + radius / 2f, x + width - radius / 2f, y + radius / 2f);
				graphicsPath.StartFigure();
			}
			break;
		// Builds the pieces of corner 1 reflected left to right: the roll sits along the top and
		// the curl at the bottom-right.
		case 4:
			if (part == 0)
			{
				graphicsPath.AddArc(x + width - 2f * radius, y, radius, radius, 180f, 180f);
				graphicsPath.AddLine(x + width - radius, y + radius / 2f, x + width - radius, y + height - radius / 2f);
				graphicsPath.AddArc(x + width - radius, y + height - radius, radius, radius, 180f, -90f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - radius / 2f, y + height, x + 1.5f * radius, y + height);
				graphicsPath.AddArc(x + radius, y + height - radius, radius, radius, 90f, 90f);
				graphicsPath.AddLine(x + radius, y + height - radius / 2f, x + radius, y + radius);
				graphicsPath.AddArc(x + width - 1.75f * radius, y + radius / 2f, radius / 2f, radius / 2f, 90f, -180f);
				graphicsPath.AddLine(x + width - 1.5f * radius, y + radius / 2f, x + width - 2f * radius, y + radius / 2f);
			}
			else if (part == 1)
			{
				graphicsPath.AddLine(x + width - 1.5f * radius, y, x + radius / 2f, y);
				graphicsPath.AddArc(x, y, radius, radius, 270f, -180f);
				graphicsPath.AddLine(x + radius / 2f, y + radius, x + width - 1.5f * radius, y + radius);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x + width - 2f * radius, y, radius, radius, 90f, 180f);
			}
			else if (part == 2)
			{
				graphicsPath.AddArc(x + width - 2f * radius, y, radius, radius, 180f, -90f);
				graphicsPath.AddArc(x + width - 1.75f * radius, y + radius / 2f, radius / 2f, radius / 2f, 90f, -180f);
				graphicsPath.CloseFigure();
			}
			else if (part == 3)
			{
				graphicsPath.AddArc(x + width - 0.75f * radius, y + height - radius, radius / 2f, radius / 2f, 90f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - radius / 2f, y + height - radius, x + width - radius, y + height - radius);
				graphicsPath.AddLine(x + width - radius, y + height - radius / 2f, x + width - radius / 2f, y + height - radius / 2f);
			}
			else
			{
				graphicsPath.AddArc(x + width - 0.75f * radius, y + height - radius, radius / 2f, radius / 2f, 90f, 180f);
				graphicsPath.AddArc(x + width - radius, y + height - radius, radius, radius, 270f, 270f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - radius, y + height - radius / 2f, x + width - radius / 2f, y + height - radius / 2f);
			}
			break;
		}
		return graphicsPath;
	}
}
/// <summary>
/// Produces a closed band with a wavy top and bottom. The band can be skewed sideways by a shift
/// and mirrored horizontally.
/// </summary>
class BezierRibbonShape : ShapeBase
{
	internal BezierRibbonShape(IGraphicsCanvas canvas, float offsetX, float offsetY, DrawingShape drawingShape) : base(canvas, offsetX, offsetY, drawingShape)
	{
	}

	/// <summary>
	/// Ignores the bounds argument and builds the path from the shape's own Left, Top, Width and
	/// Height.
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		float left = shape.Left();
		float top = shape.Top();
		float width = shape.Width();
		float height = shape.Height();
		return CreateRibbonPath(left, top, width, height);
	}

	/// <summary>
	/// Derives a wave height from the first adjust value times the height, and a shift from the
	/// second times the width. It then builds two Bézier edges joined into one closed figure.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath CreateRibbonPath(float x, float y, float width, float height)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float waveHeight = 0f;
		float shift = 0f;
		if (shape.hyperlink != null)
		{
			if (shape.hyperlink.adjustValues.Count > 0)
			{
				// A list holding a single value leaves the shift at zero.
				waveHeight = System.Convert.ToSingle(shape.hyperlink.adjustValues[0]) * height / adjustScale;
				// A negative second value gives a negative shift, which selects the other branch
				// below.
				shift = shape.hyperlink.adjustValues.Count > 1 ? System.Convert.ToSingle(shape.hyperlink.adjustValues[1]) * width / adjustScale : 0f;
			}
			else
			{
				// Uses the default wave height and no shift when the hyperlink has no adjust
				// values or is missing altogether.
				waveHeight = 12500f * height / adjustScale;
				shift = 0f * width / adjustScale;
			}
		}
		else
		{
			waveHeight = 12500f * height / adjustScale;
			shift = 0f * width / adjustScale;
		}
		// Each wave edge is narrowed by twice the shift's magnitude. For a width of 200 and a
		// shift of 20, waveWidth is 160, so the two edges are offset from each other by 40.
		float waveWidth = width - 2f * System.Math.Abs(shift);
		// When exactly one of rotation and flip is set, the outline is mirrored left to right.
		bool mirrored = shape.IsRotated() != shape.IsFlipped();
		if (shift >= 0f)
		{
			// Both control points share the midpoint x, one above the edge line at -2 times the
			// wave height and one below at +4 times. This bends the top edge into an S-wave
			// running left to right from x to x + waveWidth.
			graphicsPath.AddBezier(x, y + waveHeight, x + waveWidth / 2f, y - 2f * waveHeight, x + 1f * waveWidth / 2f, y + 4f * waveHeight, x + waveWidth, y + waveHeight);
			// Runs right to left from x + width, so the straight segment added between the two
			// curves forms the right side. CloseFigure adds the left side.
			graphicsPath.AddBezier(x + width, y + height - waveHeight, x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 2f, y + height + 2f * waveHeight, x + 2f * System.Math.Abs(shift) + waveWidth / 2f, y + height - 4f * waveHeight, x + 2f * System.Math.Abs(shift), y + height - waveHeight);
			graphicsPath.CloseFigure();
		}
		else
		{
			// With a negative shift the offset swaps edges. The top runs from x + 2|shift| to x +
			// width, and the bottom runs from x + waveWidth back to x.
			graphicsPath.AddBezier(x + 2f * System.Math.Abs(shift), y + waveHeight, x + 2f * System.Math.Abs(shift) + waveWidth / 2f, y - 2f * waveHeight, x + 2f * System.Math.Abs(shift) + waveWidth / 2f, y + 4f * waveHeight, x + width, y + waveHeight);
			graphicsPath.AddBezier(x + waveWidth, y + height - waveHeight, x + waveWidth / 2f, y + height + 2f * waveHeight, x + waveWidth / 2f, y + height - 4f * waveHeight, x, y + height - waveHeight);
			graphicsPath.CloseFigure();
		}
		if (mirrored)
		{
			// The matrix maps each x to 2x + width − x, reflecting about the vertical line through
			// the shape's centre. With x = 10 and width 100, the left edge at 10 maps to 110 and
			// the centre at 60 stays put. The using block disposes the matrix after the transform.
			using (System.Drawing.Drawing2D.Matrix flip = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, 1, 2 * x + width, 0))
			{
				graphicsPath.Transform(flip);
			}
		}
		return graphicsPath;
	}
}
/// <summary>
/// Produces a rectangle with one corner cut off diagonally. The cut size comes from the shape's
/// adjust value or a default fraction of the shorter side.
/// </summary>
class ChamferedCornerShape : ShapeBase
{
	internal ChamferedCornerShape(IGraphicsCanvas canvas, float offsetX, float offsetY, DrawingShape drawingShape) : base(canvas, offsetX, offsetY, drawingShape)
	{
	}

	/// <summary>
	/// Unlike the ribbon, this works from the bounds argument.
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float chamfer = 0f;
		if (shape.hyperlink != null)
		{
			if (shape.hyperlink.adjustValues.Count > 0)
			{
				// For 100 by 50 bounds, an adjust value equal to a tenth of adjustScale gives a
				// cut of 5.
				chamfer = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale;
			}
			else
			{
				// The default is 16% of the shorter side. For 100 by 50 bounds that gives a cut of
				// 8.
				chamfer = System.Math.Min(bounds.Width, bounds.Height) * 0.16f;
			}
		}
		else
		{
			chamfer = System.Math.Min(bounds.Width, bounds.Height) * 0.16f;
		}
		// A zero or negative cut, including one from a negative adjust value, falls back to the
		// plain bounding rectangle.
		if (chamfer <= 0f)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		System.Drawing.PointF[] points = new System.Drawing.PointF[5];
		// Corner 1 cuts the top-right corner, 2 the bottom-right, 3 the bottom-left and 4 the
		// top-left. For corner 1 with bounds at 0,0, size 100 by 50 and a cut of 8, the points are
		// (0,0), (92,0), (100,8), (100,50) and (0,50).
		switch (shape.corner)
		{
		case 1:
			points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
			points[1] = new System.Drawing.PointF(bounds.Right - chamfer, bounds.Y);
			points[2] = new System.Drawing.PointF(bounds.Right, chamfer + bounds.Y);
			points[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
			points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
			break;
		case 2:
			points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
			points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
			points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - chamfer);
			points[3] = new System.Drawing.PointF(bounds.Right - chamfer, bounds.Bottom);
			points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
			break;
		case 3:
			points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
			points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
			points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
			points[3] = new System.Drawing.PointF(chamfer + bounds.X, bounds.Bottom);
			points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom - chamfer);
			break;
		case 4:
			points[0] = new System.Drawing.PointF(chamfer + bounds.X, bounds.Y);
			points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
			points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
			points[3] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
			points[4] = new System.Drawing.PointF(bounds.X, chamfer + bounds.Y);
			break;
		}
		// Joins each point to the next and the last back to the first. Any corner value outside 1
		// to 4 leaves all five points at the origin, so the path collapses to a single point.
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	internal override void DrawContents()
	{
		// The text frame is placed 10 units to the right of offsetX. It takes its width and height
		// from the shape's Frame, not from the chamfered bounds.
		System.Drawing.RectangleF shapeFrame = new System.Drawing.RectangleF(offsetX + 10f, offsetY, shape.Frame().Width, shape.Frame().Height);
		GraphicsHelper.DrawTextBody(canvas, shape, shapeFrame, shape.Caption(), shape.Align(), shape.Font(), shape.Color(), shape.FillMode(), shape.LineMode());
	}
}
