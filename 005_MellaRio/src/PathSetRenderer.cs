/*
 * Turns a shape group's list of path items into GDI+ paths and draws them antialiased. BuildPaths
 * walks each item's segments (MoveTo, LineTo, CurveTo, Close) and scales their integer points from
 * the item's own coordinate space into the target rectangle. The drawing method reads the host
 * bounds, builds the paths, then fills and outlines each one depending on the host's fill and line
 * settings. The smoothing mode is saved before drawing and set back after the base call.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Drawing;

class PathSetRenderer : ShapeBase
{
    internal PathSetRenderer(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// Returns null when the host has no group, otherwise one path per item in xyt() order. Each
    /// coordinate is scaled with integer math as point * rectSize / itemSize + rectOrigin,
    /// truncated at each step: with item width 21600, rect width 200 at X 10, point X 10800 gives
    /// 10800*200/21600 + 10 = 110.
    /// </summary>
    private GraphicsPath[] BuildPaths(RectangleF A_0)
    {
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        int num4 = 0;
        // num5/num6 hold the current point where the next line or curve starts; MoveTo sets it and
        // each LineTo or CurveTo moves it to the segment's end. They are not reset between items.
        int num5 = 0;
        int num6 = 0;
        int num7 = 0;
        int num8 = 0;
        int num9 = 0;
        int num10 = 0;
        // The rectangle is truncated to whole numbers before scaling, so fractional bounds are
        // dropped.
        int num11 = (int)A_0.X;
        int num12 = (int)A_0.Y;
        int num13 = (int)A_0.Width;
        int num14 = (int)A_0.Height;

        // Each item gets its own path object, created at the start of the loop below.
        GraphicsPath graphicsPath = new GraphicsPath();

        ShapeGroup shapeGroup = ShapeHost.ausi();
        if (shapeGroup == null)
            return null;

		int count = shapeGroup.xyt().Count;

		GraphicsPath[] graphicsPathArray = new GraphicsPath[count];
		int num15 = 0;
        while (num15 < count) {
            graphicsPath = new GraphicsPath();
            // num and num2 are this item's horizontal and vertical divisors for scaling.
            num = (int)((PathItem)shapeGroup.xyt()[num15]).akyx();
            num2 = (int)((PathItem)shapeGroup.xyt()[num15]).akyw();
            IEnumerator enumerator = ((PathItem)shapeGroup.xyt()[num15]).akyv().GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    PointSegment pointSegment = (PointSegment)enumerator.Current;
                    // Always four slots; a segment with 1 or 2 points leaves the rest at (0,0),
                    // and any other count leaves all four at (0,0).
                    Point[] points = new Point[4];
					switch (pointSegment.akyr().Count)
					{
						case 2:
							points[0] = (Point)pointSegment.akyr()[0];
							points[1] = (Point)pointSegment.akyr()[1];
							break;
						case 1:
							points[0] = (Point)pointSegment.akyr()[0];
							break;
						case 4:
							points[0] = (Point)pointSegment.akyr()[0];
							points[1] = (Point)pointSegment.akyr()[1];
							points[2] = (Point)pointSegment.akyr()[2];
							points[3] = (Point)pointSegment.akyr()[3];
							break;
						default:
							break;
					}


					switch (pointSegment.akyq())
					{
						case SegmentKind.LineTo:
							// LineTo reads its target from points[1], not points[0], and draws
							// from the current point to it.
							num7 = points[1].X * num13 / num + num11;
							num8 = points[1].Y * num14 / num2 + num12;
							graphicsPath.AddLine(num5, num6, num7, num8);
							num5 = num7;
							num6 = num8;
							continue;
						case SegmentKind.CurveTo:
							// CurveTo takes points 1 and 2 as control points and points 3 as the
							// end, with the current point as the Bezier start.
							num7 = points[1].X * num13 / num + num11;
							num8 = points[1].Y * num14 / num2 + num12;
							num9 = points[2].X * num13 / num + num11;
							num10 = points[2].Y * num14 / num2 + num12;
							num3 = points[3].X * num13 / num + num11;
							num4 = points[3].Y * num14 / num2 + num12;
							graphicsPath.AddBezier(num5, num6, num7, num8, num9, num10, num3, num4);
							num5 = num3;
							num6 = num4;
							continue;
						case SegmentKind.MoveTo:
							// StartFigure keeps the new figure from being joined to the previous
							// one; points[0] becomes the current point but nothing is drawn yet.
							graphicsPath.StartFigure();
							num5 = points[0].X * num13 / num + num11;
							num6 = points[0].Y * num14 / num2 + num12;
							continue;
						case SegmentKind.Close:
							graphicsPath.CloseFigure();
							continue;
						default:
							continue;
					}
				}
			}
			finally
			{
				// Disposes the enumerator if it supports it, as a foreach loop would.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null) disposable.Dispose();
			}
			graphicsPathArray[num15] = graphicsPath;
			num15++;
		}

		return graphicsPathArray;
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// The four reads of ausv() are copied into one rectangle that is passed to BuildPaths.
		RectangleF bounds = ShapeHost.ausv();
		float x = bounds.X;
		RectangleF bounds2 = ShapeHost.ausv();
		float y = bounds2.Y;
		RectangleF bounds3 = ShapeHost.ausv();
		float width = bounds3.Width;
		RectangleF bounds4 = ShapeHost.ausv();
		float height = bounds4.Height;
		RectangleF rect = new RectangleF(x, y, width, height);
		// The current smoothing mode is kept so it can be set back at the end.
		SmoothingMode smoothingMode = Canvas.__n8527a891e224136950ff32ca();
		Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);

		// One pen is built before the loop and shared by every path.
		Pen pen = BrushFactory.hfk(ShapeHost.ausx());
        GraphicsPath[] array = BuildPaths(rect);
        Brush brush = null;
        if (array == null)
            return;
        if (array.Length == 0)
            return;

        for (int i = 0; i < array.Length; i++)
        {
            // The fill comes before the outline, so the outline is drawn on top. A brush is made
            // per path because BrushFactory takes the path as input.
            if (!ShapeHost.ausw().xyy())
            {
                brush = BrushFactory.hfk(ShapeHost.ausw(), array[i]);
                Canvas.__n5feceb66ffc86f38d952786c(brush, array[i]);
            }
            if (!ShapeHost.ausx().ayef())
                Canvas.__n5feceb66ffc86f38d952786c(pen, array[i]);
        }
		// Runs after every path has been filled and stroked, and before the smoothing mode is set
		// back.
		base.__n6b86b273ff34fce19d6b804e();
		Canvas.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
}
