/*
 * Draws one fixed, adjustable preset outline inside the shape's frame, driven by a single
 * adjustment value. The constructor may install a mirroring transform on the canvas before any
 * drawing. DrawAdjustedGeometry then builds a PresetGeometry from fixed guides, arcs, one path
 * description and two segments. It turns that into GraphicsPath objects sized to the frame at the
 * draw offset, fills and strokes the second of them, and draws the text last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class AdjustedGeometryDrawer : ShapeBase
{
	/// <summary>
	/// Orientation 4 installs a mirror transform on the shared canvas; orientation 1, and any value
	/// the switch does not list, leave the canvas transform untouched.
	/// </summary>
	internal AdjustedGeometryDrawer(IGraphicsCanvas targetCanvas, float left, float top, DrawingShape drawingShape) : base(targetCanvas, left, top, drawingShape)
	{
		switch (shape.orientation)
		{
		case 1:
			break;
		case 4:
		{
			// The matrix maps x to layoutWidth - x and keeps y, so a point at x = 10 in a layout
			// 200 wide lands at 190.
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, shape.LayoutBounds().Width, 0f);
			canvas.SetTransform(matrix);
			break;
		}
		}
	}

	internal override void DrawAdjustedGeometry()
	{
		long adjustValue = 0L;
		// The first stored value, converted to a 64-bit integer, becomes the adjustment. A missing
		// hyperlink or an empty list gives 8333, and a value Convert.ToInt64 cannot convert
		// throws.
		if (shape.hyperlink != null)
		{
			if (shape.hyperlink.values.Count > 0)
			{
				adjustValue = Convert.ToInt64(shape.hyperlink.values[0]);
			}
			else
			{
				adjustValue = 8333L;
			}
		}
		else
		{
			adjustValue = 8333L;
		}
		// Only the adj value changes between calls; everything else here is fixed. Both segments
		// read the same twelve coordinates and differ only in their command lists and trailing
		// arguments.
		PresetGeometry geometry = new PresetGeometry(new GeometryAdjustment[]
		{
			new GeometryAdjustment("adj", adjustValue)
		}, new GeometryGuide[]
		{
			new GeometryGuide("maxAdj", GuideOperator.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
			new GeometryGuide("a", GuideOperator.Pin, 0L, 27273042316901L, -27273042329612L, false),
			new GeometryGuide("y1", GuideOperator.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
			new GeometryGuide("y2", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
			new GeometryGuide("dx1", GuideOperator.Cos, -27273042329602L, 2700000L, 0L, false),
			new GeometryGuide("dy1", GuideOperator.Sin, -27273042329614L, 2700000L, 0L, false),
			new GeometryGuide("il", GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329616L, false),
			new GeometryGuide("it", GuideOperator.AddSubtract, -27273042329614L, 0L, -27273042329617L, false),
			new GeometryGuide("ib", GuideOperator.AddSubtract, -27273042329611L, -27273042329617L, -27273042329614L, false),
			new GeometryGuide("cd4", GuideOperator.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new GeometryGuide("cd2", GuideOperator.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new GeometryGuide("3cd4", GuideOperator.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		}, new GeometryArc[]
		{
			new GeometryArc(-27273042329610L, -27273042329609L, -27273042329621L),
			new GeometryArc(-27273042329608L, -27273042329607L, -27273042329622L),
			new GeometryArc(-27273042329610L, -27273042329611L, -27273042329623L)
		}, new GeometryPath[]
		{
			new GeometryPath(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, -27273042329612L, -27273042329608L, -27273042329614L)
		}, new GeometryPathSegment[]
		{
			new GeometryPathSegment(new DeviceClass[]
			{
				DeviceClass.Value1,
				DeviceClass.Value3,
				DeviceClass.Value2,
				DeviceClass.Value3,
				DeviceClass.Value0
			}, new long[]
			{
				-27273042329610L,
				-27273042329611L,
				-27273042329602L,
				-27273042329614L,
				-27273042329621L,
				-27273042329621L,
				-27273042329608L,
				-27273042329614L,
				-27273042329602L,
				-27273042329614L,
				-27273042329622L,
				-27273042329621L
			}, 0L, 0L, PowerState2.Value1, false, false),
			new GeometryPathSegment(new DeviceClass[]
			{
				DeviceClass.Value1,
				DeviceClass.Value3,
				DeviceClass.Value2,
				DeviceClass.Value3
			}, new long[]
			{
				-27273042329610L,
				-27273042329611L,
				-27273042329602L,
				-27273042329614L,
				-27273042329621L,
				-27273042329621L,
				-27273042329608L,
				-27273042329614L,
				-27273042329602L,
				-27273042329614L,
				-27273042329622L,
				-27273042329621L
			}, 0L, 0L, PowerState2.Value0, true, true)
		}, new GeometryPoint(-27273042329618L, -27273042329619L), new GeometryPoint(-27273042329610L, -27273042329620L));
		// The path mode is set before CreatePaths so that it applies to the paths created below.
		geometry.SetPathMode(PathMode.Value1);
		float x = offsetX;
		float y = offsetY;
		// The rectangle takes its position from the draw offsets and only its size from Frame(),
		// so the frame's own location is not used.
		RectangleF frame = shape.Frame();
		float frameWidth = frame.Width;
		frame = shape.Frame();
		RectangleF rect = new RectangleF(x, y, frameWidth, frame.Height);
		// The caller's smoothing mode is saved here and put back as the last step.
		SmoothingMode smoothingMode = canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = GraphicsHelper.CreateLinePen(shape.Outline());
		// Of the returned array, only the entry at index 1 is filled and stroked.
		GraphicsPath[] paths = geometry.CreatePaths(rect.X, rect.Y, rect.Width, rect.Height);
		if (paths.Length == 0)
		{
			return;
		}
		// The fill brush is built from TextBody() for the same path it fills. Filling happens only
		// when TextBody() is not empty, and stroking only when the outline is not none.
		Brush brush = GraphicsHelper.CreatePathFillBrush(shape.TextBody(), paths[1]);
		if (!shape.TextBody().IsEmpty())
		{
			canvas.FillPath(brush, paths[1]);
		}
		if (!shape.Outline().IsNone())
		{
			canvas.DrawPathSimple(pen, paths[1]);
		}
		// Text is drawn while antialiasing is still on, before the saved mode is restored.
		base.DrawText();
		canvas.SetSmoothingMode(smoothingMode);
	}
}
