/*
 * Renders a shape from a fixed set of geometry tables. Render fills one adjustment snapshot, 50
 * segment records tagged Pin, AddSubtract or MultiplyDivide, 4 coordinate triples, one axis layout
 * and one path description into a ShapeGeometry. It then asks that geometry for GraphicsPaths
 * sized to the shape's bounds at the painter's origin and fills and strokes each one with
 * anti-aliasing on. Only the first adjustment value is read, and 25000 is used when none is
 * present. Content is drawn last through base.DrawContent, and the graphics smoothing mode is put
 * back afterwards.
 */
using System;
using System.Drawing;
using MellaRio.Base.Drawing;
using System.Drawing.Drawing2D;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormat;
using MellaRio.Core.Spreadsheet.CellDataValidation;
using MellaRio.Core.Spreadsheet.Worksheet;
using MellaRio.Core.Spreadsheet.PageSetup;
using MellaRio.Core.Parsing;
using MellaRio.Core.Parsing.Excel;
using MellaRio.Core.Parsing.Excel.Operator;
using MellaRio.Utilities;
using Spire.License;
using Spire.License.Utilities;
using MellaRio.Core;



internal class ShapeRenderer : ShapePainter2
{
	internal ShapeRenderer(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
		: base(context, originX, originY, style)
	{
	}

	/// <summary>
	/// Everything happens inside this one method, from building the tables to restoring the
	/// smoothing mode, so every call rebuilds the ShapeGeometry from scratch.
	/// </summary>
	internal override void Render(){
	long adjustment = 0;
	// Null adjustments and an empty value list both fall back to 25000. Otherwise only Values[0]
	// is used, and it must be convertible to Int64, because Convert.ToInt64 throws on text that is
	// not a number.
	if (Style.Adjustments == null)
	{
		adjustment = 25000;
	}
	else if (Style.Adjustments.Values.Count <= 0)
	{
		adjustment = 25000;
	}
	else
	{
		adjustment = System.Convert.ToInt64(Style.Adjustments.Values[0]);
	}
	// Every record below takes its name from the same RecordTableEnumerator.GetString call with
	// key 4.
	int stringKey = 4;
	// These array sizes fix the table lengths handed to ShapeGeometry. Adding or removing entries
	// means changing the sizes too, because any slot left unassigned keeps its default value.
	Snapshot[] snapshotEntries = new Snapshot[1];
	SegmentRecord[] segmentEntries = new SegmentRecord[50];
	CoordinateTriple[] tripleEntries = new CoordinateTriple[4];
	AxisLayout[] axisEntries = new AxisLayout[1];
	ChartSeriesData[] seriesEntries = new ChartSeriesData[1];
	// The snapshot carries the adjustment read above, and this is the only way Values[0] reaches
	// the geometry.
	snapshotEntries[0] = new Snapshot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), adjustment);
	Snapshot[] snapshots = snapshotEntries;
	// The single Pin entry uses the same three leading values, 27273042316901, 12500 and 46875, as
	// the axis layout further down.
	segmentEntries[0] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.Pin, 12500, 27273042316901L, 46875, false);
	// Every remaining segment entry is AddSubtract or MultiplyDivide with three operands. The
	// large negative longs recur across the segment, triple, axis, series and range tables, so an
	// edit to one occurrence should be checked against the others.
	segmentEntries[1] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, 50000, 0, -27273042329612L, false);
	// Entries 2, 3 and 8 share their first operand and a divisor of 32768, and differ only in the
	// middle operand.
	segmentEntries[2] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329613L, 30274, 32768, false);
	segmentEntries[3] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329613L, 12540, 32768, false);
	segmentEntries[4] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, -27273042329614L, 50000, 0, false);
	segmentEntries[5] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, -27273042329615L, 50000, 0, false);
	segmentEntries[6] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, 50000, 0, -27273042329614L, false);
	segmentEntries[7] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, 50000, 0, -27273042329615L, false);
	segmentEntries[8] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329613L, 23170, 32768, false);
	segmentEntries[9] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, 50000, -27273042329620L, 0, false);
	segmentEntries[10] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, 50000, 0, -27273042329620L, false);
	// Entries 11 and 12 apply the same operands 3 and 4 to two different first values.
	segmentEntries[11] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329618L, 3, 4, false);
	segmentEntries[12] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329619L, 3, 4, false);
	segmentEntries[13] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, -27273042329623L, 3662, 0, false);
	segmentEntries[14] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, -27273042329624L, 3662, 0, false);
	segmentEntries[15] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, -27273042329624L, 12500, 0, false);
	segmentEntries[16] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, 100000, 0, -27273042329623L, false);
	segmentEntries[17] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, 100000, 0, -27273042329625L, false);
	segmentEntries[18] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, 100000, 0, -27273042329626L, false);
	segmentEntries[19] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.AddSubtract, 100000, 0, -27273042329627L, false);
	// Entries 20 to 23 pair two first operands with 18436 and 3163 over 21600 in crossed order, so
	// each first operand gets both multipliers.
	segmentEntries[20] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, 18436, 21600, false);
	segmentEntries[21] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329603L, 3163, 21600, false);
	segmentEntries[22] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, 3163, 21600, false);
	segmentEntries[23] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329603L, 18436, 21600, false);
	// Entries 24 to 35 divide by 100000 and apply twelve different multipliers to one operand.
	// Entries 36 to 46 repeat the pattern for a second operand with eleven multipliers, leaving
	// out the one used in entry 34.
	segmentEntries[24] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, -27273042329621L, 100000, false);
	segmentEntries[25] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, -27273042329622L, 100000, false);
	segmentEntries[26] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, -27273042329623L, 100000, false);
	segmentEntries[27] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, -27273042329625L, 100000, false);
	segmentEntries[28] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, -27273042329626L, 100000, false);
	segmentEntries[29] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, -27273042329627L, 100000, false);
	segmentEntries[30] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, -27273042329628L, 100000, false);
	segmentEntries[31] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, -27273042329629L, 100000, false);
	segmentEntries[32] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, -27273042329630L, 100000, false);
	segmentEntries[33] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, -27273042329631L, 100000, false);
	segmentEntries[34] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, -27273042329612L, 100000, false);
	segmentEntries[35] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329602L, -27273042329613L, 100000, false);
	segmentEntries[36] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329603L, -27273042329613L, 100000, false);
	segmentEntries[37] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329603L, -27273042329621L, 100000, false);
	segmentEntries[38] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329603L, -27273042329622L, 100000, false);
	segmentEntries[39] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329603L, -27273042329623L, 100000, false);
	segmentEntries[40] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329603L, -27273042329625L, 100000, false);
	segmentEntries[41] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329603L, -27273042329626L, 100000, false);
	segmentEntries[42] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329603L, -27273042329627L, 100000, false);
	segmentEntries[43] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329603L, -27273042329628L, 100000, false);
	segmentEntries[44] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329603L, -27273042329629L, 100000, false);
	segmentEntries[45] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329603L, -27273042329630L, 100000, false);
	segmentEntries[46] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329603L, -27273042329631L, 100000, false);
	// The last three entries are the only ones whose final flag is true, and they use the small
	// operand pairs 3 and 4, 1 and 2, and 1 and 4.
	segmentEntries[47] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329601L, 3, 4, true);
	segmentEntries[48] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329601L, 1, 2, true);
	segmentEntries[49] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(System.String.Empty, stringKey), ContentKind.MultiplyDivide, -27273042329601L, 1, 4, true);
	SegmentRecord[] segments = segmentEntries;
	// There are four triples, and only the last one has 0 as its third value.
	tripleEntries[0] = new CoordinateTriple(-27273042329606L, -27273042329609L, -27273042329659L);
	tripleEntries[1] = new CoordinateTriple(-27273042329608L, -27273042329607L, -27273042329660L);
	tripleEntries[2] = new CoordinateTriple(-27273042329606L, -27273042329611L, -27273042329661L);
	tripleEntries[3] = new CoordinateTriple(-27273042329610L, -27273042329607L, 0L);
	CoordinateTriple[] triples = tripleEntries;
	// Three of the axis layout's slots hold long.MaxValue, and the remaining slots repeat values
	// found in the other tables.
	axisEntries[0] = new AxisLayout(false, 27273042316901L, 12500, 46875, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329646L, -27273042329607L);
	AxisLayout[] axes = axisEntries;
	// The command list has 35 entries: eight closed figures of MoveTo, LineTo, LineTo, Close,
	// followed by one MoveTo, ArcTo, Close figure. The value array beside it holds 54 longs, and
	// its last entry is the only plain positive constant in it.
	seriesEntries[0] = new ChartSeriesData(new CommentVisibility[35]{CommentVisibility.MoveTo, CommentVisibility.LineTo, CommentVisibility.LineTo, CommentVisibility.Close, CommentVisibility.MoveTo, CommentVisibility.LineTo, CommentVisibility.LineTo, CommentVisibility.Close, CommentVisibility.MoveTo, CommentVisibility.LineTo, CommentVisibility.LineTo, CommentVisibility.Close, CommentVisibility.MoveTo, CommentVisibility.LineTo, CommentVisibility.LineTo, CommentVisibility.Close, CommentVisibility.MoveTo, CommentVisibility.LineTo, CommentVisibility.LineTo, CommentVisibility.Close, CommentVisibility.MoveTo, CommentVisibility.LineTo, CommentVisibility.LineTo, CommentVisibility.Close, CommentVisibility.MoveTo, CommentVisibility.LineTo, CommentVisibility.LineTo, CommentVisibility.Close, CommentVisibility.MoveTo, CommentVisibility.LineTo, CommentVisibility.LineTo, CommentVisibility.Close, CommentVisibility.MoveTo, CommentVisibility.ArcTo, CommentVisibility.Close}, new long[]{-27273042329610L, -27273042329607L, -27273042329642L, -27273042329658L, -27273042329642L, -27273042329654L, -27273042329632L, -27273042329633L, -27273042329643L, -27273042329653L, -27273042329644L, -27273042329652L, -27273042329606L, -27273042329609L, -27273042329645L, -27273042329651L, -27273042329641L, -27273042329651L, -27273042329634L, -27273042329633L, -27273042329640L, -27273042329652L, -27273042329639L, -27273042329653L, -27273042329608L, -27273042329607L, -27273042329638L, -27273042329654L, -27273042329638L, -27273042329658L, -27273042329634L, -27273042329635L, -27273042329639L, -27273042329657L, -27273042329640L, -27273042329656L, -27273042329606L, -27273042329611L, -27273042329641L, -27273042329655L, -27273042329645L, -27273042329655L, -27273042329632L, -27273042329635L, -27273042329644L, -27273042329656L, -27273042329643L, -27273042329657L, -27273042329646L, -27273042329607L, -27273042329647L, -27273042329648L, -27273042329660L, 21600000L}, 0L, 0L, FillMode4.Normal, true, true);
	ChartSeriesData[] series = seriesEntries;
	// Both ValueRange arguments are built only from the recurring negative long values.
	ShapeGeometry geometry = new ShapeGeometry(snapshots, segments, triples, axes, series, new ValueRange(-27273042329637L, -27273042329650L), new ValueRange(-27273042329636L, -27273042329649L));
	// State(RenderMode.Default) is called on the new geometry before any paths are built from it.
	geometry.State(RenderMode.Default);
	System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);
	System.Drawing.Drawing2D.SmoothingMode previousMode = default(System.Drawing.Drawing2D.SmoothingMode);
	System.Drawing.Drawing2D.GraphicsPath[] paths = default(System.Drawing.Drawing2D.GraphicsPath[]);
	int pathCount = default(int);
	float x = default(float), y = default(float), width = default(float), height = default(float);
	// The path rectangle takes its position from OriginX and OriginY but its width and height from
	// Style.GetBounds(). A style whose bounds sit elsewhere is therefore still drawn at the
	// origin.
	x = OriginX;
	y = OriginY;
	System.Drawing.RectangleF widthSource = Style.GetBounds();
	width = widthSource.Width;
	System.Drawing.RectangleF heightSource = Style.GetBounds();
	height = heightSource.Height;
	bounds = new System.Drawing.RectangleF(x, y, width, height);
	// The current smoothing mode is saved here so that it can be put back once all paths and
	// content are drawn.
	previousMode = Graphics.GetSmoothingMode();
	Graphics.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
	// A single pen built from the style's line is shared by every path.
	System.Drawing.Pen pen = LabelLayout3.CreatePen(Style.GetLine());
	paths = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
	pathCount = paths.Length;
	// With no paths the method returns before filling, stroking or calling base.DrawContent.
	if (pathCount == 0)
	{
		return;
	}
	// Each path is filled before it is stroked, so its outline stays on top of its own fill. A
	// later path's fill can still cover an earlier path's outline.
	for (int i = 0; i < pathCount; i++)
	{
		if (!Style.GetFill().IsNone())
		{
			// The brush is built from the fill together with the current path, so each path gets a
			// brush of its own.
			System.Drawing.Brush brush = LabelLayout3.CreatePathBrush(Style.GetFill(), paths[i]);
			Graphics.FillPath(brush, paths[i]);
		}
		if (!Style.GetLine().IsNone())
		{
			Graphics.DrawPath(pen, paths[i]);
		}
	}
	// Content is drawn after every path, so it appears above the shape and is still drawn with
	// anti-aliasing.
	base.DrawContent();
	Graphics.SetSmoothingMode(previousMode);
	}
}
