internal partial class CellRecord3
{
    /// <summary>
    /// Builds a new CellStyle3 for this cell from the fields that source flags through
    /// anvo(NodeField), and stores the index returned by aacp in FoundIndex. Only this path can
    /// also restyle adjoining cells: a changed top, bottom, left or right border sets the facing
    /// side of the neighbour, so a top border on this cell becomes the bottom border of the cell
    /// above.
    /// </summary>
    public virtual void Balance(CellStyle3 source, bool updateNeighbors)
    {
        // The false branch hands source straight to WriteRecord and returns before the null check,
        // so a null source reaches WriteRecord unchanged.
        if (!updateNeighbors)
        {
            WriteRecord(source);
            return;
        }
        // A null source here leaves FoundIndex as it was, unlike Persist, which sets it to -1.
        if (source == null)
        {
            return;
        }

        Workbook2 book = workbook.afpy();
        // The source gets anvo(book) when anvu() is null, before any of its fields are read below.
        if (source.anvu() == null)
        {
            source.anvo(book);
        }

        // The merged record starts fresh from tqt() rather than from the cell's loaded record, so
        // only flagged fields below change it.
        CellStyle3 record = new CellStyle3(book);
        record.anvo(book, tqt());

        // Each group (alignment, font, border, number format, fill, protection) is gated by its
        // own source check, then each field inside by anvo(NodeField); unflagged fields keep
        // whatever tqt() put there.
        if (source.anwg())
        {
            if (source.anvo(NodeField.HorizontalAlignment))
            {
                record.anvl(source.anws());
            }
            if (source.anvo(NodeField.VerticalAlignment))
            {
                record.anvo(source.anwr());
            }
            if (source.anvo(NodeField.WrapText))
            {
                record.anvq(source.anwm());
            }
            if (source.anvo(NodeField.Indent))
            {
                record.anwf(source.anwt());
            }
            if (source.anvo(NodeField.Rotation))
            {
                record.anwa(source.anwz());
            }
            if (source.anvo(NodeField.ShrinkToFit))
            {
                record.anvx(source.anwp());
            }
            if (source.anvo(NodeField.ReadingOrder))
            {
                record.anvo(source.anxa());
            }
        }

        if (source.anwf())
        {
            if (source.anvo(NodeField.FontSize))
            {
                record.anwo().wui(source.anwo().wui());
            }
            if (source.anvo(NodeField.FontColor))
            {
                // The font colour flag is set on the record before the colour is copied, while the
                // fill colours below copy first and flag afterwards.
                record.anvl(NodeField.FontColor);
                record.anwo().wto.gxs(source.anwo().wto);
            }
            if (source.anvo(NodeField.FontItalic))
            {
                record.anwo().wud(source.anwo().wuc());
            }
            if (source.anvo(NodeField.FontScript))
            {
                record.anwo().wuj(source.anwo().wuu());
            }
            if (source.anvo(NodeField.FontCharset))
            {
                record.anwo().wui(source.anwo().wuh());
            }
            if (source.anvo(NodeField.FontBold))
            {
                record.anwo().wud(source.anwo().wur());
                record.anwo().wuo(source.anwo().wuk());
            }
            if (source.anvo(NodeField.FontUnderline))
            {
                record.anwo().wuj(source.anwo().wuw());
            }
            if (source.anvo(NodeField.FontVerticalAlign))
            {
                record.anwo().wuj(source.anwo().wun());
            }
            if (source.anvo(NodeField.FontStrikeout))
            {
                record.anwo().wud(source.anwo().wut());
            }
            if (source.anvo(NodeField.FontWeight))
            {
                record.anwo().wui(source.anwo().wus());
            }
        }

        if (source.anwi())
        {
            // Read once, this setting decides for all four sides whether neighbouring cells are
            // touched; when false, only this cell's borders change.
            bool adjustNeighbors = book.srs().aems().yvw();

            // A side is copied only when it is flagged and azro against the record's current side
            // returns false; otherwise both the copy and the neighbour update are skipped.
            if (source.anvo(NodeField.BorderTop)
                && !source.anvt().aadr(BorderFlag.Top).azro(record.anvt().aadr(BorderFlag.Top)))
            {
                record.anvt().aadr(BorderFlag.Top).azro(source.anvt().aadr(BorderFlag.Top).azrq());
                record.anvt().aadr(BorderFlag.Top).azrl.gxs(source.anvt().aadr(BorderFlag.Top).azrl);
                // The row > 0 guard keeps row - 1 from going negative: at row 5 the cell at row 4
                // is looked up, at row 0 none is.
                if (row > 0 && adjustNeighbors)
                {
                    CellRecord3 above = workbook.afol(row - 1, column);
                    // Neighbours are changed only if afol finds a cell and its tqr() is true; the
                    // neighbour gets a record from CreateRecord, has its facing side set, then
                    // takes it back through AttachRecord.
                    if (above != null && above.tqr())
                    {
                        CellStyle3 aboveRecord = above.CreateRecord();
                        BorderDescriptor top = source.anvt().aadr(BorderFlag.Top);
                        aboveRecord.anvt().aadr(BorderFlag.Bottom).azro(top.azrq());
                        // When azrq() is 0 the neighbour's side takes that value but keeps its own
                        // colour; any other value also copies the colour.
                        if (top.azrq() != 0)
                        {
                            aboveRecord.anvt().aadr(BorderFlag.Bottom).azrl.gxs(top.azrl);
                        }
                        above.AttachRecord(aboveRecord);
                    }
                }
            }

            if (source.anvo(NodeField.BorderBottom)
                && !source.anvt().aadr(BorderFlag.Bottom).azro(record.anvt().aadr(BorderFlag.Bottom)))
            {
                record.anvt().aadr(BorderFlag.Bottom).azro(source.anvt().aadr(BorderFlag.Bottom).azrq());
                record.anvt().aadr(BorderFlag.Bottom).azrl.gxs(source.anvt().aadr(BorderFlag.Bottom).azrl);
                // Rows at or above 1048575 skip the lookup, so row + 1 never goes past 1048575.
                if (row < 1048575 && adjustNeighbors)
                {
                    CellRecord3 below = workbook.afol(row + 1, column);
                    if (below != null && below.tqr())
                    {
                        CellStyle3 belowRecord = below.CreateRecord();
                        BorderDescriptor bottom = source.anvt().aadr(BorderFlag.Bottom);
                        belowRecord.anvt().aadr(BorderFlag.Top).azro(bottom.azrq());
                        if (bottom.azrq() != 0)
                        {
                            belowRecord.anvt().aadr(BorderFlag.Top).azrl.gxs(bottom.azrl);
                        }
                        below.AttachRecord(belowRecord);
                    }
                }
            }

            if (source.anvo(NodeField.BorderLeft)
                && !source.anvt().aadr(BorderFlag.Left).azro(record.anvt().aadr(BorderFlag.Left)))
            {
                record.anvt().aadr(BorderFlag.Left).azro(source.anvt().aadr(BorderFlag.Left).azrq());
                record.anvt().aadr(BorderFlag.Left).azrl.gxs(source.anvt().aadr(BorderFlag.Left).azrl);
                // Same pattern as the top side: column 0 has no left neighbour, so column - 1 is
                // never negative.
                if (column > 0 && adjustNeighbors)
                {
                    CellRecord3 leftCell = workbook.afol(row, column - 1);
                    if (leftCell != null && leftCell.tqr())
                    {
                        CellStyle3 leftRecord = leftCell.CreateRecord();
                        BorderDescriptor left = source.anvt().aadr(BorderFlag.Left);
                        leftRecord.anvt().aadr(BorderFlag.Right).azro(left.azrq());
                        if (left.azrq() != 0)
                        {
                            leftRecord.anvt().aadr(BorderFlag.Right).azrl.gxs(left.azrl);
                        }
                        leftCell.AttachRecord(leftRecord);
                    }
                }
            }

            if (source.anvo(NodeField.BorderRight)
                && !source.anvt().aadr(BorderFlag.Right).azro(record.anvt().aadr(BorderFlag.Right)))
            {
                record.anvt().aadr(BorderFlag.Right).azro(source.anvt().aadr(BorderFlag.Right).azrq());
                record.anvt().aadr(BorderFlag.Right).azrl.gxs(source.anvt().aadr(BorderFlag.Right).azrl);
                // Columns at or above 16383 skip the lookup, so column + 1 never goes past 16383.
                if (column < 16383 && adjustNeighbors)
                {
                    CellRecord3 rightCell = workbook.afol(row, column + 1);
                    if (rightCell != null && rightCell.tqr())
                    {
                        CellStyle3 rightRecord = rightCell.CreateRecord();
                        BorderDescriptor right = source.anvt().aadr(BorderFlag.Right);
                        rightRecord.anvt().aadr(BorderFlag.Left).azro(right.azrq());
                        if (right.azrq() != 0)
                        {
                            rightRecord.anvt().aadr(BorderFlag.Left).azrl.gxs(right.azrl);
                        }
                        rightCell.AttachRecord(rightRecord);
                    }
                }
            }

            // Diagonal borders are copied whenever flagged, with no azro comparison and no
            // neighbour update.
            if (source.anvo(NodeField.BorderDiagonalUp))
            {
                record.anvt().aadr(BorderFlag.DiagonalUp).azro(source.anvt().aadr(BorderFlag.DiagonalUp).azrq());
                record.anvt().aadr(BorderFlag.DiagonalUp).azrl.gxs(source.anvt().aadr(BorderFlag.DiagonalUp).azrl);
            }
            if (source.anvo(NodeField.BorderDiagonalDown))
            {
                record.anvt().aadr(BorderFlag.DiagonalDown).azro(source.anvt().aadr(BorderFlag.DiagonalDown).azrq());
                record.anvt().aadr(BorderFlag.DiagonalDown).azrl.gxs(source.anvt().aadr(BorderFlag.DiagonalDown).azrl);
            }
        }

        // The number format needs both the group check and its field flag; anvk then runs on the
        // same record after anvo has set it.
        if (source.anwe() && source.anvo(NodeField.NumberFormat))
        {
            record.anvo(source.anwk(), source.anwy());
            record.anvk(record.anxg());
        }

        if (source.anwa())
        {
            // anvv(true) is set whenever the fill group applies, even if none of the three fill
            // fields is flagged.
            record.anvv(true);
            if (source.anvo(NodeField.FillPattern))
            {
                record.anvo(source.anvs());
            }
            if (source.anvo(NodeField.FillForegroundColor))
            {
                record.anuu.gxs(source.anuu);
                record.anvl(NodeField.FillForegroundColor);
            }
            if (source.anvo(NodeField.FillBackgroundColor))
            {
                record.anut.gxs(source.anut);
                record.anvl(NodeField.FillBackgroundColor);
            }
        }

        if (source.anwj())
        {
            if (source.anvo(NodeField.Locked))
            {
                record.anwq(source.anwv());
            }
            if (source.anvo(NodeField.FormulaHidden))
            {
                record.anwg(source.anvo());
            }
        }

        // FoundIndex is set only here on the neighbour-updating path, from aacp on the record
        // after all groups have been merged.
        FoundIndex = workbook.afpy().stg().aacp(record);
    }

    /// <summary>
    /// Unlike Balance, starts from the cell's CloneLoaded record and lets AddressValidator.azzl
    /// apply source to it under options, then stores the index from aacp.
    /// </summary>
    public virtual void Persist(CellStyle3 source, CellOptions options)
    {
        if (source == null)
        {
            // -1 in FoundIndex marks that no source was given.
            this.FoundIndex = -1;
            return;
        }

        // Same preparation as in Balance: a source whose anvu() is null gets anvo with the
        // workbook before it is used.
        if (source.anvu() == null)
        {
            source.anvo(workbook.afpy());
        }

        CellStyle3 localxRecord = CloneLoaded();

        // azzl receives source, the cloned record and options together; the clone, not source, is
        // what aacp indexes next.
        AddressValidator.azzl(source, localxRecord, options);

        this.FoundIndex = workbook.afpy().stg().aacp(localxRecord);
    }
}
