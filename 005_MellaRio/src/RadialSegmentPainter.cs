/*
 * Paints a shape whose geometry is given as tables. Three adjustment values, 45 guide entries,
 * five ColorStop entries, three AdjustHandle entries and three path definitions are passed to a
 * FormulaContext. RenderShapes resolves them against the shape's bounds and returns GraphicsPaths.
 * Each returned path is filled with the shape's fill and stroked with its line, and then the base
 * class draws the text. The adjustments come from the transform only when it holds at least three
 * values, and every table is rebuilt on each Draw call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class RadialSegmentPainter : ShapeBase2
{
	internal RadialSegmentPainter(RenderContext2 context, float left, float top, ShapeFrame frame) : base(context, left, top, frame)
	{
	}

	internal override void Draw()
	{
		long adjust1 = 0L;
		long adjust2 = 0L;
		long adjust3 = 0L;
		// A missing list, or one with one or two values, keeps all three defaults of 25000, 50000
		// and 25000. Only a list of three or more is read, and only its first three entries are
		// used.
		if (this.transform.Adjustments == null)
		{
			adjust1 = 25000L;
			adjust2 = 50000L;
			adjust3 = 25000L;
		}
		else if (this.transform.Adjustments.Values.Count <= 2)
		{
			adjust1 = 25000L;
			adjust2 = 50000L;
			adjust3 = 25000L;
		}
		else
		{
			adjust1 = Convert.ToInt64(this.transform.Adjustments.Values[0]);
			adjust2 = Convert.ToInt64(this.transform.Adjustments.Values[1]);
			adjust3 = Convert.ToInt64(this.transform.Adjustments.Values[2]);
		}
		int key = 4;
		// The adjustment values are wrapped in the order they were read, so index 0 carries the
		// first adjustment.
		ChartSeriesValue[] adjustValues = new ChartSeriesValue[3];
		adjustValues[0] = new ChartSeriesValue(RecordTableEnumerator.b("", key), adjust1);
		adjustValues[1] = new ChartSeriesValue(RecordTableEnumerator.b("", key), adjust2);
		adjustValues[2] = new ChartSeriesValue(RecordTableEnumerator.b("", key), adjust3);
		// Each guide pairs an operator with three operands. The large operands are passed to
		// FormulaContext exactly as written, while small constants such as 1, 2, 4 and 100000
		// appear directly.
		DataPoint2[] guides = new DataPoint2[45];
		guides[0] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false);
		// The operands of the three Pin guides here and at index 14 reappear in the three
		// AdjustHandle entries below.
		guides[1] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.Pin, 0L, 27273042316902L, -27273042329612L, false);
		guides[2] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.Pin, 0L, 27273042316901L, -27273042329613L, false);
		guides[3] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false);
		guides[4] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false);
		guides[5] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddDivide, -27273042329615L, -27273042329616L, 4L, false);
		guides[6] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329653L, 0L, -27273042329617L, false);
		guides[7] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329618L, 2L, 1L, false);
		guides[8] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329619L, -27273042329619L, 1L, false);
		guides[9] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329615L, -27273042329615L, 1L, false);
		guides[10] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329620L, 0L, -27273042329621L, false);
		// SquareRoot entries, like ArcTan entries later, leave their unused operand slots at 0.
		guides[11] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.SquareRoot, -27273042329622L, 0L, 0L, false);
		guides[12] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329623L, -27273042329602L, -27273042329619L, false);
		guides[13] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, 100000L, -27273042329624L, -27273042329604L, false);
		guides[14] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.Pin, 0L, 27273042316903L, -27273042329625L, false);
		guides[15] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329604L, -27273042329626L, 100000L, false);
		guides[16] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329618L, -27273042329615L, 0L, false);
		guides[17] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329602L, -27273042329602L, 1L, false);
		guides[18] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329627L, -27273042329627L, 1L, false);
		guides[19] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329629L, 0L, -27273042329630L, false);
		guides[20] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.SquareRoot, -27273042329631L, 0L, 0L, false);
		guides[21] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329632L, -27273042329618L, -27273042329602L, false);
		guides[22] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329618L, -27273042329633L, 0L, false);
		guides[23] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329628L, -27273042329633L, 0L, false);
		guides[24] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329616L, 0L, -27273042329615L, false);
		guides[25] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329636L, 1L, 2L, false);
		guides[26] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329634L, 0L, -27273042329637L, false);
		guides[27] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329635L, -27273042329637L, 0L, false);
		guides[28] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329616L, 1L, 2L, false);
		guides[29] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329640L, false);
		guides[30] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329627L, false);
		guides[31] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.ArcTan, -27273042329627L, -27273042329633L, 0L, false);
		guides[32] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329654L, 0L, -27273042329643L, false);
		guides[33] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, 0L, 0L, -27273042329643L, false);
		guides[34] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329624L, false);
		guides[35] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddDivide, -27273042329618L, -27273042329628L, 2L, false);
		guides[36] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329615L, 1L, 2L, false);
		guides[37] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.ArcTan, -27273042329624L, -27273042329648L, 0L, false);
		guides[38] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329649L, 0L, -27273042329655L, false);
		guides[39] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329655L, -27273042329649L, 0L, false);
		guides[40] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.AddSubtract, -27273042329654L, 0L, -27273042329649L, false);
		// These last four guides are the only ones created with the final flag set to true. All
		// use MultiplyDivide, with ratios 1/2, 1/2, 1/4 and 3/4.
		guides[41] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329603L, 1L, 2L, true);
		guides[42] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		guides[43] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		guides[44] = new DataPoint2(RecordTableEnumerator.b("", key), GuideOperator.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		// Each of the five entries takes three operands, and the last three leave the third one at
		// 0.
		ColorStop[] colorStops = new ColorStop[5];
		colorStops[0] = new ColorStop(-27273042329608L, -27273042329647L, -27273042329654L);
		colorStops[1] = new ColorStop(-27273042329642L, -27273042329639L, -27273042329655L);
		colorStops[2] = new ColorStop(-27273042329610L, -27273042329641L, 0L);
		colorStops[3] = new ColorStop(-27273042329642L, -27273042329638L, 0L);
		colorStops[4] = new ColorStop(-27273042329610L, -27273042329648L, 0L);
		// The first two handles leave the first group of three operands at long.MaxValue and fill
		// the second group, while the third handle does the reverse.
		AdjustHandle[] handles = new AdjustHandle[3];
		handles[0] = new AdjustHandle(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329613L, -27273042329642L, -27273042329634L);
		handles[1] = new AdjustHandle(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329612L, -27273042329610L, -27273042329638L);
		handles[2] = new AdjustHandle(false, 27273042316903L, 0L, -27273042329625L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329642L, -27273042329611L);
		// Each ChannelData pairs a command list with a flat operand array, followed by two zero
		// values, a FillMode and two flags.
		ChannelData[] paths = new ChannelData[3];
		// This path's seven commands and 18 operands are also the first seven commands and first
		// 18 operands of the third path. Its list ends with a default entry.
		paths[0] = new ChannelData(new TextAlignment[]
		{
			TextAlignment.MoveTo,
			TextAlignment.ArcTo,
			TextAlignment.LineTo,
			TextAlignment.LineTo,
			TextAlignment.LineTo,
			TextAlignment.LineTo,
			TextAlignment.ArcTo,
			default(TextAlignment)
		}, new long[]
		{
			-27273042329608L,
			-27273042329618L,
			-27273042329602L,
			-27273042329618L,
			-27273042329654L,
			-27273042329645L,
			-27273042329642L,
			-27273042329638L,
			-27273042329610L,
			-27273042329641L,
			-27273042329642L,
			-27273042329639L,
			-27273042329642L,
			-27273042329635L,
			-27273042329602L,
			-27273042329618L,
			-27273042329644L,
			-27273042329643L
		}, 0L, 0L, FillMode.Normal, false, false);
		// Three commands: a move and two arcs, built with FillMode.DarkenLess instead of the first
		// path's Normal.
		paths[1] = new ChannelData(new TextAlignment[]
		{
			TextAlignment.MoveTo,
			TextAlignment.ArcTo,
			TextAlignment.ArcTo,
			default(TextAlignment)
		}, new long[]
		{
			-27273042329610L,
			-27273042329615L,
			-27273042329602L,
			-27273042329618L,
			-27273042329656L,
			-27273042329650L,
			-27273042329602L,
			-27273042329618L,
			-27273042329652L,
			-27273042329651L
		}, 0L, 0L, FillMode.DarkenLess, false, false);
		// This path repeats the first path, then appends two more line-and-arc pairs with 12
		// further operands. It is the only one built with FillMode.None and the first flag set to
		// true, and its command list has no trailing default entry.
		paths[2] = new ChannelData(new TextAlignment[]
		{
			TextAlignment.MoveTo,
			TextAlignment.ArcTo,
			TextAlignment.LineTo,
			TextAlignment.LineTo,
			TextAlignment.LineTo,
			TextAlignment.LineTo,
			TextAlignment.ArcTo,
			TextAlignment.LineTo,
			TextAlignment.ArcTo,
			TextAlignment.LineTo,
			TextAlignment.ArcTo
		}, new long[]
		{
			-27273042329608L,
			-27273042329618L,
			-27273042329602L,
			-27273042329618L,
			-27273042329654L,
			-27273042329645L,
			-27273042329642L,
			-27273042329638L,
			-27273042329610L,
			-27273042329641L,
			-27273042329642L,
			-27273042329639L,
			-27273042329642L,
			-27273042329635L,
			-27273042329602L,
			-27273042329618L,
			-27273042329644L,
			-27273042329643L,
			-27273042329608L,
			-27273042329618L,
			-27273042329602L,
			-27273042329618L,
			-27273042329654L,
			-27273042329655L,
			-27273042329610L,
			-27273042329615L,
			-27273042329602L,
			-27273042329618L,
			-27273042329656L,
			-27273042329650L
		}, 0L, 0L, FillMode.None, true, false);
		FormulaContext formula = new FormulaContext(adjustValues, guides, colorStops, handles, paths, new PointPair(-27273042329608L, -27273042329609L), new PointPair(-27273042329610L, -27273042329611L));
		formula.SetPosition(ChartPosition.Center);
		float x = this.originalLeft;
		float y = this.originalTop;
		float width = this.transform.GetBounds().Width;
		float height = this.transform.GetBounds().Height;
		RectangleF bounds = new RectangleF(x, y, width, height);
		SmoothingMode smoothingMode = this.canvas.GetSmoothingMode();
		this.canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// A single pen serves every path and is created once before the loop.
		Pen pen = BrushFactory3.CreatePen(this.transform.GetLine());
		// The rectangle is placed at originalLeft and originalTop and sized from the transform's
		// bounds, so the returned paths are already in canvas coordinates.
		GraphicsPath[] shapePaths = formula.RenderShapes(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int count = shapePaths.Length;
		// With no paths the method returns at once, before any text is drawn.
		if (count == 0)
		{
			return;
		}
		int i = 0;
		// Paths are painted in the returned order, so later ones cover earlier ones, and each is
		// filled before it is stroked.
		while (i < count)
		{
			if (!this.transform.GetFill().IsNoFill())
			{
				// A new brush is made for each path, so a fill that depends on the path is fitted
				// to that path rather than to the whole bounds.
				Brush brush = BrushFactory3.CreateBrush(this.transform.GetFill(), shapePaths[i]);
				this.canvas.FillPath(brush, shapePaths[i]);
			}
			if (!this.transform.GetLine().IsNoLine())
			{
				this.canvas.DrawPath(pen, shapePaths[i]);
			}
			i++;
		}
		base.DrawText();
		this.canvas.SetSmoothingMode(smoothingMode);
	}
}
