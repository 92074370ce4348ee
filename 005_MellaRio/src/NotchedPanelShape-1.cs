/*
 * Builds a closed outline of a rectangular body joined by a shaft to a triangular head whose tip
 * touches the middle of the far edge. CreatePath reads the bounds and up to four guides from
 * PresetCatalog. Each guide value is a fraction of 21600 of the width or height, and fixed
 * defaults fill any value no guide supplies. Those four values give the polygon offsets, and
 * PresetCatalog.GuideIndex then picks whether the head points right or left. The outline is
 * returned as one 11-point polygon in a new GraphicsPath.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

partial class NotchedPanelShape : ShapeBase
{
    internal override GraphicsPath CreatePath(RectangleF frame)
    {
        GraphicsPath path = new GraphicsPath();
        // Both orientation branches fill all 11 slots; for a GuideIndex outside 1 to 4 the array
        // is never added and the returned path stays empty.
        PointF[] points = new PointF[11];
        // The polygon sits at the stored xPos/yPos origin; the four geometry values start at zero
        // and are set by the switch below.
        float x = this.xPos, y = this.yPos, centerDiff = 0, h1 = 0, w13 = 0, w23 = 0;
        float width = PresetCatalog.Bounds().Width, height = PresetCatalog.Bounds().Height;
        float xL = 0, xL2 = 0, dy1 = 0, dy2Center = 0, xOffset5 = 0, yOffset5 = 0, yOffset7 = 0;
        // The guide count decides how many of w13, h1, w23 and dy2Center come from guides rather
        // than defaults.
        int count = PresetCatalog.Guides.Items.Count;
        switch (count)
        {
            // With one guide, its Kind picks the value it replaces: 327 sets w13, 328 sets h1, 329
            // sets w23 and 330 sets dy2Center. Any other Kind leaves all four at zero.
            case 1:
                if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 327)
                {
                    // Example: a guide value of 10800 gives w13 = width * 0.5, a body half as wide
                    // as the frame.
                    w13 = width * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600);
                    h1 = height * 5233 / 21600;
                    w23 = width * 18106 / 21600;
                    dy2Center = height * 7905 / 21600;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 328)
                {
                    w13 = width * 14294 / 21600;
                    h1 = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600;
                    w23 = width * 18106 / 21600;
                    dy2Center = height * 7905 / 21600;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 329)
                {
                    w13 = width * 14294 / 21600;
                    h1 = height * 5233 / 21600;
                    w23 = width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600;
                    dy2Center = height * 7905 / 21600;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 330)
                {
                    w13 = width * 14294 / 21600;
                    h1 = height * 5233 / 21600;
                    w23 = width * 18106 / 21600;
                    dy2Center = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600;
                }
                break;
            // Two guides match only in ascending Kind order, such as 327 then 329, each replacing
            // its own value; any other order or pair leaves all four at zero.
            case 2:
                if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 327 && ((ShapeGuide)PresetCatalog.Guides.Items[1]).Kind() == 328)
                {
                    w13 = width * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600);
                    h1 = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).Value()) / 21600;
                    w23 = width * 18106 / 21600;
                    dy2Center = height * 7905 / 21600;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 327 && ((ShapeGuide)PresetCatalog.Guides.Items[1]).Kind() == 329)
                {
                    w13 = width * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600);
                    h1 = height * 5233 / 21600;
                    w23 = width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).Value()) / 21600;
                    dy2Center = height * 7905 / 21600;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 327 && ((ShapeGuide)PresetCatalog.Guides.Items[1]).Kind() == 330)
                {
                    w13 = width * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600);
                    h1 = height * 5233 / 21600;
                    w23 = width * 18106 / 21600;
                    dy2Center = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).Value()) / 21600;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 328 && ((ShapeGuide)PresetCatalog.Guides.Items[1]).Kind() == 329)
                {
                    w13 = width * 14294 / 21600;
                    h1 = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600;
                    w23 = width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).Value()) / 21600;
                    dy2Center = height * 7905 / 21600;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 328 && ((ShapeGuide)PresetCatalog.Guides.Items[1]).Kind() == 330)
                {
                    w13 = width * 14294 / 21600;
                    h1 = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600;
                    w23 = width * 18106 / 21600;
                    dy2Center = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).Value()) / 21600;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 329 && ((ShapeGuide)PresetCatalog.Guides.Items[1]).Kind() == 330)
                {
                    w13 = width * 14294 / 21600;
                    h1 = height * 5233 / 21600;
                    w23 = width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600;
                    dy2Center = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).Value()) / 21600;
                }
                break;
            // Three guides match the four ascending triples the same way, and the one value
            // without a guide keeps its default.
            case 3:
                if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 327 && ((ShapeGuide)PresetCatalog.Guides.Items[1]).Kind() == 328 && ((ShapeGuide)PresetCatalog.Guides.Items[2]).Kind() == 329)
                {
                    w13 = width * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600);
                    h1 = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).Value()) / 21600;
                    w23 = width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[2]).Value()) / 21600;
                    dy2Center = height * 7905 / 21600;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 327 && ((ShapeGuide)PresetCatalog.Guides.Items[1]).Kind() == 328 && ((ShapeGuide)PresetCatalog.Guides.Items[2]).Kind() == 330)
                {
                    w13 = width * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600);
                    h1 = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).Value()) / 21600;
                    w23 = width * 18106 / 21600;
                    dy2Center = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[2]).Value()) / 21600;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 327 && ((ShapeGuide)PresetCatalog.Guides.Items[1]).Kind() == 329 && ((ShapeGuide)PresetCatalog.Guides.Items[2]).Kind() == 330)
                {
                    w13 = width * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600);
                    h1 = height * 5233 / 21600;
                    w23 = width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).Value()) / 21600;
                    dy2Center = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[2]).Value()) / 21600;
                }
                else if (((ShapeGuide)PresetCatalog.Guides.Items[0]).Kind() == 328 && ((ShapeGuide)PresetCatalog.Guides.Items[1]).Kind() == 329 && ((ShapeGuide)PresetCatalog.Guides.Items[2]).Kind() == 330)
                {
                    w13 = width * 14294 / 21600;
                    h1 = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600;
                    w23 = width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).Value()) / 21600;
                    dy2Center = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[2]).Value()) / 21600;
                }
                break;
            // Four guides are read by position, items 0 to 3 into w13, h1, w23 and dy2Center,
            // without checking Kind.
            case 4:
                w13 = width * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).Value()) / 21600);
                h1 = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).Value()) / 21600;
                w23 = width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[2]).Value()) / 21600;
                dy2Center = height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[3]).Value()) / 21600;
                break;
            // No guides, or more than four, use the defaults; on a 216 x 216 frame these give w13
            // = 142.94, h1 = 52.33, w23 = 181.06 and dy2Center = 79.05.
            default:
                w13 = width * 14294 / 21600;
                h1 = height * 5233 / 21600;
                w23 = width * 18106 / 21600;
                dy2Center = height * 7905 / 21600;
                break;
        }
        // dy1 is the shaft thickness left after insetting dy2Center from top and bottom: 216 - 2 *
        // 79.05 = 57.9 by default.
        dy1 = height - 2 * dy2Center;
        // centerDiff cancels out in yOffset5 = height/2 - (height/2 - h1) = h1, so the head spans
        // h1 to height - h1 (52.33 to 163.67 by default).
        centerDiff = (height / 2) - h1;
        // xL is the head length, 216 - 181.06 = 34.94 by default; the left-pointing branch places
        // the head between 0 and xL.
        xL = width - w23;
        xL2 = w13;
        // Simplifies to w23, the x where the right-pointing head begins.
        xOffset5 = width - xL;
        yOffset5 = (height / 2) - centerDiff;
        // Simplifies to dy2Center, the top of the shaft (79.05 by default), with its bottom at
        // height - yOffset7.
        yOffset7 = (height / 2) - (dy1 / 2);
        // GuideIndex 1 or 2 points the head at the right edge, 3 or 4 mirrors the same outline to
        // point left.
        switch (PresetCatalog.GuideIndex)
        {
            case 1:
            case 2:
                // Starts at the top-left corner, runs along the body top, down to the shaft, out
                // to the head base and tip, then back along the mirrored lower half.
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + xL2, y);
                points[2] = new PointF(x + xL2, y + yOffset7);
                points[3] = new PointF(x + xOffset5, y + yOffset7);
                // The head only widens past the shaft when h1 is below dy2Center, as with the
                // defaults (52.33 < 79.05).
                points[4] = new PointF(x + xOffset5, y + yOffset5);
                points[5] = new PointF(x + width, y + height / 2);
                points[6] = new PointF(x + xOffset5, y + height - yOffset5);
                points[7] = new PointF(x + xOffset5, y + height - yOffset7);
                points[8] = new PointF(x + xL2, y + height - yOffset7);
                points[9] = new PointF(x + xL2, y + height);
                points[10] = new PointF(x, y + height);
                path.AddPolygon(points);
                break;
            case 3:
            case 4:
                // Mirror of the branch above: the body takes the rightmost xL2 of the frame, the
                // shaft runs left to xL, and the tip sits at the left middle.
                points[0] = new PointF(x + width - xL2, y);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF(x + width - xL2, y + height);
                points[4] = new PointF(x + width - xL2, y + height - yOffset7);
                points[5] = new PointF(x + xL, y + height - yOffset7);
                points[6] = new PointF(x + xL, y + height - yOffset5);
                points[7] = new PointF(x, y + height / 2);
                points[8] = new PointF(x + xL, y + yOffset5);
                points[9] = new PointF(x + xL, y + yOffset7);
                points[10] = new PointF(x + width - xL2, y + yOffset7);
                path.AddPolygon(points);
                break;
        }
        return path;
    }
}
