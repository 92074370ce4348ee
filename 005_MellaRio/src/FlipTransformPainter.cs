/*
 * Draws one fixed custom shape and its text. The shape's geometry comes from built-in tables:
 * adjust values, operation records, coordinate triples, an axis layout and path series. The
 * constructor first folds a flip mirror into the shared Graphics, so later path and text drawing
 * is mirrored inside the flip bounds. DrawShape builds a ShapeGeometry from the tables, turns it
 * into paths sized to the origin and bounds, fills and strokes them with anti-aliasing, then calls
 * DrawContent before restoring the smoothing mode. DrawContent fits the text into a fixed fraction
 * of the bounds, adjusted by line weight, alignment and offsets.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Painter whose constructor changes the Graphics transform, so one instance must be built before
/// its drawing calls run on that Graphics.
/// </summary>
internal class FlipTransformPainter : ShapePainter2
{
	internal FlipTransformPainter(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style)
	{
		// Flip modes 4, 2 and 3 mirror horizontally, vertically, or both; any other value leaves
		// the transform unchanged.
		switch (this.ShapeData.FlipMode)
		{
		case 4:
		{
			// Maps x to width - x, so with a flip width of 100 a point at x = 10 lands at 90 and x
			// = 0 lands at 100, keeping the shape inside the same span.
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, this.ShapeData.GetFlipBounds().Width, 0f);
			// MultiplyTransform uses prepend order by default, so this mirror applies to drawing
			// coordinates before the transform already on the Graphics.
			this.Graphics.MultiplyTransform(matrix);
			return;
		}
		case 2:
		{
			float m11 = 1f;
			float m12 = 0f;
			float m21 = 0f;
			float m22 = -1f;
			float dx = 0f;
			RectangleF flipBounds = this.ShapeData.GetFlipBounds();
			// Maps y to height - y, mirroring top and bottom within the flip bounds' height.
			Matrix matrix = new Matrix(m11, m12, m21, m22, dx, flipBounds.Height);
			this.Graphics.MultiplyTransform(matrix);
			return;
		}
		case 3:
		{
			// Negates both axes and shifts by width and height, which equals a 180-degree turn
			// about the centre of the flip bounds.
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, this.ShapeData.GetFlipBounds().Width, this.ShapeData.GetFlipBounds().Height);
			this.Graphics.MultiplyTransform(matrix);
			return;
		}
		default:
			return;
		}
	}

	internal override void DrawShape()
	{
		// Both adjust values start at zero and are always overwritten by one of the two branches
		// below.
		long adjust1 = 0L;
		long adjust2 = 0L;
		// Stored adjust values take priority; the first two entries feed the two snapshots below.
		if (this.ShapeData.AdjustValues != null && this.ShapeData.AdjustValues.Values.Count > 0)
		{
			adjust1 = System.Convert.ToInt64(this.ShapeData.AdjustValues.Values[0]);
			adjust2 = System.Convert.ToInt64(this.ShapeData.AdjustValues.Values[1]);
		}
		else
		{
			// Fallback pair used when the shape has no adjust values or an empty list.
			adjust1 = -20833L;
			adjust2 = 62500L;
		}
		// Pairs each adjust value with a name so the geometry tables can refer to it.
		Snapshot[] snapshots = new Snapshot[]
		{
			new Snapshot(RecordTableEnumerator.b("", 14), adjust1),
			new Snapshot(RecordTableEnumerator.b("", 14), adjust2)
		};
		// Each record holds an operation kind and three long operands; only the last five records
		// set the final flag to true.
		SegmentRecord[] segments = new SegmentRecord[]
		{
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.CosArcTan2, -27273042329655L, -27273042329612L, -27273042329613L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.SinArcTan2, -27273042329656L, -27273042329612L, -27273042329613L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.CosArcTan2, -27273042329656L, -27273042329616L, -27273042329617L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.SinArcTan2, -27273042329655L, -27273042329616L, -27273042329617L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329606L, -27273042329618L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329607L, -27273042329619L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329620L, 0L, -27273042329614L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329621L, 0L, -27273042329615L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.Modulus, -27273042329622L, -27273042329623L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329604L, 6600L, 21600L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329624L, 0L, -27273042329625L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329626L, 1L, 3L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329604L, 1800L, 21600L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329627L, -27273042329628L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329629L, -27273042329622L, -27273042329624L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329629L, -27273042329623L, -27273042329624L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329630L, -27273042329614L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329631L, -27273042329615L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329604L, 4800L, 21600L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329627L, 2L, 1L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329634L, -27273042329635L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329636L, -27273042329622L, -27273042329624L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329636L, -27273042329623L, -27273042329624L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329637L, -27273042329614L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329638L, -27273042329615L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329604L, 1200L, 21600L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329604L, 600L, 21600L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329614L, -27273042329642L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329632L, -27273042329641L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.AddSubtract, -27273042329639L, -27273042329628L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329602L, 2977L, 21600L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329603L, 3262L, 21600L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329602L, 17087L, 21600L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329603L, 17337L, 21600L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329602L, 67L, 21600L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329603L, 21577L, 21600L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329602L, 21582L, 21600L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329603L, 1235L, 21600L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.ArcTan2, -27273042329612L, -27273042329613L, 0L, false),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new SegmentRecord(RecordTableEnumerator.b("", 14), ContentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		};
		// Five coordinate triples handed to the geometry unchanged.
		CoordinateTriple[] triples = new CoordinateTriple[]
		{
			new CoordinateTriple(-27273042329650L, -27273042329607L, -27273042329657L),
			new CoordinateTriple(-27273042329606L, -27273042329651L, -27273042329658L),
			new CoordinateTriple(-27273042329652L, -27273042329607L, 0L),
			new CoordinateTriple(-27273042329606L, -27273042329653L, -27273042329659L),
			new CoordinateTriple(-27273042329614L, -27273042329615L, -27273042329654L)
		};
		// One axis layout whose two limit pairs span -2147483647 to 2147483647, the full positive
		// and negative int range.
		AxisLayout[] axes = new AxisLayout[]
		{
			new AxisLayout(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L)
		};
		// Five path series. In each, the value count equals two per MoveTo plus four per ArcTo.
		// For example, the first series has 46 values for one MoveTo and eleven ArcTo commands.
		// Only the last series uses FillMode4.None and a false final flag.
		ChartSeriesData[] seriesList = new ChartSeriesData[]
		{
			new ChartSeriesData(new CommentVisibility[]
			{
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.ArcTo,
				CommentVisibility.ArcTo,
				CommentVisibility.ArcTo,
				CommentVisibility.ArcTo,
				CommentVisibility.ArcTo,
				CommentVisibility.ArcTo,
				CommentVisibility.ArcTo,
				CommentVisibility.ArcTo,
				CommentVisibility.ArcTo,
				CommentVisibility.ArcTo,
				CommentVisibility.Close
			}, new long[]
			{
				3900L, 14370L, 6753L, 9190L, -11429249L, 7426832L, 5333L, 7267L, -8646143L, 5396714L,
				4365L, 5945L, -8748475L, 5983381L, 4857L, 6595L, -7859164L, 7034504L, 5333L, 7273L,
				-4722533L, 6541615L, 6775L, 9220L, -2776035L, 7816140L, 5785L, 7867L, 37501L, 6842000L,
				6752L, 9215L, 1347096L, 6910353L, 7720L, 10543L, 3974558L, 4542661L, 4360L, 5918L,
				-16496525L, 8804134L, 4345L, 5945L, -14809710L, 9151131L
			}, 43200L, 43200L, FillMode4.Normal, true, true),
			new ChartSeriesData(new CommentVisibility[]
			{
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.Close
			}, new long[]
			{
				-27273042329643L, -27273042329615L, -27273042329642L, -27273042329642L, 0L, 21600000L
			}, 0L, 0L, FillMode4.Normal, true, true),
			new ChartSeriesData(new CommentVisibility[]
			{
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.Close
			}, new long[]
			{
				-27273042329644L, -27273042329633L, -27273042329641L, -27273042329641L, 0L, 21600000L
			}, 0L, 0L, FillMode4.Normal, true, true),
			new ChartSeriesData(new CommentVisibility[]
			{
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.Close
			}, new long[]
			{
				-27273042329645L, -27273042329640L, -27273042329628L, -27273042329628L, 0L, 21600000L
			}, 0L, 0L, FillMode4.Normal, true, true),
			new ChartSeriesData(new CommentVisibility[]
			{
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo,
				CommentVisibility.MoveTo,
				CommentVisibility.ArcTo
			}, new long[]
			{
				4693L, 26177L, 4345L, 5945L, 5204520L, 1585770L, 6928L, 34899L, 4360L, 5918L,
				4416628L, 686848L, 16478L, 39090L, 6752L, 9215L, 8257449L, 844866L, 28827L, 34751L,
				6752L, 9215L, 387196L, 959901L, 34129L, 22954L, 5785L, 7867L, -4217541L, 4255042L,
				41798L, 15354L, 5333L, 7273L, 1819082L, 1665090L, 38324L, 5426L, 4857L, 6595L,
				-824660L, 891534L, 29078L, 3952L, 4857L, 6595L, -8950887L, 1091722L, 22141L, 4720L,
				4365L, 5945L, -9809656L, 1061181L, 14000L, 5192L, 6753L, 9190L, -4002417L, 739161L,
				4127L, 15789L, 6753L, 9190L, 9459261L, 711490L
			}, 43200L, 43200L, FillMode4.None, true, false)
		};
		// The two value ranges are passed alongside the tables to complete the geometry.
		ShapeGeometry geometry = new ShapeGeometry(snapshots, segments, triples, axes, seriesList, new ValueRange(-27273042329646L, -27273042329647L), new ValueRange(-27273042329648L, -27273042329649L));
		// The geometry's state is set before BuildPaths is called on it.
		geometry.State(RenderMode.Default);
		float x = this.OriginX;
		float y = this.OriginY;
		// Width and height come from GetBounds, while the constructor's flip used GetFlipBounds.
		float width = this.ShapeData.GetBounds().Width;
		float height = this.ShapeData.GetBounds().Height;
		RectangleF bounds = new RectangleF(x, y, width, height);
		// The current smoothing mode is saved so it can be restored after drawing.
		SmoothingMode smoothingMode = this.Graphics.GetSmoothingMode();
		this.Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
		// One pen is created from the line settings and reused for every stroked path.
		Pen pen = LabelLayout3.CreatePen(this.ShapeData.GetLine());
		// Paths are built in page coordinates starting at the painter's origin and scaled to the
		// shape's width and height.
		GraphicsPath[] paths = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int pathCount = paths.Length;
		// With no paths the method returns before DrawContent, so no text is drawn.
		if (pathCount == 0)
		{
			return;
		}
		// The loop stops before the final path, so that path is neither filled nor stroked here.
		for (int i = 0; i < pathCount - 1; i++)
		{
			GraphicsPath graphicsPath = paths[i];
			// The fill and line checks run separately for each path, so a hidden fill still allows
			// outlines and a hidden line still allows fills.
			if (!this.ShapeData.GetFill().IsHidden())
			{
				// A brush is built for each path because CreatePathBrush is given that path.
				Brush brush = LabelLayout3.CreatePathBrush(this.ShapeData.GetFill(), graphicsPath);
				this.Graphics.FillPath(brush, graphicsPath);
			}
			if (!this.ShapeData.GetLine().IsHidden())
			{
				this.Graphics.DrawPath(pen, graphicsPath);
			}
		}
		// Text is drawn after the paths so it sits on top, while anti-aliasing and the flip
		// transform still apply.
		this.DrawContent();
		this.Graphics.SetSmoothingMode(smoothingMode);
	}

	/// <summary>
	/// Places text in a box starting 16% across and 23% down the bounds, sized to 60% of the width
	/// and 60% of the height. For bounds 0,0,200,100 this gives x 32, y 23, width 120 and height
	/// 60.
	/// </summary>
	internal override void DrawContent()
	{
		RectangleF bounds = this.ShapeData.GetBounds();
		float x = bounds.X + this.ShapeData.GetBounds().Width * 0.16f;
		RectangleF bounds2 = this.ShapeData.GetBounds();
		float y = bounds2.Y + this.ShapeData.GetBounds().Height * 0.23f;
		float width = this.ShapeData.GetBounds().Width * 0.6f;
		RectangleF bounds3 = this.ShapeData.GetBounds();
		RectangleF textRect = new RectangleF(x, y, width, bounds3.Height * 0.6f);
		if (!this.ShapeData.GetLine().IsHidden())
		{
			// Inflating by minus half the line weight on every side keeps text off the outline.
			// With weight 4 the example box becomes 34,25 with size 116 by 56.
			textRect.Inflate(-(this.ShapeData.GetLine().GetWeight() / 2f), -(this.ShapeData.GetLine().GetWeight() / 2f));
		}
		float spacing = LabelLayout3.LineSpacing(this.ShapeData.GetFont());
		// Right and Justify shift the box right by one line spacing without changing its width.
		// General and Left instead narrow it from the right. Other alignments keep the box
		// unchanged.
		if (this.ShapeData.GetHorizontalAlignment() == ShapeKind2.Right || this.ShapeData.GetHorizontalAlignment() == ShapeKind2.Justify)
		{
			textRect.X += spacing;
		}
		else if (this.ShapeData.GetHorizontalAlignment() == ShapeKind2.General || this.ShapeData.GetHorizontalAlignment() == ShapeKind2.Left)
		{
			textRect.Width -= spacing;
		}
		// The shape's own text offset moves the box before any frame offset is removed.
		textRect.X += (float)this.ShapeData.GetTextOffset().GetX();
		textRect.Y += (float)this.ShapeData.GetTextOffset().GetY();
		float offsetX = 0f;
		float offsetY = 0f;
		// A frame offset is computed only for an unrotated text frame; otherwise both offsets stay
		// 0 and the subtractions below change nothing.
		if (this.ShapeData.TextFrame != null && this.ShapeData.TextFrame.GetRotation() == 0)
		{
			ShapePainter2.ComputeOffset(this.ShapeData, out offsetX, out offsetY);
		}
		textRect.X -= offsetX;
		textRect.Y -= offsetY;
		// The finished box, text, format, font, colour and both alignments go to the shared
		// rotated-text routine.
		LabelLayout3.DrawRotatedText(this.Graphics, this.ShapeData, textRect, this.ShapeData.GetText(), this.ShapeData.GetTextFormat(), this.ShapeData.GetFont(), this.ShapeData.GetFontColor(), this.ShapeData.GetHorizontalAlignment(), this.ShapeData.GetVerticalAlignment());
	}
}
