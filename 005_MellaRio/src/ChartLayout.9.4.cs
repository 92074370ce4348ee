/*
 * Draws one beveled block as two rings of four points each: a lower ring, and a copy lifted by a
 * height. It fills and outlines faces between the rings, using brushes built from the element's
 * layout and a pen built from its axis. The loop's two passes place points at two positions along
 * the series, num4 and num4 + num5, each with its own scale. The sign of num5 then decides which
 * faces are drawn.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout
{
    private static void DrawBevelFace(RenderContext2 hh_, ChartElement2 spr, SeriesSource aul, float num, float num2, float num3, float num4, float num5, float num6, float num7)
    {
        BackgroundData ek = spr.GetLayout();
        // Indices 0–3 hold the lower ring and 4–7 the matching lifted points; pass one writes 0,
        // 3, 4 and 7, and pass two writes 1, 2, 5 and 6.
        PointF[] array = new PointF[8];
        float num8 = aul.pcm().ᜍ();
        float num9 = num4;
        // Offset of each pass's second point from i: 3 on the first pass, then set to 1 for the
        // second.
        int num14 = 3;
        float num10 = num3 * num7;
        float num11 = num2 * num7;
        // Centers the scaled width: with num 10, num2 4 and num7 0.5 this gives 10 - 4*0.5/2 = 9,
        // and num11 becomes 2.
        float num12 = num - num2 * (1f - num7) / 2f;
        for (int i = 0; i < 2; i++)
        {
            // The side of num8 the position falls on picks variants 0 and 3 or variants 1 and 2
            // from CurvePoints; the distance passed is doubled and ordered so it is never
            // negative.
            if (num9 <= num8)
            {
                float num13 = 2f * (num8 - num9);
                array[i] = CurvePoints.ᜀ(aul, num12, num13, num10, 0);
                array[i + 4].X = array[i].X;
                // The lifted point keeps X and sits num11 smaller in Y, which is higher on screen
                // since GDI+ Y grows downward.
                array[i + 4].Y = array[i].Y - num11;
                array[i + num14] = CurvePoints.ᜀ(aul, num12, num13, num10, 3);
                array[i + num14 + 4].X = array[i + num14].X;
                array[i + num14 + 4].Y = array[i + num14].Y - num11;
            }
            else
            {
                float num16 = 2f * (num9 - num8);
                array[i] = CurvePoints.ᜀ(aul, num12, num16, num10, 1);
                array[i + 4].X = array[i].X;
                array[i + 4].Y = array[i].Y - num11;
                array[i + num14] = CurvePoints.ᜀ(aul, num12, num16, num10, 2);
                array[i + num14 + 4].X = array[i + num14].X;
                array[i + num14 + 4].Y = array[i + num14].Y - num11;
            }
            // Prepares pass two: offset 1, the position moved by num5, and centering, width and
            // height rescaled by num6 instead of num7.
            num14 = 1;
            num9 += num5;
            num12 = num - num2 * (1f - num6) / 2f;
            num10 = num3 * num6;
            num11 = num2 * num6;
        }
        using (Pen pen = LineDrawer.ᜀ(spr.GetAxis()))
        {
            // With num5 zero both passes share one position, so the face joining them and the
            // upper face are skipped.
            if (num5 != 0f)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(new PointF[]
                {
                    array[0],
                    array[1],
                    array[5],
                    array[4]
                });
                using (Brush brush = BrushFactory.ᜀ(ek, sprự.ᜀ(path)))
                {
                    hh_.ᜀ(brush, path);
                }
                GraphicsPath path2 = new GraphicsPath();
                path2.AddPolygon(new PointF[]
                {
                    array[4],
                    array[5],
                    array[6],
                    array[7]
                });
                using (Brush brush2 = BrushFactory.ᜀ(ek, sprự.ᜀ(path2), 2f / 3f))
                {
                    hh_.ᜀ(brush2, path2);
                }
                hh_.ᜀ(pen, path);
                hh_.ᜀ(pen, path2);
            }
            // Points 1, 2, 6, 5 are used for positive num5; otherwise 0, 3, 7, 4, with brush
            // argument 0 when negative and 0.5 when zero.
            if (num5 > 0f)
            {
                GraphicsPath path3 = new GraphicsPath();
                path3.AddPolygon(new PointF[]
                {
                    array[1],
                    array[2],
                    array[6],
                    array[5]
                });
                using (Brush brush3 = BrushFactory.ᜀ(ek, sprự.ᜀ(path3), 0.5f))
                {
                    hh_.ᜀ(brush3, path3);
                }
                hh_.ᜀ(pen, path3);
            }
            else if (num5 < 0f)
            {
                GraphicsPath path4 = new GraphicsPath();
                path4.AddPolygon(new PointF[]
                {
                    array[0],
                    array[3],
                    array[7],
                    array[4]
                });
                using (Brush brush4 = BrushFactory.ᜀ(ek, sprự.ᜀ(path4), 0f))
                {
                    hh_.ᜀ(brush4, path4);
                }
                hh_.ᜀ(pen, path4);
            }
            else
            {
                GraphicsPath path5 = new GraphicsPath();
                path5.AddPolygon(new PointF[]
                {
                    array[0],
                    array[3],
                    array[7],
                    array[4]
                });
                using (Brush brush5 = BrushFactory.ᜀ(ek, sprự.ᜀ(path5), 0.5f))
                {
                    hh_.ᜀ(brush5, path5);
                }
                hh_.ᜀ(pen, path5);
            }
        }
    }
}
