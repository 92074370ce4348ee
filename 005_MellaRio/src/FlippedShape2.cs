/*
 * Paints a shape whose outline comes from fixed formula tables given to ShapeGeometry; only the
 * first adjustment value and the box size vary between calls. The constructor may first mirror the
 * drawing horizontally. The draw method builds paths for the box at OriginX/OriginY, fills and
 * strokes each one, then calls base.DrawContent and restores the smoothing mode it changed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class FlippedShape2 : ShapePainter2
{
	internal FlippedShape2(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style)
	{
		switch (hex.arme)
		{
		case 1:
		case 4:
			{
				// For hex.arme 1 or 4, a matrix mapping x to Width - x (Width from hex.arok()) is
				// handed to Graphics. With Width 100, x=20 maps to 80 and y is unchanged.
				Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, hex.arok().Width, 0f);
				Graphics.__n6b86b273ff34fce19d6b804e(matrix);
				break;
			}
		}
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// The adjustment is hex.armr.mmn[0] when the list has an entry. It is 50000 both when armr
		// is null and when the list is empty.
		long lng = 0;
		if (hex.armr != null)
		{
			if (hex.armr.mmn.Count > 0)
			{
				lng = Convert.ToInt64(hex.armr.mmn[0]);
			}
			else
			{
				lng = 50000L;
			}
		}
		else
		{
			lng = 50000L;
		}
		// The adjustment enters the geometry only through this one unnamed Snapshot; every table
		// below is constant.
		Snapshot[] array = new Snapshot[1]
		{
			new Snapshot("", lng)
		};
		// Thirty-eight formula records, each an operation kind with three operands, are passed
		// unchanged to ShapeGeometry. The last four carry a true flag where the others carry
		// false.
		SegmentRecord[] array2 = new SegmentRecord[38]
		{
			new SegmentRecord("", ContentKind.Pin, 0L, 27273042316901L, 87500L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329613L, -27273042329602L, -27273042329604L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329604L, 0L, -27273042329613L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329613L, -27273042329613L, -27273042329615L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329604L, -27273042329604L, -27273042329615L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329617L, 2L, 1L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329618L, 0L, -27273042329616L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329619L, 0L, -27273042329613L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329620L, -27273042329602L, -27273042329604L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329619L, 1L, 2L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329622L, 0L, -27273042329613L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329623L, -27273042329646L, -27273042329604L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329607L, 0L, -27273042329624L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329607L, -27273042329624L, 0L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329613L, 9598L, 32768L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329627L, -27273042329602L, -27273042329604L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329604L, 0L, -27273042329627L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329604L, -27273042329604L, 1L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329629L, -27273042329629L, 1L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329630L, 0L, -27273042329631L, false),
			new SegmentRecord("", ContentKind.SquareRoot, -27273042329632L, 0L, 0L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329633L, -27273042329646L, -27273042329604L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329607L, 0L, -27273042329634L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329607L, -27273042329634L, 0L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329621L, 0L, -27273042329614L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329637L, 1L, 2L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329614L, -27273042329638L, -27273042329602L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329639L, -1L, 1L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329646L, -1L, 1L, false),
			new SegmentRecord("", ContentKind.ArcTan, -27273042329640L, -27273042329641L, 0L, false),
			new SegmentRecord("", ContentKind.ArcTan, -27273042329640L, -27273042329646L, 0L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329643L, 0L, 21600000L, false),
			new SegmentRecord("", ContentKind.AddSubtract, -27273042329644L, 0L, -27273042329642L, false),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new SegmentRecord("", ContentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
		};
		CoordinateTriple[] array3 = new CoordinateTriple[4]
		{
			new CoordinateTriple(-27273042329610L, -27273042329609L, -27273042329647L),
			new CoordinateTriple(-27273042329608L, -27273042329607L, -27273042329648L),
			new CoordinateTriple(-27273042329610L, -27273042329611L, -27273042329649L),
			new CoordinateTriple(-27273042329614L, -27273042329607L, 0L)
		};
		AxisLayout[] array4 = new AxisLayout[1]
		{
			new AxisLayout(false, 27273042316901L, 0L, 87500L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329614L, -27273042329607L)
		};
		// One path description: a four-slot command list with only the first three set (MoveTo,
		// then two ArcTo), the fourth left at the enum default, plus ten operand values.
		ChartSeriesData[] array5 = new ChartSeriesData[1];
		CommentVisibility[] array6 = new CommentVisibility[4];
		array6[0] = CommentVisibility.MoveTo;
		array6[1] = CommentVisibility.ArcTo;
		array6[2] = CommentVisibility.ArcTo;
		array5[0] = new ChartSeriesData(array6, new long[10]
		{
			-27273042329610L,
			-27273042329611L,
			-27273042329602L,
			-27273042329646L,
			-27273042329649L,
			-27273042329648L,
			-27273042329638L,
			-27273042329624L,
			-27273042329642L,
			-27273042329645L
		}, 0L, 0L, FillMode4.Normal, true, true);
		// The geometry combines the snapshot, formulas, triples, axis layout and path description
		// with two value ranges. It is set to RenderMode.Normal before paths are built.
		ShapeGeometry geometry = new ShapeGeometry(array, array2, array3, array4, array5, new ValueRange(-27273042329628L, -27273042329635L), new ValueRange(-27273042329614L, -27273042329636L));
		geometry.State(RenderMode.Normal);
		float num = OriginX;
		float num2 = OriginY;
		// Position comes from OriginX/OriginY and only the size from hex.arnm(), which is called
		// once for the width and again for the height.
		RectangleF size = hex.arnm();
		float width = size.Width;
		RectangleF size2 = hex.arnm();
		float height = size2.Height;
		RectangleF rect = new RectangleF(num, num2, width, height);
		// The current smoothing mode is saved before switching to anti-aliasing, so it can be put
		// back once all paths are painted.
		SmoothingMode smoothingMode = Graphics.__n8527a891e224136950ff32ca();
		Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		Pen pen = LabelLayout3.CreatePen(hex.arno());
		GraphicsPath[] array7 = geometry.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
		int num3 = array7.Length;
		// With no paths the method returns here, so base.DrawContent is not called and the saved
		// smoothing mode is not reapplied.
		if (num3 == 0)
		{
			return;
		}
		int num4 = 0;
		while (true)
		{
			// After the last path, base.DrawContent runs while anti-aliasing is still on; the
			// saved mode is restored afterwards.
			if (num4 >= num3)
			{
				base.DrawContent();
				Graphics.__n5feceb66ffc86f38d952786c(smoothingMode);
				break;
			}
			// Each path gets its own brush built from hex.arnn() and that path; this step is
			// skipped when hex.arnn().aeha() is true.
			if (!hex.arnn().aeha())
			{
				Brush brush = LabelLayout3.CreatePathBrush(hex.arnn(), array7[num4]);
				Graphics.__n5feceb66ffc86f38d952786c(brush, array7[num4]);
			}
			// The single pen made before the loop is reused for every path; this step is skipped
			// when hex.arno().akxz() is true.
			if (!hex.arno().akxz())
			{
				Graphics.__n5feceb66ffc86f38d952786c(pen, array7[num4]);
			}
			num4++;
		}
	}
}
