/*
 * Computes layout rectangles for a shape and creates brushes for its fill. Each rectangle starts
 * at (arni(), arnj()) and is sized from arnf()/arng() or arnm(), then widened by the line width
 * from arno().akyf(), by adjustment values in armr.mmn (read as hundred-thousandths), by arrow
 * marker sizes, or by the rotation arnl() given in degrees. GetOuterBounds calls
 * ComputeMarkerSizes once for the begin marker and once for the end marker, and reads the sizes
 * back through ref arguments. The brush methods share one order: an empty solid brush when aeha()
 * holds, otherwise aehb().auqr(...) when aehd() holds, otherwise a solid colour from aehc(). The
 * methods are static and keep no shared state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Computes layout rectangles of shapes (arrow markers, rotation, callout adjustments)
/// and prepares brushes for shape fills.
/// </summary>
internal partial struct LabelLayout3
{
    /// <summary>
    /// Gets the shape's bounds extended by its line width, arrow markers and adjustment offset.
    /// </summary>
    /// <param name="shape">the shape.</param>
    /// <returns>Outer bounds of the shape.</returns>
    internal static RectangleF GetOuterBounds(ShapeStyle5 shape)
    {
        // The marker sizes stay 0 unless ComputeMarkerSizes is called and has a matching case, so
        // a line with no markers adds nothing for them.
        float beginLength = 0f;
        float markerWidth = 0f;
        float endLength = 0f;
        float extraWidth = 0f;
        float extraHeight = 0f;
        float offset = 0f;
        float lineWidth = shape.arno().akyf();
        // This reads only the first adjustment value; an empty armr list takes the default.
        if (shape.armr != null && shape.armr.mmn.Count > 0)
        {
            float size = shape.arnf() > shape.arng() ? shape.arnf() : shape.arng();
            // Only the first adjustment value is used, measured from its midpoint of 50000; for
            // example, mmn[0] = 75000 with a larger side of 200 gives 200 * 25000 / 100000 = 50,
            // and 50000 gives 0.
            offset = size * (Convert.ToSingle(shape.armr.mmn[0]) - 50000f) / 100000f;
        }
        else
        {
            float size = shape.arnf() > shape.arng() ? shape.arnf() : shape.arng();
            // With no adjustments the offset is half the larger side, so for 200 it is 100. The
            // check below then holds exactly and adds only half the line width.
            offset = size * 50000f / 100000f;
        }
        // A marker type of zero means no marker, and no size is computed for it.
        if (shape.arno().akyg() != (ProtectionFlag)0)
        {
            ComputeMarkerSizes(shape.arno().akyg(), shape.arno().akxy(), shape.arno().akyh(), shape.arno(), ref markerWidth, ref beginLength);
        }
        if (shape.arno().akyi() != (ProtectionFlag)0)
        {
            ComputeMarkerSizes(shape.arno().akyi(), shape.arno().akyj(), shape.arno().akyk(), shape.arno(), ref markerWidth, ref endLength);
        }
        // Line width and marker lengths are added along the smaller side, while the offset widens
        // the larger side only when it reaches half of it. Example: arnf = 200, arng = 50,
        // lineWidth = 2, offset = 100 gives extraHeight = 2 + beginLength + endLength and
        // extraWidth = 1 + 100 - 100 = 1.
        if (shape.arnf() > shape.arng())
        {
            extraHeight += lineWidth + beginLength + endLength;
            if (Math.Abs(offset) >= shape.arnf() / 2f)
            {
                extraWidth += lineWidth / 2f + Math.Abs(offset) - shape.arnf() / 2f;
            }
        }
        else
        {
            extraWidth = lineWidth + beginLength + endLength;
            if (Math.Abs(offset) >= shape.arng() / 2f)
            {
                extraHeight += lineWidth / 2f + Math.Abs(offset) - shape.arng() / 2f;
            }
        }

        // The size comes from arnm() rather than arnf()/arng(), and the origin is not moved, so
        // all growth extends right and down.
        return new RectangleF(shape.arni(), shape.arnj(), shape.arnm().Width + extraWidth, shape.arnm().Height + extraHeight);
    }

    /// <summary>
    /// Gets the sizes of a line's arrow marker.
    /// </summary>
    /// <param name="arrowType">the arrow type.</param>
    /// <param name="arrowWidth">the arrow width.</param>
    /// <param name="arrowLength">the arrow length.</param>
    /// <param name="lineFormat">the line format.</param>
    /// <param name="markerWidth">width of the marker.</param>
    /// <param name="markerLength">length of the marker.</param>
    private static void ComputeMarkerSizes(ProtectionFlag arrowType, ArrowSide arrowWidth, ArrowPlacement arrowLength, LineStyle4 lineFormat, ref float markerWidth, ref float markerLength)
    {
        // Lines no wider than 1 use fixed sizes per arrow type. Wider lines use 3 or 5 whatever
        // the type. Arrow types outside 1 to 5 leave the ref values unchanged in the thin-line
        // branch.
        if (lineFormat.akyf() <= 1f)
        {
            if (arrowWidth == (ArrowSide)0 || arrowWidth == (ArrowSide)1)
            {
                switch (arrowType)
                {
                    case (ProtectionFlag)1:
                    case (ProtectionFlag)2:
                    case (ProtectionFlag)3:
                    case (ProtectionFlag)4:
                        markerWidth = 4f;
                        break;
                    case (ProtectionFlag)5:
                        markerWidth = 8f;
                        break;
                }
            }
            else
            {
                switch (arrowType)
                {
                    case (ProtectionFlag)1:
                    case (ProtectionFlag)2:
                    case (ProtectionFlag)3:
                    case (ProtectionFlag)4:
                        markerLength = 4f;
                        break;
                    case (ProtectionFlag)5:
                        markerLength = 8f;
                        break;
                }
            }

            // For types 1 to 5 this step sets markerLength in every branch, so its result is what
            // remains after any length set just above.
            if (arrowLength == (ArrowPlacement)0)
            {
                switch (arrowType)
                {
                    case (ProtectionFlag)1:
                    case (ProtectionFlag)2:
                    case (ProtectionFlag)3:
                    case (ProtectionFlag)4:
                        markerLength = 4f;
                        break;
                    case (ProtectionFlag)5:
                        markerLength = 8f;
                        break;
                }
            }
            else if (arrowLength == (ArrowPlacement)1)
            {
                // Example: type 1 gets 6, types 2 to 4 get 4, and type 5 gets 10.
                switch (arrowType)
                {
                    case (ProtectionFlag)1:
                        markerLength = 6f;
                        break;
                    case (ProtectionFlag)2:
                    case (ProtectionFlag)3:
                    case (ProtectionFlag)4:
                        markerLength = 4f;
                        break;
                    case (ProtectionFlag)5:
                        markerLength = 10f;
                        break;
                }
            }
            else
            {
                switch (arrowType)
                {
                    case (ProtectionFlag)1:
                    case (ProtectionFlag)2:
                    case (ProtectionFlag)3:
                    case (ProtectionFlag)4:
                        markerLength = 6f;
                        break;
                    case (ProtectionFlag)5:
                        markerLength = 10f;
                        break;
                }
            }
        }
        else
        {
            // In this branch only arrowWidth and arrowLength matter: values 0 or 1 give 3,
            // anything else gives 5.
            if (arrowWidth == (ArrowSide)0 || arrowWidth == (ArrowSide)1)
            {
                markerWidth = 3f;
            }
            else
            {
                markerWidth = 5f;
            }

            if (arrowLength == (ArrowPlacement)0 || arrowLength == (ArrowPlacement)1)
            {
                markerLength = 3f;
            }
            else
            {
                markerLength = 5f;
            }
        }
    }

    /// <summary>
    /// Gets the shape's bounds extended to its adjustment point.
    /// </summary>
    /// <param name="shape">the shape.</param>
    /// <returns>Inner bounds of the shape.</returns>
    internal static RectangleF GetInnerBounds(ShapeStyle5 shape)
    {
        RectangleF result;
        float part1 = 0f;
        float part2 = 0f;
        // Two adjustment values are needed here, one per axis. Each is scaled by its side, taken
        // as an absolute value, and added to half that side. Example: arnf = 100 and mmn[0] =
        // -80000 give part1 = 50 + 80 = 130.
        if (shape.armr != null && shape.armr.mmn.Count > 1)
        {
            part1 = shape.arnf() / 2 + Math.Abs(shape.arnf() * (Convert.ToSingle(shape.armr.mmn[0]) / 100000f));
            part2 = shape.arng() / 2 + Math.Abs(shape.arng() * (Convert.ToSingle(shape.armr.mmn[1]) / 100000f));
        }
        else
        {
            // Fixed fractions replace the adjustments. With arnf = arng = 100 this gives part1 =
            // 50 + 20.473 = 70.473 and part2 = 50 + 61.957 = 111.957.
            part1 = shape.arnf() / 2 + Math.Abs(shape.arnf() * (-0.20473f));
            part2 = shape.arng() / 2 + Math.Abs(shape.arng() * (0.61957f));
        }

        result = default(RectangleF);
        // Each axis takes its part value only when it exceeds the side, otherwise the arnm() size.
        // In the example above that gives a width of arnm().Width and a height of 111.957. If a
        // part is NaN no branch matches and the result stays the default empty rectangle.
        if (part1 > shape.arnf() && part2 > shape.arng())
        {
            result = new RectangleF(shape.arni(), shape.arnj(), part1, part2);
        }
        else if (part1 > shape.arnf() && part2 <= shape.arng())
        {
            result = new RectangleF(shape.arni(), shape.arnj(), part1, shape.arnm().Height);
        }
        else if (part1 <= shape.arnf() && part2 > shape.arng())
        {
            result = new RectangleF(shape.arni(), shape.arnj(), shape.arnm().Width, part2);
        }
        else if (part1 <= shape.arnf() && part2 <= shape.arng())
        {
            result = new RectangleF(shape.arni(), shape.arnj(), shape.arnm().Width, shape.arnm().Height);
        }
        // Inflating by half the line width moves the origin out by w/2 and grows each dimension by
        // w. For example, akyf() = 2 shifts x and y by -1 and adds 2 to width and height.
        result.Inflate(shape.arno().akyf() / 2, shape.arno().akyf() / 2);
        return result;
    }

    /// <summary>
    /// Gets the bounds of the rotated shape.
    /// </summary>
    /// <param name="shape">the shape.</param>
    /// <returns>Rotated bounds.</returns>
    internal static RectangleF GetRotatedHull(ShapeStyle5 shape)
    {
        float area = 0f;
        float bottomLine = 0f;
        float topLine = 0f;
        float effectiveAngle = 0f;
        // Because cos(90 - θ) equals sin θ, the width works out to |arnf cos θ| + |arng sin θ| and
        // the height to |arnf sin θ| + |arng cos θ|. For 100 by 50 at 30 degrees that is about
        // 111.6 by 93.3, and at 90 degrees the two sides swap.
        double angle = AngleConversion.DegreesToRadians(shape.arnl());
        double angle2 = AngleConversion.DegreesToRadians(90 - shape.arnl());
        area = (float)(shape.arnf() * Math.Sin(angle));
        bottomLine = (float)(shape.arnf() * Math.Cos(angle));
        topLine = (float)(shape.arng() * Math.Cos(angle2));
        effectiveAngle = (float)(shape.arng() * Math.Sin(angle2));
        float part1 = 0f;
        float part2 = 0f;
        part1 = Math.Abs(bottomLine) + Math.Abs(topLine);
        part2 = Math.Abs(area) + Math.Abs(effectiveAngle);
        RectangleF result = new RectangleF(shape.arni(), shape.arnj(), part1, part2);
        // The full line width is used here, so each dimension grows by twice akyf(), unlike the
        // half-width inflate in GetInnerBounds.
        result.Inflate(shape.arno().akyf(), shape.arno().akyf());
        return result;
    }

    /// <summary>
    /// Gets the rotated bounds, padded when the line has arrow markers.
    /// </summary>
    /// <param name="shape">the shape.</param>
    /// <returns>Padded bounds.</returns>
    internal static RectangleF GetPaddedBounds(ShapeStyle5 shape)
    {
        RectangleF result;
        float area = 0f;
        float bottomLine = 0f;
        float topLine = 0f;
        float effectiveAngle = 0f;
        // This repeats the projection in GetRotatedHull and GetRotatedExtent, so a change to the
        // formula has to be made in all three.
        double angle = AngleConversion.DegreesToRadians(shape.arnl());
        double angle2 = AngleConversion.DegreesToRadians(90 - shape.arnl());
        area = (float)(shape.arnf() * Math.Sin(angle));
        bottomLine = (float)(shape.arnf() * Math.Cos(angle));
        topLine = (float)(shape.arng() * Math.Cos(angle2));
        effectiveAngle = (float)(shape.arng() * Math.Sin(angle2));
        float part1 = 0f;
        float part2 = 0f;
        part1 = Math.Abs(bottomLine) + Math.Abs(topLine);
        part2 = Math.Abs(area) + Math.Abs(effectiveAngle);
        result = new RectangleF(shape.arni(), shape.arnj(), part1, part2);
        result.Inflate(shape.arno().akyf(), shape.arno().akyf());
        // When either marker is present, 4 is added to the smaller dimension, and a tie goes to
        // Height. For example, 20 by 100 becomes 24 by 100.
        if (shape.arno().akyg() != (ProtectionFlag)0 || shape.arno().akyi() != (ProtectionFlag)0)
        {
            if (result.Width < result.Height)
            {
                result.Width += 4;
            }
            else
            {
                result.Height += 4;
            }
        }
        return result;
    }

    /// <summary>
    /// Gets the extent of the rotated shape.
    /// </summary>
    /// <param name="shape">the shape.</param>
    /// <returns>Rotated extent.</returns>
    internal static RectangleF GetRotatedExtent(ShapeStyle5 shape)
    {
        float area = 0f;
        float bottomLine = 0f;
        float topLine = 0f;
        float effectiveAngle = 0f;
        double angle = AngleConversion.DegreesToRadians(shape.arnl());
        double angle2 = AngleConversion.DegreesToRadians(90 - shape.arnl());
        area = (float)(shape.arnf() * Math.Sin(angle));
        bottomLine = (float)(shape.arnf() * Math.Cos(angle));
        topLine = (float)(shape.arng() * Math.Cos(angle2));
        effectiveAngle = (float)(shape.arng() * Math.Sin(angle2));
        float part1 = 0f;
        float part2 = 0f;
        part1 = Math.Abs(bottomLine) + Math.Abs(topLine);
        part2 = Math.Abs(area) + Math.Abs(effectiveAngle);
        // The result equals GetRotatedHull's for the same shape.
        RectangleF result = new RectangleF(shape.arni(), shape.arnj(), part1, part2);
        result.Inflate(shape.arno().akyf(), shape.arno().akyf());
        return result;
    }

    /// <summary>
    /// Prepares color for brush creation.
    /// </summary>
    /// <param name="fill">the fill.</param>
    /// <param name="factor">scale factor for the color channels.</param>
    /// <param name="offset">brightness offset.</param>
    /// <returns>a color.</returns>
    private static System.Drawing.Color AdjustColor(FillInfo fill, float factor, float offset)
    {
        Color result;
        Color baseColor = fill.aehc();
        float alpha = baseColor.A;
        // The offset is truncated toward zero before it is added, and alpha is copied unchanged.
        float redDest = baseColor.R + (int)offset;
        // Each channel is clamped to 0 to 255 before scaling, and the scaled value is capped at
        // 255 so that Color.FromArgb accepts it.
        redDest = Math.Min(((float)Math.Max(0, Math.Min(redDest, 255))) * factor, 255f);
        float greenDest = baseColor.G + (int)offset;
        greenDest = Math.Min(((float)Math.Max(0, Math.Min(greenDest, 255))) * factor, 255f);
        float blueDest = baseColor.B + (int)offset;
        blueDest = Math.Min(((float)Math.Max(0, Math.Min(blueDest, 255))) * factor, 255f);
        // Example: R = 200, offset = 80, factor = 0.5 gives 280, clamped to 255, scaled to 127.5,
        // then cast to 127. R = 100 with offset -250 clamps to 0. A negative factor yields a
        // negative channel, which Color.FromArgb rejects with an ArgumentException, so factor must
        // not be negative.
        result = Color.FromArgb((int)alpha, (int)redDest, (int)greenDest, (int)blueDest);
        return result;
    }

    /// <summary>
    /// Prepares brush for shape fill.
    /// </summary>
    /// <param name="fill">the fill.</param>
    /// <param name="bounds">the bounds to fill.</param>
    /// <param name="factor">scale factor for the color channels.</param>
    /// <param name="offset">brightness offset.</param>
    /// <returns>a brush.</returns>
    internal static System.Drawing.Brush CreateBrush(FillInfo fill, RectangleF bounds, float factor, float offset)
    {
        Brush result;
        // aeha() is checked before aehd(), so it wins when both hold. Color.Empty has all ARGB
        // components at zero, so painting with it shows nothing.
        if (fill.aeha())
        {
            return new SolidBrush(Color.Empty);
        }
        if (fill.aehd())
        {
            // Only the bounds reach auqr. The factor and offset affect only the solid-colour
            // branch.
            result = fill.aehb().auqr(bounds);
        }
        else
        {
            // The solid brushes are created new on each call, so the caller owns them and should
            // dispose them.
            result = new SolidBrush(AdjustColor(fill, factor, offset));
        }
        return result;
    }

    /// <summary>
    /// Prepares brush for shape fill.
    /// </summary>
    /// <param name="fill">the fill.</param>
    /// <param name="bounds">the bounds to fill.</param>
    /// <returns>the brush.</returns>
    internal static System.Drawing.Brush CreateBrushForRect(FillInfo fill, RectangleF bounds)
    {
        Brush result;
        if (fill.aeha())
        {
            return new SolidBrush(Color.Empty);
        }
        if (fill.aehd())
        {
            result = fill.aehb().auqr(bounds);
        }
        else
        {
            // Unlike CreateBrush, the solid colour is used as stored, with no scaling or offset.
            result = new SolidBrush(fill.aehc());
        }
        return result;
    }

    /// <summary>
    /// Prepares brush for shape fill path.
    /// </summary>
    /// <param name="fill">the fill.</param>
    /// <param name="path">the path to fill.</param>
    /// <returns>the brush.</returns>
    internal static System.Drawing.Brush CreatePathBrush(FillInfo fill, GraphicsPath path)
    {
        Brush result;
        if (fill.aeha())
        {
            return new SolidBrush(Color.Empty);
        }
        if (fill.aehd())
        {
            // The path takes the place of the bounds rectangle as the region given to auqr, with
            // the remaining arguments fixed.
            result = fill.aehb().auqr(path, (Pen)null, false, 1f);
        }
        else
        {
            result = new SolidBrush(fill.aehc());
        }
        return result;
    }

    /// <summary>
    /// Gets the shape's bounds extended to its adjustment points.
    /// </summary>
    /// <param name="shape">the shape.</param>
    /// <returns>Adjusted bounds.</returns>
    internal static System.Drawing.RectangleF GetCornerAdjustedBounds(ShapeStyle5 shape)
    {
        float topLine = 0f;
        float width = 0f;
        float area = 0f;
        float middlePart = 0f;
        // All four adjustments are read when armr holds at least four entries; otherwise the
        // defaults are used.
        if (shape.armr != null && shape.armr.mmn.Count > 3)
        {
            // Indices 0 and 2 scale the vertical side arng(), and indices 1 and 3 scale the
            // horizontal side arnf(). Fewer than four entries means all four defaults are used.
            topLine = Convert.ToSingle(shape.armr.mmn[0]) / 100000f * shape.arng();
            width = Convert.ToSingle(shape.armr.mmn[1]) / 100000f * shape.arnf();
            area = Convert.ToSingle(shape.armr.mmn[2]) / 100000f * shape.arng();
            middlePart = Convert.ToSingle(shape.armr.mmn[3]) / 100000f * shape.arnf();
        }
        else
        {
            topLine = 0.1875f * shape.arng();
            width = -0.08333f * shape.arnf();
            area = 1.125f * shape.arng();
            middlePart = -0.38333f * shape.arnf();
        }

        float extraWidth = 0f;
        // The extra width is how far the two horizontal points reach past 0 on the left or past
        // arnf() on the right. With the defaults and arnf() = 120, they are about -10 and -46, so
        // extraWidth is about 46.
        float minX = Math.Min(width, middlePart);
        float maxX = Math.Max(width, middlePart);
        if (minX < 0f)
        {
            extraWidth += -minX;
        }
        if (maxX > shape.arnf())
        {
            extraWidth += maxX - shape.arnf();
        }

        float extraHeight = 0f;
        float minY = Math.Min(topLine, area);
        // With the defaults and arng() = 80, the vertical points are 15 and 90, so only the
        // overshoot of 90 past 80 adds, giving extraHeight = 10.
        float maxY = Math.Max(topLine, area);
        if (minY < 0f)
        {
            extraHeight += -minY;
        }
        if (maxY > shape.arng())
        {
            extraHeight += maxY - shape.arng();
        }

        // The origin is not shifted for points at negative coordinates; only the size grows to
        // include their distance.
        RectangleF result = new RectangleF(shape.arni(), shape.arnj(), shape.arnf() + extraWidth, shape.arng() + extraHeight);
        result.Inflate(shape.arno().akyf() / 2, shape.arno().akyf() / 2);
        return result;
    }
}
