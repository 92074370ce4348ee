// Other versions of preset painters that are built from their own files, moved unchanged out of the
// files that held them beside other classes, so that those files and the built versions no longer
// collide. Listed in Copies.props: not built.

// from S5830.cs
internal class RoundedRectShape : ShapeElement
{
    internal RoundedRectShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style) { }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float firstRadius = 0f;
        float secondRadius = 0f;
        PointF[] points = new PointF[5];
        GraphicsPath graphicsPath = new GraphicsPath();
        RectangleF corner;
        RectangleF otherCorner;

        if (element.Adjustments == null || element.Adjustments.Values.Count <= 0)
        {
            // With no adjustment values the default radius is 16% of the shorter side, e.g. 12.8
            // for bounds 200x80, and only the first pair of corners is rounded.
            firstRadius = Math.Min(bounds.Width, bounds.Height) * 0.16f;
            secondRadius = 0f;
        }
        else
        {
            // Each adjustment value is a fraction of the shorter side scaled by 100000, so 50000
            // gives half of it: with bounds 200x80, a value of 25000 yields a radius of 80 * 25000
            // / 100000 = 20.
            firstRadius = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(element.Adjustments.Values[0]) / 100000f;
            // A missing second adjustment value leaves the second radius at zero.
            secondRadius = element.Adjustments.Values.Count > 1 ? Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(element.Adjustments.Values[1]) / 100000f : 0f;
        }

        // A negative first radius with no second radius falls back to a plain rectangle instead of
        // building arcs.
        if (firstRadius <= 0f && secondRadius == 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        if (firstRadius != 0f && secondRadius != 0f)
        {
            // Directions 1 and 4 round the top corners with the first radius and the bottom
            // corners with the second; directions 2 and 3 swap the two radii between top and
            // bottom.
            if (element.Direction == 1 || element.Direction == 4)
            {
                corner = new RectangleF(bounds.Location, new SizeF(firstRadius * 2f, firstRadius * 2f));
                otherCorner = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));
                // Arcs run clockwise from the top-left corner so each AddArc joins the previous
                // segment with a straight edge and the figure closes without crossing itself.
                graphicsPath.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - firstRadius * 2f;
                graphicsPath.AddArc(corner, 270f, 90f);
                otherCorner.X = bounds.Right - secondRadius * 2f;
                otherCorner.Y = bounds.Bottom - secondRadius * 2f;
                graphicsPath.AddArc(otherCorner, 0f, 90f);
                otherCorner.X = bounds.Left;
                graphicsPath.AddArc(otherCorner, 90f, 90f);
                graphicsPath.CloseFigure();
            }
            else if (element.Direction == 2 || element.Direction == 3)
            {
                corner = new RectangleF(bounds.Location, new SizeF(firstRadius * 2f, firstRadius * 2f));
                otherCorner = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));
                graphicsPath.AddArc(otherCorner, 180f, 90f);
                otherCorner.X = bounds.Right - secondRadius * 2f;
                graphicsPath.AddArc(otherCorner, 270f, 90f);
                corner.X = bounds.Right - firstRadius * 2f;
                corner.Y = bounds.Bottom - firstRadius * 2f;
                graphicsPath.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left;
                graphicsPath.AddArc(corner, 90f, 90f);
                graphicsPath.CloseFigure();
            }
        }
        else if (firstRadius != 0f)
        {
            if (element.Direction == 1 || element.Direction == 4)
            {
                // Only the first radius is set, so for directions 1 and 4 the top corners are
                // rounded and the bottom edge is drawn square.
                corner = new RectangleF(bounds.Location, new SizeF(firstRadius * 2f, firstRadius * 2f));
                graphicsPath.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - firstRadius * 2f;
                graphicsPath.AddArc(corner, 270f, 90f);
                points[0] = new PointF(bounds.Right, bounds.Bottom);
                points[1] = new PointF(bounds.X, bounds.Bottom);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.CloseFigure();
            }
            else if (element.Direction == 2 || element.Direction == 3)
            {
                // For directions 2 and 3 the single radius moves to the bottom corners, and the
                // closing line runs along the top edge.
                corner = new RectangleF(bounds.Location, new SizeF(firstRadius * 2f, firstRadius * 2f));
                corner.X = bounds.Right - firstRadius * 2f;
                corner.Y = bounds.Bottom - firstRadius * 2f;
                graphicsPath.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left;
                graphicsPath.AddArc(corner, 90f, 90f);
                points[0] = new PointF(bounds.X, bounds.Y);
                points[1] = new PointF(bounds.Right, bounds.Y);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.CloseFigure();
            }
        }
        else if (secondRadius != 0f)
        {
            if (element.Direction == 1 || element.Direction == 4)
            {
                corner = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));
                corner.X = bounds.Right - secondRadius * 2f;
                corner.Y = bounds.Bottom - secondRadius * 2f;
                graphicsPath.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left;
                graphicsPath.AddArc(corner, 90f, 90f);
                points[0] = new PointF(bounds.X, bounds.Y);
                points[1] = new PointF(bounds.Right, bounds.Y);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.CloseFigure();
            }
            else if (element.Direction == 2 || element.Direction == 3)
            {
                corner = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));
                graphicsPath.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - secondRadius * 2f;
                graphicsPath.AddArc(corner, 270f, 90f);
                points[0] = new PointF(bounds.Right, bounds.Bottom);
                points[1] = new PointF(bounds.X, bounds.Bottom);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.CloseFigure();
            }
        }

        // Any other direction value adds no figure and returns an empty path; closing it again
        // here has no effect on the paths built above.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}

