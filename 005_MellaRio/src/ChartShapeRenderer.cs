/*
 * Draws a shape whose outline is described entirely by data tables rather than by direct
 * coordinates. Three adjustment values, either read from ShapeData.armr.mmn or defaulted, go into
 * a ShapeGeometry together with several tables: 46 operation records, 5 coordinate triples, 3 axis
 * layouts and 3 path descriptions. The geometry then returns GraphicsPaths for the shape's size at
 * OriginX/OriginY. Each path is filled and stroked with anti-aliasing on, then the base content is
 * drawn and the earlier smoothing mode is passed back. The large long values shared across the
 * tables are what link one table's entries to another's.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChartShapeRenderer : ShapePainter2
{
	internal ChartShapeRenderer(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
	{
	}

	/// <summary>
	/// Runs the whole draw in one pass: read adjustments, build tables, build paths, fill and
	/// stroke, draw base content, restore smoothing.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		// The same key is passed to every RecordTableEnumerator.b call below, so all snapshot and
		// segment names go through one lookup.
		int key = 6;
		long adjust1;
		long adjust2;
		long adjust3;
		// At least three adjustment values are needed; with two or fewer, all three defaults apply
		// and any values present are ignored. Convert.ToInt64 throws if a present value cannot be
		// converted.
		if (ShapeData.armr == null || ShapeData.armr.mmn.Count <= 2)
		{
			adjust1 = 25000L;
			adjust2 = 50000L;
			adjust3 = 25000L;
		}
		else
		{
			adjust1 = Convert.ToInt64(ShapeData.armr.mmn[0]);
			adjust2 = Convert.ToInt64(ShapeData.armr.mmn[1]);
			adjust3 = Convert.ToInt64(ShapeData.armr.mmn[2]);
		}
		// The three adjustment values enter the geometry here, in the order they were read.
		Snapshot[] snapshots = new Snapshot[3]
		{
			new Snapshot(RecordTableEnumerator.b("", key), adjust1),
			new Snapshot(RecordTableEnumerator.b("", key), adjust2),
			new Snapshot(RecordTableEnumerator.b("", key), adjust3)
		};
		// Each record pairs a ContentKind operation with three operands. Small literals such as 1,
		// 2, 4, 50000 and 100000 sit beside large long values, and those large values reappear in
		// the coordinate, axis and path tables below. Only the last four records pass true as
		// their final argument.
		SegmentRecord[] segments = new SegmentRecord[46]
		{
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, 50000L, -27273042329602L, -27273042329604L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.Pin, 0L, 27273042316902L, -27273042329612L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.Pin, 0L, 27273042316901L, 100000L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddDivide, -27273042329615L, -27273042329616L, 4L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329654L, 0L, -27273042329617L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329618L, 2L, 1L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329619L, -27273042329619L, 1L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329615L, -27273042329615L, 1L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329620L, 0L, -27273042329621L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.SquareRoot, -27273042329622L, 0L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329623L, -27273042329603L, -27273042329619L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, 100000L, -27273042329624L, -27273042329604L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.Pin, 0L, 27273042316903L, -27273042329625L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329604L, 27273042316903L, 100000L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329618L, -27273042329615L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329603L, -27273042329603L, 1L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329627L, -27273042329627L, 1L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329629L, 0L, -27273042329630L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.SquareRoot, -27273042329631L, 0L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329632L, -27273042329618L, -27273042329603L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329618L, -27273042329633L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329628L, -27273042329633L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329616L, 0L, -27273042329615L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329636L, 1L, 2L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329634L, 0L, -27273042329637L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329635L, -27273042329637L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329616L, 1L, 2L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329610L, 0L, -27273042329640L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329609L, -27273042329627L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.ArcTan, -27273042329627L, -27273042329633L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, 0L, 0L, -27273042329643L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329609L, -27273042329624L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddDivide, -27273042329618L, -27273042329628L, 2L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329615L, 1L, 2L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.ArcTan, -27273042329624L, -27273042329647L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329648L, 0L, -27273042329643L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, 0L, 0L, -27273042329649L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329655L, 0L, -27273042329643L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329643L, -27273042329648L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.AddSubtract, -27273042329655L, 0L, -27273042329648L, false),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new SegmentRecord(RecordTableEnumerator.b("", key), ContentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true)
		};
		// Five triples of linked values; only the last has 0 as its third member.
		CoordinateTriple[] coordinates = new CoordinateTriple[5]
		{
			new CoordinateTriple(-27273042329641L, -27273042329609L, -27273042329656L),
			new CoordinateTriple(-27273042329638L, -27273042329642L, -27273042329656L),
			new CoordinateTriple(-27273042329647L, -27273042329609L, -27273042329656L),
			new CoordinateTriple(-27273042329646L, -27273042329611L, -27273042329655L),
			new CoordinateTriple(-27273042329639L, -27273042329642L, 0L)
		};
		// Each layout sets one group of three values and fills the other group with long.MaxValue.
		// The first two layouts set the first group; the third sets the second group. All three
		// set their final two values.
		AxisLayout[] axisLayouts = new AxisLayout[3]
		{
			new AxisLayout(false, 27273042316901L, 0L, -27273042329613L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329635L, -27273042329642L),
			new AxisLayout(false, 27273042316902L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329638L, -27273042329609L),
			new AxisLayout(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329625L, -27273042329610L, -27273042329642L)
		};
		// In each path, MoveTo and LineTo take two operands and ArcTo takes four, while Close
		// takes none. Here 2+2+2+4+4+2 = 16 operands match the seven commands.
		ChartSeriesData[] seriesData = new ChartSeriesData[3];
		seriesData[0] = new ChartSeriesData(new CommentVisibility[7]
		{
			CommentVisibility.MoveTo,
			CommentVisibility.LineTo,
			CommentVisibility.LineTo,
			CommentVisibility.ArcTo,
			CommentVisibility.ArcTo,
			CommentVisibility.LineTo,
			CommentVisibility.Close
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
		}, 0L, 0L, FillMode4.Normal, false, false);
		// Second path: 2+4+2+4 = 12 operands for MoveTo, ArcTo, LineTo and ArcTo, drawn with
		// FillMode4.DarkenLess.
		seriesData[1] = new ChartSeriesData(new CommentVisibility[5]
		{
			CommentVisibility.MoveTo,
			CommentVisibility.ArcTo,
			CommentVisibility.LineTo,
			CommentVisibility.ArcTo,
			CommentVisibility.Close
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
		}, 0L, 0L, FillMode4.DarkenLess, false, false);
		// Third path: 2+4+8+4+2+4+2+4 = 30 operands with no Close. It reuses operand pairs from
		// the first two paths, and it differs from them by FillMode4.None and a true flag.
		seriesData[2] = new ChartSeriesData(new CommentVisibility[11]
		{
			CommentVisibility.MoveTo,
			CommentVisibility.ArcTo,
			CommentVisibility.LineTo,
			CommentVisibility.LineTo,
			CommentVisibility.LineTo,
			CommentVisibility.LineTo,
			CommentVisibility.ArcTo,
			CommentVisibility.LineTo,
			CommentVisibility.ArcTo,
			CommentVisibility.LineTo,
			CommentVisibility.ArcTo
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
		}, 0L, 0L, FillMode4.None, true, false);
		// All tables and two value ranges go into one geometry; State(RenderMode.Default) is
		// called before paths are built from it.
		ShapeGeometry geometry = new ShapeGeometry(snapshots, segments, coordinates, axisLayouts, seriesData, new ValueRange(-27273042329608L, -27273042329609L), new ValueRange(-27273042329610L, -27273042329611L));
		geometry.State(RenderMode.Default);
		// Only the shape's size comes from ShapeData.arnm(); the position is always
		// OriginX/OriginY.
		RectangleF bounds = new RectangleF(OriginX, OriginY, ShapeData.arnm().Width, ShapeData.arnm().Height);
		// The current smoothing mode is saved here so it can be passed back at the end, after
		// anti-aliasing is switched on for the drawing.
		SmoothingMode smoothingMode = Graphics.__n8527a891e224136950ff32ca();
		Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		// A single pen from ShapeData.arno() strokes every path, while brushes are made per path.
		Pen pen = LabelLayout3.CreatePen(ShapeData.arno());
		GraphicsPath[] array = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int count = array.Length;
		// An empty result returns here, before DrawContent runs and before the saved smoothing
		// mode is passed back.
		if (count == 0)
		{
			return;
		}
		// Paths are drawn in array order, so later paths paint over earlier ones.
		for (int i = 0; i < count; i++)
		{
			// The brush is created per path because CreatePathBrush takes the path itself. The
			// fill is skipped whenever aeha() on the fill data returns true.
			if (!ShapeData.arnn().aeha())
			{
				Brush brush = LabelLayout3.CreatePathBrush(ShapeData.arnn(), array[i]);
				Graphics.__n5feceb66ffc86f38d952786c(brush, array[i]);
			}
			// The stroke is skipped whenever akxz() on the line data returns true, so a shape can
			// be filled with no outline.
			if (!ShapeData.arno().akxz())
			{
				Graphics.__n5feceb66ffc86f38d952786c(pen, array[i]);
			}
		}
		// Base content is drawn after all paths, so it appears above them.
		base.DrawContent();
		Graphics.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
}
