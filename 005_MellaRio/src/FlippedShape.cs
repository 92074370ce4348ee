/*
 * Draws a shape whose outline comes from fixed tables of adjustments, guides, arcs, paths and path
 * segments passed to PresetGeometry, on a canvas that the constructor may mirror first. The
 * constructor picks a mirror matrix from shape.flipKind and sets it on the canvas, so it affects
 * later drawing on that canvas, including Render's. Render reads up to three adjust values and
 * builds the geometry. It then asks the geometry for GraphicsPath objects sized to the shape's
 * frame at offsetX/offsetY, strokes some of them with the outline pen, and lets the base class
 * draw text. Smoothing is switched to anti-aliasing for the drawing and put back after the text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class FlippedShape : ShapeBase
{
	/// <summary>
	/// Only flipKind 2, 3 and 4 set a transform; any other value leaves the canvas transform as it
	/// was. Each matrix maps (x, y) to (m11·x + m21·y + dx, m12·x + m22·y + dy), the System.Drawing
	/// convention. The offsets come from LayoutBounds rather than Frame.
	/// </summary>
	internal FlippedShape(IGraphicsCanvas graphics, float left, float top, DrawingShape drawingShape) : base(graphics, left, top, drawingShape)
	{
		if (shape.flipKind == 2)
		{
			// Vertical mirror: y becomes Height − y and x is unchanged. With a layout height of
			// 100, a point at y = 10 lands at y = 90 and one at y = 100 lands at 0, so content
			// inside 0..Height stays inside that range.
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, shape.LayoutBounds().Height);
			canvas.SetTransform(matrix);
			return;
		}
		if (shape.flipKind == 3)
		{
			// Mirrors both axes, which equals a half turn: (x, y) becomes (Width − x, Height − y).
			// With bounds of 200 by 100, the point (20, 10) lands at (180, 90).
			Matrix matrix2 = new Matrix(-1f, 0f, 0f, -1f, shape.LayoutBounds().Width, shape.LayoutBounds().Height);
			canvas.SetTransform(matrix2);
			return;
		}
		if (shape.flipKind == 4)
		{
			// Horizontal mirror: x becomes Width − x and y is unchanged, so with a width of 200, x
			// = 50 lands at 150. No return follows because this is the last case.
			Matrix matrix3 = new Matrix(-1f, 0f, 0f, 1f, shape.LayoutBounds().Width, 0f);
			canvas.SetTransform(matrix3);
		}
	}

	internal override void Render()
	{
		// The zeros are only placeholders; every branch below overwrites all three, so zero never
		// reaches the geometry.
		long adj1 = 0L;
		long adj2 = 0L;
		long adj3 = 0L;
		if (shape.hyperlink != null)
		{
			// When three values are present they are read by index; a list with one or two
			// entries falls back to the defaults.
			if (shape.hyperlink.adjustValues.Count > 2)
			{
				// Entries past the third are ignored. Each entry goes through Convert.ToInt64, so
				// a value it cannot convert makes the call throw, and Render stops before anything
				// is drawn.
				adj1 = Convert.ToInt64(shape.hyperlink.adjustValues[0]);
				adj2 = Convert.ToInt64(shape.hyperlink.adjustValues[1]);
				adj3 = Convert.ToInt64(shape.hyperlink.adjustValues[2]);
			}
			else
			{
				// These defaults match the null-hyperlink branch below, so a missing hyperlink and
				// a short list draw the same shape: 25000, 50000 and 12500.
				adj1 = 25000L;
				adj2 = 50000L;
				adj3 = 12500L;
			}
		}
		else
		{
			adj1 = 25000L;
			adj2 = 50000L;
			adj3 = 12500L;
		}
		// The geometry is rebuilt from literal tables on every Render call, and only the three
		// adjustment values differ between shapes. Each guide pairs a name with an operator, three
		// operands and a flag; the flag is true only for the last four guides (wd8, 3cd4, cd2,
		// cd4). Each GeometryPath entry fills one of its two value triples and sets the other to
		// long.MaxValue. The three path segments pair a command list with an operand list of 40,
		// 18 and 58 entries. Only the third segment passes true as its first flag.
		PresetGeometry geometry = new PresetGeometry(
			new GeometryAdjustment[]
			{
				new GeometryAdjustment("adj1", adj1),
				new GeometryAdjustment("adj2", adj2),
				new GeometryAdjustment("adj3", adj3)
			},
			new GeometryGuide[]
			{
				new GeometryGuide("a1", GuideOperator.Pin, 0L, 27273042316901L, 100000L, false),
				new GeometryGuide("a2", GuideOperator.Pin, 25000L, 27273042316902L, 75000L, false),
				new GeometryGuide("q10", GuideOperator.AddSubtract, 100000L, 0L, -27273042329612L, false),
				new GeometryGuide("q11", GuideOperator.MultiplyDivide, -27273042329614L, 1L, 2L, false),
				new GeometryGuide("q12", GuideOperator.AddSubtract, -27273042329612L, 0L, -27273042329615L, false),
				new GeometryGuide("minAdj3", GuideOperator.Max, 0L, -27273042329616L, 0L, false),
				new GeometryGuide("a3", GuideOperator.Pin, -27273042329617L, 27273042316903L, -27273042329612L, false),
				new GeometryGuide("dx2", GuideOperator.MultiplyDivide, -27273042329602L, -27273042329613L, 200000L, false),
				new GeometryGuide("x2", GuideOperator.AddSubtract, -27273042329606L, 0L, -27273042329619L, false),
				new GeometryGuide("x3", GuideOperator.AddSubtract, -27273042329620L, -27273042329665L, 0L, false),
				new GeometryGuide("x4", GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329621L, false),
				new GeometryGuide("x5", GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329620L, false),
				new GeometryGuide("x6", GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329665L, false),
				new GeometryGuide("dy1", GuideOperator.MultiplyDivide, -27273042329603L, -27273042329618L, 100000L, false),
				new GeometryGuide("f1", GuideOperator.MultiplyDivide, 4L, -27273042329625L, -27273042329602L, false),
				new GeometryGuide("q1", GuideOperator.MultiplyDivide, -27273042329621L, -27273042329621L, -27273042329602L, false),
				new GeometryGuide("q2", GuideOperator.AddSubtract, -27273042329621L, 0L, -27273042329627L, false),
				new GeometryGuide("u1", GuideOperator.MultiplyDivide, -27273042329626L, -27273042329628L, 1L, false),
				new GeometryGuide("y1", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329629L, false),
				new GeometryGuide("cx1", GuideOperator.MultiplyDivide, -27273042329621L, 1L, 2L, false),
				new GeometryGuide("cu1", GuideOperator.MultiplyDivide, -27273042329626L, -27273042329631L, 1L, false),
				new GeometryGuide("cy1", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329632L, false),
				new GeometryGuide("cx2", GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329631L, false),
				new GeometryGuide("q1dub", GuideOperator.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false),
				new GeometryGuide("dy3", GuideOperator.AddSubtract, -27273042329627L, 0L, -27273042329625L, false),
				new GeometryGuide("q3", GuideOperator.MultiplyDivide, -27273042329620L, -27273042329620L, -27273042329602L, false),
				new GeometryGuide("q4", GuideOperator.AddSubtract, -27273042329620L, 0L, -27273042329637L, false),
				new GeometryGuide("q5", GuideOperator.MultiplyDivide, -27273042329626L, -27273042329638L, 1L, false),
				new GeometryGuide("u3", GuideOperator.AddSubtract, -27273042329639L, -27273042329636L, 0L, false),
				new GeometryGuide("y3", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329640L, false),
				new GeometryGuide("q6", GuideOperator.AddSubtract, -27273042329625L, -27273042329636L, -27273042329640L, false),
				new GeometryGuide("q7", GuideOperator.AddSubtract, -27273042329642L, -27273042329625L, 0L, false),
				new GeometryGuide("cu3", GuideOperator.AddSubtract, -27273042329643L, -27273042329636L, 0L, false),
				new GeometryGuide("cy3", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329644L, false),
				new GeometryGuide("rh", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329627L, false),
				new GeometryGuide("q8", GuideOperator.MultiplyDivide, -27273042329625L, 14L, 16L, false),
				new GeometryGuide("u2", GuideOperator.AddDivide, -27273042329647L, -27273042329646L, 2L, false),
				new GeometryGuide("y2", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329648L, false),
				new GeometryGuide("u5", GuideOperator.AddSubtract, -27273042329639L, -27273042329646L, 0L, false),
				new GeometryGuide("y5", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329650L, false),
				new GeometryGuide("u6", GuideOperator.AddSubtract, -27273042329640L, -27273042329646L, 0L, false),
				new GeometryGuide("y6", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329652L, false),
				new GeometryGuide("cx4", GuideOperator.MultiplyDivide, -27273042329620L, 1L, 2L, false),
				new GeometryGuide("q9", GuideOperator.MultiplyDivide, -27273042329626L, -27273042329654L, 1L, false),
				new GeometryGuide("cu4", GuideOperator.AddSubtract, -27273042329655L, -27273042329646L, 0L, false),
				new GeometryGuide("cy4", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329656L, false),
				new GeometryGuide("cx5", GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329654L, false),
				new GeometryGuide("cu6", GuideOperator.AddSubtract, -27273042329644L, -27273042329646L, 0L, false),
				new GeometryGuide("cy6", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329659L, false),
				new GeometryGuide("u7", GuideOperator.AddSubtract, -27273042329629L, -27273042329636L, 0L, false),
				new GeometryGuide("y7", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329661L, false),
				new GeometryGuide("cu7", GuideOperator.AddSubtract, -27273042329627L, -27273042329627L, -27273042329661L, false),
				new GeometryGuide("cy7", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329663L, false),
				new GeometryGuide("wd8", GuideOperator.MultiplyDivide, -27273042329602L, 1L, 8L, true),
				new GeometryGuide("3cd4", GuideOperator.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new GeometryGuide("cd2", GuideOperator.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new GeometryGuide("cd4", GuideOperator.MultiplyDivide, -27273042329601L, 1L, 4L, true)
			},
			new GeometryArc[]
			{
				new GeometryArc(-27273042329606L, -27273042329609L, -27273042329666L),
				new GeometryArc(-27273042329665L, -27273042329649L, -27273042329667L),
				new GeometryArc(-27273042329606L, -27273042329646L, -27273042329668L),
				new GeometryArc(-27273042329624L, -27273042329649L, 0L)
			},
			new GeometryPath[]
			{
				new GeometryPath(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 100000L, -27273042329606L, -27273042329646L),
				new GeometryPath(false, 27273042316902L, 25000L, 100000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L),
				new GeometryPath(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, -27273042329617L, -27273042329612L, -27273042329608L, -27273042329625L)
			},
			new GeometryPathSegment[]
			{
				new GeometryPathSegment(new DeviceClass[]{DeviceClass.Value1, DeviceClass.Value4, DeviceClass.Value2, DeviceClass.Value4, DeviceClass.Value2, DeviceClass.Value4, DeviceClass.Value2, DeviceClass.Value2, DeviceClass.Value4, DeviceClass.Value2, DeviceClass.Value4, DeviceClass.Value2, DeviceClass.Value4, DeviceClass.Value2, DeviceClass.Value0}, new long[]
				{
					-27273042329608L,
					-27273042329611L,
					-27273042329631L,
					-27273042329633L,
					-27273042329621L,
					-27273042329630L,
					-27273042329620L,
					-27273042329641L,
					-27273042329606L,
					-27273042329645L,
					-27273042329623L,
					-27273042329641L,
					-27273042329622L,
					-27273042329630L,
					-27273042329634L,
					-27273042329633L,
					-27273042329610L,
					-27273042329611L,
					-27273042329624L,
					-27273042329649L,
					-27273042329610L,
					-27273042329627L,
					-27273042329658L,
					-27273042329657L,
					-27273042329623L,
					-27273042329651L,
					-27273042329623L,
					-27273042329653L,
					-27273042329606L,
					-27273042329660L,
					-27273042329620L,
					-27273042329653L,
					-27273042329620L,
					-27273042329651L,
					-27273042329654L,
					-27273042329657L,
					-27273042329608L,
					-27273042329627L,
					-27273042329665L,
					-27273042329649L
				}, 0L, 0L, PowerState2.Value1, false, false),
				new GeometryPathSegment(new DeviceClass[]{DeviceClass.Value1, DeviceClass.Value2, DeviceClass.Value2, DeviceClass.Value4, DeviceClass.Value2, DeviceClass.Value2, DeviceClass.Value4, DeviceClass.Value0}, new long[]
				{
					-27273042329621L,
					-27273042329662L,
					-27273042329621L,
					-27273042329630L,
					-27273042329620L,
					-27273042329641L,
					-27273042329606L,
					-27273042329645L,
					-27273042329623L,
					-27273042329641L,
					-27273042329622L,
					-27273042329630L,
					-27273042329622L,
					-27273042329662L,
					-27273042329606L,
					-27273042329664L,
					-27273042329621L,
					-27273042329662L
				}, 0L, 0L, PowerState2.Value5, false, false),
				new GeometryPathSegment(new DeviceClass[]{DeviceClass.Value1, DeviceClass.Value2, DeviceClass.Value2, DeviceClass.Value4, DeviceClass.Value2, DeviceClass.Value4, DeviceClass.Value2, DeviceClass.Value4, DeviceClass.Value2, DeviceClass.Value2, DeviceClass.Value4, DeviceClass.Value2, DeviceClass.Value4, DeviceClass.Value2, DeviceClass.Value4, DeviceClass.Value0, DeviceClass.Value1, DeviceClass.Value2, DeviceClass.Value1, DeviceClass.Value2, DeviceClass.Value1, DeviceClass.Value2, DeviceClass.Value1, DeviceClass.Value2}, new long[]
				{
					-27273042329608L,
					-27273042329611L,
					-27273042329665L,
					-27273042329649L,
					-27273042329608L,
					-27273042329627L,
					-27273042329654L,
					-27273042329657L,
					-27273042329620L,
					-27273042329651L,
					-27273042329620L,
					-27273042329653L,
					-27273042329606L,
					-27273042329660L,
					-27273042329623L,
					-27273042329653L,
					-27273042329623L,
					-27273042329651L,
					-27273042329658L,
					-27273042329657L,
					-27273042329610L,
					-27273042329627L,
					-27273042329624L,
					-27273042329649L,
					-27273042329610L,
					-27273042329611L,
					-27273042329634L,
					-27273042329633L,
					-27273042329622L,
					-27273042329630L,
					-27273042329623L,
					-27273042329641L,
					-27273042329606L,
					-27273042329645L,
					-27273042329620L,
					-27273042329641L,
					-27273042329621L,
					-27273042329630L,
					-27273042329631L,
					-27273042329633L,
					-27273042329608L,
					-27273042329611L,
					-27273042329620L,
					-27273042329641L,
					-27273042329620L,
					-27273042329651L,
					-27273042329623L,
					-27273042329651L,
					-27273042329623L,
					-27273042329641L,
					-27273042329621L,
					-27273042329662L,
					-27273042329621L,
					-27273042329630L,
					-27273042329622L,
					-27273042329630L,
					-27273042329622L,
					-27273042329662L
				}, 0L, 0L, PowerState2.Value0, true, false)
			},
			new GeometryPoint(-27273042329620L, -27273042329653L),
			new GeometryPoint(-27273042329623L, -27273042329646L));
		// The mode is set after construction and before CreatePaths, so whatever it changes is
		// already in place when the paths are produced.
		geometry.SetPathMode(PathMode.Value1);

		// Position comes from offsetX/offsetY, but size comes from shape.Frame(). For a 120 by 80
		// frame at offset (10, 20), the geometry is laid out over (10, 20) to (130, 100).
		float X = offsetX;
		float Y = offsetY;
		RectangleF rectangle = shape.Frame();
		float width = rectangle.Width;
		rectangle = shape.Frame();
		float height = rectangle.Height;
		RectangleF rect = new RectangleF(X, Y, width, height);
		// The current smoothing mode is kept so it can be put back after the text is drawn.
		SmoothingMode smoothingMode = canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// The pen is created before the outline check, so it exists even when no line is drawn.
		Pen pen = GraphicsHelper.CreateLinePen(shape.Outline());

		GraphicsPath[] paths = geometry.CreatePaths(rect.X, rect.Y, rect.Width, rect.Height);
		int pathCount = paths.Length;

		// With no paths, nothing is drawn, the text included.
		if (pathCount == 0)
		{
			return;
		}
		// Only paths from index 2 onward are stroked, and no path is filled. With exactly three
		// paths, only the third is drawn.
		for (int i = 2; i < pathCount; i++)
		{
			// The outline check runs inside the loop, so when there is no line the loop still runs
			// but draws nothing.
			if (!shape.Outline().IsNoLine())
			{
				canvas.DrawPathSimple(pen, paths[i]);
			}
		}
		// Text is drawn after the paths so it sits over them. Smoothing is restored only after the
		// text, so the text is also drawn with anti-aliasing.
		base.RenderText();
		canvas.SetSmoothingMode(smoothingMode);
	}
}
