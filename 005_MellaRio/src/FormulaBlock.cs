/*
 * Keeps a text value together with its formatting runs in two forms: a packed byte array of 4-byte
 * records, each a ushort character start and a ushort format index, and a list of AreaRecord
 * objects built from those records. ParseBytes and SplitParts turn the byte form into areas,
 * CopyAreasFrom rebuilds another block's areas against a second cell's context, and WriteTo
 * rewrites the indexes stored in the byte form. SetData and ReplaceData drop the area list
 * whenever new bytes arrive, so a stale list is not kept beside them. The text itself lives in the
 * inherited akcy field.
 */
using System;
using System.Collections;

internal class FormulaBlock : ErrorValue
{
    /// <summary>
    /// Records are read with BitConverter in machine byte order, start at +0 and index at +2; each
    /// run's length is the next record's start minus its own, so starts are expected to increase.
    /// </summary>
    byte[] data;
    ArrayList areas;

    internal FormulaBlock(string text, byte[] runs)
    {
        akcy = text;
        data = runs;
    }

    internal FormulaBlock(string text, byte[] runs, int value)
    {
        akcy = text;
        data = runs;
        akcz = value;
    }

    internal bool IsVolatile()
    {
        return false;
    }

    internal bool IsResolved()
    {
        return true;
    }

    internal byte[] Data()
    {
        return data;
    }

    internal void SetData(byte[] value)
    {
        data = value;
        areas = null;
    }

    internal ArrayList Areas()
    {
        return areas;
    }

    internal void SetAreas(ArrayList value)
    {
        areas = value;
    }

    internal void ReplaceData(byte[] value)
    {
        data = value;
        areas = null;
        // Also zeros the inherited akcz value that the three-argument constructor sets.
        akcz = 0;
    }

    internal bool HasData()
    {
        if (data != null)
        {
            return true;
        }
        return false;
    }

    internal void WriteTo(Cell5 cell, CellStyle4 style, ApplyOptions options)
    {
        byte[] array;
        int position;
        int index;
        ushort start;
        CellInfo3 cellInfo;
        AreaRecord area;
        array = data;
        // Each existing area's value is handed to TextHelper2.bbin before the byte records are
        // processed.
        if (areas != null && areas.Count > 0)
        {
            for (position = 0; position < areas.Count; position++)
            {
                area = (AreaRecord)areas[position];
                TextHelper2.bbin(style, area.amkj(), options);
            }
        }
        if (array == null)
        {
            return;
        }
        for (position = 0; position < array.Length; position += 4)
        {
            start = BitConverter.ToUInt16(array, position);
            // A start at or past the end of the text ends the walk, leaving later records
            // untouched.
            if (start >= akcy.Length)
            {
                return;
            }
            index = BitConverter.ToUInt16(array, position + 2);
            cellInfo = cell.Owner().agqe().tbp(index);
            TextHelper2.bbin(style, cellInfo, options);
            // The index that tbs returns overwrites the two bytes at position + 2; array is the
            // same object as data, so the stored runs change in place. For example a record
            // holding start 0 and index 5 keeps start 0 and gets whatever index tbs gives for the
            // entry tbp(5) returned.
            index = cell.Owner().agqe().tbs(cellInfo);
            Array.Copy(BitConverter.GetBytes((ushort)index), 0, array, position + 2, 2);
        }
    }

    internal void ParseFrom(FormulaBlock source, Cell5 cell)
    {
        // Bounds come from this block's own text, not from the source's.
        ParseBytes(source.data, cell);
    }

    internal void ParseBytes(byte[] bytes, Cell5 cell)
    {
        ArrayList list;
        int offset;
        int start;
        int index;
        int length;
        AreaRecord area;
        // data is cleared first; a null input leaves an empty area list rather than null.
        data = null;
        if (bytes == null)
        {
            areas = new ArrayList();
            return;
        }
        list = new ArrayList();
        for (offset = 0; offset < bytes.Length; offset += 4)
        {
            start = BitConverter.ToUInt16(bytes, offset);
            // Records stop at the first start past the text, and the areas gathered so far are
            // kept.
            if (start >= akcy.Length)
            {
                SetAreas(list);
                return;
            }
            // Text before the first run gets a leading area from offset 0, formatted with
            // cell.BuildFormula().apbv().
            if (offset == 0 && start != 0)
            {
                area = new AreaRecord(0, start, cell.Owner().agqe(), false);
                area.amkj().xpo(cell.BuildFormula().apbv());
                list.Add(area);
            }
            index = BitConverter.ToUInt16(bytes, offset + 2);
            if (offset + 4 < bytes.Length)
            {
                // For example, an 11-character text with records (start 0, index 2) and (start 6,
                // index 3) gives an area of length 6 at 0 and one of length 11 - 6 = 5 at 6.
                // Unlike SplitParts, nothing here clamps lengths or skips empty runs.
                length = BitConverter.ToUInt16(bytes, offset + 4) - start;
            }
            else
            {
                length = akcy.Length - start;
            }
            area = new AreaRecord(start, length, cell.Owner().agqe(), false);
            area.amkj().xpo(cell.Owner().agqe().tbp(index));
            list.Add(area);
        }
        areas = list;
    }

