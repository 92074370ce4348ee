/*
 * Computes layout rectangles for a shape from its size, position, rotation, line style and
 * geometry adjust values, and creates brushes from fill styles. Every rectangle starts at the
 * shape's left and top, and extra room is added only to its width and height. Adjust values are
 * read as fractions in 1/100000 units. GetLabelBounds relies on ComputeOffsets, which writes
 * arrow-end sizes through ref parameters. The three brush factories share one rule: an empty fill
 * gives a SolidBrush of Color.Empty, a gradient fill gives the gradient's own brush, and any other
 * fill gives a solid colour brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct DrawingHelper
{
    /// <summary>
    /// Grows the shape's bounds by the line width, the head and tail arrow lengths, and any reach
    /// of the first adjust value past half the longer side.
    /// </summary>
    internal static RectangleF GetLabelBounds(ShapeStyle shape)
    {
        float headOffset = 0f;
        float unusedOffset = 0f;
        float tailOffset = 0f;
        float extraWidth = 0f;
        float extraHeight = 0f;
        float adjust = 0f;
        float lineWidth = shape.GetLine().GetWidth();

        // The adjust distance is measured against the longer side.
        float size = shape.GetWidth() > shape.GetHeight() ? shape.GetWidth() : shape.GetHeight();
        if (shape.Geometry == null)
        {
            // With no geometry the distance is half the longer side, so a 200 by 100 shape gets
            // 100.
            adjust = size * 50000f / 100000f;
        }
        else
        {
            // An adjust value of 50000 gives 0, and 75000 on a longer side of 200 gives (75000 -
            // 50000) * 200 / 100000 = 50.
            adjust = size * (Convert.ToSingle(shape.Geometry.AdjustValues[0]) - 50000f) / 100000f;
        }

        LineStyle6 line = shape.GetLine();
        if (line.GetHeadType() != AnchorSide.None)
        {
            // Only the length offsets (headOffset, tailOffset) feed the extents below. An end type
            // that ComputeOffsets does not list leaves them at 0.
            ComputeOffsets(line.GetHeadType(), line.GetHeadWidth(), line.GetHeadLength(), line, ref unusedOffset, ref headOffset);
        }
        if (line.GetTailType() != AnchorSide.None)
        {
            ComputeOffsets(line.GetTailType(), line.GetTailWidth(), line.GetTailLength(), line, ref unusedOffset, ref tailOffset);
        }

        // On a wide shape the line and arrow lengths add height. Width grows only when the adjust
        // distance reaches half the width. For example, 200 by 100 with no geometry and a 1-wide
        // line gives adjust 100, so extraWidth = 0.5 + 100 - 100 = 0.5.
        if (shape.GetWidth() > shape.GetHeight())
        {
            extraHeight += lineWidth + headOffset + tailOffset;
            if (Math.Abs(adjust) >= shape.GetWidth() / 2f)
            {
                extraWidth += lineWidth / 2f + Math.Abs(adjust) - shape.GetWidth() / 2f;
            }
        }
        else
        {
            // A tall or square shape mirrors the wide case, with the roles of width and height
            // swapped.
            extraWidth = lineWidth + headOffset + tailOffset;
            if (Math.Abs(adjust) >= shape.GetHeight() / 2f)
            {
                extraHeight += lineWidth / 2f + Math.Abs(adjust) - shape.GetHeight() / 2f;
            }
        }

        RectangleF bounds = shape.GetBounds();
        // Position comes from the shape's left and top, and size comes from GetBounds plus the
        // extras.
        return new RectangleF(shape.GetLeft(), shape.GetTop(), bounds.Width + extraWidth, bounds.Height + extraHeight);
    }

    /// <summary>
    /// For lines up to 1 wide the offsets depend on the arrow type, and Arrow gets the larger
    /// values. For thicker lines they depend only on the width and length categories. A type
    /// missing from a switch leaves the ref value as it was.
    /// </summary>
    private static void ComputeOffsets(AnchorSide arrowType, CapSide arrowWidth, Alignment4 arrowLength, LineStyle6 line, ref float widthOffset, ref float lengthOffset)
    {
        if (line.GetWidth() <= 1f)
        {
            if (arrowWidth == CapSide.Small || arrowWidth == CapSide.Medium)
            {
                switch (arrowType)
                {
                    case AnchorSide.Triangle:
                    case AnchorSide.Stealth:
                    case AnchorSide.Diamond:
                    case AnchorSide.Oval:
                        widthOffset = 4f;
                        break;
                    case AnchorSide.Arrow:
                        widthOffset = 8f;
                        break;
                }
            }
            else
            {
                // Any width other than Small or Medium writes lengthOffset here. Every type listed
                // here is listed again in the length switches below, so those switches set the
                // final value.
                switch (arrowType)
                {
                    case AnchorSide.Triangle:
                    case AnchorSide.Stealth:
                    case AnchorSide.Diamond:
                    case AnchorSide.Oval:
                        lengthOffset = 4f;
                        break;
                    case AnchorSide.Arrow:
                        lengthOffset = 8f;
                        break;
                }
            }

            // Short length gives 4, or 8 for Arrow. Medium gives 6 for Triangle, 10 for Arrow and
            // 4 for the rest. Any other length gives 6, or 10 for Arrow.
            if (arrowLength == Alignment4.Short)
            {
                switch (arrowType)
                {
                    case AnchorSide.Triangle:
                    case AnchorSide.Stealth:
                    case AnchorSide.Diamond:
                    case AnchorSide.Oval:
                        lengthOffset = 4f;
                        break;
                    case AnchorSide.Arrow:
                        lengthOffset = 8f;
                        break;
                }
            }
            else if (arrowLength == Alignment4.Medium)
            {
                switch (arrowType)
                {
                    case AnchorSide.Triangle:
                        lengthOffset = 6f;
                        break;
                    case AnchorSide.Stealth:
                    case AnchorSide.Diamond:
                    case AnchorSide.Oval:
                        lengthOffset = 4f;
                        break;
                    case AnchorSide.Arrow:
                        lengthOffset = 10f;
                        break;
                }
            }
            else
            {
                switch (arrowType)
                {
                    case AnchorSide.Triangle:
                    case AnchorSide.Stealth:
                    case AnchorSide.Diamond:
                    case AnchorSide.Oval:
                        lengthOffset = 6f;
                        break;
                    case AnchorSide.Arrow:
                        lengthOffset = 10f;
                        break;
                }
            }
            return;
        }

        // Lines thicker than 1 get fixed offsets of 3 or 5, whatever the arrow type.
        if (arrowWidth == CapSide.Small || arrowWidth == CapSide.Medium)
        {
            widthOffset = 3f;
        }
        else
        {
            widthOffset = 5f;
        }

        if (arrowLength == Alignment4.Short || arrowLength == Alignment4.Medium)
        {
            lengthOffset = 3f;
        }
        else
        {
            lengthOffset = 5f;
        }
    }

    /// <summary>
    /// Each extent is half the side plus the absolute value of the side times an adjust fraction.
    /// When fewer than two adjust values exist, fixed defaults are used. With defaults, a 100 by
    /// 100 shape gets width 70.473, so the width stays 100, and height 111.957, so the height
    /// grows.
    /// </summary>
    internal static RectangleF GetInnerBounds(ShapeStyle shape)
    {
        float width;
        float height;
        if (shape.Geometry == null || shape.Geometry.AdjustValues.Count <= 1)
        {
            width = shape.GetWidth() / 2f + Math.Abs(shape.GetWidth() * -0.20473f);
            height = shape.GetHeight() / 2f + Math.Abs(shape.GetHeight() * 0.61957f);
        }
        else
        {
            width = shape.GetWidth() / 2f + Math.Abs(shape.GetWidth() * (Convert.ToSingle(shape.Geometry.AdjustValues[0]) / 100000f));
            height = shape.GetHeight() / 2f + Math.Abs(shape.GetHeight() * (Convert.ToSingle(shape.Geometry.AdjustValues[1]) / 100000f));
        }

        RectangleF result = default(RectangleF);
        // An extent exactly equal to the shape's side keeps that side.
        if (width > shape.GetWidth() && height > shape.GetHeight())
        {
            result = new RectangleF(shape.GetLeft(), shape.GetTop(), width, height);
        }
        else if (width > shape.GetWidth() && height <= shape.GetHeight())
        {
            result = new RectangleF(shape.GetLeft(), shape.GetTop(), width, shape.GetBounds().Height);
        }
        else if (width <= shape.GetWidth() && height > shape.GetHeight())
        {
            result = new RectangleF(shape.GetLeft(), shape.GetTop(), shape.GetBounds().Width, height);
        }
        else if (width <= shape.GetWidth() && height <= shape.GetHeight())
        {
            RectangleF bounds = shape.GetBounds();
            result = new RectangleF(shape.GetLeft(), shape.GetTop(), bounds.Width, bounds.Height);
        }

        // Inflating by half the line width moves left and top outward and adds the full line width
        // to each size.
        result.Inflate(shape.GetLine().GetWidth() / 2f, shape.GetLine().GetWidth() / 2f);
        return result;
    }

    /// <summary>
    /// Returns exactly what GetRotatedBoundsBasic returns.
    /// </summary>
    internal static RectangleF GetRotatedBounds2(ShapeStyle shape)
    {
        return GetRotatedBoundsBasic(shape);
    }

    internal static RectangleF GetRotatedBoundsPadded(ShapeStyle shape)
    {
        RectangleF bounds = GetRotatedBoundsBasic(shape);
        LineStyle6 line = shape.GetLine();
        // When either line end has an arrow, 4 is added to the smaller side of the rotated box.
        if (line.GetHeadType() != AnchorSide.None || line.GetTailType() != AnchorSide.None)
        {
            if (bounds.Width < bounds.Height)
            {
                bounds.Width += 4f;
            }
            else
            {
                bounds.Height += 4f;
            }
        }
        return bounds;
    }

    /// <summary>
    /// Because cos(90 - r) equals sin r, this yields width |w cos r| + |h sin r| and height |w sin
    /// r| + |h cos r|. Rotation is taken in degrees, as the 90-minus complement shows. For example,
    /// 100 by 50 at 30 degrees gives about 111.6 by 93.3.
    /// </summary>
    internal static RectangleF GetRotatedBoundsBasic(ShapeStyle shape)
    {
        double angle = AngleConverter2.ToRadians(shape.GetRotation());
        double complement = AngleConverter2.ToRadians(90 - shape.GetRotation());
        float widthSin = (float)(shape.GetWidth() * Math.Sin(angle));
        float widthCos = (float)(shape.GetWidth() * Math.Cos(angle));
        float heightCos = (float)(shape.GetHeight() * Math.Cos(complement));
        float heightSin = (float)(shape.GetHeight() * Math.Sin(complement));
        float rotatedWidth = Math.Abs(widthCos) + Math.Abs(heightCos);
        float rotatedHeight = Math.Abs(widthSin) + Math.Abs(heightSin);
        RectangleF bounds = new RectangleF(shape.GetLeft(), shape.GetTop(), rotatedWidth, rotatedHeight);
        // Inflating by the full line width adds twice the line width to each size.
        bounds.Inflate(shape.GetLine().GetWidth(), shape.GetLine().GetWidth());
        return bounds;
    }

    /// <summary>
    /// For example, red 100 with offset -20.9 and factor 0.5 gives (100 - 20) * 0.5 = 40.
    /// </summary>
    private static Color AdjustColor(FillStyle2 fill, float factor, float offset)
    {
        Color color = fill.GetColor();
        float alpha = color.A;
        // The offset is truncated to an integer, added, and clamped to 0..255 after the factor is
        // applied, so a factor above 1 saturates a channel at 255. Alpha is never adjusted.
        float red = color.R + (int)offset;
        red = (float)Math.Max(0f, Math.Min(red * factor, 255f));
        float green = color.G + (int)offset;
        green = (float)Math.Max(0f, Math.Min(green * factor, 255f));
        float blue = color.B + (int)offset;
        blue = (float)Math.Max(0f, Math.Min(blue * factor, 255f));
        return Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
    }

    /// <summary>
    /// A gradient fill ignores factor and offset. Only solid colours pass through AdjustColor.
    /// </summary>
    internal static Brush CreateFillBrush(FillStyle2 fill, RectangleF bounds, float factor, float offset)
    {
        if (fill.IsEmpty())
        {
            return new SolidBrush(Color.Empty);
        }

        Brush brush = null;
        if (fill.IsGradient())
        {
            brush = fill.GetGradient().CreateBrush(bounds);
        }
        else
        {
            brush = new SolidBrush(AdjustColor(fill, factor, offset));
        }
        return brush;
    }

    /// <summary>
    /// Works like CreateFillBrush but uses the fill colour unchanged.
    /// </summary>
    internal static Brush CreateBrush(FillStyle2 fill, RectangleF bounds)
    {
        if (fill.IsEmpty())
        {
            return new SolidBrush(Color.Empty);
        }

        Brush brush = null;
        if (fill.IsGradient())
        {
            brush = fill.GetGradient().CreateBrush(bounds);
        }
        else
        {
            brush = new SolidBrush(fill.GetColor());
        }
        return brush;
    }

    /// <summary>
    /// A gradient fill takes its brush from the path rather than from a rectangle.
    /// </summary>
    internal static Brush CreatePathBrush(FillStyle2 fill, GraphicsPath path)
    {
        if (fill.IsEmpty())
        {
            return new SolidBrush(Color.Empty);
        }

        Brush brush = null;
        if (fill.IsGradient())
        {
            brush = fill.GetGradient().CreateBrush(path, (Pen)null, false, 1f);
        }
        else
        {
            brush = new SolidBrush(fill.GetColor());
        }
        return brush;
    }

    internal static RectangleF GetShadowBounds(ShapeStyle shape)
    {
        float y1;
        float x1;
        float y2;
        float x2;
        // Adjust values 0 to 3 are y, x, y, x points, each a fraction of height or width in
        // 1/100000 units. Geometry with fewer than four values uses the defaults.
        if (shape.Geometry == null || shape.Geometry.AdjustValues.Count <= 3)
        {
            y1 = 0.1875f * shape.GetHeight();
            x1 = -0.08333f * shape.GetWidth();
            y2 = 1.125f * shape.GetHeight();
            x2 = -0.38333f * shape.GetWidth();
        }
        else
        {
            y1 = Convert.ToSingle(shape.Geometry.AdjustValues[0]) / 100000f * shape.GetHeight();
            x1 = Convert.ToSingle(shape.Geometry.AdjustValues[1]) / 100000f * shape.GetWidth();
            y2 = Convert.ToSingle(shape.Geometry.AdjustValues[2]) / 100000f * shape.GetHeight();
            x2 = Convert.ToSingle(shape.Geometry.AdjustValues[3]) / 100000f * shape.GetWidth();
        }

        float extraWidth = 0f;
        // Only overhang beyond the shape adds size, while left and top stay put. With defaults on
        // a 120 wide, 100 high shape, x runs from -46 to -10 and y from 18.75 to 112.5. That adds
        // 46 to the width and 12.5 to the height, giving 166 by 112.5 before line inflation.
        float minX = x1 > x2 ? x2 : x1;
        float maxX = x1 < x2 ? x2 : x1;
        if (minX < 0f)
        {
            extraWidth += -minX;
        }
        if (maxX > shape.GetWidth())
        {
            extraWidth += maxX - shape.GetWidth();
        }

        float extraHeight = 0f;
        float minY = y1 > y2 ? y2 : y1;
        float maxY = y1 < y2 ? y2 : y1;
        if (minY < 0f)
        {
            extraHeight += -minY;
        }
        if (maxY > shape.GetHeight())
        {
            extraHeight += maxY - shape.GetHeight();
        }

        RectangleF result = new RectangleF(shape.GetLeft(), shape.GetTop(), shape.GetWidth() + extraWidth, shape.GetHeight() + extraHeight);
        // Half the line width is added on each side, so each size grows by the full line width.
        result.Inflate(shape.GetLine().GetWidth() / 2f, shape.GetLine().GetWidth() / 2f);
        return result;
    }
}
