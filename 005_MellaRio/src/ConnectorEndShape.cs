/*
 * Builds the outline of a connector segment as one straight line in a GraphicsPath and paints it
 * with anti-aliasing. CreateOutlinePath reads everything from Parent at call time: its X, Y,
 * Width, Height and zoom, and the Spacer's weight, hidden flag and begin and end arrow kinds. It
 * picks one of three layouts: vertical when the parent is no wider than the weight, horizontal
 * when it is no taller, and diagonal otherwise. It then trims or shifts the line's ends by arrow
 * kind, by which ends carry arrows and by whether the weight exceeds 1, and orders the two points
 * by zoom. PaintAntiAliased wraps the inherited PaintShape call in a temporary AntiAlias smoothing
 * mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Declares no fields of its own. Everything it draws comes from Parent and Parent.Spacer() at the
/// moment of each call, so moving or resizing the parent, or changing its weight or arrows, changes
/// the next path with no reset needed here.
/// </summary>
internal class ConnectorEndShape : ShapeBase2
{
    /// <summary>
    /// Hands canvas, size and parent straight to ShapeBase2. The canvas, width and height that
    /// PaintAntiAliased uses later are members reached through the base class, because this class
    /// declares no storage for them.
    /// </summary>
    internal ConnectorEndShape(IGraphicsCanvas canvas, float width, float height, DiagramElement parent) : base(canvas, width, height, parent)
    {
    }

    /// <summary>
    /// Returns a new GraphicsPath with at most one line segment. The path is empty when the Spacer
    /// is hidden, or when the diagonal layout meets a zoom or arrow kind it has no case for. The
    /// caller owns the returned path, which is IDisposable. Only bounds.Width and bounds.Height are
    /// read: every origin comes from Parent.X() and Parent.Y(), and bounds.X and bounds.Y never
    /// enter any formula.
    /// </summary>
    internal override GraphicsPath CreateOutlinePath(RectangleF bounds)
    {
        // Both offsets are added to every X and Y computed below. A non-zero value would translate
        // the whole segment by that amount without changing its length or direction.
        float offsetX = 0f;
        float offsetY = 0f;
        // arrowcap selects which geometry rule applies below. It starts as Value5, so Value5 is
        // the rule used when neither arrow is set. The two flags record which ends carry an arrow,
        // and only the Value3 and Value4 rules of the straight layouts and the Value5 diagonal
        // rule read them.
        NetworkProtocol arrowcap = NetworkProtocol.Value5;
        bool hasBeginArrow = false;
        bool hasEndArrow = false;
        // An arrow counts as present when its kind differs from the enum's default value. Spacer()
        // is called again for every read here and below, so it should return the same answers for
        // the whole call.
        if (Parent.Spacer().BeginArrow() != default(NetworkProtocol))
        {
            arrowcap = Parent.Spacer().BeginArrow();
            hasBeginArrow = true;
        }
        // Because this test runs after the begin-arrow test, an end arrow overwrites the begin
        // arrow's kind in arrowcap whenever both are set. hasBeginArrow still stays true, so the
        // flag-based branches below can still see both ends.
        if (Parent.Spacer().EndArrow() != default(NetworkProtocol))
        {
            arrowcap = Parent.Spacer().EndArrow();
            hasEndArrow = true;
        }
        // The path is created before the hidden test, so a hidden Spacer still returns an empty,
        // non-null path that callers can use without a null check.
        GraphicsPath graphicsPath = new GraphicsPath();
        // When the Spacer is hidden, all geometry is skipped and the empty path goes straight to
        // the return at the end.
        if (!Parent.Spacer().IsHidden())
        {
            // Both points start at (0,0). Every case of the two straight-layout switches that
            // follow, including default, assigns all four coordinates, so these initial values
            // never reach AddLine.
            PointF startPoint = default(PointF);
            PointF endPoint = default(PointF);
            // First layout, vertical. It applies when the parent is no wider than the line weight,
            // so a zero-width parent lands here for any non-negative weight. When both width and
            // height are within the weight, this branch wins over the horizontal one. The test
            // uses Parent.Width(), but the line's X uses bounds.Width / 2 as the horizontal
            // centre.
            if (Parent.Width() <= Parent.Spacer().Weight())
            {
                // Value2 and Value5 have no label in this switch and fall to default, which spans
                // the parent's full height with no shift. Value3 and Value4 use the same formulas
                // in this layout.
                switch (arrowcap)
                {
                    // With a weight above 1, Value1 moves both ends down by half the weight and
                    // keeps the length equal to Parent.Height(). Example: Y=20, height 100 and
                    // weight 4 give a line from Y 22 to Y 122 at the centre X.
                    case NetworkProtocol.Value1:
                        if (Parent.Spacer().Weight() > 1f)
                        {
                            startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            startPoint.Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                            endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            endPoint.Y = Parent.Y() + offsetY + Parent.Height() + Parent.Spacer().Weight() / 2f;
                        }
                        else
                        {
                            // At weight 1 or less the line sits on the parent's left edge, X =
                            // Parent.X(), instead of on the centre used by every other case in
                            // this layout, and it is not shifted.
                            startPoint.X = Parent.X() + offsetX;
                            startPoint.Y = Parent.Y() + offsetY;
                            endPoint.X = Parent.X() + offsetX;
                            endPoint.Y = Parent.Y() + offsetY + Parent.Height();
                        }
                        break;
                    // default sits between the labelled cases. C# matches case labels in any
                    // order, so this still catches only kinds with no label of their own, here
                    // Value2, Value5 and any other enum value.
                    default:
                        startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                        startPoint.Y = Parent.Y() + offsetY;
                        endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                        endPoint.Y = Parent.Y() + offsetY + Parent.Height();
                        break;
                    // Value3 never shortens the vertical line. It moves both ends down by the same
                    // amount, so the length stays Parent.Height(), and only the presence of a
                    // begin arrow decides whether that shift happens.
                    case NetworkProtocol.Value3:
                        // Thin lines, weight 1 or less, shift by 5 × weight. The both-arrows
                        // branch and the begin-only branch compute the same points, so a weight of
                        // exactly 1 moves the segment down 5 units in either case.
                        if (Parent.Spacer().Weight() <= 1f)
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                                startPoint.Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 5f;
                                endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                                endPoint.Y = Parent.Y() + offsetY + Parent.Height() + Parent.Spacer().Weight() * 5f;
                            }
                            else if (hasBeginArrow && !hasEndArrow)
                            {
                                startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                                startPoint.Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 5f;
                                endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                                endPoint.Y = Parent.Y() + offsetY + Parent.Height() + Parent.Spacer().Weight() * 5f;
                            }
                            else
                            {
                                // With no begin arrow the thin line keeps the plain centre line
                                // over the full height, the same points the default case produces.
                                startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                                startPoint.Y = Parent.Y() + offsetY;
                                endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                                endPoint.Y = Parent.Y() + offsetY + Parent.Height();
                            }
                        }
                        else if (hasBeginArrow && hasEndArrow)
                        {
                            // Above weight 1 the shift is 1.5 × weight + 1. Example: Y=20, height
                            // 100 and weight 2 with a begin arrow give start Y 24 and end Y 124,
                            // so the segment extends 4 units below the parent.
                            startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            startPoint.Y = Parent.Y() + offsetY + 1.5f * Parent.Spacer().Weight() + 1f;
                            endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            endPoint.Y = Parent.Y() + offsetY + Parent.Height() + 1.5f * Parent.Spacer().Weight() + 1f;
                        }
                        else if (hasBeginArrow && !hasEndArrow)
                        {
                            startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            startPoint.Y = Parent.Y() + offsetY + 1.5f * Parent.Spacer().Weight() + 1f;
                            endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            endPoint.Y = Parent.Y() + offsetY + Parent.Height() + 1.5f * Parent.Spacer().Weight() + 1f;
                        }
                        else
                        {
                            // Without a begin arrow a thick Value3 line is not shifted and spans
                            // Parent.Y() to Parent.Y() + Parent.Height() at the centre.
                            startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            startPoint.Y = Parent.Y() + offsetY;
                            endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            endPoint.Y = Parent.Y() + offsetY + Parent.Height();
                        }
                        break;
                    // In this vertical layout Value4 repeats the Value3 rules and numbers exactly.
                    // The two blocks are separate code, so a change to one is not carried over to
                    // the other.
                    case NetworkProtocol.Value4:
                        if (Parent.Spacer().Weight() <= 1f)
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                                startPoint.Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 5f;
                                endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                                endPoint.Y = Parent.Y() + offsetY + Parent.Height() + Parent.Spacer().Weight() * 5f;
                            }
                            else if (hasBeginArrow && !hasEndArrow)
                            {
                                startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                                startPoint.Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 5f;
                                endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                                endPoint.Y = Parent.Y() + offsetY + Parent.Height() + Parent.Spacer().Weight() * 5f;
                            }
                            else
                            {
                                startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                                startPoint.Y = Parent.Y() + offsetY;
                                endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                                endPoint.Y = Parent.Y() + offsetY + Parent.Height();
                            }
                        }
                        else if (hasBeginArrow && hasEndArrow)
                        {
                            startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            startPoint.Y = Parent.Y() + offsetY + 1.5f * Parent.Spacer().Weight() + 1f;
                            endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            endPoint.Y = Parent.Y() + offsetY + Parent.Height() + 1.5f * Parent.Spacer().Weight() + 1f;
                        }
                        else if (hasBeginArrow && !hasEndArrow)
                        {
                            startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            startPoint.Y = Parent.Y() + offsetY + 1.5f * Parent.Spacer().Weight() + 1f;
                            endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            endPoint.Y = Parent.Y() + offsetY + Parent.Height() + 1.5f * Parent.Spacer().Weight() + 1f;
                        }
                        else
                        {
                            startPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            startPoint.Y = Parent.Y() + offsetY;
                            endPoint.X = Parent.X() + offsetX + bounds.Width / 2f;
                            endPoint.Y = Parent.Y() + offsetY + Parent.Height();
                        }
                        break;
                }
                // Direction of the vertical line: zoom 1 or 4 adds it from the upper point down,
                // and any other zoom value, including ones outside 1 to 4, adds it from the lower
                // point up. Pen start and end caps attach to a path's first and last points, so
                // this order decides which end a cap lands on.
                if (Parent.zoom == 1 || Parent.zoom == 4)
                {
                    graphicsPath.AddLine(startPoint, endPoint);
                }
                else
                {
                    graphicsPath.AddLine(endPoint, startPoint);
                }
            }
            else if (Parent.Height() <= Parent.Spacer().Weight())
            {
                switch (arrowcap)
                {
                    // Value1 pulls only the right end inward, by half the weight, and only when
                    // the weight exceeds 1. Example: X=0, width 100 and weight 4 give a line from
                    // 0 to 98. Thin lines span the full width.
                    case NetworkProtocol.Value1:
                        if (Parent.Spacer().Weight() <= 1f)
                        {
                            startPoint.X = Parent.X() + offsetX;
                            startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            endPoint.X = Parent.X() + offsetX + bounds.Width;
                            endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                        }
                        else
                        {
                            startPoint.X = Parent.X() + offsetX;
                            startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            endPoint.X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() / 2f;
                            endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                        }
                        break;
                    // Kinds without their own label in this switch, which includes Value2 and
                    // Value5, span the full width at the vertical centre with no trimming.
                    default:
                        startPoint.X = Parent.X() + offsetX;
                        startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                        endPoint.X = Parent.X() + offsetX + bounds.Width;
                        endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                        break;
                    // Unlike the vertical layout, Value3 here both trims and shifts. Thin lines,
                    // weight 1 or less: both arrows move each end inward by 5 × weight; a begin
                    // arrow alone moves both ends right by 5 × weight; with no begin arrow only
                    // the right end is pulled in. Example: X=0, width 100, weight 1 gives 5 to 95,
                    // 5 to 105, and 0 to 95 respectively.
                    case NetworkProtocol.Value3:
                        if (Parent.Spacer().Weight() <= 1f)
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                startPoint.X = Parent.X() + offsetX + Parent.Spacer().Weight() * 5f;
                                startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                                endPoint.X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() * 5f;
                                endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            }
                            else if (hasBeginArrow && !hasEndArrow)
                            {
                                startPoint.X = Parent.X() + offsetX + Parent.Spacer().Weight() * 5f;
                                startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                                // Both ends move right by the same amount here, so the segment
                                // keeps its full length but extends 5 × weight past the right edge
                                // of bounds.
                                endPoint.X = Parent.X() + offsetX + bounds.Width + Parent.Spacer().Weight() * 5f;
                                endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            }
                            else
                            {
                                startPoint.X = Parent.X() + offsetX;
                                startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                                endPoint.X = Parent.X() + offsetX + bounds.Width - 5f * Parent.Spacer().Weight();
                                endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            }
                        }
                        else if (hasBeginArrow && hasEndArrow)
                        {
                            // Thick lines use an inset of 1.5 × weight + 1 instead of 5 × weight.
                            // With weight 2 the inset is 4, so a line with both arrows spans X 4
                            // to X 96 for X=0 and width 100.
                            startPoint.X = Parent.X() + offsetX + 1.5f * Parent.Spacer().Weight() + 1f;
                            startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            endPoint.X = Parent.X() + offsetX + bounds.Width - (1.5f * Parent.Spacer().Weight() + 1f);
                            endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                        }
                        else if (hasBeginArrow && !hasEndArrow)
                        {
                            startPoint.X = Parent.X() + offsetX + 1.5f * Parent.Spacer().Weight() + 1f;
                            startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            // A begin arrow alone shifts the thick line to the right rather than
                            // shortening it, so it ends 1.5 × weight + 1 beyond Parent.X() +
                            // bounds.Width. With weight 2 and width 100 it spans 4 to 104.
                            endPoint.X = Parent.X() + offsetX + bounds.Width + 1.5f * Parent.Spacer().Weight() + 1f;
                            endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                        }
                        else
                        {
                            // Without a begin arrow, a thick Value3 line keeps the full width with
                            // no trim at either end. The Value4 case below does not: it pulls the
                            // right end in.
                            startPoint.X = Parent.X() + offsetX;
                            startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            endPoint.X = Parent.X() + offsetX + bounds.Width;
                            endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                        }
                        break;
                    // Value4 in this layout matches Value3 in every branch but one. In the thick
                    // case with no begin arrow it pulls the right end in by 1.5 × weight + 1, so
                    // weight 2 and width 100 give 0 to 96, where Value3 would keep 0 to 100.
                    case NetworkProtocol.Value4:
                        if (Parent.Spacer().Weight() <= 1f)
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                startPoint.X = Parent.X() + offsetX + Parent.Spacer().Weight() * 5f;
                                startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                                endPoint.X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() * 5f;
                                endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            }
                            else if (hasBeginArrow && !hasEndArrow)
                            {
                                startPoint.X = Parent.X() + offsetX + Parent.Spacer().Weight() * 5f;
                                startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                                endPoint.X = Parent.X() + offsetX + bounds.Width + Parent.Spacer().Weight() * 5f;
                                endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            }
                            else
                            {
                                startPoint.X = Parent.X() + offsetX;
                                startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                                endPoint.X = Parent.X() + offsetX + bounds.Width - 5f * Parent.Spacer().Weight();
                                endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            }
                        }
                        else if (hasBeginArrow && hasEndArrow)
                        {
                            startPoint.X = Parent.X() + offsetX + Parent.Spacer().Weight() * 1.5f + 1f;
                            startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            endPoint.X = Parent.X() + offsetX + bounds.Width - (Parent.Spacer().Weight() * 1.5f + 1f);
                            endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                        }
                        else if (hasBeginArrow && !hasEndArrow)
                        {
                            startPoint.X = Parent.X() + offsetX + Parent.Spacer().Weight() * 1.5f + 1f;
                            startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            endPoint.X = Parent.X() + offsetX + bounds.Width + Parent.Spacer().Weight() * 1.5f + 1f;
                            endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                        }
                        else
                        {
                            startPoint.X = Parent.X() + offsetX;
                            startPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                            endPoint.X = Parent.X() + offsetX + bounds.Width - (Parent.Spacer().Weight() * 1.5f + 1f);
                            endPoint.Y = Parent.Y() + offsetY + bounds.Height / 2f;
                        }
                        break;
                }
                // Direction of the horizontal line: zoom 1 or 2 adds it left to right, and any
                // other zoom adds it right to left. The zoom values that keep forward order differ
                // from the vertical layout's pair of 1 and 4.
                if (Parent.zoom == 1 || Parent.zoom == 2)
                {
                    graphicsPath.AddLine(startPoint, endPoint);
                }
                else
                {
                    graphicsPath.AddLine(endPoint, startPoint);
                }
            }
            else
            {
                // Third layout, diagonal. It is used when the parent is both wider and taller than
                // the weight. Each arrow kind has its own four-point array: slots 0 and 3 hold the
                // falling diagonal from near the top-left to near the bottom-right, and slots 1
                // and 2 hold the rising diagonal from near the bottom-left to near the top-right.
                // Only the array matching arrowcap is written, and unwritten slots stay (0,0) and
                // are never passed to AddLine.
                PointF[] value5Points = new PointF[4];
                PointF[] value4Points = new PointF[4];
                PointF[] value1Points = new PointF[4];
                PointF[] value3Points = new PointF[4];
                PointF[] value2Points = new PointF[4];
                // Parent.zoom picks the diagonal and its direction: 1 draws slot 0 to slot 3, 2
                // draws slot 1 to slot 2, 3 draws slot 3 to slot 0, and 4 draws slot 2 to slot 1.
                // Any other zoom value, or an arrow kind outside Value1 to Value5, adds nothing,
                // and the returned path is empty.
                switch (arrowcap)
                {
                    // For weights above 1, Value1 insets both ends of the falling diagonal by half
                    // the weight on each axis. Example: X=0, Y=0, bounds 100 × 50 and weight 4
                    // give (2,2) to (98,48). Thin lines inset by 4 × weight along one axis only: Y
                    // when the parent is wider than tall, X otherwise.
                    case NetworkProtocol.Value1:
                        switch (Parent.zoom)
                        {
                            case 1:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    // For thick lines the wide and tall branches compute the same
                                    // points, so the aspect test changes the result only for
                                    // weights of 1 or less.
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value1Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value1Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value1Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() / 2f;
                                        value1Points[3].Y = Parent.Y() + offsetY + bounds.Height - Parent.Spacer().Weight() / 2f;
                                    }
                                    else
                                    {
                                        value1Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value1Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value1Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() / 2f;
                                        value1Points[3].Y = Parent.Y() + offsetY + bounds.Height - Parent.Spacer().Weight() / 2f;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    // Thin wide example: X=0, Y=0, bounds 100 × 50 and weight 1
                                    // give (0,4) to (100,46). The endpoints stay on the left and
                                    // right edges and move only vertically.
                                    value1Points[0].X = Parent.X() + offsetX;
                                    value1Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 4f;
                                    value1Points[3].X = Parent.X() + offsetX + bounds.Width;
                                    value1Points[3].Y = Parent.Y() + offsetY + bounds.Height - Parent.Spacer().Weight() * 4f;
                                }
                                else
                                {
                                    value1Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 4f;
                                    value1Points[0].Y = Parent.Y() + offsetY;
                                    value1Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() * 4f;
                                    value1Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                }
                                // Zoom 1 adds the falling diagonal from its top-left point toward
                                // its bottom-right point, so the first point of the path is slot
                                // 0.
                                graphicsPath.AddLine(value1Points[0], value1Points[3]);
                                break;
                            // For thick lines the rising diagonal runs exactly corner to corner,
                            // bottom-left to top-right, without the half-weight inset used in case
                            // 1. Thin lines again inset by 4 × weight, on Y when wide or on X when
                            // tall. Example: 100 × 50 at weight 1 gives (0,46) to (100,4).
                            case 2:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value1Points[1].X = Parent.X() + offsetX;
                                        value1Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                        value1Points[2].X = bounds.Width + Parent.X() + offsetX;
                                        value1Points[2].Y = Parent.Y() + offsetY;
                                    }
                                    else
                                    {
                                        value1Points[1].X = Parent.X() + offsetX;
                                        value1Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                        value1Points[2].X = bounds.Width + Parent.X() + offsetX;
                                        value1Points[2].Y = Parent.Y() + offsetY;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value1Points[1].X = Parent.X() + offsetX;
                                    value1Points[1].Y = bounds.Height + Parent.Y() + offsetY - Parent.Spacer().Weight() * 4f;
                                    value1Points[2].X = bounds.Width + Parent.X() + offsetX;
                                    value1Points[2].Y = Parent.Y() + offsetY + 4f * Parent.Spacer().Weight();
                                }
                                else
                                {
                                    value1Points[1].X = Parent.X() + offsetX + 4f * Parent.Spacer().Weight();
                                    value1Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                    value1Points[2].X = bounds.Width + Parent.X() + offsetX - 4f * Parent.Spacer().Weight();
                                    value1Points[2].Y = Parent.Y() + offsetY;
                                }
                                graphicsPath.AddLine(value1Points[1], value1Points[2]);
                                break;
                            // Uses the same points as case 1 but adds them in reverse order, so
                            // the path begins at the bottom-right point, slot 3, and ends at slot
                            // 0.
                            case 3:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value1Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value1Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value1Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() / 2f;
                                        value1Points[3].Y = Parent.Y() + offsetY + bounds.Height - Parent.Spacer().Weight() / 2f;
                                    }
                                    else
                                    {
                                        value1Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value1Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value1Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() / 2f;
                                        value1Points[3].Y = Parent.Y() + offsetY + bounds.Height - Parent.Spacer().Weight() / 2f;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value1Points[0].X = Parent.X() + offsetX;
                                    value1Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 4f;
                                    value1Points[3].X = Parent.X() + offsetX + bounds.Width;
                                    value1Points[3].Y = Parent.Y() + offsetY + bounds.Height - Parent.Spacer().Weight() * 4f;
                                }
                                else
                                {
                                    value1Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 4f;
                                    value1Points[0].Y = Parent.Y() + offsetY;
                                    value1Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() * 4f;
                                    value1Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                }
                                graphicsPath.AddLine(value1Points[3], value1Points[0]);
                                break;
                            // Uses the same rising diagonal as case 2 but adds it from top-right
                            // to bottom-left. One difference for thick lines: when the parent is
                            // wider than tall, the bottom-left point is raised by 4 × weight, so
                            // height 50 at weight 2 puts it at Y 42, while case 2 keeps it on the
                            // corner. Tall parents still use the exact corners.
                            case 4:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value1Points[1].X = Parent.X() + offsetX;
                                        value1Points[1].Y = bounds.Height + Parent.Y() + offsetY - Parent.Spacer().Weight() * 4f;
                                        value1Points[2].X = bounds.Width + Parent.X() + offsetX;
                                        value1Points[2].Y = Parent.Y() + offsetY;
                                    }
                                    else
                                    {
                                        value1Points[1].X = Parent.X() + offsetX;
                                        value1Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                        value1Points[2].X = bounds.Width + Parent.X() + offsetX;
                                        value1Points[2].Y = Parent.Y() + offsetY;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value1Points[1].X = Parent.X() + offsetX;
                                    value1Points[1].Y = bounds.Height + Parent.Y() + offsetY - Parent.Spacer().Weight() * 4f;
                                    value1Points[2].X = bounds.Width + Parent.X() + offsetX;
                                    value1Points[2].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 4f;
                                }
                                else
                                {
                                    value1Points[1].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 4f;
                                    value1Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                    value1Points[2].X = bounds.Width + Parent.X() + offsetX - Parent.Spacer().Weight() * 4f;
                                    value1Points[2].Y = Parent.Y() + offsetY;
                                }
                                graphicsPath.AddLine(value1Points[2], value1Points[1]);
                                break;
                        }
                        break;
                    // Value2 differs from Value1 only on thick diagonals. On the falling diagonal
                    // the start is inset by half the weight, but the end stays on the exact
                    // bottom-right corner, so 100 × 50 at weight 4 gives (2,2) to (100,50). Thick
                    // rising diagonals run corner to corner in both zoom 2 and zoom 4. Thin lines
                    // use the same 4 × weight insets as Value1.
                    case NetworkProtocol.Value2:
                        switch (Parent.zoom)
                        {
                            case 1:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value2Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value2Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value2Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value2Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                    }
                                    else
                                    {
                                        value2Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value2Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value2Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value2Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value2Points[0].X = Parent.X() + offsetX;
                                    value2Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 4f;
                                    value2Points[3].X = Parent.X() + offsetX + bounds.Width;
                                    value2Points[3].Y = Parent.Y() + offsetY + bounds.Height - 4f * Parent.Spacer().Weight();
                                }
                                else
                                {
                                    value2Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 4f;
                                    value2Points[0].Y = Parent.Y() + offsetY;
                                    value2Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() * 4f;
                                    value2Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                }
                                // In zoom 1 the half-weight inset falls on the first point of the
                                // path. Zoom 3 below reverses the order, so the same inset point
                                // becomes the last one.
                                graphicsPath.AddLine(value2Points[0], value2Points[3]);
                                break;
                            case 2:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value2Points[1].X = Parent.X() + offsetX;
                                        value2Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                        value2Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value2Points[2].Y = Parent.Y() + offsetY;
                                    }
                                    else
                                    {
                                        value2Points[1].X = Parent.X() + offsetX;
                                        value2Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                        value2Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value2Points[2].Y = Parent.Y() + offsetY;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value2Points[1].X = Parent.X() + offsetX;
                                    value2Points[1].Y = bounds.Height + Parent.Y() + offsetY - Parent.Spacer().Weight() * 4f;
                                    value2Points[2].X = bounds.Width + Parent.X() + offsetX;
                                    value2Points[2].Y = Parent.Y() + offsetY + 4f * Parent.Spacer().Weight();
                                }
                                else
                                {
                                    value2Points[1].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 4f;
                                    value2Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                    value2Points[2].X = bounds.Width + Parent.X() + offsetX - Parent.Spacer().Weight() * 4f;
                                    value2Points[2].Y = Parent.Y() + offsetY;
                                }
                                // Thin rising example: 100 × 50 at weight 1 on a wide parent gives
                                // (0,46) to (100,4). A tall parent trims X instead of Y.
                                graphicsPath.AddLine(value2Points[1], value2Points[2]);
                                break;
                            case 3:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value2Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value2Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value2Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value2Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                    }
                                    else
                                    {
                                        value2Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value2Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value2Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value2Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value2Points[0].X = Parent.X() + offsetX;
                                    value2Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 4f;
                                    value2Points[3].X = Parent.X() + offsetX + bounds.Width;
                                    value2Points[3].Y = Parent.Y() + offsetY + bounds.Height - Parent.Spacer().Weight() * 4f;
                                }
                                else
                                {
                                    value2Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 4f;
                                    value2Points[0].Y = Parent.Y() + offsetY;
                                    value2Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() * 4f;
                                    value2Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                }
                                graphicsPath.AddLine(value2Points[3], value2Points[0]);
                                break;
                            case 4:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value2Points[1].X = Parent.X() + offsetX;
                                        value2Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                        value2Points[2].X = bounds.Width + Parent.X() + offsetX;
                                        value2Points[2].Y = Parent.Y() + offsetY;
                                    }
                                    else
                                    {
                                        value2Points[1].X = Parent.X() + offsetX;
                                        value2Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                        value2Points[2].X = bounds.Width + Parent.X() + offsetX;
                                        value2Points[2].Y = Parent.Y() + offsetY;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value2Points[1].X = Parent.X() + offsetX;
                                    value2Points[1].Y = bounds.Height + Parent.Y() + offsetY - 4f * Parent.Spacer().Weight();
                                    value2Points[2].X = bounds.Width + Parent.X() + offsetX;
                                    value2Points[2].Y = Parent.Y() + offsetY + 4f * Parent.Spacer().Weight();
                                }
                                else
                                {
                                    value2Points[1].X = Parent.X() + offsetX + 4f * Parent.Spacer().Weight();
                                    value2Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                    value2Points[2].X = bounds.Width + Parent.X() + offsetX - 4f * Parent.Spacer().Weight();
                                    value2Points[2].Y = Parent.Y() + offsetY;
                                }
                                graphicsPath.AddLine(value2Points[2], value2Points[1]);
                                break;
                        }
                        break;
                    // For thick lines, the Value3 falling diagonal starts half a weight in from
                    // the top-left. It ends at X + bounds.Width and Y + Parent.Height(), so this
                    // end uses the parent's height rather than bounds.Height and reaches the
                    // bounds corner only when the two agree.
                    case NetworkProtocol.Value3:
                        switch (Parent.zoom)
                        {
                            case 1:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value3Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value3Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value3Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value3Points[3].Y = Parent.Y() + Parent.Height() + offsetY;
                                    }
                                    else
                                    {
                                        value3Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value3Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value3Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value3Points[3].Y = Parent.Y() + offsetY + Parent.Height();
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    // Thin falling diagonals move both points by 4 × weight on
                                    // both axes. The start moves in and down, while the end moves
                                    // in on X but further down on Y: with Y=0, height 50 and
                                    // weight 1 the line ends at Y 54. Wide and tall parents give
                                    // the same points.
                                    value3Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 4f;
                                    value3Points[0].Y = Parent.Y() + offsetY + 4f * Parent.Spacer().Weight();
                                    value3Points[3].X = Parent.X() + offsetX + bounds.Width - 4f * Parent.Spacer().Weight();
                                    value3Points[3].Y = Parent.Y() + Parent.Height() + offsetY + 4f * Parent.Spacer().Weight();
                                }
                                else
                                {
                                    value3Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 4f;
                                    value3Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 4f;
                                    value3Points[3].X = Parent.X() + offsetX + bounds.Width - 4f * Parent.Spacer().Weight();
                                    value3Points[3].Y = Parent.Y() + Parent.Height() + offsetY + 4f * Parent.Spacer().Weight();
                                }
                                graphicsPath.AddLine(value3Points[0], value3Points[3]);
                                break;
                            // Thick rising diagonals run corner to corner. Thin ones are inset by
                            // 4 × weight on both axes at both ends, whatever the aspect. Example:
                            // 100 × 50 at weight 1 gives (4,46) to (96,4).
                            case 2:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value3Points[1].X = Parent.X() + offsetX;
                                        value3Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                        value3Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value3Points[2].Y = Parent.Y() + offsetY;
                                    }
                                    else
                                    {
                                        value3Points[1].X = Parent.X() + offsetX;
                                        value3Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                        value3Points[2].X = bounds.Width + Parent.X() + offsetX;
                                        value3Points[2].Y = Parent.Y() + offsetY;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value3Points[1].X = Parent.X() + offsetX + 4f * Parent.Spacer().Weight();
                                    value3Points[1].Y = bounds.Height + Parent.Y() - 4f * Parent.Spacer().Weight() + offsetY;
                                    value3Points[2].X = bounds.Width + Parent.X() - 4f * Parent.Spacer().Weight() + offsetX;
                                    value3Points[2].Y = Parent.Y() + 4f * Parent.Spacer().Weight() + offsetY;
                                }
                                else
                                {
                                    value3Points[1].X = Parent.X() + offsetX + 4f * Parent.Spacer().Weight();
                                    value3Points[1].Y = bounds.Height + Parent.Y() - 4f * Parent.Spacer().Weight() + offsetY;
                                    value3Points[2].X = bounds.Width + Parent.X() - 4f * Parent.Spacer().Weight() + offsetX;
                                    value3Points[2].Y = Parent.Y() + 4f * Parent.Spacer().Weight() + offsetY;
                                }
                                graphicsPath.AddLine(value3Points[1], value3Points[2]);
                                break;
                            // The reverse of case 1, with the same Parent.Height()-based end
                            // point, now added as the first point of the path.
                            case 3:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value3Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value3Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value3Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value3Points[3].Y = Parent.Y() + offsetY + Parent.Height();
                                    }
                                    else
                                    {
                                        value3Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value3Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value3Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value3Points[3].Y = Parent.Y() + offsetY + Parent.Height();
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value3Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 4f;
                                    value3Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 4f;
                                    value3Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() * 4f;
                                    value3Points[3].Y = Parent.Y() + Parent.Height() + offsetY + 4f * Parent.Spacer().Weight();
                                }
                                else
                                {
                                    value3Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 4f;
                                    value3Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 4f;
                                    value3Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() * 4f;
                                    value3Points[3].Y = Parent.Y() + Parent.Height() + offsetY + 4f * Parent.Spacer().Weight();
                                }
                                graphicsPath.AddLine(value3Points[3], value3Points[0]);
                                break;
                            // The reverse of case 2 with the same points: it starts at the
                            // top-right slot 2 and ends at the bottom-left slot 1.
                            case 4:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value3Points[1].X = Parent.X() + offsetX;
                                        value3Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                        value3Points[2].X = bounds.Width + Parent.X() + offsetX;
                                        value3Points[2].Y = Parent.Y() + offsetY;
                                    }
                                    else
                                    {
                                        value3Points[1].X = Parent.X() + offsetX;
                                        value3Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                        value3Points[2].X = bounds.Width + Parent.X() + offsetX;
                                        value3Points[2].Y = Parent.Y() + offsetY;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value3Points[1].X = Parent.X() + offsetX + 4f * Parent.Spacer().Weight();
                                    value3Points[1].Y = bounds.Height + Parent.Y() + offsetY - 4f * Parent.Spacer().Weight();
                                    value3Points[2].X = bounds.Width + Parent.X() + offsetX - 4f * Parent.Spacer().Weight();
                                    value3Points[2].Y = Parent.Y() + offsetY + 4f * Parent.Spacer().Weight();
                                }
                                else
                                {
                                    value3Points[1].X = Parent.X() + offsetX + 4f * Parent.Spacer().Weight();
                                    value3Points[1].Y = bounds.Height + Parent.Y() + offsetY - 4f * Parent.Spacer().Weight();
                                    value3Points[2].X = bounds.Width + Parent.X() + offsetX - 4f * Parent.Spacer().Weight();
                                    value3Points[2].Y = Parent.Y() + offsetY + 4f * Parent.Spacer().Weight();
                                }
                                graphicsPath.AddLine(value3Points[2], value3Points[1]);
                                break;
                        }
                        break;
                    // For thick lines, the Value4 falling diagonal starts half a weight in and
                    // ends 1.5 × weight + 1 in from the bottom-right on both axes. Example: 100 ×
                    // 50 at weight 2 gives (1,1) to (96,46). Thin lines are inset by 5 × weight on
                    // both axes at both ends, so weight 1 gives (5,5) to (95,45).
                    case NetworkProtocol.Value4:
                        switch (Parent.zoom)
                        {
                            case 1:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value4Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value4Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value4Points[3].X = Parent.X() + offsetX + bounds.Width - 1.5f * Parent.Spacer().Weight() - 1f;
                                        value4Points[3].Y = Parent.Y() + offsetY + bounds.Height - 1.5f * Parent.Spacer().Weight() - 1f;
                                    }
                                    else
                                    {
                                        value4Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value4Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value4Points[3].X = Parent.X() + offsetX + bounds.Width - 1.5f * Parent.Spacer().Weight() - 1f;
                                        value4Points[3].Y = Parent.Y() + offsetY + bounds.Height - 1.5f * Parent.Spacer().Weight() - 1f;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value4Points[0].X = Parent.X() + offsetX + 5f * Parent.Spacer().Weight();
                                    value4Points[0].Y = Parent.Y() + offsetY + 5f * Parent.Spacer().Weight();
                                    value4Points[3].X = Parent.X() + offsetX + bounds.Width - 5f * Parent.Spacer().Weight();
                                    value4Points[3].Y = Parent.Y() + offsetY + bounds.Height - 5f * Parent.Spacer().Weight();
                                }
                                else
                                {
                                    value4Points[0].X = Parent.X() + offsetX + 5f * Parent.Spacer().Weight();
                                    value4Points[0].Y = Parent.Y() + offsetY + 5f * Parent.Spacer().Weight();
                                    value4Points[3].X = Parent.X() + offsetX + bounds.Width - 5f * Parent.Spacer().Weight();
                                    value4Points[3].Y = Parent.Y() + offsetY + bounds.Height - 5f * Parent.Spacer().Weight();
                                }
                                graphicsPath.AddLine(value4Points[0], value4Points[3]);
                                break;
                            // Thick rising diagonals use the exact corners. Thin ones are inset by
                            // 5 × weight on both axes, so 100 × 50 at weight 1 gives (5,45) to
                            // (95,5) for either aspect.
                            case 2:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value4Points[1].X = Parent.X() + offsetX;
                                        value4Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                        value4Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value4Points[2].Y = Parent.Y() + offsetY;
                                    }
                                    else
                                    {
                                        value4Points[1].X = Parent.X() + offsetX;
                                        value4Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                        value4Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value4Points[2].Y = Parent.Y() + offsetY;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value4Points[1].X = Parent.X() + offsetX + 5f * Parent.Spacer().Weight();
                                    value4Points[1].Y = bounds.Height + Parent.Y() + offsetY - 5f * Parent.Spacer().Weight();
                                    value4Points[2].X = bounds.Width + offsetX + Parent.X() - 5f * Parent.Spacer().Weight();
                                    value4Points[2].Y = Parent.Y() + offsetY + 5f * Parent.Spacer().Weight();
                                }
                                else
                                {
                                    value4Points[1].X = Parent.X() + offsetX + 5f * Parent.Spacer().Weight();
                                    value4Points[1].Y = bounds.Height + offsetY + Parent.Y() - 5f * Parent.Spacer().Weight();
                                    value4Points[2].X = bounds.Width + offsetX + Parent.X() - 5f * Parent.Spacer().Weight();
                                    value4Points[2].Y = Parent.Y() + offsetY + 5f * Parent.Spacer().Weight();
                                }
                                graphicsPath.AddLine(value4Points[1], value4Points[2]);
                                break;
                            // Same points as case 1, added from the bottom-right slot 3 back to
                            // slot 0, so the larger 1.5 × weight + 1 inset lies on the first point
                            // of the path.
                            case 3:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value4Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value4Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value4Points[3].X = Parent.X() + offsetX + bounds.Width - 1.5f * Parent.Spacer().Weight() - 1f;
                                        value4Points[3].Y = Parent.Y() + offsetY + bounds.Height - 1.5f * Parent.Spacer().Weight() - 1f;
                                    }
                                    else
                                    {
                                        value4Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value4Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() / 2f;
                                        value4Points[3].X = Parent.X() + offsetX + bounds.Width - 1.5f * Parent.Spacer().Weight() - 1f;
                                        value4Points[3].Y = Parent.Y() + offsetY + bounds.Height - 1.5f * Parent.Spacer().Weight() - 1f;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value4Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 5f;
                                    value4Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 5f;
                                    value4Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() * 5f;
                                    value4Points[3].Y = Parent.Y() + offsetY + bounds.Height - Parent.Spacer().Weight() * 5f;
                                }
                                else
                                {
                                    value4Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 5f;
                                    value4Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 5f;
                                    value4Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() * 5f;
                                    value4Points[3].Y = Parent.Y() + offsetY + bounds.Height - Parent.Spacer().Weight() * 5f;
                                }
                                graphicsPath.AddLine(value4Points[3], value4Points[0]);
                                break;
                            // Same points as case 2, added from the top-right slot 2 to the
                            // bottom-left slot 1.
                            case 4:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value4Points[1].X = Parent.X() + offsetX;
                                        value4Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                        value4Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value4Points[2].Y = Parent.Y() + offsetY;
                                    }
                                    else
                                    {
                                        value4Points[1].X = Parent.X() + offsetX;
                                        value4Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                        value4Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value4Points[2].Y = Parent.Y() + offsetY;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    value4Points[1].X = Parent.X() + offsetX + 5f * Parent.Spacer().Weight();
                                    value4Points[1].Y = bounds.Height + Parent.Y() + offsetY - 5f * Parent.Spacer().Weight();
                                    value4Points[2].X = bounds.Width + offsetX + Parent.X() - 5f * Parent.Spacer().Weight();
                                    value4Points[2].Y = Parent.Y() + offsetY + 5f * Parent.Spacer().Weight();
                                }
                                else
                                {
                                    value4Points[1].X = Parent.X() + offsetX + 5f * Parent.Spacer().Weight();
                                    value4Points[1].Y = bounds.Height + Parent.Y() + offsetY - 5f * Parent.Spacer().Weight();
                                    value4Points[2].X = bounds.Width + offsetX + Parent.X() - 5f * Parent.Spacer().Weight();
                                    value4Points[2].Y = Parent.Y() + offsetY + 5f * Parent.Spacer().Weight();
                                }
                                graphicsPath.AddLine(value4Points[2], value4Points[1]);
                                break;
                        }
                        break;
                    // Value5 is also the rule used when neither arrow is set, and it is the only
                    // diagonal rule that reads the arrow flags. For thin lines the end of the path
                    // that carries an arrow is pulled in by 4 × weight: both ends when both arrows
                    // are set, the first point with a begin arrow alone, and otherwise the last
                    // point. The other end stays on its edge, or moves by one weight or by a fixed
                    // 1.
                    case NetworkProtocol.Value5:
                        switch (Parent.zoom)
                        {
                            case 1:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    // Thick lines in zoom 1: a wide parent runs exactly corner to
                                    // corner, while a tall parent moves the start right by half
                                    // the weight and lifts the end by a full weight. Example: 50 ×
                                    // 100 at weight 2 gives (1,0) to (50,98).
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value5Points[0].X = Parent.X() + offsetX;
                                        value5Points[0].Y = Parent.Y() + offsetY;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                    }
                                    else
                                    {
                                        value5Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value5Points[0].Y = Parent.Y() + offsetY;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height - Parent.Spacer().Weight();
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    // Thin wide example with X=0, Y=0, bounds 100 × 50 and weight
                                    // 1: both arrows give (0,4) to (100,46), a begin arrow alone
                                    // gives (0,4) to (100,49), and no begin arrow gives (0,0) to
                                    // (100,46).
                                    if (hasBeginArrow && hasEndArrow)
                                    {
                                        value5Points[0].X = Parent.X() + offsetX;
                                        value5Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 4f;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height - 4f * Parent.Spacer().Weight();
                                    }
                                    else if (hasBeginArrow && !hasEndArrow)
                                    {
                                        value5Points[0].X = Parent.X() + offsetX;
                                        value5Points[0].Y = Parent.Y() + offsetY + Parent.Spacer().Weight() * 4f;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height - 1f * Parent.Spacer().Weight();
                                    }
                                    else
                                    {
                                        value5Points[0].X = Parent.X() + offsetX;
                                        value5Points[0].Y = Parent.Y() + offsetY;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height - 4f * Parent.Spacer().Weight();
                                    }
                                }
                                else
                                {
                                    // Tall parents apply the same trims along X instead of Y.
                                    // Example: 50 × 100 at weight 1 with a begin arrow alone gives
                                    // (4,0) to (49,100).
                                    if (hasBeginArrow && hasEndArrow)
                                    {
                                        value5Points[0].X = Parent.X() + offsetX + 4f * Parent.Spacer().Weight();
                                        value5Points[0].Y = Parent.Y() + offsetY;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width - 4f * Parent.Spacer().Weight();
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                    }
                                    else if (hasBeginArrow && !hasEndArrow)
                                    {
                                        value5Points[0].X = Parent.X() + offsetX + 4f * Parent.Spacer().Weight();
                                        value5Points[0].Y = Parent.Y() + offsetY;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width - 1f * Parent.Spacer().Weight();
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                    }
                                    else
                                    {
                                        value5Points[0].X = Parent.X() + offsetX;
                                        value5Points[0].Y = Parent.Y() + offsetY;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width - 4f * Parent.Spacer().Weight();
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                    }
                                }
                                graphicsPath.AddLine(value5Points[0], value5Points[3]);
                                break;
                            // Thick rising diagonals run corner to corner for both aspects. In the
                            // thin no-begin-arrow branches below, the bottom-left start moves
                            // right by a fixed 1 unit, not by a multiple of the weight, while the
                            // top-right end gets the 4 × weight trim.
                            case 2:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value5Points[1].X = Parent.X() + offsetX;
                                        value5Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                        value5Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value5Points[2].Y = Parent.Y() + offsetY;
                                    }
                                    else
                                    {
                                        value5Points[1].X = Parent.X() + offsetX;
                                        value5Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                        value5Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value5Points[2].Y = Parent.Y() + offsetY;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    // Thin wide example, 100 × 50 at weight 1: both arrows give
                                    // (0,46) to (100,4), a begin arrow alone gives (0,46) to
                                    // (100,0), and no begin arrow gives (1,50) to (100,4).
                                    if (hasBeginArrow && hasEndArrow)
                                    {
                                        value5Points[1].X = Parent.X() + offsetX;
                                        value5Points[1].Y = bounds.Height + offsetY + Parent.Y() - 4f * Parent.Spacer().Weight();
                                        value5Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value5Points[2].Y = Parent.Y() + offsetY + 4f * Parent.Spacer().Weight();
                                    }
                                    else if (hasBeginArrow && !hasEndArrow)
                                    {
                                        value5Points[1].X = Parent.X() + offsetX;
                                        value5Points[1].Y = bounds.Height + offsetY + Parent.Y() - 4f * Parent.Spacer().Weight();
                                        value5Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value5Points[2].Y = Parent.Y() + offsetY;
                                    }
                                    else
                                    {
                                        value5Points[1].X = Parent.X() + offsetX + 1f;
                                        value5Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                        value5Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value5Points[2].Y = Parent.Y() + offsetY + 4f * Parent.Spacer().Weight();
                                    }
                                }
                                else
                                {
                                    if (hasBeginArrow && hasEndArrow)
                                    {
                                        value5Points[1].X = Parent.X() + offsetX + 4f * Parent.Spacer().Weight();
                                        value5Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                        value5Points[2].X = bounds.Width + offsetX + Parent.X() - 4f * Parent.Spacer().Weight();
                                        value5Points[2].Y = Parent.Y() + offsetY;
                                    }
                                    else if (hasBeginArrow && !hasEndArrow)
                                    {
                                        value5Points[1].X = Parent.X() + offsetX + 4f * Parent.Spacer().Weight();
                                        value5Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                        value5Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value5Points[2].Y = Parent.Y() + offsetY;
                                    }
                                    else
                                    {
                                        value5Points[1].X = Parent.X() + 1f + offsetX;
                                        value5Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                        value5Points[2].X = bounds.Width + offsetX + Parent.X() - 4f * Parent.Spacer().Weight();
                                        value5Points[2].Y = Parent.Y() + offsetY;
                                    }
                                }
                                graphicsPath.AddLine(value5Points[1], value5Points[2]);
                                break;
                            // Drawn from slot 3 back to slot 0, so the first point of the path is
                            // the bottom-right one. Thick lines use the half-weight start and
                            // one-weight lift for both aspects, unlike case 1, where wide parents
                            // use exact corners. Example: 100 × 50 at weight 2 gives a path from
                            // (100,48) to (1,0).
                            case 3:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value5Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value5Points[0].Y = Parent.Y() + offsetY;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height - Parent.Spacer().Weight();
                                    }
                                    else
                                    {
                                        value5Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() / 2f;
                                        value5Points[0].Y = Parent.Y() + offsetY;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height - Parent.Spacer().Weight();
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    // With a begin arrow alone the 4 × weight trim lands on slot
                                    // 3, because the path starts there. Otherwise slot 0, the last
                                    // point, is trimmed and slot 3 is raised by a fixed 1 unit.
                                    // Example at weight 1, 100 × 50: begin only runs (100,46) to
                                    // (0,0), and otherwise (100,49) to (0,4).
                                    if (hasBeginArrow && hasEndArrow)
                                    {
                                        value5Points[0].X = Parent.X() + offsetX;
                                        value5Points[0].Y = Parent.Y() + offsetY + 4f * Parent.Spacer().Weight();
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height - 4f * Parent.Spacer().Weight();
                                    }
                                    else if (hasBeginArrow && !hasEndArrow)
                                    {
                                        value5Points[0].X = Parent.X() + offsetX;
                                        value5Points[0].Y = Parent.Y() + offsetY;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height - 4f * Parent.Spacer().Weight();
                                    }
                                    else
                                    {
                                        value5Points[0].X = Parent.X() + offsetX;
                                        value5Points[0].Y = Parent.Y() + offsetY + 4f * Parent.Spacer().Weight();
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width;
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height - 1f;
                                    }
                                }
                                else
                                {
                                    // For tall parents, a begin arrow alone trims the starting
                                    // slot 3 by 4 × weight on X and moves slot 0 right by one
                                    // weight. Otherwise slot 0 gets the 4 × weight trim and slot 3
                                    // moves left by one weight.
                                    if (hasBeginArrow && hasEndArrow)
                                    {
                                        value5Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 4f;
                                        value5Points[0].Y = Parent.Y() + offsetY;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() * 4f;
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                    }
                                    else if (hasBeginArrow && !hasEndArrow)
                                    {
                                        value5Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 1f;
                                        value5Points[0].Y = Parent.Y() + offsetY;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() * 4f;
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                    }
                                    else
                                    {
                                        value5Points[0].X = Parent.X() + offsetX + Parent.Spacer().Weight() * 4f;
                                        value5Points[0].Y = Parent.Y() + offsetY;
                                        value5Points[3].X = Parent.X() + offsetX + bounds.Width - Parent.Spacer().Weight() * 1f;
                                        value5Points[3].Y = Parent.Y() + offsetY + bounds.Height;
                                    }
                                }
                                graphicsPath.AddLine(value5Points[3], value5Points[0]);
                                break;
                            // Drawn from the top-right slot 2 to the bottom-left slot 1. Thick
                            // lines run corner to corner. Thin wide parents trim Y and thin tall
                            // parents trim X by 4 × weight at the arrowed end: slot 2 with a begin
                            // arrow alone, slot 1 otherwise. Example: 100 × 50 at weight 1 with a
                            // begin arrow alone gives (100,4) to (0,50).
                            case 4:
                                if (Parent.Spacer().Weight() > 1f)
                                {
                                    if (Parent.Width() > Parent.Height())
                                    {
                                        value5Points[1].X = Parent.X() + offsetX;
                                        value5Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                        value5Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value5Points[2].Y = Parent.Y() + offsetY;
                                    }
                                    else
                                    {
                                        value5Points[1].X = Parent.X() + offsetX;
                                        value5Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                        value5Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value5Points[2].Y = Parent.Y() + offsetY;
                                    }
                                }
                                else if (Parent.Width() > Parent.Height())
                                {
                                    if (hasBeginArrow && hasEndArrow)
                                    {
                                        value5Points[1].X = Parent.X() + offsetX;
                                        value5Points[1].Y = bounds.Height + offsetY + Parent.Y() - 4f * Parent.Spacer().Weight();
                                        value5Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value5Points[2].Y = Parent.Y() + offsetY + 4f * Parent.Spacer().Weight();
                                    }
                                    else if (hasBeginArrow && !hasEndArrow)
                                    {
                                        value5Points[1].X = Parent.X() + offsetX;
                                        value5Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                        value5Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value5Points[2].Y = Parent.Y() + offsetY + 4f * Parent.Spacer().Weight();
                                    }
                                    else
                                    {
                                        value5Points[1].X = Parent.X() + offsetX;
                                        value5Points[1].Y = bounds.Height + offsetY + Parent.Y() - 4f * Parent.Spacer().Weight();
                                        value5Points[2].X = bounds.Width + offsetX + Parent.X();
                                        value5Points[2].Y = Parent.Y() + offsetY;
                                    }
                                }
                                else if (hasBeginArrow && hasEndArrow)
                                {
                                    // For thin tall parents the branches continue as an else-if
                                    // chain at this level. With both arrows, both ends move 4 ×
                                    // weight toward each other on X and stay on the top and bottom
                                    // edges.
                                    value5Points[1].X = Parent.X() + offsetX + 4f * Parent.Spacer().Weight();
                                    value5Points[1].Y = bounds.Height + offsetY + Parent.Y();
                                    value5Points[2].X = bounds.Width - 4f * Parent.Spacer().Weight() + Parent.X() + offsetX;
                                    value5Points[2].Y = Parent.Y() + offsetY;
                                }
                                else if (hasBeginArrow && !hasEndArrow)
                                {
                                    value5Points[1].X = Parent.X() + offsetX;
                                    value5Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                    value5Points[2].X = bounds.Width - 4f * Parent.Spacer().Weight() + Parent.X() + offsetX;
                                    value5Points[2].Y = Parent.Y() + offsetY;
                                }
                                else
                                {
                                    value5Points[1].X = Parent.X() + 4f * Parent.Spacer().Weight() + offsetX;
                                    value5Points[1].Y = bounds.Height + Parent.Y() + offsetY;
                                    value5Points[2].X = bounds.Width + offsetX + Parent.X();
                                    value5Points[2].Y = Parent.Y() + offsetY;
                                }
                                graphicsPath.AddLine(value5Points[2], value5Points[1]);
                                break;
                        }
                        break;
                }
            }
        }

        // A hidden Spacer, or a diagonal layout with no matching zoom or arrow kind, arrives here
        // with no figure added, so callers must handle an empty path as well as a one-line path.
        return graphicsPath;
    }

    /// <summary>
    /// Switches the canvas to anti-aliased smoothing just for this shape, then restores the earlier
    /// mode. Shapes painted afterwards on the same canvas see the smoothing mode they had before.
    /// </summary>
    internal override void PaintAntiAliased()
    {
        // The current mode is read before it is changed, so that the value restored at the end is
        // the caller's and not AntiAlias.
        SmoothingMode smooth = canvas.GetSmoothingMode();
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // Nothing is painted when the Spacer is hidden, which matches CreateOutlinePath returning
        // an empty path in that case. The smoothing mode is still set and put back.
        if (!Parent.Spacer().IsHidden())
        {
            // PaintShape receives the canvas and the base-class width and height, together with
            // the size of the parent's display bounds. DisplayBounds() is called twice, once for
            // each dimension.
            PaintShape(canvas, width, height, Parent.DisplayBounds().Width, Parent.DisplayBounds().Height);
        }
        // Runs after painting, or straight after the hidden check, so the saved mode is put back
        // whether or not anything was drawn.
        canvas.SetSmoothingMode(smooth);
    }
}
