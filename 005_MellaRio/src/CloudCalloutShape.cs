/*
 * Draws a callout shape whose outline comes from a Codec built from fixed tables of formula
 * segments, curve sections and two adjustment values. The constructor picks a mirroring matrix
 * from gee.asva and hands it to gea through __n6b86b273ff34fce19d6b804e. The draw method gets the
 * shape's paths for a rectangle at (geg, geh) sized by gee.aswi(), fills and strokes them, and
 * then calls RenderOverlay. RenderOverlay lays out an inner rectangle and passes it to
 * DrawingHelper. While the paths and overlay are drawn, gea's smoothing mode is set to
 * anti-aliasing, and the previous mode is restored afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Parser.Biff_Records;
/// <summary>
/// Derives from ShapeBase2, which supplies gea, gee, geg and geh used throughout; the two overrides
/// replace its drawing step and its overlay step.
/// </summary>
internal class CloudCalloutShape : ShapeBase2
{
    internal CloudCalloutShape(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
        // A value of 3 is handled separately because it mirrors both axes. Values 2 and 4 mirror
        // one axis each, and any other value passes no matrix to gea from this constructor.
        if (gee.asva != 3)
        {
            switch (gee.asva)
            {
                case 2:
                    {
                        // Negating y and translating by the height maps y to Height - y. With a
                        // height of 80, a point at y = 10 lands at y = 70, which mirrors top to
                        // bottom inside the same box.
                        Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, gee.asxg().Height);
                        gea.__n6b86b273ff34fce19d6b804e(matrix);
                        break;
                    }
                case 4:
                    {
                        // Maps x to Width - x, so with a width of 100, x = 10 becomes 90, which
                        // mirrors left to right inside the same box.
                        Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, gee.asxg().Width, 0f);
                        gea.__n6b86b273ff34fce19d6b804e(matrix);
                        break;
                    }
            }
        }
        else
        {
            // Negates both coordinates and translates by the full size, which turns the box by 180
            // degrees in place. With a size of 100 by 80, the point (10, 10) goes to (90, 70).
            Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, gee.asxg().Width, gee.asxg().Height);
            gea.__n6b86b273ff34fce19d6b804e(matrix);
        }
    }

    /// <summary>
    /// Renders the shape: builds its geometry in the rectangle at the base-class position (geg,
    /// geh), fills and strokes the resulting paths, then draws the overlay.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        long adjustX;
        long adjustY;
        // The current mode is saved first so it can be put back once anti-aliasing has been forced
        // on for the outline and the overlay.
        SmoothingMode smoothingMode = gea.__n4ec9599fc203d176a301536c();
        gea.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        // The pen is created once from gee.aswk() and reused for every path stroked in the loop.
        Pen pen = DrawingHelper.ayvy(gee.aswk());
        float num = geg;
        float num1 = geh;
        // Only the size comes from gee.aswi(); the origin is geg and geh. RenderOverlay, by
        // contrast, takes X and Y from gee.aswi() as well.
        RectangleF rectangleF = new RectangleF(num, num1, gee.aswi().Width, gee.aswi().Height);
        // The two adjustment values come from the first two entries of gee.asvn.aksh when that
        // object exists and its list is non-empty; otherwise the fixed pair below is used.
        if (gee.asvn != null && gee.asvn.aksh.Count > 0)
        {
            adjustX = Convert.ToInt64(gee.asvn.aksh[0]);
            adjustY = Convert.ToInt64(gee.asvn.aksh[1]);
        }
        else
        {
            // Fallback pair that feeds the two NamedOffset entries of the Codec, in the same way
            // supplied values would.
            adjustX = -20833L;
            adjustY = 62500L;
        }
        // The Codec receives, in order, the two named adjustment values, the formula segments, the
        // locators, one bounds entry, five curve sections and two CurveOffset values. Everything
        // except the adjustments is fixed, so only the adjustments and the rectangle passed later
        // can differ between shapes.
        Codec codec = new Codec(
            new NamedOffset[]
            {
                new NamedOffset(FilePassRecord.b("", 3), adjustX),
                new NamedOffset(FilePassRecord.b("", 3), adjustY)
            },
            new PathSegment[]
            {
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.CosArcTan, -27273042329655L, -27273042329612L, -27273042329613L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.SinArcTan, -27273042329656L, -27273042329612L, -27273042329613L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.CosArcTan, -27273042329656L, -27273042329616L, -27273042329617L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.SinArcTan, -27273042329655L, -27273042329616L, -27273042329617L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329606L, -27273042329618L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329607L, -27273042329619L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329620L, 0L, -27273042329614L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329621L, 0L, -27273042329615L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.Modulus, -27273042329622L, -27273042329623L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329604L, 6600L, 21600L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329624L, 0L, -27273042329625L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329626L, 1L, 3L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329604L, 1800L, 21600L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329627L, -27273042329628L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329629L, -27273042329622L, -27273042329624L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329629L, -27273042329623L, -27273042329624L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329630L, -27273042329614L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329631L, -27273042329615L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329604L, 4800L, 21600L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329627L, 2L, 1L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329634L, -27273042329635L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329636L, -27273042329622L, -27273042329624L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329636L, -27273042329623L, -27273042329624L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329637L, -27273042329614L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329638L, -27273042329615L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329604L, 1200L, 21600L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329604L, 600L, 21600L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329614L, -27273042329642L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329632L, -27273042329641L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.AddSubtract, -27273042329639L, -27273042329628L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329602L, 2977L, 21600L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329603L, 3262L, 21600L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329602L, 17087L, 21600L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329603L, 17337L, 21600L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329602L, 67L, 21600L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329603L, 21577L, 21600L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329602L, 21582L, 21600L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329603L, 1235L, 21600L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.ArcTan, -27273042329612L, -27273042329613L, 0L, false),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329603L, 1L, 2L, true),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329602L, 1L, 2L, true),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                new PathSegment(FilePassRecord.b("", 3), SegmentFlag.MultiplyDivide, -27273042329601L, 3L, 4L, true)
            },
            new RecordLocator[]
            {
                new RecordLocator(-27273042329650L, -27273042329607L, -27273042329657L),
                new RecordLocator(-27273042329606L, -27273042329651L, -27273042329658L),
                new RecordLocator(-27273042329652L, -27273042329607L, 0L),
                new RecordLocator(-27273042329606L, -27273042329653L, -27273042329659L),
                new RecordLocator(-27273042329614L, -27273042329615L, -27273042329654L)
            },
            new CurveBounds[]
            {
                new CurveBounds(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L)
            },
            new CurveSection[]
            {
                new CurveSection(
                    new SegmentKind[] { SegmentKind.Angle, SegmentKind.AngleRatio, SegmentKind.AngleRatio, SegmentKind.AngleRatio, SegmentKind.AngleRatio, SegmentKind.AngleRatio, SegmentKind.AngleRatio, SegmentKind.AngleRatio, SegmentKind.AngleRatio, SegmentKind.AngleRatio, SegmentKind.AngleRatio, SegmentKind.AngleRatio, default(SegmentKind) },
                    new long[] { 3900L, 14370L, 6753L, 9190L, -11429249L, 7426832L, 5333L, 7267L, -8646143L, 5396714L, 4365L, 5945L, -8748475L, 5983381L, 4857L, 6595L, -7859164L, 7034504L, 5333L, 7273L, -4722533L, 6541615L, 6775L, 9220L, -2776035L, 7816140L, 5785L, 7867L, 37501L, 6842000L, 6752L, 9215L, 1347096L, 6910353L, 7720L, 10543L, 3974558L, 4542661L, 4360L, 5918L, -16496525L, 8804134L, 4345L, 5945L, -14809710L, 9151131L },
                    43200L, 43200L, LineStyle.Moveto, true, true),
                new CurveSection(
                    new SegmentKind[] { SegmentKind.Angle, SegmentKind.AngleRatio, default(SegmentKind) },
                    new long[] { -27273042329643L, -27273042329615L, -27273042329642L, -27273042329642L, 0L, 21600000L },
                    0L, 0L, LineStyle.Moveto, true, true),
                new CurveSection(
                    new SegmentKind[] { SegmentKind.Angle, SegmentKind.AngleRatio, default(SegmentKind) },
                    new long[] { -27273042329644L, -27273042329633L, -27273042329641L, -27273042329641L, 0L, 21600000L },
                    0L, 0L, LineStyle.Moveto, true, true),
                new CurveSection(
                    new SegmentKind[] { SegmentKind.Angle, SegmentKind.AngleRatio, default(SegmentKind) },
                    new long[] { -27273042329645L, -27273042329640L, -27273042329628L, -27273042329628L, 0L, 21600000L },
                    0L, 0L, LineStyle.Moveto, true, true),
                new CurveSection(
                    new SegmentKind[] { SegmentKind.Angle, SegmentKind.AngleRatio, SegmentKind.Angle, SegmentKind.AngleRatio, SegmentKind.Angle, SegmentKind.AngleRatio, SegmentKind.Angle, SegmentKind.AngleRatio, SegmentKind.Angle, SegmentKind.AngleRatio, SegmentKind.Angle, SegmentKind.AngleRatio, SegmentKind.Angle, SegmentKind.AngleRatio, SegmentKind.Angle, SegmentKind.AngleRatio, SegmentKind.Angle, SegmentKind.AngleRatio, SegmentKind.Angle, SegmentKind.AngleRatio, SegmentKind.Angle, SegmentKind.AngleRatio },
                    new long[] { 4693L, 26177L, 4345L, 5945L, 5204520L, 1585770L, 6928L, 34899L, 4360L, 5918L, 4416628L, 686848L, 16478L, 39090L, 6752L, 9215L, 8257449L, 844866L, 28827L, 34751L, 6752L, 9215L, 387196L, 959901L, 34129L, 22954L, 5785L, 7867L, -4217541L, 4255042L, 41798L, 15354L, 5333L, 7273L, 1819082L, 1665090L, 38324L, 5426L, 4857L, 6595L, -824660L, 891534L, 29078L, 3952L, 4857L, 6595L, -8950887L, 1091722L, 22141L, 4720L, 4365L, 5945L, -9809656L, 1061181L, 14000L, 5192L, 6753L, 9190L, -4002417L, 739161L, 4127L, 15789L, 6753L, 9190L, 9459261L, 711490L },
                    43200L, 43200L, LineStyle.Lineto, true, false)
            },
            new CurveOffset(-27273042329646L, -27273042329647L),
            new CurveOffset(-27273042329648L, -27273042329649L));
        codec.adhn(default(Alignment));
        // adhn is first called with a default Alignment and then with the rectangle's X, Y, Width
        // and Height as separate floats. This second call returns the array of paths, and the loop
        // below depends on the order of that array.
        GraphicsPath[] graphicsPathArray = codec.adhn(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        int length = graphicsPathArray.Length;
        // With no paths, the method returns at once and RenderOverlay is not called either.
        if (length == 0)
        {
            return;
        }
        // The bound length - 1 stops before the last path, so the final entry of the array is
        // neither filled nor stroked here. With a single path, the loop body does not run at all.
        for (int i = 0; i < length - 1; i++)
        {
            // Each path is filled before it is stroked, so its outline is drawn over its fill. The
            // fill is skipped when gee.aswj().rwy() returns true.
            if (!gee.aswj().rwy())
            {
                // The brush helper receives the path as well as gee.aswj(), and a new brush is
                // made for each path rather than shared across the loop.
                Brush brush = DrawingHelper.ayvy(gee.aswj(), graphicsPathArray[i]);
                gea.__n5feceb66ffc86f38d952786c(brush, graphicsPathArray[i]);
            }
            // Stroking is skipped when gee.aswk().vgn() returns true. The same test in
            // RenderOverlay decides whether the inner rectangle is pulled in by half of vgu().
            if (!gee.aswk().vgn())
            {
                gea.__n5feceb66ffc86f38d952786c(pen, graphicsPathArray[i]);
            }
        }
        // The overlay is drawn while anti-aliasing is still set, because the saved mode is only
        // restored on the next line.
        this.RenderOverlay();
        gea.__n5feceb66ffc86f38d952786c(smoothingMode);
    }

    /// <summary>
    /// Lays out an inner rectangle as fixed fractions of gee.aswi(), then adjusts it for the
    /// outline width, for an offset from gee.aswl() and for the kind from gee.aswn(). It shifts the
    /// rectangle by gee.asvv() and passes it to DrawingHelper.ayvy.
    /// </summary>
    internal override void RenderOverlay()
    {
        float offset;
        RectangleF bounds = this.gee.aswi();
        // The left edge is at 16% of the width and the top at 23% of the height, with 60% of each
        // dimension. Bounds of (0, 0, 200, 100) give (32, 23, 120, 60).
        RectangleF textRect = new RectangleF(bounds.X + bounds.Width * 0.16f, bounds.Y + bounds.Height * 0.23f, bounds.Width * 0.6f, bounds.Height * 0.6f);
        if (!this.gee.aswk().vgn())
        {
            // Inflating by minus half of vgu() pulls each side in by that half. With vgu() = 4,
            // the example becomes (34, 25, 116, 56).
            textRect.Inflate(-(this.gee.aswk().vgu() / 2f), -(this.gee.aswk().vgu() / 2f));
        }
        // DrawingHelper.ayvy derives the offset from gee.aswl(). Depending on the kind below, it
        // is applied either as a shift to the right or as a reduction in width.
        offset = DrawingHelper.ayvy(this.gee.aswl());
        // Vertical and VerticalStacked move the rectangle right by the offset without changing its
        // width.
        if (this.gee.aswn() == ShapeKind.Vertical)
        {
            textRect.X += offset;
        }
        else
        {
            if (this.gee.aswn() == ShapeKind.VerticalStacked)
            {
                textRect.X += offset;
            }
            else
            {
                // The default kind and VerticalRotated narrow the rectangle from the right by the
                // offset instead, and any other kind leaves it unchanged.
                if (this.gee.aswn() == default(ShapeKind) || this.gee.aswn() == ShapeKind.VerticalRotated)
                {
                    textRect.Width -= offset;
                }
            }
        }
        // The final shift by the two values from gee.asvv() comes after all size changes, so it
        // moves the rectangle without resizing it.
        textRect.X += (float)(this.gee.asvv().aksd());
        textRect.Y += (float)(this.gee.asvv().aksf());
        // Passes gea, gee, the adjusted rectangle and six more values read from gee to this
        // overload of DrawingHelper.ayvy.
        DrawingHelper.ayvy(this.gea, this.gee, textRect, this.gee.aswx(), this.gee.aswr(), this.gee.aswl(), this.gee.aswm(), this.gee.aswn(), this.gee.aswp());
    }
}