// from HorizontalScrollCustomShape.cs
/// <summary>
/// Draws a pentagon whose point faces up or down, depending on the orientation value of the shape.
/// </summary>
internal class PentagonShape : ShapeRenderer3
{
	internal PentagonShape(RenderContext2 context, float originLeft, float originTop, ShapeStyle style)
		: base(context, originLeft, originTop, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] array = new System.Drawing.PointF[5];
		// Orientations 1 and 4 put the apex at the top, and 2 and 3 put it at the bottom.
		int orientation = Shape.ausl;
		switch (orientation)
		{
		case 1:
		case 4:
			// Points are placed from OriginLeft and OriginTop. From bounds only the size is used,
			// unlike the arrow shape, which offsets by bounds.X and bounds.Y.
			array[0] = new System.Drawing.PointF(bounds.Width / 2f + OriginLeft, OriginTop);
			// The side corners sit 0.24 of the half height above the middle. With a height of 100
			// that is 50 - 12 = 38.
			array[1] = new System.Drawing.PointF(bounds.Width + OriginLeft, bounds.Height / 2f - bounds.Height / 2f * 0.24f + OriginTop);
			// The base corners sit 0.62 of the half width either side of the centre. With a width
			// of 100 they fall at 19 and 81.
			array[2] = new System.Drawing.PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + OriginLeft, bounds.Height + OriginTop);
			array[3] = new System.Drawing.PointF(bounds.Width / 2f - bounds.Width / 2f * 0.62f + OriginLeft, bounds.Height + OriginTop);
			array[4] = new System.Drawing.PointF(OriginLeft, bounds.Height / 2f - bounds.Height / 2f * 0.24f + OriginTop);
			break;
		case 2:
		case 3:
			// 0.38 of the half width is the same inset as half width minus 0.62 of it. So with a
			// width of 100 the top edge runs from 19 to 81, mirroring the upward base.
			array[0] = new System.Drawing.PointF(OriginLeft + bounds.Width / 2f * 0.38f, OriginTop);
			array[1] = new System.Drawing.PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + OriginLeft, OriginTop);
			// Pointing down, the side corners move 0.24 of the half height below the middle
			// instead of above it.
			array[2] = new System.Drawing.PointF(bounds.Width + OriginLeft, bounds.Height / 2f + bounds.Height / 2f * 0.24f + OriginTop);
			array[3] = new System.Drawing.PointF(bounds.Width / 2f + OriginLeft, OriginTop + bounds.Height);
			array[4] = new System.Drawing.PointF(OriginLeft, bounds.Height / 2f + bounds.Height / 2f * 0.24f + OriginTop);
			break;
		}
		// The five edges are added in point order and the figure is closed, so the path forms one
		// closed outline.
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}

