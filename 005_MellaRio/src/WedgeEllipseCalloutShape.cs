/*
 * Draws a wedge-ellipse callout on a canvas. The constructor may first mirror the canvas according
 * to the shape's arkt value. Render then either fills and strokes a plain rectangle or builds a
 * PresetShape from two adjust values and draws each path it yields. Both drawing branches end by
 * calling RenderLabel, which places text in a fixed inner part of the shape bounds. Fill is
 * skipped when armc().aefp() is true, and the outline when armd().akwo() is true.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class WedgeEllipseCalloutShape : ShapeBase
{
	internal WedgeEllipseCalloutShape(RenderContext context, float left, float top, ShapeStyle2 style) : base(context, left, top, style)
	{
		// With W and H taken from armz(), case 3 maps a point (x,y) to (W-x, H-y), case 4 to (W-x,
		// y) and case 2 to (x, H-y). Any other arkt value leaves the canvas untransformed.
		switch (ShapeModel.arkt)
		{
		case 3:
			Canvas.__n6b86b273ff34fce19d6b804e(new Matrix(-1f, 0f, 0f, -1f, ShapeModel.armz().Width, ShapeModel.armz().Height));
			break;
		case 4:
			Canvas.__n6b86b273ff34fce19d6b804e(new Matrix(-1f, 0f, 0f, 1f, ShapeModel.armz().Width, 0f));
			break;
		case 2:
			Canvas.__n6b86b273ff34fce19d6b804e(new Matrix(1f, 0f, 0f, -1f, 0f, ShapeModel.armz().Height));
			break;
		}
	}

	internal override void Render()
	{
		int key = 16;
		long adjust1 = 0L;
		long adjust2 = 0L;
		// When arlg is null, the defaults -20833 and 62500 are used and the rectangle test below
		// is skipped, so the preset geometry is always built.
		if (ShapeModel.arlg == null)
		{
			adjust1 = -20833L;
			adjust2 = 62500L;
		}
		else
		{
			// Without entries in mld the same defaults apply, but the rectangle test still runs.
			if (ShapeModel.arlg.mld.Count <= 0)
			{
				adjust1 = -20833L;
				adjust2 = 62500L;
			}
			else
			{
				// The two adjusts are the first two mld entries, converted to long.
				adjust1 = Convert.ToInt64(ShapeModel.arlg.mld[0]);
				adjust2 = Convert.ToInt64(ShapeModel.arlg.mld[1]);
			}
			// Each reach is half the size plus the absolute adjust as a fraction of 100000 of that
			// size, so the sign of an adjust does not matter. With the defaults on a 200 by 100
			// shape, reachX = 100 + 200*0.20833 ≈ 141.7 and reachY = 50 + 100*0.625 = 112.5.
			float reachX = ShapeModel.arlu() / 2f + ShapeModel.arlu() * Math.Abs(adjust1 / 100000f);
			float reachY = ShapeModel.arlv() / 2f + ShapeModel.arlv() * Math.Abs(adjust2 / 100000f);
			// Only when both reaches fit inside the shape size is a plain rectangle drawn and the
			// preset skipped. In the 200 by 100 example, reachY 112.5 exceeds 100, so the callout
			// path is drawn.
			if (reachX <= ShapeModel.arlu() && reachY <= ShapeModel.arlv())
			{
				if (!ShapeModel.armc().aefp())
				{
					// The fill brush is built against the same rectangle path that is then filled
					// at arlx/arly with size arlu/arlv.
					GraphicsPath rectanglePath = new GraphicsPath();
					rectanglePath.AddRectangle(new RectangleF(ShapeModel.arlx(), ShapeModel.arly(), ShapeModel.arlu(), ShapeModel.arlv()));
					Brush fillBrush = DrawingHelper2.otf(ShapeModel.armc(), rectanglePath);
					Canvas.__n5feceb66ffc86f38d952786c(fillBrush, ShapeModel.arlx(), ShapeModel.arly(), ShapeModel.arlu(), ShapeModel.arlv());
				}
				if (!ShapeModel.armd().akwo())
				{
					Pen outlinePen = DrawingHelper2.otf(ShapeModel.armd());
					Canvas.__n5feceb66ffc86f38d952786c(outlinePen, ShapeModel.arlx(), ShapeModel.arly(), ShapeModel.arlu(), ShapeModel.arlv());
				}
				RenderLabel();
				return;
			}
		}

		// The preset's two adjust entries carry the chosen adjust1 and adjust2.
		DataRange[] adjustValues = new DataRange[]
		{
			new DataRange(RecordTableEnumerator.b("", key), adjust1),
			new DataRange(RecordTableEnumerator.b("", key), adjust2)
		};
		// Formula guides of multiply/divide, add/subtract, arctangent, cosine, sine and if-else
		// kinds. Their operand values are passed to each AxisSegment unchanged; only the last four
		// set the final flag to true.
		AxisSegment[] guides = new AxisSegment[]
		{
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.MultiplyDivide, -27273042329612L, -27273042329603L, 1L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.MultiplyDivide, -27273042329613L, -27273042329602L, 1L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.ArcTan, -27273042329616L, -27273042329617L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329618L, 660000L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329618L, 0L, 660000L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.Cosine, -27273042329640L, -27273042329619L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.Sine, -27273042329641L, -27273042329619L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329606L, -27273042329621L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329607L, -27273042329622L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.Cosine, -27273042329640L, -27273042329620L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.Sine, -27273042329641L, -27273042329620L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329606L, -27273042329625L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329607L, -27273042329626L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.ArcTan, -27273042329621L, -27273042329622L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.ArcTan, -27273042329625L, -27273042329626L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329630L, 0L, -27273042329629L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329631L, 21600000L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.IfElse, -27273042329631L, -27273042329631L, -27273042329632L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.Cosine, -27273042329640L, 2700000L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.Sine, -27273042329641L, 2700000L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329606L, 0L, -27273042329634L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329606L, -27273042329634L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329607L, 0L, -27273042329635L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.AddSubtract, -27273042329607L, -27273042329635L, 0L, false),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new AxisSegment(RecordTableEnumerator.b("", key), AxisKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
		};
		// Eight connection entries of three values each, given to PresetShape as they stand.
		PathSegment[] connections = new PathSegment[]
		{
			new PathSegment(-27273042329606L, -27273042329609L, -27273042329642L),
			new PathSegment(-27273042329636L, -27273042329638L, -27273042329642L),
			new PathSegment(-27273042329636L, -27273042329639L, -27273042329643L),
			new PathSegment(-27273042329606L, -27273042329611L, -27273042329643L),
			new PathSegment(-27273042329637L, -27273042329639L, -27273042329643L),
			new PathSegment(-27273042329610L, -27273042329607L, 0L),
			new PathSegment(-27273042329637L, -27273042329638L, -27273042329642L),
			new PathSegment(-27273042329614L, -27273042329615L, -27273042329618L)
		};
		// One handle, whose two ranges both span -2147483647 to 2147483647.
		GuideTemplate[] handles = new GuideTemplate[]
		{
			new GuideTemplate(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L)
		};
		// Only the first three of the four command slots are set; the fourth keeps the enum's
		// default value.
		PathCommand[] commands = new PathCommand[4];
		commands[0] = PathCommand.MoveTo;
		commands[1] = PathCommand.LineTo;
		commands[2] = PathCommand.ArcTo;
		// A single path combines the commands with eight operand values.
		PathBuilder2[] paths = new PathBuilder2[]
		{
			new PathBuilder2(commands, new long[] { -27273042329614L, -27273042329615L, -27273042329623L, -27273042329624L, -27273042329640L, -27273042329641L, -27273042329629L, -27273042329633L }, 0L, 0L, ShadowStyle.Normal, true, true)
		};
		PresetShape shape = new PresetShape(adjustValues, guides, connections, handles, paths, new GuideHandle(-27273042329636L, -27273042329638L), new GuideHandle(-27273042329637L, -27273042329639L));
		// bbhd runs on the new shape before its paths are requested from GetGraphicsPaths.
		shape.bbhd(default(ChartLayout2));

		// The drawing rectangle takes its position from hdp and hdq and its size from armb().
		RectangleF bounds = new RectangleF(hdp, hdq, ShapeModel.armb().Width, ShapeModel.armb().Height);
		// The current smoothing mode is saved so it can be put back after the label is drawn,
		// since antialiasing is switched on for the curved paths.
		SmoothingMode previousMode = Canvas.__n8527a891e224136950ff32ca();
		Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		// One pen is created before the loop and reused for every path.
		Pen pen = DrawingHelper2.otf(ShapeModel.armd());
		GraphicsPath[] shapePaths = shape.GetGraphicsPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// With no paths, the method returns before drawing the label.
		if (shapePaths.Length == 0)
		{
			return;
		}
		for (int index = 0; index < shapePaths.Length; index++)
		{
			if (!ShapeModel.armc().aefp())
			{
				// A new brush is made for each path because it is built against that path.
				Brush brush = DrawingHelper2.otf(ShapeModel.armc(), shapePaths[index]);
				Canvas.__n5feceb66ffc86f38d952786c(brush, shapePaths[index]);
			}
			if (!ShapeModel.armd().akwo())
			{
				Canvas.__n5feceb66ffc86f38d952786c(pen, shapePaths[index]);
			}
		}
		RenderLabel();
		Canvas.__n5feceb66ffc86f38d952786c(previousMode);
	}

	internal override void RenderLabel()
	{
		RectangleF bounds = ShapeModel.armb();
		// The text area starts at 17% and 21% into the bounds and covers 65% by 60% of them. For
		// bounds (0,0,200,100) this gives (34,21,130,60).
		RectangleF textRect = new RectangleF(bounds.X + bounds.Width * 0.17f, bounds.Y + bounds.Height * 0.21f, bounds.Width * 0.65f, bounds.Height * 0.6f);
		if (!ShapeModel.armd().akwo())
		{
			// When an outline is drawn, the area shrinks by half the akwu() width on each side. A
			// width of 2 turns (34,21,130,60) into (35,22,128,58).
			textRect.Inflate(-(ShapeModel.armd().akwu() / 2f), -(ShapeModel.armd().akwu() / 2f));
		}
		float indent = DrawingHelper2.otf(ShapeModel.arme());
		ShapeKind2 alignment = ShapeModel.armg();
		// For Left or Distributed alignment the indent shifts the area right and keeps its width.
		// For the zero value or Right it narrows the area from the right. Other alignments ignore
		// the indent.
		if (alignment == ShapeKind2.Left || alignment == ShapeKind2.Distributed)
		{
			textRect.X += indent;
		}
		else if (alignment == 0 || alignment == ShapeKind2.Right)
		{
			textRect.Width -= indent;
		}
		// The arlo() offsets move the finished area without changing its size.
		textRect.X += (float)ShapeModel.arlo().aefe();
		textRect.Y += (float)ShapeModel.arlo().aefg();
		// The actual text drawing is handed to the helper together with the computed area and the
		// shape's text settings.
		DrawingHelper2.otf(Canvas, ShapeModel, textRect, ShapeModel.armq(), ShapeModel.armk(), ShapeModel.arme(), ShapeModel.armf(), ShapeModel.armg(), ShapeModel.armi());
	}
}
