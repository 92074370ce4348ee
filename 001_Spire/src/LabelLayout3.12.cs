/*
 * Lays out the labels of a value axis and measures how wide they are. MeasureLabelSpan builds each
 * label's display text, either plain or from per-item rich text and bold settings, and returns the
 * widest measured width. PlaceLabel takes the axis line's two end points, moves them to the
 * crossing value, and splits the line into equal slots. It then puts one rectangle per shown label
 * beside its slot, on whichever side the chart settings pick, and returns the whole-pixel box that
 * covers them all. PlaceLabel can change A_1's state before it measures anything.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
    /// <summary>
    /// Returns 0 when pcl is empty; otherwise the largest width from TextMeasurer.vdh over all
    /// labels. A_2 is not read.
    /// </summary>
    private static float MeasureLabelSpan(RenderContext2 A_0, ValueAxis A_1, ChartSeries2 A_2)
    {
        ChartModel2 source = A_1.pda();
        ArrayList pcl = A_1.pcl;
        TextFormat format = A_1.pdf();
        string rtf = "";
        bool isBold = false;
        bool useItems = false;

        ArrayList localItems = source.cxp().atjh();
        ArrayList[] localTabs = source.cxp().atjl();
        // Per-item text is chosen when the items list is non-empty and either the format flag is
        // set or at least one tab array exists.
        if (format.__n4e07408562bedb8b60ce05c1() && localItems.Count > 0)
        {
            useItems = true;
        }
        if (localTabs != null && localTabs.Length > 0 && localItems.Count > 0)
        {
            useItems = true;
        }

        float y = 0.0F;

        for (int i = 0; i < pcl.Count; i++)
        {
            string content;
            // Plain text from ffx is used unless the axis kind is avbw and per-item text was
            // chosen.
            if (A_1.pdb() != spr5217.avbw || !useItems)
            {
                content = ffx(A_1, pcl[i]);
            }
            else
            {
                // Labels beyond the end of the item list fall back to empty rich text and
                // non-bold. This stops the previous item's settings from carrying over.
                if (i < localItems.Count)
                {
                    rtf = ((LabelItem)localItems[i]).__nd4735e3a265e16eee03f5971();
                    isBold = ((LabelItem)localItems[i]).__n6b86b273ff34fce19d6b804e();
                }
                else
                {
                    rtf = "";
                    isBold = false;
                }

                content = TextFormatter2.bavo(pcl[i], rtf, isBold);
            }

            float width = TextMeasurer.vdh(A_0, content, format.__n5feceb66ffc86f38d952786c());
            if (width > y)
            {
                y = width;
            }
        }
        return y;
    }

    /// <summary>
    /// Builds the label rectangles along the axis line in c[0]..c[1] and returns their union as a
    /// Rectangle. It returns Rectangle.Empty when nothing is placed, for example when the
    /// orientation is None. When it takes the resetAxis path it calls two setters on A_1 before
    /// layout, and those changes stay after the method returns.
    /// </summary>
    internal static Rectangle PlaceLabel(RenderContext2 A_0, ValueAxis A_1, int A_2, bool A_3)
    {
        // Layout runs over a shallow copy of the label list, so count and the loop bounds stay
        // fixed for the whole call.
        ArrayList pcl = (ArrayList)A_1.pcl.Clone();

        ChartModel2 b = A_1.pda();
        b.cxv();

        bool skipIndex = true;

        PointF[] c;
        // Axes of kind avbw get end points from ffp and keep skipIndex true. Every other kind uses
        // ffq and counts slots by label.
        if (A_1.pdb() != spr5217.avbw)
        {
            c = GeometryHelper2.ffq(b);
            skipIndex = false;
        }
        else
        {
            c = GeometryHelper2.ffp(b);
        }

        bool resetAxis = false;
        if (skipIndex && A_1.__n4e07408562bedb8b60ce05c1() == AxisPosition.Right)
        {
            resetAxis = true;
            A_1.__ne7f6c011776e8db7cd330b54(false);
            A_1.pcv(1);
        }

        ValueAxis pca = b.cxr();
        // Turns the crossing value into a pixel shift along the axis. Example: max 100, min 0,
        // cross 25, axsx() 200 gives dy = 25/100*200 = 50. On a reversed axis, cross becomes
        // 100-25 = 75, so dy = 150. Equal max and min give 0, which avoids dividing by zero.
        double max = pca.__n4a44dc15364204a80fe80e90();
        double min = pca.pdi();
        double cross = pca.__nd4735e3a265e16eee03f5971();
        bool crossDiffers = false;
        if (pca.__nf5ca38f748a1d6eaf726b8a4() != pca.__n4b227777d4dd1fc61c6f884f())
        {
            crossDiffers = true;
        }

        if (pca.__n2c624232cdd221771294dfbb())
        {
            cross = max - cross;
        }
        else
        {
            cross -= min;
        }

        int dy = max == min ? 0 : (int)(cross / (max - min) * b.cxv().axsx());

        // Move the labels next to the crossing point
        if (A_1.__n6f4b6612125fb3a0daecd279() == Orientation.NextTo)
        {
            c[0].Y -= dy;
            c[1].Y -= dy;
        }

        b.cxp();
        A_1.pdf();
        b.cxp().atjh();
        b.cxp().atjl();
        float labelOffset = A_1.pdf().rdo();

        bool aligned = A_1.__n5feceb66ffc86f38d952786c() || b.__n624b60c58c9d8bfb6ff1886c();

        // Picks the number of slots the line is split into. Unaligned layouts use one fewer slot
        // than aligned ones, so labels sit on tick marks rather than between them. A result of 0
        // is raised to 1. Example: A_2 = 5 unaligned gives 4, and A_2 = 1 unaligned gives 1.
        int count;
        if (!skipIndex)
        {
            count = pcl.Count;
        }
        else if (resetAxis)
        {
            int rowInTrack = (int)b.cxj().__nb17ef6d19c7a5b1ee83b907c();
            int colInTrack = (int)b.cxj().__nf5ca38f748a1d6eaf726b8a4();
            SeriesRange trackMode = A_1.__n4523540f1504cd17100c4835();

            if (aligned)
            {
                count = ffw(trackMode, rowInTrack, colInTrack, A_1.pda().__n9f14025af0065b30e47e23eb()) + 1;
            }
            else
            {
                count = ffw(trackMode, rowInTrack, colInTrack, A_1.pda().__n9f14025af0065b30e47e23eb());
                if (count == 0)
                {
                    count = 1;
                }
            }
        }
        else if (aligned)
        {
            count = A_2;
        }
        else
        {
            count = A_2 - 1;
            if (count == 0)
            {
                count = 1;
            }
        }

        // Gives the step per slot. Example: c[0].X 10, c[1].X 410, count 4 gives countX 100.
        float countX = (c[1].X - c[0].X) / count;
        float countY = (c[1].Y - c[0].Y) / count;

        // With A_3 set on an avbw axis, the labels stack straight down, one step of axsx()/count
        // each, with no horizontal movement.
        if (skipIndex && A_3)
        {
            countX = 0f;
            countY = (float)(b.cxv().axsx() / count);
        }

        // rc is the line's slope angle from the horizontal, from 0 to π/2. A vertical line takes
        // π/2 directly, because its X difference is 0 and the division cannot be done.
        double rc;
        if (c[1].X != c[0].X)
        {
            rc = Math.Atan(Math.Abs((c[0].Y - c[1].Y) / (c[1].X - c[0].X)));
        }
        else
        {
            rc = Math.PI / 2;
        }
        int angle = MathUtil.avmx(rc * 180 / Math.PI);

        bool shallow;
        // Angles at or below MathUtil.avmt count as shallow. Shallow lines keep labels centred
        // under or over their slot, while steeper lines push them sideways.
        if (angle > MathUtil.avmt)
        {
            shallow = false;
        }
        else
        {
            shallow = true;
        }

        ArrayList imgs = new ArrayList();

        for (int i = 0; i < pcl.Count; i++)
        {
            // index, reversed when the axis is reversed, decides which labels are skipped. The
            // position still uses i. An interval of 0 makes the modulo throw
            // DivideByZeroException.
            int index = i;
            if (A_1.__n2c624232cdd221771294dfbb())
            {
                index = pcl.Count - 1 - i;
            }

            if (A_1.__n6f4b6612125fb3a0daecd279() == Orientation.None)
            {
                continue;
            }
            if (index % A_1.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            RectangleF img = RectangleF.Empty;

            // A non-negative value places labels below or right of the line, offset by
            // labelOffset. Otherwise labels go above, but only with NextTo orientation and no
            // cross mismatch. In any other case img stays empty and is dropped.
            if (b.__n5f9c4ab08cac7457e9111a30() >= 0)
            {
                if (c[0].Y == c[1].Y)
                {
                    // Worked through with countX 100 and c[0].X 10: label 1 is centred at
                    // 10+100+50 = 160. Unaligned, it moves back 50 to 110, which is the tick.
                    img.X = c[0].X + i * countX + countX / 2f - A_1.pcf / 2f;
                    img.Y = c[0].Y + labelOffset;
                    if (!aligned)
                    {
                        img.X -= countX / 2f;
                    }
                    img.Width = A_1.pcf;
                    img.Height = A_1.pcg;
                }
                else
                {
                    if (shallow)
                    {
                        img.X = c[0].X + i * countX + countX / 2f - A_1.pcf / 2f;
                        img.Y = c[0].Y + i * countY + countY / 2f;
                        img.Y += labelOffset;
                        img.Width = A_1.pcf;
                        img.Height = A_1.pcg;
                    }
                    else
                    {
                        // shift is the horizontal gap that keeps a label of height pcg clear of
                        // the slanted line by labelOffset. For a vertical line, tan is infinite,
                        // so the first term is 0 and shift equals labelOffset.
                        float shift = (float)(A_1.pcg / 2f / Math.Tan(rc) + labelOffset / Math.Sin(rc));
                        // The signs of the step tell which way the line runs, and so which side of
                        // it is "below". Negative X sides put the label's left edge at +shift, and
                        // the other sides put its right edge at -shift.
                        if (countX > 0f && countY > 0f)
                        {
                            img.X = c[0].X + i * countX + countX / 2f - shift - A_1.pcf;
                        }
                        else if (countX < 0f && countY > 0f)
                        {
                            img.X = c[0].X + i * countX + countX / 2f + shift;
                        }
                        else if (countX < 0f && countY < 0f)
                        {
                            img.X = c[0].X + i * countX + countX / 2f - shift - A_1.pcf;
                        }
                        else
                        {
                            img.X = c[0].X + i * countX + countX / 2f + shift;
                        }
                        img.Y = c[0].Y + i * countY + countY / 2f - A_1.pcg / 2f;
                        img.Width = A_1.pcf;
                        img.Height = A_1.pcg;
                    }

                    if (!aligned)
                    {
                        img.X -= countX / 2f;
                        img.Y -= countY / 2f;
                    }
                }
            }
            else if (!crossDiffers && A_1.__n6f4b6612125fb3a0daecd279() == Orientation.NextTo)
            {
                if (c[0].Y == c[1].Y)
                {
                    img.X = c[0].X + i * countX + countX / 2f - A_1.pcf / 2f;
                    img.Y = c[0].Y - A_1.pcg - labelOffset;
                    if (!aligned)
                    {
                        img.X -= countX / 2f;
                    }
                    img.Width = A_1.pcf;
                    img.Height = A_1.pcg;
                }
                else
                {
                    if (shallow)
                    {
                        img.X = c[0].X + i * countX + countX / 2f - A_1.pcf / 2f;
                        img.Y = c[0].Y + i * countY + countY / 2f;
                        img.Y -= labelOffset;
                        img.Y -= A_1.pcg;
                        img.Width = A_1.pcf;
                        img.Height = A_1.pcg;
                    }
                    else
                    {
                        // This mirrors the below-line case with the opposite vertical signs, so
                        // the label lands on the other side of the line.
                        float lift = (float)(A_1.pcg / 2f / Math.Tan(rc) + labelOffset / Math.Sin(rc));
                        if (countX > 0f && countY < 0f)
                        {
                            img.X = c[0].X + i * countX + countX / 2f - lift - A_1.pcf;
                        }
                        else if (countX < 0f && countY < 0f)
                        {
                            img.X = c[0].X + i * countX + countX / 2f + lift;
                        }
                        else if (countX < 0f && countY > 0f)
                        {
                            img.X = c[0].X + i * countX + countX / 2f - lift - A_1.pcf;
                        }
                        else
                        {
                            img.X = c[0].X + i * countX + countX / 2f + lift;
                        }
                        img.Y = c[0].Y + i * countY + countY / 2f - A_1.pcg / 2f;
                        img.Width = A_1.pcf;
                        img.Height = A_1.pcg;
                    }

                    if (!aligned)
                    {
                        img.X -= countX / 2f;
                        img.Y -= countY / 2f;
                    }
                }
            }

            // Only rectangles with positive size are collected; skipped or unplaced labels stay
            // empty here.
            if (!img.IsEmpty && img.Width > 0f && img.Height > 0f)
            {
                imgs.Add(img);
            }
        }

        Rectangle txtFrame = Rectangle.Empty;

        // Calculate scope of frame
        for (int j = 0; j < imgs.Count; j++)
        {
            RectangleF obj = (RectangleF)imgs[j];

            if (txtFrame.IsEmpty)
            {
                txtFrame = new Rectangle((int)obj.X, (int)obj.Y, (int)obj.Width, (int)obj.Height);
            }
            else
            {
                // When a rectangle reaches further left or up, the frame grows by the difference
                // before its origin moves, which keeps its old right or bottom edge. Example:
                // frame X 50, width 20, new X 40 gives width 30 at X 40. The int casts cut off the
                // fractional pixels.
                if (obj.X < txtFrame.X)
                {
                    txtFrame.Width += (int)(txtFrame.X - obj.X);
                    txtFrame.X = (int)obj.X;
                }
                if (obj.Y < txtFrame.Y)
                {
                    txtFrame.Height += (int)(txtFrame.Y - obj.Y);
                    txtFrame.Y = (int)obj.Y;
                }
                if (obj.Right > txtFrame.Right)
                {
                    txtFrame.Width += (int)(obj.Right - txtFrame.Right);
                }
                if (obj.Bottom > txtFrame.Bottom)
                {
                    txtFrame.Height += (int)(obj.Bottom - txtFrame.Bottom);
                }
            }
        }
        return txtFrame;
    }
}
