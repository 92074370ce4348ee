/*
 * Draws a shape defined by constant tables, stroked with a pen made from hex.arno() and optionally
 * mirrored. The constructor chooses a mirror matrix from hex.arme and passes it to Graphics before
 * any drawing happens. The draw method then gathers three adjust values and hands them, with the
 * literal tables, to ShapeGeometry. It builds paths for a rectangle at OriginX/OriginY sized by
 * hex.arnm() and strokes some of them with antialiasing on. Finally it calls base.DrawContent and
 * puts the earlier smoothing mode back.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TransformedShape : ShapePainter2
{
	internal TransformedShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style)
	{
		// hex.arme 4 mirrors left to right, 2 mirrors top to bottom and 3 does both. Any other
		// value, such as 1, passes no matrix. Each offset equals the hex.arok() size, so mirrored
		// content stays inside the same box: with width 80, x' = −x + 80 maps 10 to 70 and 80 to
		// 0.
		switch (hex.arme)
		{
			case 4:
			{
				Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, hex.arok().Width, 0f);
				Graphics.__n6b86b273ff34fce19d6b804e(matrix);
				break;
			}
			case 2:
			{
				// This gives y' = −y + Height: with height 40, y = 5 maps to 35 and y = 40 maps to
				// 0.
				Matrix matrix1 = new Matrix(1f, 0f, 0f, -1f, 0f, hex.arok().Height);
				Graphics.__n6b86b273ff34fce19d6b804e(matrix1);
				break;
			}
			case 3:
			{
				// Negating both axes is a half turn about the box centre: with width 80 and height
				// 40, (10, 5) maps to (70, 35).
				Matrix matrix2 = new Matrix(-1f, 0f, 0f, -1f, hex.arok().Width, hex.arok().Height);
				Graphics.__n6b86b273ff34fce19d6b804e(matrix2);
				break;
			}
		}
	}

	/// <summary>
	/// Order matters here. The smoothing mode is read before antialiasing is switched on, and it is
	/// put back only after base.DrawContent, so the base content is also drawn antialiased.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		long firstAdjust;
		long secondAdjust;
		long thirdAdjust;
		// The values are read only when at least three exist. With one or two supplied, all three
		// fall back to the defaults 25000, 50000 and 12500, so a lone first value is ignored.
		// Convert.ToInt64 throws if an entry cannot be converted to a long.
		if (hex.armr != null && hex.armr.mmn.Count > 2)
		{
			firstAdjust = Convert.ToInt64(hex.armr.mmn[0]);
			secondAdjust = Convert.ToInt64(hex.armr.mmn[1]);
			thirdAdjust = Convert.ToInt64(hex.armr.mmn[2]);
		}
		else
		{
			firstAdjust = (long)25000;
			secondAdjust = (long)50000;
			thirdAdjust = (long)12500;
		}
		// The order in this array is firstAdjust, secondAdjust, thirdAdjust. Each entry gets the
		// same RecordTableEnumerator.b call as its first argument, and only the second argument
		// differs.
		Snapshot[] snapshots = new Snapshot[]
		{
			new Snapshot(RecordTableEnumerator.b("", 6), firstAdjust),
			new Snapshot(RecordTableEnumerator.b("", 6), secondAdjust),
			new Snapshot(RecordTableEnumerator.b("", 6), thirdAdjust)
		};
		// These literal entries go unchanged into ShapeGeometry, and nothing in this method edits
		// them afterwards. Only the last four pass true as their final argument; every other entry
		// passes false.
		SegmentRecord[] segmentRecords = new SegmentRecord[]
		{
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)11, 0L, 27273042316901L, 100000L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)11, 25000L, 27273042316902L, 75000L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, 100000L, 0L, -27273042329612L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329614L, 1L, 2L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329612L, 0L, -27273042329615L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)8, 0L, -27273042329616L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)11, -27273042329617L, 27273042316903L, -27273042329612L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329602L, -27273042329613L, 200000L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329606L, 0L, -27273042329619L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329620L, -27273042329665L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329610L, 0L, -27273042329621L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329610L, 0L, -27273042329620L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329610L, 0L, -27273042329665L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329603L, -27273042329618L, 100000L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, 4L, -27273042329625L, -27273042329602L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329621L, -27273042329621L, -27273042329602L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329621L, 0L, -27273042329627L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329626L, -27273042329628L, 1L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329611L, 0L, -27273042329629L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329621L, 1L, 2L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329626L, -27273042329631L, 1L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329611L, 0L, -27273042329632L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329610L, 0L, -27273042329631L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329603L, -27273042329612L, 100000L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329627L, 0L, -27273042329625L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329620L, -27273042329620L, -27273042329602L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329620L, 0L, -27273042329637L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329626L, -27273042329638L, 1L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329639L, -27273042329636L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329611L, 0L, -27273042329640L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329625L, -27273042329636L, -27273042329640L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329642L, -27273042329625L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329643L, -27273042329636L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329611L, 0L, -27273042329644L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329611L, 0L, -27273042329627L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329625L, 14L, 16L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)2, -27273042329647L, -27273042329646L, 2L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329611L, 0L, -27273042329648L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329639L, -27273042329646L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329611L, 0L, -27273042329650L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329640L, -27273042329646L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329611L, 0L, -27273042329652L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329620L, 1L, 2L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329626L, -27273042329654L, 1L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329655L, -27273042329646L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329611L, 0L, -27273042329656L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329610L, 0L, -27273042329654L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329644L, -27273042329646L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329611L, 0L, -27273042329659L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329629L, -27273042329636L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329611L, 0L, -27273042329661L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329627L, -27273042329627L, -27273042329661L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)1, -27273042329611L, 0L, -27273042329663L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329602L, 1L, 8L, true),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329601L, 3L, 4L, true),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329601L, 1L, 2L, true),
			new SegmentRecord(RecordTableEnumerator.b("", 6), (ContentKind)0, -27273042329601L, 1L, 4L, true)
		};
		// Four literal CoordinateTriple entries, also read only by ShapeGeometry. The last one has
		// 0 as its third value.
		CoordinateTriple[] coordinateTriples = new CoordinateTriple[]
		{
			new CoordinateTriple(-27273042329606L, -27273042329609L, -27273042329666L),
			new CoordinateTriple(-27273042329665L, -27273042329649L, -27273042329667L),
			new CoordinateTriple(-27273042329606L, -27273042329646L, -27273042329668L),
			new CoordinateTriple(-27273042329624L, -27273042329649L, 0L)
		};
		// Each AxisLayout passes false first. One group of three arguments is set to long.MaxValue
		// while the other group holds values: the first and third entries fill the second group,
		// and the second entry fills the first.
		AxisLayout[] axisLayouts = new AxisLayout[]
		{
			new AxisLayout(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 100000L, -27273042329606L, -27273042329646L),
			new AxisLayout(false, 27273042316902L, 25000L, 100000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L),
			new AxisLayout(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, -27273042329617L, -27273042329612L, -27273042329608L, -27273042329625L)
		};
		// Three series. The first two use FillMode4 1 and 5 with both flags false. The third uses
		// FillMode4 0 and is the only one whose first flag is true, and its CommentVisibility
		// array has a default entry in the middle as well as 1/2 entries after it.
		ChartSeriesData[] chartSeriesData = new ChartSeriesData[]
		{
			new ChartSeriesData(new CommentVisibility[]
			{
				(CommentVisibility)1,
				(CommentVisibility)4,
				(CommentVisibility)2,
				(CommentVisibility)4,
				(CommentVisibility)2,
				(CommentVisibility)4,
				(CommentVisibility)2,
				(CommentVisibility)2,
				(CommentVisibility)4,
				(CommentVisibility)2,
				(CommentVisibility)4,
				(CommentVisibility)2,
				(CommentVisibility)4,
				(CommentVisibility)2,
				default(CommentVisibility)
			}, new long[] { -27273042329608L, -27273042329611L, -27273042329631L, -27273042329633L, -27273042329621L, -27273042329630L, -27273042329620L, -27273042329641L, -27273042329606L, -27273042329645L, -27273042329623L, -27273042329641L, -27273042329622L, -27273042329630L, -27273042329634L, -27273042329633L, -27273042329610L, -27273042329611L, -27273042329624L, -27273042329649L, -27273042329610L, -27273042329627L, -27273042329658L, -27273042329657L, -27273042329623L, -27273042329651L, -27273042329623L, -27273042329653L, -27273042329606L, -27273042329660L, -27273042329620L, -27273042329653L, -27273042329620L, -27273042329651L, -27273042329654L, -27273042329657L, -27273042329608L, -27273042329627L, -27273042329665L, -27273042329649L }, 0L, 0L, (FillMode4)1, false, false),
			new ChartSeriesData(new CommentVisibility[]
			{
				(CommentVisibility)1,
				(CommentVisibility)2,
				(CommentVisibility)2,
				(CommentVisibility)4,
				(CommentVisibility)2,
				(CommentVisibility)2,
				(CommentVisibility)4,
				default(CommentVisibility)
			}, new long[] { -27273042329621L, -27273042329662L, -27273042329621L, -27273042329630L, -27273042329620L, -27273042329641L, -27273042329606L, -27273042329645L, -27273042329623L, -27273042329641L, -27273042329622L, -27273042329630L, -27273042329622L, -27273042329662L, -27273042329606L, -27273042329664L, -27273042329621L, -27273042329662L }, 0L, 0L, (FillMode4)5, false, false),
			new ChartSeriesData(new CommentVisibility[]
			{
				(CommentVisibility)1,
				(CommentVisibility)2,
				(CommentVisibility)2,
				(CommentVisibility)4,
				(CommentVisibility)2,
				(CommentVisibility)4,
				(CommentVisibility)2,
				(CommentVisibility)4,
				(CommentVisibility)2,
				(CommentVisibility)2,
				(CommentVisibility)4,
				(CommentVisibility)2,
				(CommentVisibility)4,
				(CommentVisibility)2,
				(CommentVisibility)4,
				default(CommentVisibility),
				(CommentVisibility)1,
				(CommentVisibility)2,
				(CommentVisibility)1,
				(CommentVisibility)2,
				(CommentVisibility)1,
				(CommentVisibility)2,
				(CommentVisibility)1,
				(CommentVisibility)2
			}, new long[] { -27273042329608L, -27273042329611L, -27273042329665L, -27273042329649L, -27273042329608L, -27273042329627L, -27273042329654L, -27273042329657L, -27273042329620L, -27273042329651L, -27273042329620L, -27273042329653L, -27273042329606L, -27273042329660L, -27273042329623L, -27273042329653L, -27273042329623L, -27273042329651L, -27273042329658L, -27273042329657L, -27273042329610L, -27273042329627L, -27273042329624L, -27273042329649L, -27273042329610L, -27273042329611L, -27273042329634L, -27273042329633L, -27273042329622L, -27273042329630L, -27273042329623L, -27273042329641L, -27273042329606L, -27273042329645L, -27273042329620L, -27273042329641L, -27273042329621L, -27273042329630L, -27273042329631L, -27273042329633L, -27273042329608L, -27273042329611L, -27273042329620L, -27273042329641L, -27273042329620L, -27273042329651L, -27273042329623L, -27273042329651L, -27273042329623L, -27273042329641L, -27273042329621L, -27273042329662L, -27273042329621L, -27273042329630L, -27273042329622L, -27273042329630L, -27273042329622L, -27273042329662L }, 0L, 0L, (FillMode4)0, true, false)
		};
		// The two ValueRange arguments are literals like the tables. State((RenderMode)0) is set
		// on the geometry before BuildPaths runs.
		ShapeGeometry shapeGeometry = new ShapeGeometry(snapshots, segmentRecords, coordinateTriples, axisLayouts, chartSeriesData, new ValueRange(-27273042329620L, -27273042329653L), new ValueRange(-27273042329623L, -27273042329646L));
		shapeGeometry.State((RenderMode)0);
		float left = OriginX;
		float top = OriginY;
		// hex.arnm() is called twice, once for the width and once for the height. The position
		// comes from OriginX/OriginY, not from that rectangle's X and Y.
		RectangleF shapeBounds = hex.arnm();
		float width = shapeBounds.Width;
		RectangleF shapeBounds1 = hex.arnm();
		RectangleF drawBounds = new RectangleF(left, top, width, shapeBounds1.Height);
		// The current mode is saved here so it can be restored at the end, after antialiasing has
		// been switched on for these paths.
		SmoothingMode smoothingMode = Graphics.__n8527a891e224136950ff32ca();
		Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		Pen pen = LabelLayout3.CreatePen(hex.arno());
		GraphicsPath[] graphicsPaths = shapeGeometry.BuildPaths(drawBounds.X, drawBounds.Y, drawBounds.Width, drawBounds.Height);
		int count = graphicsPaths.Length;
		// With no paths the method returns here, before base.DrawContent and before the saved
		// smoothing mode is restored.
		if (count == 0)
		{
			return;
		}
		// This loop never strokes paths 0 and 1. With count 3 only graphicsPaths[2] is passed with
		// the pen; with count 1 or 2 the body never runs, yet DrawContent still follows.
		// hex.arno().akxz() is checked again for each path, and a true result skips that path.
		for (int i = 2; i < count; i++)
		{
			if (!hex.arno().akxz())
			{
				Graphics.__n5feceb66ffc86f38d952786c(pen, graphicsPaths[i]);
			}
		}
		// The base drawing runs while antialiasing is still switched on.
		base.DrawContent();
		// Puts back the smoothing mode saved before antialiasing was switched on.
		Graphics.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
}
