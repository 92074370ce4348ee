/*
 * Builds a single straight line segment as a GraphicsPath and draws a frame shape with
 * anti-aliasing turned on. The path method reads every size, style and flag from ShapeContext and
 * the given bounds. It resolves one line style from the two end styles, then picks one of three
 * layouts: vertical when aurv() is at most ausg().aydu(), horizontal when aurx() is, and diagonal
 * otherwise. Insets and shifts for the end points depend on that style, on whether ausg().aydu()
 * is above 1, and on the end flags. InitialState then sets which end the line starts from. The
 * drawing method switches the canvas to anti-aliasing around its outline call and puts the
 * previous mode back afterwards.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Declares no fields of its own. Every result depends on the ShapeContext state at the moment of
/// the call, so calling the same method twice after the context changes can give different
/// geometry.
/// </summary>
internal class ShapeFrame2 : ShapeBase2
{
    /// <summary>
    /// Hands all arguments to ShapeBase2 and adds no setup, so any state the methods below read
    /// comes from the base class.
    /// </summary>
    internal ShapeFrame2(
        RenderContext context,
        float   x,
        float   y,
        ShapeStyle style)
        : base(context, x, y, style) { }

    /// <summary>
    /// Returns the path of the line inside the given bounds. The line direction
    /// follows the shape's initial state; ends that carry a line style are pulled in.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        // Returns a new path that holds at most one line segment, and the caller owns that object.
        // The vertical test runs before the horizontal one. A shape where both aurv() and aurx()
        // are at most ausg().aydu() therefore comes out vertical. The path is empty when
        // ausg().aydn() is true, or in the diagonal layout when InitialState is outside 1 to 4 or
        // the style is not one of the five handled cases.
        GraphicsPath g;
        // These two points are used by the vertical and horizontal layouts only. Every switch arm
        // in those layouts assigns both before AddLine reads them.
        PointF startPoint, endPoint;
        // Diagonal layouts keep the top-left and bottom-right corners in slots 0 and 3, and the
        // bottom-left and top-right corners in slots 1 and 2. One call fills one pair in one
        // array, and the other slots stay at their default (0, 0).
        PointF[] solidPoints, dashPoints, doublePoints, triplePoints, thickPoints;

        // Both offsets start at zero and nothing in this method assigns them again. The worked
        // examples below therefore leave them out of the sums.
        float offsetX = 0f, offsetY = 0f;
        // Solid is the fallback when neither end reports a style other than None. In that case
        // both flags stay false, and every layout takes its Solid or default handling.
        BorderLineStyle lineStyle = BorderLineStyle.Solid;
        // Set when aydv() reports any style other than None, including Solid. Only branches that
        // test hasFirstStyle read it.
        bool hasFirstStyle  = false;
        // Set when aydx() reports a style other than None. It is only ever tested together with
        // hasFirstStyle, so it never chooses a branch on its own.
        bool hasSecondStyle = false;

        // The first end style is read first so that the second check below can override it.
        if (ShapeContext.ausg().aydv() != BorderLineStyle.None)
        {
            lineStyle = ShapeContext.ausg().aydv();
            hasFirstStyle = true;
        }
        // When both ends carry a style, the second one wins. For example, Double from aydv() and
        // Thick from aydx() leave lineStyle as Thick with both flags set.
        if (ShapeContext.ausg().aydx() != BorderLineStyle.None)
        {
            lineStyle = ShapeContext.ausg().aydx();
            hasSecondStyle = true;
        }

        // The path is created before the aydn() check, so the early return still hands back a
        // non-null, empty path.
        g = new GraphicsPath();
        // When this flag is set, no geometry is computed at all. The same flag makes the drawing
        // method below skip its outline call.
        if (ShapeContext.ausg().aydn())
        {
            return g;
        }

        // Default points only make the locals definitely assigned for the compiler. Every vertical
        // and horizontal case replaces them before use.
        startPoint = default(PointF);
        endPoint = default(PointF);

        // ── width not larger than the stroke: vertical line ──
        if (ShapeContext.aurv() <= ShapeContext.ausg().aydu())
        {
            // Vertical layout, reached when aurv() is at most ausg().aydu(). The line usually runs
            // down the middle of the bounds at x = aury() + bounds.Width / 2. It goes from ausa()
            // to ausa() + aurx(), so its length comes from aurx(), not from bounds.Height. The
            // styled cases add the same amount to both y values, which moves the line down without
            // changing its length.
            switch (lineStyle)
            {
                // Double and Triple share one set of rules here, unlike the horizontal layout,
                // where they differ in one case.
                case BorderLineStyle.Double:
                case BorderLineStyle.Triple:
                    // With ausg().aydu() at 1 or below, the downward shift is five times that
                    // value. For example, 0.5 gives 2.5 and 1 gives 5.
                    if (ShapeContext.ausg().aydu() <= 1f)
                    {
                        // The both-ends case and the first-end-only case produce identical points.
                        // What matters is hasFirstStyle: if only the second end has a style,
                        // control reaches the unshifted else branch.
                        if (hasFirstStyle && hasSecondStyle)
                        {
                            // Worked example: aury() 20, bounds.Width 4, ausa() 10, aurx() 60,
                            // aydu() 0.5. Start is (22, 12.5) and end is (22, 72.5).
                            startPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 5f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY + ShapeContext.aurx() + ShapeContext.ausg().aydu() * 5f);
                        }
                        else if (hasFirstStyle && !hasSecondStyle)
                        {
                            startPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 5f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY + ShapeContext.aurx() + ShapeContext.ausg().aydu() * 5f);
                        }
                        else
                        {
                            // No style on the first end, so the line covers ausa() to ausa() +
                            // aurx() with no shift.
                            startPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY + ShapeContext.aurx());
                        }
                    }
                    else
                    {
                        // Above 1, the shift becomes 1.5 × aydu() + 1. For example, 2 gives 4 and
                        // 4 gives 7.
                        if (hasFirstStyle && hasSecondStyle)
                        {
                            // Worked example: ausa() 10, aurx() 60, aydu() 2. Both ends move down
                            // by 4, so the line spans y 14 to 74.
                            startPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY + 1.5f * ShapeContext.ausg().aydu() + 1f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY + ShapeContext.aurx() + 1.5f * ShapeContext.ausg().aydu() + 1f);
                        }
                        else if (hasFirstStyle && !hasSecondStyle)
                        {
                            startPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY + 1.5f * ShapeContext.ausg().aydu() + 1f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY + ShapeContext.aurx() + 1.5f * ShapeContext.ausg().aydu() + 1f);
                        }
                        else
                        {
                            // First end unstyled: same unshifted midline as the thin case.
                            startPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY + ShapeContext.aurx());
                        }
                    }
                    break;

                // Thick ignores the end flags. With aydu() at 1 or below, the line sits on the
                // left edge x = aury() instead of the midline. Above 1, it returns to the midline
                // and moves down by half of aydu(); for example, 3 gives 1.5.
                case BorderLineStyle.Thick:
                    if (ShapeContext.ausg().aydu() <= 1f)
                    {
                        startPoint = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                        endPoint = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + ShapeContext.aurx());
                    }
                    else
                    {
                        startPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                        endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY + ShapeContext.aurx() + ShapeContext.ausg().aydu() / 2f);
                    }
                    break;

                // Solid, Dash and any other style not listed above take the plain midline from
                // ausa() to ausa() + aurx().
                default:
                    startPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY);
                    endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width / 2f, ShapeContext.ausa() + offsetY + ShapeContext.aurx());
                    break;
            }

            // States 1 and 4 draw from top to bottom. Any other value, including ones outside 1 to
            // 4, draws from bottom to top. AddLine keeps the point order, so the first point in
            // the path follows this choice.
            if (ShapeContext.InitialState == 1 || ShapeContext.InitialState == 4)
            {
                g.AddLine(startPoint, endPoint);
            }
            else
            {
                g.AddLine(endPoint, startPoint);
            }
            // Returning here keeps the horizontal test from running for shapes already handled as
            // vertical.
            return g;
        }

        // ── height not larger than the stroke: horizontal line ──
        if (ShapeContext.aurx() <= ShapeContext.ausg().aydu())
        {
            // Horizontal layout, reached when aurv() is above ausg().aydu() and aurx() is at most
            // ausg().aydu(). The line sits at y = ausa() + bounds.Height / 2 and spans
            // bounds.Width from aury(). Double and Triple give the same points, except in the last
            // case when aydu() is above 1.
            switch (lineStyle)
            {
                case BorderLineStyle.Double:
                    // Thin Double: inset and shift amounts are five times aydu(). The branch is
                    // picked by hasFirstStyle, as in the vertical layout.
                    if (ShapeContext.ausg().aydu() <= 1f)
                    {
                        if (hasFirstStyle && hasSecondStyle)
                        {
                            // Both ends styled: each end is pulled in by 5 × aydu(). With aury()
                            // 0, bounds.Width 100 and aydu() 1, the line runs from x 5 to 95.
                            startPoint = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 5f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() * 5f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        }
                        else if (hasFirstStyle && !hasSecondStyle)
                        {
                            // First end only: both x values grow by 5 × aydu(). The line slides
                            // right instead of shrinking. With the same numbers it runs from 5 to
                            // 105, past the right edge of the bounds.
                            startPoint = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 5f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width + ShapeContext.ausg().aydu() * 5f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        }
                        else
                        {
                            // First end unstyled, which includes a styled second end alone: the
                            // start stays at aury() and only the far end is pulled in. With the
                            // numbers above that gives 0 to 95.
                            startPoint = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width - 5f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        }
                    }
                    else
                    {
                        // Above 1, the amount becomes 1.5 × aydu() + 1. For example, 2 gives 4.
                        if (hasFirstStyle && hasSecondStyle)
                        {
                            // Both ends pulled in by 1.5 × aydu() + 1. With bounds.Width 100 and
                            // aydu() 2, the line runs from 4 to 96.
                            startPoint = new PointF(ShapeContext.aury() + offsetX + 1.5f * ShapeContext.ausg().aydu() + 1f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width - (1.5f * ShapeContext.ausg().aydu() + 1f), ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        }
                        else if (hasFirstStyle && !hasSecondStyle)
                        {
                            // First end only: the whole line shifts right by the same amount. With
                            // the numbers above it runs from 4 to 104.
                            startPoint = new PointF(ShapeContext.aury() + offsetX + 1.5f * ShapeContext.ausg().aydu() + 1f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width + 1.5f * ShapeContext.ausg().aydu() + 1f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        }
                        else
                        {
                            // Double with the first end unstyled covers the full width. The Triple
                            // case below pulls the far end in instead.
                            startPoint = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        }
                    }
                    break;

                // Triple repeats Double's points for every case except the last one when aydu() is
                // above 1.
                case BorderLineStyle.Triple:
                    if (ShapeContext.ausg().aydu() <= 1f)
                    {
                        if (hasFirstStyle && hasSecondStyle)
                        {
                            startPoint = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 5f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() * 5f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        }
                        else if (hasFirstStyle && !hasSecondStyle)
                        {
                            startPoint = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 5f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width + ShapeContext.ausg().aydu() * 5f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        }
                        else
                        {
                            startPoint = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width - 5f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        }
                    }
                    else
                    {
                        // Same 1.5 × aydu() + 1 amounts and patterns as the thick Double case
                        // above.
                        if (hasFirstStyle && hasSecondStyle)
                        {
                            startPoint = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 1.5f + 1f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width - (ShapeContext.ausg().aydu() * 1.5f + 1f), ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        }
                        else if (hasFirstStyle && !hasSecondStyle)
                        {
                            startPoint = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 1.5f + 1f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width + ShapeContext.ausg().aydu() * 1.5f + 1f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        }
                        else
                        {
                            // Where Triple differs from Double: the start stays at aury() and the
                            // far end is pulled in by 1.5 × aydu() + 1. With bounds.Width 100 and
                            // aydu() 2, that is 0 to 96.
                            startPoint = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                            endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width - (ShapeContext.ausg().aydu() * 1.5f + 1f), ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        }
                    }
                    break;

                // Thick ignores the end flags. At 1 or below it spans the full width. Above 1,
                // only the far end is pulled in by half of aydu(); with aydu() 4 and bounds.Width
                // 100 the line runs from 0 to 98.
                case BorderLineStyle.Thick:
                    if (ShapeContext.ausg().aydu() <= 1f)
                    {
                        startPoint = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                    }
                    else
                    {
                        startPoint = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                        endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                    }
                    break;

                // Solid, Dash and any style without its own case span the full width at
                // mid-height.
                default:
                    startPoint = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                    endPoint = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height / 2f);
                    break;
            }

            // Horizontal direction uses states 1 and 2 for left to right, not the 1 and 4 used by
            // the vertical layout. Every other value draws right to left.
            if (ShapeContext.InitialState == 1 || ShapeContext.InitialState == 2)
            {
                g.AddLine(startPoint, endPoint);
            }
            else
            {
                g.AddLine(endPoint, startPoint);
            }
            // Returning here leaves only shapes larger than ausg().aydu() in both directions for
            // the diagonal code.
            return g;
        }

        // ── diagonal line ──
        solidPoints = new PointF[4];
        // Diagonal layout. In every style, states 1 and 3 join the top-left and bottom-right
        // corners; state 1 draws slot 0 to 3 and state 3 draws slot 3 to 0. States 2 and 4 join
        // the bottom-left and top-right corners; state 2 draws slot 1 to 2 and state 4 draws slot
        // 2 to 1. Corner positions come from bounds.Width and bounds.Height, except Double's
        // states 1 and 3, which use aurx() for the lower y.
        doublePoints = new PointF[4];
        thickPoints = new PointF[4];
        triplePoints = new PointF[4];
        dashPoints = new PointF[4];

        // A style value with no case here leaves the path empty, since nothing is added before the
        // final return.
        switch (lineStyle)
        {
            // Solid is the only diagonal style that looks at the end flags, and only when aydu()
            // is 1 or below. Above 1, its points depend on the state and on whether aurv() exceeds
            // aurx().
            case BorderLineStyle.Solid:
                switch (ShapeContext.InitialState)
                {
                    case 1:
                        // State 1 with aydu() above 1: when aurv() exceeds aurx(), the line runs
                        // exactly corner to corner. Otherwise the start moves right by half of
                        // aydu() and the end moves up by aydu(). With aydu() 4 and bounds.Height
                        // 50, that is a start x of +2 and an end y of 46.
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height);
                            }
                            else
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height - ShapeContext.ausg().aydu());
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            if (hasFirstStyle && hasSecondStyle)
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 4f);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height - 4f * ShapeContext.ausg().aydu());
                            }
                            else if (hasFirstStyle && !hasSecondStyle)
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 4f);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height - 1f * ShapeContext.ausg().aydu());
                            }
                            else
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height - 4f * ShapeContext.ausg().aydu());
                            }
                        }
                        else
                        {
                            if (hasFirstStyle && hasSecondStyle)
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX + 4f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - 4f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + bounds.Height);
                            }
                            else if (hasFirstStyle && !hasSecondStyle)
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX + 4f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - 1f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + bounds.Height);
                            }
                            else
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - 4f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + bounds.Height);
                            }
                        }
                        g.AddLine(solidPoints[0], solidPoints[3]);
                        break;

                    // State 2 with aydu() above 1 gives exact bottom-left and top-right corners in
                    // both sub-branches. The aurv() against aurx() test makes no difference here.
                    case 2:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa());
                                solidPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                            }
                            else
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa());
                                solidPoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            if (hasFirstStyle && hasSecondStyle)
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa() - 4f * ShapeContext.ausg().aydu());
                                solidPoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY + 4f * ShapeContext.ausg().aydu());
                            }
                            else if (hasFirstStyle && !hasSecondStyle)
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa() - 4f * ShapeContext.ausg().aydu());
                                solidPoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY);
                            }
                            else
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX + 1f, bounds.Height + offsetY + ShapeContext.ausa());
                                solidPoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY + 4f * ShapeContext.ausg().aydu());
                            }
                        }
                        else
                        {
                            if (hasFirstStyle && hasSecondStyle)
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX + 4f * ShapeContext.ausg().aydu(), bounds.Height + offsetY + ShapeContext.ausa());
                                solidPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX - 4f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY);
                            }
                            else if (hasFirstStyle && !hasSecondStyle)
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX + 4f * ShapeContext.ausg().aydu(), bounds.Height + offsetY + ShapeContext.ausa());
                                solidPoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY);
                            }
                            else
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + 1f + offsetX, bounds.Height + offsetY + ShapeContext.ausa());
                                solidPoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury() - 4f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY);
                            }
                        }
                        g.AddLine(solidPoints[1], solidPoints[2]);
                        break;

                    // State 3 with aydu() above 1 uses the same pair as state 1's not-wider case
                    // in both sub-branches: start x moved right by half of aydu(), end y raised by
                    // aydu(). It then draws from the bottom-right end.
                    case 3:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height - ShapeContext.ausg().aydu());
                            }
                            else
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height - ShapeContext.ausg().aydu());
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            if (hasFirstStyle && hasSecondStyle)
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + 4f * ShapeContext.ausg().aydu());
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height - 4f * ShapeContext.ausg().aydu());
                            }
                            else if (hasFirstStyle && !hasSecondStyle)
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height - 4f * ShapeContext.ausg().aydu());
                            }
                            else
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + 4f * ShapeContext.ausg().aydu());
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height - 1f);
                            }
                        }
                        else
                        {
                            if (hasFirstStyle && hasSecondStyle)
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY + bounds.Height);
                            }
                            else if (hasFirstStyle && !hasSecondStyle)
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 1f, ShapeContext.ausa() + offsetY);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY + bounds.Height);
                            }
                            else
                            {
                                solidPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY);
                                solidPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() * 1f, ShapeContext.ausa() + offsetY + bounds.Height);
                            }
                        }
                        g.AddLine(solidPoints[3], solidPoints[0]);
                        break;

                    // State 4 with aydu() above 1 gives exact corners whichever of aurv() and
                    // aurx() is larger.
                    case 4:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa());
                                solidPoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY);
                            }
                            else
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa());
                                solidPoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            if (hasFirstStyle && hasSecondStyle)
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa() - 4f * ShapeContext.ausg().aydu());
                                solidPoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY + 4f * ShapeContext.ausg().aydu());
                            }
                            else if (hasFirstStyle && !hasSecondStyle)
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa());
                                solidPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + 4f * ShapeContext.ausg().aydu());
                            }
                            else
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa() - 4f * ShapeContext.ausg().aydu());
                                solidPoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY);
                            }
                        }
                        else
                        {
                            if (hasFirstStyle && hasSecondStyle)
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX + 4f * ShapeContext.ausg().aydu(), bounds.Height + offsetY + ShapeContext.ausa());
                                solidPoints[2] = new PointF(bounds.Width - 4f * ShapeContext.ausg().aydu() + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                            }
                            else if (hasFirstStyle && !hasSecondStyle)
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY);
                                solidPoints[2] = new PointF(bounds.Width - 4f * ShapeContext.ausg().aydu() + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                            }
                            else
                            {
                                solidPoints[1] = new PointF(ShapeContext.aury() + 4f * ShapeContext.ausg().aydu() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY);
                                solidPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                            }
                        }
                        g.AddLine(solidPoints[2], solidPoints[1]);
                        break;
                }
                break;

            // Dash ignores the end flags. With aydu() above 1, states 1 and 3 start half of aydu()
            // in from the top-left on both axes and end exactly at the bottom-right, while states
            // 2 and 4 use exact corners. At 1 or below, both ends are pulled in by 4 × aydu() on y
            // when aurv() exceeds aurx(), otherwise on x. For example, aydu() 0.5 with
            // bounds.Height 40 gives y 2 to 38.
            case BorderLineStyle.Dash:
                switch (ShapeContext.InitialState)
                {
                    case 1:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                dashPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                dashPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height);
                            }
                            else
                            {
                                dashPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                dashPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            dashPoints[0] = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 4f);
                            dashPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height - 4f * ShapeContext.ausg().aydu());
                        }
                        else
                        {
                            dashPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY);
                            dashPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY + bounds.Height);
                        }
                        g.AddLine(dashPoints[0], dashPoints[3]);
                        break;

                    case 2:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                dashPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa());
                                dashPoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY);
                            }
                            else
                            {
                                dashPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa());
                                dashPoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            dashPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY - ShapeContext.ausg().aydu() * 4f);
                            dashPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + 4f * ShapeContext.ausg().aydu());
                        }
                        else
                        {
                            dashPoints[1] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 4f, bounds.Height + offsetY + ShapeContext.ausa());
                            dashPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX - ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY);
                        }
                        g.AddLine(dashPoints[1], dashPoints[2]);
                        break;

                    case 3:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                dashPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                dashPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height);
                            }
                            else
                            {
                                dashPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                dashPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            dashPoints[0] = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 4f);
                            dashPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height - ShapeContext.ausg().aydu() * 4f);
                        }
                        else
                        {
                            dashPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY);
                            dashPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY + bounds.Height);
                        }
                        // Same points as state 1, added in the opposite order, so the path starts
                        // at the bottom-right end.
                        g.AddLine(dashPoints[3], dashPoints[0]);
                        break;

                    case 4:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                dashPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa());
                                dashPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                            }
                            else
                            {
                                dashPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY);
                                dashPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            dashPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY - 4f * ShapeContext.ausg().aydu());
                            dashPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + 4f * ShapeContext.ausg().aydu());
                        }
                        else
                        {
                            dashPoints[1] = new PointF(ShapeContext.aury() + offsetX + 4f * ShapeContext.ausg().aydu(), bounds.Height + ShapeContext.ausa() + offsetY);
                            dashPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX - 4f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY);
                        }
                        g.AddLine(dashPoints[2], dashPoints[1]);
                        break;
                }
                break;

            // Double ignores the end flags, and its aurv() against aurx() test picks identical
            // points in every state. In states 1 and 3, the lower y is ausa() + aurx() rather than
            // ausa() + bounds.Height.
            case BorderLineStyle.Double:
                switch (ShapeContext.InitialState)
                {
                    case 1:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                doublePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                // With aydu() above 1, the start sits half of aydu() in from the
                                // top-left on both axes and the end at (aury() + bounds.Width,
                                // ausa() + aurx()).
                                doublePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + ShapeContext.aurx() + offsetY);
                            }
                            else
                            {
                                doublePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                doublePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + ShapeContext.aurx());
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            // At 1 or below, the start moves in by 4 × aydu() on both axes and the
                            // end moves left by 4 × aydu() and down to aurx() + 4 × aydu(). With
                            // aydu() 1, aurx() 30 and bounds.Width 60, the points are (4, 4) and
                            // (56, 34).
                            doublePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY + 4f * ShapeContext.ausg().aydu());
                            doublePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - 4f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + ShapeContext.aurx() + 4f * ShapeContext.ausg().aydu());
                        }
                        else
                        {
                            doublePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 4f);
                            doublePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - 4f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + ShapeContext.aurx() + 4f * ShapeContext.ausg().aydu());
                        }
                        g.AddLine(doublePoints[0], doublePoints[3]);
                        break;

                    case 2:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                doublePoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY);
                                doublePoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY);
                            }
                            else
                            {
                                doublePoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa());
                                doublePoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            // At 1 or below, states 2 and 4 pull both corners toward each other by
                            // 4 × aydu() on both axes. With aydu() 1, bounds 60 by 30, that gives
                            // (4, 26) and (56, 4).
                            doublePoints[1] = new PointF(ShapeContext.aury() + offsetX + 4f * ShapeContext.ausg().aydu(), bounds.Height + ShapeContext.ausa() - 4f * ShapeContext.ausg().aydu() + offsetY);
                            doublePoints[2] = new PointF(bounds.Width + ShapeContext.aury() - 4f * ShapeContext.ausg().aydu() + offsetX, ShapeContext.ausa() + 4f * ShapeContext.ausg().aydu() + offsetY);
                        }
                        else
                        {
                            doublePoints[1] = new PointF(ShapeContext.aury() + offsetX + 4f * ShapeContext.ausg().aydu(), bounds.Height + ShapeContext.ausa() - 4f * ShapeContext.ausg().aydu() + offsetY);
                            doublePoints[2] = new PointF(bounds.Width + ShapeContext.aury() - 4f * ShapeContext.ausg().aydu() + offsetX, ShapeContext.ausa() + 4f * ShapeContext.ausg().aydu() + offsetY);
                        }
                        g.AddLine(doublePoints[1], doublePoints[2]);
                        break;

                    case 3:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                doublePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                doublePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + ShapeContext.aurx());
                            }
                            else
                            {
                                doublePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                doublePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + ShapeContext.aurx());
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            doublePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 4f);
                            doublePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY + ShapeContext.aurx() + 4f * ShapeContext.ausg().aydu());
                        }
                        else
                        {
                            doublePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 4f);
                            doublePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY + ShapeContext.aurx() + 4f * ShapeContext.ausg().aydu());
                        }
                        g.AddLine(doublePoints[3], doublePoints[0]);
                        break;

                    case 4:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                doublePoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY);
                                doublePoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                            }
                            else
                            {
                                doublePoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY);
                                doublePoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            doublePoints[1] = new PointF(ShapeContext.aury() + offsetX + 4f * ShapeContext.ausg().aydu(), bounds.Height + ShapeContext.ausa() + offsetY - 4f * ShapeContext.ausg().aydu());
                            doublePoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX - 4f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + 4f * ShapeContext.ausg().aydu());
                        }
                        else
                        {
                            doublePoints[1] = new PointF(ShapeContext.aury() + offsetX + 4f * ShapeContext.ausg().aydu(), bounds.Height + ShapeContext.ausa() + offsetY - 4f * ShapeContext.ausg().aydu());
                            doublePoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX - 4f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + 4f * ShapeContext.ausg().aydu());
                        }
                        g.AddLine(doublePoints[2], doublePoints[1]);
                        break;
                }
                break;

            // Triple ignores the end flags, and its aurv() against aurx() test picks identical
            // points in every state. Above 1, states 1 and 3 start half of aydu() in from the
            // top-left and end 1.5 × aydu() + 1 in from the bottom-right on both axes. States 2
            // and 4 use exact corners.
            case BorderLineStyle.Triple:
                switch (ShapeContext.InitialState)
                {
                    case 1:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                triplePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                // Worked example: aydu() 2, bounds 80 by 40. The start is (1, 1)
                                // and the end is (76, 36).
                                triplePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - 1.5f * ShapeContext.ausg().aydu() - 1f, ShapeContext.ausa() + offsetY + bounds.Height - 1.5f * ShapeContext.ausg().aydu() - 1f);
                            }
                            else
                            {
                                triplePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                triplePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - 1.5f * ShapeContext.ausg().aydu() - 1f, ShapeContext.ausa() + offsetY + bounds.Height - 1.5f * ShapeContext.ausg().aydu() - 1f);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            // At 1 or below, every end moves in by 5 × aydu() on both axes. With
                            // aydu() 1, bounds 80 by 40, the line runs from (5, 5) to (75, 35).
                            triplePoints[0] = new PointF(ShapeContext.aury() + offsetX + 5f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + 5f * ShapeContext.ausg().aydu());
                            triplePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - 5f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + bounds.Height - 5f * ShapeContext.ausg().aydu());
                        }
                        else
                        {
                            triplePoints[0] = new PointF(ShapeContext.aury() + offsetX + 5f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + 5f * ShapeContext.ausg().aydu());
                            triplePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - 5f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + bounds.Height - 5f * ShapeContext.ausg().aydu());
                        }
                        g.AddLine(triplePoints[0], triplePoints[3]);
                        break;

                    case 2:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                triplePoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY);
                                triplePoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY);
                            }
                            else
                            {
                                triplePoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa());
                                triplePoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            // States 2 and 4 use the same 5 × aydu() inset: the bottom-left moves
                            // right and up, and the top-right moves left and down.
                            triplePoints[1] = new PointF(ShapeContext.aury() + offsetX + 5f * ShapeContext.ausg().aydu(), bounds.Height + ShapeContext.ausa() + offsetY - 5f * ShapeContext.ausg().aydu());
                            triplePoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury() - 5f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + 5f * ShapeContext.ausg().aydu());
                        }
                        else
                        {
                            triplePoints[1] = new PointF(ShapeContext.aury() + offsetX + 5f * ShapeContext.ausg().aydu(), bounds.Height + offsetY + ShapeContext.ausa() - 5f * ShapeContext.ausg().aydu());
                            triplePoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury() - 5f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + 5f * ShapeContext.ausg().aydu());
                        }
                        g.AddLine(triplePoints[1], triplePoints[2]);
                        break;

                    case 3:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                triplePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                triplePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - 1.5f * ShapeContext.ausg().aydu() - 1f, ShapeContext.ausa() + offsetY + bounds.Height - 1.5f * ShapeContext.ausg().aydu() - 1f);
                            }
                            else
                            {
                                triplePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                triplePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - 1.5f * ShapeContext.ausg().aydu() - 1f, ShapeContext.ausa() + offsetY + bounds.Height - 1.5f * ShapeContext.ausg().aydu() - 1f);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            triplePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 5f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 5f);
                            triplePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() * 5f, ShapeContext.ausa() + offsetY + bounds.Height - ShapeContext.ausg().aydu() * 5f);
                        }
                        else
                        {
                            triplePoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 5f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 5f);
                            triplePoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() * 5f, ShapeContext.ausa() + offsetY + bounds.Height - ShapeContext.ausg().aydu() * 5f);
                        }
                        g.AddLine(triplePoints[3], triplePoints[0]);
                        break;

                    case 4:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                triplePoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa());
                                triplePoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY);
                            }
                            else
                            {
                                triplePoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + offsetY + ShapeContext.ausa());
                                triplePoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury(), ShapeContext.ausa() + offsetY);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            triplePoints[1] = new PointF(ShapeContext.aury() + offsetX + 5f * ShapeContext.ausg().aydu(), bounds.Height + offsetY + ShapeContext.ausa() - 5f * ShapeContext.ausg().aydu());
                            triplePoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury() - 5f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + 5f * ShapeContext.ausg().aydu());
                        }
                        else
                        {
                            triplePoints[1] = new PointF(ShapeContext.aury() + offsetX + 5f * ShapeContext.ausg().aydu(), bounds.Height + offsetY + ShapeContext.ausa() - 5f * ShapeContext.ausg().aydu());
                            triplePoints[2] = new PointF(bounds.Width + offsetX + ShapeContext.aury() - 5f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY + 5f * ShapeContext.ausg().aydu());
                        }
                        g.AddLine(triplePoints[2], triplePoints[1]);
                        break;
                }
                break;

            // Thick ignores the end flags. Above 1, states 1 and 3 pull both corners in by half of
            // aydu() on both axes; with aydu() 4 and bounds 80 by 40, that is (2, 2) to (78, 38).
            // State 2 uses exact corners. At 1 or below, Thick uses Dash's 4 × aydu() inset on the
            // y or x axis.
            case BorderLineStyle.Thick:
                switch (ShapeContext.InitialState)
                {
                    case 1:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                thickPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                thickPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + bounds.Height - ShapeContext.ausg().aydu() / 2f);
                            }
                            else
                            {
                                thickPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                thickPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + bounds.Height - ShapeContext.ausg().aydu() / 2f);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            thickPoints[0] = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 4f);
                            thickPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height - ShapeContext.ausg().aydu() * 4f);
                        }
                        else
                        {
                            thickPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY);
                            thickPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY + bounds.Height);
                        }
                        g.AddLine(thickPoints[0], thickPoints[3]);
                        break;

                    case 2:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                thickPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY);
                                thickPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                            }
                            else
                            {
                                thickPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY);
                                thickPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            thickPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY - ShapeContext.ausg().aydu() * 4f);
                            thickPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + 4f * ShapeContext.ausg().aydu());
                        }
                        else
                        {
                            thickPoints[1] = new PointF(ShapeContext.aury() + offsetX + 4f * ShapeContext.ausg().aydu(), bounds.Height + ShapeContext.ausa() + offsetY);
                            thickPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX - 4f * ShapeContext.ausg().aydu(), ShapeContext.ausa() + offsetY);
                        }
                        g.AddLine(thickPoints[1], thickPoints[2]);
                        break;

                    case 3:
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                thickPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                thickPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + bounds.Height - ShapeContext.ausg().aydu() / 2f);
                            }
                            else
                            {
                                thickPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() / 2f);
                                thickPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() / 2f, ShapeContext.ausa() + offsetY + bounds.Height - ShapeContext.ausg().aydu() / 2f);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            thickPoints[0] = new PointF(ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 4f);
                            thickPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width, ShapeContext.ausa() + offsetY + bounds.Height - ShapeContext.ausg().aydu() * 4f);
                        }
                        else
                        {
                            thickPoints[0] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY);
                            thickPoints[3] = new PointF(ShapeContext.aury() + offsetX + bounds.Width - ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY + bounds.Height);
                        }
                        g.AddLine(thickPoints[3], thickPoints[0]);
                        break;

                    case 4:
                        // State 4 with aydu() above 1 is the one thick case where the aurv()
                        // against aurx() test matters. When aurv() is larger, the bottom-left
                        // rises by 4 × aydu() and the top-right stays on its corner. Otherwise
                        // both points sit on exact corners.
                        if (ShapeContext.ausg().aydu() > 1f)
                        {
                            if (ShapeContext.aurv() > ShapeContext.aurx())
                            {
                                thickPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY - ShapeContext.ausg().aydu() * 4f);
                                thickPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                            }
                            else
                            {
                                thickPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY);
                                thickPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY);
                            }
                        }
                        else if (ShapeContext.aurv() > ShapeContext.aurx())
                        {
                            thickPoints[1] = new PointF(ShapeContext.aury() + offsetX, bounds.Height + ShapeContext.ausa() + offsetY - ShapeContext.ausg().aydu() * 4f);
                            thickPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX, ShapeContext.ausa() + offsetY + ShapeContext.ausg().aydu() * 4f);
                        }
                        else
                        {
                            thickPoints[1] = new PointF(ShapeContext.aury() + offsetX + ShapeContext.ausg().aydu() * 4f, bounds.Height + offsetY + ShapeContext.ausa());
                            thickPoints[2] = new PointF(bounds.Width + ShapeContext.aury() + offsetX - ShapeContext.ausg().aydu() * 4f, ShapeContext.ausa() + offsetY);
                        }
                        g.AddLine(thickPoints[2], thickPoints[1]);
                        break;
                }
                break;
        }

        // Reached by every diagonal case, including the ones that added nothing, so the caller
        // gets either one segment or an empty path.
        return g;
    }

    /// <summary>
    /// Entry point: sets up anti-aliasing, draws the shape outline unless it is
    /// hidden, then restores the previous smoothing mode.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        // Keeps the canvas's current smoothing mode so that the anti-aliasing switched on below
        // stays limited to this shape's drawing.
        SmoothingMode smoothingMode = Canvas2.__n8527a891e224136950ff32ca();
        Canvas2.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);

        // Tests the same ausg().aydn() flag that empties the path above. When it is set, the
        // outline call is skipped, but the smoothing mode is still switched and restored.
        if (!ShapeContext.ausg().aydn())
        {
            // Receives the canvas, the heh and hei values, and the width and height taken from
            // ShapeContext.ausy(). The bounds used for the outline come from this call, not from
            // the path method's caller.
            __n6b86b273ff34fce19d6b804e(
                Canvas2,
                heh,
                hei,
                ShapeContext.ausy().Width,
                ShapeContext.ausy().Height);
        }

        // Restores the mode saved on entry, so later drawing on the same canvas uses whatever
        // smoothing it had before this shape.
        Canvas2.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