// from jie_9289.cs
internal class CloudShape : ShapeBase2
{
	internal CloudShape(ShapeContext context, float x, float y, ShapeOptions options)
		: base(context, x, y, options)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddArc(x + 0.088f * width, y + 0.097f * height, 0.318f * width, 0.445f * height, 165f, 150f);
		graphicsPath.AddArc(x + 0.307f * width, y + 0.034f * height, 0.25f * width, 0.371f * height, 210f, 103f);
		graphicsPath.AddArc(x + 0.503f * width, y + 0.008f * height, 0.212f * width, 0.329f * height, 180f, 133f);
		graphicsPath.AddArc(x + 0.663f * width, y + 0.005f * height, 0.231f * width, 0.19f * height, 195f, 192f);
		graphicsPath.AddArc(x + 0.736f * width, y + 0.132f * height, 0.243f * width, 0.329f * height, 283f, 127f);
		graphicsPath.AddArc(x + 0.7f * width, y + 0.281f * height, 0.3f * width, 0.426f * height, 322f, 122f);
		graphicsPath.AddArc(x + 0.597f * width, y + 0.511f * height, 0.271f * width, 0.374f * height, 300f, 182f);
		graphicsPath.AddArc(x + 0.356f * width, y + 0.61f * height, 0.313f * width, 0.392f * height, 0f, 165f);
		graphicsPath.AddArc(x + 0.127f * width, y + 0.555f * height, 0.32f * width, 0.392f * height, 54f, 101f);
		graphicsPath.AddArc(x + 0.021f * width, y + 0.539f * height, 0.266f * width, 0.297f * height, 87f, 135f);
		graphicsPath.AddArc(x + 0.005f * width, y + 0.342f * height, 0.21f * width, 0.268f * height, 80f, 179f);
		return graphicsPath;
	}
}

// from CrossShape.7.cs
class CrossShape : ShapeBase
{
    private const int GuideAdj1 = 327;
    private const int GuideAdj2 = 328;
    private const int GuideAdj3 = 329;

    internal CrossShape(ShapeContext _pageObj, float _x, float _y, DiagramNode _globalVariableObj)
        : base(_pageObj, _x, _y, _globalVariableObj)
    {
    }

