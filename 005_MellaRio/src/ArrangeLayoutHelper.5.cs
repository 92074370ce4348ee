internal partial class ArrangeLayoutHelper
{
    /// <summary>
    /// Walks each series from context.ahbh() and sets its colors from the palette chosen by the
    /// series' boolean flag (the __n0b918943df0962bc7a1824c0 call). It then repeats the same line
    /// and fill rules for each data point, using either per-point palette slots or the series' own
    /// colors.
    /// </summary>
    internal static void RenderPixels(LayoutContext context)
    {
        // ahbo runs only when the context's alignment value is Solid, and before the loop, so
        // whatever it does is in place before any color is assigned.
        if (context.ahbi().agyp().__n4b227777d4dd1fc61c6f884f() == AlignmentMode2.Solid)
        {
            context.ahbo();
        }

        SeriesCollection listChar = context.ahbh();
        for (int i = 0; i < listChar.Count; i++)
        {
            ChartData run = listChar.arxa(i);
            int colorIndex = run.__n5f9c4ab08cac7457e9111a30();
            TokenKind kind = run.__n8527a891e224136950ff32ca();
            bool applyFill = run.mvb();
            System.Drawing.Color seriesColor = context.__n7902699be42c8a8e46fbbb45(run.__n0b918943df0962bc7a1824c0()).umz(colorIndex);
            // The line color uses the same palette slot as the series color when the flag is true,
            // and a slot 8 higher when it is false. For example, colorIndex 2 gives series slot 2
            // and line slot 10.
            int lineColorIndex = colorIndex;
            if (!run.__n0b918943df0962bc7a1824c0())
            {
                lineColorIndex += 8;
            }
            System.Drawing.Color lineColor = context.__n7902699be42c8a8e46fbbb45(run.__n0b918943df0962bc7a1824c0()).umz(lineColorIndex);
            // Marker and fill colors reuse the line color, not the series color.
            System.Drawing.Color markerColor = lineColor;
            run.mul().__n5feceb66ffc86f38d952786c(seriesColor);

            // Flag true means a black fill foreground and a forced Solid mode. Flag false means
            // the fill colors follow the existing fill mode.
            if (run.__n0b918943df0962bc7a1824c0())
            {
                // The series line is recolored only if its mode is Solid, or if the other boolean
                // getter is true and the mode is not None. This is the same test IsLineVisible
                // applies to points. The kind must also be one of the six outline kinds.
                if ((run.muk().__nd4735e3a265e16eee03f5971() == AlignmentMode2.Solid
                        || (run.muk().__n4b227777d4dd1fc61c6f884f() && run.muk().__nd4735e3a265e16eee03f5971() != AlignmentMode2.None))
                    && IsOutlineKind(kind))
                {
                    run.muk().ayjk(lineColor);
                }

                if (applyFill)
                {
                    // A fill whose mode is None keeps its colors, but ColorMode.Solid is passed
                    // afterwards whatever the earlier mode was.
                    if (run.mum().__n4e07408562bedb8b60ce05c1() != ColorMode.None)
                    {
                        run.mum().kjo().ayjk(System.Drawing.Color.Black);
                        run.mum().kjn().__n5feceb66ffc86f38d952786c(markerColor);
                    }
                    run.mum().__n5feceb66ffc86f38d952786c(ColorMode.Solid);
                }
            }
            else
            {
                // This branch checks kind against the wider twelve-kind list rather than the six
                // outline kinds.
                if ((run.muk().__nd4735e3a265e16eee03f5971() == AlignmentMode2.Solid
                        || (run.muk().__n4b227777d4dd1fc61c6f884f() && run.muk().__nd4735e3a265e16eee03f5971() != AlignmentMode2.None))
                    && IsSeriesFilledKind(kind))
                {
                    run.muk().ayjk(lineColor);
                }

                if (applyFill)
                {
                    ColorMode fillMode = run.mum().__n4e07408562bedb8b60ce05c1();
                    // With an Automatic fill, the back color is left Empty for muted palette
                    // slots. For example, colorIndex 12 gives 12 % 9 = 3, which is muted, so the
                    // color is Empty. colorIndex 10 gives slot 1, so it gets markerColor.
                    if (fillMode == ColorMode.Automatic)
                    {
                        run.mum().kjo().ayjk(markerColor);
                        run.mum().kjn().__n5feceb66ffc86f38d952786c(IsMutedSlot(colorIndex) ? System.Drawing.Color.Empty : markerColor);
                    }
                    else if (fillMode != ColorMode.None)
                    {
                        run.mum().kjo().ayjk(markerColor);
                        // Gradient, texture, picture, tiled picture and pattern fills get an Empty
                        // back color. Any other mode except None gets markerColor.
                        run.mum().kjn().__n5feceb66ffc86f38d952786c(IsImageFill(fillMode) ? System.Drawing.Color.Empty : markerColor);
                    }
                    // The mode is read again after the color calls. If it is still Automatic, it
                    // is replaced with the result of BorderPainter.mry for this series and
                    // colorIndex.
                    if (run.mum().__n4e07408562bedb8b60ce05c1() == ColorMode.Automatic)
                    {
                        run.mum().__n5feceb66ffc86f38d952786c(BorderPainter.mry(run, colorIndex));
                    }
                }
            }

            // The kind is re-read from the series here. It is the same call that produced kind
            // above.
            bool usesPointColors = IsPointColorKind(run.__n8527a891e224136950ff32ca());
            SliceCollection range = run.muo();
            for (int num = 0; num < range.Count; num++)
            {
                // Null entries in the slice collection are skipped. pointColorIndex is the point's
                // position, so palette slots follow point order.
                DataPoint2 worksheet = range.owb(num);
                int pointColorIndex = num;
                if (worksheet == null)
                {
                    continue;
                }

                // Per-point colors apply when the series' __nb17ef6d19c7a5b1ee83b907c flag is true
                // and either the kind is a point-color kind or the chart has exactly one series.
                // For example, a lone series with three points and a false palette flag gets point
                // slots 0, 1, 2 and line slots 8, 9, 10. Otherwise every point copies the series
                // colors in the else branch.
                if (run.__nb17ef6d19c7a5b1ee83b907c() && (usesPointColors || listChar.Count == 1))
                {
                    System.Drawing.Color pointColor = context.__n7902699be42c8a8e46fbbb45(run.__n0b918943df0962bc7a1824c0()).umz(pointColorIndex);
                    int pointLineColorIndex = pointColorIndex;
                    if (!run.__n0b918943df0962bc7a1824c0())
                    {
                        pointLineColorIndex += 8;
                    }
                    System.Drawing.Color pointLineColor = context.__n7902699be42c8a8e46fbbb45(run.__n0b918943df0962bc7a1824c0()).umz(pointLineColorIndex);
                    System.Drawing.Color pointMarkerColor = pointLineColor;
                    worksheet.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(pointColor);

                    if (run.__n0b918943df0962bc7a1824c0())
                    {
                        // Visibility is tested on the point's own line, not the series line, so a
                        // point can be recolored even when the series line was not.
                        if (IsLineVisible(worksheet) && IsOutlineKind(kind))
                        {
                            worksheet.ydf().ayjk(pointLineColor);
                        }

                        if (applyFill)
                        {
                            if (worksheet.ydd().__n4e07408562bedb8b60ce05c1() != ColorMode.None)
                            {
                                worksheet.ydd().kjo().ayjk(System.Drawing.Color.Black);
                                worksheet.ydd().kjn().__n5feceb66ffc86f38d952786c(pointMarkerColor);
                            }
                            worksheet.ydd().__n5feceb66ffc86f38d952786c(ColorMode.Solid);
                        }
                    }
                    else
                    {
                        // Points check against the fourteen-kind list, which adds Equal and
                        // Semicolon to the series list.
                        if (IsLineVisible(worksheet) && IsPointFilledKind(kind))
                        {
                            worksheet.ydf().ayjk(pointLineColor);
                        }

                        if (applyFill)
                        {
                            ColorMode fillMode = worksheet.ydd().__n4e07408562bedb8b60ce05c1();
                            if (fillMode == ColorMode.Automatic)
                            {
                                worksheet.ydd().kjo().ayjk(pointMarkerColor);
                                // The muted-slot test uses the point index here. In the
                                // series-color branch below it uses colorIndex.
                                worksheet.ydd().kjn().__n5feceb66ffc86f38d952786c(IsMutedSlot(pointColorIndex) ? System.Drawing.Color.Empty : pointMarkerColor);
                            }
                            else if (fillMode != ColorMode.None)
                            {
                                worksheet.ydd().kjo().ayjk(pointMarkerColor);
                                worksheet.ydd().kjn().__n5feceb66ffc86f38d952786c(IsImageFill(fillMode) ? System.Drawing.Color.Empty : pointMarkerColor);
                            }
                            if (worksheet.ydd().__n4e07408562bedb8b60ce05c1() == ColorMode.Automatic)
                            {
                                // The Automatic replacement is computed per point index, so each
                                // point can get a different result.
                                worksheet.ydd().__n5feceb66ffc86f38d952786c(BorderPainter.mry(run, pointColorIndex));
                            }
                        }
                    }
                }
                else
                {
                    // Points in this branch get exactly the colors and rules of the series pass,
                    // including the colorIndex-based muted test and the BorderPainter.mry
                    // argument.
                    worksheet.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(seriesColor);

                    if (run.__n0b918943df0962bc7a1824c0())
                    {
                        if (IsLineVisible(worksheet) && IsOutlineKind(kind))
                        {
                            worksheet.ydf().ayjk(lineColor);
                        }

                        if (applyFill)
                        {
                            if (worksheet.ydd().__n4e07408562bedb8b60ce05c1() != ColorMode.None)
                            {
                                worksheet.ydd().kjo().ayjk(System.Drawing.Color.Black);
                                worksheet.ydd().kjn().__n5feceb66ffc86f38d952786c(markerColor);
                            }
                            worksheet.ydd().__n5feceb66ffc86f38d952786c(ColorMode.Solid);
                        }
                    }
                    else
                    {
                        if (IsLineVisible(worksheet) && IsPointFilledKind(kind))
                        {
                            worksheet.ydf().ayjk(lineColor);
                        }

                        if (applyFill)
                        {
                            ColorMode fillMode = worksheet.ydd().__n4e07408562bedb8b60ce05c1();
                            if (fillMode == ColorMode.Automatic)
                            {
                                worksheet.ydd().kjo().ayjk(markerColor);
                                worksheet.ydd().kjn().__n5feceb66ffc86f38d952786c(IsMutedSlot(colorIndex) ? System.Drawing.Color.Empty : markerColor);
                            }
                            else if (fillMode != ColorMode.None)
                            {
                                worksheet.ydd().kjo().ayjk(markerColor);
                                worksheet.ydd().kjn().__n5feceb66ffc86f38d952786c(IsImageFill(fillMode) ? System.Drawing.Color.Empty : markerColor);
                            }
                            if (worksheet.ydd().__n4e07408562bedb8b60ce05c1() == ColorMode.Automatic)
                            {
                                worksheet.ydd().__n5feceb66ffc86f38d952786c(BorderPainter.mry(run, colorIndex));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A point line counts as visible when its mode is Solid, or when the other boolean getter is
    /// true and the mode is not None.
    /// </summary>
    private static bool IsLineVisible(DataPoint2 worksheet)
    {
        return worksheet.ydf().__nd4735e3a265e16eee03f5971() == AlignmentMode2.Solid
            || (worksheet.ydf().__n4b227777d4dd1fc61c6f884f() && worksheet.ydf().__nd4735e3a265e16eee03f5971() != AlignmentMode2.None);
    }

    /// <summary>
    /// The palette repeats every 9 slots. Slots 3, 4, 6, 7 and 8 are muted, and 0, 1, 2 and 5 are
    /// not. A negative index gives a negative remainder in C#, so it never matches and returns
    /// false.
    /// </summary>
    private static bool IsMutedSlot(int index)
    {
        int slot = index % 9;
        return slot == 3 || slot == 4 || slot == 6 || slot == 7 || slot == 8;
    }

    /// <summary>
    /// These five modes are the ones the callers treat as needing an Empty back color.
    /// </summary>
    private static bool IsImageFill(ColorMode mode)
    {
        return mode == ColorMode.Gradient
            || mode == ColorMode.Texture
            || mode == ColorMode.Picture
            || mode == ColorMode.PictureTile
            || mode == ColorMode.Pattern;
    }

    /// <summary>
    /// All six kinds here also appear in both filled-kind lists, so anything that passes this test
    /// passes the others too.
    /// </summary>
    private static bool IsOutlineKind(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Percent:
            case TokenKind.Ampersand:
            case TokenKind.Apostrophe:
            case TokenKind.Greater:
            case TokenKind.At:
            case TokenKind.Digit9:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Used only for the series line when the palette flag is false. Its twelve kinds are a subset
    /// of the point list.
    /// </summary>
    private static bool IsSeriesFilledKind(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Percent:
            case TokenKind.Apostrophe:
            case TokenKind.Asterisk:
            case TokenKind.Ampersand:
            case TokenKind.CloseParen:
            case TokenKind.OpenParen:
            case TokenKind.Less:
            case TokenKind.Question:
            case TokenKind.Greater:
            case TokenKind.At:
            case TokenKind.Digit9:
            case TokenKind.Colon:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Same as the series list plus Equal and Semicolon. Those two kinds recolor point lines but
    /// never series lines.
    /// </summary>
    private static bool IsPointFilledKind(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Percent:
            case TokenKind.Apostrophe:
            case TokenKind.Asterisk:
            case TokenKind.Ampersand:
            case TokenKind.CloseParen:
            case TokenKind.OpenParen:
            case TokenKind.Less:
            case TokenKind.Equal:
            case TokenKind.Greater:
            case TokenKind.Question:
            case TokenKind.At:
            case TokenKind.Digit9:
            case TokenKind.Semicolon:
            case TokenKind.Colon:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// None of these eight kinds appears in the three lists above. So when per-point colors apply
    /// because of this list, the point line is never recolored; only the point color and fill
    /// change.
    /// </summary>
    private static bool IsPointColorKind(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Comma:
            case TokenKind.Minus:
            case TokenKind.Digit0:
            case TokenKind.Digit1:
            case TokenKind.Slash:
            case TokenKind.Period:
            case TokenKind.Hash:
            case TokenKind.Dollar:
                return true;
            default:
                return false;
        }
    }
}
