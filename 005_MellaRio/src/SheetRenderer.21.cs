internal partial class SheetRenderer
{
    /// <summary>
    /// Walks rowEntries and gives each entry its own output row (row + i), writing text from
    /// Footers and Groups through CellLookup.agqz. Blank entries are skipped, but i still advances,
    /// so their row is left empty. Each entry is handled in one of three ways: by juq, by jur, or
    /// by a loop over its levels from juj up to jum. jus decides whether Capacity and group names
    /// also take part.
    /// </summary>
    private void WriteRange(int row, int column)
    {
        // Holds -1 while no merge run is open. It is declared outside the entry loop, so a run
        // carries over from one entry to the next. It is cleared only when an index arrives whose
        // previous footer does not qualify.
        int mergeColumn = -1;
        for (int i = 0; i < this.rowEntries.Count; i++)
        {
            CacheField field = (CacheField)this.rowEntries[i];
            if (field.juk == CellKind4.Blank)
            {
                continue;
            }
            // Starts at juj. The loop branches reuse index as their counter, so after a loop it no
            // longer equals juj.
            int index = field.juj;
            if (field.jus())
            {
                if (field.juq())
                {
                    CellReference2 reference = this.context.Footers().aqtp(index).qnm().qmp(field.jun[index]);
                    // Below Capacity the text is three parts joined together: the reference text,
                    // the b(...) string and the qok name of group jut(). Otherwise the text is the
                    // reference text followed by jup().
                    if (field.juj < this.Capacity)
                    {
                        int groupIndex = field.jut();
                        this.CellLookup.agqz(row + i, column + index, false).uaw(string.Concat(this.NullToEmpty(reference.ogh()), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), this.context.Groups().aqtp(groupIndex).qok()));
                    }
                    else
                    {
                        this.CellLookup.agqz(row + i, column + index, false).uaw(string.Concat(this.NullToEmpty(reference.ogh()), field.jup()));
                    }
                }
                else if (field.jur())
                {
                    // This branch writes at column itself. The non-jus jur branch below writes at
                    // column + index instead.
                    this.CellLookup.agqz(row + i, column, false).uaw(this.context.Name2());
                }
                else
                {
                    // Each level gets its own column (column + index). The level equal to Capacity
                    // takes a group name instead of a footer reference. For example, with juj=1,
                    // jum=3 and Capacity=2, index 1 writes footer 1's text with uba and index 2
                    // writes the group name with uaw.
                    for (index = field.juj; index < field.jum; index++)
                    {
                        if (index == this.Capacity)
                        {
                            int groupIndex = field.jut();
                            this.CellLookup.agqz(row + i, column + index, false).uaw(this.context.Groups().aqtp(groupIndex).qok());
                        }
                        else
                        {
                            CellReference2 reference = this.context.Footers().aqtp(index).qnm().qmp(field.jun[index]);
                            this.CellLookup.agqz(row + i, column + index, false).uba(this.NullToEmpty(reference.ogh()));
                        }
                    }
                }
            }
            else if (field.juq())
            {
                CellReference2 reference = this.context.Footers().aqtp(index).qnm().qmp(field.jun[index]);
                this.CellLookup.agqz(row + i, column + index, false).uaw(string.Concat(this.NullToEmpty(reference.ogh()), field.jup()));
            }
            else if (field.jur())
            {
                this.CellLookup.agqz(row + i, column + index, false).uaw(this.context.Name2());
            }
            else
            {
                for (index = field.juj; index < field.jum; index++)
                {
                    CellReference2 reference = this.context.Footers().aqtp(index).qnm().qmp(field.jun[index]);
                    // When the previous footer has both qof and qpq true, the value goes to the
                    // column where the run started. For example, with column=0 and footer 1
                    // qualifying, index 2 sets mergeColumn to 1 and writes there. If index 3 also
                    // follows a qualifying footer, it writes to column 1 as well.
                    if (index > 0 && this.context.Footers().aqtp(index - 1).qof() && this.context.Footers().aqtp(index - 1).qpq())
                    {
                        if (mergeColumn == -1)
                        {
                            mergeColumn = column + index - 1;
                        }
                        this.CellLookup.agqz(row + i, mergeColumn, false).uba(this.NullToEmpty(reference.ogh()));
                    }
                    else
                    {
                        if (mergeColumn > -1)
                        {
                            mergeColumn = -1;
                        }
                        this.CellLookup.agqz(row + i, column + index, false).uba(this.NullToEmpty(reference.ogh()));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works in two modes. When IsReadOnly is false, it writes group names across one row and
    /// returns. When IsReadOnly is true, it works like WriteRange turned on its side: each
    /// columnEntries item gets a column (column + i), its levels run down the rows (row + index),
    /// and Headers replaces Footers. Unlike WriteRange, this loop skips no Blank entries.
    /// </summary>
    private void WriteRows(int row, int column)
    {
        if (!this.IsReadOnly)
        {
            int count = this.context.Groups().Count();
            if (count == 0)
            {
                // With no groups, one cell receives the b(...) string and nothing else is written.
                this.CellLookup.agqz(row, column, false).uaw(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                return;
            }
            for (int j = 0; j < count; j++)
            {
                // Group j goes to column + j, so n groups fill n adjacent cells of the same row.
                this.CellLookup.agqz(row, column + j, false).uaw(this.context.Groups().aqtp(j).qok());
            }
            return;
        }
        for (int i = 0; i < this.columnEntries.Count; i++)
        {
            CacheField field = (CacheField)this.columnEntries[i];
            int index = field.juj;
            if (field.jus())
            {
                if (field.juq())
                {
                    CellReference2 reference = this.context.Headers().aqtp(index).qnm().qmp(field.jun[index]);
                    if (field.juj < this.Capacity)
                    {
                        int groupIndex = field.jut();
                        this.CellLookup.agqz(row + index, column + i, false).uaw(string.Concat(this.NullToEmpty(reference.ogh()), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), this.context.Groups().aqtp(groupIndex).qok()));
                    }
                    else
                    {
                        this.CellLookup.agqz(row + index, column + i, false).uaw(string.Concat(this.NullToEmpty(reference.ogh()), field.jup()));
                    }
                }
                else if (field.jur())
                {
                    // Writes at row rather than row + index. When Default() is non-null, the
                    // b(...) string plus the name of group jut() is used; otherwise Name2().
                    if (this.context.Default() != null)
                    {
                        this.CellLookup.agqz(row, column + i, false).uaw(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + this.context.Groups().aqtp(field.jut()).qok());
                    }
                    else
                    {
                        this.CellLookup.agqz(row, column + i, false).uaw(this.context.Name2());
                    }
                }
                else
                {
                    for (index = field.juj; index < field.jum; index++)
                    {
                        // The level equal to Capacity shows a group name. Every other level shows
                        // its header reference text, placed at row + index.
                        if (index == this.Capacity)
                        {
                            int groupIndex = field.jut();
                            this.CellLookup.agqz(row + index, column + i, false).uaw(this.context.Groups().aqtp(groupIndex).qok());
                        }
                        else
                        {
                            CellReference2 reference = this.context.Headers().aqtp(index).qnm().qmp(field.jun[index]);
                            this.CellLookup.agqz(row + index, column + i, false).uba(this.NullToEmpty(reference.ogh()));
                        }
                    }
                }
            }
            else if (field.juq())
            {
                CellReference2 reference = this.context.Headers().aqtp(index).qnm().qmp(field.jun[index]);
                this.CellLookup.agqz(row + index, column + i, false).uaw(string.Concat(this.NullToEmpty(reference.ogh()), field.jup()));
            }
            else if (field.jur())
            {
                this.CellLookup.agqz(row + index, column + i, false).uaw(this.context.Name2());
            }
            else
            {
                for (index = field.juj; index < field.jum; index++)
                {
                    CellReference2 reference = this.context.Headers().aqtp(index).qnm().qmp(field.jun[index]);
                    this.CellLookup.agqz(row + index, column + i, false).uba(this.NullToEmpty(reference.ogh()));
                }
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any reference for levels juj to jum - 1 reports oge(). If none does,
    /// Data entries return false. Other entries then scan the reserved flags: columnReserved when
    /// the level is not Column, rowReserved when it is.
    /// </summary>
    private bool IsRangeFree(CacheField field, EntryList entries)
    {
        CellReference2 reference = null;
        for (int i = field.juj; i < field.jum; i++)
        {
            reference = entries.aqtp(i).qnm().qmp(field.jun[i]);
            if (reference.oge())
            {
                return true;
            }
        }
        if (field.juk == CellKind4.Data)
        {
            return false;
        }
        if (entries.CurrentLevel() != ContentKind2.Column)
        {
            // The scan starts at juj + jum. For juj=1 and jum=2 it checks flags from index 3 to
            // the end of the array, and any set flag gives true.
            for (int num = field.juj + field.jum; num < this.columnReserved.Length; num++)
            {
                if (this.columnReserved[num])
                {
                    return true;
                }
            }
            return false;
        }
        for (int num2 = field.juj + field.jum; num2 < this.rowReserved.Length; num2++)
        {
            if (this.rowReserved[num2])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null when Groups() is null or empty, so callers must handle a missing entry.
    /// Otherwise first takes precedence over second, and each is used only when non-null and jus()
    /// is true. Group 0 is the fallback.
    /// </summary>
    protected CellEntry3 ResolveCell(CacheField first, CacheField second)
    {
        // Checked before Count() so that a null collection returns null instead of being
        // dereferenced.
        if (this.context.Groups() == null)
        {
            return null;
        }
        if (this.context.Groups().Count() == 0)
        {
            return null;
        }
        if (first != null && first.jus())
        {
            return this.context.Groups().aqtp(first.jut());
        }
        if (second != null && second.jus())
        {
            return this.context.Groups().aqtp(second.jut());
        }
        return this.context.Groups().aqtp(0);
    }
}
