/*
 * Renders a shape by describing its geometry as data: three adjustable values, a 46-entry formula
 * table, anchor triples, arc definitions and three segment paths, all given to a WorkbookModel
 * that returns GraphicsPaths for the element's rectangle. Every table is built again on each call.
 * Kind(RenderMode2.Default) is called on the model before BuildPaths. Each returned path is then
 * filled and outlined with the element's fill and line under anti-aliasing, and content layout
 * runs after all painting.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class ShapeRenderer4 : ShapeElement
{
		internal ShapeRenderer4(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
		{
		}

		/// <summary>
		/// Paths are painted in the order BuildPaths returns them, so later paths draw over earlier
		/// ones.
		/// </summary>
		internal override void Render()
		{
			// The defaults 25000, 50000 and 25000 stay unless more than two adjustments exist;
			// with only one or two stored, the stored values are ignored and every default is
			// kept.
			long value = 25000L;
			long value2 = 50000L;
			long value3 = 25000L;
			if (element.Adjustments != null && element.Adjustments.Values.Count > 2)
			{
				value = Convert.ToInt64(element.Adjustments.Values[0]);
				value2 = Convert.ToInt64(element.Adjustments.Values[1]);
				value3 = Convert.ToInt64(element.Adjustments.Values[2]);
			}
			// The three values go to the model in this order, each paired with a name string from
			// RecordTableEnumerator.
			NamedValue[] array = new NamedValue[3]
			{
				new NamedValue(RecordTableEnumerator.GetString((string)null, 16), value),
				new NamedValue(RecordTableEnumerator.GetString((string)null, 16), value2),
				new NamedValue(RecordTableEnumerator.GetString((string)null, 16), value3)
			};
			// Each token holds a name, an operation from PathCommandKind (MultiplyDivide, Pin,
			// AddDivide, AddSubtract, SquareRoot or ArcTan2) and three operands that mix literals
			// such as 2, 4, 50000 and 100000 with large negative constants. Only the last four
			// entries set the final flag to true, and all four are MultiplyDivide.
			FormulaToken3[] array2 = new FormulaToken3[46]
			{
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, 50000L, -27273042329602L, -27273042329604L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.Pin, 0L, 27273042316902L, -27273042329612L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.Pin, 0L, 27273042316901L, 100000L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddDivide, -27273042329615L, -27273042329616L, 4L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329654L, 0L, -27273042329617L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329618L, 2L, 1L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329619L, -27273042329619L, 1L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329615L, -27273042329615L, 1L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329620L, 0L, -27273042329621L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.SquareRoot, -27273042329622L, 0L, 0L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329623L, -27273042329603L, -27273042329619L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, 100000L, -27273042329624L, -27273042329604L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.Pin, 0L, 27273042316903L, -27273042329625L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329604L, 27273042316903L, 100000L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329618L, -27273042329615L, 0L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329603L, -27273042329603L, 1L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329627L, -27273042329627L, 1L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329629L, 0L, -27273042329630L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.SquareRoot, -27273042329631L, 0L, 0L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329632L, -27273042329618L, -27273042329603L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329618L, -27273042329633L, 0L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329628L, -27273042329633L, 0L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329616L, 0L, -27273042329615L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329636L, 1L, 2L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329634L, 0L, -27273042329637L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329635L, -27273042329637L, 0L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329616L, 1L, 2L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329610L, 0L, -27273042329640L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329609L, -27273042329627L, 0L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.ArcTan2, -27273042329627L, -27273042329633L, 0L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, 0L, 0L, -27273042329643L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329609L, -27273042329624L, 0L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddDivide, -27273042329618L, -27273042329628L, 2L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329615L, 1L, 2L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.ArcTan2, -27273042329624L, -27273042329647L, 0L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329648L, 0L, -27273042329643L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, 0L, 0L, -27273042329649L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329655L, 0L, -27273042329643L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329643L, -27273042329648L, 0L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.AddSubtract, -27273042329655L, 0L, -27273042329648L, false),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new FormulaToken3(RecordTableEnumerator.GetString((string)null, 16), PathCommandKind.MultiplyDivide, -27273042329601L, 1L, 2L, true)
			};
			// Five anchor triples reuse constants that also appear as path points below; the first
			// pair matches path 0's MoveTo and the last matches its first LineTo.
			ArcAnchor[] ahandle3Array = new ArcAnchor[5]
			{
				new ArcAnchor(-27273042329641L, -27273042329609L, -27273042329656L),
				new ArcAnchor(-27273042329638L, -27273042329642L, -27273042329656L),
				new ArcAnchor(-27273042329647L, -27273042329609L, -27273042329656L),
				new ArcAnchor(-27273042329646L, -27273042329611L, -27273042329655L),
				new ArcAnchor(-27273042329639L, -27273042329642L, 0L)
			};
			// The first two definitions fill the first group of three slots and leave the second
			// as long.MaxValue; the third definition does the reverse.
			ArcDefinition[] array3 = new ArcDefinition[3]
			{
				new ArcDefinition(false, 27273042316901L, 0L, -27273042329613L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329635L, -27273042329642L),
				new ArcDefinition(false, 27273042316902L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329638L, -27273042329609L),
				new ArcDefinition(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329625L, -27273042329610L, -27273042329642L)
			};
			// Each value array matches two values per MoveTo or LineTo, four per ArcTo and none
			// for Close: here 2+2+2+4+4+2 = 16.
			ShapePath[] array4 = new ShapePath[3];
			array4[0] = new ShapePath(new SegmentKind2[7]
			{
				SegmentKind2.MoveTo,
				SegmentKind2.LineTo,
				SegmentKind2.LineTo,
				SegmentKind2.ArcTo,
				SegmentKind2.ArcTo,
				SegmentKind2.LineTo,
				SegmentKind2.Close
			}, new long[16]
			{
				-27273042329641L,
				-27273042329609L,
				-27273042329639L,
				-27273042329642L,
				-27273042329635L,
				-27273042329642L,
				-27273042329618L,
				-27273042329603L,
				-27273042329651L,
				-27273042329652L,
				-27273042329618L,
				-27273042329603L,
				-27273042329653L,
				-27273042329649L,
				-27273042329638L,
				-27273042329642L
			}, 0L, 0L, FillMode2.Normal, false, false);
			// Path 1 keeps that count, 2+4+2+4 = 12, and is given FillMode2.DarkenLess.
			array4[1] = new ShapePath(new SegmentKind2[5]
			{
				SegmentKind2.MoveTo,
				SegmentKind2.ArcTo,
				SegmentKind2.LineTo,
				SegmentKind2.ArcTo,
				SegmentKind2.Close
			}, new long[12]
			{
				-27273042329618L,
				-27273042329611L,
				-27273042329618L,
				-27273042329603L,
				-27273042329655L,
				-27273042329655L,
				-27273042329615L,
				-27273042329609L,
				-27273042329618L,
				-27273042329603L,
				-27273042329657L,
				-5400000L
			}, 0L, 0L, FillMode2.DarkenLess, false, false);
			// Path 2 has no Close segment, uses FillMode2.None and sets the first flag; its 30
			// values are 2+4+2+2+2+2+4+2+4+2+4. Its last four segments trace the same points as
			// path 1, with a LineTo in place of path 1's MoveTo.
			array4[2] = new ShapePath(new SegmentKind2[11]
			{
				SegmentKind2.MoveTo,
				SegmentKind2.ArcTo,
				SegmentKind2.LineTo,
				SegmentKind2.LineTo,
				SegmentKind2.LineTo,
				SegmentKind2.LineTo,
				SegmentKind2.ArcTo,
				SegmentKind2.LineTo,
				SegmentKind2.ArcTo,
				SegmentKind2.LineTo,
				SegmentKind2.ArcTo
			}, new long[30]
			{
				-27273042329646L,
				-27273042329645L,
				-27273042329618L,
				-27273042329603L,
				-27273042329653L,
				-27273042329649L,
				-27273042329638L,
				-27273042329642L,
				-27273042329641L,
				-27273042329609L,
				-27273042329639L,
				-27273042329642L,
				-27273042329635L,
				-27273042329642L,
				-27273042329618L,
				-27273042329603L,
				-27273042329651L,
				-27273042329643L,
				-27273042329618L,
				-27273042329611L,
				-27273042329618L,
				-27273042329603L,
				-27273042329655L,
				-27273042329655L,
				-27273042329615L,
				-27273042329609L,
				-27273042329618L,
				-27273042329603L,
				-27273042329657L,
				-5400000L
			}, 0L, 0L, FillMode2.None, true, false);
			// The five tables go to the model along with two FieldPairs, and the render mode is
			// set before any paths are requested.
			WorkbookModel model = new WorkbookModel(array, array2, ahandle3Array, array3, array4, new FieldPair(-27273042329608L, -27273042329609L), new FieldPair(-27273042329610L, -27273042329611L));
			model.Kind(RenderMode2.Default);
			// The rectangle takes its position from originX and originY and only its size from the
			// element's bounds.
			float x = originX;
			float y = originY;
			float width = element.GetBounds().Width;
			float height = element.GetBounds().Height;
			RectangleF r = new RectangleF(x, y, width, height);
			// The current smoothing mode is kept so it can be put back after drawing.
			SmoothingMode smoothingMode = graphics.GetSmoothingMode();
			graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
			// One pen, built from the element's line, serves every path.
			Pen pen = ShapeGeometry2.CreatePen(element.GetLine());
			GraphicsPath[] array5 = model.BuildPaths(r.X, r.Y, r.Width, r.Height);
			// With no paths there is nothing to draw, and the method leaves before LayoutContent
			// runs.
			if (array5.Length == 0)
			{
				return;
			}
			for (int i = 0; i < array5.Length; i++)
			{
				// A brush is made per path because CreatePathBrush takes that path as input along
				// with the fill.
				if (!element.GetFill().IsNone())
				{
					Brush brush = ShapeGeometry2.CreatePathBrush(element.GetFill(), array5[i]);
					graphics.FillPath(brush, array5[i]);
				}
				// The outline is drawn after the fill so it stays visible on top of it.
				if (!element.GetLine().IsNone())
				{
					graphics.DrawPath(pen, array5[i]);
				}
			}
			// Content layout runs only after every path is painted, and the saved smoothing mode
			// is restored last.
			base.LayoutContent();
			graphics.SetSmoothingMode(smoothingMode);
		}
}
