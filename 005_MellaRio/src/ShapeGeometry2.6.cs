/*
 * Computes layout rectangles and corner points for shapes described by ShapeStyle3. The two bounds
 * methods scale adjustment values from arlw.mls (value divided by 100000) by armk() and arml(), or
 * fall back to fixed fractions when those values are absent. They then widen the base rectangle at
 * (armn(), armo()) by any overhang and inflate it by half of armt().akxk() on each side.
 * SetAnchorPoints writes arlr and arls from arnp() and the edge kinds of armt(). BuildShapeBounds
 * builds a WorkbookModel and measures its first path instead, while the point helpers turn point
 * lists into arrays and integer-aligned boxes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ShapeGeometry2
{
    internal static RectangleF GetShapeBounds(ShapeStyle3 A_0)
    {
        float a;
        float b;
        float num3;
        float num5;
        float num6;
        float num7;
        float num9;
        float num10;
        // Needs at least eight values. Odd indices scale by armk() and even ones by arml(), so the
        // pairs (mls[1], mls[0]), (mls[3], mls[2]), (mls[5], mls[4]) and (mls[7], mls[6]) each
        // give one x,y point, and 100000 maps to the full size.
        if (A_0.arlw != null && A_0.arlw.mls.Count > 7)
        {
            a = (Convert.ToSingle(A_0.arlw.mls[1]) / 100000f) * A_0.armk();
            b = (Convert.ToSingle(A_0.arlw.mls[0]) / 100000f) * A_0.arml();
            num3 = (Convert.ToSingle(A_0.arlw.mls[3]) / 100000f) * A_0.armk();
            num5 = (Convert.ToSingle(A_0.arlw.mls[2]) / 100000f) * A_0.arml();
            num6 = (Convert.ToSingle(A_0.arlw.mls[5]) / 100000f) * A_0.armk();
            num7 = (Convert.ToSingle(A_0.arlw.mls[4]) / 100000f) * A_0.arml();
            num9 = (Convert.ToSingle(A_0.arlw.mls[7]) / 100000f) * A_0.armk();
            num10 = (Convert.ToSingle(A_0.arlw.mls[6]) / 100000f) * A_0.arml();
        }
        else
        {
            // With armk() = 120, the default x values are about -10, -10, -20 and -10.7.
            a = -0.08333f * A_0.armk();
            b = 0.1875f * A_0.arml();
            num3 = -0.08333f * A_0.armk();
            num5 = 0.1875f * A_0.arml();
            num6 = -0.16667f * A_0.armk();
            num7 = 1f * A_0.arml();
            num9 = -0.08918f * A_0.armk();
            num10 = 1.12963f * A_0.arml();
        }
        float num11 = 0f;
        float num12;
        // Finds the smallest x of the four points: first the smaller of a and num3, then num6
        // against that, then num9 against the result.
        if (num6 <= ((a > num3) ? num3 : a))
        {
            num12 = num6;
        }
        else if (a <= num3)
        {
            num12 = a;
        }
        else
        {
            num12 = num3;
        }
        if (num9 <= num12)
        {
            num12 = num9;
        }
        float num13;
        // Finds the largest x in the same order as the minimum above.
        if (num6 >= ((a < num3) ? num3 : a))
        {
            num13 = num6;
        }
        else if (a >= num3)
        {
            num13 = a;
        }
        else
        {
            num13 = num3;
        }
        if (num9 >= num13)
        {
            num13 = num9;
        }
        // Overhang below 0 and overhang past armk() both add to the extra width. With the
        // defaults, the minimum is -0.16667*armk() and the maximum is still negative, so the extra
        // width is 0.16667*armk().
        if (num12 < 0f)
        {
            num11 += -num12;
        }
        if (num13 > A_0.armk())
        {
            num11 += num13 - A_0.armk();
        }
        float num14 = 0f;
        float num15;
        // Repeats the same min/max scan on the y values. With the defaults, the minimum
        // 0.1875*arml() is not negative and the maximum 1.12963*arml() exceeds arml(), so the
        // extra height is 0.12963*arml().
        if (num7 <= ((b > num5) ? num5 : b))
        {
            num15 = num7;
        }
        else if (b <= num5)
        {
            num15 = b;
        }
        else
        {
            num15 = num5;
        }
        if (num10 <= num15)
        {
            num15 = num10;
        }
        float num16;
        if (num7 >= ((b < num5) ? num5 : b))
        {
            num16 = num7;
        }
        else if (b >= num5)
        {
            num16 = b;
        }
        else
        {
            num16 = num5;
        }
        if (num10 >= num16)
        {
            num16 = num10;
        }
        if (num15 < 0f)
        {
            num14 += -num15;
        }
        if (num16 > A_0.arml())
        {
            num14 += num16 - A_0.arml();
        }
        // Only the size grows; the origin stays at (armn(), armo()) whichever side overhangs.
        RectangleF result = new RectangleF(A_0.armn(), A_0.armo(), A_0.armk() + num11, A_0.arml() + num14);
        // Inflate moves each edge outward by half of akxk(), so the width and height each grow by
        // akxk() in total.
        result.Inflate(A_0.armt().akxk() / 2f, A_0.armt().akxk() / 2f);
        return result;
    }

    internal static RectangleF GetSimpleShapeBounds(ShapeStyle3 A_0)
    {
        float num = A_0.armk();
        float num2 = A_0.arml();
        float num3 = 0f;
        float num4 = 0f;
        float num5 = 0f;
        float num6 = 0f;
        // Needs two values. Here mls[0] scales by width and mls[1] by height, the reverse of the
        // pairing in GetShapeBounds.
        if (A_0.arlw != null && A_0.arlw.mls.Count > 1)
        {
            num3 = (Convert.ToSingle(A_0.arlw.mls[0]) / 100000f) * num;
            num4 = (Convert.ToSingle(A_0.arlw.mls[1]) / 100000f) * num2;
        }
        else
        {
            num3 = -0.20833f * num;
            num4 = 0.625f * num2;
        }
        // The magnitude is compared with half the size, and any excess plus a further 1/36 of the
        // size is added. For a height of 36 and the default 0.625: 22.5 - 18 + 1 = 5.5.
        if (Math.Abs(num4) > (num2 / 2f))
        {
            num6 = Math.Abs(num4) - num2 / 2f + (num2 / 36f);
        }
        else
        {
            num6 = 0f;
        }
        // With the default x of -0.20833*width, the magnitude stays under half the width, so no
        // width is added.
        if (Math.Abs(num3) > (num / 2f))
        {
            num5 = Math.Abs(num3) - num / 2f + (num / 36f);
        }
        else
        {
            num5 = 0f;
        }
        RectangleF result = new RectangleF(A_0.armn(), A_0.armo(), A_0.armk() + num5, A_0.arml() + num6);
        result.Inflate(A_0.armt().akxk() / 2f, A_0.armt().akxk() / 2f);
        return result;
    }

    /// <summary>
    /// Returns the two points at distance A_4/2 from (A_2, A_3) on the line through that point
    /// perpendicular to the direction from (A_0, A_1) to (A_5, A_6).
    /// </summary>
    private static PointF[] GetPerpendicularEndpoints(double A_0, double A_1, double A_2, double A_3, double A_4, double A_5, double A_6)
    {
        // A horizontal direction gives a vertical perpendicular and a vertical direction gives a
        // horizontal one. Both cases are handled before the slope is computed, so neither a zero
        // nor an infinite slope reaches the formula.
        if (A_6 == A_1)
        {
            PointF[] pointFArray2 = new PointF[] { new PointF((float) A_2, (float) (A_3 - A_4 / 2.0)), new PointF((float) A_2, (float) (A_3 + A_4 / 2.0)) };
            return pointFArray2;
        }
        if (A_5 == A_0)
        {
            PointF[] pointFArray = new PointF[] { new PointF((float) (A_2 - A_4 / 2.0), (float) A_3), new PointF((float) (A_2 + A_4 / 2.0), (float) A_3) };
            return pointFArray;
        }
        // Takes the slope, its negative reciprocal and that line's intercept, then substitutes y =
        // num2*x + num3 into the circle of radius A_4/2 to get a quadratic in x.
        double num = (A_6 - A_1) / (A_5 - A_0);
        double num2 = -1.0 / num;
        double num3 = A_3 - num2 * A_2;
        double num4 = 1.0 + num2 * num2;
        double num5 = ((2.0 * num2) * num3) - (2.0 * A_2) - ((2.0 * A_3) * num2);
        double num6 = ((((A_2 * A_2) + (A_3 * A_3)) + (num3 * num3)) - ((A_4 / 2.0) * (A_4 / 2.0))) - ((2.0 * A_3) * num3);
        // Example: direction (0,0) to (2,2), point (1,1) and A_4 = 2√2 give num4 = 2, num5 = -4
        // and num6 = 0. This yields x = 0 and x = 2, so the points are (0,2) and (2,0).
        double num7 = (-num5 - Math.Sqrt((num5 * num5) - ((4.0 * num4) * num6))) / (2.0 * num4);
        double num8 = (-num5 + Math.Sqrt((num5 * num5) - ((4.0 * num4) * num6))) / (2.0 * num4);
        double num9 = (num2 * num7) + num3;
        double num10 = (num2 * num8) + num3;
        PointF[] pointFArray3 = new PointF[] { new PointF((float) num7, (float) num9), new PointF((float) num8, (float) num10) };
        return pointFArray3;
    }

    internal static RectangleF GetPointsBounds(PointF[] A_0)
    {
        float num = 0f;
        float num2 = 0f;
        float x = 0f;
        float num4 = 0f;
        // An empty array leaves all four extremes at zero, which produces a 1×1 box at the origin.
        if (A_0.Length > 0)
        {
            x = A_0[0].X;
            num = A_0[0].X;
            num2 = A_0[0].Y;
            num4 = A_0[0].Y;
        }
        int num5 = 1;
        while (num5 < A_0.Length)
        {
            PointF ef = A_0[num5];
            // After element 0, points equal to (0,0) are ignored, so a (0,0) point only counts
            // when it comes first.
            if (ef != PointF.Empty)
            {
                // An else-if is enough here, because the extremes start at the first point and a
                // value above the maximum cannot also be below the minimum.
                if (ef.X > num)
                {
                    num = ef.X;
                }
                else if (ef.X < x)
                {
                    x = ef.X;
                }
                if (ef.Y < num2)
                {
                    num2 = ef.Y;
                }
                else if (ef.Y > num4)
                {
                    num4 = ef.Y;
                }
            }
            num5++;
        }
        // The int casts truncate left and top, and the size is the ceiling of max minus the
        // truncated edge. For x from 2.7 to 5.2, left is 2 and width is ceil(3.2) = 4. A zero size
        // is raised to 1.
        float left = (int) x;
        float top = (int) num2;
        float width = (int) Math.Ceiling((double) (num - left));
        if (width == 0f)
        {
            width = 1f;
        }
        float height = (int) Math.Ceiling((double) (num4 - top));
        if (height == 0f)
        {
            height = 1f;
        }
        return new RectangleF(left, top, width, height);
    }

    internal static PointF[] ToPointArray(ArrayList A_0)
    {
        // Removes nulls from the caller's own list, so the list passed in is changed.
        for (int i = 0; i < A_0.Count; i++)
        {
            if (A_0[i] == null)
            {
                A_0.RemoveAt(i);
                // Steps back so the element that shifted into index i is checked too.
                i--;
            }
        }
        PointF[] efArray = new PointF[A_0.Count];
        for (int j = 0; j < A_0.Count; j++)
        {
            // Throws InvalidCastException if any remaining element is not a PointF.
            efArray[j] = (PointF) A_0[j];
        }
        return efArray;
    }

    internal static void SetAnchorPoints(ShapeStyle3 A_0)
    {
        ArrowStyle arrowStyle = A_0.armt();
        // When akxe() is true, arlr and arls keep their previous values.
        if (arrowStyle.akxe())
        {
            return;
        }
        float num = (float) arrowStyle.akxk();
        // Uses the diagonal of arnp(). num4 and num5 are half of akxk() multiplied by the sine and
        // cosine of its angle.
        double angle = Math.Atan((double) (A_0.arnp().Height / A_0.arnp().Width));
        double diagonal = Math.Sqrt(Math.Pow((double) A_0.arnp().Width, 2.0) + Math.Pow((double) A_0.arnp().Height, 2.0));
        double num4 = (num / 2f) * Math.Sin(angle);
        double num5 = (num / 2f) * Math.Cos(angle);
        double num6 = 0.0;
        // Sets how far the start point moves along the diagonal: akxk() for the triangle, stealth,
        // arrow and diamond kinds, and √2 times that for oval. Any other kind leaves 0.
        switch (arrowStyle.akxl())
        {
            case EdgeKind.Triangle:
            case EdgeKind.Stealth:
            case EdgeKind.Arrow:
                num6 = num;
                break;

            case EdgeKind.Diamond:
                num6 = num;
                break;

            case EdgeKind.Oval:
                num6 = Math.Sqrt(2.0) * num;
                break;
        }
        // Splits the setback along the diagonal. For a 30×40 area, akxk() = 4 and an arrow, this
        // gives 2.4 across and 3.2 down.
        double num7 = A_0.arnp().Width * num6 / diagonal;
        double num8 = A_0.arnp().Height * num6 / diagonal;
        double num9;
        double num10;
        // arlj chooses the start corner: 1 is top-left, 2 is bottom-left, 3 is bottom-right and 4
        // is top-right.
        if (A_0.arlj == 1 || A_0.arlj == 2)
        {
            num9 = A_0.arnp().X + num4;
            num10 = A_0.arnp().X + num7;
        }
        else
        {
            num9 = A_0.arnp().Right - num4;
            num10 = A_0.arnp().Right - num7;
        }
        double num11;
        double num12;
        if (A_0.arlj == 1 || A_0.arlj == 4)
        {
            num11 = A_0.arnp().Y + num5;
            num12 = A_0.arnp().Y + num8;
        }
        else
        {
            num11 = A_0.arnp().Bottom - num5;
            num12 = A_0.arnp().Bottom - num8;
        }
        // When the start kind is None, the start point uses the (num4, num5) offset instead of the
        // diagonal setback.
        if (arrowStyle.akxl() != EdgeKind.None)
        {
            A_0.arlr = new PointF((float) num10, (float) num12);
        }
        else
        {
            A_0.arlr = new PointF((float) num9, (float) num11);
        }
        double num13 = 0.0;
        switch (arrowStyle.akxn())
        {
            case EdgeKind.Triangle:
            case EdgeKind.Stealth:
            case EdgeKind.Arrow:
                num13 = num;
                break;

            case EdgeKind.Diamond:
                num13 = num;
                break;

            case EdgeKind.Oval:
                num13 = Math.Sqrt(2.0) * num;
                break;
        }
        double num14 = A_0.arnp().Width * num13 / diagonal;
        double num15 = A_0.arnp().Height * num13 / diagonal;
        double num16;
        double num17;
        // The end point takes the corner diagonally opposite the start for the same arlj value,
        // and uses akxn() in place of akxl().
        if (A_0.arlj == 3 || A_0.arlj == 4)
        {
            num16 = A_0.arnp().X + num4;
            num17 = A_0.arnp().X + num14;
        }
        else
        {
            num16 = A_0.arnp().Right - num4;
            num17 = A_0.arnp().Right - num14;
        }
        double num18;
        double num19;
        if (A_0.arlj == 3 || A_0.arlj == 2)
        {
            num18 = A_0.arnp().Y + num5;
            num19 = A_0.arnp().Y + num15;
        }
        else
        {
            num18 = A_0.arnp().Bottom - num5;
            num19 = A_0.arnp().Bottom - num15;
        }
        if (arrowStyle.akxn() != EdgeKind.None)
        {
            A_0.arls = new PointF((float) num17, (float) num19);
        }
        else
        {
            A_0.arls = new PointF((float) num16, (float) num18);
        }
    }

    internal static RectangleF BuildShapeBounds(ShapeStyle3 A_0)
    {
        long num = 0L;
        if (A_0.arlw != null && A_0.arlw.mls.Count > 0)
        {
            // The first adjustment value, or 50000 when it is absent, is the only value carried by
            // the single NamedValue.
            num = Convert.ToInt64(A_0.arlw.mls[0]);
        }
        else
        {
            num = 50000L;
        }
        NamedValue[] namedValues = new NamedValue[] { new NamedValue("", num) };
        FormulaToken3[] formulaTokens = new FormulaToken3[] { new FormulaToken3("", 0, -27273042329602L, 27273042316901L, 100000L, false) };
        ArcDefinition[] arcDefinitions = new ArcDefinition[] { new ArcDefinition(false, 27273042316901L, -2147483647L, 0x7fffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, 0x7fffffffffffffffL, -27273042329612L, -27273042329607L) };
        // Describes one MoveTo followed by three LineTo segments, read with the eight point
        // entries in the ShapePath below.
        SegmentKind2[] segmentKinds = new SegmentKind2[4];
        segmentKinds[0] = SegmentKind2.MoveTo;
        segmentKinds[1] = SegmentKind2.LineTo;
        segmentKinds[2] = SegmentKind2.LineTo;
        segmentKinds[3] = SegmentKind2.LineTo;
        ShapePath[] shapePaths = new ShapePath[] { new ShapePath(segmentKinds, new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329611L, -27273042329610L, -27273042329611L }, 0L, 0L, 0, true, true) };
        WorkbookModel model = new WorkbookModel(namedValues, formulaTokens, null, arcDefinitions, shapePaths, new FieldPair(-27273042329608L, -27273042329609L), new FieldPair(-27273042329610L, -27273042329611L));
        // Kind(0) is called on the model before BuildPaths.
        model.Kind(0);
        float x = A_0.armn();
        float y = A_0.armo();
        // The size comes from armr() rather than armk()/arml(), and unlike the other bounds
        // methods, the result is not inflated.
        float width = A_0.armr().Width;
        float height = A_0.armr().Height;
        RectangleF rect = new RectangleF(x, y, width, height);
        GraphicsPath[] pathArray1 = model.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
        // Only the first generated path is measured.
        RectangleF ef = PathBounds.adsg(pathArray1[0]);
        return ef;
    }
}