    internal override GraphicsPath pprivPrepareGraphicsPath(RectangleF rcBounds)
    {
        float x = rcBounds.X;
        float y = rcBounds.Y;
        float w = rcBounds.Width;
        float h = rcBounds.Height;

        float width3X = 0;
        float width3Y = 0;
        float adj1Val = 0;
        float adj2Val = 0;
        float hC = 0;
        float hF = 0;
        float p = 0;
        int count = PresetCatalog.Guides.mfprArrayAdj.Count;
        // Guide values are fractions of 21600, scaled to the bounds. The width sets hF and p, and
        // the height sets hC. A guide that is not supplied falls back to a fixed fraction. With
        // three guides, they are read by position in the order 327, 328, 329.
        switch (count)
        {
            // One guide is matched by name. A name other than 327 or 328 is treated as 329.
            case 1:
                if (((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetName() == GuideAdj1)
                {
                    hF = w * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600f);
                    p = w * 0.40097222f;
                    hC = h * 0.20166667f;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetName() == GuideAdj2)
                {
                    hF = w * 0.29833335f;
                    p = w * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600f;
                    hC = h * 0.20166667f;
                }
                else
                {
                    hF = w * 0.29833335f;
                    p = w * 0.40097222f;
                    hC = h * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600f;
                }
                break;
            // Only the three ordered pairs below are recognised. Any other pair, such as 328 then
            // 327, leaves hF, p and hC at zero.
            case 2:
                if (((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetName() == GuideAdj1
                    && ((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetName() == GuideAdj2)
                {
                    hF = w * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600);
                    p = w * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetValue()) / 21600;
                    hC = h * 0.20166667f;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetName() == GuideAdj1
                    && ((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetName() == GuideAdj3)
                {
                    hF = w * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600f);
                    p = w * 0.40097222f;
                    hC = h * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetValue()) / 21600f;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetName() == GuideAdj2
                    && ((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetName() == GuideAdj3)
                {
                    hF = w * 0.29833335f;
                    p = w * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600f;
                    hC = h * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetValue()) / 21600f;
                }
                break;
            case 3:
                hF = w * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[0]).GetValue()) / 21600f);
                p = w * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[1]).GetValue()) / 21600f;
                hC = h * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.mfprArrayAdj[2]).GetValue()) / 21600f;
                break;
            default:
                // These defaults differ from the fallback fractions used when only some guides are
                // given.
                hF = w * 0.30203703f;
                p = w * 0.40814814f;
                hC = h * 0.20166667f;
                break;
        }

        // adj1Val is the stem thickness and adj2Val is the inset of each arrowhead base from the
        // side. With the defaults and w = 216: hF ≈ 65.24 and p ≈ 88.16, so adj1Val ≈ 39.68 and
        // adj2Val ≈ 42.76.
        adj1Val = w - p * 2f;
        adj2Val = (w - hF * 2f) / 2f;


        width3X = w / 2 - adj2Val;
        width3Y = hC;
        // v3_1 is half the stem thickness, so the stems stay centred on w/2 and h/2.
        float v3_1 = adj1Val / 2;

        float v_p197x = w / 2 - v3_1;
        // v_p197y is how far the arrowhead flares past the stem on each side.
        float v_p197y = adj2Val - adj1Val / 2;

        // The outline is 24 corners, running clockwise from the upper-left shoulder of the top
        // arrowhead. Each arm is an arrowhead on a stem. Any edit must keep the order, because
        // AddPolygon joins neighbours and closes last-to-first.
        PointF[] points = new PointF[]
			{
				new PointF(x + width3X,y + width3Y),
				new PointF(x + w / 2,y),
				new PointF(x + w - width3X,y + width3Y),
				new PointF(x + w - v_p197x,y + width3Y),
				new PointF(x + w - v_p197x,y + h / 2 - v3_1),
				new PointF(x + w - width3Y,y + h / 2 - v3_1),
				new PointF(x + w - width3Y,y + h/2 - v3_1 - v_p197y),
				new PointF(x + w,y + h/2),
				new PointF(x + w - width3Y,y + h/2 + v3_1 + v_p197y),
				new PointF(x + w - width3Y,y + h / 2 + v3_1),
				new PointF(x + w - v_p197x,y + h / 2 + v3_1),
				new PointF(x + w - v_p197x,y + h - width3Y),
				new PointF(x + w - width3X,y + h - width3Y),
				new PointF(x + w / 2,y + h),
				new PointF(x + width3X,y + h - width3Y),
				new PointF(x + width3X + v_p197y,y + h - width3Y),
				new PointF(x + width3X + v_p197y,y + h / 2 + v3_1),
				new PointF(x + width3Y,y + h / 2 + v3_1),
				
				new PointF(x + width3Y,y + h / 2 + v3_1 + v_p197y),
				new PointF(x,y + h / 2),
				new PointF(x + width3Y,y + h / 2 - v3_1 - v_p197y),
				new PointF(x + width3Y,y + h / 2 - v3_1),
                new PointF(x + width3X + v_p197y,y + h / 2 - v3_1),
				new PointF(x + width3X + v_p197y,y + width3Y)
			};

        GraphicsPath grPath = new GraphicsPath();
        grPath.AddPolygon(points);
        return grPath;
    }

}

// from MellaRio.3.cs
internal class FrameShape : ShapeBase
{
  internal FrameShape(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
  {
  }

  internal override void Draw()
  {
    float x = originX;
    float y = originY;
    RectangleF hostBounds = ShapeHost.GetBounds();
    float width = hostBounds.Width;
    RectangleF hostBounds2 = ShapeHost.GetBounds();
    float height = hostBounds2.Height;
    RectangleF rectangleF = new RectangleF(x, y, width, height);
    GraphicsPath path = new GraphicsPath();
    path.AddRectangle(rectangleF);
    Brush objectBrush = BrushFactory.CreateBrush(ShapeHost.GetFill(), path);
    SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
    Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
    Pen pen = BrushFactory.CreatePen(ShapeHost.GetLine());
    if (!ShapeHost.GetFill().IsNone())
      Canvas.FillRectangle(objectBrush, rectangleF);
    // The dividers belong to the outline and are skipped along with it when the line is none.
    if (!ShapeHost.GetLine().IsNone())
    {
      Canvas.DrawRectangle(pen, x, y, width, height);
      // The divider lines sit one eighth of the width in from the left and one eighth of the
      // height down from the top; in a 160 by 80 frame they fall at x + 20 and y + 10.
      Canvas.DrawLine(pen, x + width / 8f, y, x + width / 8f, y + height);
      Canvas.DrawLine(pen, x, y + height / 8f, x + width, y + height / 8f);
    }
    base.LayoutContent();
    Canvas.SetSmoothingMode(smoothingMode);
  }
}

// from ChartContext.cs
internal class FrameShape : ShapeBase2
{

