/*
 * Draws a ring between two point tables, outer and inner, each keyed by whole degrees 0 to 360.
 * BuildArcPaths first uses FindBounds to find the leftmost and rightmost point of each table. When
 * depth is nonzero, it fills the band between the rings from 180+spacing to 360+spacing degrees as
 * shaded quadrilaterals. It then fills one full ring chosen by the signs of margin and depth, and
 * adds outlines to sequence.Effects. AddAngleRange adds a curve over a key range that may wrap
 * past 360, and CopyPoints turns an ArrayList of points into an array, optionally reversed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.Resources;

partial struct RadialLayout
{
    /// <summary>
    /// Both tables must hold a PointF under every integer key from 0 to 360, because the ring loop
    /// below reads each one. Depth decides whether the shaded band and side lines are drawn, and
    /// together with MarginValue it decides which ring is filled.
    /// </summary>
    private static void BuildArcPaths(RenderContext context, AnimationSequence2 sequence, Hashtable outer, Hashtable inner, float depth)
    {
        sequence.Container.Refresh();
        PrintLayout layout = sequence.Presentation;
        BrushFactory2 brushes = sequence.Timeline;
        int spacing = layout.SpacingValue;
        PointF outerRight, outerLeft, innerRight, innerLeft;
        int outerRightKey, outerLeftKey, innerRightKey, innerLeftKey;
        // The left and right extremes become the endpoints of the band and of the side lines, and
        // their keys bound the AddAngleRange curves.
        FindBounds(outer, out outerRight, out outerLeft, out outerRightKey, out outerLeftKey);
        FindBounds(inner, out innerRight, out innerLeft, out innerRightKey, out innerLeftKey);

        if (depth != 0f)
        {
            int startAngle = 180;
            int endAngle = 360;
            float shade = 0.5f;
            float step = 7.5f;
            // Angles past 359 are folded with % 360 whenever the tables are read.
            float angle = startAngle + spacing;
            while (angle <= endAngle + spacing)
            {
                int index = (int)(angle % 360f);
                PointF outerFrom = (PointF)outer[index];
                PointF innerFrom = (PointF)inner[index];
                // The first segment starts exactly at the leftmost points rather than at the table
                // entry for its angle.
                if (angle == startAngle + spacing)
                {
                    outerFrom = outerLeft;
                    innerFrom = innerLeft;
                }

                float span = angle - startAngle;
                float sweep = step;
                // These spans get a double-width segment of 15 degrees; span 45 with spacing up to
                // 30 and span 135 with spacing 31 to 120 fall where the shading below peaks.
                if ((span == 45f && spacing <= 30) || (span == 135f && spacing > 30) || span == 90f || span == 180f
                    || (span == 225f && spacing > 120) || span == 270f || (span == 315f && spacing > 210)
                    || span == 360f || (span == 405f && spacing > 300) || span == 450f)
                {
                    sweep = 2f * step;
                }
                if (angle == startAngle + spacing)
                {
                    // The first sweep realigns later angles to multiples of 7.5; for example,
                    // spacing 10 starts at 190 with sweep 7.5 - 2.5 = 5, so the next angle is 195.
                    sweep = step - spacing % step;
                }

                int endIndex;
                // A segment that would run past the end is cut at the end angle, folded into 0 to
                // 359.
                if (angle + sweep > endAngle + spacing)
                {
                    endIndex = (endAngle + spacing) % 360;
                }
                else
                {
                    endIndex = (int)((angle + sweep) % 360f);
                }
                PointF outerTo = (PointF)outer[endIndex];
                PointF innerTo = (PointF)inner[endIndex];
                // The last segment ends exactly at the rightmost points.
                if (angle + sweep >= endAngle + spacing)
                {
                    outerTo = outerRight;
                    innerTo = innerRight;
                }

                // Each segment is a closed quadrilateral made of four straight lines: outer start
                // to outer end, down to inner end, back to inner start, and up to outer start.
                GraphicsPath segment = new GraphicsPath();
                PointF[] outerArc = new PointF[(int)sweep + 1];
                int count = 0;
                for (int k = (int)angle; k <= (int)angle + (int)sweep; k++)
                {
                    outerArc[count] = (PointF)outer[k % 360];
                    count++;
                }
                segment.AddLine(outerFrom, outerTo);
                segment.AddLine(outerTo, innerTo);
                PointF[] innerArc = new PointF[(int)sweep + 1];
                count = 0;
                for (int k = (int)angle + (int)sweep; k >= (int)angle; k--)
                {
                    innerArc[count] = (PointF)inner[k % 360];
                    count++;
                }
                segment.AddLine(innerTo, innerFrom);
                segment.AddLine(innerFrom, outerFrom);

                // Within each spacing range the shade rises linearly to 1.0 at one span and falls
                // after it; for spacing 0 it gives 0.75 at span 0, 1.0 at span 45 and 0.625 at
                // span 180. When spacing is below 0 or above 360, no branch runs and every segment
                // keeps the initial 0.5.
                if (spacing >= 0)
                {
                    if (spacing <= 30)
                    {
                        if (span < 45f)
                            shade = 0.75f + 0.5f * (span / 90f);
                        else
                            shade = 1.125f - 0.5f * (span / 180f);
                    }
                    else if (spacing <= 120)
                    {
                        if (span < 135f)
                            shade = 0.625f + 0.5f * (span / 180f);
                        else
                            shade = 1.375f - 0.5f * (span / 180f);
                    }
                    else if (spacing <= 210)
                    {
                        if (span < 225f)
                            shade = 0.625f + 0.5f * ((span - 90f) / 180f);
                        else
                            shade = 1.375f - 0.5f * ((span - 90f) / 180f);
                    }
                    else if (spacing <= 300)
                    {
                        if (span < 315f)
                            shade = 0.625f + 0.5f * ((span - 180f) / 180f);
                        else
                            shade = 1.375f - 0.5f * ((span - 180f) / 180f);
                    }
                    else if (spacing <= 360)
                    {
                        if (span < 405f)
                            shade = 0.625f + 0.5f * ((span - 270f) / 180f);
                        else
                            shade = 1.375f - 0.5f * ((span - 270f) / 180f);
                    }
                }
                // An exact 1.0 is lowered by 1/90 to about 0.9889, as happens at span 45 with
                // spacing 0.
                if (shade == 1f)
                {
                    shade -= 0.011111111f;
                }
                brushes.FillPath(segment, shade);
                // The two steps add up to angle += sweep, so the next segment starts where this
                // one ended.
                angle += sweep - step;
                angle += step;
            }
        }

        GraphicsPath outerPath = new GraphicsPath();
        GraphicsPath innerPath = new GraphicsPath();
        // Both arrays are sized by outer.Count, and the loop reads keys 0 through 360, so each
        // table needs at least 361 entries.
        PointF[] outerPoints = new PointF[outer.Count];
        PointF[] innerPoints = new PointF[outer.Count];
        for (int k = 0; k <= 360; k++)
        {
            outerPoints[k] = (PointF)outer[k];
            innerPoints[k] = (PointF)inner[k];
        }
        outerPath.AddCurve(outerPoints);
        innerPath.AddCurve(innerPoints);

        // A positive margin fills one ring at 0.7, a zero margin draws only straight chords
        // between the extremes, and a negative margin fills at about 1/3. In the filled cases, the
        // sign of depth picks which ring is filled and which ring gets an extra curve between its
        // extreme keys, and the choice is swapped between positive and negative margins.
        if (layout.MarginValue > 0)
        {
            if (depth < 0f)
            {
                brushes.FillPath(innerPath, 0.7f);
                sequence.Effects.Add(innerPath);
                AddAngleRange(context, sequence, outerRightKey, outerLeftKey, outer);
            }
            else if (depth > 0f)
            {
                brushes.FillPath(outerPath, 0.7f);
                sequence.Effects.Add(outerPath);
                AddAngleRange(context, sequence, innerRightKey, innerLeftKey, inner);
            }
            else
            {
                brushes.FillPath(outerPath, 0.7f);
                sequence.Effects.Add(outerPath);
            }
        }
        else if (layout.MarginValue >= 0)
        {
            GraphicsPath edges = new GraphicsPath();
            edges.AddLine(outerLeft.X, outerLeft.Y, outerRight.X, outerRight.Y);
            edges.AddLine(innerLeft.X, innerLeft.Y, innerRight.X, innerRight.Y);
            sequence.Effects.Add(edges);
        }
        else
        {
            if (depth < 0f)
            {
                brushes.FillPath(outerPath, 0.33333334f);
                sequence.Effects.Add(outerPath);
                AddAngleRange(context, sequence, innerRightKey, innerLeftKey, inner);
            }
            else if (depth > 0f)
            {
                brushes.FillPath(innerPath, 0.33333334f);
                sequence.Effects.Add(innerPath);
                AddAngleRange(context, sequence, outerRightKey, outerLeftKey, outer);
            }
            else
            {
                brushes.FillPath(outerPath, 0.33333334f);
                sequence.Effects.Add(outerPath);
            }
        }

        // Each side line joins the outer and inner extremes on one side and starts its own figure,
        // so the two lines are not connected.
        if (depth != 0f)
        {
            GraphicsPath sides = new GraphicsPath();
            sides.StartFigure();
            sides.AddLine(outerLeft.X, outerLeft.Y, innerLeft.X, innerLeft.Y);
            sides.StartFigure();
            sides.AddLine(outerRight.X, outerRight.Y, innerRight.X, innerRight.Y);
            sequence.Effects.Add(sides);
        }
    }

    /// <summary>
    /// Scans every entry once, keeping the points with the largest and smallest X along with their
    /// keys. PointF.Empty stands for no choice yet, so the first entry sets both. On a tie in X the
    /// entry met first is kept, in whatever order the Hashtable yields. An empty table leaves both
    /// points Empty and both keys 0.
    /// </summary>
    private static void FindBounds(Hashtable points, out PointF right, out PointF left, out int rightKey, out int leftKey)
    {
        PointF empty;
        right = PointF.Empty;
        left = PointF.Empty;
        rightKey = 0;
        leftKey = 0;
        foreach (DictionaryEntry dictionaryEntry in points)
        {
            empty = (PointF)dictionaryEntry.Value;
            if (right == PointF.Empty || empty.X > right.X)
            {
                right = empty;
                rightKey = (int)dictionaryEntry.Key;
            }
            if (left == PointF.Empty || empty.X < left.X)
            {
                left = empty;
                leftKey = (int)dictionaryEntry.Key;
            }
        }
    }

    /// <summary>
    /// Points keep their order, or with reverse the last lands first, so a, b, c becomes c, b, a;
    /// any item that is not a PointF makes the cast throw.
    /// </summary>
    internal static PointF[] CopyPoints(ArrayList points, bool reverse)
    {
        PointF[] array = new PointF[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            if (reverse)
            {
                array[points.Count - 1 - i] = (PointF)points[i];
            }
            else
            {
                array[i] = (PointF)points[i];
            }
        }
        return array;
    }

    /// <summary>
    /// Adds one curve through the points keyed startAngle up to endAngle inclusive, and callers
    /// pass the right key first. When the start exceeds the end, the range wraps: start 350 and end
    /// 10 become 350 to 370, giving 21 points read at keys 350 to 359 and 0 to 10.
    /// </summary>
    internal static void AddAngleRange(RenderContext context, AnimationSequence2 sequence, int endAngle, int startAngle, Hashtable points)
    {
        PointF[] array;
        int i;
        if (startAngle > endAngle)
        {
            endAngle += 360;
        }
        array = new PointF[Math.Abs(endAngle - startAngle + 1)];
        i = 0;
        for (int angle = startAngle; angle <= endAngle; angle++)
        {
            array[i] = (PointF)points[angle % 360];
            i++;
        }
        GraphicsPath path = new GraphicsPath();
        path.AddCurve(array);
        sequence.Effects.Add(path);
    }
}
