/*
 * Paints one shape from a fixed geometry description, and can mirror it horizontally. The
 * constructor may install a mirroring transform on the shared Graphics object before any drawing.
 * The draw override does the following, in order: it takes one adjustment value from the shape
 * data, builds segments, coordinate triples, an axis layout and two series entries, turns them
 * into paths sized to the shape's rectangle, and fills and strokes the second path with
 * anti-aliasing. It then lets the base class draw its content.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;
class MirroredRenderer : ShapePainter2
{
	internal MirroredRenderer(RenderContext2 context, float x, float y, ShapeStyle5 style)
		: base(context, x, y, style)
	{
		// Only value 4 changes the transform; 1 and any other value leave the Graphics untouched.
		switch (ShapeData.arme)
		{
			case 1:break;
			case 4:
				// Maps x to width − x and keeps y, flipping the drawing across the shape's width:
				// with width 100, a point at x 30 lands at x 70, and 0 and 100 swap.
				Matrix mirror = new Matrix(-1f, 0f, 0f, 1f, ShapeData.arok().Width, 0f);
				Graphics.__n6b86b273ff34fce19d6b804e(mirror);
				break;
		}
	}
	internal override void __n5feceb66ffc86f38d952786c()
	{
		int key = 1;
		long num = 0L;
		// When armr is null or its mmn list is empty, the value falls back to 8333; otherwise the
		// first mmn entry is used.
		if (ShapeData.armr == null)
		{
			num = 8333L;
		}
		else if (ShapeData.armr.mmn.Count <= 0)
		{
			num = 8333L;
		}
		else
		{
			num = Convert.ToInt64(ShapeData.armr.mmn[0]);
		}
		// The single snapshot carries the chosen value into the geometry, so changing mmn[0] is
		// the only data-driven input to the shape.
		Snapshot[] snapshots = new Snapshot[]
		{
			new Snapshot(RecordTableEnumerator.b("", key), num)
		};
		SegmentRecord[] segments = new SegmentRecord[]
		{
			new SegmentRecord(RecordTableEnumerator.b("\uA6BC\uB4BE\uAEC0\uB2C2\uB4C4\uB6C6\uB2C8\uA2CA", key), ContentKind.alb, 50000L, -27273042329603L, -27273042329604L, false),
			new SegmentRecord(RecordTableEnumerator.b("\uA6BC\uB4BE\uAEC0\uB2C2\uB4C4\uB6C6\uB2C8\uA2CA", key), ContentKind.amh, 0L, 27273042316901L, -27273042329612L, false),
			new SegmentRecord(RecordTableEnumerator.b("\uA6BC\uB4BE\uAEC0\uB2C2\uB4C4\uB6C6\uB2C8\uA2CA", key), ContentKind.alb, -27273042329604L, -27273042329613L, 100000L, false),
			new SegmentRecord(RecordTableEnumerator.b("\uA6BC\uB4BE\uAEC0\uB2C2\uB4C4\uB6C6\uB2C8\uA2CA", key), ContentKind.aly, -27273042329611L, 0L, -27273042329614L, false),
			new SegmentRecord(RecordTableEnumerator.b("\uA6BC\uB4BE\uAEC0\uB2C2\uB4C4\uB6C6\uB2C8\uA2CA", key), ContentKind.ama, -27273042329602L, 2700000L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("\uA6BC\uB4BE\uAEC0\uB2C2\uB4C4\uB6C6\uB2C8\uA2CA", key), ContentKind.ane, -27273042329614L, 2700000L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("\uA6BC\uB4BE\uAEC0\uB2C2\uB4C4\uB6C6\uB2C8\uA2CA", key), ContentKind.aly, -27273042329608L, -27273042329616L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("\uA6BC\uB4BE\uAEC0\uB2C2\uB4C4\uB6C6\uB2C8\uA2CA", key), ContentKind.aly, -27273042329614L, 0L, -27273042329617L, false),
			new SegmentRecord(RecordTableEnumerator.b("\uA6BC\uB4BE\uAEC0\uB2C2\uB4C4\uB6C6\uB2C8\uA2CA", key), ContentKind.aly, -27273042329611L, -27273042329617L, -27273042329614L, false),
			new SegmentRecord(RecordTableEnumerator.b("\uA6BC\uB4BE\uAEC0\uB2C2\uB4C4\uB6C6\uB2C8\uA2CA", key), ContentKind.alb, -27273042329601L, 1L, 4L, true),
			new SegmentRecord(RecordTableEnumerator.b("\uA6BC\uB4BE\uAEC0\uB2C2\uB4C4\uB6C6\uB2C8\uA2CA", key), ContentKind.alb, -27273042329601L, 3L, 4L, true),
			new SegmentRecord(RecordTableEnumerator.b("\uA6BC\uB4BE\uAEC0\uB2C2\uB4C4\uB6C6\uB2C8\uA2CA", key), ContentKind.alb, -27273042329601L, 1L, 2L, true)
		};
		CoordinateTriple[] triples = new CoordinateTriple[]
		{
			new CoordinateTriple(-27273042329608L, -27273042329609L, -27273042329621L),
			new CoordinateTriple(-27273042329608L, -27273042329611L, -27273042329622L),
			new CoordinateTriple(-27273042329610L, -27273042329607L, -27273042329623L)
		};
		AxisLayout[] axes = new AxisLayout[]
		{
			new AxisLayout(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329612L, -27273042329610L, -27273042329614L)
		};
		ChartSeriesData[] seriesData = new ChartSeriesData[2];
		// The array has five slots, but only four are set, so the fifth keeps the enum's default
		// value.
		CommentVisibility[] array4 = new CommentVisibility[5];
		array4[0] = CommentVisibility.aqmp;
		array4[1] = CommentVisibility.aqmr;
		array4[2] = CommentVisibility.aqmq;
		array4[3] = CommentVisibility.aqmr;
		seriesData[0] = new ChartSeriesData(array4, new long[]
		{
			-27273042329608L,
			-27273042329609L,
			-27273042329602L,
			-27273042329614L,
			-27273042329622L,
			-27273042329621L,
			-27273042329610L,
			-27273042329615L,
			-27273042329602L,
			-27273042329614L,
			0L,
			-27273042329621L
		}, 0L, 0L, FillMode4.aae, false, false);
		CommentVisibility[] array5 = new CommentVisibility[4];
		array5[0] = CommentVisibility.aqmp;
		array5[1] = CommentVisibility.aqmr;
		array5[2] = CommentVisibility.aqmq;
		array5[3] = CommentVisibility.aqmr;
		// Uses the same twelve coordinates as the first entry; only the fill mode and the two
		// trailing flags differ.
		seriesData[1] = new ChartSeriesData(array5, new long[]
		{
			-27273042329608L,
			-27273042329609L,
			-27273042329602L,
			-27273042329614L,
			-27273042329622L,
			-27273042329621L,
			-27273042329610L,
			-27273042329615L,
			-27273042329602L,
			-27273042329614L,
			0L,
			-27273042329621L
		}, 0L, 0L, FillMode4.aad, true, true);
		// Both value ranges and every segment are built from the same constant set, so the paths
		// depend only on the snapshot value and the rectangle.
		ShapeGeometry geometry = new ShapeGeometry(snapshots, segments, triples, axes, seriesData, new ValueRange(-27273042329608L, -27273042329619L), new ValueRange(-27273042329618L, -27273042329620L));
		geometry.State = default(RenderMode);
		float x = this.OriginX;
		float y = this.OriginY;
		float width = this.ShapeData.arnm().Width;
		float height = this.ShapeData.arnm().Height;
		RectangleF rect = new RectangleF(x, y, width, height);
		// The current smoothing mode is saved so the last line can restore it for later painters
		// sharing this Graphics.
		SmoothingMode smoothing = Graphics.__n8527a891e224136950ff32ca();
		Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		Pen pen = LabelLayout3.CreatePen(this.ShapeData.arno());
		// The paths are scaled to the rectangle at OriginX/OriginY with the size from arnm().
		GraphicsPath[] paths = geometry.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
		// With no paths nothing is drawn, and the method returns before restoring the saved
		// smoothing mode.
		if (paths.Length == 0)
		{
			return;
		}
		// The brush is built against the second path, the one that is both filled and outlined.
		Brush brush = LabelLayout3.CreatePathBrush(ShapeData.arnn(), paths[1]);
		// The fill is skipped when aeha() is true, and the outline is skipped below when akxz() is
		// true, so either can be turned off independently.
		if (!ShapeData.arnn().aeha())
		{
			Graphics.__n5feceb66ffc86f38d952786c(brush, paths[1]);
		}
		if (!ShapeData.arno().akxz())
		{
			Graphics.__n5feceb66ffc86f38d952786c(pen, paths[1]);
		}
		// The base content is drawn after the fill and outline, so it appears on top of them.
		base.DrawContent();
		Graphics.__n5feceb66ffc86f38d952786c(smoothing);
	}
}
