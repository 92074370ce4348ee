/*
 * Draws a curved arrow from a preset geometry description. Three adjustment values are gathered
 * and combined with fixed tables of guides, arcs, paths and path segments into a PresetGeometry.
 * That geometry returns GraphicsPath objects for a rectangle with the frame's size. Each path is
 * filled and outlined on interface83_0 with anti-aliasing on, subject to the fill and outline
 * checks, and then base.DrawContent() runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CurvedArrowShape : ShapeBase
{
	internal CurvedArrowShape(IGraphicsCanvas canvas, float originX, float originY, DrawingShape shape)
		: base(canvas, originX, originY, shape)
	{
	}

	internal override void DrawShape()
	{
		// These become the geometry's adjustments named adj1, adj2 and adj3.
		long adj1 = 0L;
		long adj2 = 0L;
		long adj3 = 0L;
		// Values pass through as whole numbers with no float_2 scaling, and the defaults are
		// 25000, 50000 and 25000. Three values are read only when all three are present.
		if (class1065_0.hyperlink != null)
		{
			// With fewer than three values, every adjustment takes its default, so a list of
			// [30000, 60000] still yields 25000, 50000 and 25000.
			if (class1065_0.hyperlink.arrayList_0.Count > 2)
			{
				adj1 = Convert.ToInt64(class1065_0.hyperlink.arrayList_0[0]);
				adj2 = Convert.ToInt64(class1065_0.hyperlink.arrayList_0[1]);
				adj3 = Convert.ToInt64(class1065_0.hyperlink.arrayList_0[2]);
			}
			else
			{
				adj1 = 25000L;
				adj2 = 50000L;
				adj3 = 25000L;
			}
		}
		else
		{
			adj1 = 25000L;
			adj2 = 50000L;
			adj3 = 25000L;
		}
		// Each of the 45 guides pairs a name with an operator cast from an integer, three long
		// operands and a flag, which is true only for the last four (wd2, 3cd4, cd4, cd2). The
		// third path segment's long codes repeat the second segment's first eleven, then the first
		// segment's last eight, then its first ten. Those shared runs have to be edited together
		// to stay matched.
		PresetGeometry geometry = new PresetGeometry(new GeometryAdjustment[3]
		{
			new GeometryAdjustment("adj1", adj1),
			new GeometryAdjustment("adj2", adj2),
			new GeometryAdjustment("adj3", adj3)
		}, new GeometryGuide[45]
		{
			new GeometryGuide("maxAdj2", (GuideOperator)0, 50000L, -27273042329602L, -27273042329604L, false),
			new GeometryGuide("a2", (GuideOperator)11, 0L, 27273042316902L, -27273042329612L, false),
			new GeometryGuide("a1", (GuideOperator)11, 0L, 27273042316901L, 100000L, false),
			new GeometryGuide("th", (GuideOperator)0, -27273042329604L, -27273042329614L, 100000L, false),
			new GeometryGuide("aw", (GuideOperator)0, -27273042329604L, -27273042329613L, 100000L, false),
			new GeometryGuide("q1", (GuideOperator)2, -27273042329615L, -27273042329616L, 4L, false),
			new GeometryGuide("wR", (GuideOperator)1, -27273042329653L, 0L, -27273042329617L, false),
			new GeometryGuide("q7", (GuideOperator)0, -27273042329618L, 2L, 1L, false),
			new GeometryGuide("q8", (GuideOperator)0, -27273042329619L, -27273042329619L, 1L, false),
			new GeometryGuide("q9", (GuideOperator)0, -27273042329615L, -27273042329615L, 1L, false),
			new GeometryGuide("q10", (GuideOperator)1, -27273042329620L, 0L, -27273042329621L, false),
			new GeometryGuide("q11", (GuideOperator)14, -27273042329622L, 0L, 0L, false),
			new GeometryGuide("idy", (GuideOperator)0, -27273042329623L, -27273042329603L, -27273042329619L, false),
			new GeometryGuide("maxAdj3", (GuideOperator)0, 100000L, -27273042329624L, -27273042329604L, false),
			new GeometryGuide("a3", (GuideOperator)11, 0L, 27273042316903L, -27273042329625L, false),
			new GeometryGuide("ah", (GuideOperator)0, -27273042329604L, 27273042316903L, 100000L, false),
			new GeometryGuide("x3", (GuideOperator)1, -27273042329618L, -27273042329615L, 0L, false),
			new GeometryGuide("q2", (GuideOperator)0, -27273042329603L, -27273042329603L, 1L, false),
			new GeometryGuide("q3", (GuideOperator)0, -27273042329627L, -27273042329627L, 1L, false),
			new GeometryGuide("q4", (GuideOperator)1, -27273042329629L, 0L, -27273042329630L, false),
			new GeometryGuide("q5", (GuideOperator)14, -27273042329631L, 0L, 0L, false),
			new GeometryGuide("dx", (GuideOperator)0, -27273042329632L, -27273042329618L, -27273042329603L, false),
			new GeometryGuide("x5", (GuideOperator)1, -27273042329618L, -27273042329633L, 0L, false),
			new GeometryGuide("x7", (GuideOperator)1, -27273042329628L, -27273042329633L, 0L, false),
			new GeometryGuide("q6", (GuideOperator)1, -27273042329616L, 0L, -27273042329615L, false),
			new GeometryGuide("dh", (GuideOperator)0, -27273042329636L, 1L, 2L, false),
			new GeometryGuide("x4", (GuideOperator)1, -27273042329634L, 0L, -27273042329637L, false),
			new GeometryGuide("x8", (GuideOperator)1, -27273042329635L, -27273042329637L, 0L, false),
			new GeometryGuide("aw2", (GuideOperator)0, -27273042329616L, 1L, 2L, false),
			new GeometryGuide("x6", (GuideOperator)1, -27273042329610L, 0L, -27273042329640L, false),
			new GeometryGuide("y1", (GuideOperator)1, -27273042329611L, 0L, -27273042329627L, false),
			new GeometryGuide("swAng", (GuideOperator)5, -27273042329627L, -27273042329633L, 0L, false),
			new GeometryGuide("mswAng", (GuideOperator)1, 0L, 0L, -27273042329643L, false),
			new GeometryGuide("iy", (GuideOperator)1, -27273042329611L, 0L, -27273042329624L, false),
			new GeometryGuide("ix", (GuideOperator)2, -27273042329618L, -27273042329628L, 2L, false),
			new GeometryGuide("q12", (GuideOperator)0, -27273042329615L, 1L, 2L, false),
			new GeometryGuide("dang2", (GuideOperator)5, -27273042329624L, -27273042329647L, 0L, false),
			new GeometryGuide("stAng", (GuideOperator)1, -27273042329654L, -27273042329643L, 0L, false),
			new GeometryGuide("stAng2", (GuideOperator)1, -27273042329654L, 0L, -27273042329648L, false),
			new GeometryGuide("swAng2", (GuideOperator)1, -27273042329648L, 0L, -27273042329655L, false),
			new GeometryGuide("swAng3", (GuideOperator)1, -27273042329655L, -27273042329648L, 0L, false),
			new GeometryGuide("wd2", (GuideOperator)0, -27273042329602L, 1L, 2L, true),
			new GeometryGuide("3cd4", (GuideOperator)0, -27273042329601L, 3L, 4L, true),
			new GeometryGuide("cd4", (GuideOperator)0, -27273042329601L, 1L, 4L, true),
			new GeometryGuide("cd2", (GuideOperator)0, -27273042329601L, 1L, 2L, true)
		}, new GeometryArc[5]
		{
			new GeometryArc(-27273042329646L, -27273042329609L, -27273042329654L),
			new GeometryArc(-27273042329647L, -27273042329611L, -27273042329655L),
			new GeometryArc(-27273042329638L, -27273042329642L, -27273042329655L),
			new GeometryArc(-27273042329641L, -27273042329611L, -27273042329655L),
			new GeometryArc(-27273042329639L, -27273042329642L, 0L)
		}, new GeometryPath[3]
		{
			new GeometryPath(false, 27273042316901L, 0L, 27273042316902L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329635L, -27273042329642L),
			new GeometryPath(false, 27273042316902L, 0L, -27273042329612L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329638L, -27273042329611L),
			new GeometryPath(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316903L, 0L, -27273042329625L, -27273042329610L, -27273042329642L)
		}, new GeometryPathSegment[3]
		{
			new GeometryPathSegment(new DeviceClass[8]
			{
				DeviceClass.Value1,
				DeviceClass.Value2,
				DeviceClass.Value2,
				DeviceClass.Value3,
				DeviceClass.Value2,
				DeviceClass.Value3,
				DeviceClass.Value2,
				DeviceClass.Value0
			}, new long[18]
			{
				-27273042329641L,
				-27273042329611L,
				-27273042329638L,
				-27273042329642L,
				-27273042329634L,
				-27273042329642L,
				-27273042329618L,
				-27273042329603L,
				-27273042329649L,
				-27273042329644L,
				-27273042329628L,
				-27273042329609L,
				-27273042329618L,
				-27273042329603L,
				-27273042329654L,
				-27273042329643L,
				-27273042329639L,
				-27273042329642L
			}, 0L, 0L, PowerState2.Value1, false, false),
			new GeometryPathSegment(new DeviceClass[5]
			{
				DeviceClass.Value1,
				DeviceClass.Value3,
				DeviceClass.Value2,
				DeviceClass.Value3,
				DeviceClass.Value0
			}, new long[12]
			{
				-27273042329646L,
				-27273042329645L,
				-27273042329618L,
				-27273042329603L,
				-27273042329650L,
				-27273042329651L,
				-27273042329608L,
				-27273042329611L,
				-27273042329618L,
				-27273042329603L,
				-27273042329656L,
				-27273042329652L
			}, 0L, 0L, PowerState2.Value5, false, false),
			new GeometryPathSegment(new DeviceClass[11]
			{
				DeviceClass.Value1,
				DeviceClass.Value3,
				DeviceClass.Value2,
				DeviceClass.Value3,
				DeviceClass.Value2,
				DeviceClass.Value3,
				DeviceClass.Value2,
				DeviceClass.Value2,
				DeviceClass.Value2,
				DeviceClass.Value2,
				DeviceClass.Value3
			}, new long[30]
			{
				-27273042329646L,
				-27273042329645L,
				-27273042329618L,
				-27273042329603L,
				-27273042329650L,
				-27273042329651L,
				-27273042329608L,
				-27273042329611L,
				-27273042329618L,
				-27273042329603L,
				-27273042329656L,
				-27273042329655L,
				-27273042329628L,
				-27273042329609L,
				-27273042329618L,
				-27273042329603L,
				-27273042329654L,
				-27273042329643L,
				-27273042329639L,
				-27273042329642L,
				-27273042329641L,
				-27273042329611L,
				-27273042329638L,
				-27273042329642L,
				-27273042329634L,
				-27273042329642L,
				-27273042329618L,
				-27273042329603L,
				-27273042329649L,
				-27273042329644L
			}, 0L, 0L, PowerState2.Value0, true, false)
		}, new GeometryPoint(-27273042329608L, -27273042329609L), new GeometryPoint(-27273042329610L, -27273042329611L));
		// Runs on the geometry before method_2 turns it into paths.
		geometry.method_1(PathMode.const_1);
		float left = float_4;
		float top = float_5;
		RectangleF frame = class1065_0.Frame();
		float width = frame.Width;
		frame = class1065_0.Frame();
		// The origin comes from float_4 and float_5, and only the size comes from Frame(). With
		// those at 10 and 20 and a 120 by 80 frame, bounds is (10,20,120,80) whatever the frame's
		// own position.
		RectangleF bounds = new RectangleF(left, top, width, frame.Height);
		// The current mode is saved so it can replace the AntiAlias setting after drawing.
		SmoothingMode smoothingMode = interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		// One pen, built from the outline settings, serves every path in the loop.
		Pen pen = GraphicsHelper.CreateLinePen(class1065_0.Outline());
		// The bounds go in as separate numbers, and each element of the returned array is drawn on
		// its own.
		GraphicsPath[] paths = geometry.method_2(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int pathCount = paths.Length;
		// With no paths, both the loop and the base content drawing are skipped.
		if (pathCount != 0)
		{
			for (int i = 0; i < pathCount; i++)
			{
				// A new brush is made for each path because CreatePathFillBrush takes the path as
				// an argument. The fill goes on before the outline, so the stroke is painted over
				// it.
				if (!class1065_0.TextBody().method_1())
				{
					Brush brush = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), paths[i]);
					interface83_0.FillPath(brush, paths[i]);
				}
				// The same Outline().method_3() test that ChevronShape uses for its text inset
				// decides whether each path gets a stroke.
				if (!class1065_0.Outline().method_3())
				{
					interface83_0.DrawPathSimple(pen, paths[i]);
				}
			}
			// This runs once, after every path is painted, so the content lands over the filled
			// shape.
			base.DrawContent();
			interface83_0.SetSmoothingMode(smoothingMode);
		}
	}
}
