/*
 * Draws a shape described as preset geometry data. The constructor installs a mirror transform on
 * the canvas for flip modes 2, 3 and 4, sized from the layout bounds so the mirrored figure lands
 * back in the same area. Paint builds the geometry from one adjust value and turns it into
 * graphics paths sized to the frame at the renderer's offsets. It fills and strokes each path with
 * anti-aliasing, draws the text on top, then sets the earlier smoothing mode back.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShapePainter : ShapeBase
{
	internal PresetShapePainter(IGraphicsCanvas graphics, float left, float top, DrawingShape drawingShape) : base(graphics, left, top, drawingShape)
	{
		switch (shape.flipMode)
		{
		case 2:
		{
			// Mode 2 maps y to height minus y, a vertical mirror: with a layout height of 100, y
			// 20 becomes 80.
			Matrix matrix_2 = new Matrix(1f, 0f, 0f, -1f, 0f, (float)shape.LayoutBounds().Height);
			canvas.SetTransform(matrix_2);
			break;
		}
		case 3:
		{
			// Mode 3 mirrors both axes, so (x, y) becomes (width − x, height − y).
			Matrix matrix_3 = new Matrix(-1f, 0f, 0f, -1f, (float)shape.LayoutBounds().Width, (float)shape.LayoutBounds().Height);
			canvas.SetTransform(matrix_3);
			break;
		}
		case 4:
		{
			// Mode 4 mirrors horizontally only, mapping x to width − x and leaving y unchanged.
			Matrix matrix_4 = new Matrix(-1f, 0f, 0f, 1f, (float)shape.LayoutBounds().Width, 0f);
			canvas.SetTransform(matrix_4);
			break;
		}
		}
	}

	internal override void Paint()
	{
		// The single adjust value comes from the first hyperlink adjust value, or is 100000 when
		// there is no hyperlink or it holds no values.
		long num2 = 0L;
		if (shape.hyperlink != null)
		{
			if (shape.hyperlink.adjustValues.Count > 0)
			{
				num2 = Convert.ToInt64(shape.hyperlink.adjustValues[0]);
			}
			else
			{
				num2 = 100000L;
			}
		}
		else
		{
			num2 = 100000L;
		}
		// The geometry holds the adjust value named adj and a list of named guides. The guides are
		// computed with pin, square root, multiply-divide, add-subtract, add-divide, sine and
		// cosine operators. It also holds eight arcs, one path with a single segment of seven
		// drawing commands and their operands, and two points, all given as the fixed values
		// shown.
		PresetGeometry @class = new PresetGeometry(new GeometryAdjustment[1]
		{
			new GeometryAdjustment("adj", num2)
		}, new GeometryGuide[23]
		{
			new GeometryGuide("a", GuideOperator.Pin, 0L, 27273042316901L, 200000L, false),
			new GeometryGuide("r2", GuideOperator.SquareRoot, 2L, 0L, 0L, false),
			new GeometryGuide("tw", GuideOperator.MultiplyDivide, -27273042329630L, -27273042329613L, 1L, false),
			new GeometryGuide("th", GuideOperator.MultiplyDivide, -27273042329631L, -27273042329613L, 1L, false),
			new GeometryGuide("sw", GuideOperator.MultiplyDivide, -27273042329614L, -27273042329612L, 100000L, false),
			new GeometryGuide("sh", GuideOperator.MultiplyDivide, -27273042329615L, -27273042329612L, 100000L, false),
			new GeometryGuide("dx1", GuideOperator.Cosine, -27273042329616L, 2700000L, 0L, false),
			new GeometryGuide("dy1", GuideOperator.Sine, -27273042329617L, 2700000L, 0L, false),
			new GeometryGuide("x1", GuideOperator.AddSubtract, -27273042329606L, -27273042329618L, 0L, false),
			new GeometryGuide("y1", GuideOperator.AddSubtract, -27273042329607L, 0L, -27273042329619L, false),
			new GeometryGuide("x2", GuideOperator.AddDivide, -27273042329606L, -27273042329620L, 2L, false),
			new GeometryGuide("y2", GuideOperator.AddDivide, -27273042329607L, -27273042329621L, 2L, false),
			new GeometryGuide("idx", GuideOperator.Cosine, -27273042329630L, 2700000L, 0L, false),
			new GeometryGuide("idy", GuideOperator.Sine, -27273042329631L, 2700000L, 0L, false),
			new GeometryGuide("il", GuideOperator.AddSubtract, -27273042329606L, 0L, -27273042329624L, false),
			new GeometryGuide("ir", GuideOperator.AddSubtract, -27273042329606L, -27273042329624L, 0L, false),
			new GeometryGuide("it", GuideOperator.AddSubtract, -27273042329607L, 0L, -27273042329625L, false),
			new GeometryGuide("ib", GuideOperator.AddSubtract, -27273042329607L, -27273042329625L, 0L, false),
			new GeometryGuide("wd2", GuideOperator.MultiplyDivide, -27273042329602L, 1L, 2L, true),
			new GeometryGuide("hd2", GuideOperator.MultiplyDivide, -27273042329603L, 1L, 2L, true),
			new GeometryGuide("cd4", GuideOperator.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new GeometryGuide("cd2", GuideOperator.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new GeometryGuide("3cd4", GuideOperator.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		}, new GeometryArc[8]
		{
			new GeometryArc(-27273042329610L, -27273042329607L, 0L),
			new GeometryArc(-27273042329627L, -27273042329629L, -27273042329632L),
			new GeometryArc(-27273042329606L, -27273042329611L, -27273042329632L),
			new GeometryArc(-27273042329626L, -27273042329629L, -27273042329632L),
			new GeometryArc(-27273042329608L, -27273042329607L, -27273042329633L),
			new GeometryArc(-27273042329626L, -27273042329628L, -27273042329634L),
			new GeometryArc(-27273042329606L, -27273042329609L, -27273042329634L),
			new GeometryArc(-27273042329620L, -27273042329621L, -27273042329634L)
		}, new GeometryPath[1]
		{
			new GeometryPath(false, 27273042316901L, 0L, 200000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L)
		}, new GeometryPathSegment[1]
		{
			new GeometryPathSegment(new DeviceClass[7]
			{
				DeviceClass.Value1,
				DeviceClass.Value3,
				DeviceClass.Value4,
				DeviceClass.Value4,
				DeviceClass.Value3,
				DeviceClass.Value3,
				DeviceClass.Value0
			}, new long[22]
			{
				-27273042329608L,
				-27273042329607L,
				-27273042329630L,
				-27273042329631L,
				-27273042329633L,
				-27273042329632L,
				-27273042329622L,
				-27273042329609L,
				-27273042329620L,
				-27273042329621L,
				-27273042329610L,
				-27273042329623L,
				-27273042329610L,
				-27273042329607L,
				-27273042329630L,
				-27273042329631L,
				0L,
				-27273042329632L,
				-27273042329630L,
				-27273042329631L,
				-27273042329632L,
				-27273042329632L
			}, 0L, 0L, PowerState2.Value1, true, true)
		}, new GeometryPoint(-27273042329626L, -27273042329628L), new GeometryPoint(-27273042329627L, -27273042329629L));
		@class.SetPathMode(PathMode.Value1);
		float x = offsetX;
		float y = offsetY;
		float width = shape.Frame().Width;
		float height = shape.Frame().Height;
		RectangleF rect = new RectangleF(x, y, width, height);
		// The current smoothing mode is saved here so it can be set back after the text is drawn.
		SmoothingMode smoothingMode = canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// One pen, built from the outline, is shared by the stroke of every path.
		Pen pen = GraphicsHelper.CreateLinePen(shape.Outline());
		// Paths are built at the offset origin using the frame's width and height.
		GraphicsPath[] array = @class.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
		int num3 = array.Length;
		// With no paths, nothing is filled, stroked or written.
		if (num3 == 0)
		{
			return;
		}
		for (int i = 0; i < num3; i++)
		{
			// Each path gets its own brush because the fill helper is given that path.
			if (!shape.TextBody().IsNone())
			{
				Brush brush = GraphicsHelper.CreatePathFillBrush(shape.TextBody(), array[i]);
				canvas.FillPath(brush, array[i]);
			}
			if (!shape.Outline().IsNone())
			{
				canvas.DrawPathSimple(pen, array[i]);
			}
		}
		// Text is drawn last so it sits above the fill and the outline.
		base.DrawText();
		canvas.SetSmoothingMode(smoothingMode);
	}
}
