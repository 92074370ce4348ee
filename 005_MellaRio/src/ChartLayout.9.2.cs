internal partial struct ChartLayout
{
    /// <summary>
    /// Draws one element as a box of up to three filled, outlined quadrilaterals built from eight
    /// corner points. The first end sits at position A_6 and is scaled by A_9. The second end sits
    /// at A_6 + A_7 and is scaled by A_8. A_3, A_4 and A_5 set the base placement, height offset
    /// and depth, each multiplied by that end's scale.
    /// </summary>
    private static void DrawBevel(RenderContext A_0, DataPoint3 A_1, ChartModel2 A_2, float A_3, float A_4, float A_5, float A_6, float A_7, float A_8, float A_9)
    {
        ColorSource colorSource = A_1.GetColorSource();
        // Slots 0–3 hold the base corners and slots 4–7 hold the same corners raised by that end's
        // height; the first end fills slots 0, 3, 4 and 7, and the second fills 1, 2, 5 and 6.
        System.Drawing.PointF[] array = new System.Drawing.PointF[8];
        float num = A_2.GetGeometry().GetMidValue();
        float num2 = A_6;
        // num3 is the gap from the first corner written on each pass to its partner corner: 3 on
        // the first pass, then 1 on the second.
        int num3 = 3;
        float num4 = A_5 * A_9;
        float num5 = A_4 * A_9;
        // Centres the scaled height within A_4: with A_3 = 100, A_4 = 20 and A_9 = 0.5, num6 = 100
        // - 20*0.5/2 = 95 and num5 = 10.
        float num6 = A_3 - A_4 * (1f - A_9) / 2f;
        for (int num7 = 0; num7 < 2; num7++)
        {
            // Positions at or below the geometry's mid value take corner indexes 0 and 3 from
            // GetLabelCorner, and those above take 1 and 2; in both cases the distance from the
            // mid value is doubled.
            if (num2 <= num)
            {
                float num8 = 2f * (num - num2);
                array[num7] = ChartRenderer2.GetLabelCorner(A_2, num6, num8, num4, 0);
                array[num7 + 4].X = array[num7].X;
                array[num7 + 4].Y = array[num7].Y - num5;
                array[num7 + num3] = ChartRenderer2.GetLabelCorner(A_2, num6, num8, num4, 3);
                array[num7 + num3 + 4].X = array[num7 + num3].X;
                array[num7 + num3 + 4].Y = array[num7 + num3].Y - num5;
            }
            else
            {
                float num9 = 2f * (num2 - num);
                array[num7] = ChartRenderer2.GetLabelCorner(A_2, num6, num9, num4, 1);
                array[num7 + 4].X = array[num7].X;
                array[num7 + 4].Y = array[num7].Y - num5;
                array[num7 + num3] = ChartRenderer2.GetLabelCorner(A_2, num6, num9, num4, 2);
                array[num7 + num3 + 4].X = array[num7 + num3].X;
                array[num7 + num3 + 4].Y = array[num7 + num3].Y - num5;
            }
            // Switches to the second end's position and A_8 scaling before the next pass.
            num3 = 1;
            num2 += A_7;
            num6 = A_3 - A_4 * (1f - A_8) / 2f;
            num4 = A_5 * A_8;
            num5 = A_4 * A_8;
        }
        using (System.Drawing.Pen pen = PenFactory.CreatePen(A_1.GetLineFormat()))
        {
            // When A_7 is zero both ends share one position, so the side and top faces would be
            // flat and are skipped.
            if (A_7 != 0f)
            {
                System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
                graphicsPath.AddPolygon(new System.Drawing.PointF[4]
                {
                    array[0],
                    array[1],
                    array[5],
                    array[4]
                });
                using (System.Drawing.Brush brush = BrushPainter.CreateBrush(colorSource, PathBounds.GetBounds(graphicsPath)))
                {
                    A_0.FillPath(brush, graphicsPath);
                }
                System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
                graphicsPath2.AddPolygon(new System.Drawing.PointF[4]
                {
                    array[4],
                    array[5],
                    array[6],
                    array[7]
                });
                // The top face passes 0.6666667 as the third CreateBrush argument, unlike the side
                // face above, so the two faces are filled differently.
                using (System.Drawing.Brush brush2 = BrushPainter.CreateBrush(colorSource, PathBounds.GetBounds(graphicsPath2), 0.6666667f))
                {
                    A_0.FillPath(brush2, graphicsPath2);
                }
                // Both outlines are drawn after both fills, so neither fill paints over these
                // edges.
                A_0.DrawPath(pen, graphicsPath);
                A_0.DrawPath(pen, graphicsPath2);
            }
            // The sign of A_7 picks which end face is drawn: positive uses the second end's face
            // with 0.5, negative uses the first end's face with 0, and zero uses the first end's
            // face with 0.5.
            if (A_7 > 0f)
            {
                System.Drawing.Drawing2D.GraphicsPath graphicsPath3 = new System.Drawing.Drawing2D.GraphicsPath();
                graphicsPath3.AddPolygon(new System.Drawing.PointF[4]
                {
                    array[1],
                    array[2],
                    array[6],
                    array[5]
                });
                using (System.Drawing.Brush brush3 = BrushPainter.CreateBrush(colorSource, PathBounds.GetBounds(graphicsPath3), 0.5f))
                {
                    A_0.FillPath(brush3, graphicsPath3);
                }
                A_0.DrawPath(pen, graphicsPath3);
            }
            else if (A_7 < 0f)
            {
                System.Drawing.Drawing2D.GraphicsPath graphicsPath4 = new System.Drawing.Drawing2D.GraphicsPath();
                graphicsPath4.AddPolygon(new System.Drawing.PointF[4]
                {
                    array[0],
                    array[3],
                    array[7],
                    array[4]
                });
                using (System.Drawing.Brush brush4 = BrushPainter.CreateBrush(colorSource, PathBounds.GetBounds(graphicsPath4), 0f))
                {
                    A_0.FillPath(brush4, graphicsPath4);
                }
                A_0.DrawPath(pen, graphicsPath4);
            }
            else
            {
                System.Drawing.Drawing2D.GraphicsPath graphicsPath5 = new System.Drawing.Drawing2D.GraphicsPath();
                graphicsPath5.AddPolygon(new System.Drawing.PointF[4]
                {
                    array[0],
                    array[3],
                    array[7],
                    array[4]
                });
                using (System.Drawing.Brush brush5 = BrushPainter.CreateBrush(colorSource, PathBounds.GetBounds(graphicsPath5), 0.5f))
                {
                    A_0.FillPath(brush5, graphicsPath5);
                }
                A_0.DrawPath(pen, graphicsPath5);
            }
        }
    }
}