    internal void ParseAndRelease(Cell5 cell)
    {
        // ParseBytes nulls data itself, but the array has already been passed as the argument, so
        // parsing still sees the old bytes.
        ParseBytes(data, cell);
        data = null;
    }

    internal void CopyAreasFrom(Cell5 sourceCell, FormulaBlock source, Cell5 targetCell)
    {
        ArrayList list;
        int index;
        AreaRecord sourceArea;
        AreaRecord targetArea;
        akcy = source.akcy;
        areas = new ArrayList();
        data = null;
        // SplitParts may insert a leading area into the source's own list; a null result leaves
        // this block with an empty list.
        list = source.SplitParts(sourceCell.Owner().agqe(), sourceCell);
        for (index = 0; list != null && index < list.Count; index++)
        {
            sourceArea = (AreaRecord)list[index];
            // Each copy keeps the source area's amkh and amki values but is bound to the target
            // cell's context, and its value is set from the source's amkk.
            targetArea = new AreaRecord(sourceArea.amkh(), sourceArea.amki(), targetCell.Owner().agqe(), false);
            targetArea.amkj().xpo(sourceArea.amkk());
            areas.Add(targetArea);
        }
    }

    internal ArrayList SplitParts(SheetContext3 context, Cell5 cell)
    {
        ArrayList list;
        int offset;
        int start;
        int index;
        int length;
        AreaRecord area;
        AreaRecord first;
        AreaRecord lead;
        CellInfo3 cellInfo;
        byte[] buffer;
        // An existing area list is passed through AreaListUtil.alez against the displayed text
        // length and then returned itself, not a copy, so callers share it with this block, along
        // with any lead area inserted below.
        if (areas != null && areas.Count != 0)
        {
            AreaListUtil.alez(areas, cell.DisplayText().Length, cell.__nc75cb66ae28d8ebc6eded002().apbv(), false);
            first = (AreaRecord)areas[0];
            if (first.amkh() != 0)
            {
                lead = new AreaRecord(0, first.amkh(), context, false);
                lead.amkj().xpo(cell.__nc75cb66ae28d8ebc6eded002().apbv());
                areas.Insert(0, lead);
            }
            return areas;
        }
        if (data == null)
        {
            return null;
        }
        buffer = data;
        list = new ArrayList();
        // An empty byte array means one area covering the whole text with the formatting from
        // cell.BuildFormula().apbv().
        if (buffer.Length == 0)
        {
            area = new AreaRecord(0, akcy.Length, context, false);
            area.amkj().xpo(cell.BuildFormula().apbv());
            list.Add(area);
            return list;
        }
        for (offset = 0; offset < buffer.Length; offset += 4)
        {
            start = BitConverter.ToUInt16(buffer, offset);
            if (start >= akcy.Length)
            {
                // Only a first record past the text yields a whole-text area; a later one ends the
                // list with the runs already built.
                if (offset == 0)
                {
                    area = new AreaRecord(0, akcy.Length, context, false);
                    area.amkj().xpo(cell.BuildFormula().apbv());
                    list.Add(area);
                }
                return list;
            }
            if (offset == 0 && start != 0)
            {
                lead = new AreaRecord(0, start, context, false);
                lead.amkj().xpo(cell.BuildFormula().apbv());
                list.Add(lead);
            }
            index = BitConverter.ToUInt16(buffer, offset + 2);
            if (offset + 4 < buffer.Length)
            {
                length = BitConverter.ToUInt16(buffer, offset + 4) - start;
            }
            else
            {
                length = akcy.Length - start;
            }
            // Clamped so a run never reaches past the text; for example with text length 10, start
            // 8 and next start 14, the length of 6 is cut to 2.
            if (start + length > akcy.Length)
            {
                length = akcy.Length - start;
            }
            // Zero or negative lengths, such as from a repeated start, are skipped without making
            // an area.
            if (length <= 0)
            {
                continue;
            }
            // Indexes above 4 shift down by one, so a stored 5 reads entry 4 and a stored 4 also
            // reads entry 4; indexes 0 to 3 are used as given.
            if (index > 4)
            {
                index--;
            }
            // An index outside context.tax() falls back to entry 0; for example with 10 entries a
            // stored 12 becomes 11, which is out of range, so entry 0 is used.
            if (index < context.tax().Count)
            {
                cellInfo = (CellInfo3)context.tax()[index];
            }
            else
            {
                cellInfo = (CellInfo3)context.tax()[0];
            }
            area = new AreaRecord(start, length, context, false);
            // A null entry still yields an area, but without xpo being called on it.
            if (cellInfo != null)
            {
                area.amkj().xpo(cellInfo);
            }
            list.Add(area);
        }
        return list;
    }

    internal bool MatchesNameAndData(string text, byte[] bytes)
    {
        byte[] array;
        bool flag = default(bool);
        int index;
        // string == compares by value; when data is null the result is false even if the text
        // matches.
        if (akcy == text)
        {
            if (data != null)
            {
                array = data;
                // The lengths are compared first, then the bytes one by one, stopping at the first
                // difference.
                if (array.Length != bytes.Length)
                {
                    return false;
                }
                flag = true;
                for (index = 0; index < bytes.Length; index++)
                {
                    if (array[index] != bytes[index])
                    {
                        flag = false;
                        break;
                    }
                }
                return flag;
            }
        }
        return false;
    }
}
