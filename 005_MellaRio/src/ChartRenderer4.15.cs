/*
 * Lays out and draws the labels along one chart axis line, then draws its styled path and, for a
 * horizontal line, rows of cell values. It first turns the axis crossing into a pixel offset,
 * draws the line and, for value axes, shifts the endpoints by that offset. It then splits the
 * segment into equal steps and places label boxes step by step, picking a side and alignment from
 * the line's slope. Series whose label position is Outside skip all of this and are handed to
 * PlaceLabels.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer4
{
    internal static void DrawDataLabels(RenderContext2 context, ChartSeries2 series, int count, Rectangle bounds, bool clip)
    {
        // When MathHelper.ayjr reports true for the bounds, nothing at all is drawn, not even the
        // line.
        if (MathHelper.ayjr(bounds))
        {
            return;
        }
        if (series.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Outside)
        {
            PlaceLabels(context, series);
            return;
        }

        ChartModel4 model = series.pab();
        model.ahcy();
        PointF[] points = GeometryHelper.arxv(model);
        ChartSeries2 axis = model.ahcu();
        double maximum = axis.pak();
        double minimum = axis.pal();
        double crossing = axis.paa();
        bool isFlat = axis.__nf5ca38f748a1d6eaf726b8a4() == axis.__n4b227777d4dd1fc61c6f884f();

        // The crossing is measured from the maximum when the axis is reversed and from the minimum
        // otherwise; e.g. on 0..100 a crossing of 25 becomes 75 reversed and stays 25 otherwise.
        if (axis.__n44cb730c420480a0477b505a())
        {
            crossing = maximum - crossing;
        }
        else
        {
            crossing -= minimum;
        }

        // The crossing value is turned into a pixel distance along the axis; e.g. crossing 25 on a
        // 0..100 scale with an extent of 200 gives offset 50. If the maximum equals the minimum
        // the offset is zero.
        int offset = (maximum == minimum) ? 0 : (int)(crossing / (maximum - minimum) * model.ahcy().hmt());
        // Subtracting from Y moves upward in System.Drawing coordinates, so the extra line sits
        // offset pixels above the base segment.
        if (offset != 0)
        {
            LineRenderer.DrawLine(context, points[0].X, points[0].Y - offset, points[1].X, points[1].Y - offset, series.pae());
        }
        if (model.__n59e19706d51d39f66711c265() >= 0)
        {
            LineRenderer.DrawLine(context, points[0].X, points[0].Y, points[1].X, points[1].Y, series.pae());
        }
        // For value axes the endpoints are shifted here so that every label position computed
        // below follows the moved line rather than the base one.
        if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.Value)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
        }

        model.ahcs();
        TextStyle style = series.pah();
        ArrayList cells = model.ahcs().aryk();
        ArrayList[] rows = model.ahcs().aryo();
        float spacing = series.pah().hni();
        bool betweenTicks = series.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a();

        int divisions;
        // Between ticks, each value gets its own slot, so 5 values make 5 slots; on ticks, 5
        // values span 4 intervals. A single value would give 0 intervals and a division by zero in
        // the steps, so it is raised to 1.
        if (betweenTicks)
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double angle;
        // A vertical segment has no finite slope, so it is given a right angle directly. Otherwise
        // the absolute slope keeps the angle within 0..90 degrees; e.g. (0,100) to (100,0) gives
        // atan(1), which is 45 degrees.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int degrees = MathHelper.ayjp(angle * 180d / Math.PI);
        bool nearlyFlat = degrees <= MathHelper.ayjl;

        // With X from 0 to 400 and 4 divisions, stepX is 100. The signs of stepX and stepY record
        // the line's direction and choose the label side below.
        float stepX = (float)(points[1].X - points[0].X) / divisions;
        float stepY = (float)(points[1].Y - points[0].Y) / divisions;

        for (int i = 0; i < count; i++)
        {
            // On a reversed axis the values are read from the end, while position still follows i,
            // so the last value is drawn in the first slot.
            int index = series.__n44cb730c420480a0477b505a() ? count - 1 - i : i;

            string text = "";
            Color color = style.__n6b86b273ff34fce19d6b804e();
            // Indexes past the value list keep empty text and the style's default colour. When the
            // style flag is set and cells exist, the cell's format and linked flag replace the
            // plain formatting; a missing cell falls back to an empty format and false.
            if (index < series.ozh.Count)
            {
                text = FormatCellValue(series, series.ozh[index]);
                color = TextFormatter.bbja(series.ozh[index], style.__nd4735e3a265e16eee03f5971(), color);
                if (style.__n4e07408562bedb8b60ce05c1() && cells.Count > 0)
                {
                    string format = index < cells.Count ? ((CellValue3)cells[index]).__nd4735e3a265e16eee03f5971() : "";
                    bool linked = index < cells.Count && ((CellValue3)cells[index]).__n6b86b273ff34fce19d6b804e();
                    text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), series.ozh[index], format, linked);
                    color = TextFormatter.bbja(series.ozh[index], format, color);
                }
            }

            // The text and colour are worked out before this test, yet a skipped index draws
            // nothing. With an interval of 2, only indexes 0, 2, 4 and so on are labelled.
            if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.Series || index % series.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            RectangleF labelBounds = RectangleF.Empty;
            TextAlignment horizontal = TextAlignment.Center;
            TextAlignment vertical = TextAlignment.Center;
            // This is the middle of slot i, e.g. 0 + 0·100 + 50 = 50 for the first slot.
            float centerX = points[0].X + i * stepX + stepX / 2f;

            // In this branch labels go below or beside the line with Top alignment. The else-if
            // branch mirrors it above the line with Bottom alignment.
            if (model.__n59e19706d51d39f66711c265() >= 0)
            {
                if (points[0].Y == points[1].Y)
                {
                    labelBounds.X = centerX - series.oze / 2f;
                    labelBounds.Y = points[0].Y + spacing;
                    vertical = TextAlignment.Top;
                    if (!betweenTicks)
                    {
                        // On ticks the label moves back half a step so that it is centred on the
                        // tick rather than the slot; e.g. 50 − 50 puts the first label at 0.
                        labelBounds.X -= stepX / 2f;
                    }
                    labelBounds.Width = series.oze;
                    labelBounds.Height = series.ozd;
                }
                else
                {
                    if (nearlyFlat)
                    {
                        labelBounds.X = centerX - series.oze / 2f;
                        labelBounds.Y = points[0].Y + i * stepY + stepY / 2f;
                        labelBounds.Y += spacing;
                        vertical = TextAlignment.Top;
                        labelBounds.Width = series.oze;
                        labelBounds.Height = series.ozd;
                    }
                    else
                    {
                        // This moves the box sideways so that its half height and the spacing
                        // clear a sloped line. E.g. with height 20, spacing 4 and a 45 degree
                        // slope, 10/1 + 4/0.707 gives about 15.7 pixels.
                        float shift = (float)(series.ozd / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                        // A line running down-right gets its label on the left, right-aligned. The
                        // other quadrants flip the side to keep the label on the same face of the
                        // line.
                        if (stepX > 0f && stepY > 0f)
                        {
                            labelBounds.X = centerX - shift - series.oze;
                            horizontal = TextAlignment.Right;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            labelBounds.X = centerX + shift;
                            horizontal = TextAlignment.Left;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            labelBounds.X = centerX - shift - series.oze;
                            horizontal = TextAlignment.Right;
                        }
                        else
                        {
                            labelBounds.X = centerX + shift;
                            horizontal = TextAlignment.Left;
                        }
                        labelBounds.Y = points[0].Y + i * stepY + stepY / 2f - series.ozd / 2f;
                        labelBounds.Width = series.oze;
                        labelBounds.Height = series.ozd;
                    }
                    if (!betweenTicks)
                    {
                        labelBounds.X -= stepX / 2f;
                        labelBounds.Y -= stepY / 2f;
                    }
                }
            }
            else if (!isFlat && series.__n6f4b6612125fb3a0daecd279() == ValueKind8.Value)
            {
                if (points[0].Y == points[1].Y)
                {
                    labelBounds.X = centerX - series.oze / 2f;
                    labelBounds.Y = points[0].Y - series.ozd - spacing;
                    if (!betweenTicks)
                    {
                        labelBounds.X -= stepX / 2f;
                    }
                    labelBounds.Width = series.oze;
                    labelBounds.Height = series.ozd;
                }
                else
                {
                    if (nearlyFlat)
                    {
                        labelBounds.X = centerX - series.oze / 2f;
                        labelBounds.Y = points[0].Y + i * stepY + stepY / 2f;
                        labelBounds.Y -= spacing;
                        labelBounds.Y -= series.ozd;
                        vertical = TextAlignment.Bottom;
                        labelBounds.Width = series.oze;
                        labelBounds.Height = series.ozd;
                    }
                    else
                    {
                        float shift = (float)(series.ozd / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                        if (stepX > 0f && stepY < 0f)
                        {
                            labelBounds.X = centerX - shift - series.oze;
                            horizontal = TextAlignment.Right;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            labelBounds.X = centerX + shift;
                            horizontal = TextAlignment.Left;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            labelBounds.X = centerX - shift - series.oze;
                            horizontal = TextAlignment.Right;
                        }
                        else
                        {
                            labelBounds.X = centerX + shift;
                            horizontal = TextAlignment.Left;
                        }
                        labelBounds.Y = points[0].Y + i * stepY + stepY / 2f - series.ozd / 2f;
                        labelBounds.Width = series.oze;
                        labelBounds.Height = series.ozd;
                    }
                    if (!betweenTicks)
                    {
                        labelBounds.X -= stepX / 2f;
                        labelBounds.Y -= stepY / 2f;
                    }
                }
            }

            // Only boxes that one of the branches filled with a positive size are drawn, so
            // skipped cases fall through silently.
            if (!labelBounds.IsEmpty && labelBounds.Width > 0f && labelBounds.Height > 0f)
            {
                DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, horizontal, vertical);
            }
        }

        DrawStyledPath(context, series, offset, count);
        model.ahcu().__n44cb730c420480a0477b505a();
        float top = points[0].Y;
        TextAlignment rowAlignment = TextAlignment.Top;

        // Cell rows are drawn only when rows and cells both exist and the axis is not a series
        // axis.
        if (rows == null || rows.Length <= 0 || cells.Count <= 0 || series.__n6f4b6612125fb3a0daecd279() == ValueKind8.Series)
        {
            return;
        }

        IList firstRow = rows[0];
        CellValue3 firstCell = (CellValue3)firstRow[0];
        // The first cell of the first row is formatted and measured as a sample against the full
        // bounds.
        string sample = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), firstCell.__n5feceb66ffc86f38d952786c(), firstCell.__nd4735e3a265e16eee03f5971(), firstCell.__n6b86b273ff34fce19d6b804e());
        TextMeasurer.msy(series.pab().__n5feceb66ffc86f38d952786c(), sample, 0, style.__n5feceb66ffc86f38d952786c(), new SizeF((float)bounds.Width, (float)bounds.Height), TextAlignment.Center, TextAlignment.Center);

        // Rows start from the segment's right end when reversed and from its left end otherwise.
        float left = series.__n44cb730c420480a0477b505a() ? points[1].X : points[0].X;
        // E.g. top 300, 3 rows, spacing 4 and ozc 20 gives 300 + 16 + 20 = 336.
        float rowsTop = top + spacing * (rows.Length + 1) + series.ozc;
        // Rows are only laid out beneath a horizontal segment; sloped lines stop here.
        if (points[0].Y != points[1].Y)
        {
            return;
        }
        DrawColumnRows(context, rows, left, rowsTop, spacing, false, series, (double)stepX, style, rowAlignment, top, bounds, clip);
    }
}
