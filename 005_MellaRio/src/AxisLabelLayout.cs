/*
 * Lays out a chart in one long pass and writes the results back into the model and its parts. It
 * checks the series, splits them into a primary and a secondary group by agxv(), and picks the
 * first series of each group. A working rectangle s starts as the chart bounds inset by
 * EdgeMargin. The title, the alfa block and up to four axis objects (__n3fdba35f04dc8c462986c992
 * and alfd for the primary group, alex and alfe for the secondary) each take space from s in a
 * fixed order, and a table may take more. Ranges, labels and margins are then fitted to what is
 * left. The pass ends by placing the line endpoints of the four objects inside alfc's final inner
 * rectangle.
 */
using System;
using System.Drawing;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Stages must run in this order because each reads state that earlier stages wrote on sheet
    /// and its parts. The method returns with nothing changed when there are no series or the
    /// largest group size is 0. It throws ArgumentException when ayhu reports a problem. alet is
    /// set only on the last line, so it is true only after a pass that got through every stage.
    /// </summary>
    internal static void ArrangeLayout(ChartModel sheet)
    {
        // rcCache is the render context passed to every measuring and layout call below.
        RenderContext2 rcCache = sheet.__n5feceb66ffc86f38d952786c();
        // _cellsCache keeps the full, unpartitioned series list. It is used again when arun makes
        // WriteSeriesCells cover all series, for the primaryFirst fallback and for DrawSeries.
        SeriesCollection2 _cellsCache = sheet.alfb();
        // An empty series collection leaves the sheet untouched.
        if (sheet.alfb().Count == 0)
        {
            return;
        }
        // A second early exit: if the largest group in owu() has size 0, there is nothing to lay
        // out.
        if (LargestGroupSize(sheet.alfb().owu()) == 0)
        {
            return;
        }
        // ayhu returns a message. An empty message lets the pass go on, and any other text becomes
        // the message of the ArgumentException, so validation failures reach the caller as
        // exceptions.
        string error = ayhu(sheet);
        if (error != "")
        {
            throw new ArgumentException(error);
        }

        // Each series goes to exactly one group: LegendPosition.Primary goes to primarySeries, and
        // every other agxv() value goes to secondarySeries.
        SeriesCollection2 primarySeries = new SeriesCollection2(sheet);
        SeriesCollection2 secondarySeries = new SeriesCollection2(sheet);
        foreach (DataSeries series in _cellsCache)
        {
            if (series.agxv() == LegendPosition.Primary)
            {
                primarySeries.own(series);
            }
            else
            {
                secondarySeries.own(series);
            }
        }

        // When this holds, arun is set on both alex and __n3fdba35f04dc8c462986c992. Later it
        // makes the primary WriteSeriesCells use all series, and it makes alex copy its state from
        // __n3fdba35f04dc8c462986c992 instead of being laid out itself.
        if (!sheet.__n96061e92f58e4bdcdee73df3().__n19581e27de7ced00ff1ce50b() && ContainsDigitChar(sheet))
        {
            sheet.alex().arun = true;
            sheet.__n3fdba35f04dc8c462986c992().arun = true;
        }
        ayhv(sheet, primarySeries, secondarySeries);
        ShrinkAll(sheet);
        // owh and owi are only ever set to true here, never reset. Each is set when the matching
        // collection under __n4523540f1504cd17100c4835 is non-empty.
        if (sheet.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c().Count > 0)
        {
            sheet.alfb().owh = true;
        }
        if (sheet.__n4523540f1504cd17100c4835().__n6b86b273ff34fce19d6b804e().Count > 0)
        {
            sheet.alfb().owi = true;
        }
        // Each of the two collections is passed first through AllRowsUnscored and then through
        // AllValid. Both results are handed to own (first collection) or owp (second collection),
        // in that order.
        sheet.alfb().own(AllRowsUnscored(sheet.alfb().__n5feceb66ffc86f38d952786c()));
        sheet.alfb().owp(AllRowsUnscored(sheet.alfb().__n6b86b273ff34fce19d6b804e()));
        sheet.alfb().own(AllValid(sheet.alfb().__n5feceb66ffc86f38d952786c()));
        sheet.alfb().owp(AllValid(sheet.alfb().__n6b86b273ff34fce19d6b804e()));
        if (!sheet.__n96061e92f58e4bdcdee73df3().__n19581e27de7ced00ff1ce50b() && ContainsDigitChar(sheet))
        {
            ayhv(sheet.__n96061e92f58e4bdcdee73df3(), sheet.__ne7f6c011776e8db7cd330b54());
            ayhv(sheet);
        }

        // Each axis pair is pruned with its own group: the primary pair with owm and
        // primarySeries, the secondary pair with owo and secondarySeries.
        ShapeGeometry2.PruneEmptyNodes(sheet.__n3fdba35f04dc8c462986c992(), sheet.alfb().owm(), primarySeries);
        ShapeGeometry2.PruneEmptyNodes(sheet.alex(), sheet.alfb().owo(), secondarySeries);
        DataSeries primaryFirst = primarySeries.Count > 0 ? primarySeries.own(0) : _cellsCache.own(0);
        // secondaryFirst is never null: with no secondary series it stays a fresh DataSeries of
        // kind Kind14, so the kind checks and InterpolateValue calls below can use it
        // unconditionally.
        DataSeries secondaryFirst = new DataSeries(sheet, null, TokenKind.Kind14);
        if (secondarySeries.Count > 0)
        {
            secondaryFirst = (DataSeries)secondarySeries.__n5feceb66ffc86f38d952786c(0);
        }

        ShapeGeometry2.ApplyLogScale(sheet.__n3fdba35f04dc8c462986c992(), sheet.alfd(), primarySeries, primaryFirst);
        ShapeGeometry2.ApplyLogScale(sheet.alex(), sheet.alfe(), secondarySeries, secondaryFirst);
        // These two flags choose the direction of every later step. When true, category extents
        // use X and Width and the __n3fdba35f04dc8c462986c992 line is vertical. When false, X and
        // Y swap roles.
        bool primaryText = IsStringType(primaryFirst.__n4a44dc15364204a80fe80e90());
        bool secondaryText = IsStringType(secondaryFirst.__n4a44dc15364204a80fe80e90());
        ayhv(sheet, primaryText, secondaryText);
        // The result is stored on alfa() and also picks which BorderDrawer.ayhk overload docks the
        // alfa block below.
        bool bordered = BorderDrawer.ayhk(sheet);
        sheet.alfa().ryc = bordered;
        ApplyCellColors(sheet);
        Rectangle chartBounds = sheet.__n7902699be42c8a8e46fbbb45();
        // Example, if EdgeMargin were 5: bounds (0,0,400,300) give s = (5,5,390,290). Every later
        // docking step cuts its space from s.
        Rectangle s = new Rectangle(EdgeMargin + chartBounds.X, EdgeMargin + chartBounds.Y, chartBounds.Width - EdgeMargin * 2, chartBounds.Height - EdgeMargin * 2);

        // The title is measured within 80% of s's width and 50% of its height, so 390x290 gives a
        // 312x145 limit. It is centred on the full sheet width and placed EdgeMargin below the
        // chart top. s then moves down and shrinks by the title height plus ItemSpacing.
        if (sheet.alfg().__n5feceb66ffc86f38d952786c())
        {
            SizeF titleLimit = new SizeF(s.Width * 0.8f, s.Height * 0.5f);
            Size titleSize = sheet.alfg().__n5feceb66ffc86f38d952786c(titleLimit);
            sheet.alfg().albr().hkh.X = (sheet.__nd4735e3a265e16eee03f5971() - titleSize.Width) / 2;
            // The chart bounds are read again after the title has been measured, and that fresh
            // value gives the title's Y.
            chartBounds = sheet.__n7902699be42c8a8e46fbbb45();
            sheet.alfg().albr().hkh.Y = chartBounds.Y + EdgeMargin;
            sheet.alfg().albr().hkh.Size = titleSize;
            s.Y += titleSize.Height + ItemSpacing;
            s.Height -= titleSize.Height + ItemSpacing;
        }

        // When this holds, the alfa block is docked and s is trimmed by ref. A single-group chart
        // whose first series is Kind44 or Kind35, or a bordered chart, uses the series-specific
        // overload. All other cases run PackSpans first and use the general overload.
        if (sheet.__nc6f3ac57944a531490cd3990())
        {
            if (secondarySeries.Count == 0 && (primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Kind44 || primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Kind35 || bordered))
            {
                DataSeries target = primaryFirst;
                // For Kind35 or Kind36, later entries of alfb may replace target. An entry
                // replaces target when its __n4fc82b26aecb47d2868c4efb count is larger than
                // target.agxm()'s count. target is updated inside the loop, so each comparison is
                // against the latest winner. Example, with agxm counts equal to these: counts 3,
                // 5, 4 select the entry with 5. The loop starts at index 1.
                if (primaryFirst.__n8527a891e224136950ff32ca() == TokenKind.Kind35 || primaryFirst.__n8527a891e224136950ff32ca() == TokenKind.Kind36)
                {
                    for (int index = 1; index < sheet.alfb().Count; index++)
                    {
                        if (sheet.alfb().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb() != null
                            && target.agxm() != null
                            && sheet.alfb().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb().Count > target.agxm().Count)
                        {
                            target = sheet.alfb().own(index);
                        }
                    }
                }
                BorderDrawer.ayhk(rcCache, sheet.alfa(), target, ref s);
            }
            else
            {
                PackSpans(sheet);
                BorderDrawer.ayhk(rcCache, sheet.alfa(), ref s);
            }
        }

        // The four objects are docked in this order: __n3fdba35f04dc8c462986c992, alfd, alex,
        // alfe. Each DockToEdge takes its space from s as the previous ones left it, so this order
        // decides how much room each one gets.
        if (sheet.__n3fdba35f04dc8c462986c992().arvj().__n5feceb66ffc86f38d952786c())
        {
            RotateShape(sheet.__n3fdba35f04dc8c462986c992(), primaryText);
            IPaletteEntry valueEntry = sheet.__n3fdba35f04dc8c462986c992().__n5f9c4ab08cac7457e9111a30();
            // The entry value is corrected by alignment. Under Vertical, -1 becomes 90 (-1 + 91).
            // Otherwise -1 becomes 0 and 89 becomes 90 (each + 1). Any other value is left alone.
            if (sheet.__n3fdba35f04dc8c462986c992().aruw() == AlignmentKind5.Vertical)
            {
                if (valueEntry.__n6b86b273ff34fce19d6b804e() == -1)
                {
                    valueEntry.__n5feceb66ffc86f38d952786c(valueEntry.__n6b86b273ff34fce19d6b804e() + 91);
                }
            }
            else if (valueEntry.__n6b86b273ff34fce19d6b804e() == -1 || valueEntry.__n6b86b273ff34fce19d6b804e() == 89)
            {
                valueEntry.__n5feceb66ffc86f38d952786c(valueEntry.__n6b86b273ff34fce19d6b804e() + 1);
            }

            // alfd's entry uses the opposite rule. Under Horizontal, 89 becomes 0. Otherwise 89
            // becomes 90 and -1 becomes 0. The same correction is repeated in the else-if below,
            // so alfd's entry is fixed whichever branch runs.
            IPaletteEntry categoryEntry = sheet.alfd().__n5f9c4ab08cac7457e9111a30();
            if (sheet.alfd().aruw() == AlignmentKind5.Horizontal)
            {
                if (categoryEntry.__n6b86b273ff34fce19d6b804e() == 89)
                {
                    categoryEntry.__n5feceb66ffc86f38d952786c(categoryEntry.__n6b86b273ff34fce19d6b804e() - 89);
                }
            }
            else if (categoryEntry.__n6b86b273ff34fce19d6b804e() == 89 || categoryEntry.__n6b86b273ff34fce19d6b804e() == -1)
            {
                categoryEntry.__n5feceb66ffc86f38d952786c(categoryEntry.__n6b86b273ff34fce19d6b804e() + 1);
            }

            // The measuring limit is 90% of the whole sheet, not of s. Example: an 800x600 sheet
            // gives 720x540.
            SizeF valueLimit = new SizeF(sheet.__nd4735e3a265e16eee03f5971() * 0.9f, sheet.__n4e07408562bedb8b60ce05c1() * 0.9f);
            Size valueSize = sheet.__n3fdba35f04dc8c462986c992().arvj().__n5feceb66ffc86f38d952786c(valueLimit);
            // aruk on __n3fdba35f04dc8c462986c992 is cleared exactly when (alfd's anchor is Fixed)
            // differs from alfd's __n73475cb40a568e8da8a045ce flag. Fixed with the flag false, or
            // non-Fixed with the flag true, clears it. Otherwise aruk keeps its value.
            if (sheet.alfd().__nef2d127de37b942baad06145() == AnchorMode.Fixed)
            {
                if (!sheet.alfd().__n73475cb40a568e8da8a045ce())
                {
                    sheet.__n3fdba35f04dc8c462986c992().aruk = false;
                }
            }
            else if (sheet.alfd().__n73475cb40a568e8da8a045ce())
            {
                sheet.__n3fdba35f04dc8c462986c992().aruk = false;
            }
            DockToEdge(sheet.__n3fdba35f04dc8c462986c992(), ref s, primaryText, valueSize);
        }
        else if (sheet.alfd().arvj().__n5feceb66ffc86f38d952786c())
        {
            IPaletteEntry categoryEntry = sheet.alfd().__n5f9c4ab08cac7457e9111a30();
            if (sheet.alfd().aruw() == AlignmentKind5.Horizontal)
            {
                if (categoryEntry.__n6b86b273ff34fce19d6b804e() == 89)
                {
                    categoryEntry.__n5feceb66ffc86f38d952786c(categoryEntry.__n6b86b273ff34fce19d6b804e() - 89);
                }
            }
            else if (categoryEntry.__n6b86b273ff34fce19d6b804e() == 89 || categoryEntry.__n6b86b273ff34fce19d6b804e() == -1)
            {
                categoryEntry.__n5feceb66ffc86f38d952786c(categoryEntry.__n6b86b273ff34fce19d6b804e() + 1);
            }
        }

        if (sheet.alfd().arvj().__n5feceb66ffc86f38d952786c())
        {
            RotateShape(sheet.alfd(), primaryText);
            SizeF categoryLimit = new SizeF(sheet.__nd4735e3a265e16eee03f5971() * 0.9f, sheet.__n4e07408562bedb8b60ce05c1() * 0.9f);
            Size categorySize = sheet.alfd().arvj().__n5feceb66ffc86f38d952786c(categoryLimit);
            if (sheet.__n3fdba35f04dc8c462986c992().__nef2d127de37b942baad06145() == AnchorMode.Fixed)
            {
                if (!sheet.__n3fdba35f04dc8c462986c992().__n73475cb40a568e8da8a045ce())
                {
                    sheet.alfd().aruk = false;
                }
            }
            else if (sheet.__n3fdba35f04dc8c462986c992().__n73475cb40a568e8da8a045ce())
            {
                sheet.alfd().aruk = false;
            }
            DockToEdge(sheet.alfd(), ref s, primaryText, categorySize);
        }

        // The secondary objects are docked only when a secondary group exists, even if their
        // arvj() check passes.
        if (sheet.alex().arvj().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            RotateShape(sheet.alex(), secondaryText);
            IPaletteEntry secondaryValueEntry = sheet.alex().__n5f9c4ab08cac7457e9111a30();
            if (sheet.alex().aruw() == AlignmentKind5.Vertical)
            {
                if (secondaryValueEntry.__n6b86b273ff34fce19d6b804e() == -1)
                {
                    secondaryValueEntry.__n5feceb66ffc86f38d952786c(secondaryValueEntry.__n6b86b273ff34fce19d6b804e() + 91);
                }
            }
            else if (secondaryValueEntry.__n6b86b273ff34fce19d6b804e() == -1 || secondaryValueEntry.__n6b86b273ff34fce19d6b804e() == 89)
            {
                secondaryValueEntry.__n5feceb66ffc86f38d952786c(secondaryValueEntry.__n6b86b273ff34fce19d6b804e() + 1);
            }
            SizeF secondaryValueLimit = new SizeF(sheet.__nd4735e3a265e16eee03f5971() * 0.9f, sheet.__n4e07408562bedb8b60ce05c1() * 0.9f);
            Size secondaryValueSize = sheet.alex().arvj().__n5feceb66ffc86f38d952786c(secondaryValueLimit);
            // alex's aruk is forced to the opposite of its counterpart: alfd when the two groups
            // differ in text type, otherwise __n3fdba35f04dc8c462986c992.
            if (primaryText != secondaryText)
            {
                sheet.alex().aruk = !sheet.alfd().aruk;
            }
            else
            {
                sheet.alex().aruk = !sheet.__n3fdba35f04dc8c462986c992().aruk;
            }
            DockToEdge(sheet.alex(), ref s, secondaryText, secondaryValueSize);
        }

        // alfe follows the same steps as alex, with alfd's entry rule for the entry value.
        if (sheet.alfe().arvj().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            RotateShape(sheet.alfe(), secondaryText);
            IPaletteEntry secondaryCategoryEntry = sheet.alfe().__n5f9c4ab08cac7457e9111a30();
            if (sheet.alfe().aruw() == AlignmentKind5.Horizontal)
            {
                if (secondaryCategoryEntry.__n6b86b273ff34fce19d6b804e() == 89)
                {
                    secondaryCategoryEntry.__n5feceb66ffc86f38d952786c(secondaryCategoryEntry.__n6b86b273ff34fce19d6b804e() - 89);
                }
            }
            else if (secondaryCategoryEntry.__n6b86b273ff34fce19d6b804e() == 89 || secondaryCategoryEntry.__n6b86b273ff34fce19d6b804e() == -1)
            {
                secondaryCategoryEntry.__n5feceb66ffc86f38d952786c(secondaryCategoryEntry.__n6b86b273ff34fce19d6b804e() + 1);
            }
            SizeF secondaryCategoryLimit = new SizeF(sheet.__nd4735e3a265e16eee03f5971() * 0.9f, sheet.__n4e07408562bedb8b60ce05c1() * 0.9f);
            Size secondaryCategorySize = sheet.alfe().arvj().__n5feceb66ffc86f38d952786c(secondaryCategoryLimit);
            // alfe's counterparts are the reverse of alex's: __n3fdba35f04dc8c462986c992 when the
            // text types differ, alfd when they match.
            if (primaryText != secondaryText)
            {
                sheet.alfe().aruk = !sheet.__n3fdba35f04dc8c462986c992().aruk;
            }
            else
            {
                sheet.alfe().aruk = !sheet.alfd().aruk;
            }
            DockToEdge(sheet.alfe(), ref s, secondaryText, secondaryCategorySize);
        }

        // The alfa block is given the rectangle left after all docking.
        BorderDrawer.ayhk(sheet.alfa(), s);
        // canvas is the full sheet area at the origin and is passed to both FitLabelSize calls.
        Rectangle canvas = new Rectangle(0, 0, sheet.__nd4735e3a265e16eee03f5971(), sheet.__n4e07408562bedb8b60ce05c1());
        // When alfc's __n4fc82b26aecb47d2868c4efb is false, s is replaced by alfc's own stored
        // rectangle instead of the docked one. Negative Y and then negative X offsets are folded
        // back first.
        if (!sheet.alfc().__n4fc82b26aecb47d2868c4efb())
        {
            Rectangle offset = sheet.alfc().__n2c624232cdd221771294dfbb();
            if (offset.Y < 0)
            {
                Segment segment = sheet.alfc();
                int segmentTop = segment.__n5f9c4ab08cac7457e9111a30();
                offset = sheet.alfc().__n2c624232cdd221771294dfbb();
                segment.__n6b86b273ff34fce19d6b804e(segmentTop + offset.Y);
                sheet.alfc().__n6b86b273ff34fce19d6b804e(0);
            }
            offset = sheet.alfc().__n2c624232cdd221771294dfbb();
            if (offset.X < 0)
            {
                Segment segment = sheet.alfc();
                int segmentLeft = segment.__n4b227777d4dd1fc61c6f884f();
                offset = sheet.alfc().__n2c624232cdd221771294dfbb();
                segment.hkv(segmentLeft + offset.X);
                sheet.alfc().__nd4735e3a265e16eee03f5971(0);
            }
            // The right and bottom extents are capped at 4000 by moving the start back. Example:
            // start 3900 with size 300 reaches 4200, so the start becomes 3700.
            if (sheet.alfc().__n4b227777d4dd1fc61c6f884f() + sheet.alfc().__ne7f6c011776e8db7cd330b54() > 4000)
            {
                sheet.alfc().hkv(4000 - sheet.alfc().__ne7f6c011776e8db7cd330b54());
            }
            if (sheet.alfc().__n5f9c4ab08cac7457e9111a30() + sheet.alfc().__n7902699be42c8a8e46fbbb45() > 4000)
            {
                sheet.alfc().__n6b86b273ff34fce19d6b804e(4000 - sheet.alfc().__n7902699be42c8a8e46fbbb45());
            }
            // s is then clipped to the sheet. Example: sheet width 800 with s.X 700 and width 200
            // gives Right 900, so the width becomes 100.
            s.X = sheet.alfc().__nef2d127de37b942baad06145();
            s.Y = sheet.alfc().hlc();
            s.Width = sheet.alfc().hla();
            s.Height = sheet.alfc().hlb();
            if (s.Right > sheet.__nd4735e3a265e16eee03f5971())
            {
                s.Width = sheet.__nd4735e3a265e16eee03f5971() - s.X;
            }
            if (s.Bottom > sheet.__n4e07408562bedb8b60ce05c1())
            {
                s.Height = sheet.__n4e07408562bedb8b60ce05c1() - s.Y;
            }
            // A caption is measured in the first font of __n3fdba35f04dc8c462986c992's
            // __n785f3ec7eb32f30b90cd0fcf. If the gap below s is smaller than its height, s loses
            // the difference. Example: sheet height 600, s.Bottom 590 and caption 16 leave a gap
            // of 10, so s.Height drops by 6.
            int textKey = 3;
            SizeF captionSize = (SizeF)TextMeasurer3.aguf(rcCache, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey), sheet.__n3fdba35f04dc8c462986c992().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c());
            int captionHeight = (int)captionSize.Height;
            if (sheet.__n4e07408562bedb8b60ce05c1() - s.Bottom < captionHeight)
            {
                int overflow = captionHeight - (sheet.__n4e07408562bedb8b60ce05c1() - s.Bottom);
                s.Height -= overflow;
            }
        }

        // s is published to the sheet and to alfc. plotBounds keeps this rectangle as the fixed
        // reference for the margin checks further down.
        sheet.alew(s.X, s.Y, s.Width, s.Height);
        sheet.alfc().hkh = new Rectangle(s.X, s.Y, s.Width, s.Height);
        Rectangle plotBounds = new Rectangle(s.X, s.Y, s.Width, s.Height);
        bool bordersCleared = false;
        bool showTable = CanSkipColumn(sheet.__n3fdba35f04dc8c462986c992()) || IsSeparatorCode(sheet.__n6b51d431df5d7f141cbececc());
        int tableHeight = 0;

        // Table sizing runs only for a non-empty s when __ne29c9c180c6279b0b02abd6a holds. If
        // neither group is text and no table will show, aruj on both value objects is reset to 0
        // and both border styles are set to None.
        if (!ShapeGeometry2.IsEmptyRect(s) && sheet.__ne29c9c180c6279b0b02abd6a())
        {
            ayid(sheet);
            if (!primaryText && !secondaryText && !showTable)
            {
                sheet.__n3fdba35f04dc8c462986c992().aruj = 0;
                sheet.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(BorderStyle8.None);
                sheet.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(BorderStyle8.None);
                sheet.alex().aruj = 0;
                sheet.__n96061e92f58e4bdcdee73df3().__n5feceb66ffc86f38d952786c(BorderStyle8.None);
                sheet.__n96061e92f58e4bdcdee73df3().__n6b86b273ff34fce19d6b804e(BorderStyle8.None);
                bordersCleared = true;
            }
            // The header is measured first. The body height is computed in s minus the header
            // width, and tableHeight is header height plus body height.
            Size tableHeaderSize = CellRenderer2.MeasureCell(rcCache, sheet.alez());
            sheet.alez().ayiu(tableHeaderSize);
            int tableBodyHeight = CellRenderer2.CalculateTotalHeight(rcCache, sheet.alez(), new Rectangle(s.X, s.Y, s.Width - tableHeaderSize.Width, s.Height));
            sheet.alez().__n6b86b273ff34fce19d6b804e(tableBodyHeight);
            tableHeight = tableHeaderSize.Height + tableBodyHeight;
            // There are two modes. In the first, s gives up the header width on the left and
            // tableHeight at the bottom. Example: s (10,10,400,300) with a 50x20 header and body
            // 60 becomes (60,10,350,220), and a shown table starts at Y 230. s then loses ayhr
            // more.
            if (sheet.alfc().__n4fc82b26aecb47d2868c4efb() || !sheet.__n535fa30d7e25dd8a49f15367())
            {
                s.X += tableHeaderSize.Width;
                s.Width -= tableHeaderSize.Width;
                s.Height -= tableHeight;
                if (showTable)
                {
                    sheet.alez().ayio.X = s.X;
                    sheet.alez().ayio.Y = s.Bottom;
                    sheet.alez().ayio.Width = s.Width;
                    s.Height -= ayhr;
                }
            }
            else
            {
                // In the other mode s is kept and the outer box grows instead: alep moves left
                // while aler widens by the header width, and ales grows by tableHeight. A shown
                // table sits ayhr below s.
                sheet.alep -= tableHeaderSize.Width;
                sheet.aler += tableHeaderSize.Width;
                sheet.ales += tableHeight;
                if (showTable)
                {
                    sheet.alez().ayio.Y = s.Bottom + ayhr;
                }
            }
        }

        int primaryGroupSize = LargestGroupSize(primarySeries.owu());
        int secondaryGroupSize = LargestGroupSize(secondarySeries.owu());
        bool boundsFound;
        double rangeStart;
        double rangeEnd;
        // When SequencesMatch holds, one range spans both groups using the scale from
        // PickStartInterval. The range is stored in alen and aleo, alel is set and alem records
        // the scale. Otherwise only the primary bounds are taken, through alfd.
        if (SequencesMatch(sheet, primarySeries.owu(), secondarySeries.owu()))
        {
            AxisScale sharedScale = PickStartInterval(sheet);
            boundsFound = CombineBounds(primarySeries.owu(), secondarySeries.owu(), out rangeStart, out rangeEnd, sharedScale);
            sheet.alen = rangeStart;
            sheet.aleo = rangeEnd;
            sheet.alel = true;
            sheet.alem = sharedScale;
        }
        else
        {
            boundsFound = TryGetBounds(primarySeries.owu(), out rangeStart, out rangeEnd, sheet.alfd());
        }

        // These copies of the range are handed to BuildAxisTicks near the end of the pass.
        double savedEnd = rangeEnd;
        double savedStart = rangeStart;
        // alfd's four flags are captured before any LayoutRows call. When labels do not fit, they
        // are written back before LayoutRows is rerun, and all of them go to DrawSeries.
        bool categoryFlagA = sheet.alfd().__n35135aaa6cc23891b40cb3f3();
        bool categoryFlagB = sheet.alfd().__n624b60c58c9d8bfb6ff1886c();
        bool categoryFlagC = sheet.alfd().__n59e19706d51d39f66711c265();
        bool categoryFlagD = sheet.alfd().__n670671cd97404156226e5079();
        // With a shared range, LayoutRows first lays out whichever object alem is not: alfd when
        // alem is alfd, else alfe. If both first series report agyg(), each group is then laid out
        // on its own bounds and saved with SaveState. Finally PickEndInterval's scale is copied
        // into alem.
        if (sheet.alel)
        {
            if (!ReferenceEquals(sheet.alem, sheet.alfd()))
            {
                LayoutRows(rcCache, sheet.alfe(), rangeEnd, rangeStart, boundsFound, sheet.alfe().arui, secondaryFirst.__n4a44dc15364204a80fe80e90(), s, secondaryText, secondarySeries.own(0));
            }
            else
            {
                LayoutRows(rcCache, sheet.alfd(), rangeEnd, rangeStart, boundsFound, sheet.alfd().arui, primaryFirst.__n4a44dc15364204a80fe80e90(), s, primaryText, primarySeries.own(0));
            }
            if (primaryFirst.agyg() && secondaryFirst.agyg())
            {
                double localStart;
                double localEnd;
                bool localFound = TryGetBounds(primarySeries.owu(), out localStart, out localEnd, sheet.alfd());
                LayoutRows(rcCache, sheet.alfd(), localEnd, localStart, localFound, sheet.alfd().arui, primaryFirst.__n4a44dc15364204a80fe80e90(), s, primaryText, primarySeries.own(0));
                boundsFound = TryGetBounds(secondarySeries.owu(), out localStart, out localEnd, sheet.alfe());
                LayoutRows(rcCache, sheet.alfe(), localEnd, localStart, localFound, sheet.alfe().arui, secondaryFirst.__n4a44dc15364204a80fe80e90(), s, secondaryText, secondarySeries.own(0));
                SaveState(sheet.alfd());
                SaveState(sheet.alfe());
            }
            AxisScale endScale = PickEndInterval(sheet);
            CopyFrom(endScale, sheet.alem);
        }
        else
        {
            // Without a shared range only alfd is laid out here. alfe is laid out in the secondary
            // block below.
            LayoutRows(rcCache, sheet.alfd(), rangeEnd, rangeStart, boundsFound, sheet.alfd().arui, primaryFirst.__n4a44dc15364204a80fe80e90(), s, primaryText, primarySeries.own(0));
        }

        // These are captured for the same restore-and-rerun use as the alfd flags, at the
        // value-side refit near the end.
        bool valueFlagA = sheet.__n3fdba35f04dc8c462986c992().__n35135aaa6cc23891b40cb3f3();
        bool valueFlagB = sheet.__n3fdba35f04dc8c462986c992().__n624b60c58c9d8bfb6ff1886c();
        bool valueFlagC = sheet.__n3fdba35f04dc8c462986c992().__n59e19706d51d39f66711c265();
        bool valueFlagD = sheet.__n3fdba35f04dc8c462986c992().__n670671cd97404156226e5079();
        new SeriesCollection2(sheet);
        // With arun set, WriteSeriesCells for __n3fdba35f04dc8c462986c992 covers every series
        // instead of only the primary group.
        if (sheet.__n3fdba35f04dc8c462986c992().arun)
        {
            WriteSeriesCells(rcCache, sheet.__n3fdba35f04dc8c462986c992(), sheet.__n3fdba35f04dc8c462986c992().arui, s, primaryFirst.__n4a44dc15364204a80fe80e90(), _cellsCache, primaryText);
        }
        else
        {
            WriteSeriesCells(rcCache, sheet.__n3fdba35f04dc8c462986c992(), sheet.__n3fdba35f04dc8c462986c992().arui, s, primaryFirst.__n4a44dc15364204a80fe80e90(), primarySeries, primaryText);
        }

        // Kind57 and Kind59 skip this step and every later label and margin step. ApplyState runs
        // before MeasureCell, and the rotated text is measured within plotBounds' size.
        // ArrangeDockedRect then trims s by ref.
        if (!ShapeGeometry2.IsEmptyRect(s) && primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind57 && primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind59)
        {
            ApplyState(sheet.alfd(), sheet.__n3fdba35f04dc8c462986c992(), primarySeries, sheet);
            Size categoryCellSize = LabelLayout2.MeasureCell(rcCache, sheet.alfd(), primaryFirst, primaryText);
            RotateShapeText(sheet.alfd(), primaryText);
            SizeF categoryTextLimit = new SizeF(plotBounds.Width, plotBounds.Height);
            Size categoryTextSize = sheet.alfd().arux().__n5feceb66ffc86f38d952786c(categoryTextLimit);
            ArrangeDockedRect(sheet, rcCache, sheet.alfd(), categoryCellSize, categoryTextSize, ref s, primaryText);
        }

        if (!ShapeGeometry2.IsEmptyRect(s) && !bordersCleared && sheet.__n3fdba35f04dc8c462986c992().__n19581e27de7ced00ff1ce50b()
            && primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind57 && primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind59)
        {
            ApplyState(sheet.__n3fdba35f04dc8c462986c992(), sheet.alfd(), primarySeries, sheet);
            Size valueLabelSize = LabelLayout2.FitLabelSize(rcCache, sheet.__n3fdba35f04dc8c462986c992(), s, canvas, primaryGroupSize, primaryText, primaryFirst);
            // The extent is the sum of three sizes rounded half up. Example: 10.2 + 3 + 2.6 =
            // 15.8, plus 0.5 gives 16. A non-null owq() multiplies it by (1 + length), so length 2
            // gives 48. Kind60 and Kind12 add the rotated text height as well.
            int valueLabelExtent = (int)(sheet.__n3fdba35f04dc8c462986c992().arvi().abkm() + sheet.__n3fdba35f04dc8c462986c992().arvo() + sheet.__n3fdba35f04dc8c462986c992().arvp() + 0.5);
            if (sheet.alfb().owq() != null)
            {
                valueLabelExtent += valueLabelExtent * sheet.alfb().owq().Length;
            }
            if (primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Kind60 || primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Kind12)
            {
                RotateShapeText(sheet.__n3fdba35f04dc8c462986c992(), primaryText);
                SizeF valueTextLimit = new SizeF(plotBounds.Width, plotBounds.Height);
                Size valueTextSize = sheet.__n3fdba35f04dc8c462986c992().arux().__n5feceb66ffc86f38d952786c(valueTextLimit);
                valueLabelExtent += valueTextSize.Height;
            }
            ArrangeSection(sheet, rcCache, sheet.__n3fdba35f04dc8c462986c992(), valueLabelSize, valueLabelExtent, ref s, primaryText, showTable);
            // Refit: this runs only when alfc's __n4fc82b26aecb47d2868c4efb holds, flag A was set,
            // alfd has more than 3 entries and the required width exceeds the available side. It
            // clears alfd's entries, restores the four saved flags and reruns LayoutRows on the
            // same range. A zero available size never triggers it. MeasureCell runs again only if
            // __nb17ef6d19c7a5b1ee83b907c grew.
            if (sheet.alfc().__n4fc82b26aecb47d2868c4efb() && sheet.alfd().__n19581e27de7ced00ff1ce50b()
                && primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind57 && primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind59)
            {
                int requiredWidth = ComputeCellWidth(rcCache, sheet.alfd(), primaryText, primaryFirst, s);
                int availableWidth = primaryText ? s.Width : s.Height;
                if (categoryFlagA && sheet.alfd().arui.Count > 3 && requiredWidth > availableWidth && availableWidth != 0)
                {
                    double previousExtent = sheet.alfd().__nb17ef6d19c7a5b1ee83b907c();
                    sheet.alfd().arui.Clear();
                    sheet.alfd().__n6b86b273ff34fce19d6b804e(categoryFlagA);
                    sheet.alfd().__n19581e27de7ced00ff1ce50b(categoryFlagB);
                    sheet.alfd().__n7902699be42c8a8e46fbbb45(categoryFlagC);
                    sheet.alfd().__ne7f6c011776e8db7cd330b54(categoryFlagD);
                    LayoutRows(rcCache, sheet.alfd(), rangeEnd, rangeStart, boundsFound, sheet.alfd().arui, primaryFirst.__n4a44dc15364204a80fe80e90(), s, primaryText, primarySeries.own(0));
                    if (sheet.alfd().__nb17ef6d19c7a5b1ee83b907c() > previousExtent)
                    {
                        LabelLayout2.MeasureCell(rcCache, sheet.alfd(), primaryFirst, primaryText);
                    }
                }
            }
        }

        // The secondary range is computed here only without a shared range, because the shared
        // case already laid out alfe above.
        if (secondarySeries.Count > 0)
        {
            if (!sheet.alel)
            {
                double secondaryStart;
                double secondaryEnd;
                bool secondaryFound = TryGetBounds(secondarySeries.owu(), out secondaryStart, out secondaryEnd, sheet.alfe());
                LayoutRows(rcCache, sheet.alfe(), secondaryEnd, secondaryStart, secondaryFound, sheet.alfe().arui, secondaryFirst.__n4a44dc15364204a80fe80e90(), s, secondaryText, secondarySeries.own(0));
            }
            ayhv(sheet.alfe(), secondarySeries);
            // With arun set, alex does not get its own WriteSeriesCells. It takes arui and four
            // other settings from __n3fdba35f04dc8c462986c992.
            if (sheet.__n3fdba35f04dc8c462986c992().arun)
            {
                sheet.alex().arui = sheet.__n3fdba35f04dc8c462986c992().arui;
                sheet.alex().arve(sheet.__n3fdba35f04dc8c462986c992().__nb17ef6d19c7a5b1ee83b907c());
                sheet.alex().__nef2d127de37b942baad06145(sheet.__n3fdba35f04dc8c462986c992().__nf5ca38f748a1d6eaf726b8a4());
                sheet.alex().aruy(sheet.__n3fdba35f04dc8c462986c992().__n8527a891e224136950ff32ca());
                sheet.alex().__ne7f6c011776e8db7cd330b54(sheet.__n3fdba35f04dc8c462986c992().__n4ec9599fc203d176a301536c());
            }
            else
            {
                WriteSeriesCells(rcCache, sheet.alex(), sheet.alex().arui, s, secondaryFirst.__n4a44dc15364204a80fe80e90(), secondarySeries, secondaryText);
            }
            ayhv(sheet.alex(), secondarySeries);

            // These two steps mirror the primary label steps, using alfe and alex with the
            // secondary group.
            if (!ShapeGeometry2.IsEmptyRect(s) && sheet.alfe().__n19581e27de7ced00ff1ce50b()
                && secondaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind57 && secondaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind59)
            {
                ApplyState(sheet.alfe(), sheet.alex(), secondarySeries, sheet);
                Size secondaryCellSize = LabelLayout2.MeasureCell(rcCache, sheet.alfe(), secondaryFirst, secondaryText);
                RotateShapeText(sheet.alfe(), secondaryText);
                SizeF secondaryCategoryTextLimit = new SizeF(plotBounds.Width, plotBounds.Height);
                Size secondaryCategoryTextSize = sheet.alfe().arux().__n5feceb66ffc86f38d952786c(secondaryCategoryTextLimit);
                ArrangeDockedRect(sheet, rcCache, sheet.alfe(), secondaryCellSize, secondaryCategoryTextSize, ref s, secondaryText);
            }

            if (!ShapeGeometry2.IsEmptyRect(s) && !bordersCleared && sheet.alex().__n19581e27de7ced00ff1ce50b()
                && secondaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind57 && secondaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind59)
            {
                ApplyState(sheet.alex(), sheet.alfe(), secondarySeries, sheet);
                Size secondaryLabelSize = LabelLayout2.FitLabelSize(rcCache, sheet.alex(), s, canvas, secondaryGroupSize, secondaryText, secondaryFirst);
                int secondaryLabelExtent = (int)(sheet.alex().arvi().abkm() + sheet.alex().arvo() + sheet.alex().arvp() + 0.5);
                if (secondaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Kind60 || secondaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Kind12)
                {
                    RotateShapeText(sheet.alex(), secondaryText);
                    SizeF secondaryTextLimit = new SizeF(plotBounds.Width, plotBounds.Height);
                    Size secondaryTextSize = sheet.alex().arux().__n5feceb66ffc86f38d952786c(secondaryTextLimit);
                    secondaryLabelExtent += secondaryTextSize.Height;
                }
                // alex's aruj is reset to 0 when it is not 3 and equals its counterpart's: alfd's
                // if the text types differ, else __n3fdba35f04dc8c462986c992's. Example: both 1
                // sets alex to 0, while alex 3 is always kept.
                if (primaryText != secondaryText)
                {
                    if (sheet.alex().aruj != 3 && sheet.alex().aruj == sheet.alfd().aruj)
                    {
                        sheet.alex().aruj = 0;
                    }
                }
                else if (sheet.alex().aruj != 3 && sheet.alex().aruj == sheet.__n3fdba35f04dc8c462986c992().aruj)
                {
                    sheet.alex().aruj = 0;
                }
                ArrangeSection(sheet, rcCache, sheet.alex(), secondaryLabelSize, secondaryLabelExtent, ref s, secondaryText, showTable);
            }
        }

        // After alfd's items are laid out, its margins arug and aruh must fit between s and the
        // reference box. In alfc mode, s shrinks inside plotBounds. Example: plotBounds.X 10, s.X
        // 14 and marginStart 10 give a gap of 4, so s.X moves 6 to 20 and the width loses 6. In
        // the other mode the outer box alep/aler grows instead.
        if (!ShapeGeometry2.IsEmptyRect(s) && sheet.alfd().__n19581e27de7ced00ff1ce50b() && sheet.alfd().__n6f4b6612125fb3a0daecd279() != ValueKind8.Hidden
            && primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind57 && primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind59)
        {
            LabelLayout2.LayoutRowItems(rcCache, sheet.alfd(), primaryFirst, primaryText);
            float marginStart = sheet.alfd().arug;
            float marginEnd = sheet.alfd().aruh;
            if (primaryText)
            {
                if (sheet.alfc().__n4fc82b26aecb47d2868c4efb())
                {
                    if (s.X - plotBounds.X < marginStart)
                    {
                        int shift = (int)(marginStart - (s.X - plotBounds.X));
                        s.X += shift;
                        s.Width -= shift;
                    }
                    if (plotBounds.Right - s.Right < marginEnd)
                    {
                        int shift = (int)(marginEnd - (plotBounds.Right - s.Right));
                        s.Width -= shift;
                    }
                }
                else
                {
                    if (s.X - sheet.alep < marginStart)
                    {
                        int shift = (int)(marginStart - (s.X - sheet.alep));
                        sheet.alep -= shift;
                        sheet.aler += shift;
                    }
                    if (sheet.alep + sheet.aler - s.Right < marginEnd)
                    {
                        int shift = (int)(marginEnd - (sheet.alep + sheet.aler - s.Right));
                        sheet.aler += shift;
                    }
                }
            }
            else
            {
                // When the primary group is not text, the margins apply vertically with the roles
                // swapped: marginEnd at the top and marginStart at the bottom.
                if (sheet.alfc().__n4fc82b26aecb47d2868c4efb())
                {
                    if (s.Y - plotBounds.Y < marginEnd)
                    {
                        int shift = (int)(marginEnd - (s.Y - plotBounds.Y));
                        s.Y += shift;
                        s.Height -= shift;
                    }
                    if (plotBounds.Bottom - s.Bottom < marginStart)
                    {
                        int shift = (int)(marginStart - (plotBounds.Bottom - s.Bottom));
                        s.Height -= shift;
                    }
                }
                else
                {
                    if (s.Y - sheet.aleq < marginEnd)
                    {
                        int shift = (int)(marginEnd - (s.Y - sheet.aleq));
                        sheet.aleq -= shift;
                        sheet.ales += shift;
                    }
                    if (sheet.aleq + sheet.ales - s.Bottom < marginStart)
                    {
                        int shift = (int)(marginStart - (sheet.aleq + sheet.ales - s.Bottom));
                        sheet.ales += shift;
                    }
                }
            }
        }

        // __n3fdba35f04dc8c462986c992's margins apply on the other axis from alfd's: vertically
        // for a text group, horizontally otherwise. The block is skipped when both margins are 0.
        if (!ShapeGeometry2.IsEmptyRect(s) && sheet.__n3fdba35f04dc8c462986c992().__n19581e27de7ced00ff1ce50b()
            && sheet.__n3fdba35f04dc8c462986c992().__n6f4b6612125fb3a0daecd279() != ValueKind8.Hidden
            && primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind57 && primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind59
            && (sheet.__n3fdba35f04dc8c462986c992().arug > 0f || sheet.__n3fdba35f04dc8c462986c992().aruh > 0f))
        {
            float valueMarginStart = sheet.__n3fdba35f04dc8c462986c992().arug;
            float valueMarginEnd = sheet.__n3fdba35f04dc8c462986c992().aruh;
            if (primaryText)
            {
                if (sheet.alfc().__n4fc82b26aecb47d2868c4efb())
                {
                    if (s.Y - plotBounds.Y < valueMarginEnd)
                    {
                        int shift = (int)(valueMarginEnd - (s.Y - plotBounds.Y));
                        s.Y += shift;
                        s.Height -= shift;
                    }
                    if (plotBounds.Bottom - s.Bottom < valueMarginStart)
                    {
                        int shift = (int)(valueMarginStart - (plotBounds.Bottom - s.Bottom));
                        s.Height -= shift;
                    }
                }
                else
                {
                    if (s.Y - sheet.aleq < valueMarginEnd)
                    {
                        int shift = (int)(valueMarginEnd - (s.Y - sheet.aleq));
                        sheet.aleq -= shift;
                        sheet.ales += shift;
                    }
                    if (sheet.aleq + sheet.ales - s.Bottom < valueMarginStart)
                    {
                        int shift = (int)(valueMarginStart - (sheet.aleq + sheet.ales - s.Bottom));
                        sheet.ales += shift;
                    }
                }
            }
            else
            {
                if (sheet.alfc().__n4fc82b26aecb47d2868c4efb())
                {
                    if (s.X - plotBounds.X < valueMarginStart)
                    {
                        int shift = (int)(valueMarginStart - (s.X - plotBounds.X));
                        s.X += shift;
                        s.Width -= shift;
                    }
                    if (plotBounds.Right - s.Right < valueMarginEnd)
                    {
                        int shift = (int)(valueMarginEnd - (plotBounds.Right - s.Right));
                        s.Width -= shift;
                    }
                }
                else
                {
                    if (s.X - sheet.alep < valueMarginStart)
                    {
                        int shift = (int)(valueMarginStart - (s.X - sheet.alep));
                        sheet.alep -= shift;
                        sheet.aler += shift;
                    }
                    if (sheet.alep + sheet.aler - s.Right < valueMarginEnd)
                    {
                        int shift = (int)(valueMarginEnd - (sheet.alep + sheet.aler - s.Right));
                        sheet.aler += shift;
                    }
                }
            }
        }

        // Secondary margins apply only in alfc mode and always shrink s. Half of alfe's aruc or
        // arud is the minimum gap, so aruc 30 needs 15 on each side.
        if (secondarySeries.Count > 0)
        {
            if (!ShapeGeometry2.IsEmptyRect(s) && sheet.alfc().__n4fc82b26aecb47d2868c4efb() && sheet.alfe().__n19581e27de7ced00ff1ce50b()
                && sheet.alfe().__n6f4b6612125fb3a0daecd279() != ValueKind8.Hidden
                && secondaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind57 && secondaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind59)
            {
                if (secondaryText)
                {
                    float halfWidth = sheet.alfe().aruc / 2f;
                    if (s.X - plotBounds.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (s.X - plotBounds.X));
                        s.X += shift;
                        s.Width -= shift;
                    }
                    if (plotBounds.Right - s.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (plotBounds.Right - s.Right));
                        s.Width -= shift;
                    }
                }
                else
                {
                    float halfHeight = sheet.alfe().arud / 2f;
                    if (s.Y - plotBounds.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (s.Y - plotBounds.Y));
                        s.Y += shift;
                        s.Height -= shift;
                    }
                    if (plotBounds.Bottom - s.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (plotBounds.Bottom - s.Bottom));
                        s.Height -= shift;
                    }
                }
            }

            // alex uses the opposite axis to alfe: width when the secondary group is not text,
            // height when it is. It is also skipped when both of its margins are 0.
            if (!ShapeGeometry2.IsEmptyRect(s) && sheet.alfc().__n4fc82b26aecb47d2868c4efb() && sheet.alex().__n19581e27de7ced00ff1ce50b()
                && sheet.alex().__n6f4b6612125fb3a0daecd279() != ValueKind8.Hidden
                && secondaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind57 && secondaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind59
                && (sheet.alex().arug > 0f || sheet.alex().aruh > 0f))
            {
                if (!secondaryText)
                {
                    float halfWidth = sheet.alex().aruc / 2f;
                    if (s.X - plotBounds.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (s.X - plotBounds.X));
                        s.X += shift;
                        s.Width -= shift;
                    }
                    if (plotBounds.Right - s.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (plotBounds.Right - s.Right));
                        s.Width -= shift;
                    }
                }
                else
                {
                    float halfHeight = sheet.alex().arud / 2f;
                    if (s.Y - plotBounds.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (s.Y - plotBounds.Y));
                        s.Y += shift;
                        s.Height -= shift;
                    }
                    if (plotBounds.Bottom - s.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (plotBounds.Bottom - s.Bottom));
                        s.Height -= shift;
                    }
                }
            }
        }

        // An empty s is published unchanged. Otherwise it is clamped and published, and
        // FitTextToRectangle may adjust it again before alfc takes the final value.
        if (ShapeGeometry2.IsEmptyRect(s))
        {
            sheet.alew(new RectangleF(s.X, s.Y, s.Width, s.Height));
        }
        else
        {
            ClampToBounds(sheet, ref s);
            sheet.alew(new RectangleF(s.X, s.Y, s.Width, s.Height));
            FitTextToRectangle(rcCache, sheet, primaryFirst, secondaryFirst, ref s);
        }

        sheet.alfc().hkh = new Rectangle(s.X, s.Y, s.Width, s.Height);
        // outerBounds comes from the four outer fields. When a table was measured in outer mode,
        // its height minus ItemSpacing is taken off. Example: tableHeight 60 with ItemSpacing 4
        // removes 56.
        Rectangle outerBounds = new Rectangle(sheet.alep, sheet.aleq, sheet.aler, sheet.ales);
        if (sheet.__n535fa30d7e25dd8a49f15367() && sheet.__ne29c9c180c6279b0b02abd6a() && showTable && tableHeight != 0)
        {
            outerBounds.Height -= tableHeight - ItemSpacing;
        }
        // Top-left alignment applies only in outer mode. The secondary objects are aligned only
        // when a secondary group exists.
        if (!ShapeGeometry2.IsEmptyRect(s) && !sheet.alfc().__n4fc82b26aecb47d2868c4efb())
        {
            if (sheet.__n3fdba35f04dc8c462986c992().arvj().__n5feceb66ffc86f38d952786c())
            {
                AlignToTopLeft(sheet.__n3fdba35f04dc8c462986c992(), outerBounds, primaryText);
            }
            if (sheet.alex().arvj().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
            {
                AlignToTopLeft(sheet.alex(), outerBounds, secondaryText);
            }
            if (sheet.alfd().arvj().__n5feceb66ffc86f38d952786c())
            {
                AlignToTopLeft(sheet.alfd(), outerBounds, primaryText);
            }
            if (sheet.alfe().arvj().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
            {
                AlignToTopLeft(sheet.alfe(), outerBounds, secondaryText);
            }
        }

        // hld runs before hkg is read, so centring uses alfc's freshly computed inner rectangle.
        sheet.alfc().hld();
        Rectangle innerBounds = sheet.alfc().hkg;
        if (!ShapeGeometry2.IsEmptyRect(s) && sheet.__n3fdba35f04dc8c462986c992().arvj().__n5feceb66ffc86f38d952786c())
        {
            AlignToCenter(sheet.__n3fdba35f04dc8c462986c992(), primaryText, innerBounds);
        }
        if (!ShapeGeometry2.IsEmptyRect(s) && sheet.alfd().arvj().__n5feceb66ffc86f38d952786c())
        {
            AlignToCenter(sheet.alfd(), primaryText, innerBounds);
        }
        if (!ShapeGeometry2.IsEmptyRect(s) && sheet.alex().arvj().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            AlignToCenter(sheet.alex(), secondaryText, innerBounds);
        }
        if (!ShapeGeometry2.IsEmptyRect(s) && sheet.alfe().arvj().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            AlignToCenter(sheet.alfe(), secondaryText, innerBounds);
        }

        if (sheet.alfc().__n4fc82b26aecb47d2868c4efb() && sheet.alfd().__n19581e27de7ced00ff1ce50b()
            && primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind57 && primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Kind59)
        {
            int categoryRequired = ComputeCellWidth(rcCache, sheet.alfd(), primaryText, primaryFirst, s);
            int categoryAvailable = primaryText ? s.Width : s.Height;
            if (categoryFlagA && sheet.alfd().arui.Count > 3 && categoryRequired > categoryAvailable && categoryAvailable != 0)
            {
                double categoryPrevious = sheet.alfd().__nb17ef6d19c7a5b1ee83b907c();
                sheet.alfd().arui.Clear();
                sheet.alfd().__n6b86b273ff34fce19d6b804e(categoryFlagA);
                sheet.alfd().__n19581e27de7ced00ff1ce50b(categoryFlagB);
                sheet.alfd().__n7902699be42c8a8e46fbbb45(categoryFlagC);
                sheet.alfd().__ne7f6c011776e8db7cd330b54(categoryFlagD);
                LayoutRows(rcCache, sheet.alfd(), rangeEnd, rangeStart, boundsFound, sheet.alfd().arui, primaryFirst.__n4a44dc15364204a80fe80e90(), s, primaryText, primarySeries.own(0));
                if (sheet.alfd().__nb17ef6d19c7a5b1ee83b907c() > categoryPrevious)
                {
                    LabelLayout2.MeasureCell(rcCache, sheet.alfd(), primaryFirst, primaryText);
                }
            }
        }

        // The value-side refit applies only to Kind60 and always measures with the text flag true.
        // It reruns WriteSeriesCells on the primary group only.
        if (sheet.alfc().__n4fc82b26aecb47d2868c4efb() && sheet.__n3fdba35f04dc8c462986c992().__n19581e27de7ced00ff1ce50b()
            && primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Kind60)
        {
            int valueRequired = ComputeCellWidth(rcCache, sheet.__n3fdba35f04dc8c462986c992(), true, primaryFirst, s);
            int valueAvailable = primaryText ? s.Width : s.Height;
            if (valueFlagA && sheet.__n3fdba35f04dc8c462986c992().arui.Count > 3 && valueRequired > valueAvailable && valueAvailable != 0)
            {
                sheet.__n3fdba35f04dc8c462986c992().arui.Clear();
                sheet.__n3fdba35f04dc8c462986c992().__n6b86b273ff34fce19d6b804e(valueFlagA);
                sheet.__n3fdba35f04dc8c462986c992().__n19581e27de7ced00ff1ce50b(valueFlagB);
                sheet.__n3fdba35f04dc8c462986c992().__n7902699be42c8a8e46fbbb45(valueFlagC);
                sheet.__n3fdba35f04dc8c462986c992().__ne7f6c011776e8db7cd330b54(valueFlagD);
                WriteSeriesCells(rcCache, sheet.__n3fdba35f04dc8c462986c992(), sheet.__n3fdba35f04dc8c462986c992().arui, s, primaryFirst.__n4a44dc15364204a80fe80e90(), primarySeries, primaryText);
            }
        }

        // Ticks use the range saved before any refits and the width of the final s.
        if (primaryText && categoryFlagA)
        {
            BuildAxisTicks(sheet.alfd(), savedEnd, savedStart, sheet.__n6b51d431df5d7f141cbececc(), s.Width, primaryText, _cellsCache.own(0), categoryFlagC, categoryFlagD, categoryFlagA);
        }
        if (IsLineEndCharacter(sheet.__n6b51d431df5d7f141cbececc()))
        {
            SeriesRenderer.DrawSeries(rcCache, _cellsCache, s, _cellsCache.ows(), valueFlagA, valueFlagB, valueFlagC, valueFlagD, categoryFlagA, categoryFlagB, categoryFlagC, categoryFlagD);
        }

        // s becomes alfc's inner rectangle after hld. Positions along each side come from
        // InterpolateValue. valueX flips the text flag and drops the series for Kind12 and Kind60.
        sheet.alfc().hld();
        s = sheet.alfc().hkg;
        float categoryX = InterpolateValue(sheet.alfd(), s.X, s.Width, primaryText);
        sheet.alfd().__n4b227777d4dd1fc61c6f884f();
        InterpolateValue(sheet.alfe(), s.X, s.Width, secondaryText);
        sheet.alfe().__n4b227777d4dd1fc61c6f884f();
        float categoryY = InterpolateValue(sheet.alfd(), s.Y, s.Height, primaryText);
        InterpolateValue(sheet.alfe(), s.Y, s.Height, secondaryText);
        float valueY = InterpolateValue(sheet.__n3fdba35f04dc8c462986c992(), s.Y, s.Height, primaryText, primarySeries);
        InterpolateValue(sheet.alex(), s.Y, s.Height, secondaryText, secondarySeries);
        float valueX;
        if (primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Kind12 || primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Kind60)
        {
            valueX = InterpolateValue(sheet.__n3fdba35f04dc8c462986c992(), s.X, s.Width, !primaryText);
        }
        else
        {
            valueX = InterpolateValue(sheet.__n3fdba35f04dc8c462986c992(), s.X, s.Width, primaryText, primarySeries);
        }
        if (secondaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Kind12 || secondaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Kind60)
        {
            InterpolateValue(sheet.alex(), s.X, s.Width, !secondaryText);
        }
        else
        {
            InterpolateValue(sheet.alex(), s.X, s.Width, secondaryText, secondarySeries);
        }

        // For a text primary group, __n3fdba35f04dc8c462986c992 gets a vertical line at categoryX
        // from s's top to its bottom; otherwise a horizontal line at categoryY. Its
        // __n73475cb40a568e8da8a045ce flag decides which end goes to arux and which to
        // __n6b86b273ff34fce19d6b804e.
        if (primaryText)
        {
            PointF lineStart = new PointF(categoryX, s.Y);
            PointF lineEnd = new PointF(categoryX, s.Bottom);
            if (sheet.__n3fdba35f04dc8c462986c992().__n73475cb40a568e8da8a045ce())
            {
                sheet.__n3fdba35f04dc8c462986c992().arux(lineStart);
                sheet.__n3fdba35f04dc8c462986c992().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
            else
            {
                sheet.__n3fdba35f04dc8c462986c992().arux(lineEnd);
                sheet.__n3fdba35f04dc8c462986c992().__n6b86b273ff34fce19d6b804e(lineStart);
            }
        }
        else
        {
            PointF lineStart = new PointF(s.X, categoryY);
            PointF lineEnd = new PointF(s.Right, categoryY);
            if (sheet.__n3fdba35f04dc8c462986c992().__n73475cb40a568e8da8a045ce())
            {
                sheet.__n3fdba35f04dc8c462986c992().arux(lineEnd);
                sheet.__n3fdba35f04dc8c462986c992().__n6b86b273ff34fce19d6b804e(lineStart);
            }
            else
            {
                sheet.__n3fdba35f04dc8c462986c992().arux(lineStart);
                sheet.__n3fdba35f04dc8c462986c992().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
        }

        // alex is placed with the same categoryX and categoryY values as
        // __n3fdba35f04dc8c462986c992, chosen by secondaryText. Its own flag sets the end order.
        if (secondaryText)
        {
            PointF lineStart = new PointF(categoryX, s.Y);
            PointF lineEnd = new PointF(categoryX, s.Bottom);
            if (sheet.alex().__n73475cb40a568e8da8a045ce())
            {
                sheet.alex().arux(lineStart);
                sheet.alex().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
            else
            {
                sheet.alex().arux(lineEnd);
                sheet.alex().__n6b86b273ff34fce19d6b804e(lineStart);
            }
        }
        else
        {
            PointF lineStart = new PointF(s.X, categoryY);
            PointF lineEnd = new PointF(s.Right, categoryY);
            if (sheet.alex().__n73475cb40a568e8da8a045ce())
            {
                sheet.alex().arux(lineEnd);
                sheet.alex().__n6b86b273ff34fce19d6b804e(lineStart);
            }
            else
            {
                sheet.alex().arux(lineStart);
                sheet.alex().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
        }

        // alfd gets the crossing line: horizontal at valueY for a text group, vertical at valueX
        // otherwise. For the same flag value, its end order is the reverse of
        // __n3fdba35f04dc8c462986c992's.
        if (primaryText)
        {
            PointF lineStart = new PointF(s.X, valueY);
            PointF lineEnd = new PointF(s.Right, valueY);
            if (sheet.alfd().__n73475cb40a568e8da8a045ce())
            {
                sheet.alfd().arux(lineEnd);
                sheet.alfd().__n6b86b273ff34fce19d6b804e(lineStart);
            }
            else
            {
                sheet.alfd().arux(lineStart);
                sheet.alfd().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
        }
        else
        {
            PointF lineStart = new PointF(valueX, s.Y);
            PointF lineEnd = new PointF(valueX, s.Bottom);
            if (sheet.alfd().__n73475cb40a568e8da8a045ce())
            {
                sheet.alfd().arux(lineStart);
                sheet.alfd().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
            else
            {
                sheet.alfd().arux(lineEnd);
                sheet.alfd().__n6b86b273ff34fce19d6b804e(lineStart);
            }
        }

        // alfe uses the same valueY and valueX positions as alfd, chosen by secondaryText, with
        // its own flag setting the end order.
        if (secondaryText)
        {
            PointF lineStart = new PointF(s.X, valueY);
            PointF lineEnd = new PointF(s.Right, valueY);
            if (sheet.alfe().__n73475cb40a568e8da8a045ce())
            {
                sheet.alfe().arux(lineEnd);
                sheet.alfe().__n6b86b273ff34fce19d6b804e(lineStart);
            }
            else
            {
                sheet.alfe().arux(lineStart);
                sheet.alfe().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
        }
        else
        {
            PointF lineStart = new PointF(valueX, s.Y);
            PointF lineEnd = new PointF(valueX, s.Bottom);
            if (sheet.alfe().__n73475cb40a568e8da8a045ce())
            {
                sheet.alfe().arux(lineStart);
                sheet.alfe().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
            else
            {
                sheet.alfe().arux(lineEnd);
                sheet.alfe().__n6b86b273ff34fce19d6b804e(lineStart);
            }
        }

        // NormalizeGroup runs last among the layout steps. Only then is alet set to true.
        NormalizeGroup(sheet);
        sheet.alet = true;
    }
}
