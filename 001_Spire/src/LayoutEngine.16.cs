/*
 * Draws an axis segment and its item labels spread evenly along it. PathBuilder2.pyq supplies the
 * two endpoints. A pixel offset is derived from values on mse() and used to draw a shifted copy of
 * the line and, in Offset mode, to move the endpoints. The segment is then split into equal steps,
 * and each entry of axis.twm gets at most one label rectangle, whose side and alignment follow the
 * line's slope and the sign of __n5f9c4ab08cac7457e9111a30(). RenderPath receives the same offset
 * at the end.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    private static void DrawLabelsAlongPath(RenderContext context, AxisRange axis)
    {
        ChartModel2 chartData = axis.txb();
        chartData.msh();
        PointF[] points = PathBuilder2.pyq(chartData);
        // isFlat is true when the two compared mse() values are equal. Below, it only blocks the
        // upper-side placement used in Offset mode.
        bool isFlat = false;
        if (chartData.mse().__nf5ca38f748a1d6eaf726b8a4() == chartData.mse().__n785f3ec7eb32f30b90cd0fcf())
            isFlat = true;

        double span;
        if (chartData.mse().__n2c624232cdd221771294dfbb())
            span = chartData.mse().__nb17ef6d19c7a5b1ee83b907c() - chartData.mse().__n785f3ec7eb32f30b90cd0fcf();
        else
            span = chartData.mse().__n785f3ec7eb32f30b90cd0fcf() - chartData.mse().__nf5ca38f748a1d6eaf726b8a4();
        int offset = (int)(span / (chartData.mse().__nb17ef6d19c7a5b1ee83b907c() - chartData.mse().__nf5ca38f748a1d6eaf726b8a4()) * chartData.msh().flv());

        // Both segments can be drawn: the shifted one whenever offset is nonzero, and the
        // unshifted one whenever the sign value is not negative.
        if (offset != 0)
            StrokeDrawing.DrawSegment(context, points[0].X, points[0].Y - offset, points[1].X, points[1].Y - offset, axis.txd());
        if (chartData.__n5f9c4ab08cac7457e9111a30() >= 0)
            StrokeDrawing.DrawSegment(context, points[0].X, points[0].Y, points[1].X, points[1].Y, axis.txd());
        // Moving the endpoints here makes every label position computed below follow the shifted
        // line.
        if (axis.__n6f4b6612125fb3a0daecd279() == QuadKind.Offset)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
        }

        chartData.msc();
        TextFormat textFormat = axis.__ne7f6c011776e8db7cd330b54();
        ArrayList labelEntries = chartData.msc().rdr();
        float labelGap = axis.__ne7f6c011776e8db7cd330b54().GetAlphaLevel();

        // A vertical segment would divide by zero inside Atan, so it gets a right angle directly.
        // Abs keeps angle within 0..π/2, and the direction is recovered later from the signs of
        // stepX and stepY. Example: (0,0) to (100,-100) gives 45 degrees.
        double angle;
        if (points[1].X == points[0].X)
            angle = Math.PI / 2;
        else
            angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        int angleDegrees = GeometryHelper.RoundToInt(180d * angle / Math.PI);
        // At or below GeometryHelper.PixelMargin degrees, the line counts as near horizontal, so
        // labels are stacked above or below it rather than beside it.
        bool isShallow = angleDegrees <= GeometryHelper.PixelMargin;

        int rangeEnd = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
        int rangeStart = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
        CropMode cropMode = axis.__n624b60c58c9d8bfb6ff1886c();
        bool isBetween = axis.__n5feceb66ffc86f38d952786c() || chartData.__n624b60c58c9d8bfb6ff1886c();

        // In between mode there is one more division than the difference, so each label centers in
        // its own slot. Otherwise labels sit on the division marks, and zero is raised to one so
        // the step division below never divides by zero. Example: a difference of 4 gives 5 slots
        // in between mode and 4 otherwise.
        int divisions;
        if (isBetween)
        {
            divisions = GetDateDifference(cropMode, rangeEnd, rangeStart, axis.txb().__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            divisions = GetDateDifference(cropMode, rangeEnd, rangeStart, axis.txb().__n9f14025af0065b30e47e23eb());
            if (divisions == 0)
                divisions = 1;
        }

        // The steps are signed, so they carry the segment's direction, which the sign tests below
        // rely on.
        float stepX = (float)(points[1].X - points[0].X) / divisions;
        float stepY = (float)(points[1].Y - points[0].Y) / divisions;
        ArrayList items = axis.twm;

        for (int index = 0; index < items.Count; index++)
        {
            // When reversed, items are read back to front while index still sets the position, so
            // the first slot shows the last item.
            int itemIndex = index;
            if (axis.__n2c624232cdd221771294dfbb())
                itemIndex = items.Count - 1 - index;

            object value = axis.twm[itemIndex];
            Color color = textFormat.ForeColor();
            string text = FormatCellValue(axis, value);
            color = TextLayoutHelper.ParseColorOrDefault(value, textFormat.Caption(), color);

            // The first LabelEntry whose usd result equals the value converted to Int32 overrides
            // both text and color. Convert.ToInt32 throws if the value cannot be converted.
            if (textFormat.__n4e07408562bedb8b60ce05c1() && chartData.msc().rdm)
            {
                foreach (LabelEntry entry in labelEntries)
                {
                    if (ListHelper.usd(entry.__n5feceb66ffc86f38d952786c(), chartData.__n9f14025af0065b30e47e23eb()) != Convert.ToInt32(value))
                        continue;
                    string entryCaption = entry.__nd4735e3a265e16eee03f5971();
                    bool entryFlag = entry.__n6b86b273ff34fce19d6b804e();
                    text = TextLayoutHelper.FormatValue(value, entryCaption, entryFlag);
                    color = TextLayoutHelper.ParseColorOrDefault(value, entryCaption, color);
                    break;
                }
            }

            // Hidden mode still formats the text but draws nothing for the item.
            if (axis.__n6f4b6612125fb3a0daecd279() == QuadKind.Hidden)
                continue;

            RectangleF bounds = RectangleF.Empty;
            TextAlignment horizontalAlignment = TextAlignment.Center;
            TextAlignment verticalAlignment = TextAlignment.Center;

            if (chartData.__n5f9c4ab08cac7457e9111a30() < 0)
            {
                if (chartData.__n5f9c4ab08cac7457e9111a30() < 0 && !isFlat && axis.__n6f4b6612125fb3a0daecd279() == QuadKind.Offset)
                {
                    if (points[0].Y == points[1].Y)
                    {
                        // Example: points[0].X of 0, stepX of 50, twg of 40 and index 1 give
                        // 0+50+25-20 = 55, so the label centers at 75, the middle of the second
                        // slot. Without between mode, subtracting 25 centers it on the mark at 50.
                        bounds.X = points[0].X + index * stepX + stepX / 2f - axis.twg / 2f;
                        bounds.Y = points[0].Y - axis.twh - labelGap;
                        if (!isBetween)
                            bounds.X -= stepX / 2f;
                        bounds.Width = axis.twg;
                        bounds.Height = axis.twh;
                    }
                    else if (isShallow)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f - axis.twg / 2f;
                        bounds.Y = points[0].Y + index * stepY + stepY / 2f;
                        bounds.Y -= labelGap;
                        bounds.Y -= axis.twh;
                        verticalAlignment = TextAlignment.Bottom;
                        bounds.Width = axis.twg;
                        bounds.Height = axis.twh;
                        if (!isBetween)
                        {
                            bounds.X -= stepX / 2f;
                            bounds.Y -= stepY / 2f;
                        }
                    }
                    else
                    {
                        // shift moves the rectangle sideways so its vertical middle clears the
                        // slanted line by labelGap: half the height over tan(angle), plus the gap
                        // over sin(angle). Example at 45°: a twh of 20 and a gap of 4 give 10 +
                        // 5.66 ≈ 15.66.
                        float shift = (float)(axis.twh / 2f / Math.Tan(angle) + labelGap / Math.Sin(angle));
                        // The four sign cases pick the side of the line. Right-aligned rectangles
                        // end shift pixels left of the step point, and left-aligned ones start
                        // shift pixels right of it.
                        if (stepX > 0f && stepY < 0f)
                        {
                            bounds.X = points[0].X + index * stepX + stepX / 2f - shift - axis.twg;
                            horizontalAlignment = TextAlignment.Right;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
                            horizontalAlignment = TextAlignment.Left;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            bounds.X = points[0].X + index * stepX + stepX / 2f - shift - axis.twg;
                            horizontalAlignment = TextAlignment.Right;
                        }
                        else
                        {
                            bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
                            horizontalAlignment = TextAlignment.Left;
                        }
                        bounds.Y = points[0].Y + index * stepY + stepY / 2f - axis.twh / 2f;
                        bounds.Width = axis.twg;
                        bounds.Height = axis.twh;
                        if (!isBetween)
                        {
                            bounds.X -= stepX / 2f;
                            bounds.Y -= stepY / 2f;
                        }
                    }
                }
            }
            else
            {
                // For a non-negative sign value, labels go below the line with top alignment,
                // mirroring the upper-side branch.
                if (points[0].Y == points[1].Y)
                {
                    bounds.X = points[0].X + index * stepX + stepX / 2f - axis.twg / 2f;
                    bounds.Y = points[0].Y + labelGap;
                    verticalAlignment = TextAlignment.Top;
                    if (!isBetween)
                        bounds.X -= stepX / 2f;
                    bounds.Width = axis.twg;
                    bounds.Height = axis.twh;
                }
                else if (isShallow)
                {
                    bounds.X = points[0].X + index * stepX + stepX / 2f - axis.twg / 2f;
                    bounds.Y = points[0].Y + index * stepY + stepY / 2f;
                    bounds.Y += labelGap;
                    verticalAlignment = TextAlignment.Top;
                    bounds.Width = axis.twg;
                    bounds.Height = axis.twh;
                    if (!isBetween)
                    {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                }
                else
                {
                    // The shift is the same as above, but the sign pairs are swapped, so each
                    // slope direction puts the label on the opposite side from the upper-side
                    // branch.
                    float shift = (float)(axis.twh / 2f / Math.Tan(angle) + labelGap / Math.Sin(angle));
                    if (stepX > 0f && stepY > 0f)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f - shift - axis.twg;
                        horizontalAlignment = TextAlignment.Right;
                    }
                    else if (stepX < 0f && stepY > 0f)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
                        horizontalAlignment = TextAlignment.Left;
                    }
                    else if (stepX < 0f && stepY < 0f)
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f - shift - axis.twg;
                        horizontalAlignment = TextAlignment.Right;
                    }
                    else
                    {
                        bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
                        horizontalAlignment = TextAlignment.Left;
                    }
                    bounds.Y = points[0].Y + index * stepY + stepY / 2f - axis.twh / 2f;
                    bounds.Width = axis.twg;
                    bounds.Height = axis.twh;
                    if (!isBetween)
                    {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                }
            }

            // Rectangle.Round snaps the bounds to whole pixels. Empty or zero-sized bounds are
            // never drawn.
            if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
                DrawRotatedText(context, Rectangle.Round(bounds), text, textFormat.__nef2d127de37b942baad06145(), textFormat.GetDefaultSpacing(), color, horizontalAlignment, verticalAlignment);
        }

        // RenderPath receives the same offset that was used for the shifted segment.
        RenderPath(context, axis, offset);
    }
}
