/*
 * Computes the one straight segment drawn inside an owning shape's layout box, and provides an
 * anti-aliased draw entry point. BuildConnectorPath reads all of its input from base.parent:
 * position, size, outline weight and hidden flag, begin and end arrow kinds, and an orientation
 * code. A box no wider than the outline weight gives a vertical segment, a box no taller gives a
 * horizontal one, and any other box gives a corner-to-corner diagonal. Endpoints are pulled inward
 * by multiples of the weight, chosen by arrow kind and arrow flags, and the orientation picks
 * which end the figure starts from. RenderSmoothed wraps a DrawPath call in anti-aliasing and then
 * restores the canvas's earlier smoothing mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CommonWidgets.Auxiliary.GraphicsImpl
{
    /// <summary>
    /// Supplies its own endpoint geometry through the BuildConnectorPath override and its own
    /// smoothed drawing through RenderSmoothed. It declares no fields, so every size, position and
    /// style value it uses is read from the owner through base.parent, or from fields held by
    /// ShapeBase.
    /// </summary>
    internal class RoutedConnectorShape : ShapeBase
    {
        /// <summary>
        /// Hands the canvas, the x and y values and the owning shape straight to ShapeBase. The
        /// body does no extra work, so all later behaviour depends on what the base stores from
        /// these arguments.
        /// </summary>
        internal RoutedConnectorShape(IGraphicsCanvas graphics, float x, float y, DrawingShape owner)
            : base(graphics, x, y, owner)
        {
        }

        /// <summary>
        /// Returns a new GraphicsPath that holds at most one line segment. Three choices are made
        /// in order. First, a hidden outline gives an empty path. Second, the owner's size selects
        /// a vertical, horizontal or diagonal layout. Third, inside that layout, the arrow kind and
        /// the begin and end flags decide how far each endpoint is pulled in. bounds supplies only
        /// the extent through its Width and Height, while Left and Top come from the owner, so
        /// bounds.X and bounds.Y are never read.
        /// </summary>
        internal override GraphicsPath BuildConnectorPath(RectangleF bounds)
        {
            // Both offsets are set to zero here and never reassigned in this method. Every
            // coordinate below therefore reduces to the owner's Left or Top plus a term built from
            // bounds, Height() and the outline weight.
            float offsetX = 0f;
            float offsetY = 0f;
            // Option0 acts as the "no arrow" value in the two checks that follow. kind keeps
            // Option0 only when neither arrow differs from it, and in that case it falls to the
            // default label of each kind switch below.
            FilterKind kind = FilterKind.Option0;
            bool hasBeginArrow = false;
            bool hasEndArrow = false;
            // A begin arrow other than Option0 sets hasBeginArrow and becomes the working kind.
            // The end-arrow check that follows can still replace that kind.
            if (base.parent.Outline().BeginArrow() != FilterKind.Option0)
            {
                kind = base.parent.Outline().BeginArrow();
                hasBeginArrow = true;
            }
            // The end arrow is checked second, so when both arrows are set the end arrow's kind
            // wins. For example, BeginArrow() Option1 with EndArrow() Option4 leaves kind =
            // Option4 with both flags true. Every inset branch below tests hasBeginArrow first, so
            // an end arrow on its own takes the same branch as no arrow at all and differs only
            // through kind.
            if (base.parent.Outline().EndArrow() != FilterKind.Option0)
            {
                kind = base.parent.Outline().EndArrow();
                hasEndArrow = true;
            }
            // The path is created before the hidden check, so the hidden case still returns a path
            // object, just one with no figures. A fresh path is allocated on every call.
            GraphicsPath path = new GraphicsPath();
            // With a hidden outline all of the geometry is skipped, and the empty path built above
            // is what reaches the final return.
            if (!base.parent.Outline().IsHidden())
            {
                // Both points start at (0,0). Every case label in the two degenerate-layout
                // switches assigns both points before AddLine reads them.
                PointF startPoint = default(PointF);
                PointF endPoint = default(PointF);
                // Vertical layout: the owner is no wider than one stroke, so the segment runs top
                // to bottom at x = Left + bounds.Width/2. This test comes before the height test,
                // so a box that is both narrow and short, such as 1×1 with weight 2, is drawn as
                // vertical.
                if (base.parent.Width() <= base.parent.Outline().Weight())
                {
                    // Only the y values vary between the cases. Every branch uses the same
                    // horizontal midpoint, and the vertical span is taken from the owner's
                    // Height() rather than from bounds.Height.
                    switch (kind)
                    {
                        // Option1 ignores the arrow flags. At weight 1 or less it spans Top to Top
                        // + Height(). Above weight 1 it slides both ends down by half the weight
                        // and keeps the length. Example: Top 10, Height() 50 and weight 4 give y
                        // from 12 to 62.
                        case FilterKind.Option1:
                            if (base.parent.Outline().Weight() <= 1f)
                            {
                                startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height());
                            }
                            else
                            {
                                startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height() + base.parent.Outline().Weight() / 2f);
                            }
                            break;
                        // The default label sits between other cases but still matches only kinds
                        // that have no case of their own: Option0, Option2, Option5 and any other
                        // value. Those kinds get the plain Top to Top + Height() span with no
                        // arrow adjustment.
                        default:
                            startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY);
                            endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height());
                            break;
                        // Option3 shifts both ends down by the same amount, so the length stays
                        // Height(). Weight up to 1 uses 5×weight, and heavier outlines use
                        // 1.5×weight + 1. The shift applies only when a begin arrow is set, and
                        // the both-arrows and begin-only branches compute identical points.
                        case FilterKind.Option3:
                            if (base.parent.Outline().Weight() <= 1f)
                            {
                                // Example at weight 1 with Top 0 and Height() 40: both points move
                                // down by 5, giving y from 5 to 45. At weight 0.5 the shift would
                                // be 2.5.
                                if ((hasBeginArrow) && (hasEndArrow == true))
                                {
                                    startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 5f);
                                    endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height() + base.parent.Outline().Weight() * 5f);
                                }
                                else if (hasBeginArrow && (hasEndArrow == false))
                                {
                                    startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 5f);
                                    endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height() + base.parent.Outline().Weight() * 5f);
                                }
                                else
                                {
                                    // This branch is reached with no arrows or with only an end
                                    // arrow, because both earlier tests require hasBeginArrow. The
                                    // segment keeps its unshifted span.
                                    startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY);
                                    endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height());
                                }
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == true))
                            {
                                // Heavier outline with a begin arrow: the shift is 1.5×weight + 1.
                                // Example: weight 2 gives a shift of 4, so Top 10 and Height() 50
                                // become y from 14 to 64. The begin-only branch that follows
                                // produces the same points.
                                startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + 1.5f * base.parent.Outline().Weight() + 1);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height() + 1.5f * base.parent.Outline().Weight() + 1);
                            }
                            else if (hasBeginArrow && (hasEndArrow == false))
                            {
                                startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + 1.5f * base.parent.Outline().Weight() + 1);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height() + 1.5f * base.parent.Outline().Weight() + 1);
                            }
                            else
                            {
                                // With a heavy outline and no begin arrow the segment keeps the
                                // plain span, the same as the default case.
                                startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height());
                            }
                            break;
                        // Option4 repeats Option3's vertical arithmetic branch for branch. The two
                        // kinds differ only in the horizontal and diagonal layouts.
                        case FilterKind.Option4:
                            if (base.parent.Outline().Weight() <= 1f)
                            {
                                if ((hasBeginArrow) && (hasEndArrow == true))
                                {
                                    startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 5f);
                                    endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height() + base.parent.Outline().Weight() * 5f);
                                }
                                else if ((hasBeginArrow) && (hasEndArrow == false))
                                {
                                    startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 5f);
                                    endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height() + base.parent.Outline().Weight() * 5f);
                                }
                                else
                                {
                                    startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY);
                                    endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height());
                                }
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == true))
                            {
                                startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + 1.5f * base.parent.Outline().Weight() + 1);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height() + 1.5f * base.parent.Outline().Weight() + 1);
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == false))
                            {
                                startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + 1.5f * base.parent.Outline().Weight() + 1);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height() + 1.5f * base.parent.Outline().Weight() + 1);
                            }
                            else
                            {
                                startPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width / 2f, base.parent.Top() + offsetY + base.parent.Height());
                            }
                            break;
                    }
                    // Orientation only sets the direction here. Codes 1 and 4 run from the upper
                    // point down, and every other code runs from the lower point up. This matches
                    // the diagonal layout, where orientations 1 and 4 are the two segments that
                    // finish lower than they start.
                    switch (base.parent.orientation)
                    {
                        case 1:
                        case 4:
                            // Downward: startPoint is given to AddLine first, so it becomes the
                            // first point of the figure.
                            path.AddLine(startPoint, endPoint);
                            break;
                        default:
                            // Upward, for orientations 2, 3 and any other code: the same two
                            // points are added in reverse, so the figure begins at the bottom.
                            path.AddLine(endPoint, startPoint);
                            break;
                    }
                }
                else if (base.parent.Height() <= base.parent.Outline().Weight())
                {
                    // Horizontal layout, reached only when the owner is wider than the weight but
                    // no taller. The segment runs along y = Top + bounds.Height/2, and its x span
                    // is built from bounds.Width, not from Width(). Unlike the vertical layout,
                    // the arrow offsets here often move only one end, or move the two ends in
                    // opposite directions, so the length changes.
                    switch (kind)
                    {
                        // Option1 ignores the flags. Above weight 1 only the right end is pulled
                        // in, by half the weight. Example: Left 0, bounds.Width 100 and weight 4
                        // give x from 0 to 98.
                        case FilterKind.Option1:
                            if (base.parent.Outline().Weight() <= 1f)
                            {
                                startPoint = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + bounds.Height / 2f);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height / 2f);
                            }
                            else
                            {
                                startPoint = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + bounds.Height / 2f);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + bounds.Height / 2f);
                            }
                            break;
                        // Kinds without their own case get the full span from Left to Left +
                        // bounds.Width at mid-height.
                        default:
                            startPoint = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + bounds.Height / 2f);
                            endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height / 2f);
                            break;
                        // Option3 at weight 1 or less uses an inset of 5×weight. With both arrows,
                        // both ends move inward. With a begin arrow alone, the left end moves
                        // right and the right end moves further right by the same amount, which
                        // shifts the segment rather than shortening it. With no begin arrow, the
                        // left end stays put and the right end is pulled in.
                        case FilterKind.Option3:
                            if (base.parent.Outline().Weight() <= 1f)
                            {
                                if ((hasBeginArrow) && (hasEndArrow == true))
                                {
                                    // Example at weight 1 with Left 0 and bounds.Width 100: both
                                    // arrows give x from 5 to 95, begin-only gives 5 to 105, and
                                    // the last branch gives 0 to 95.
                                    startPoint = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 5f, base.parent.Top() + offsetY + bounds.Height / 2f);
                                    endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 5f, base.parent.Top() + offsetY + bounds.Height / 2f);
                                }
                                else if ((hasBeginArrow) && (hasEndArrow == false))
                                {
                                    startPoint = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 5f, base.parent.Top() + offsetY + bounds.Height / 2f);
                                    endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width + base.parent.Outline().Weight() * 5f, base.parent.Top() + offsetY + bounds.Height / 2f);
                                }
                                else
                                {
                                    startPoint = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + bounds.Height / 2f);
                                    endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width - 5f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + bounds.Height / 2f);
                                }
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == true))
                            {
                                // Above weight 1 the inset becomes 1.5×weight + 1. On the right
                                // end it is written in parentheses so the whole amount is
                                // subtracted. Example: weight 2 gives 4, so for bounds.Width 100
                                // both arrows span x from 4 to 96 and begin-only spans 4 to 104.
                                startPoint = new PointF(base.parent.Left() + offsetX + 1.5f * base.parent.Outline().Weight() + 1, base.parent.Top() + offsetY + bounds.Height / 2f);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width - (1.5f * base.parent.Outline().Weight() + 1), base.parent.Top() + offsetY + bounds.Height / 2f);
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == false))
                            {
                                startPoint = new PointF(base.parent.Left() + offsetX + 1.5f * base.parent.Outline().Weight() + 1, base.parent.Top() + offsetY + bounds.Height / 2f);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width + 1.5f * base.parent.Outline().Weight() + 1, base.parent.Top() + offsetY + bounds.Height / 2f);
                            }
                            else
                            {
                                // Option3 with a heavy outline and no begin arrow keeps the full
                                // span. Option4's matching branch below trims the right end
                                // instead.
                                startPoint = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + bounds.Height / 2f);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height / 2f);
                            }
                            break;
                        // Option4 matches Option3 in every horizontal branch except one: with a
                        // heavy outline and no begin arrow, it pulls the right end in by
                        // 1.5×weight + 1 instead of keeping the full width.
                        case FilterKind.Option4:
                            if (base.parent.Outline().Weight() <= 1f)
                            {
                                if ((hasBeginArrow) && (hasEndArrow == true))
                                {
                                    startPoint = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 5f, base.parent.Top() + offsetY + bounds.Height / 2f);
                                    endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 5f, base.parent.Top() + offsetY + bounds.Height / 2f);
                                }
                                else if ((hasBeginArrow) && (hasEndArrow == false))
                                {
                                    startPoint = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 5f, base.parent.Top() + offsetY + bounds.Height / 2f);
                                    endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width + base.parent.Outline().Weight() * 5f, base.parent.Top() + offsetY + bounds.Height / 2f);
                                }
                                else
                                {
                                    startPoint = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + bounds.Height / 2f);
                                    endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 5f, base.parent.Top() + offsetY + bounds.Height / 2f);
                                }
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == true))
                            {
                                startPoint = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 1.5f + 1, base.parent.Top() + offsetY + bounds.Height / 2f);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width - (base.parent.Outline().Weight() * 1.5f + 1), base.parent.Top() + offsetY + bounds.Height / 2f);
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == false))
                            {
                                startPoint = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 1.5f + 1, base.parent.Top() + offsetY + bounds.Height / 2f);
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width + base.parent.Outline().Weight() * 1.5f + 1, base.parent.Top() + offsetY + bounds.Height / 2f);
                            }
                            else
                            {
                                startPoint = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + bounds.Height / 2f);
                                // Example: weight 3, Left 0 and bounds.Width 100 give 3×1.5 + 1 =
                                // 5.5, so x runs from 0 to 94.5.
                                endPoint = new PointF(base.parent.Left() + offsetX + bounds.Width - (base.parent.Outline().Weight() * 1.5f + 1), base.parent.Top() + offsetY + bounds.Height / 2f);
                            }
                            break;
                    }
                    // Codes 1 and 2 run left to right, and every other code runs right to left. In
                    // the diagonal layout, orientations 1 and 2 are the two that finish further
                    // right than they start.
                    switch (base.parent.orientation)
                    {
                        case 1:
                        case 2:
                            // Left to right: startPoint, which carries the begin-arrow inset on
                            // the left, is the figure's first point.
                            path.AddLine(startPoint, endPoint);
                            break;
                        default:
                            // Right to left: the same two points are added in reverse order, so
                            // the figure starts at the right end.
                            path.AddLine(endPoint, startPoint);
                            break;
                    }
                }
                else
                {
                    // Diagonal layout, for boxes wider and taller than the weight. Slots 0 and 3
                    // hold the top-left and bottom-right corners, used by orientations 1 and 3.
                    // Slots 1 and 2 hold the bottom-left and top-right corners, used by
                    // orientations 2 and 4. Each kind writes into its own array, but only the two
                    // slots its orientation needs are filled, and the other two stay at (0,0).
                    PointF[] points = new PointF[4];
                    PointF[] option3Points = new PointF[4];
                    PointF[] option1Points = new PointF[4];
                    PointF[] option4Points = new PointF[4];
                    PointF[] option2Points = new PointF[4];
                    // Every labelled kind except Option5 returns from inside its case, so the
                    // orientation switch after this one is reached only by Option5.
                    switch (kind)
                    {
                        // Handles Option0 and any kind without its own label. The insets depend on
                        // three tests in turn: whether the weight is above 1, whether the owner's
                        // Width() exceeds its Height(), and the arrow flags. "Wide" and "tall" in
                        // the comments below refer to that Width()/Height() test, not to bounds.
                        default:
                            switch (base.parent.orientation)
                            {
                                case 1:
                                    // Above weight 1 the flags are ignored. A wide box spans the
                                    // exact corners. A tall box moves the start half a weight
                                    // right and lifts the end by a full weight. Example: weight 2,
                                    // Left 0, Top 0, Width() 40, Height() 100 and bounds 40×100
                                    // give (1,0) to (40,98).
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                            points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height);
                                        }
                                        else
                                        {
                                            points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY);
                                            points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - base.parent.Outline().Weight());
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        // Thin outline on a wide box: the insets are vertical,
                                        // either 4×weight or 1×weight. With a begin arrow, slot 0
                                        // (where this orientation begins) drops by 4×weight. Slot
                                        // 3 rises by 4×weight with both arrows or with neither,
                                        // but only by 1×weight with a begin arrow alone.
                                        if ((hasBeginArrow) && (hasEndArrow == true))
                                        {
                                            // Example: weight 1, Left 0, Top 0, Width() 100,
                                            // Height() 40, bounds 100×40 and both arrows give
                                            // (0,4) to (100,36).
                                            points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 4f);
                                            points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - 4f * base.parent.Outline().Weight());
                                        }
                                        else if ((hasBeginArrow) && (hasEndArrow == false))
                                        {
                                            points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 4f);
                                            points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - 1f * base.parent.Outline().Weight());
                                        }
                                        else
                                        {
                                            // No begin arrow: only the end where the path finishes
                                            // is pulled in, by 4×weight.
                                            points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                            points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - 4f * base.parent.Outline().Weight());
                                        }

                                    }
                                    else if ((hasBeginArrow) && (hasEndArrow == true))
                                    {
                                        // Thin outline on a tall box: the same flag pattern is
                                        // applied along x, moving the start right and the end
                                        // left.
                                        points[0] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY);
                                        points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + bounds.Height);
                                    }
                                    else if ((hasBeginArrow) && (hasEndArrow == false))
                                    {
                                        points[0] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY);
                                        points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 1f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + bounds.Height);
                                    }
                                    else
                                    {
                                        points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                        points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + bounds.Height);
                                    }
                                    // Orientation 1 runs from top-left slot 0 to bottom-right slot
                                    // 3.
                                    path.AddLine(points[0], points[3]);
                                    break;
                                // Orientation 2 uses the other diagonal, from bottom-left to
                                // top-right. Above weight 1 both aspect branches give the exact
                                // corners.
                                case 2:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                        }
                                        else
                                        {
                                            points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        // Thin outline on a wide box: a begin arrow lifts the
                                        // bottom-left start by 4×weight. The top-right end drops
                                        // by 4×weight with both arrows or with neither, and stays
                                        // on its corner with a begin arrow alone.
                                        if ((hasBeginArrow) && (hasEndArrow == true))
                                        {
                                            points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top() - 4f * base.parent.Outline().Weight());
                                            points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                        }
                                        else if ((hasBeginArrow) && (hasEndArrow == false))
                                        {
                                            points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top() - 4f * base.parent.Outline().Weight());
                                            points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                        else
                                        {
                                            // No begin arrow: the start moves right by a fixed 1
                                            // unit rather than a weight multiple, while the end
                                            // drops by 4×weight. Example: weight 1, Left 0, Top 0
                                            // and a wide 100×40 box give (1,40) to (100,4).
                                            points[1] = new PointF(base.parent.Left() + offsetX + 1, bounds.Height + offsetY + base.parent.Top());
                                            points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                        }
                                    }
                                    else if ((hasBeginArrow) && (hasEndArrow == true))
                                    {
                                        // Tall box with a thin outline: the insets move along x
                                        // instead. The same flag pattern applies, including the
                                        // fixed 1-unit nudge on the start when there is no begin
                                        // arrow.
                                        points[1] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top());
                                        points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY);
                                    }
                                    else if ((hasBeginArrow) && (hasEndArrow == false))
                                    {
                                        points[1] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top());
                                        points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                    }
                                    else
                                    {
                                        points[1] = new PointF(base.parent.Left() + 1 + offsetX, bounds.Height + offsetY + base.parent.Top());
                                        points[2] = new PointF(bounds.Width + offsetX + base.parent.Left() - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY);
                                    }
                                    // Slot 1 is added first, so the figure starts at the
                                    // bottom-left.
                                    path.AddLine(points[1], points[2]);
                                    break;
                                // Orientation 3 uses the same corners as orientation 1 but is
                                // added from slot 3 to slot 0, so its start is bottom-right. Above
                                // weight 1 both aspect branches compute the same points: slot 0
                                // moves half a weight right, and slot 3 rises a full weight.
                                case 3:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY);
                                            points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - base.parent.Outline().Weight());
                                        }
                                        else
                                        {
                                            points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY);
                                            points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - base.parent.Outline().Weight());
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        // Thin outline on a wide box: both arrows inset each end
                                        // by 4×weight vertically. With a begin arrow alone, only
                                        // slot 3 (where this path starts) is raised. With no begin
                                        // arrow, slot 0 (where it finishes) drops by 4×weight and
                                        // slot 3 rises by a fixed 1 unit.
                                        if ((hasBeginArrow) && (hasEndArrow == true))
                                        {
                                            points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                            points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - 4f * base.parent.Outline().Weight());
                                        }
                                        else if ((hasBeginArrow) && (hasEndArrow == false))
                                        {
                                            points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                            points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - 4f * base.parent.Outline().Weight());
                                        }
                                        else
                                        {
                                            points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                            points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - 1);
                                        }
                                    }
                                    else if ((hasBeginArrow) && (hasEndArrow == true))
                                    {
                                        // Tall box: the insets are along x. Both arrows use
                                        // 4×weight on each end. Begin-only gives slot 3 the
                                        // 4×weight inset and slot 0 just 1×weight, and no begin
                                        // arrow swaps those two amounts.
                                        points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY);
                                        points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + bounds.Height);
                                    }
                                    else if ((hasBeginArrow) && (hasEndArrow == false))
                                    {
                                        points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 1f, base.parent.Top() + offsetY);
                                        points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + bounds.Height);
                                    }
                                    else
                                    {
                                        points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY);
                                        points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 1f, base.parent.Top() + offsetY + bounds.Height);
                                    }
                                    // Reversed order: the figure starts at bottom-right slot 3 and
                                    // ends at top-left slot 0.
                                    path.AddLine(points[3], points[0]);
                                    break;
                                // Orientation 4 uses the bottom-left and top-right corners but is
                                // added from slot 2, so it starts at the top-right. Above weight 1
                                // both aspect branches agree on the exact corners.
                                case 4:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                        else
                                        {
                                            points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        // Thin outline on a wide box: both arrows inset each end
                                        // by 4×weight vertically. Begin-only drops slot 2 (the
                                        // start) by 4×weight and leaves slot 1 on its corner. No
                                        // begin arrow lifts slot 1 (the finish) instead.
                                        if ((hasBeginArrow) && (hasEndArrow == true))
                                        {
                                            points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top() - 4f * base.parent.Outline().Weight());
                                            points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                        }
                                        else if ((hasBeginArrow) && (hasEndArrow == false))
                                        {
                                            points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX, base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                        }
                                        else
                                        {
                                            points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top() - 4f * base.parent.Outline().Weight());
                                            points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                    }
                                    else if ((hasBeginArrow) && (hasEndArrow == true))
                                    {
                                        // Tall box: the same three cases, with x insets of
                                        // 4×weight. The begin arrow governs slot 2, and its
                                        // absence moves slot 1.
                                        points[1] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top());
                                        points[2] = new PointF(bounds.Width - 4f * base.parent.Outline().Weight() + base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                    }
                                    else if ((hasBeginArrow) && (hasEndArrow == false))
                                    {
                                        points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                        points[2] = new PointF(bounds.Width - 4f * base.parent.Outline().Weight() + base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                    }
                                    else
                                    {
                                        points[1] = new PointF(base.parent.Left() + 4f * base.parent.Outline().Weight() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                        points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                    }
                                    // Top-right slot 2 is added first and bottom-left slot 1 last.
                                    path.AddLine(points[2], points[1]);
                                    break;
                                // An orientation code outside 1–4 adds no line, so the return
                                // below hands back an empty path for this kind.
                                default:
                                    break;
                            }
                            // Returning here keeps the default kind from reaching the trailing
                            // orientation switch.
                            return path;
                        // Option1 ignores the arrow flags in the diagonal layout. Above weight 1
                        // it mostly insets both ends by half the weight on both axes. At weight 1
                        // or less it insets by 4×weight, along y for a wide box and along x
                        // otherwise.
                        case FilterKind.Option1:
                            switch (base.parent.orientation)
                            {
                                case 1:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            // Example: weight 2, Left 10, Top 20 and bounds 100×50
                                            // give (11,21) to (109,69). The wide and tall branches
                                            // compute identical points.
                                            option1Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            option1Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + bounds.Height - base.parent.Outline().Weight() / 2f);
                                        }
                                        else
                                        {
                                            option1Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            option1Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + bounds.Height - base.parent.Outline().Weight() / 2f);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        option1Points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 4f);
                                        option1Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - base.parent.Outline().Weight() * 4f);
                                    }
                                    else
                                    {
                                        option1Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY);
                                        option1Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + bounds.Height);
                                    }
                                    path.AddLine(option1Points[0], option1Points[3]);
                                    break;
                                // Orientation 2 uses the exact corners above weight 1. Below that
                                // it insets both ends by 4×weight, along y for a wide box or along
                                // x for a tall one.
                                case 2:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option1Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option1Points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                        }
                                        else
                                        {
                                            option1Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option1Points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        option1Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top() - base.parent.Outline().Weight() * 4f);
                                        option1Points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX, base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                    }
                                    else
                                    {
                                        option1Points[1] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top());
                                        option1Points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY);
                                    }
                                    path.AddLine(option1Points[1], option1Points[2]);
                                    break;
                                // Orientation 3 repeats orientation 1's points and only reverses
                                // the drawing order at the end.
                                case 3:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option1Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            option1Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + bounds.Height - base.parent.Outline().Weight() / 2f);
                                        }
                                        else
                                        {
                                            option1Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            option1Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + bounds.Height - base.parent.Outline().Weight() / 2f);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        option1Points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 4f);
                                        option1Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - base.parent.Outline().Weight() * 4f);
                                    }
                                    else
                                    {
                                        option1Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY);
                                        option1Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + bounds.Height);
                                    }
                                    path.AddLine(option1Points[3], option1Points[0]);
                                    break;
                                // Orientation 4 is the one Option1 case whose heavy-outline points
                                // differ between wide and tall boxes. A wide box lifts bottom-left
                                // slot 1 by 4×weight while top-right slot 2 stays on its corner. A
                                // tall box uses both exact corners.
                                case 4:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option1Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top() - base.parent.Outline().Weight() * 4f);
                                            option1Points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                        }
                                        else
                                        {
                                            option1Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option1Points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        option1Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top() - base.parent.Outline().Weight() * 4f);
                                        option1Points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 4f);
                                    }
                                    else
                                    {
                                        option1Points[1] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, bounds.Height + offsetY + base.parent.Top());
                                        option1Points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX - base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY);
                                    }
                                    // Drawn from top-right slot 2 to bottom-left slot 1.
                                    path.AddLine(option1Points[2], option1Points[1]);
                                    break;
                                default:
                                    break;
                            }
                            return path;
                        // Option2 also ignores the flags. Above weight 1 it differs from Option1
                        // in orientations 1 and 3: only the top-left end is inset by half a
                        // weight, and the bottom-right end stays on its corner.
                        case FilterKind.Option2:
                            switch (base.parent.orientation)
                            {
                                case 1:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option2Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            // Example: weight 4, Left 0, Top 0 and bounds 100×50
                                            // give (2,2) to (100,50).
                                            option2Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height);
                                        }
                                        else
                                        {
                                            option2Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            option2Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        // Thin outline: both ends are inset by 4×weight,
                                        // vertically for a wide box and horizontally otherwise,
                                        // matching Option1.
                                        option2Points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 4f);
                                        option2Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - 4f * base.parent.Outline().Weight());
                                    }
                                    else
                                    {
                                        option2Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY);
                                        option2Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + bounds.Height);
                                    }
                                    path.AddLine(option2Points[0], option2Points[3]);
                                    break;
                                // Orientations 2 and 4 use the exact corners above weight 1 and
                                // 4×weight insets below it. They differ only in drawing direction.
                                case 2:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option2Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option2Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                        else
                                        {
                                            option2Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option2Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        option2Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top() - base.parent.Outline().Weight() * 4f);
                                        option2Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                    }
                                    else
                                    {
                                        option2Points[1] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, bounds.Height + offsetY + base.parent.Top());
                                        option2Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left() - base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY);
                                    }
                                    path.AddLine(option2Points[1], option2Points[2]);
                                    break;
                                case 3:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option2Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            option2Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height);
                                        }
                                        else
                                        {
                                            option2Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            option2Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        option2Points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 4f);
                                        option2Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - base.parent.Outline().Weight() * 4f);
                                    }
                                    else
                                    {
                                        option2Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY);
                                        option2Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + bounds.Height);
                                    }
                                    path.AddLine(option2Points[3], option2Points[0]);
                                    break;
                                case 4:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option2Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option2Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                        else
                                        {
                                            option2Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option2Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        option2Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top() - 4f * base.parent.Outline().Weight());
                                        option2Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                    }
                                    else
                                    {
                                        option2Points[1] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top());
                                        option2Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left() - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY);
                                    }
                                    path.AddLine(option2Points[2], option2Points[1]);
                                    break;
                                default:
                                    break;
                            }
                            return path;
                        // Option3 ignores the flags here too. Its bottom-right point takes y from
                        // the owner's Height() rather than bounds.Height. At weight 1 or less
                        // every end is inset on both axes, and the wide and tall branches compute
                        // the same points.
                        case FilterKind.Option3:
                            switch (base.parent.orientation)
                            {
                                case 1:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option3Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            // Example: weight 2, Left 0, Top 0, bounds.Width 100
                                            // and Height() 50 give (1,1) to (100,50).
                                            option3Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + base.parent.Height());
                                        }
                                        else
                                        {
                                            option3Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            option3Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + base.parent.Height());
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        // Thin outline: the top-left end moves 4×weight right and
                                        // 4×weight down. The bottom-right end moves 4×weight left
                                        // but also 4×weight further down, to Top + Height() +
                                        // 4×weight. Example: weight 1, Height() 50 and
                                        // bounds.Width 100 give (4,4) to (96,54).
                                        option3Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                        option3Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + base.parent.Height() + 4f * base.parent.Outline().Weight());
                                    }
                                    else
                                    {
                                        option3Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 4f);
                                        option3Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + base.parent.Height() + 4f * base.parent.Outline().Weight());
                                    }
                                    path.AddLine(option3Points[0], option3Points[3]);
                                    break;
                                case 2:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option3Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option3Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                        else
                                        {
                                            option3Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option3Points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        // Orientation 2 at weight 1 or less moves both ends
                                        // 4×weight toward the centre on both axes. Example: weight
                                        // 1 and a 100×50 box at (0,0) give (4,46) to (96,4).
                                        option3Points[1] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top() - 4f * base.parent.Outline().Weight());
                                        option3Points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                    }
                                    else
                                    {
                                        option3Points[1] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top() - 4f * base.parent.Outline().Weight());
                                        option3Points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                    }
                                    path.AddLine(option3Points[1], option3Points[2]);
                                    break;
                                // Orientation 3 reuses orientation 1's points and reverses the
                                // order.
                                case 3:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option3Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            option3Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + base.parent.Height());
                                        }
                                        else
                                        {
                                            option3Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            option3Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + base.parent.Height());
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        option3Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 4f);
                                        option3Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + base.parent.Height() + 4f * base.parent.Outline().Weight());
                                    }
                                    else
                                    {
                                        option3Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 4f);
                                        option3Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + base.parent.Height() + 4f * base.parent.Outline().Weight());
                                    }
                                    path.AddLine(option3Points[3], option3Points[0]);
                                    break;
                                // Orientation 4 reuses orientation 2's points, drawn from
                                // top-right to bottom-left.
                                case 4:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option3Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option3Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                        else
                                        {
                                            option3Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option3Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        option3Points[1] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top() - 4f * base.parent.Outline().Weight());
                                        option3Points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                    }
                                    else
                                    {
                                        option3Points[1] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top() - 4f * base.parent.Outline().Weight());
                                        option3Points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                    }
                                    path.AddLine(option3Points[2], option3Points[1]);
                                    break;
                                default:
                                    break;
                            }
                            return path;
                        // Option4 ignores the flags. Above weight 1, orientations 1 and 3 inset
                        // top-left slot 0 by half a weight and bottom-right slot 3 by 1.5×weight +
                        // 1 on each axis, while orientations 2 and 4 use the exact corners. At
                        // weight 1 or less every end moves 5×weight toward the centre on both
                        // axes.
                        case FilterKind.Option4:
                            switch (base.parent.orientation)
                            {
                                case 1:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option4Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            // Example: weight 2, Left 0, Top 0 and bounds 100×50
                                            // give (1,1) to (96,46), since 1.5×2 + 1 = 4.
                                            option4Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 1.5f * base.parent.Outline().Weight() - 1, base.parent.Top() + offsetY + bounds.Height - 1.5f * base.parent.Outline().Weight() - 1);
                                        }
                                        else
                                        {
                                            option4Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            option4Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 1.5f * base.parent.Outline().Weight() - 1, base.parent.Top() + offsetY + bounds.Height - 1.5f * base.parent.Outline().Weight() - 1);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        // Example: weight 1 with the same box gives (5,5) to
                                        // (95,45). Wide and tall boxes compute the same points.
                                        option4Points[0] = new PointF(base.parent.Left() + offsetX + 5f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + 5f * base.parent.Outline().Weight());
                                        option4Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 5f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + bounds.Height - 5f * base.parent.Outline().Weight());
                                    }
                                    else
                                    {
                                        option4Points[0] = new PointF(base.parent.Left() + offsetX + 5f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + 5f * base.parent.Outline().Weight());
                                        option4Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 5f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + bounds.Height - 5f * base.parent.Outline().Weight());
                                    }
                                    path.AddLine(option4Points[0], option4Points[3]);
                                    break;
                                // Heavy outlines use the exact bottom-left and top-right corners.
                                // Thin ones move both ends 5×weight toward the centre on each
                                // axis.
                                case 2:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option4Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option4Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                        else
                                        {
                                            option4Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option4Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        option4Points[1] = new PointF(base.parent.Left() + offsetX + 5f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top() - 5f * base.parent.Outline().Weight());
                                        option4Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left() - 5f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + 5f * base.parent.Outline().Weight());
                                    }
                                    else
                                    {
                                        option4Points[1] = new PointF(base.parent.Left() + offsetX + 5f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top() - 5f * base.parent.Outline().Weight());
                                        option4Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left() - 5f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + 5f * base.parent.Outline().Weight());
                                    }
                                    path.AddLine(option4Points[1], option4Points[2]);
                                    break;
                                // Same points as orientation 1, drawn from bottom-right to
                                // top-left.
                                case 3:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option4Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            option4Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 1.5f * base.parent.Outline().Weight() - 1, base.parent.Top() + offsetY + bounds.Height - 1.5f * base.parent.Outline().Weight() - 1);
                                        }
                                        else
                                        {
                                            option4Points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY + base.parent.Outline().Weight() / 2f);
                                            option4Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 1.5f * base.parent.Outline().Weight() - 1, base.parent.Top() + offsetY + bounds.Height - 1.5f * base.parent.Outline().Weight() - 1);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        option4Points[0] = new PointF(base.parent.Left() + offsetX + 5f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + 5f * base.parent.Outline().Weight());
                                        option4Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 5f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + bounds.Height - 5f * base.parent.Outline().Weight());
                                    }
                                    else
                                    {
                                        option4Points[0] = new PointF(base.parent.Left() + offsetX + 5f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + 5f * base.parent.Outline().Weight());
                                        option4Points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 5f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + bounds.Height - 5f * base.parent.Outline().Weight());
                                    }
                                    path.AddLine(option4Points[3], option4Points[0]);
                                    break;
                                // Same points as orientation 2, drawn from top-right to
                                // bottom-left. The tall branch writes the y term in a different
                                // order but evaluates to the same value.
                                case 4:
                                    if (base.parent.Outline().Weight() > 1f)
                                    {
                                        if (base.parent.Width() > base.parent.Height())
                                        {
                                            option4Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option4Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                        else
                                        {
                                            option4Points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                            option4Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                        }
                                    }
                                    else if (base.parent.Width() > base.parent.Height())
                                    {
                                        option4Points[1] = new PointF(base.parent.Left() + offsetX + 5f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top() - 5f * base.parent.Outline().Weight());
                                        option4Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left() - 5f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + 5f * base.parent.Outline().Weight());
                                    }
                                    else
                                    {
                                        option4Points[1] = new PointF(base.parent.Left() + offsetX + 5f * base.parent.Outline().Weight(), bounds.Height + base.parent.Top() + offsetY - 5f * base.parent.Outline().Weight());
                                        option4Points[2] = new PointF(bounds.Width + offsetX + base.parent.Left() - 5f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + 5f * base.parent.Outline().Weight());
                                    }
                                    path.AddLine(option4Points[2], option4Points[1]);
                                    break;
                                default:
                                    break;
                            }
                            return path;
                        // Option5 is the one kind that leaves this switch with break rather than
                        // return, so it reaches the orientation switch below.
                        case FilterKind.Option5:
                            break;
                    }
                    // Reached only by Option5. This switch repeats the default kind's diagonal
                    // arithmetic case for case, so Option5 draws exactly what Option0 draws. It
                    // has no default label, so an orientation outside 1–4 again leaves the path
                    // empty.
                    switch (base.parent.orientation)
                    {
                        case 1:
                            // Heavy outline: a wide box uses the exact corners. For a tall box the
                            // start shifts half a weight right and the end rises a full weight.
                            if (base.parent.Outline().Weight() > 1f)
                            {
                                if (base.parent.Width() > base.parent.Height())
                                {
                                    points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                    points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height);
                                }
                                else
                                {
                                    points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY);
                                    points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - base.parent.Outline().Weight());
                                }
                            }
                            else if (base.parent.Width() > base.parent.Height())
                            {
                                // Thin outline on a wide box: a begin arrow drops slot 0 by
                                // 4×weight. Slot 3 rises by 4×weight, except with a begin arrow
                                // alone, where it rises by only 1×weight.
                                if ((hasBeginArrow) && (hasEndArrow == true))
                                {
                                    points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 4f);
                                    points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - 4f * base.parent.Outline().Weight());
                                }
                                else if ((hasBeginArrow) && (hasEndArrow == false))
                                {
                                    points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + base.parent.Outline().Weight() * 4f);
                                    points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - 1f * base.parent.Outline().Weight());
                                }
                                else
                                {
                                    points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                    points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - 4f * base.parent.Outline().Weight());
                                }
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == true))
                            {
                                points[0] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY);
                                points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + bounds.Height);
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == false))
                            {
                                points[0] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY);
                                points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 1f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + bounds.Height);
                            }
                            else
                            {
                                points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY + bounds.Height);
                            }
                            // Drawn from top-left to bottom-right.
                            path.AddLine(points[0], points[3]);
                            break;
                        case 2:
                            if (base.parent.Outline().Weight() > 1f)
                            {
                                if (base.parent.Width() > base.parent.Height())
                                {
                                    points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                    points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                }
                                else
                                {
                                    points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                    points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                }
                            }
                            else if (base.parent.Width() > base.parent.Height())
                            {
                                // Thin outline on a wide box, orientation 2: a begin arrow lifts
                                // bottom-left slot 1 by 4×weight. Without one, slot 1 moves right
                                // by a fixed 1 unit and slot 2 drops by 4×weight.
                                if ((hasBeginArrow) && (hasEndArrow == true))
                                {
                                    points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top() - 4f * base.parent.Outline().Weight());
                                    points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                }
                                else if ((hasBeginArrow) && (hasEndArrow == false))
                                {
                                    points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top() - 4f * base.parent.Outline().Weight());
                                    points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                }
                                else
                                {
                                    points[1] = new PointF(base.parent.Left() + offsetX + 1, bounds.Height + offsetY + base.parent.Top());
                                    points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                }
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == true))
                            {
                                points[1] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top());
                                points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY);
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == false))
                            {
                                points[1] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top());
                                points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                            }
                            else
                            {
                                points[1] = new PointF(base.parent.Left() + 1 + offsetX, bounds.Height + offsetY + base.parent.Top());
                                points[2] = new PointF(bounds.Width + offsetX + base.parent.Left() - 4f * base.parent.Outline().Weight(), base.parent.Top() + offsetY);
                            }
                            path.AddLine(points[1], points[2]);
                            break;
                        // Orientation 3: heavy outlines move slot 0 half a weight right and lift
                        // slot 3 a full weight in both aspect branches. Thin ones follow the same
                        // flag table as the default kind's orientation 3, including the fixed
                        // 1-unit lift of slot 3 when a wide box has no begin arrow.
                        case 3:
                            if (base.parent.Outline().Weight() > 1f)
                            {
                                if (base.parent.Width() > base.parent.Height())
                                {
                                    points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY);
                                    points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - base.parent.Outline().Weight());
                                }
                                else
                                {
                                    points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() / 2f, base.parent.Top() + offsetY);
                                    points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - base.parent.Outline().Weight());
                                }
                            }
                            else if (base.parent.Width() > base.parent.Height())
                            {
                                if ((hasBeginArrow) && (hasEndArrow == true))
                                {
                                    points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                    points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - 4f * base.parent.Outline().Weight());
                                }
                                else if ((hasBeginArrow) && (hasEndArrow == false))
                                {
                                    points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                                    points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - 4f * base.parent.Outline().Weight());
                                }
                                else
                                {
                                    points[0] = new PointF(base.parent.Left() + offsetX, base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                    points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width, base.parent.Top() + offsetY + bounds.Height - 1);
                                }
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == true))
                            {
                                points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY);
                                points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + bounds.Height);
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == false))
                            {
                                points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 1f, base.parent.Top() + offsetY);
                                points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY + bounds.Height);
                            }
                            else
                            {
                                points[0] = new PointF(base.parent.Left() + offsetX + base.parent.Outline().Weight() * 4f, base.parent.Top() + offsetY);
                                points[3] = new PointF(base.parent.Left() + offsetX + bounds.Width - base.parent.Outline().Weight() * 1, base.parent.Top() + offsetY + bounds.Height);
                            }
                            // Bottom-right slot 3 is the figure's start.
                            path.AddLine(points[3], points[0]);
                            break;
                        // Orientation 4 uses the exact corners above weight 1. Below that, the
                        // begin arrow governs the inset on top-right slot 2 and its absence moves
                        // bottom-left slot 1, by 4×weight along y for a wide box and along x for a
                        // tall one.
                        case 4:
                            if (base.parent.Outline().Weight() > 1f)
                            {
                                if (base.parent.Width() > base.parent.Height())
                                {
                                    points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                    points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                }
                                else
                                {
                                    points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                    points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                }
                            }
                            else if (base.parent.Width() > base.parent.Height())
                            {
                                if ((hasBeginArrow) && (hasEndArrow == true))
                                {
                                    points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top() - 4f * base.parent.Outline().Weight());
                                    points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                }
                                else if ((hasBeginArrow) && (hasEndArrow == false))
                                {
                                    points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                    points[2] = new PointF(bounds.Width + base.parent.Left() + offsetX, base.parent.Top() + offsetY + 4f * base.parent.Outline().Weight());
                                }
                                else
                                {
                                    points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top() - 4f * base.parent.Outline().Weight());
                                    points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                                }
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == true))
                            {
                                points[1] = new PointF(base.parent.Left() + offsetX + 4f * base.parent.Outline().Weight(), bounds.Height + offsetY + base.parent.Top());
                                points[2] = new PointF(bounds.Width - 4f * base.parent.Outline().Weight() + base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                            }
                            else if ((hasBeginArrow) && (hasEndArrow == false))
                            {
                                points[1] = new PointF(base.parent.Left() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                points[2] = new PointF(bounds.Width - 4f * base.parent.Outline().Weight() + base.parent.Left() + offsetX, base.parent.Top() + offsetY);
                            }
                            else
                            {
                                points[1] = new PointF(base.parent.Left() + 4f * base.parent.Outline().Weight() + offsetX, bounds.Height + offsetY + base.parent.Top());
                                points[2] = new PointF(bounds.Width + offsetX + base.parent.Left(), base.parent.Top() + offsetY);
                            }
                            // Top-right slot 2 is added first.
                            path.AddLine(points[2], points[1]);
                            break;
                    }
                }
            }
            // Reached by the hidden-outline case, both degenerate layouts and Option5. The other
            // diagonal kinds have already returned inside their cases.
            return path;
        }

        /// <summary>
        /// Draws with anti-aliasing without leaving that setting behind. The canvas's current mode
        /// is read first and written back last, so anything drawn later on the same canvas sees the
        /// mode it had before.
        /// </summary>
        internal override void RenderSmoothed()
        {
            // Saved before any change, so the restore at the end can put back whatever mode the
            // canvas had, anti-aliased or not.
            System.Drawing.Drawing2D.SmoothingMode previousMode = canvas.GetSmoothingMode();
            // AntiAlias is a standard GDI+ SmoothingMode that softens the stair-stepping on
            // diagonal strokes.
            this.canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            // This hidden check mirrors the one in BuildConnectorPath. A hidden outline skips the
            // draw, but the saved mode is still written back.
            if (!base.parent.Outline().IsHidden())
            {
                // Passes the canvas, this shape's own width and height fields, and the owner's
                // layout width and height to DrawPath.
                this.DrawPath(this.canvas, this.width, this.height, this.parent.LayoutBounds().Width, this.parent.LayoutBounds().Height);
            }
            // The restore sits outside the if, so it runs in both the visible and the hidden case.
            this.canvas.SetSmoothingMode(previousMode);
        }
    }
}