	internal FrameShape(RenderContext2 context, float left, float top, ShapeTransform shapeTransform) : base(context, left, top, shapeTransform)
	{
	}

	/// <summary>
	/// Builds an L-shaped outline whose open side faces the direction set by Orientation. The arm
	/// thickness comes from the shape's adjustment values.
	/// </summary>
	internal override GraphicsPath CreateOutline(RectangleF bounds)
	{
		float armHeight = 0f;
		float armWidth = 0f;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[6];

		if (transform.Adjustments == null)
		{
			armHeight = (float)(Math.Min(bounds.Width, bounds.Height) * 0.5);
			armWidth = (float)(Math.Min(bounds.Width, bounds.Height) * 0.5);
		}
		else if (transform.Adjustments.Values.Count > 0)
		{
			// Adjustment values are in 1/100000 of the shorter side: a value of 25000 on a 200 x
			// 100 box gives an arm of 100 * 25000 / 100000 = 25. A single value keeps the default
			// arm width of 50000.
			armHeight = (float)Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(transform.Adjustments.Values[0]) / 100000f;
			armWidth = (float)Math.Min(bounds.Width, bounds.Height) * (transform.Adjustments.Values.Count > 1 ? Convert.ToSingle(transform.Adjustments.Values[1]) : 50000f) / 100000f;
		}
		else
		{
			armHeight = (float)(Math.Min(bounds.Width, bounds.Height) * 0.5);
			armWidth = (float)(Math.Min(bounds.Width, bounds.Height) * 0.5);
		}
		// When both arms are zero or negative, only the left and bottom edges are drawn as an open
		// polyline, not a closed outline.
		if (armHeight <= 0f && armWidth <= 0f)
		{
			points[0] = new PointF(originalLeft, originalTop);
			points[1] = new PointF(originalLeft, bounds.Height + originalTop);
			points[2] = new PointF(bounds.Width + originalLeft, bounds.Height + originalTop);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			return graphicsPath;
		}
		// Unlike CornerCutShape, these points are placed from originalLeft and originalTop instead
		// of from bounds.X and bounds.Y.
		switch (transform.Orientation)
		{
		case 1:
			points[0] = new PointF(originalLeft, originalTop);
			points[1] = new PointF(armWidth + originalLeft, originalTop);
			points[2] = new PointF(armWidth + originalLeft, bounds.Height - armHeight + originalTop);
			points[3] = new PointF(bounds.Width + originalLeft, bounds.Height - armHeight + originalTop);
			points[4] = new PointF(bounds.Width + originalLeft, bounds.Height + originalTop);
			points[5] = new PointF(originalLeft, bounds.Height + originalTop);
			break;

		case 3:
            points[0] = new PointF(originalLeft, originalTop);
			points[1] = new PointF(bounds.Width + originalLeft, originalTop);
            points[2] = new PointF(bounds.Width + originalLeft, bounds.Height + originalTop);
            points[3] = new PointF(bounds.Width + originalLeft - armWidth, bounds.Height + originalTop);
            points[4] = new PointF(bounds.Width + originalLeft - armWidth, armHeight + originalTop);
            points[5] = new PointF(originalLeft, armHeight + originalTop);
            break;

		case 4:
            points[0] = new PointF(bounds.Width - armWidth + originalLeft, originalTop);
			points[1] = new PointF(bounds.Width + originalLeft, originalTop);
			points[2] = new PointF(bounds.Width + originalLeft, bounds.Height + originalTop);
			points[3] = new PointF(originalLeft, bounds.Height + originalTop);
			points[4] = new PointF(originalLeft, bounds.Height - armHeight + originalTop);
			points[5] = new PointF(bounds.Width - armWidth + originalLeft, bounds.Height - armHeight + originalTop);
			break;
		case 2:
			points[0] = new PointF(originalLeft, originalTop);
			points[1] = new PointF(bounds.Width + originalLeft, originalTop);
			points[2] = new PointF(bounds.Width + originalLeft, armHeight + originalTop);
			points[3] = new PointF(armWidth + originalLeft, armHeight + originalTop);
			points[4] = new PointF(armWidth + originalLeft, bounds.Height + originalTop);
			points[5] = new PointF(originalLeft, bounds.Height + originalTop);
			break;
		default:
			break;
		}
		// Only five segments are added. The path joins points[4] to points[5] on its own, because
		// AddLine connects each new line to the end of the previous one within the open figure.
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[5], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
		
	}
}

// from MellaRio.4.2.cs
internal class PolygonShape : ShapeRenderer6
{
    internal PolygonShape(RenderContext2 canvas, float width, float height, ShapeStyle style) : base(canvas, width, height, style)
    {
    }

