/*
 * Builds one straight line segment as a GraphicsPath and draws it anti-aliased. The path builder
 * tests the weight from ShapeHost.atkq().awvm() against the host's atkp() and atkr() values and
 * picks a vertical, horizontal or diagonal segment. It moves the endpoints according to the corner
 * style and two flags, then sets the point order from ShapeHost.atjt. The parameterless override
 * sets anti-aliasing, draws only when atkq().awvf() is false, and then restores the previous
 * smoothing mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BorderShape : ShapeBase2
{
    internal BorderShape(RenderContext context, float x, float y, ShapeStyle2 style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect)
    {
        // Corner style defaults to value 1. A nonzero awvq() replaces a nonzero awvn(), but both
        // flags stay true, so later branches still see the primary flag.
        CornerStyle cornerStyle = (CornerStyle)1;
        bool hasPrimaryStyle = false;
        bool hasSecondaryStyle = false;

        if (ShapeHost.atkq().awvn() != 0)
        {
            cornerStyle = ShapeHost.atkq().awvn();
            hasPrimaryStyle = true;
        }

        if (ShapeHost.atkq().awvq() != 0)
        {
            cornerStyle = ShapeHost.atkq().awvq();
            hasSecondaryStyle = true;
        }

        GraphicsPath path = new GraphicsPath();
        // When awvf() is true, an empty path is returned. The draw override checks the same flag
        // and skips drawing.
        if (ShapeHost.atkq().awvf())
        {
            return path;
        }

        float weight = ShapeHost.atkq().awvm();
        // The segment is vertical when atkp() is no larger than the weight, else horizontal when
        // atkr() is. For example, weight 2 with atkp() 1.5 gives a vertical line. Only when both
        // exceed the weight is it diagonal.
        if (ShapeHost.atkp() <= weight)
        {
            AddVerticalLine(path, rect, cornerStyle, weight, hasPrimaryStyle, hasSecondaryStyle);
        }
        else if (ShapeHost.atkr() <= weight)
        {
            AddHorizontalLine(path, rect, cornerStyle, weight, hasPrimaryStyle, hasSecondaryStyle);
        }
        else
        {
            AddDiagonalLine(path, rect, cornerStyle, weight, hasPrimaryStyle, hasSecondaryStyle);
        }

        return path;
    }

    private void AddVerticalLine(GraphicsPath path, RectangleF rect, CornerStyle cornerStyle, float weight, bool hasPrimaryStyle, bool hasSecondaryStyle)
    {
        float x = rect.Width / 2f;
        float offset = 0f;
        // Thin strokes use five times the weight and thicker ones use 1.5w+1. For example, 0.5
        // gives 2.5 and 4 gives 7. The formula jumps just above 1 (5 versus about 2.5).
        float shift = weight <= 1f ? weight * 5f : 1.5f * weight + 1f;

        switch (cornerStyle)
        {
            case (CornerStyle)3:
                // For style 3, the shift applies when the primary flag is set, or when the stroke
                // is thick and the secondary flag is clear.
                if (hasPrimaryStyle || (weight > 1f && !hasSecondaryStyle))
                {
                    offset = shift;
                }
                break;
            case (CornerStyle)4:
                if (hasPrimaryStyle)
                {
                    offset = shift;
                }
                break;
            case (CornerStyle)5:
                // For style 5, a thin line moves from the centre of the rect to its left edge. A
                // thick one moves down by half the weight.
                if (weight <= 1f)
                {
                    x = 0f;
                }
                else
                {
                    offset = weight / 2f;
                }
                break;
        }

        PointF start = Offset(x, offset);
        // The length comes from atkr(), not rect.Height. Offset moves both ends down together, so
        // the length stays the same.
        PointF end = Offset(x, ShapeHost.atkr() + offset);

        int kind = ShapeHost.atjt;
        // Kinds 1 and 4 store the points top to bottom, and all other kinds bottom to top. This
        // ordering sets the direction of the path's points.
        if (kind == 1 || kind == 4)
        {
            path.AddLine(start, end);
        }
        else
        {
            path.AddLine(end, start);
        }
    }

    private void AddHorizontalLine(GraphicsPath path, RectangleF rect, CornerStyle cornerStyle, float weight, bool hasPrimaryStyle, bool hasSecondaryStyle)
    {
        float startX = 0f;
        float endX = rect.Width;
        float shift = weight <= 1f ? weight * 5f : 1.5f * weight + 1f;

        switch (cornerStyle)
        {
            case (CornerStyle)3:
            case (CornerStyle)4:
                // With both flags, both ends are trimmed by shift. With only the primary flag, the
                // whole line slides right by shift and keeps its length. Otherwise, only the end
                // is trimmed, and only for thin strokes or style 4.
                if (hasPrimaryStyle && hasSecondaryStyle)
                {
                    startX = shift;
                    endX = rect.Width - shift;
                }
                else if (hasPrimaryStyle)
                {
                    startX = shift;
                    endX = rect.Width + shift;
                }
                else if (weight <= 1f || cornerStyle == (CornerStyle)4)
                {
                    endX = rect.Width - shift;
                }
                break;
            case (CornerStyle)5:
                if (weight > 1f)
                {
                    endX = rect.Width - weight / 2f;
                }
                break;
        }

        float y = rect.Height / 2f;
        PointF start = Offset(startX, y);
        PointF end = Offset(endX, y);

        int kind = ShapeHost.atjt;
        // Kinds 1 and 2 run left to right, and all others right to left.
        if (kind == 1 || kind == 2)
        {
            path.AddLine(start, end);
        }
        else
        {
            path.AddLine(end, start);
        }
    }

    private void AddDiagonalLine(GraphicsPath path, RectangleF rect, CornerStyle cornerStyle, float weight, bool hasPrimaryStyle, bool hasSecondaryStyle)
    {
        int kind = ShapeHost.atjt;
        // Kinds outside 1..4 add nothing, so the caller gets an empty path.
        if (kind < 1 || kind > 4)
        {
            return;
        }

        // Falling kinds (1 and 3) have coordinates whose y grows with x, and rising kinds (2 and
        // 4) have y shrinking. Wide means atkp() exceeds atkr().
        bool falling = kind == 1 || kind == 3;
        bool wide = ShapeHost.atkp() > ShapeHost.atkr();
        bool thick = weight > 1f;
        float width = rect.Width;
        float height = rect.Height;
        // The inset is four times the weight, for example 3 for a weight of 0.75.
        float inset = weight * 4f;
        // The array holds x1, y1, x2, y2 in local coordinates. Offset maps them to the host
        // position below.
        float[] coords;

        switch (cornerStyle)
        {
            case (CornerStyle)1:
                // Thick strokes ignore both flags and choose only by direction, kind and shape.
                if (thick)
                {
                    if (!falling)
                    {
                        coords = new[] { 0f, height, width, 0f };
                    }
                    else if (kind == 1 && wide)
                    {
                        coords = new[] { 0f, 0f, width, height };
                    }
                    else
                    {
                        coords = new[] { weight / 2f, 0f, width, height - weight };
                    }
                }
                else if (hasPrimaryStyle && hasSecondaryStyle)
                {
                    coords = InsetDiagonal(falling, wide, width, height, inset);
                }
                else if (hasPrimaryStyle)
                {
                    switch (kind)
                    {
                        case 1:
                            // Each kind pairs a wide variant that insets along y with a tall
                            // variant that insets along x.
                            coords = wide ? new[] { 0f, inset, width, height - weight } : new[] { inset, 0f, width - weight, height };
                            break;
                        case 2:
                            coords = wide ? new[] { 0f, height - inset, width, 0f } : new[] { inset, height, width, 0f };
                            break;
                        case 3:
                            coords = wide ? new[] { 0f, 0f, width, height - inset } : new[] { weight, 0f, width - inset, height };
                            break;
                        default:
                            coords = wide ? new[] { 0f, height, width, inset } : new[] { 0f, height, width - inset, 0f };
                            break;
                    }
                }
                else
                {
                    switch (kind)
                    {
                        case 1:
                            coords = wide ? new[] { 0f, 0f, width, height - inset } : new[] { 0f, 0f, width - inset, height };
                            break;
                        case 2:
                            coords = wide ? new[] { 1f, height, width, inset } : new[] { 1f, height, width - inset, 0f };
                            break;
                        case 3:
                            coords = wide ? new[] { 0f, inset, width, height - 1f } : new[] { inset, 0f, width - weight, height };
                            break;
                        default:
                            coords = wide ? new[] { 0f, height - inset, width, 0f } : new[] { inset, height, width, 0f };
                            break;
                    }
                }
                break;

            case (CornerStyle)2:
            case (CornerStyle)5:
                // For styles 2 and 5, thin strokes share the inset geometry used when both flags
                // are set under style 1.
                if (!thick)
                {
                    coords = InsetDiagonal(falling, wide, width, height, inset);
                }
                else if (falling)
                {
                    coords = cornerStyle == (CornerStyle)5
                        ? new[] { weight / 2f, weight / 2f, width - weight / 2f, height - weight / 2f }
                        : new[] { weight / 2f, weight / 2f, width, height };
                }
                else if (cornerStyle == (CornerStyle)5 && kind == 4 && wide)
                {
                    coords = new[] { 0f, height - inset, width, 0f };
                }
                else
                {
                    coords = new[] { 0f, height, width, 0f };
                }
                break;

            case (CornerStyle)3:
                if (falling)
                {
                    // Style 3 takes its falling end y from atkr() rather than rect.Height.
                    coords = thick
                        ? new[] { weight / 2f, weight / 2f, width, ShapeHost.atkr() }
                        : new[] { inset, inset, width - inset, ShapeHost.atkr() - inset };
                }
                else
                {
                    coords = thick
                        ? new[] { 0f, height, width, 0f }
                        : new[] { inset, height - inset, width - inset, inset };
                }
                break;

            case (CornerStyle)4:
                // The thin margin is five times the weight. The thick falling end pulls back by
                // 1.5w+1, the same amount as the thick shift used for straight lines.
                float margin = weight * 5f;
                if (falling)
                {
                    coords = thick
                        ? new[] { weight / 2f, weight / 2f, width - 1.5f * weight - 1f, height - 1.5f * weight - 1f }
                        : new[] { margin, margin, width - margin, height - margin };
                }
                else
                {
                    coords = thick
                        ? new[] { 0f, height, width, 0f }
                        : new[] { margin, height - margin, width - margin, margin };
                }
                break;

            default:
                // Style values other than 1 to 5 leave the path empty.
                return;
        }

        PointF start = Offset(coords[0], coords[1]);
        PointF end = Offset(coords[2], coords[3]);
        // Kinds 1 and 2 keep the array order, and kinds 3 and 4 reverse it. So kind 3, although
        // falling, is stored from bottom-right to top-left.
        if (kind <= 2)
        {
            path.AddLine(start, end);
        }
        else
        {
            path.AddLine(end, start);
        }
    }

    /// <summary>
    /// A wide box pulls both y values toward the middle, and a tall box pulls both x values. For
    /// example, falling, wide, 100×20 with inset 4 gives (0,4)-(100,16).
    /// </summary>
    private static float[] InsetDiagonal(bool falling, bool wide, float width, float height, float inset)
    {
        if (falling)
        {
            return wide ? new[] { 0f, inset, width, height - inset } : new[] { inset, 0f, width - inset, height };
        }
        return wide ? new[] { 0f, height - inset, width, inset } : new[] { inset, height, width - inset, 0f };
    }

    private PointF Offset(float dx, float dy)
    {
        // Translates a local point by atks() and atku(), so the coordinates in this class are
        // relative to that origin.
        return new PointF(ShapeHost.atks() + dx, ShapeHost.atku() + dy);
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // The current smoothing mode is saved so the restore at the end keeps anti-aliasing from
        // leaking into later drawing on the same canvas.
        SmoothingMode previousMode = this.Canvas2.__n4ec9599fc203d176a301536c();
        this.Canvas2.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);

        if (!ShapeHost.atkq().awvf())
        {
            // Draws through the inherited overload, passing hcw, hcx and the width and height of
            // atls().
            __n5feceb66ffc86f38d952786c(this.Canvas2, hcw, hcx, ShapeHost.atls().Width, ShapeHost.atls().Height);
        }

        this.Canvas2.__n5feceb66ffc86f38d952786c(previousMode);
    }
}
