/*
 * Holds a named record whose style runs exist either as a packed byte array of 4-byte pairs (a
 * ushort start position read with BitConverter, then a ushort style index) or as a parsed list of
 * GridCell entries, each covering a span of the string in akdo. ParseEntries and BuildEntries turn
 * the packed form into entries, and both fill any gap before the first run with the style of the
 * cell's first cell. ApplyRelocations rewrites style indexes in both forms through the sheet
 * context. Setting Data or calling ReplaceData discards the parsed entries, and parsing discards
 * the bytes.
 */
using System;
using System.Collections;

internal class ChartObject : BinaryRecord3
{
    /// <summary>
    /// Packed style runs, 4 bytes per run; decoding stops at the first start position at or beyond
    /// akdo.Length.
    /// </summary>
    private byte[] data;
    /// <summary>
    /// Parsed GridCell runs; null means nothing has been parsed, which differs from the empty list
    /// produced by parsing a null buffer.
    /// </summary>
    private ArrayList entries;

    internal ChartObject(string name, byte[] buffer)
    {
        akdo = name;
        data = buffer;
    }

    /// <summary>
    /// Same as the two-argument constructor, but also stores flags in akdp.
    /// </summary>
    internal ChartObject(string name, byte[] buffer, int flags)
    {
        akdo = name;
        data = buffer;
        akdp = flags;
    }

    internal bool IsDirty
    {
        get
        {
            return false;
        }
    }

    internal bool IsLoaded
    {
        get
        {
            return true;
        }
    }

