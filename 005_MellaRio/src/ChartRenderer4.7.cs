internal partial struct ChartRenderer4 {

    /// <summary>
    /// Draws a horizontal stub of length pap() at (x, y) with pen pae(), to the right of x, to the
    /// left of x, or both. The border style picks the side, and the mirrored flag and the source
    /// element's ozk flag each flip the choice. If the style is none of the three handled cases,
    /// nothing is drawn.
    /// </summary>
    private static void RenderRun(RenderContext2 context, ChartSeries2 series, bool mirrored, float x, float y, System.Drawing.Rectangle bounds) {
        ChartSeries2 source = SelectSourceElement(series);
        bool drawForward = false;
        bool drawBackward = false;
        switch (series.__n4523540f1504cd17100c4835()) {
            case BorderStyle8.Cross:
                drawForward = true;
                drawBackward = true;
                break;
            // Inside: forward by default, backward when mirrored, and ozk inverts that again. For
            // example, mirrored with ozk set gives forward only.
            case BorderStyle8.Inside:
                drawForward = true;
                if (mirrored) {
                    drawForward = false;
                    drawBackward = true;
                }
                if (source.ozk) {
                    if (mirrored) {
                        drawForward = true;
                        drawBackward = false;
                    } else {
                        drawForward = false;
                        drawBackward = true;
                    }
                }
                break;
            // Outside is the mirror image of Inside: backward by default, forward when mirrored,
            // inverted again by ozk.
            case BorderStyle8.Outside:
                drawBackward = true;
                if (mirrored) {
                    drawForward = true;
                    drawBackward = false;
                }
                if (source.ozk) {
                    if (mirrored) {
                        drawForward = false;
                        drawBackward = true;
                    } else {
                        drawForward = true;
                        drawBackward = false;
                    }
                }
                break;
        }
        // A forward stub spans x to x + pap() and a backward stub spans x - pap() to x, so Cross
        // draws one line of twice that length centred on x.
        if (drawForward) {
            LineRenderer.DrawLine(context, x, y, x + series.pap(), y, series.pae());
        }
        if (drawBackward) {
            LineRenderer.DrawLine(context, x - series.pap(), y, x, y, series.pae());
        }
    }

    /// <summary>
    /// Draws a vertical axis at axisX across bounds, then places a label and a major tick for each
    /// value in ozh, then walks minor ticks from last using RenderRun. Positions are scaled by
    /// unitHeight, the pixels per unit between first and last.
    /// </summary>
    private static void RenderBlock(RenderContext2 context, ChartSeries2 series, bool mirrored, float axisX, System.Drawing.Rectangle bounds) {
        System.Collections.ArrayList values = series.ozh;
        ChartModel4 model = series.pab();
        LineRenderer.DrawLine(context, axisX, bounds.Y, axisX, bounds.Bottom, series.pae());
        float labelX = 0f;
        float labelGap = series.pah().hni();
        TextAlignment alignment = TextAlignment.Right;
        if (series.ozi == 1) {
            labelX = bounds.X - series.ozb - labelGap;
        } else if (series.ozi == 2) {
            labelX = bounds.Right + labelGap;
            alignment = TextAlignment.Left;
        } else if (series.ozi == 3) {
            if (mirrored) {
                labelX = axisX + labelGap;
                alignment = TextAlignment.Left;
            } else {
                labelX = axisX - labelGap - series.ozb;
            }
        }
        TextStyle style = series.pah();
        System.Collections.ArrayList cells;
        System.Collections.ArrayList[] cellGroups;
        bool useCells;
        // A non-zero pac() selects the second group of cell lists and its flag from ahcs();
        // otherwise the first group is used.
        if (series.pac() != 0) {
            cells = model.ahcs().arym();
            cellGroups = model.ahcs().aryp();
            useCells = model.ahcs().aryg;
        } else {
            cells = model.ahcs().aryk();
            cellGroups = model.ahcs().aryo();
            useCells = model.ahcs().aryf;
        }
        bool hasCells = false;
        // Cell overrides apply only when the cell list is non-empty and either the style flag is
        // set or cellGroups has entries.
        if (style.__n4e07408562bedb8b60ce05c1() && cells.Count > 0) {
            hasCells = true;
        }
        if (cellGroups != null && cellGroups.Length > 0 && cells.Count > 0) {
            hasCells = true;
        }
        int unitCount;
        int first = (int)series.__nb17ef6d19c7a5b1ee83b907c();
        int last = (int)series.__nf5ca38f748a1d6eaf726b8a4();
        AxisScale2 scale = series.__nd4735e3a265e16eee03f5971();
        // In this branch the unit count includes both ends. For a difference of 4 it is 5, so a
        // 200-pixel-high bounds gives unitHeight 40. In the other branch the same difference gives
        // 4 units (50 pixels each), and a zero difference is raised to 1 so the division below
        // never divides by zero.
        if (model.__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a()) {
            unitCount = GetDateDifference(scale, first, last, series.pab().__n7a61b53701befdae0eeeffae()) + 1;
        } else {
            unitCount = GetDateDifference(scale, first, last, series.pab().__n7a61b53701befdae0eeeffae());
            if (unitCount == 0) {
                unitCount = 1;
            }
        }
        double unitHeight = (double)bounds.Height / (double)unitCount;
        float labelY = 0f;
        float tickY;
        // This flag sets the drawing direction. When true, positions run down from the top edge;
        // when false, they run up from the bottom edge.
        if (series.__n44cb730c420480a0477b505a()) {
            tickY = bounds.Y;
        } else {
            tickY = bounds.Y + bounds.Height;
        }
        for (int index = 0; index < values.Count; index++) {
            int value = int.Parse(series.ozh[index].ToString());
            // The label offset is the value's distance to last in units, times unitHeight.
            int offset = GetDateDifference(scale, value, last, series.pab().__n7a61b53701befdae0eeeffae());
            float labelOffset = (float)(unitHeight * offset);
            // step is the height of one major interval starting at value, found by adding that
            // interval with AddDateInterval and measuring it back. tickY moves by this amount on
            // each iteration.
            float step = (float)(unitHeight * GetDateDifference(scale, AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)series.__n8527a891e224136950ff32ca(), value, series.pab().__n7a61b53701befdae0eeeffae()), value, series.pab().__n7a61b53701befdae0eeeffae()));
            // Shifting by half a unit centres the label inside its unit slot rather than on its
            // boundary.
            if (series.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a()) {
                labelOffset += (float)(unitHeight / 2d);
            }
            if (series.__n44cb730c420480a0477b505a()) {
                tickY += step;
                labelY = bounds.Y + labelOffset;
            } else {
                tickY -= step;
                labelY = bounds.Y + bounds.Height - labelOffset;
            }
            // Subtracting half the label height ozc centres the label box vertically on labelY.
            labelY -= series.ozc / 2f;
            if (series.ozi != 0 && index % series.__n535fa30d7e25dd8a49f15367() == 0) {
                System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
                string text = FormatCellValue(series, series.ozh[index]);
                color = TextFormatter.bbja(series.ozh[index], style.__nd4735e3a265e16eee03f5971(), color);
                // The first cell whose converted key equals the value replaces the label text and
                // colour; later matches are ignored because of the break.
                if (hasCells && useCells) {
                    foreach (CellValue3 cell in cells) {
                        if (AxisTickCalculator.ConvertToInt(cell.__n5feceb66ffc86f38d952786c(), model.__n7a61b53701befdae0eeeffae()) == System.Convert.ToInt32(series.ozh[index])) {
                            string cellText = cell.__nd4735e3a265e16eee03f5971();
                            bool cellFlag = cell.__n6b86b273ff34fce19d6b804e();
                            text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), series.ozh[index], cellText, cellFlag);
                            color = TextFormatter.bbja(series.ozh[index], cellText, color);
                            break;
                        }
                    }
                }
                System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(labelX, labelY, series.ozb, series.ozc);
                DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
            }
            // Major ticks are drawn only on every n-th value, and only when tickY is still within
            // the vertical range of bounds.
            if (index % series.__nb7a56873cd771f2c446d369b() == 0 && tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height) {
                DrawSegment(context, series, mirrored, axisX, tickY);
            }
        }
        float minorY;
        if (series.__n44cb730c420480a0477b505a()) {
            minorY = bounds.Y;
        } else {
            minorY = bounds.Y + bounds.Height;
        }
        // Minor ticks start from last at the same edge as before. limit is the first major
        // boundary one major interval beyond last.
        int current = last;
        int limit = AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)series.__n8527a891e224136950ff32ca(), last, series.pab().__n7a61b53701befdae0eeeffae());
        do {
            bool draw = true;
            int next = AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__n9400f1b21cb527d7fa3d3eab(), (int)series.__n4ec9599fc203d176a301536c(), current, series.pab().__n7a61b53701befdae0eeeffae());
            // A minor position that lands exactly on the major boundary is not drawn, and limit
            // moves on one major interval. The next check also moves limit forward whenever next
            // has reached or passed it.
            if (next == limit) {
                draw = false;
                limit = AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)series.__n8527a891e224136950ff32ca(), limit, series.pab().__n7a61b53701befdae0eeeffae());
            }
            if (next >= limit) {
                limit = AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)series.__n8527a891e224136950ff32ca(), limit, series.pab().__n7a61b53701befdae0eeeffae());
            }
            float delta = (float)(unitHeight * GetDateDifference(scale, next, current, series.pab().__n7a61b53701befdae0eeeffae()));
            // A zero step would never move minorY out of bounds, so the loop stops here instead.
            if (delta == 0f) {
                break;
            }
            if (series.__n44cb730c420480a0477b505a()) {
                minorY += delta;
            } else {
                minorY -= delta;
            }
            // RenderRun draws the minor stub at the new height. The loop ends as soon as minorY
            // leaves the vertical range of bounds.
            if (draw && minorY >= bounds.Y && minorY <= bounds.Y + bounds.Height) {
                RenderRun(context, series, mirrored, axisX, minorY, bounds);
            }
            current = next;
        } while (minorY >= bounds.Y && minorY <= bounds.Y + bounds.Height);
    }

}
