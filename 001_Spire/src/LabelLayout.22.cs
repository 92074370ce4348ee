/*
 * Draws a tilted disk from two outlines, semiPath_up and semiPath_down, each a Hashtable mapping
 * integer degrees to PointF. DrawPolarCurve first finds each outline's leftmost and rightmost
 * points with FindCurveBounds. When rotation is nonzero it fills the band between the outlines as
 * shaded faces. It then fills and strokes one outline, picked by a data value's sign and the
 * rotation, traces an arc of the other with DrawAngleRange, and finally joins the extreme points
 * with straight edges.
 */
using System;
using System.Collections;
using System.Web;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
internal partial class LabelLayout
{
    /// <summary>
    /// Copies each boxed PointF into a new array of the same length; with reverse, item i lands at
    /// Count-1-i, so [a,b,c] becomes [c,b,a]. An empty list gives an empty array.
    /// </summary>
    internal static PointF[] ToPointArray(ArrayList al, bool reverse)
    {
        PointF[] sa = new PointF[al.Count];
        for (int i = 0; i < al.Count; i++)
        {
            if (reverse)
                sa[al.Count - 1 - i] = (PointF)al[i];
            else
                sa[i] = (PointF)al[i];
        }
        return sa;
    }
    internal static void DrawAngleRange(RenderContext5 gside,
        int startPos, int endPos,
        Hashtable semiPath,
        Pen pen)
    {
        // Wraps startPos past 360 so the loop can run upward from endPos; startPos 10 with endPos
        // 350 becomes 370, giving 21 points at keys 350..359 then 0..10.
        if (endPos > startPos)
        {
            startPos = startPos + 360;
        }
        PointF[] points = new PointF[Math.Abs(startPos - endPos + 1)];
        for (int i = endPos, j = 0; i <= startPos; i++, j++)
        {
            points[j] = (PointF)semiPath[i % 360];
        }
        GraphicsPath path = new GraphicsPath();
        path.AddCurve(points);
        gside.ᜀ(pen, path);
    }
    private static void FindCurveBounds(Hashtable semiPath,
        out PointF max,
        out PointF min,
        out int maxPos,
        out int minPos)
    {
        // Both extremes start as PointF.Empty and both positions as 0, which is what an empty
        // table returns; the first point seeds both.
        max = PointF.Empty;
        min = PointF.Empty;
        maxPos = 0;
        minPos = 0;
        IDictionaryEnumerator em = semiPath.GetEnumerator();
        while (em.MoveNext())
        {
            PointF v = (PointF)em.Value;
            // Strict comparisons keep the first point met on an X tie, and Hashtable enumeration
            // order is not defined.
            if (max == PointF.Empty || v.X > max.X)
            {
                max = v;
                maxPos = (int)em.Key;
            }
            if (min == PointF.Empty || v.X < min.X)
            {
                min = v;
                minPos = (int)em.Key;
            }
        }
    }
    private static void DrawPolarCurve(RenderContext5 gside,
        DataPoint2 point,
        Hashtable semiPath_up, Hashtable semiPath_down,
        float rotation)
    {
        point.vrx().ᜁ();
        ChartData data = point.ᜈ();
        Angles angles = point.vry();
        int depth = data.__n8e460346e8391531988bbcb9();
        PointF upMax, upMin, downMax, downMin;
        int upMaxPos, upMinPos, downMaxPos, downMinPos;
        FindCurveBounds(semiPath_up, out upMax, out upMin, out upMaxPos, out upMinPos);
        FindCurveBounds(semiPath_down, out downMax, out downMin, out downMaxPos, out downMinPos);
        // Side faces are built only when the disk is tilted; they cover 180+depth through
        // 360+depth, taken modulo 360 for lookups.
        if (rotation != 0)
        {
            int start = 180;
            int end = 360;
            float shade = 0.5f;
            float arcStep = 7.5f;
            for (float angle = start + depth; angle <= end + depth; angle += arcStep)
            {
                int pos = (int)(angle % 360f);
                PointF startUp = (PointF)semiPath_up[pos];
                PointF startDown = (PointF)semiPath_down[pos];
                // The first face starts at the outlines' leftmost points rather than at the
                // sampled path points.
                if (angle == start + depth)
                {
                    startUp = upMin;
                    startDown = downMin;
                }
                float offset = angle - start;
                float step = arcStep;
                // At these offsets the face spans two steps, 15 degrees; which offsets qualify
                // depends on the depth band.
                if ((offset == 45f && depth <= 30) || (offset == 135f && depth > 30)
                    || offset == 90f || offset == 180f
                    || (offset == 225f && depth > 120) || offset == 270f
                    || (offset == 315f && depth > 210) || offset == 360f
                    || (offset == 405f && depth > 300) || offset == 450f)
                {
                    step = 2f * arcStep;
                }
                if (angle == start + depth)
                {
                    // The first face is shortened so later offsets fall on multiples of 7.5 and
                    // can equal the values above; depth 20 gives first angle 200, offset 20, step
                    // 2.5, next offset 22.5.
                    step = arcStep - depth % arcStep;
                }
                int endPos;
                // The final face is clamped to end at 360+depth and, below, capped with the
                // rightmost points.
                if (angle + step > end + depth)
                    endPos = (end + depth) % 360;
                else
                    endPos = (int)((angle + step) % 360f);
                PointF endUp = (PointF)semiPath_up[endPos];
                PointF endDown = (PointF)semiPath_down[endPos];
                if (angle + step >= end + depth)
                {
                    endUp = upMax;
                    endDown = downMax;
                }
                GraphicsPath face = new GraphicsPath();
                PointF[] upPoints = new PointF[(int)step + 1];
                for (int i = (int)angle, j = 0; i <= (int)angle + (int)step; i++, j++)
                {
                    upPoints[j] = (PointF)semiPath_up[i % 360];
                }
                // The face is the quadrilateral startUp, endUp, endDown, startDown, closed back to
                // startUp.
                face.AddLine(startUp, endUp);
                face.AddLine(endUp, endDown);
                PointF[] downPoints = new PointF[(int)step + 1];
                for (int i = (int)angle + (int)step, j = 0; i >= (int)angle; i--, j++)
                {
                    downPoints[j] = (PointF)semiPath_down[i % 360];
                }
                face.AddLine(endDown, startDown);
                face.AddLine(startDown, startUp);
                // Shade rises linearly to 1 and falls again, the peak offset set by depth band;
                // depth 20 gives 0.861 at offset 20, 1.0 at 45, 0.875 at 90. Other depths keep
                // 0.5.
                if (depth >= 0 && depth <= 30)
                {
                    if (offset < 45f)
                        shade = 0.75f + 0.5f * (offset / 90f);
                    else
                        shade = 1.125f - 0.5f * (offset / 180f);
                }
                else if (depth > 30 && depth <= 120)
                {
                    if (offset < 135f)
                        shade = 0.625f + 0.5f * (offset / 180f);
                    else
                        shade = 1.375f - 0.5f * (offset / 180f);
                }
                else if (depth > 120 && depth <= 210)
                {
                    if (offset < 225f)
                        shade = 0.625f + 0.5f * ((offset - 90f) / 180f);
                    else
                        shade = 1.375f - 0.5f * ((offset - 90f) / 180f);
                }
                else if (depth > 210 && depth <= 300)
                {
                    if (offset < 315f)
                        shade = 0.625f + 0.5f * ((offset - 180f) / 180f);
                    else
                        shade = 1.375f - 0.5f * ((offset - 180f) / 180f);
                }
                else if (depth > 300 && depth <= 360)
                {
                    if (offset < 405f)
                        shade = 0.625f + 0.5f * ((offset - 270f) / 180f);
                    else
                        shade = 1.375f - 0.5f * ((offset - 270f) / 180f);
                }
                // A shade of exactly 1 is lowered by one ninetieth, to about 0.989.
                if (shade == 1f)
                    shade -= 0.011111111f;
                Brush faceBrush = BrushFactory.ᜀ(angles, sprỔ.ᜀ(face), shade);
                gside.ᜀ(faceBrush, face);
                // The loop header adds arcStep, so this makes the total advance equal step.
                angle += step - arcStep;
            }
        }
        Pen pen = Painter.ᜀ(point.ᜟ());
        GraphicsPath circle1 = new GraphicsPath();
        GraphicsPath circle2 = new GraphicsPath();
        // The loop reads keys 0 through 360, so both outlines need those 361 keys and semiPath_up
        // at least 361 entries.
        PointF[] points1 = new PointF[semiPath_up.Count];
        PointF[] points2 = new PointF[semiPath_up.Count];
        for (int k = 0; k <= 360; k++)
        {
            points1[k] = (PointF)semiPath_up[k];
            points2[k] = (PointF)semiPath_down[k];
        }
        circle1.AddCurve(points1);
        circle2.AddCurve(points2);
        Brush brush;
        // This value's sign picks the filled and stroked outline; rotation's sign then picks the
        // brush shade and which outline gets the arc over the up outline's leftmost-to-rightmost
        // key range.
        if (data.__nf49f21b85715087a7275ff65() > 0)
        {
            if (rotation < 0)
            {
                brush = BrushFactory.ᜀ(angles, sprỔ.ᜀ(circle2), 0.7f);
                gside.ᜀ(brush, circle2);
                gside.ᜀ(pen, circle2);
                DrawAngleRange(gside, upMaxPos, upMinPos, semiPath_up, pen);
            }
            else if (rotation > 0)
            {
                brush = BrushFactory.ᜀ(angles, sprỔ.ᜀ(circle2), 0f);
                gside.ᜀ(brush, circle1);
                gside.ᜀ(pen, circle1);
                DrawAngleRange(gside, upMaxPos, upMinPos, semiPath_down, pen);
            }
            else
            {
                brush = BrushFactory.ᜀ(angles, sprỔ.ᜀ(circle2), 0.7f);
                gside.ᜀ(brush, circle1);
                gside.ᜀ(pen, circle1);
            }
        }
        else if (data.__nf49f21b85715087a7275ff65() >= 0)
        {
            // A zero value fills nothing and draws only each outline's chord between its leftmost
            // and rightmost points.
            gside.ᜁ(pen, upMin.X, upMin.Y, upMax.X, upMax.Y);
            gside.ᜁ(pen, downMin.X, downMin.Y, downMax.X, downMax.Y);
        }
        else
        {
            if (rotation < 0)
            {
                brush = BrushFactory.ᜀ(angles, sprỔ.ᜀ(circle2), 0f);
                gside.ᜀ(brush, circle1);
                gside.ᜀ(pen, circle1);
                DrawAngleRange(gside, upMaxPos, upMinPos, semiPath_down, pen);
            }
            else if (rotation > 0)
            {
                brush = BrushFactory.ᜀ(angles, sprỔ.ᜀ(circle2), 0.7f);
                gside.ᜀ(brush, circle2);
                gside.ᜀ(pen, circle2);
                DrawAngleRange(gside, upMaxPos, upMinPos, semiPath_up, pen);
            }
            else
            {
                brush = BrushFactory.ᜀ(angles, sprỔ.ᜀ(circle2), 0f);
                gside.ᜀ(brush, circle1);
                gside.ᜀ(pen, circle1);
            }
        }
        if (rotation != 0)
        {
            // When tilted, straight edges join the two outlines at their leftmost and rightmost
            // points.
            gside.ᜁ(pen, upMin.X, upMin.Y, downMin.X, downMin.Y);
            gside.ᜁ(pen, upMax.X, upMax.Y, downMax.X, downMax.Y);
        }
    }
}