    internal byte[] Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
            // New bytes make any entries parsed from the old bytes stale, so they are dropped.
            entries = null;
        }
    }

    internal ArrayList Entries
    {
        get
        {
            return entries;
        }
        set
        {
            entries = value;
        }
    }

    /// <summary>
    /// Works like the Data setter, but also resets akdp to 0.
    /// </summary>
    internal void ReplaceData(byte[] buffer)
    {
        data = buffer;
        entries = null;
        akdp = 0;
    }

    internal bool HasData
    {
        get
        {
            return (data != null);
        }
    }

    /// <summary>
    /// Passes every parsed entry, and the style of every packed run, through NameValidator2.bbjf
    /// with the given style and format. For a packed run, the index is resolved to a CellData3 with
    /// tce, processed, mapped back to an index with tch and written into the same two bytes, so
    /// data is updated in place.
    /// </summary>
    internal void ApplyRelocations(CellValue8 cell, CellStyle5 style, CellFormat4 format)
    {
        if (entries != null && entries.Count > 0)
        {
            for (int index = 0; index < entries.Count; index++)
            {
                GridCell item = (GridCell) entries[index];
                NameValidator2.bbjf(style, item.GetEntry(), format);
            }
        }
        if (data == null || data.Length <= 0)
        {
            return;
        }
        for (int startIndex = 0; startIndex < data.Length; startIndex += 4)
        {
            int position = BitConverter.ToUInt16(data, startIndex);
            // A start at or past the end of akdo marks the end of the valid runs, and any later
            // pairs are ignored.
            if (position >= akdo.Length)
            {
                return;
            }
            int styleIndex = BitConverter.ToUInt16(data, startIndex + 2);
            CellData3 newRefs = cell.Sheet.agqu().tce(styleIndex);
            NameValidator2.bbjf(style, newRefs, format);
            styleIndex = cell.Sheet.agqu().tch(newRefs);
            // The first two bytes of the int's GetBytes result go back into the index slot,
            // matching the two bytes ToUInt16 read.
            Array.Copy(BitConverter.GetBytes(styleIndex), 0, data, startIndex + 2, 2);
        }
    }

    /// <summary>
    /// Parses the other object's packed bytes into this object's entries; ParseEntries only reads
    /// that buffer, so source is left unchanged.
    /// </summary>
    internal void Load(ChartObject source, CellValue8 cell)
    {
        ParseEntries(source.data, cell);
    }

    /// <summary>
    /// Replaces data with a parsed entry list, resolving each run's style index through tce on the
    /// sheet context. Each run extends to the next pair's start, or to the end of akdo for the last
    /// pair. If the first run starts after 0, a leading entry from 0 gets the cell's first-cell
    /// style. Example: pairs (3, 1) and (6, 2) with akdo of length 10 give entries (0,3) with the
    /// first-cell style, (3,3) with style 1 and (6,4) with style 2.
    /// </summary>
    internal void ParseEntries(byte[] buffer, CellValue8 cell)
    {
        // Cleared up front, so the object holds only the parsed form afterward, including on the
        // null path and the early-return path.
        data = null;
        if (buffer == null)
        {
            entries = new ArrayList();
            return;
        }
        ArrayList list = new ArrayList();
        for (int offset = 0; offset < buffer.Length; offset += 4)
        {
            int start = BitConverter.ToUInt16(buffer, offset);
            if (start >= akdo.Length)
            {
                Entries = list;
                return;
            }
            if (offset == 0 && start != 0)
            {
                GridCell leading = new GridCell(0, start, cell.Sheet.agqu(), false);
                leading.GetEntry().CopyFrom(cell.LoadFirstCell().apcl());
                list.Add(leading);
            }
            int styleIndex = BitConverter.ToUInt16(buffer, offset + 2);
            int length;
            if (offset + 4 < buffer.Length)
            {
                length = BitConverter.ToUInt16(buffer, offset + 4) - start;
            }
            else
            {
                length = akdo.Length - start;
            }
            GridCell item = new GridCell(start, length, cell.Sheet.agqu(), false);
            item.GetEntry().CopyFrom(cell.Sheet.agqu().tce(styleIndex));
            list.Add(item);
        }
        entries = list;
    }

    /// <summary>
    /// Parses the object's own bytes into entries and leaves data null.
    /// </summary>
    internal void ParseAndRelease(CellValue8 cell)
    {
        ParseEntries(data, cell);
        data = null;
    }

    /// <summary>
    /// Makes this object a copy of source on the target cell's sheet. Source's runs come from
    /// BuildEntries on the source sheet, and each is recreated as a GridCell bound to the target
    /// sheet context with a copied style entry. If source has neither entries nor data, this object
    /// ends with an empty entry list and no data. BuildEntries may insert a leading entry into
    /// source's own list.
    /// </summary>
    internal void CopyFrom(CellValue8 sourceCell, ChartObject source, CellValue8 targetCell)
    {
        akdo = source.akdo;
        entries = new ArrayList();
        data = null;
        ArrayList list = source.BuildEntries(sourceCell.Sheet.agqu(), sourceCell);
        if (list == null)
        {
            return;
        }
        for (int index = 0; index < list.Count; index++)
        {
            GridCell item = (GridCell) list[index];
            GridCell child = new GridCell(item.GetRowIndex(), item.GetColumnIndex(), targetCell.Sheet.agqu(), false);
            child.GetEntry().CopyFrom(item.PeekEntry());
            entries.Add(child);
        }
    }

    /// <summary>
    /// Returns the runs as GridCell entries without touching data. Existing entries are normalized
    /// by Normalizer.alfp against the length of cell.FormatText, given a leading entry from 0 if
    /// needed, and returned as the same live list. Otherwise the bytes are decoded here by indexing
    /// context.tbm() directly, unlike ParseEntries, which uses tce. Null data yields null.
    /// </summary>
    internal ArrayList BuildEntries(SheetContext3 context, CellValue8 cell)
    {
        if (entries != null && entries.Count != 0)
        {
            Normalizer.alfp(entries, cell.FormatText.Length, cell.__nc75cb66ae28d8ebc6eded002().apcl(), false);
            GridCell first = (GridCell) entries[0];
            if (first.GetRowIndex() != 0)
            {
                GridCell leading = new GridCell(0, first.GetRowIndex(), context, false);
                leading.GetEntry().CopyFrom(cell.__nc75cb66ae28d8ebc6eded002().apcl());
                entries.Insert(0, leading);
            }
            return entries;
        }
        if (data == null)
        {
            return null;
        }
        byte[] buffer = data;
        ArrayList list = new ArrayList();
        // An empty byte array still yields one entry spanning all of akdo with the cell's
        // first-cell style.
        if (buffer.Length == 0)
        {
            GridCell whole = new GridCell(0, akdo.Length, context, false);
            whole.GetEntry().CopyFrom(cell.LoadFirstCell().apcl());
            list.Add(whole);
            return list;
        }
        for (int offset = 0; offset < buffer.Length; offset += 4)
        {
            int start = BitConverter.ToUInt16(buffer, offset);
            if (start >= akdo.Length)
            {
                // If even the first pair is past the end, the whole string gets the first-cell
                // style; otherwise the runs collected so far are returned.
                if (offset == 0)
                {
                    GridCell whole = new GridCell(0, akdo.Length, context, false);
                    whole.GetEntry().CopyFrom(cell.LoadFirstCell().apcl());
                    list.Add(whole);
                }
                return list;
            }
            if (offset == 0 && start != 0)
            {
                GridCell leading = new GridCell(0, start, context, false);
                leading.GetEntry().CopyFrom(cell.LoadFirstCell().apcl());
                list.Add(leading);
            }
            int styleIndex = BitConverter.ToUInt16(buffer, offset + 2);
            int length;
            if (offset + 4 < buffer.Length)
            {
                length = BitConverter.ToUInt16(buffer, offset + 4) - start;
            }
            else
            {
                length = akdo.Length - start;
            }
            // Clamps a run so it never extends past akdo, then drops runs of zero or negative
            // length, such as when the next start does not move forward.
            if (start + length > akdo.Length)
            {
                length = akdo.Length - start;
            }
            if (length <= 0)
            {
                continue;
            }
            // Indexes above 4 shift down by one before the lookup, so stored 5 and stored 4 both
            // read slot 4. Example: pairs (0, 7) and (5, 2) with akdo of length 10 give run (0,5)
            // from slot 6 and run (5,5) from slot 2.
            if (styleIndex > 4)
            {
                styleIndex--;
            }
            CellData3 entry;
            // Indexes outside the table fall back to slot 0.
            if (styleIndex < context.tbm().Count)
            {
                entry = (CellData3) context.tbm()[styleIndex];
            }
            else
            {
                entry = (CellData3) context.tbm()[0];
            }
            GridCell item = new GridCell(start, length, context, false);
            // A null table slot leaves the new entry's style as GridCell created it.
            if (entry != null)
            {
                item.GetEntry().CopyFrom(entry);
            }
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// True only when akdo equals name and data is non-null and equal byte for byte to key; key
    /// must not be null, because its Length is read.
    /// </summary>
    internal bool MatchesKey(string name, byte[] key)
    {
        if (akdo != name)
        {
            return false;
        }
        if (data == null)
        {
            return false;
        }
        byte[] buffer = data;
        if (buffer.Length != key.Length)
        {
            return false;
        }
        bool flag = true;
        for (int index = 0; index < key.Length; index++)
        {
            if (buffer[index] != key[index])
            {
                flag = false;
                break;
            }
        }
        if (!flag)
        {
            return false;
        }
        return true;
    }
}
