/*
 * Builds a GraphicsPath holding one straight segment, and draws the shape with antialiasing
 * switched on. The path builder takes its origin from Layout2.X2() and Layout2.Y2(), its stroke
 * values from Layout2.StrokeStyle(), and only the size of the bounds rectangle. It chooses one of
 * three layouts: a vertical segment when Width2() is no larger than ajwj(), a horizontal segment
 * when Height2() is no larger, and a diagonal across the bounds otherwise. Each layout moves or
 * trims the two endpoints by multiples of ajwj(), depending on which end markers are set and what
 * kind they are. Layout2.CornerRadius chooses the diagonal's corners and the order in which the
 * segment is added, and the drawing method sets AntiAlias around a call to heo and then restores
 * the caller's mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Layout2 and Drawing2 are not declared in this class, so they reach it through ShapeBase. The
/// class adds only constants and the two overrides.
/// </summary>
internal class FramedShape : ShapeBase
{
    /// <summary>
    /// Cap kinds compared with (int)capStyle. In the vertical and horizontal layouts only Diamond,
    /// Oval and Open change the endpoints, and ArrowCap and StealthCap fall to the default with the
    /// full span. In the diagonal layout ArrowCap shares its branch with every unlisted value.
    /// </summary>
    private const int ArrowCap = 1;
    private const int StealthCap = 2;
    private const int DiamondCap = 3;
    private const int OvalCap = 4;
    private const int OpenCap = 5;

    /// <summary>
    /// Codes compared with Layout2.CornerRadius. In the diagonal layout, codes 1 and 3 join the
    /// top-left and bottom-right corners and codes 2 and 4 join bottom-left and top-right. Each
    /// pair differs only in which end the segment starts from. A value outside 1 to 4 adds no
    /// diagonal line.
    /// </summary>
    private const int TopLeftToBottomRight = 1;
    private const int BottomLeftToTopRight = 2;
    private const int BottomRightToTopLeft = 3;
    private const int TopRightToBottomLeft = 4;

    /// <summary>
    /// Hands every argument to ShapeBase. This class keeps no per-instance state of its own.
    /// </summary>
    internal FramedShape(RenderContext context, float width, float height, ShapeStyle style) : base(context, width, height, style)
    {
    }

    /// <summary>
    /// Returns a path with at most one line. The path is empty when StrokeStyle().ajwd() is true,
    /// or when the diagonal layout meets a CornerRadius outside 1 to 4. Only bounds.Width and
    /// bounds.Height are read, never bounds.X or bounds.Y. The new GraphicsPath belongs to the
    /// caller, who should dispose it.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        // Both offsets stay zero for the whole method, so every point below is measured from X2()
        // and Y2() alone. Giving either one a value would shift the entire segment by that amount.
        float offsetX = 0f;
        float offsetY = 0f;
        // The two flags record whether ajwk() and ajwn() report a marker. A result equal to
        // default(CornerStyle) counts as no marker.
        CornerStyle capStyle = default(CornerStyle);
        bool hasStartCap = false;
        bool hasEndCap = false;
        // The end check runs second. When both markers are set, it overwrites capStyle, so the
        // kind from ajwn() wins and both flags are true. Example: ajwk() giving DiamondCap and
        // ajwn() giving OvalCap leaves capStyle at OvalCap, with both flags set.
        if (Layout2.StrokeStyle().ajwk() != default(CornerStyle))
        {
            capStyle = Layout2.StrokeStyle().ajwk();
            hasStartCap = true;
        }
        if (Layout2.StrokeStyle().ajwn() != default(CornerStyle))
        {
            capStyle = Layout2.StrokeStyle().ajwn();
            hasEndCap = true;
        }
        // The path is created before the ajwd() test, so that exit still returns a usable empty
        // GraphicsPath rather than null.
        GraphicsPath path = new GraphicsPath();
        // While ajwd() is true no coordinates are computed. The draw method below checks the same
        // flag and skips drawing.
        if (Layout2.StrokeStyle().ajwd())
        {
            return path;
        }
        // These two points serve only the vertical and horizontal layouts. The diagonal layout
        // writes into its own arrays instead.
        PointF start = default(PointF);
        PointF end = default(PointF);

        // Vertical layout: a shape no wider than ajwj() becomes a line at X2() + bounds.Width / 2.
        // This test comes first, so a shape that is both narrow and short is always drawn vertical
        // and the horizontal test is skipped.
        if (Layout2.Width2() <= Layout2.StrokeStyle().ajwj())
        {
            // ArrowCap, StealthCap and unmatched kinds reach the default, which spans Y2() to Y2()
            // + Height2() with no shift.
            switch ((int)capStyle)
            {
                case DiamondCap:
                    // When ajwj() is 1 or less, a start marker moves both ends down by 5 * ajwj().
                    // Example: X2() = 10, Y2() = 20, bounds.Width = 4, Height2() = 50 and ajwj() =
                    // 0.8 give a line from (12, 24) to (12, 74). Both ends move by the same
                    // amount, so the segment keeps length Height2() and is translated, not
                    // shortened.
                    if (Layout2.StrokeStyle().ajwj() <= 1f)
                    {
                        if (hasStartCap)
                        {
                            start = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() * 5f);
                            end = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.Height2() + Layout2.StrokeStyle().ajwj() * 5f);
                        }
                        else
                        {
                            start = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY);
                            end = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.Height2());
                        }
                    }
                    else if (hasStartCap || !hasEndCap)
                    {
                        // When ajwj() is above 1, the downward shift is 1.5 * ajwj() + 1 and
                        // applies unless only the end marker is set. For ajwj() = 2 both ends move
                        // down by 4.
                        start = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + 1.5f * Layout2.StrokeStyle().ajwj() + 1f);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.Height2() + 1.5f * Layout2.StrokeStyle().ajwj() + 1f);
                    }
                    else
                    {
                        // Reached only with ajwj() above 1 and an end marker without a start
                        // marker. It keeps the unshifted span.
                        start = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.Height2());
                    }
                    break;
                case OvalCap:
                    // Up to 1 this repeats the diamond rule. Above 1, the 1.5 * ajwj() + 1 shift
                    // needs a start marker, so an oval with only an end marker or with none keeps
                    // the unshifted span.
                    if (Layout2.StrokeStyle().ajwj() <= 1f)
                    {
                        if (hasStartCap)
                        {
                            start = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() * 5f);
                            end = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.Height2() + Layout2.StrokeStyle().ajwj() * 5f);
                        }
                        else
                        {
                            start = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY);
                            end = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.Height2());
                        }
                    }
                    else if (hasStartCap)
                    {
                        start = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + 1.5f * Layout2.StrokeStyle().ajwj() + 1f);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.Height2() + 1.5f * Layout2.StrokeStyle().ajwj() + 1f);
                    }
                    else
                    {
                        start = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.Height2());
                    }
                    break;
                case OpenCap:
                    // The marker flags are not consulted for an open cap. Up to 1 there is no
                    // shift. Above 1 both ends move down by ajwj() / 2, which is 1.5 for ajwj() =
                    // 3.
                    if (Layout2.StrokeStyle().ajwj() <= 1f)
                    {
                        start = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.Height2());
                    }
                    else
                    {
                        start = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() / 2f);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.Height2() + Layout2.StrokeStyle().ajwj() / 2f);
                    }
                    break;
                default:
                    start = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY);
                    end = new PointF(Layout2.X2() + offsetX + bounds.Width / 2f, Layout2.Y2() + offsetY + Layout2.Height2());
                    break;
            }
            // Codes 1 and 4 add the line top to bottom. Codes 2, 3 and any other value add it
            // bottom to top. Swapping the AddLine arguments reverses which end the path starts
            // from.
            if (Layout2.CornerRadius == TopLeftToBottomRight || Layout2.CornerRadius == TopRightToBottomLeft)
            {
                path.AddLine(start, end);
            }
            else
            {
                path.AddLine(end, start);
            }
            return path;
        }

        // Horizontal layout, reached only when Width2() exceeds ajwj(). The line lies at Y2() +
        // bounds.Height / 2 and runs from X2() toward X2() + bounds.Width. Markers trim or shift
        // its x coordinates instead of y.
        if (Layout2.Height2() <= Layout2.StrokeStyle().ajwj())
        {
            switch ((int)capStyle)
            {
                case DiamondCap:
                    if (Layout2.StrokeStyle().ajwj() <= 1f)
                    {
                        // When ajwj() is 1 or less, both markers pull each end in by 5 * ajwj();
                        // with X2() = 0, bounds.Width = 100 and ajwj() = 1 the line runs from 5 to
                        // 95. A start marker alone moves both ends right by 5 (5 to 105). An end
                        // marker alone, or no marker, pulls in only the right end (0 to 95).
                        if (hasStartCap && hasEndCap)
                        {
                            start = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 5f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                            end = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() * 5f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                        }
                        else if (hasStartCap)
                        {
                            start = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 5f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                            end = new PointF(Layout2.X2() + offsetX + bounds.Width + Layout2.StrokeStyle().ajwj() * 5f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                        }
                        else
                        {
                            start = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + bounds.Height / 2f);
                            end = new PointF(Layout2.X2() + offsetX + bounds.Width - 5f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY + bounds.Height / 2f);
                        }
                    }
                    else if (hasStartCap && hasEndCap)
                    {
                        // When ajwj() is above 1 the same pattern uses 1.5 * ajwj() + 1. For
                        // ajwj() = 2 that is 4, so both markers give 4 to 96 and a start marker
                        // alone gives 4 to 104.
                        start = new PointF(Layout2.X2() + offsetX + 1.5f * Layout2.StrokeStyle().ajwj() + 1f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width - (1.5f * Layout2.StrokeStyle().ajwj() + 1f), Layout2.Y2() + offsetY + bounds.Height / 2f);
                    }
                    else if (hasStartCap)
                    {
                        start = new PointF(Layout2.X2() + offsetX + 1.5f * Layout2.StrokeStyle().ajwj() + 1f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width + 1.5f * Layout2.StrokeStyle().ajwj() + 1f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                    }
                    else
                    {
                        // For a diamond with ajwj() above 1, an end marker alone or no marker
                        // keeps the full 0 to bounds.Width span. The matching oval case below
                        // still trims the right end.
                        start = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + bounds.Height / 2f);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height / 2f);
                    }
                    break;
                case OvalCap:
                    if (Layout2.StrokeStyle().ajwj() <= 1f)
                    {
                        // Up to 1, the oval repeats the diamond amounts: 5 * ajwj() at both ends,
                        // a rightward shift for a start marker alone, or a trimmed right end
                        // otherwise.
                        if (hasStartCap && hasEndCap)
                        {
                            start = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 5f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                            end = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() * 5f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                        }
                        else if (hasStartCap)
                        {
                            start = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 5f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                            end = new PointF(Layout2.X2() + offsetX + bounds.Width + Layout2.StrokeStyle().ajwj() * 5f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                        }
                        else
                        {
                            start = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + bounds.Height / 2f);
                            end = new PointF(Layout2.X2() + offsetX + bounds.Width - 5f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY + bounds.Height / 2f);
                        }
                    }
                    else if (hasStartCap && hasEndCap)
                    {
                        // Above 1 the amount is ajwj() * 1.5 + 1, placed exactly as in the diamond
                        // case when a start marker is present.
                        start = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 1.5f + 1f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width - (Layout2.StrokeStyle().ajwj() * 1.5f + 1f), Layout2.Y2() + offsetY + bounds.Height / 2f);
                    }
                    else if (hasStartCap)
                    {
                        start = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 1.5f + 1f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width + Layout2.StrokeStyle().ajwj() * 1.5f + 1f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                    }
                    else
                    {
                        // Unlike the diamond, this fallback still pulls the right end in by ajwj()
                        // * 1.5 + 1. With ajwj() = 2 and bounds.Width = 100 the line runs from 0
                        // to 96.
                        start = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + bounds.Height / 2f);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width - (Layout2.StrokeStyle().ajwj() * 1.5f + 1f), Layout2.Y2() + offsetY + bounds.Height / 2f);
                    }
                    break;
                case OpenCap:
                    // The left end of an open cap never moves. Above 1 the right end is pulled in
                    // by ajwj() / 2; up to 1 the full width is kept.
                    if (Layout2.StrokeStyle().ajwj() <= 1f)
                    {
                        start = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + bounds.Height / 2f);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height / 2f);
                    }
                    else
                    {
                        start = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + bounds.Height / 2f);
                        end = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() / 2f, Layout2.Y2() + offsetY + bounds.Height / 2f);
                    }
                    break;
                default:
                    start = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + bounds.Height / 2f);
                    end = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height / 2f);
                    break;
            }
            // Here codes 1 and 2 add the line left to right and the others add it right to left.
            // This is a different pairing from the vertical layout, where codes 1 and 4 run
            // forward.
            if (Layout2.CornerRadius == TopLeftToBottomRight || Layout2.CornerRadius == BottomLeftToTopRight)
            {
                path.AddLine(start, end);
            }
            else
            {
                path.AddLine(end, start);
            }
            return path;
        }

        // Diagonal layout, with one four-slot array per cap kind. Slots 0 and 3 hold the top-left
        // and bottom-right ends, and slots 1 and 2 hold bottom-left and top-right. Each
        // CornerRadius case fills only one pair; the others keep default(PointF) and are never
        // read.
        PointF[] linePoints = new PointF[4];
        PointF[] diamondPoints = new PointF[4];
        PointF[] openPoints = new PointF[4];
        PointF[] ovalPoints = new PointF[4];
        PointF[] stealthPoints = new PointF[4];
        // Any kind that matches none of StealthCap, DiamondCap, OvalCap and OpenCap takes the
        // arrow rules in the last branch.
        switch ((int)capStyle)
        {
            // The stealth rules ignore the marker flags. Above 1, the top-left end is inset by
            // ajwj() / 2 on both axes while every other end sits on an exact corner. At 1 or less,
            // a shape wider than tall moves its ends inward by 4 * ajwj() along y, and any other
            // shape along x.
            case StealthCap:
                switch (Layout2.CornerRadius)
                {
                    case TopLeftToBottomRight:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            stealthPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() / 2f, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() / 2f);
                            // Example: X2() = Y2() = 0, a 100 by 40 bounds, Width2() greater than
                            // Height2() and ajwj() = 0.5 take the next branch and give (0, 2) to
                            // (100, 38).
                            stealthPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height);
                        }
                        else if (Layout2.Width2() > Layout2.Height2())
                        {
                            stealthPoints[0] = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() * 4f);
                            stealthPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height - 4f * Layout2.StrokeStyle().ajwj());
                        }
                        else
                        {
                            stealthPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY);
                            stealthPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY + bounds.Height);
                        }
                        // Slot 0 is added first, so this segment starts at the top-left end.
                        path.AddLine(stealthPoints[0], stealthPoints[3]);
                        break;
                    case BottomLeftToTopRight:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            stealthPoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + offsetY + Layout2.Y2());
                            stealthPoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2(), Layout2.Y2() + offsetY);
                        }
                        else if (Layout2.Width2() > Layout2.Height2())
                        {
                            stealthPoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + Layout2.Y2() + offsetY - Layout2.StrokeStyle().ajwj() * 4f);
                            stealthPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX, Layout2.Y2() + offsetY + 4f * Layout2.StrokeStyle().ajwj());
                        }
                        else
                        {
                            stealthPoints[1] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 4f, bounds.Height + offsetY + Layout2.Y2());
                            stealthPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX - Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY);
                        }
                        // Bottom-left is added first. Code 4 below computes the same points and
                        // only reverses this order.
                        path.AddLine(stealthPoints[1], stealthPoints[2]);
                        break;
                    case BottomRightToTopLeft:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            // The same points as code 1. Only the AddLine order at the end of this
                            // case differs.
                            stealthPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() / 2f, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() / 2f);
                            stealthPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height);
                        }
                        else if (Layout2.Width2() > Layout2.Height2())
                        {
                            stealthPoints[0] = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() * 4f);
                            stealthPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height - Layout2.StrokeStyle().ajwj() * 4f);
                        }
                        else
                        {
                            stealthPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY);
                            stealthPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY + bounds.Height);
                        }
                        // Adding slot 3 first makes the segment start at the bottom-right end.
                        path.AddLine(stealthPoints[3], stealthPoints[0]);
                        break;
                    case TopRightToBottomLeft:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            stealthPoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + offsetY + Layout2.Y2());
                            stealthPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX, Layout2.Y2() + offsetY);
                        }
                        else if (Layout2.Width2() > Layout2.Height2())
                        {
                            stealthPoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + Layout2.Y2() + offsetY - 4f * Layout2.StrokeStyle().ajwj());
                            stealthPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX, Layout2.Y2() + offsetY + 4f * Layout2.StrokeStyle().ajwj());
                        }
                        else
                        {
                            stealthPoints[1] = new PointF(Layout2.X2() + offsetX + 4f * Layout2.StrokeStyle().ajwj(), bounds.Height + Layout2.Y2() + offsetY);
                            stealthPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX - 4f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY);
                        }
                        // Adding slot 2 first makes the segment start at the top-right end.
                        path.AddLine(stealthPoints[2], stealthPoints[1]);
                        break;
                }
                break;
            // The diamond rules ignore both the marker flags and the wider-or-taller test. Above
            // 1, the top-left end is inset by ajwj() / 2, and the bottom-right y comes from
            // Layout2.Height2() rather than bounds.Height. Ends on the other diagonal sit on exact
            // corners.
            case DiamondCap:
                switch (Layout2.CornerRadius)
                {
                    case TopLeftToBottomRight:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            diamondPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() / 2f, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() / 2f);
                            diamondPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + Layout2.Height2());
                        }
                        else
                        {
                            // At 1 or less, both ends are pulled inward by 4 * ajwj() along x and
                            // along y.
                            diamondPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY + 4f * Layout2.StrokeStyle().ajwj());
                            diamondPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - 4f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY + Layout2.Height2() - 4f * Layout2.StrokeStyle().ajwj());
                        }
                        // The segment runs from the top-left slot to the bottom-right slot.
                        path.AddLine(diamondPoints[0], diamondPoints[3]);
                        break;
                    case BottomLeftToTopRight:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            diamondPoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + Layout2.Y2() + offsetY);
                            diamondPoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2(), Layout2.Y2() + offsetY);
                        }
                        else
                        {
                            // Every end moves inward on both axes. Example: X2() = Y2() = 0, a 100
                            // by 40 bounds and ajwj() = 0.5 give (2, 38) to (98, 2).
                            diamondPoints[1] = new PointF(Layout2.X2() + offsetX + 4f * Layout2.StrokeStyle().ajwj(), bounds.Height + Layout2.Y2() - 4f * Layout2.StrokeStyle().ajwj() + offsetY);
                            diamondPoints[2] = new PointF(bounds.Width + Layout2.X2() - 4f * Layout2.StrokeStyle().ajwj() + offsetX, Layout2.Y2() + 4f * Layout2.StrokeStyle().ajwj() + offsetY);
                        }
                        path.AddLine(diamondPoints[1], diamondPoints[2]);
                        break;
                    case BottomRightToTopLeft:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            diamondPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() / 2f, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() / 2f);
                            diamondPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + Layout2.Height2());
                        }
                        else
                        {
                            diamondPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() * 4f);
                            diamondPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY + Layout2.Height2() - 4f * Layout2.StrokeStyle().ajwj());
                        }
                        // The points match code 1, and only the start of the segment changes.
                        path.AddLine(diamondPoints[3], diamondPoints[0]);
                        break;
                    case TopRightToBottomLeft:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            diamondPoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + Layout2.Y2() + offsetY);
                            diamondPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX, Layout2.Y2() + offsetY);
                        }
                        else
                        {
                            diamondPoints[1] = new PointF(Layout2.X2() + offsetX + 4f * Layout2.StrokeStyle().ajwj(), bounds.Height + Layout2.Y2() + offsetY - 4f * Layout2.StrokeStyle().ajwj());
                            diamondPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX - 4f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY + 4f * Layout2.StrokeStyle().ajwj());
                        }
                        // Adding slot 2 first makes the segment start at the top-right end.
                        path.AddLine(diamondPoints[2], diamondPoints[1]);
                        break;
                }
                break;
            // For codes 1 and 3 above 1, the top-left end is inset by ajwj() / 2 and the
            // bottom-right end by 1.5 * ajwj() + 1 on both axes. Example: X2() = Y2() = 0, a 100
            // by 60 bounds and ajwj() = 2 give (1, 1) to (96, 56). Codes 2 and 4 use exact corners
            // above 1. At 1 or less, every end moves inward by 5 * ajwj() on both axes.
            case OvalCap:
                switch (Layout2.CornerRadius)
                {
                    case TopLeftToBottomRight:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            ovalPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() / 2f, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() / 2f);
                            ovalPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - 1.5f * Layout2.StrokeStyle().ajwj() - 1f, Layout2.Y2() + offsetY + bounds.Height - 1.5f * Layout2.StrokeStyle().ajwj() - 1f);
                        }
                        else
                        {
                            ovalPoints[0] = new PointF(Layout2.X2() + offsetX + 5f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY + 5f * Layout2.StrokeStyle().ajwj());
                            ovalPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - 5f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY + bounds.Height - 5f * Layout2.StrokeStyle().ajwj());
                        }
                        // Runs top-left to bottom-right. Code 3 adds the same points in reverse.
                        path.AddLine(ovalPoints[0], ovalPoints[3]);
                        break;
                    case BottomLeftToTopRight:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            ovalPoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + offsetY + Layout2.Y2());
                            ovalPoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2(), Layout2.Y2() + offsetY);
                        }
                        else
                        {
                            ovalPoints[1] = new PointF(Layout2.X2() + offsetX + 5f * Layout2.StrokeStyle().ajwj(), bounds.Height + offsetY + Layout2.Y2() - 5f * Layout2.StrokeStyle().ajwj());
                            ovalPoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2() - 5f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY + 5f * Layout2.StrokeStyle().ajwj());
                        }
                        // Runs bottom-left to top-right. Code 4 adds the same points in reverse.
                        path.AddLine(ovalPoints[1], ovalPoints[2]);
                        break;
                    case BottomRightToTopLeft:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            ovalPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() / 2f, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() / 2f);
                            ovalPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - 1.5f * Layout2.StrokeStyle().ajwj() - 1f, Layout2.Y2() + offsetY + bounds.Height - 1.5f * Layout2.StrokeStyle().ajwj() - 1f);
                        }
                        else
                        {
                            ovalPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 5f, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() * 5f);
                            ovalPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() * 5f, Layout2.Y2() + offsetY + bounds.Height - Layout2.StrokeStyle().ajwj() * 5f);
                        }
                        path.AddLine(ovalPoints[3], ovalPoints[0]);
                        break;
                    case TopRightToBottomLeft:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            ovalPoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + offsetY + Layout2.Y2());
                            ovalPoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2(), Layout2.Y2() + offsetY);
                        }
                        else
                        {
                            ovalPoints[1] = new PointF(Layout2.X2() + offsetX + 5f * Layout2.StrokeStyle().ajwj(), bounds.Height + offsetY + Layout2.Y2() - 5f * Layout2.StrokeStyle().ajwj());
                            ovalPoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2() - 5f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY + 5f * Layout2.StrokeStyle().ajwj());
                        }
                        path.AddLine(ovalPoints[2], ovalPoints[1]);
                        break;
                }
                break;
            // For codes 1 and 3 above 1, both ends are inset by ajwj() / 2 on both axes. At 1 or
            // less, the ends move inward by 4 * ajwj() along y when the shape is wider than tall,
            // and along x otherwise. The marker flags are not read in this branch.
            case OpenCap:
                switch (Layout2.CornerRadius)
                {
                    case TopLeftToBottomRight:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            openPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() / 2f, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() / 2f);
                            openPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() / 2f, Layout2.Y2() + offsetY + bounds.Height - Layout2.StrokeStyle().ajwj() / 2f);
                        }
                        else if (Layout2.Width2() > Layout2.Height2())
                        {
                            openPoints[0] = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() * 4f);
                            openPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height - Layout2.StrokeStyle().ajwj() * 4f);
                        }
                        else
                        {
                            openPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY);
                            openPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY + bounds.Height);
                        }
                        path.AddLine(openPoints[0], openPoints[3]);
                        break;
                    case BottomLeftToTopRight:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            // Above 1, code 2 keeps the exact bottom-left and top-right corners.
                            openPoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + Layout2.Y2() + offsetY);
                            openPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX, Layout2.Y2() + offsetY);
                        }
                        else if (Layout2.Width2() > Layout2.Height2())
                        {
                            openPoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + Layout2.Y2() + offsetY - Layout2.StrokeStyle().ajwj() * 4f);
                            openPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX, Layout2.Y2() + offsetY + 4f * Layout2.StrokeStyle().ajwj());
                        }
                        else
                        {
                            openPoints[1] = new PointF(Layout2.X2() + offsetX + 4f * Layout2.StrokeStyle().ajwj(), bounds.Height + Layout2.Y2() + offsetY);
                            openPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX - 4f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY);
                        }
                        path.AddLine(openPoints[1], openPoints[2]);
                        break;
                    case BottomRightToTopLeft:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            openPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() / 2f, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() / 2f);
                            openPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() / 2f, Layout2.Y2() + offsetY + bounds.Height - Layout2.StrokeStyle().ajwj() / 2f);
                        }
                        else if (Layout2.Width2() > Layout2.Height2())
                        {
                            openPoints[0] = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() * 4f);
                            openPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height - Layout2.StrokeStyle().ajwj() * 4f);
                        }
                        else
                        {
                            openPoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY);
                            openPoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY + bounds.Height);
                        }
                        path.AddLine(openPoints[3], openPoints[0]);
                        break;
                    case TopRightToBottomLeft:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            // Only code 4 repeats the wider-or-taller test above 1. A wider shape
                            // raises only the bottom-left end by 4 * ajwj(). Example: ajwj() = 2
                            // and a 100 by 40 bounds at the origin give a line from (100, 0) to
                            // (0, 32).
                            if (Layout2.Width2() > Layout2.Height2())
                            {
                                openPoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + Layout2.Y2() + offsetY - Layout2.StrokeStyle().ajwj() * 4f);
                                openPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX, Layout2.Y2() + offsetY);
                            }
                            else
                            {
                                openPoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + Layout2.Y2() + offsetY);
                                openPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX, Layout2.Y2() + offsetY);
                            }
                        }
                        else if (Layout2.Width2() > Layout2.Height2())
                        {
                            openPoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + Layout2.Y2() + offsetY - Layout2.StrokeStyle().ajwj() * 4f);
                            openPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() * 4f);
                        }
                        else
                        {
                            openPoints[1] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 4f, bounds.Height + offsetY + Layout2.Y2());
                            openPoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX - Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY);
                        }
                        // The top-right slot is added first, so the segment starts there.
                        path.AddLine(openPoints[2], openPoints[1]);
                        break;
                }
                break;
            // Of the diagonal rules, only these read the marker flags. Up to 1, both markers trim
            // each end by 4 * ajwj(). A single marker, or none, trims one end by 4 * ajwj() and
            // the other by a smaller amount or not at all. The wider-or-taller test chooses y or x
            // as the trimmed axis.
            case ArrowCap:
            default:
                switch (Layout2.CornerRadius)
                {
                    case TopLeftToBottomRight:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            // Above 1, a wider shape uses the exact corners. A taller shape moves
                            // the start right by ajwj() / 2 and the end up by ajwj().
                            if (Layout2.Width2() > Layout2.Height2())
                            {
                                linePoints[0] = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY);
                                linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height);
                            }
                            else
                            {
                                linePoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() / 2f, Layout2.Y2() + offsetY);
                                linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height - Layout2.StrokeStyle().ajwj());
                            }
                        }
                        else if (Layout2.Width2() > Layout2.Height2())
                        {
                            // Wider shape with ajwj() = 0.5 and a 100 by 40 bounds at the origin:
                            // both markers give (0, 2) to (100, 38). A start marker alone gives
                            // (0, 2) to (100, 39.5), because the end is trimmed by 1 * ajwj(). An
                            // end marker alone, or none, keeps the start on the corner and ends at
                            // (100, 38).
                            if (hasStartCap && hasEndCap)
                            {
                                linePoints[0] = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() * 4f);
                                linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height - 4f * Layout2.StrokeStyle().ajwj());
                            }
                            else if (hasStartCap)
                            {
                                linePoints[0] = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + Layout2.StrokeStyle().ajwj() * 4f);
                                linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height - 1f * Layout2.StrokeStyle().ajwj());
                            }
                            else
                            {
                                linePoints[0] = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY);
                                linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height - 4f * Layout2.StrokeStyle().ajwj());
                            }
                        }
                        else if (hasStartCap && hasEndCap)
                        {
                            // A taller shape applies the same three cases along x: 4 * ajwj() at
                            // both ends; 4 * ajwj() at the start and 1 * ajwj() at the end; or
                            // only the end trimmed by 4 * ajwj().
                            linePoints[0] = new PointF(Layout2.X2() + offsetX + 4f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY);
                            linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - 4f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY + bounds.Height);
                        }
                        else if (hasStartCap)
                        {
                            linePoints[0] = new PointF(Layout2.X2() + offsetX + 4f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY);
                            linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - 1f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY + bounds.Height);
                        }
                        else
                        {
                            linePoints[0] = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY);
                            linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - 4f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY + bounds.Height);
                        }
                        path.AddLine(linePoints[0], linePoints[3]);
                        break;
                    case BottomLeftToTopRight:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            // Above 1 this code uses the exact corners, whatever the shape or
                            // markers.
                            linePoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + offsetY + Layout2.Y2());
                            linePoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2(), Layout2.Y2() + offsetY);
                        }
                        else if (Layout2.Width2() > Layout2.Height2())
                        {
                            // Wider shape: both markers trim each end's y by 4 * ajwj(), and a
                            // start marker alone trims only the bottom-left start. Otherwise the
                            // start moves right by a fixed 1, not scaled by ajwj(), and the
                            // top-right end drops by 4 * ajwj().
                            if (hasStartCap && hasEndCap)
                            {
                                linePoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + offsetY + Layout2.Y2() - 4f * Layout2.StrokeStyle().ajwj());
                                linePoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2(), Layout2.Y2() + offsetY + 4f * Layout2.StrokeStyle().ajwj());
                            }
                            else if (hasStartCap)
                            {
                                linePoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + offsetY + Layout2.Y2() - 4f * Layout2.StrokeStyle().ajwj());
                                linePoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2(), Layout2.Y2() + offsetY);
                            }
                            else
                            {
                                linePoints[1] = new PointF(Layout2.X2() + offsetX + 1f, bounds.Height + offsetY + Layout2.Y2());
                                linePoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2(), Layout2.Y2() + offsetY + 4f * Layout2.StrokeStyle().ajwj());
                            }
                        }
                        else if (hasStartCap && hasEndCap)
                        {
                            // Taller shape: both markers trim each end along x, and a start marker
                            // alone trims only the start. Otherwise the start again moves right by
                            // a fixed 1, and the end is pulled left by 4 * ajwj().
                            linePoints[1] = new PointF(Layout2.X2() + offsetX + 4f * Layout2.StrokeStyle().ajwj(), bounds.Height + offsetY + Layout2.Y2());
                            linePoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX - 4f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY);
                        }
                        else if (hasStartCap)
                        {
                            linePoints[1] = new PointF(Layout2.X2() + offsetX + 4f * Layout2.StrokeStyle().ajwj(), bounds.Height + offsetY + Layout2.Y2());
                            linePoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2(), Layout2.Y2() + offsetY);
                        }
                        else
                        {
                            linePoints[1] = new PointF(Layout2.X2() + 1f + offsetX, bounds.Height + offsetY + Layout2.Y2());
                            linePoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2() - 4f * Layout2.StrokeStyle().ajwj(), Layout2.Y2() + offsetY);
                        }
                        path.AddLine(linePoints[1], linePoints[2]);
                        break;
                    case BottomRightToTopLeft:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            // Above 1 these are the same points as the taller arrow case of code
                            // 1, used whether the shape is wider or taller.
                            linePoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() / 2f, Layout2.Y2() + offsetY);
                            linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height - Layout2.StrokeStyle().ajwj());
                        }
                        else if (Layout2.Width2() > Layout2.Height2())
                        {
                            // The path starts at slot 3, so with only a start marker the
                            // bottom-right y is trimmed by 4 * ajwj() and the top-left end stays
                            // on its corner. With no start marker, the top-left is trimmed by 4 *
                            // ajwj() and the bottom-right drops by a fixed 1.
                            if (hasStartCap && hasEndCap)
                            {
                                linePoints[0] = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + 4f * Layout2.StrokeStyle().ajwj());
                                linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height - 4f * Layout2.StrokeStyle().ajwj());
                            }
                            else if (hasStartCap)
                            {
                                linePoints[0] = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY);
                                linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height - 4f * Layout2.StrokeStyle().ajwj());
                            }
                            else
                            {
                                linePoints[0] = new PointF(Layout2.X2() + offsetX, Layout2.Y2() + offsetY + 4f * Layout2.StrokeStyle().ajwj());
                                linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width, Layout2.Y2() + offsetY + bounds.Height - 1f);
                            }
                        }
                        else if (hasStartCap && hasEndCap)
                        {
                            // Taller shape: both markers trim each end's x by 4 * ajwj(). A start
                            // marker alone trims the bottom-right by 4 * ajwj() and the top-left
                            // by ajwj(). Otherwise those two amounts are swapped.
                            linePoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY);
                            linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY + bounds.Height);
                        }
                        else if (hasStartCap)
                        {
                            linePoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 1f, Layout2.Y2() + offsetY);
                            linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY + bounds.Height);
                        }
                        else
                        {
                            linePoints[0] = new PointF(Layout2.X2() + offsetX + Layout2.StrokeStyle().ajwj() * 4f, Layout2.Y2() + offsetY);
                            linePoints[3] = new PointF(Layout2.X2() + offsetX + bounds.Width - Layout2.StrokeStyle().ajwj() * 1f, Layout2.Y2() + offsetY + bounds.Height);
                        }
                        path.AddLine(linePoints[3], linePoints[0]);
                        break;
                    case TopRightToBottomLeft:
                        if (Layout2.StrokeStyle().ajwj() > 1f)
                        {
                            // Above 1 this code uses the exact corners, whatever the shape or
                            // markers.
                            linePoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + offsetY + Layout2.Y2());
                            linePoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2(), Layout2.Y2() + offsetY);
                        }
                        else if (Layout2.Width2() > Layout2.Height2())
                        {
                            // The path starts at slot 2. A start marker alone therefore trims the
                            // top-right y by 4 * ajwj() and keeps the bottom-left corner. No start
                            // marker does the reverse, and both markers trim each end.
                            if (hasStartCap && hasEndCap)
                            {
                                linePoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + offsetY + Layout2.Y2() - 4f * Layout2.StrokeStyle().ajwj());
                                linePoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2(), Layout2.Y2() + offsetY + 4f * Layout2.StrokeStyle().ajwj());
                            }
                            else if (hasStartCap)
                            {
                                linePoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + offsetY + Layout2.Y2());
                                linePoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX, Layout2.Y2() + offsetY + 4f * Layout2.StrokeStyle().ajwj());
                            }
                            else
                            {
                                linePoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + offsetY + Layout2.Y2() - 4f * Layout2.StrokeStyle().ajwj());
                                linePoints[2] = new PointF(bounds.Width + offsetX + Layout2.X2(), Layout2.Y2() + offsetY);
                            }
                        }
                        else if (hasStartCap && hasEndCap)
                        {
                            // A taller shape follows the same pattern along x. A start marker
                            // alone trims the top-right end, and no start marker trims the
                            // bottom-left end.
                            linePoints[1] = new PointF(Layout2.X2() + offsetX + 4f * Layout2.StrokeStyle().ajwj(), bounds.Height + offsetY + Layout2.Y2());
                            linePoints[2] = new PointF(bounds.Width - 4f * Layout2.StrokeStyle().ajwj() + Layout2.X2() + offsetX, Layout2.Y2() + offsetY);
                        }
                        else if (hasStartCap)
                        {
                            linePoints[1] = new PointF(Layout2.X2() + offsetX, bounds.Height + Layout2.Y2() + offsetY);
                            linePoints[2] = new PointF(bounds.Width - 4f * Layout2.StrokeStyle().ajwj() + Layout2.X2() + offsetX, Layout2.Y2() + offsetY);
                        }
                        else
                        {
                            linePoints[1] = new PointF(Layout2.X2() + 4f * Layout2.StrokeStyle().ajwj() + offsetX, bounds.Height + Layout2.Y2() + offsetY);
                            linePoints[2] = new PointF(bounds.Width + Layout2.X2() + offsetX, Layout2.Y2() + offsetY);
                        }
                        // Adding slot 2 first makes the segment start at the top-right end.
                        path.AddLine(linePoints[2], linePoints[1]);
                        break;
                }
                break;
        }
        // The path holds the single diagonal line, or nothing when CornerRadius matched none of
        // the four codes.
        return path;
    }

    /// <summary>
    /// Draws only while StrokeStyle().ajwd() is false, the same flag that makes the path builder
    /// return an empty path. The current smoothing mode is read before AntiAlias is set and written
    /// back last, so Drawing2 ends with the mode it had on entry.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        // Read first so that the change on the next line can be undone afterwards.
        SmoothingMode smoothingMode = Drawing2.__n4ec9599fc203d176a301536c();
        Drawing2.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        if (!Layout2.StrokeStyle().ajwd())
        {
            // The size comes from Layout2.aqip(), not from the Width2() and Height2() that the
            // path builder compares against ajwj().
            heo(Drawing2, hei, hej, Layout2.aqip().Width, Layout2.aqip().Height);
        }
        // Runs whether or not the ajwd() check allowed drawing, so the caller's smoothing mode is
        // restored in both cases.
        Drawing2.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