    /// <summary>
    /// Builds a block-arrow outline. Adjustment values are on a 0..21600 scale: the first maps to
    /// where the head starts along the width, the second to the inset of the shaft from each edge.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float shaftHeight = 1f;
        float headStart = 1f;
        PointF[] points = new PointF[7];
        GraphicsPath path = new GraphicsPath();
        int adjustmentCount = Shape.Geometry.Adjustments.Count;

        switch (adjustmentCount)
        {
            case 1:
                // With a single adjustment of kind 327 the value sets the head start and the shaft
                // uses the default inset; any other kind sets the shaft inset and leaves the head
                // at the default position.
                if (((PathCommand2)Shape.Geometry.Adjustments[0]).GetKind() == 327)
                {
                    headStart = Convert.ToSingle(((PathCommand2)Shape.Geometry.Adjustments[0]).GetValue()) / 21600f * bounds.Width;
                    // Default inset of 0.2336574 per side leaves about 53 percent of the height
                    // for the shaft; for a height of 100 that is 100 - 2 * 23.37, about 53.3.
                    shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
                }
                else
                {
                    headStart = bounds.Width * 0.74703705f;
                    shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((PathCommand2)Shape.Geometry.Adjustments[0]).GetValue()) / 21600f * bounds.Height);
                }
                break;
            case 2:
                headStart = Convert.ToSingle(((PathCommand2)Shape.Geometry.Adjustments[0]).GetValue()) / 21600f * bounds.Width;
                shaftHeight = bounds.Height - 2f * (Convert.ToSingle(((PathCommand2)Shape.Geometry.Adjustments[1]).GetValue()) / 21600f * bounds.Height);
                break;
            default:
                shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
                headStart = bounds.Width * 0.74703705f;
                break;
        }

        // Degenerate shapes: with no shaft and the head at the far edge only open lines are drawn;
        // with no shaft and no head a plain triangle is drawn.
        if (shaftHeight <= 0f && headStart == bounds.Width)
        {
            points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
            points[1] = new PointF(bounds.Width + bounds.X, bounds.Y);
            points[2] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
            points[3] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
            path.AddLine(points[0], points[2]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[3]);
            return path;
        }

        if (shaftHeight <= 0f && headStart <= 0f)
        {
            points[0] = new PointF(bounds.X, bounds.Y);
            points[1] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
            points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[0]);
            return path;
        }

        // Directions 1 and 2 point the head right; 3 and 4 mirror the head start from the right
        // edge so the head points left. Any other direction leaves all seven points at the origin.
        switch (Shape.Direction)
        {
            case 1:
            case 2:
                points[0] = new PointF(bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
                points[1] = new PointF(headStart + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
                points[2] = new PointF(headStart + bounds.X, bounds.Y);
                points[3] = new PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
                points[4] = new PointF(headStart + bounds.X, bounds.Height + bounds.Y);
                points[5] = new PointF(headStart + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
                points[6] = new PointF(bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
                break;
            case 3:
            case 4:
                points[0] = new PointF(bounds.X, bounds.Height / 2f + bounds.Y);
                points[1] = new PointF(bounds.Width - headStart + bounds.X, bounds.Y);
                points[2] = new PointF(bounds.Width - headStart + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
                points[3] = new PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
                points[4] = new PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + shaftHeight + bounds.Y);
                points[5] = new PointF(bounds.Width - headStart + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
                points[6] = new PointF(bounds.Width - headStart + bounds.X, bounds.Height + bounds.Y);
                break;
        }

        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[0]);
        path.CloseFigure();
        return path;
    }
}
