/*
 * Builds an eleven-point polygon outline inside a width-by-height box: a full-width band along one
 * edge, a narrower centred shaft, and an arrowhead whose apex touches the middle of the opposite
 * edge. Four proportions (band height, head inset, head base, shaft inset) are expressed in a
 * 0–21600 unit space and scaled to the box. Each one comes from an AdjustValue whose xfu() id is
 * 327, 328, 329 or 330 respectively, or else from a built-in default. hfg.atmb then picks whether
 * the apex points down (1, 4) or up (2, 3).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class ChevronShape : ShapeBase2
{
    internal ChevronShape(RenderContext context, float left, float top, ShapeStyle2 style) : base(context, left, top, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        PointF[] endpoints = null;
        GraphicsPath result;
        // hfi and hfj are added to every point, so the outline is placed at this offset rather
        // than at the origin.
        float left = hfi;
        float top = hfj;
        // Width and height come from the rectangle returned by hfg.atne().
        RectangleF rectangleF = hfg.atne();
        float width = rectangleF.Width;
        RectangleF rectangleF2 = hfg.atne();
        float height = rectangleF2.Height;
        float shaftWidth = 0f;
        float headHalfWidth = 0f;
        float headLength = 0f;
        float boxHeight = 0f;
        float headLeft = 0f;
        float shaftLeft = 0f;
        float boxEdge = 0f;
        float headTop = 0f;
        float calloutHeight = 0f;
        float headInset = 0f;
        float headBase = 0f;
        float shaftInset = 0f;
        // The number of AdjustValue entries selects the branch: 1 to 3 entries are matched by
        // their ids, 4 are taken by position, and any other count uses only the defaults.
        int count = hfg.atmn.aftx.Count;
        if (count == 1)
        {
            // With a single entry, its id decides which of the four proportions it replaces, and
            // the other three keep their defaults (14294, 5233, 18106, 7905 out of 21600). If the
            // id is none of 327–330, all four stay 0.
            if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 327)
            {
                // The band height scales with the box height, so an entry of 10800 gives half the
                // height.
                calloutHeight = height * (Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f);
                headInset = width * 5233f / 21600f;
                headBase = height * 18106f / 21600f;
                shaftInset = width * 7905f / 21600f;
            }
            else if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 328)
            {
                calloutHeight = height * 14294f / 21600f;
                headInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f;
                headBase = height * 18106f / 21600f;
                shaftInset = width * 7905f / 21600f;
            }
            else if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 329)
            {
                calloutHeight = height * 14294f / 21600f;
                headInset = width * 5233f / 21600f;
                headBase = height * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f;
                shaftInset = width * 7905f / 21600f;
            }
            else if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 330)
            {
                calloutHeight = height * 14294f / 21600f;
                headInset = width * 5233f / 21600f;
                headBase = height * 18106f / 21600f;
                shaftInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f;
            }
        }
        else if (count == 2)
        {
            // Two entries are accepted only as one of the six ascending id pairs. Any other pair
            // leaves all four proportions at 0.
            if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)hfg.atmn.aftx[1]).xfu() == 328)
            {
                calloutHeight = height * (Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f);
                headInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[1]).xft()) / 21600f;
                headBase = height * 18106f / 21600f;
                shaftInset = width * 7905f / 21600f;
            }
            else if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)hfg.atmn.aftx[1]).xfu() == 329)
            {
                calloutHeight = height * (Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f);
                headInset = width * 5233f / 21600f;
                headBase = height * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[1]).xft()) / 21600f;
                shaftInset = width * 7905f / 21600f;
            }
            else if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)hfg.atmn.aftx[1]).xfu() == 330)
            {
                calloutHeight = height * (Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f);
                headInset = width * 5233f / 21600f;
                headBase = height * 18106f / 21600f;
                shaftInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[1]).xft()) / 21600f;
            }
            else if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 328 && ((AdjustValue)hfg.atmn.aftx[1]).xfu() == 329)
            {
                calloutHeight = height * 14294f / 21600f;
                headInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f;
                headBase = height * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[1]).xft()) / 21600f;
                shaftInset = width * 7905f / 21600f;
            }
            else if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 328 && ((AdjustValue)hfg.atmn.aftx[1]).xfu() == 330)
            {
                calloutHeight = height * 14294f / 21600f;
                headInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f;
                headBase = height * 18106f / 21600f;
                shaftInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[1]).xft()) / 21600f;
            }
            else if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 329 && ((AdjustValue)hfg.atmn.aftx[1]).xfu() == 330)
            {
                calloutHeight = height * 14294f / 21600f;
                headInset = width * 5233f / 21600f;
                headBase = height * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f;
                shaftInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[1]).xft()) / 21600f;
            }
        }
        else if (count == 3)
        {
            // Three entries are matched only as ascending id triples, each triple leaving one
            // proportion at its default.
            if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)hfg.atmn.aftx[1]).xfu() == 328 && ((AdjustValue)hfg.atmn.aftx[2]).xfu() == 329)
            {
                calloutHeight = height * (Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f);
                headInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[1]).xft()) / 21600f;
                headBase = height * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[2]).xft()) / 21600f;
                shaftInset = width * 7905f / 21600f;
            }
            else if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)hfg.atmn.aftx[1]).xfu() == 328 && ((AdjustValue)hfg.atmn.aftx[2]).xfu() == 330)
            {
                calloutHeight = height * (Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f);
                headInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[1]).xft()) / 21600f;
                headBase = height * 18106f / 21600f;
                shaftInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[2]).xft()) / 21600f;
            }
            else if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)hfg.atmn.aftx[1]).xfu() == 329 && ((AdjustValue)hfg.atmn.aftx[2]).xfu() == 330)
            {
                calloutHeight = height * (Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f);
                headInset = width * 5233f / 21600f;
                headBase = height * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[1]).xft()) / 21600f;
                shaftInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[2]).xft()) / 21600f;
            }
            else if (((AdjustValue)hfg.atmn.aftx[0]).xfu() == 328 && ((AdjustValue)hfg.atmn.aftx[1]).xfu() == 329 && ((AdjustValue)hfg.atmn.aftx[2]).xfu() == 330)
            {
                calloutHeight = height * 14294f / 21600f;
                headInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f;
                headBase = height * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[1]).xft()) / 21600f;
                shaftInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[2]).xft()) / 21600f;
            }
        }
        else if (count == 4)
        {
            // With four entries the ids are not checked. Positions 0 to 3 map to band height, head
            // inset, head base and shaft inset.
            calloutHeight = height * (Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[0]).xft()) / 21600f);
            headInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[1]).xft()) / 21600f;
            headBase = height * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[2]).xft()) / 21600f;
            shaftInset = width * Convert.ToSingle(((AdjustValue)hfg.atmn.aftx[3]).xft()) / 21600f;
        }
        else
        {
            // The defaults for a count of 0 or more than 4.
            calloutHeight = height * 14294f / 21600f;
            headInset = width * 5233f / 21600f;
            headBase = height * 18106f / 21600f;
            shaftInset = width * 7905f / 21600f;
        }
        // Converts the proportions into box coordinates. With the defaults on a 216-by-216 box:
        // shaftInset 79.05 gives shaftWidth 57.9; headInset 52.33 gives headHalfWidth 55.67;
        // headBase 181.06 gives headLength 34.94; the band is 142.94 tall.
        shaftWidth = width - 2f * shaftInset;
        headHalfWidth = width / 2f - headInset;
        headLength = height - headBase;
        boxHeight = calloutHeight;
        boxEdge = boxHeight;
        // headTop equals headBase, the distance from the band edge to where the head widens.
        // headLeft works back to headInset (52.33 in the example), and shaftLeft works back to
        // shaftInset (79.05).
        headTop = height - headLength;
        headLeft = width / 2f - headHalfWidth;
        shaftLeft = width / 2f - shaftWidth / 2f;
        // Both orientations fill all eleven slots. For an atmb value other than 1 to 4, the array
        // keeps eleven default (0,0) points.
        endpoints = new PointF[11];
        result = new GraphicsPath();
        // Values 1 and 4 share the downward layout, and 2 and 3 share the upward one.
        switch (hfg.atmb)
        {
            case 1:
            case 4:
                // Traced clockwise from the top-left corner. Down to the band edge, in to the
                // shaft, down to where the head starts, out to the head's left corner, then to the
                // apex at the bottom centre. The right side mirrors the left using width minus the
                // same offsets.
                endpoints[0] = new PointF(left, top);
                endpoints[1] = new PointF(left, top + boxEdge);
                endpoints[2] = new PointF(left + shaftLeft, top + boxEdge);
                endpoints[3] = new PointF(left + shaftLeft, top + headTop);
                endpoints[4] = new PointF(left + headLeft, top + headTop);
                endpoints[5] = new PointF(left + width / 2f, top + height);
                endpoints[6] = new PointF(left + width - headLeft, top + headTop);
                endpoints[7] = new PointF(left + width - shaftLeft, top + headTop);
                endpoints[8] = new PointF(left + width - shaftLeft, top + boxEdge);
                endpoints[9] = new PointF(left + width, top + boxEdge);
                endpoints[10] = new PointF(left + width, top);
                break;
            case 2:
            case 3:
                // Mirror image of the downward case. The band occupies the bottom boxEdge of the
                // box, the shaft runs up to headLength, and the apex sits at the top centre.
                endpoints[0] = new PointF(left, top + height - boxEdge);
                endpoints[1] = new PointF(left + shaftLeft, top + height - boxEdge);
                endpoints[2] = new PointF(left + shaftLeft, top + headLength);
                endpoints[3] = new PointF(left + headLeft, top + headLength);
                endpoints[4] = new PointF(left + width / 2f, top);
                endpoints[5] = new PointF(left + width - headLeft, top + headLength);
                endpoints[6] = new PointF(left + width - shaftLeft, top + headLength);
                endpoints[7] = new PointF(left + width - shaftLeft, top + height - boxEdge);
                endpoints[8] = new PointF(left + width, top + height - boxEdge);
                // Points 9 and 10 are the bottom corners, so the band's bottom edge closes the
                // polygon back to point 0.
                endpoints[9] = new PointF(left + width, top + height);
                endpoints[10] = new PointF(left, top + height);
                break;
        }
        // AddPolygon joins the last point back to the first, so no closing point is stored in the
        // array.
        result.AddPolygon(endpoints);
        return result;
    }
}
