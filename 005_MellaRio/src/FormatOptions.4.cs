/*
 * Holds the accessors and operations of a table's format options, where most values live in the
 * `Data` record or the shared `Body` block. A flag is packed in bit 0 of `Data.ambh` and a level
 * in bits 1–4. Reference loading first gives this table its own `Body` if another table shares it,
 * then stores each reference on the matching entry of `Body.amdf`. `RebuildItems` re-syncs records
 * for entries whose range moved, then drops annotations that match its rule. Each export method
 * builds a fresh `SheetExporter`, and the shift methods move the stored row and column bounds when
 * cells are inserted or deleted.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using MellaRio.Charts;
using LanvoDex;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.OlapTables;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.IO;
using Console = System.Console;
internal partial class FormatOptions
{
    /// <summary>
    /// Writes to `Suffix`, not to a field named after the title.
    /// </summary>
    public void Title2(string value)
    {
        Suffix = value;
    }

    public bool IsLocked2()
    {
        return AllowResize;
    }

    public void IsLocked2(bool value)
    {
        AllowResize = value;
    }

    public bool IsHidden3()
    {
        return AllowSort;
    }

    public void IsHidden3(bool value)
    {
        AllowSort = value;
    }

    private string Caption()
    {
        return Data.ambj;
    }

    private void Caption(string value)
    {
        Data.ambj = value;
    }

    private string Subtitle()
    {
        return Data.ambk;
    }

    private void Subtitle(string value)
    {
        Data.ambk = value;
    }

    private string Footer()
    {
        return Data.ambl;
    }

    private void Footer(string value)
    {
        Data.ambl = value;
    }

    /// <summary>
    /// Created on first use and reused after that, so every caller shares one collection bound to
    /// this table and `Context.tke`.
    /// </summary>
    public EntryCollection3 Cache3()
    {
        if (Cache2 == null)
        {
            Cache2 = new EntryCollection3(this, Context.tke);
        }
        return Cache2;
    }

    /// <summary>
    /// Reads only bit 0 of `ambh`: a clear bit gives APPLYFN_NO and a set bit gives APPLYFN_YES.
    /// </summary>
    public SheetState Enabled()
    {
        return (Data.ambh & 0x1) == 0 ? SheetState.APPLYFN_NO : SheetState.APPLYFN_YES;
    }

    public void Enabled(SheetState value)
    {
        // Any other `SheetState` value leaves `ambh` unchanged.
        switch (value)
        {
            case SheetState.APPLYFN_YES:
                Data.ambh |= (ushort) 0x1;
                break;
            case SheetState.APPLYFN_NO:
                // 0xFFFE clears bit 0 and keeps the other fifteen bits.
                Data.ambh &= 0xFFFE;
                break;
        }
    }

    /// <summary>
    /// Mask 30 (binary 11110) selects bits 1–4. For example, `ambh` = 0x0B gives 0x0A, and shifting
    /// right by one gives 5.
    /// </summary>
    public int Level()
    {
        return (Data.ambh & 30) >> 1;
    }

    public void Level(int value)
    {
        // Bits 1–4 are cleared before the new value is ORed in. The value is not masked, so only
        // 0–15 stay inside the field. Setting 5 on 0x21 keeps 0x21 and then ORs in 0x0A, giving
        // 0x2B.
        ushort mask;
        mask = (ushort) 30;
        Data.ambh &= (ushort) ~mask;
        Data.ambh |= (ushort) (value << 1);
    }

    public string Label()
    {
        return Data.ambf;
    }

    public void Label(string value)
    {
        Data.ambf = value;
    }

    public bool Grouped()
    {
        // Bit index 1 of `Body` holds this flag. Unlike the two members below, there is no null
        // check on `Body`.
        return Body.ameo(1);
    }

    public void Grouped(bool value)
    {
        Body.amel(value, 1);
    }

    /// <summary>
    /// Returns false when there is no body.
    /// </summary>
    public bool HasPending()
    {
        if (Body != null)
        {
            return Body.amem();
        }
        return false;
    }

    public void PropagateFlag(bool value)
    {
        if (Body != null)
        {
            Body.amel(value);
        }
    }

    public bool IsDirty3()
    {
        return IsDirty;
    }

    public void IsDirty3(bool value)
    {
        IsDirty = value;
    }

    public string[] Names()
    {
        return CollectNames();
    }

    public void Names(string[] value)
    {
        LoadReferences(value);
    }

    /// <summary>
    /// A null `info` is ignored. Unquoted references, and any reference containing "!", are
    /// resolved through a sheet lookup by name. The resulting range fills `akhu` and `akhv`, and
    /// `akht` gets the range's sheet.
    /// </summary>
    private void ResolveReference(ExtensionInfo info, string reference)
    {
        if (info == null)
        {
            return;
        }
        if (reference.IndexOf("'") == -1 || reference.IndexOf("!") != -1)
        {
            string sheetName;
            sheetName = "";
            int separatorIndex;
            separatorIndex = reference.IndexOf("'");
            int quoteIndex;
            quoteIndex = reference.IndexOf("'");
            if (separatorIndex != -1)
            {
                if (quoteIndex == -1)
                {
                    sheetName = reference.Substring(0, separatorIndex);
                }
                else
                {
                    sheetName = reference.Substring(1, separatorIndex - 1);
                }
            }
            WorkbookContext sheet;
            sheet = Context.tke.lnk().afnx().tby(sheetName);
            if (sheet != null)
            {
                CellRange3 range;
                range = sheet.lnm().agqb(reference);
                info.akhu = range;
                info.akhv = range;
                info.akht = range.get_Sheet();
            }
            // When no sheet matches, `info` is left untouched.
            return;
        }
        // A quoted reference without "!" loses its first character. The range is re-resolved only
        // when `akhu` is already set, and the name is kept in `akhw`.
        if (info.akhu != null)
        {
            info.akhu = Context.tke.lnk().afnx().tbx().qpp(reference.Substring(1)).aaet();
        }
        info.akhw = reference.Substring(1);
        info.akhv = info.akhu;
        info.akht = info.akhu.get_Sheet();
    }

    /// <summary>
    /// Entries in `references` line up by index with `Body.amdf`. Null entries are skipped, and
    /// entries past the end of `amdf` are ignored.
    /// </summary>
    public void LoadReferences(string[] references)
    {
        bool shared;
        shared = false;
        int index;
        for (index = 0; index < references.Length; index++)
        {
            string reference;
            reference = references[index];
            if (reference == null)
            {
                continue;
            }
            SheetContext3 sheets;
            sheets = Context.tke.lnk().afnx();
            int sheetIndex;
            // Looks through the tables of every sheet for another `FormatOptions` that holds the
            // same `Body` instance.
            for (sheetIndex = 0; sheetIndex < sheets.Count; sheetIndex++)
            {
                WorkbookContext sheet;
                sheet = sheets.tco(sheetIndex);
                int tableIndex;
                for (tableIndex = 0; tableIndex < sheet.lno().Count; tableIndex++)
                {
                    FormatOptions other;
                    other = sheet.lno().tkg(tableIndex);
                    if (other != this && object.ReferenceEquals(other.Body, Body))
                    {
                        shared = true;
                        break;
                    }
                }
            }
            // When the body is shared, a copy gets the next id from `amdd.adlg` and is registered
            // with `amdd`. It then replaces `Body`, so the changes below do not reach the other
            // tables.
            if (shared)
            {
                Body.amdd.adlg++;
                CellBlock2 block;
                block = new CellBlock2(Body.amdd, Body.amdd.adlg, Context.tke);
                block.amel(Body);
                Body = block;
                Body.amdd.adli(block);
            }
            // Without an `amdf` array, a reference that passes the string test is stored in `amee`
            // without its first character.
            if (Body.amdf == null)
            {
                if (reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) != -1
                    && reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) == -1)
                {
                    Body.amee = reference.Substring(1);
                }
            }
            else if (index < Body.amdf.Length)
            {
                ResolveReference(Body.amdf[index], reference);
            }
        }
    }

    public string[] CollectNames()
    {
        // Names exist only for WINDOW or SELECTION bodies that have `amdf`. Otherwise the result
        // is null, not an empty array.
        if (Body != null && (Body.amde == AxisPosition.WINDOW || Body.amde == AxisPosition.SELECTION))
        {
            if (Body.amdf != null)
            {
                return Body.amer();
            }
        }
        return null;
    }

    public void RebuildItems()
    {
        // Throws before any work when there is no body, and returns early when there are no
        // entries.
        if (Body == null)
        {
            throw new RecordException(ErrorCode.INVALID_STATE, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        if (Body.amdf == null)
        {
            return;
        }
        int index;
        for (index = 0; index < Body.amdf.Length; index++)
        {
            CellRange3 previous;
            // The range from before the update is kept so the bounds can be compared once `akhz()`
            // has run.
            previous = Body.amdf[index].akhv;
            Body.amel(Body.amdf[index].akhz());
            ArrayList records;
            records = new ArrayList();
            if (Body.amdq != null)
            {
                Body.amel(records);
            }
            bool moved;
            // Records are re-synced when the entry's bounds changed, or when the primary record
            // count differs from `amdj` plus the records gathered above.
            moved = previous != null && !Body.amdf[index].akhu.get_Bounds().Equals(previous.get_Bounds());
            if (moved || PrimaryRecords().aqsv() != Body.amdj + records.Count)
            {
                SyncRecords(Body.amdf[index].akhu.get_Bounds());
            }
        }
        RebuildGroups();
        int count;
        count = FieldList.Count;
        ArrayList removed;
        removed = new ArrayList();
        int fieldIndex;
        // Annotations to drop are gathered first and removed afterwards, so `FieldList` keeps its
        // indexes while it is being walked.
        for (fieldIndex = 0; fieldIndex < count; fieldIndex++)
        {
            Annotation annotation;
            annotation = FieldList.afqd(fieldIndex);
            if (annotation.afqa.aonw.Count <= 0)
            {
                continue;
            }
            int itemIndex;
            for (itemIndex = 0; itemIndex < annotation.afqa.aonw.Count; itemIndex++)
            {
                CellFormat format;
                format = (CellFormat) annotation.afqa.aonw[itemIndex];
                if (format == null)
                {
                    continue;
                }
                ushort value;
                value = format.Value();
                // Formats whose value is 65534, or that have no extras, are passed over.
                if (value == 65534 || annotation.afqa.aonw.Count <= 0 || format.Extras.Count <= 0)
                {
                    continue;
                }
                if (PrimaryRecords().aqsu(value).qmc == null || PrimaryRecords().aqsu(value).qmc.aqnj.Count <= 1)
                {
                    continue;
                }
                // One matching format is enough to drop the whole annotation, so the inner loop
                // stops there.
                removed.Add(FieldList.afqd(fieldIndex));
                break;
            }
        }
        foreach (Annotation annotation in removed)
        {
            FieldList.afqe(annotation);
        }
    }

    /// <summary>
    /// The exporter lives only for this one call. The other export methods below do the same.
    /// </summary>
    public void Refresh()
    {
        SheetExporter exporter;
        exporter = new SheetExporter(this);
        exporter.ExportAll();
    }

    internal void Apply(WorkbookContext2 context, string name)
    {
        SheetExporter exporter;
        exporter = new SheetExporter(this);
        exporter.ExportTable(context, name);
    }

    public void Invalidate()
    {
        SheetExporter exporter;
        exporter = new SheetExporter(this);
        exporter.ExportCompact();
    }

    public void Apply(CellStyle5 style)
    {
        SheetExporter exporter;
        exporter = new SheetExporter(this);
        exporter.AppendAnnotation(style);
    }

    public void ApplyRule(int row, int column, CellStyle5 style)
    {
        SheetExporter exporter;
        exporter = new SheetExporter(this);
        exporter.WriteCells(row, column, style);
    }

    /// <summary>
    /// Returns true when a deletion (negative `count`) spans `index` through `index - count - 1`
    /// and covers `StartRow` through `ColumnLeft`. For example, `index` 3 and `count` -5 span 3–7,
    /// which covers 4–6. An index past `ColumnLeft` has no effect, and an index between the two
    /// throws. Otherwise all four row values move by `count`.
    /// </summary>
    internal bool ShiftRows(int index, int count)
    {
        if (count < 0 && index <= StartRow && index - count - 1 >= ColumnLeft)
        {
            return true;
        }
        if (index > StartRow)
        {
            if (index > ColumnLeft)
            {
                return false;
            }
            throw new ArgumentException("Index");
        }
        StartRow += count;
        CaretIndex += count;
        CaretRow += count;
        ColumnLeft += count;
        return false;
    }

    /// <summary>
    /// Follows the same pattern as `ShiftRows`, using `EndRow` and `EndColumn`, but the no-effect
    /// test compares with `ColumnLeft`. `EndRow`, `BottomOffset` and `EndColumn` move together.
    /// </summary>
    internal bool ShiftColumns(int index, int count)
    {
        if (count < 0 && index <= EndRow && index - count - 1 >= EndColumn)
        {
            return true;
        }
        if (index > EndRow)
        {
            if (index > ColumnLeft)
            {
                return false;
            }
            throw new ArgumentException("Index");
        }
        EndRow += count;
        BottomOffset += count;
        EndColumn += count;
        return false;
    }

    /// <summary>
    /// INSERT and SHRINK call `ShiftRows` with `aedv`, and EXPAND and DELETE call `ShiftColumns`
    /// with `aedx`. SHRINK and DELETE pass `count` negated. Ranges that fail the bound test, QUERY,
    /// and unlisted modes all return false.
    /// </summary>
    internal bool IntersectsRange(CellRange4 range, int count, Align mode)
    {
        switch (mode)
        {
            case Align.INSERT:
                if (range.aedx > EndRow || range.aedy < EndColumn)
                {
                    return false;
                }
                return ShiftRows(range.aedv, count);
            case Align.DELETE:
                if (range.aedv > StartRow || range.aedw < ColumnLeft)
                {
                    return false;
                }
                return ShiftColumns(range.aedx, -count);
            case Align.QUERY:
                return false;
            case Align.EXPAND:
                if (range.aedv > StartRow || range.aedw < ColumnLeft)
                {
                    return false;
                }
                return ShiftColumns(range.aedx, count);
            case Align.SHRINK:
                if (range.aedx > EndRow || range.aedy < EndColumn)
                {
                    return false;
                }
                return ShiftRows(range.aedv, -count);
        }
        return false;
    }
}
