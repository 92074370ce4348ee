/*
 * Draws 3D chart shapes with GDI+ paths. DrawBoxFaces outlines an eight-corner box, fills two side
 * faces through DrawFacePair according to the chart's rotation sector, and shades a top or bottom
 * cap according to elevation. DrawRingFaces samples a ring outline at every whole degree into two
 * point tables for DrawRingOutline. GetRingPoint computes one such point for a single angle, using
 * the same above/below test and branch codes as the sampling loop. Each call builds its own paths
 * and brushes from the data point's fill and line, and no state is kept between calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLabelLayout2
{
    #region method

    /// <summary>
    /// A_3 is read as two quads, corners 0-3 and 4-7, where corner i is joined by an edge to corner
    /// i+4. A_4 of exactly zero draws only the first quad and returns early.
    /// </summary>
    private static void DrawBoxFaces(RenderContext2 A_0, ChartModel2 A_1, DataPoint3 A_2, PointF[] A_3, float A_4)
    {
        Fill2 fill = A_2.GetFill();
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(A_3);
        // The pen is built from a path over every point in A_3, not only the first quad.
        Pen pen = A_2.GetLine().CreatePen(path);
        A_0.DrawLine(pen, A_3[0], A_3[1]);
        A_0.DrawLine(pen, A_3[1], A_3[2]);
        A_0.DrawLine(pen, A_3[2], A_3[3]);
        A_0.DrawLine(pen, A_3[0], A_3[3]);
        if (A_4 == 0f)
        {
            GraphicsPath basePath = new GraphicsPath();
            basePath.AddPolygon(new PointF[] { A_3[0], A_3[1], A_3[2], A_3[3] });
            // Zero or negative elevation takes the lighter 1/3 shade here, the same value the
            // bottom cap uses below.
            if (A_1.GetElevation() > 0)
            {
                fill.ApplyShade(basePath, 2f / 3f);
            }
            else
            {
                fill.ApplyShade(basePath, 1f / 3f);
            }
            A_2.GetLine().Render(basePath);
            return;
        }

        // This draws the second quad and the four edges joining it to the first, completing all
        // twelve box edges.
        A_0.DrawLine(pen, A_3[4], A_3[5]);
        A_0.DrawLine(pen, A_3[5], A_3[6]);
        A_0.DrawLine(pen, A_3[6], A_3[7]);
        A_0.DrawLine(pen, A_3[4], A_3[7]);
        A_0.DrawLine(pen, A_3[0], A_3[4]);
        A_0.DrawLine(pen, A_3[1], A_3[5]);
        A_0.DrawLine(pen, A_3[2], A_3[6]);
        A_0.DrawLine(pen, A_3[3], A_3[7]);

        // Rotation picks one of eight 45-degree sectors. In each sector the first quad given to
        // DrawFacePair is filled with the plain brush and the second with the half brush. For
        // example, rotation 100 falls in the <= 135 sector, so face 1-2-6-5 is filled plainly and
        // face 2-3-7-6 with the half brush. A rotation above 360 matches no branch, so no side
        // faces are filled.
        var rotation = A_1.GetRotation();
        if (rotation <= 45 || rotation == 360)
        {
            // In this sector only, the half-brush face uses corners 1 and 5 moved left on X by a
            // value parsed from a string, instead of the exact shared corners.
            PointF shiftedTop = new PointF(A_3[1].X - float.Parse(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18)), A_3[1].Y);
            PointF shiftedBottom = new PointF(A_3[5].X - float.Parse(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18)), A_3[5].Y);
            DrawFacePair(A_0, fill, pen,
                new PointF[] { A_3[0], A_3[1], A_3[5], A_3[4] },
                new PointF[] { shiftedTop, A_3[2], A_3[6], shiftedBottom });
        }
        else if (rotation <= 90)
        {
            DrawFacePair(A_0, fill, pen,
                new PointF[] { A_3[1], A_3[2], A_3[6], A_3[5] },
                new PointF[] { A_3[0], A_3[1], A_3[5], A_3[4] });
        }
        else if (rotation <= 135)
        {
            DrawFacePair(A_0, fill, pen,
                new PointF[] { A_3[1], A_3[2], A_3[6], A_3[5] },
                new PointF[] { A_3[2], A_3[3], A_3[7], A_3[6] });
        }
        else if (rotation <= 180)
        {
            DrawFacePair(A_0, fill, pen,
                new PointF[] { A_3[2], A_3[3], A_3[7], A_3[6] },
                new PointF[] { A_3[1], A_3[2], A_3[6], A_3[5] });
        }
        else if (rotation <= 225)
        {
            DrawFacePair(A_0, fill, pen,
                new PointF[] { A_3[2], A_3[3], A_3[7], A_3[6] },
                new PointF[] { A_3[3], A_3[0], A_3[4], A_3[7] });
        }
        else if (rotation <= 270)
        {
            DrawFacePair(A_0, fill, pen,
                new PointF[] { A_3[3], A_3[0], A_3[4], A_3[7] },
                new PointF[] { A_3[2], A_3[3], A_3[7], A_3[6] });
        }
        else if (rotation <= 315)
        {
            DrawFacePair(A_0, fill, pen,
                new PointF[] { A_3[3], A_3[0], A_3[4], A_3[7] },
                new PointF[] { A_3[0], A_3[1], A_3[5], A_3[4] });
        }
        else if (rotation < 360)
        {
            DrawFacePair(A_0, fill, pen,
                new PointF[] { A_3[0], A_3[1], A_3[5], A_3[4] },
                new PointF[] { A_3[3], A_3[0], A_3[4], A_3[7] });
        }

        // Zero elevation draws no cap face. A_4 is nonzero from here on because the zero case
        // returned earlier.
        var elevation = A_1.GetElevation();
        if (elevation > 0)
        {
            GraphicsPath topPath = new GraphicsPath();
            // The sign of A_4 decides which quad is the top: negative A_4 uses corners 4-7,
            // positive uses 0-3.
            if (A_4 <= 0f)
            {
                topPath.AddPolygon(new PointF[] { A_3[4], A_3[5], A_3[6], A_3[7] });
            }
            else
            {
                topPath.AddPolygon(new PointF[] { A_3[0], A_3[1], A_3[2], A_3[3] });
            }
            fill.ApplyShade(topPath, 2f / 3f);
            A_2.GetLine().Render(topPath);
        }
        else if (elevation < 0)
        {
            GraphicsPath bottomPath = new GraphicsPath();
            // The bottom cap mirrors the top-cap choice, so a positive A_4 puts corners 4-7 at the
            // bottom.
            if (A_4 <= 0f)
            {
                bottomPath.AddPolygon(new PointF[] { A_3[0], A_3[1], A_3[2], A_3[3] });
            }
            else
            {
                bottomPath.AddPolygon(new PointF[] { A_3[4], A_3[5], A_3[6], A_3[7] });
            }
            fill.ApplyShade(bottomPath, 1f / 3f);
            A_2.GetLine().Render(bottomPath);
        }
    }//DrawBoxFaces


    /// <summary>
    /// Both faces are filled before either outline is drawn, so the second fill cannot cover the
    /// first face's outline. The side face's brush is created with an extra 0.5 argument.
    /// </summary>
    private static void DrawFacePair(RenderContext2 context, Fill2 fill, Pen pen, PointF[] front, PointF[] side)
    {
        GraphicsPath frontPath = new GraphicsPath();
        frontPath.AddPolygon(front);
        Brush frontBrush = fill.CreateBrush(frontPath);
        context.FillPath(frontBrush, frontPath);
        GraphicsPath sidePath = new GraphicsPath();
        sidePath.AddPolygon(side);
        Brush sideBrush = fill.CreateBrush(sidePath, 0.5f);
        context.FillPath(sideBrush, sidePath);
        context.DrawPath(pen, frontPath);
        context.DrawPath(pen, sidePath);
    }//DrawFacePair


    private static void DrawRingFaces(RenderContext2 A_0, DataPoint3 A_1, ChartModel2 A_2, float A_3, float A_4, float A_5, float A_6, float A_7, float A_8, float A_9)
    {
        float factor = 0f;
        double angle = 0;
        float xpos = 0f;
        float ypos = 0f;
        // The layout height is the reference line. A point above it gets branch codes 1 (keys
        // 180-360) or 2 (keys 0-180), a point below gets 0 or 3, and factor is twice the distance
        // from the line.
        float hRadius = A_2.GetLayout().GetHeight();
        Hashtable upperVariationTable = new Hashtable();
        Hashtable lowerVariationTable = new Hashtable();
        float outter = A_3 + A_4 / 2f;
        // Each i fills key 360-i and key i, so keys 0 through 360 are all present after the loop.
        // At i = 180 both keys are 180, and the ContainsKey check keeps the first entry (branch 1
        // or 0). At i = 0, xpos is 0 and ypos is outter + A_4 * A_9 / 2.
        for (int i = 0; i <= 180; i++)
        {
            angle = i * System.Math.PI / 180d;
            xpos = (float)(A_5 * System.Math.Sin(angle));
            ypos = (float)(outter + A_4 * A_9 / 2f * System.Math.Cos(angle));
            if (ypos > hRadius)
            {
                // For example, with hRadius 100 and ypos 130, factor is 60 and branches 1 and 2
                // are used.
                factor = 2f * (ypos - hRadius);
                if (!upperVariationTable.ContainsKey(360 - i))
                {
                    upperVariationTable.Add(360 - i, GetBranchCorners(A_2, A_6, factor, xpos * A_9, 1));
                }
                if (!upperVariationTable.ContainsKey(i))
                {
                    upperVariationTable.Add(i, GetBranchCorners(A_2, A_6, factor, xpos * A_9, 2));
                }
            }
            else
            {
                factor = 2f * (hRadius - ypos);
                if (!upperVariationTable.ContainsKey(360 - i))
                {
                    upperVariationTable.Add(360 - i, GetBranchCorners(A_2, A_6, factor, xpos * A_9, 0));
                }
                if (!upperVariationTable.ContainsKey(i))
                {
                    upperVariationTable.Add(i, GetBranchCorners(A_2, A_6, factor, xpos * A_9, 3));
                }
            }
            // The lower table repeats the upper calculation with A_8 in place of A_9 for both the
            // Y offset and the X scale, and adds A_7 to every point's Y.
            ypos = (float)(outter + A_4 * A_8 / 2f * System.Math.Cos(angle));
            if (ypos > hRadius)
            {
                factor = 2f * (ypos - hRadius);
                if (!lowerVariationTable.ContainsKey(360 - i))
                {
                    PointF a = GetBranchCorners(A_2, A_6, factor, xpos * A_8, 1);
                    a.Y += A_7;
                    lowerVariationTable.Add(360 - i, a);
                }
                if (!lowerVariationTable.ContainsKey(i))
                {
                    PointF a = GetBranchCorners(A_2, A_6, factor, xpos * A_8, 2);
                    a.Y += A_7;
                    lowerVariationTable.Add(i, a);
                }
            }
            else
            {
                factor = 2f * (hRadius - ypos);
                if (!lowerVariationTable.ContainsKey(360 - i))
                {
                    PointF a = GetBranchCorners(A_2, A_6, factor, xpos * A_8, 0);
                    a.Y += A_7;
                    lowerVariationTable.Add(360 - i, a);
                }
                if (!lowerVariationTable.ContainsKey(i))
                {
                    PointF a = GetBranchCorners(A_2, A_6, factor, xpos * A_8, 3);
                    a.Y += A_7;
                    lowerVariationTable.Add(i, a);
                }
            }
        }
        // Both tables are drawn together with the same A_7 offset used to build the lower one.
        DrawRingOutline(A_0, A_1, upperVariationTable, lowerVariationTable, A_7);
    }//DrawRingFaces


    /// <summary>
    /// This computes the point for one angle, A_10 in degrees, in the same way the DrawRingFaces
    /// loop does for whole degrees.
    /// </summary>
    private static PointF GetRingPoint(RenderContext2 A_0, DataPoint3 A_1, ChartModel2 A_2, float A_3, float A_4, float A_5, float A_6, float A_7, float A_8, float A_9,
    double A_10)
    {
        float factor = 0f;
        float hRadius = A_2.GetLayout().GetHeight();
        float outter = A_3 + A_4 / 2f;
        double angle = A_10 * System.Math.PI / 180d;
        // The incoming A_5 is replaced by A_4 / 2 * sin. The Y offset uses A_4 / 2 without the A_9
        // scale, while X is still multiplied by A_9.
        A_5 = (float)(A_4 / 2f * System.Math.Sin(angle));
        float ypos = (float)(outter + A_4 / 2f * System.Math.Cos(angle));
        if (ypos > hRadius)
        {
            factor = 2f * (ypos - hRadius);
            // Angles from 180 to 360 inclusive take branch 1 or 0, matching the loop's 360-i keys,
            // including 180 and 360. Every other value, including negatives and values above 360,
            // takes branch 2 or 3.
            if (A_10 >= 180d && A_10 <= 360d)
            {
                return GetBranchCorners(A_2, A_6, factor, A_5 * A_9, 1);
            }
            return GetBranchCorners(A_2, A_6, factor, A_5 * A_9, 2);
        }
        factor = 2f * (hRadius - ypos);
        if (A_10 >= 180d && A_10 <= 360d)
        {
            return GetBranchCorners(A_2, A_6, factor, A_5 * A_9, 0);
        }
        return GetBranchCorners(A_2, A_6, factor, A_5 * A_9, 3);
    }//GetRingPoint

    #endregion

}//ChartLabelLayout2
