/*
 * Builds a closed GraphicsPath outline for a box with diagonally cut corners. The element's
 * Orientation picks which corners are cut, and its adjustment values set how deep. CreatePath
 * works out up to two cut sizes and gets corner points from CutTopRightAndBottomLeft,
 * CutTopLeftAndBottomRight or an inline array. It passes those points to AddPolygon, which joins
 * them edge by edge. With no adjustment list a default cut taken from the smaller side is used;
 * when both sizes come out zero, the plain rectangle is added instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShapePath : ShapeElement
{
    /// <summary>
    /// Fraction of the smaller side used as the cut when no adjustments exist; on a 120x60 box that
    /// is 60 * 0.16 = 9.6.
    /// </summary>
    private const float DefaultCutRatio = 0.16f;
    /// <summary>
    /// Divisor that turns an adjustment value into a fraction of the smaller side.
    /// </summary>
    private const float AdjustScale = 100000f;

    internal PresetShapePath(RenderContext context, float width, float height, ShapeStyle3 style)
        : base(context, width, height, style)
    {
    }

    /// <summary>
    /// Cut sizes are used as computed and are not limited against the box size.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        // first and second are the two cut depths; each stays zero unless set from the adjustments
        // or the default.
        float first = 0f;
        float second = 0f;
        GraphicsPath path = new GraphicsPath();
        float left = bounds.X;
        float top = bounds.Y;
        float right = bounds.Right;
        float bottom = bounds.Bottom;

        // Without adjustments, the second cut gets the default, and the same corner pairs as the
        // second-only branch below are cut.
        if (element.Adjustments == null)
        {
            second = Math.Min(bounds.Width, bounds.Height) * DefaultCutRatio;
            PointF[] hexagon;
            switch (element.Orientation)
            {
                case 1:
                case 3:
                    hexagon = CutTopRightAndBottomLeft(bounds, second);
                    break;
                case 2:
                case 4:
                    hexagon = CutTopLeftAndBottomRight(bounds, second);
                    break;
                default:
                    hexagon = new PointF[6];
                    break;
            }
            AddPolygon(path, hexagon);
        }
        else
        {
            // An empty value list leaves both sizes at zero, which ends in the plain rectangle.
            if (element.Adjustments.Values.Count > 0)
            {
                // Adjustment values are fractions scaled by 100000 of the smaller side, e.g. 16667
                // on a 120x60 box gives 60 * 16667 / 100000 ≈ 10. A single value leaves the second
                // size at zero.
                first = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(element.Adjustments.Values[0]) / AdjustScale;
                second = Math.Min(bounds.Width, bounds.Height) * (element.Adjustments.Values.Count > 1 ? Convert.ToSingle(element.Adjustments.Values[1]) : 0f) / AdjustScale;
            }
            else
            {
                first = 0f;
                second = 0f;
            }

            // Only the first size is set. For orientation 1 just the bottom-right corner is cut,
            // because the point at (left, first+top) lies on the left edge. Orientations 2 and 4
            // cut top-right and bottom-left, and 3 cuts top-left and bottom-right, the reverse of
            // the pairs the second-only branch uses for these orientations.
            if (first != 0f && second == 0f)
            {
                PointF[] hexagon;
                switch (element.Orientation)
                {
                    case 1:
                        hexagon = new[]
                        {
                            new PointF(left, top),
                            new PointF(right, top),
                            new PointF(right, bottom - first),
                            new PointF(right - first, bottom),
                            new PointF(left, bottom),
                            new PointF(left, first + top)
                        };
                        break;
                    case 2:
                    case 4:
                        hexagon = CutTopRightAndBottomLeft(bounds, first);
                        break;
                    case 3:
                        hexagon = CutTopLeftAndBottomRight(bounds, first);
                        break;
                    default:
                        hexagon = new PointF[6];
                        break;
                }
                AddPolygon(path, hexagon);
            }
            else if (first != 0f)
            {
                PointF[] octagon;
                switch (element.Orientation)
                {
                    case 1:
                    case 3:
                        octagon = new[]
                        {
                            new PointF(first + left, top),
                            new PointF(right - second, top),
                            new PointF(right, second + top),
                            new PointF(right, bottom - first),
                            new PointF(right - first, bottom),
                            new PointF(second + left, bottom),
                            new PointF(left, bottom - second),
                            new PointF(left, first + top)
                        };
                        break;
                    case 2:
                    case 4:
                        octagon = new[]
                        {
                            new PointF(second + left, top),
                            new PointF(right - first, top),
                            new PointF(right, first + top),
                            new PointF(right, bottom - second),
                            new PointF(right - second, bottom),
                            new PointF(first + left, bottom),
                            new PointF(left, bottom - first),
                            new PointF(left, second + top)
                        };
                        break;
                    default:
                        octagon = new PointF[8];
                        break;
                }
                AddPolygon(path, octagon);
            }
            else if (second != 0f)
            {
                PointF[] hexagon;
                switch (element.Orientation)
                {
                    case 1:
                    case 3:
                        hexagon = CutTopRightAndBottomLeft(bounds, second);
                        break;
                    case 2:
                    case 4:
                        hexagon = CutTopLeftAndBottomRight(bounds, second);
                        break;
                    default:
                        hexagon = new PointF[6];
                        break;
                }
                AddPolygon(path, hexagon);
            }
            else
            {
                // Both sizes are zero, so no corner is cut and the bounds go in as a rectangle.
                path.AddRectangle(bounds);
            }
        }

        // Marks the figure closed; the polygon branches already end their last edge on their first
        // point.
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// Lists six points clockwise on screen from the top-left, with y growing downward. The
    /// top-right and bottom-left corners are replaced by diagonals reaching cut along both axes.
    /// </summary>
    private static PointF[] CutTopRightAndBottomLeft(RectangleF bounds, float cut)
    {
        return new[]
        {
            new PointF(bounds.X, bounds.Y),
            new PointF(bounds.Right - cut, bounds.Y),
            new PointF(bounds.Right, cut + bounds.Y),
            new PointF(bounds.Right, bounds.Bottom),
            new PointF(cut + bounds.X, bounds.Bottom),
            new PointF(bounds.X, bounds.Bottom - cut)
        };
    }

    /// <summary>
    /// Mirror of the method above: the top-left and bottom-right corners get the diagonals instead.
    /// </summary>
    private static PointF[] CutTopLeftAndBottomRight(RectangleF bounds, float cut)
    {
        return new[]
        {
            new PointF(cut + bounds.X, bounds.Y),
            new PointF(bounds.Right, bounds.Y),
            new PointF(bounds.Right, bounds.Bottom - cut),
            new PointF(bounds.Right - cut, bounds.Bottom),
            new PointF(bounds.X, bounds.Bottom),
            new PointF(bounds.X, cut + bounds.Y)
        };
    }

    /// <summary>
    /// Adds one line from each point to the next, and the modulo wraps the last point back to the
    /// first, so n points give n edges. An empty array adds nothing and never reaches the modulo.
    /// </summary>
    private static void AddPolygon(GraphicsPath path, PointF[] points)
    {
        for (int index = 0; index < points.Length; index++)
        {
            path.AddLine(points[index], points[(index + 1) % points.Length]);
        }
    }
}
