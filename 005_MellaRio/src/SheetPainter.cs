/*
 * Draws a shape from a fixed geometry description rather than from a hand-built path. The
 * description holds one adjustment value, a chain of guide formulas, eight connection sites, one
 * GeometryRecord and a fill record whose twelve commands form three figures, each begun by MoveTo
 * and ended by Close. Paths are built over a box at (guo, gup) sized by AppState.apqr(), then each
 * path is filled and stroked with anti-aliasing on. The smoothing mode read at the start is passed
 * back to Painter at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
class SheetPainter : ShapeBase
{
	internal SheetPainter(RenderContext3 A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// The adjustment is lsm[0] converted to a long, or 18750 when AppState.appw is null or its
		// list is empty. It is the only value in the RecordGroup below.
		long num = 0L;
		if (AppState.appw != null)
		{
			if (AppState.appw.lsm.Count > 0)
			{
				num = Convert.ToInt64(AppState.appw.lsm[0]);
			}
			else
			{
				num = 18750L;
			}
		}
		else
		{
			num = 18750L;
		}
		// The same operand constants recur across the formulas, connection sites, GeometryRecord,
		// fill coordinates and both Dimensions. Editing one occurrence breaks its match with the
		// others.
		ShapeGeometry shapeGeometry = new ShapeGeometry(new RecordGroup[] { new RecordGroup("", num) }, new Formula2[] { new Formula2("", GuideOperation.Pin, 0, 27273042316901L, 50000, false), new Formula2("", GuideOperation.MultiplyDivide, -27273042329604L, -27273042329612L, 100000, false), new Formula2("", GuideOperation.AddSubtract, -27273042329644L, 0, -27273042329613L, false), new Formula2("", GuideOperation.AddSubtract, -27273042329645L, 0, -27273042329613L, false), new Formula2("", GuideOperation.ArcTangent, -27273042329602L, -27273042329603L, 0, false), new Formula2("", GuideOperation.Cosine, -27273042329615L, -27273042329616L, 0, false), new Formula2("", GuideOperation.Sine, -27273042329614L, -27273042329616L, 0, false), new Formula2("", GuideOperation.Modulus, -27273042329617L, -27273042329618L, 0, false), new Formula2("", GuideOperation.MultiplyDivide, -27273042329614L, -27273042329615L, -27273042329619L, false), new Formula2("", GuideOperation.MultiplyDivide, -27273042329613L, 1, 2, false), new Formula2("", GuideOperation.ArcTangent, -27273042329620L, -27273042329621L, 0, false), new Formula2("", GuideOperation.MultiplyDivide, -27273042329622L, 2, 1, false), new Formula2("", GuideOperation.AddSubtract, -10800000L, -27273042329623L, 0, false), new Formula2("", GuideOperation.ArcTangent, -27273042329602L, -27273042329603L, 0, false), new Formula2("", GuideOperation.AddSubtract, -27273042329625L, 0, -27273042329622L, false), new Formula2("", GuideOperation.AddSubtract, -27273042329626L, 0, -27273042329646L, false), new Formula2("", GuideOperation.Cosine, -27273042329615L, -27273042329626L, 0, false), new Formula2("", GuideOperation.Sine, -27273042329614L, -27273042329626L, 0, false), new Formula2("", GuideOperation.Modulus, -27273042329628L, -27273042329629L, 0, false), new Formula2("", GuideOperation.MultiplyDivide, -27273042329614L, -27273042329615L, -27273042329630L, false), new Formula2("", GuideOperation.Cosine, -27273042329631L, -27273042329626L, 0, false), new Formula2("", GuideOperation.Sine, -27273042329631L, -27273042329626L, 0, false), new Formula2("", GuideOperation.AddSubtract, -27273042329606L, -27273042329632L, 0, false), new Formula2("", GuideOperation.AddSubtract, -27273042329607L, -27273042329633L, 0, false), new Formula2("", GuideOperation.AddSubtract, -27273042329606L, 0, -27273042329632L, false), new Formula2("", GuideOperation.AddSubtract, -27273042329607L, 0, -27273042329633L, false), new Formula2("", GuideOperation.Cosine, -27273042329644L, 2700000, 0, false), new Formula2("", GuideOperation.Sine, -27273042329645L, 2700000, 0, false), new Formula2("", GuideOperation.AddSubtract, -27273042329606L, 0, -27273042329638L, false), new Formula2("", GuideOperation.AddSubtract, -27273042329606L, -27273042329638L, 0, false), new Formula2("", GuideOperation.AddSubtract, -27273042329607L, 0, -27273042329639L, false), new Formula2("", GuideOperation.AddSubtract, -27273042329607L, -27273042329639L, 0, false), new Formula2("", GuideOperation.MultiplyDivide, -27273042329602L, 1, 2, true), new Formula2("", GuideOperation.MultiplyDivide, -27273042329603L, 1, 2, true), new Formula2("", GuideOperation.MultiplyDivide, -27273042329601L, 1, 2, true), new Formula2("", GuideOperation.MultiplyDivide, -27273042329601L, 3, 4, true), new Formula2("", GuideOperation.MultiplyDivide, -27273042329601L, 1, 4, true) }, new ConnectionSite[] { new ConnectionSite(-27273042329606L, -27273042329609L, -27273042329647L), new ConnectionSite(-27273042329640L, -27273042329642L, -27273042329647L), new ConnectionSite(-27273042329608L, -27273042329607L, -27273042329646L), new ConnectionSite(-27273042329640L, -27273042329643L, -27273042329648L), new ConnectionSite(-27273042329606L, -27273042329611L, -27273042329648L), new ConnectionSite(-27273042329641L, -27273042329643L, -27273042329648L), new ConnectionSite(-27273042329610L, -27273042329607L, 0), new ConnectionSite(-27273042329641L, -27273042329642L, -27273042329647L) }, new GeometryRecord[] { new GeometryRecord(true, 27273042316901L, 0, 50000, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329607L) }, new FillRecord[] { new FillRecord(new LineStyle5[] { LineStyle5.MoveTo, LineStyle5.ArcTo, LineStyle5.ArcTo, LineStyle5.ArcTo, LineStyle5.ArcTo, LineStyle5.Close, LineStyle5.MoveTo, LineStyle5.ArcTo, LineStyle5.Close, LineStyle5.MoveTo, LineStyle5.ArcTo, LineStyle5.Close }, new long[] { -27273042329608L, -27273042329607L, -27273042329644L, -27273042329645L, -27273042329646L, -27273042329648L, -27273042329644L, -27273042329645L, -27273042329647L, -27273042329648L, -27273042329644L, -27273042329645L, 0L, -27273042329648L, -27273042329644L, -27273042329645L, -27273042329648L, -27273042329648L, -27273042329634L, -27273042329635L, -27273042329614L, -27273042329615L, -27273042329626L, -27273042329624L, -27273042329636L, -27273042329637L, -27273042329614L, -27273042329615L, -27273042329627L, -27273042329624L }, 0L, 0L, FillMode3.Normal, true, true) }, new Dimensions(-27273042329640L, -27273042329642L), new Dimensions(-27273042329641L, -27273042329643L));
		// The geometry is prepared with LayoutMode.Default before any paths are requested from it.
		shapeGeometry.azih(LayoutMode.Default);
		float single = this.guo;
		float single1 = this.gup;
		float width = AppState.apqr().Width;
		float height = AppState.apqr().Height;
		// The box takes its position from guo and gup but its size from AppState.apqr().
		RectangleF rectangleF = new RectangleF(single, single1, width, height);
		// The current smoothing mode is kept in num2 so the closing call can hand it back.
		SmoothingMode num2 = Painter.__n8527a891e224136950ff32ca();
		Painter.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		// One pen serves every path, while a brush is made per path because CreatePathBrush is
		// given that path.
		Pen pen1 = DrawingHelper.CreatePen(AppState.apqt());
		GraphicsPath[] graphicsPathArray1 = shapeGeometry.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		int length = graphicsPathArray1.Length;
		// Everything below, including the base call and handing back num2, runs only when at least
		// one path was built.
		if (length == 0)
		{
			return;
		}
		for (int i = 0; i < length; i++)
		{
			// Each path is filled before it is stroked, so its outline lies over its fill. acru()
			// returning true on AppState.apqs() skips the fill. ajfp() returning true on
			// AppState.apqt() skips the stroke.
			if (!AppState.apqs().acru())
			{
				Painter.__n5feceb66ffc86f38d952786c(DrawingHelper.CreatePathBrush(AppState.apqs(), graphicsPathArray1[i]), graphicsPathArray1[i]);
			}
			if (!AppState.apqt().ajfp())
			{
				Painter.__n5feceb66ffc86f38d952786c(pen1, graphicsPathArray1[i]);
			}
		}
		// The base step runs after all paths are painted and before the smoothing mode is handed
		// back.
		base.__n6b86b273ff34fce19d6b804e();
		Painter.__n5feceb66ffc86f38d952786c(num2);
	}
}
