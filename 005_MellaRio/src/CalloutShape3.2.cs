/*
 * Builds the outline of an arrow callout as one 11-point polygon: a rectangular box, plus a stem
 * and arrowhead centred on the shape's horizontal middle. CreatePath first turns up to four
 * adjustment values into the lengths t, u, v and w. Values are picked out by name id 327 to 330
 * and scaled from a 21600-unit range to the shape's bounds, with fixed defaults for any length not
 * supplied. It then derives the polygon offsets and places the points relative to OriginLeft and
 * OriginTop. FlipMode decides whether the arrow points up or down. GetAdjustment and
 * GetAdjustmentValue are the shared readers for the shape's adjustment list.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutShape3 : ShapeRenderer3
{
    /// <summary>
    /// Holds no state of its own; the context, origin and style all go to ShapeRenderer3.
    /// </summary>
    internal CalloutShape3(RenderContext2 graphics, float left, float top, ShapeStyle shapeGeom) : base(graphics, left, top, shapeGeom)
    {
    }

    /// <summary>
    /// Casts the entry at the given position in the shape's adjustment list; CreatePath only passes
    /// indexes below Adjustments.Count, which it checks before reading.
    /// </summary>
    private ShapeAdjustment GetAdjustment(int index)
    {
        return (ShapeAdjustment)Shape.Geometry.Adjustments[index];
    }

    /// <summary>
    /// Converts the adjustment's formula with Convert.ToSingle, so the formula has to hold a plain
    /// number, given in the same 21600-unit range as the defaults below.
    /// </summary>
    private float GetAdjustmentValue(int index)
    {
        return Convert.ToSingle(GetAdjustment(index).GetFormula());
    }

    internal override GraphicsPath CreatePath(RectangleF rect)
    {
        // 定义路径最大坐标
        float width = Shape.GetBounds().Width;
        // Every length computed below is scaled against these two bounds.
        float height = Shape.GetBounds().Height;

        // a, b, c, n, p, q, r and s are derived from t, u, v and w after the branches; all start
        // at zero, so a length that no branch sets stays zero.
        float a = 0.0f;
        float b = 0.0f;
        float c = 0.0f;
        float u = 0.0f;
        float v = 0.0f;
        float w = 0.0f;
        float n = 0.0f;
        float p = 0.0f;
        float q = 0.0f;
        float r = 0.0f;
        float s = 0.0f;
        float t = 0.0f;
        // The count picks the branch. With one to three entries, the name ids decide which of t,
        // u, v and w come from the list, in id order 327, 328, 329, 330. Four entries are read by
        // position. Zero or more than four use only the defaults.
        int avLstCount = Shape.Geometry.Adjustments.Count;

        // Id 327 feeds t, 328 feeds u, 329 feeds v and 330 feeds w; the other three keep their
        // defaults of 14294, 5233, 18106 and 7905 out of 21600.
        if (avLstCount == 1)
        {
            int id0 = GetAdjustment(0).GetNameId();
            if (id0 == 327)
            {
                // Example: for a 216 by 216 shape and a value of 10800, t = 216 * 10800 / 21600 =
                // 108.
                t = height * (GetAdjustmentValue(0) / 21600f);
                u = width * 5233f / 21600f;
                v = height * 18106f / 21600f;
                w = width * 7905f / 21600f;
            }
            else if (id0 == 328)
            {
                t = height * 14294f / 21600f;
                u = width * GetAdjustmentValue(0) / 21600f;
                v = height * 18106f / 21600f;
                w = width * 7905f / 21600f;
            }
            else if (id0 == 329)
            {
                t = height * 14294f / 21600f;
                u = width * 5233f / 21600f;
                v = height * GetAdjustmentValue(0) / 21600f;
                w = width * 7905f / 21600f;
            }
            else if (id0 == 330)
            {
                t = height * 14294f / 21600f;
                u = width * 5233f / 21600f;
                v = height * 18106f / 21600f;
                w = width * GetAdjustmentValue(0) / 21600f;
            }
        }

        else if (avLstCount == 2)
        {
            // Pairs are matched only in ascending id order, e.g. 327 then 329; the two listed
            // lengths come from the list and the other two from the defaults.
            int id0 = GetAdjustment(0).GetNameId();
            int id1 = GetAdjustment(1).GetNameId();
            if (id0 == 327 && id1 == 328)
            {
                t = height * (GetAdjustmentValue(0) / 21600f);
                u = width * GetAdjustmentValue(1) / 21600f;
                v = height * 18106f / 21600f;
                w = width * 7905f / 21600f;
            }
            else if (id0 == 327 && id1 == 329)
            {
                t = height * (GetAdjustmentValue(0) / 21600f);
                u = width * 5233f / 21600f;
                v = height * GetAdjustmentValue(1) / 21600f;
                w = width * 7905f / 21600f;
            }
            else if (id0 == 327 && id1 == 330)
            {
                t = height * (GetAdjustmentValue(0) / 21600f);
                u = width * 5233f / 21600f;
                v = height * 18106f / 21600f;
                w = width * GetAdjustmentValue(1) / 21600f;
            }
            else if (id0 == 328 && id1 == 329)
            {
                t = height * 14294f / 21600f;
                u = width * GetAdjustmentValue(0) / 21600f;
                v = height * GetAdjustmentValue(1) / 21600f;
                w = width * 7905f / 21600f;
            }
            else if (id0 == 328 && id1 == 330)
            {
                t = height * 14294f / 21600f;
                u = width * GetAdjustmentValue(0) / 21600f;
                v = height * 18106f / 21600f;
                w = width * GetAdjustmentValue(1) / 21600f;
            }
            else if (id0 == 329 && id1 == 330)
            {
                t = height * 14294f / 21600f;
                u = width * 5233f / 21600f;
                v = height * GetAdjustmentValue(0) / 21600f;
                w = width * GetAdjustmentValue(1) / 21600f;
            }
        }


        else if (avLstCount == 3)
        {
            // Each triple leaves out exactly one id, and that length falls back to its default.
            int id0 = GetAdjustment(0).GetNameId();
            int id1 = GetAdjustment(1).GetNameId();
            int id2 = GetAdjustment(2).GetNameId();
            if (id0 == 327 && id1 == 328 && id2 == 329)
            {
                t = height * (GetAdjustmentValue(0) / 21600f);
                u = width * GetAdjustmentValue(1) / 21600f;
                v = height * GetAdjustmentValue(2) / 21600f;
                w = width * 7905f / 21600f;
            }
            else if (id0 == 327 && id1 == 328 && id2 == 330)
            {
                t = height * (GetAdjustmentValue(0) / 21600f);
                u = width * GetAdjustmentValue(1) / 21600f;
                v = height * 18106f / 21600f;
                w = width * GetAdjustmentValue(2) / 21600f;
            }
            else if (id0 == 327 && id1 == 329 && id2 == 330)
            {
                t = height * (GetAdjustmentValue(0) / 21600f);
                u = width * 5233f / 21600f;
                v = height * GetAdjustmentValue(1) / 21600f;
                w = width * GetAdjustmentValue(2) / 21600f;
            }
            else if (id0 == 328 && id1 == 329 && id2 == 330)
            {
                t = height * 14294f / 21600f;
                u = width * GetAdjustmentValue(0) / 21600f;
                v = height * GetAdjustmentValue(1) / 21600f;
                w = width * GetAdjustmentValue(2) / 21600f;
            }
        }


        else if (avLstCount == 4)
        {
            // With four entries the ids are not checked: entries 0 to 3 go into t, u, v and w by
            // position.
            t = height * (GetAdjustmentValue(0) / 21600f);
            u = width * GetAdjustmentValue(1) / 21600f;
            v = height * GetAdjustmentValue(2) / 21600f;
            w = width * GetAdjustmentValue(3) / 21600f;
        }


        else
        {
            // Defaults, used with no adjustments or more than four; for a 216 by 216 shape they
            // give t = 142.94, u = 52.33, v = 181.06 and w = 79.05.
            t = height * 14294f / 21600f;
            u = (float)width * 5233 / 21600;
            v = (float)height * 18106 / 21600;
            w = (float)width * 7905 / 21600;

        }

        // These reduce to q = w, p = u, r = v and n = c = t, with s = height - v and b = width -
        // 2w. With the default lengths on a 216 by 216 shape: b = 57.9, a = 55.67, s = 34.94, p =
        // 52.33, q = 79.05 and r = 181.06.
        b = (width - 2 * w);
        a = width / 2f - u;
        s = height - v;
        c = t;
        n = c;
        r = height - s;
        p = width / 2 - a;
        q = width / 2 - b / 2;
    

        // Eleven vertices trace the box, the stem and the arrowhead as one closed outline.
        PointF[] points = new PointF[11];

        //坐标结构
        double left = OriginLeft;
        // Every point is placed as an offset from OriginLeft and OriginTop.
        double top = OriginTop;
        GraphicsPath gp = new GraphicsPath();
        int flipH = Shape.FlipMode;
        // FlipMode 2 or 3 puts the box at the bottom, from height - n down to height, and the tip
        // at top centre. With the defaults on 216 by 216, the box top is at y = 73.06. The stem
        // runs from x = 79.05 to 136.95, up to y = 34.94, where the head widens to x = 52.33 to
        // 163.67.
        if (flipH==2|| flipH==3)
        {
            points[0] = new PointF((float)left ,(float)top + height - n);
            points[1] = new PointF((float)left + q, (float)top + height - n);
            points[2] = new PointF((float)left + q, (float)top + s);
            points[3] = new PointF((float)left + p, (float)top + s);
            points[4] = new PointF((float)left + width / 2, (float)top );
            points[5] = new PointF((float)left + width - p, (float)top + s);
            points[6] = new PointF((float)left + width - q, (float)top + s);
            points[7] = new PointF((float)left + width - q, (float)top + height - n);
            points[8] = new PointF((float)left + width, (float)top + height - n);
            points[9] = new PointF((float)left + width, (float)top + height);
            points[10] = new PointF((float)left , (float)top + height );

        }
        else if (flipH==1|| flipH==4)
        {
            // FlipMode 1 or 4 mirrors this vertically: the box fills the top band down to y = n,
            // the stem runs down to r and the tip sits at bottom centre. With the defaults the box
            // ends at 142.94, the head widens at 181.06 and the tip is at 216.
            points[0] = new PointF((float)left, (float)top);
            points[1] = new PointF((float)left, (float)top + n);
            points[2] = new PointF((float)left + q, (float)top + n);
            points[3] = new PointF((float)left + q, (float)top + r);
            points[4] = new PointF((float)left + p, (float)top + r);
            points[5] = new PointF((float)left + width / 2, (float)top + height);
            points[6] = new PointF((float)left + width - p, (float)top + r);
            points[7] = new PointF((float)left + width - q, (float)top + r);
            points[8] = new PointF((float)left + width - q, (float)top + n);
            points[9] = new PointF((float)left + width, (float)top + n);
            points[10] = new PointF((float)left + width, (float)top);
        }

        // AddPolygon closes the figure from the last point back to the first, so points[10] does
        // not need to repeat points[0].
        gp.AddPolygon(points);
        return gp;
    }
}
