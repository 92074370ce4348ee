/*
 * Builds the closed outline of an eleven-point polygon: a full-width box at one end, plus a
 * narrower stem and a pointed head centered toward the other end. BuildOutlinePath takes the
 * origin from the inherited originX and originY and the size from element.Bounds(). It turns up to
 * four adjustment values from the element's controller into lengths, each a value divided by
 * geometrySize and scaled by the width or the height. It derives the stem and head positions from
 * those lengths, then picks the direction from element.zoom. The result is one polygon in a new
 * GraphicsPath.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutOutlinePath : ShapeBase2
{
    internal CalloutOutlinePath(IGraphicsCanvas canvas, float scaleX, float scaleY, DiagramElement element) : base(canvas, scaleX, scaleY, element) { }

    /// <summary>
    /// Builds and returns a new path on every call; nothing is stored on the instance.
    /// </summary>
    internal override GraphicsPath BuildOutlinePath(RectangleF bounds)
    {
        // The origin and the size come from different sources: the inherited originX and originY,
        // and the element's Bounds().
        float left = originX;
        float top = originY;
        float width = element.Bounds().Width;
        float height = element.Bounds().Height;
        float boxHeight = 0f;
        float stemWidth = 0f;
        float stemLeft = 0f;
        float headInset = 0f;
        float headGap = 0f;
        float headBase = 0f;
        float headLeft = 0f;
        // The four adjusted lengths. adjustBox and adjustHeadBase scale with height, adjustHead
        // and adjustStem with width. Each equals value times dimension divided by geometrySize, so
        // a value equal to geometrySize yields the full dimension. The defaults are 14294, 5233,
        // 18106 and 7905.
        float adjustBox = 0f;
        float adjustHead = 0f;
        float adjustHeadBase = 0f;
        float adjustStem = 0f;
        // Adjustments are matched by property id: 0x147 sets the box, 0x148 the head, 0x149 the
        // head base and 330 the stem. A count of 0, or more than 4, falls through to the default
        // branch.
        switch (element.Controller.adjustments.Count)
        {
            // With one adjustment, only the length matching its id is replaced. An id outside the
            // four leaves all four lengths at 0.
            case 1:
                if (((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 0x147)
                {
                    adjustBox = height * (Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize);
                    adjustHead = width * 5233f / geometrySize;
                    adjustHeadBase = height * 18106f / geometrySize;
                    adjustStem = width * 7905f / geometrySize;
                }
                else if (((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 0x148)
                {
                    adjustBox = height * 14294f / geometrySize;
                    adjustHead = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize;
                    adjustHeadBase = height * 18106f / geometrySize;
                    adjustStem = width * 7905f / geometrySize;
                }
                else if (((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 0x149)
                {
                    adjustBox = height * 14294f / geometrySize;
                    adjustHead = width * 5233f / geometrySize;
                    adjustHeadBase = height * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize;
                    adjustStem = width * 7905f / geometrySize;
                }
                else if (((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 330)
                {
                    adjustBox = height * 14294f / geometrySize;
                    adjustHead = width * 5233f / geometrySize;
                    adjustHeadBase = height * 18106f / geometrySize;
                    adjustStem = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize;
                }
                break;

            // Two adjustments must appear in ascending id order. Six such pairs are recognized;
            // any other pair leaves all lengths at 0.
            case 2:
                if ((((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 0x147) && (((ShapeParameter) element.Controller.adjustments[1]).GetPropertyId() == 0x148))
                {
                    adjustBox = height * (Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize);
                    adjustHead = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[1]).GetValue()) / geometrySize;
                    adjustHeadBase = height * 18106f / geometrySize;
                    adjustStem = width * 7905f / geometrySize;
                }
                else if ((((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 0x147) && (((ShapeParameter) element.Controller.adjustments[1]).GetPropertyId() == 0x149))
                {
                    adjustBox = height * (Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize);
                    adjustHead = width * 5233f / geometrySize;
                    adjustHeadBase = height * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[1]).GetValue()) / geometrySize;
                    adjustStem = width * 7905f / geometrySize;
                }
                else if ((((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 0x147) && (((ShapeParameter) element.Controller.adjustments[1]).GetPropertyId() == 330))
                {
                    adjustBox = height * (Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize);
                    adjustHead = width * 5233f / geometrySize;
                    adjustHeadBase = height * 18106f / geometrySize;
                    adjustStem = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[1]).GetValue()) / geometrySize;
                }
                else if ((((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 0x148) && (((ShapeParameter) element.Controller.adjustments[1]).GetPropertyId() == 0x149))
                {
                    adjustBox = height * 14294f / geometrySize;
                    adjustHead = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize;
                    adjustHeadBase = height * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[1]).GetValue()) / geometrySize;
                    adjustStem = width * 7905f / geometrySize;
                }
                else if ((((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 0x148) && (((ShapeParameter) element.Controller.adjustments[1]).GetPropertyId() == 330))
                {
                    adjustBox = height * 14294f / geometrySize;
                    adjustHead = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize;
                    adjustHeadBase = height * 18106f / geometrySize;
                    adjustStem = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[1]).GetValue()) / geometrySize;
                }
                else if ((((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 0x149) && (((ShapeParameter) element.Controller.adjustments[1]).GetPropertyId() == 330))
                {
                    adjustBox = height * 14294f / geometrySize;
                    adjustHead = width * 5233f / geometrySize;
                    adjustHeadBase = height * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize;
                    adjustStem = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[1]).GetValue()) / geometrySize;
                }
                break;

            // Three adjustments are recognized as the four ascending triples; the id left out
            // takes its default.
            case 3:
                if (((((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 0x147) && (((ShapeParameter) element.Controller.adjustments[1]).GetPropertyId() == 0x148)) && (((ShapeParameter) element.Controller.adjustments[2]).GetPropertyId() == 0x149))
                {
                    adjustBox = height * (Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize);
                    adjustHead = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[1]).GetValue()) / geometrySize;
                    adjustHeadBase = height * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[2]).GetValue()) / geometrySize;
                    adjustStem = width * 7905f / geometrySize;
                }
                else if (((((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 0x147) && (((ShapeParameter) element.Controller.adjustments[1]).GetPropertyId() == 0x148)) && (((ShapeParameter) element.Controller.adjustments[2]).GetPropertyId() == 330))
                {
                    adjustBox = height * (Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize);
                    adjustHead = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[1]).GetValue()) / geometrySize;
                    adjustHeadBase = height * 18106f / geometrySize;
                    adjustStem = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[2]).GetValue()) / geometrySize;
                }
                else if (((((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 0x147) && (((ShapeParameter) element.Controller.adjustments[1]).GetPropertyId() == 0x149)) && (((ShapeParameter) element.Controller.adjustments[2]).GetPropertyId() == 330))
                {
                    adjustBox = height * (Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize);
                    adjustHead = width * 5233f / geometrySize;
                    adjustHeadBase = height * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[1]).GetValue()) / geometrySize;
                    adjustStem = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[2]).GetValue()) / geometrySize;
                }
                else if (((((ShapeParameter) element.Controller.adjustments[0]).GetPropertyId() == 0x148) && (((ShapeParameter) element.Controller.adjustments[1]).GetPropertyId() == 0x149)) && (((ShapeParameter) element.Controller.adjustments[2]).GetPropertyId() == 330))
                {
                    adjustBox = height * 14294f / geometrySize;
                    adjustHead = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize;
                    adjustHeadBase = height * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[1]).GetValue()) / geometrySize;
                    adjustStem = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[2]).GetValue()) / geometrySize;
                }
                break;

            // Four adjustments are read by position, and their ids are not checked.
            case 4:
                adjustBox = height * (Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[0]).GetValue()) / geometrySize);
                adjustHead = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[1]).GetValue()) / geometrySize;
                adjustHeadBase = height * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[2]).GetValue()) / geometrySize;
                adjustStem = width * Convert.ToSingle(((ShapeParameter) element.Controller.adjustments[3]).GetValue()) / geometrySize;
                break;

            default:
                adjustBox = height * 14294f / geometrySize;
                adjustHead = width * 5233f / geometrySize;
                adjustHeadBase = height * 18106f / geometrySize;
                adjustStem = width * 7905f / geometrySize;
                break;
        }
        // The derived values reduce back to the adjusted lengths: headBase equals adjustHeadBase,
        // headLeft equals adjustHead and stemLeft equals adjustStem. For width 200 and adjustStem
        // 40, stemWidth is 120 and stemLeft is 100 - 60 = 40. For adjustHead 30, headInset is 70
        // and headLeft is 30. For height 100 and adjustHeadBase 80, headGap is 20 and headBase is
        // 80.
        stemWidth = width - (2f * adjustStem);
        headInset = (width / 2f) - adjustHead;
        headGap = height - adjustHeadBase;
        boxHeight = adjustBox;
        headBase = height - headGap;
        headLeft = (width / 2f) - headInset;
        stemLeft = (width / 2f) - (stemWidth / 2f);
        // The zoom switch fills all eleven points; for a zoom value other than 1 to 4, every point
        // stays at (0,0).
        PointF[] pts = new PointF[11];
        GraphicsPath path = new GraphicsPath();
        // Values 2 and 3 place the box along the bottom and the apex at the top center; values 1
        // and 4 reverse this.
        switch (element.zoom)
        {
            case 2:
            case 3:
                // The walk starts at the top-left of the box, moves in to the stem, rises to the
                // head base headGap below the top, reaches the apex and comes back down the
                // mirrored right side. Right-side x values are width minus the left offsets, which
                // keeps the outline symmetric about the center.
                pts[0] = new PointF(left, top + height - boxHeight);
                pts[1] = new PointF(left + stemLeft, top + height - boxHeight);
                pts[2] = new PointF(left + stemLeft, top + headGap);
                pts[3] = new PointF(left + headLeft, top + headGap);
                pts[4] = new PointF(left + (width / 2f), top);
                pts[5] = new PointF(left + width - headLeft, top + headGap);
                pts[6] = new PointF(left + width - stemLeft, top + headGap);
                pts[7] = new PointF(left + width - stemLeft, top + height - boxHeight);
                pts[8] = new PointF(left + width, top + height - boxHeight);
                pts[9] = new PointF(left + width, top + height);
                pts[10] = new PointF(left, top + height);
                break;

            case 1:
            case 4:
                // Here the box runs from top to boxHeight and the stem runs down to headBase, with
                // the apex at the bottom center. Using headBase instead of headGap puts the head
                // base adjustHeadBase below the top, mirroring the other direction.
                pts[0] = new PointF(left, top);
                pts[1] = new PointF(left, top + boxHeight);
                pts[2] = new PointF(left + stemLeft, top + boxHeight);
                pts[3] = new PointF(left + stemLeft, top + headBase);
                pts[4] = new PointF(left + headLeft, top + headBase);
                pts[5] = new PointF(left + (width / 2f), top + height);
                pts[6] = new PointF(left + width - headLeft, top + headBase);
                pts[7] = new PointF(left + width - stemLeft, top + headBase);
                pts[8] = new PointF(left + width - stemLeft, top + boxHeight);
                pts[9] = new PointF(left + width, top + boxHeight);
                pts[10] = new PointF(left + width, top);
                break;
        }
        // AddPolygon closes the figure from pts[10] back to pts[0], which draws the last edge of
        // the box.
        path.AddPolygon(pts);
        return path;
    }
}
