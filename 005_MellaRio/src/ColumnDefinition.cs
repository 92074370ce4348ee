/*
 * Holds one field definition: a name, a 16-bit Flags word of packed state bits, optional caption
 * and sxAddl bytes, and a list of CellEntry values, and writes it out as binary records. The state
 * methods test and set bit combinations in Flags and in a private extraFlags byte, and several of
 * them fall back to AllItemsEmpty. The sizing methods return, per value type, the same byte counts
 * the Write*Value helpers emit, because Serialize allocates each buffer from a computed size
 * before WriteItems fills it. The label methods take the smallest and largest item values and
 * build arrays of group labels, each with a bound label at both ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal class ColumnDefinition
{
    #region Fields

    /// <summary>
    /// Owner of this definition; Text reaches the workbook through it and CountMatches scans its
    /// alab list.
    /// </summary>
    private DrawingKey parent;
    internal string name;
    /// <summary>
    /// Packed state bits. 0x0001/0x0002 form an exclusive pair read by IsEnabled, 0x0010 is pinned,
    /// 0x0020 selected, 0x0040 sorted, 0x0080 locked, 0x0200 expanded, 0x0800 persisted and 0x8000
    /// root; 0x0100 is only ever set together with other bits.
    /// </summary>
    internal ushort Flags;
    /// <summary>
    /// CellEntry list whose lnh values may be null, string, double, int, short, DateTime or bool;
    /// any other type is neither sized nor written.
    /// </summary>
    internal ArrayList Items;
    internal string Caption;
    /// <summary>
    /// When non-null, Text evaluates these bytes instead of returning Caption. For a root field it
    /// must be assigned before ComputeTotalSize or WriteHeader, since both read its Length.
    /// </summary>
    internal byte[] sxAddl;
    /// <summary>
    /// Only the caption constructor creates this list. Serialize casts its elements to StyleRecord,
    /// and ComputeTotalSize counts 12 bytes for each.
    /// </summary>
    internal ArrayList Entries;
    internal ushort defaultPivotFieldSubtotals;
    internal int Position;
    internal int Depth;
    /// <summary>
    /// Read only when the field is pinned: Serialize writes Range.elm and then a list of bounds
    /// built from Range's other members.
    /// </summary>
    internal SxRng Range;
    internal int sxExtIdx;
    internal bool bLastRefresh;
    internal bool IsLocked;
    /// <summary>
    /// Second bit set: 0x01 makes AllItemsEmpty return true when no empty item is found, and 0x10
    /// is the busy bit.
    /// </summary>
    private byte extraFlags;

    /// <summary>
    /// Static map from an exact string to a one-byte code. WriteItems builds it the first time it
    /// meets a string value, and every instance then shares it.
    /// </summary>
    private static Dictionary<string, byte> errorCodes;

    #endregion

    #region Constructor

    /// <summary>
    /// Flags 0x0401 sets the enabled bit 0x0001 plus 0x0400. Name, Items and Entries stay null.
    /// </summary>
    internal ColumnDefinition(DrawingKey parent)
    {
        this.parent = parent;
        Flags = 0x0401;
    }

    /// <summary>
    /// Throws on a null or empty name. When bInWorkbook is false, Flags becomes 0x0402, which sets
    /// 0x0002 instead of 0x0001, so IsEnabled returns false.
    /// </summary>
    internal ColumnDefinition(DrawingKey parent, string name, bool bInWorkbook)
    {
        if (name == null || name == string.Empty)
        {
            throw new FormulaException(ErrorCode2.ArgumentError, Strings.ParameterCantBeNullOrEmptyString);
        }

        this.parent = parent;
        Flags = 0x0401;
        if (!bInWorkbook) Flags = 0x0402;
        this.name = name;
    }

    /// <summary>
    /// 0x8425 is root 0x8000 + 0x0400 + selected 0x0020 + 0x0004 + enabled 0x0001. Entries is
    /// created here because the root paths of sizing and Serialize read it, but sxAddl still has to
    /// be set before either runs.
    /// </summary>
    internal ColumnDefinition(DrawingKey parent, string name, string caption)
    {
        if (name == null || name == String.Empty)
        {
            throw new FormulaException(ErrorCode2.ArgumentError, Strings.ParameterCantBeNullOrEmptyString);
        }

        this.parent = parent;
        this.Flags = 0x8425;
        this.name = name;
        this.Caption = caption;
        Entries = new ArrayList();
    }

    #endregion

    #region Methods

    #region State

    internal DrawingKey Parent()
    {
        return parent;
    }

    /// <summary>
    /// Ready means all four bits of mask 0x09A0 (0x0800, 0x0100, 0x0080, 0x0020) are set; even then
    /// the result depends on AllItemsEmpty.
    /// </summary>
    internal bool IsReady()
    {
        if ((Flags & 0x09A0) == 0x09A0)
        {
            return AllItemsEmpty();
        }
        return false;
    }

    /// <summary>
    /// Returns Caption when there are no sxAddl bytes, or when anything in the evaluation path
    /// throws.
    /// </summary>
    internal string Text()
    {
        string text;
        try
        {
            if (sxAddl == null)
            {
                text = Caption;
            }
            else
            {
                Workbook2 workbook = parent.akzo.ackn;
                // The parent is handed to the workbook before ansu evaluates the bytes, and null
                // is handed back afterwards, so the evaluation runs with this field's owner as
                // context.
                workbook.sqz(parent);
                text = workbook.sra().ansu(0, sxAddl, 0, 0, false);
                workbook.sqz(null);
            }
        }
        catch
        {
            text = Caption;
        }
        return text;
    }

    internal bool IsEnabled()
    {
        return (Flags & 0x0001) != 0;
    }

    /// <summary>
    /// Clears both low bits with 0xFFFC, then sets exactly one of them. For example, 0x0402 with
    /// true becomes 0x0401.
    /// </summary>
    internal void SetEnabled(bool value)
    {
        if (value)
        {
            Flags &= 0xFFFC;
            Flags |= 0x0001;
        }
        else
        {
            Flags &= 0xFFFC;
            Flags |= 0x0002;
        }
    }

    internal bool IsExpanded()
    {
        return (Flags & 0x0200) != 0;
    }

    /// <summary>
    /// Editing is refused when the locked bit 0x0080 or the persisted bit 0x0800 is set.
    /// </summary>
    internal bool CanEdit()
    {
        if (IsLocked2())
        {
            return false;
        }
        return !IsPersisted();
    }

    internal bool IsSelected()
    {
        return (Flags & 0x0020) != 0;
    }

    /// <summary>
    /// True sets 0x0020 and 0x0100. False clears 0x0020 and the sorted bit 0x0040 (mask 0xFF9F) but
    /// leaves 0x0100 set.
    /// </summary>
    internal void SetSelectedState(bool value)
    {
        if (value)
            Flags |= 0x0120;
        else
            Flags &= 0xFF9F;
    }

    internal bool IsSorted()
    {
        return (Flags & 0x0040) != 0;
    }

    /// <summary>
    /// True sets 0x0020, 0x0040 and 0x0100. False clears only 0x0040.
    /// </summary>
    internal void SetMarked(bool value)
    {
        if (value)
            Flags |= 0x0160;
        else
            Flags &= 0xFFBF;
    }

    /// <summary>
    /// Of the three bits in 0x0160, this needs 0x0020 and 0x0100 set and 0x0040 clear. So it is
    /// true after SetSelectedState(true) or ApplyCollapsedState(true), but false right after
    /// SetMarked(true), which leaves the masked value at 0x0160.
    /// </summary>
    internal bool IsMarked()
    {
        return (Flags & 0x0160) == 0x0120;
    }

    /// <summary>
    /// True clears 0x0040 and sets 0x0120, which makes IsMarked true. False leaves Flags unchanged.
    /// </summary>
    internal void ApplyCollapsedState(bool value)
    {
        if (value)
        {
            Flags &= 0xFFBF;
            Flags |= 0x0120;
        }
    }

    internal bool IsLocked2()
    {
        return (Flags & 0x0080) != 0;
    }

    internal void SetLocked(bool value)
    {
        if (value)
            Flags |= 0x0080;
        else
            Flags &= 0xFF7F;
    }

    internal bool IsPersisted()
    {
        return (Flags & 0x0800) != 0;
    }

    /// <summary>
    /// True sets 0x0800 and 0x0100. False clears only 0x0800, leaving 0x0100 in place.
    /// </summary>
    internal void SetPersisted(bool value)
    {
        if (value)
            Flags |= 0x0900;
        else
            Flags &= 0xF7FF;
    }

    /// <summary>
    /// Any state other than pending save is deletable; a pending-save field is deletable only when
    /// AllItemsEmpty holds.
    /// </summary>
    internal bool IsDeletable()
    {
        if (!IsPendingSave())
        {
            return true;
        }
        return AllItemsEmpty();
    }

    internal bool IsDirtyFlagSet()
    {
        return (Flags & 0x0008) != 0;
    }

    internal bool IsRoot()
    {
        return (Flags & 0x8000) != 0;
    }

    internal void SetRoot(bool value)
    {
        if (value)
            Flags |= 0x8000;
        else
            Flags &= 0x7FFF;
    }

    internal bool IsPinned()
    {
        return (Flags & 0x0010) != 0;
    }

    internal void SetPinned(bool value)
    {
        if (value)
            Flags |= 0x0010;
        else
            Flags &= 0xFFEF;
    }

    /// <summary>
    /// The 0x09A0 states are exact matches: 0x0900 is pending save, 0x0120 saved, 0x0080 detached
    /// and 0x09A0 ready. Any other combination of those four bits matches none of them.
    /// </summary>
    internal bool IsPendingSave()
    {
        return (Flags & 0x09A0) == 0x0900;
    }

    internal bool IsSavedState()
    {
        return (Flags & 0x09A0) == 0x0120;
    }

    internal bool IsDetached()
    {
        return (Flags & 0x09A0) == 0x0080;
    }

    /// <summary>
    /// True only when the masked bits match none of saved, detached or pending save; for example,
    /// ready (0x09A0) counts as removable.
    /// </summary>
    internal bool IsRemovable()
    {
        if (IsSavedState() || IsDetached())
        {
            return false;
        }
        return !IsPendingSave();
    }

    /// <summary>
    /// Outside the pending-save and saved states this returns true; inside them the result comes
    /// from AllItemsEmpty.
    /// </summary>
    internal bool IsNotEmptyLeaf()
    {
        if (!IsPendingSave() && !IsSavedState())
        {
            return true;
        }
        return AllItemsEmpty();
    }

    internal bool IsBusy()
    {
        return (extraFlags & 0x10) != 0;
    }

    internal void SetBusy(bool value)
    {
        if (value)
            extraFlags |= 0x10;
        else
            extraFlags &= 0xEF;
    }

    /// <summary>
    /// Returns true as soon as any item, or its lnh value, is null. With no such item, including a
    /// null or empty Items list, the result comes from the 0x01 bit of extraFlags.
    /// </summary>
    internal bool AllItemsEmpty()
    {
        if (Items != null)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                CellEntry entry = (CellEntry)Items[i];
                if (entry == null || entry.lnh == null)
                {
                    return true;
                }
            }
        }
        return (extraFlags & 0x01) != 0;
    }

    internal void SetFlagged(bool value)
    {
        if (value)
            extraFlags |= 0x01;
        else
            extraFlags &= 0xFE;
    }

    /// <summary>
    /// Needs AllItemsEmpty to be true first; then a null Items list counts as single, and otherwise
    /// the list must hold exactly one entry.
    /// </summary>
    internal bool HasSingleItem()
    {
        if (!AllItemsEmpty())
        {
            return false;
        }
        if (Items == null)
        {
            return true;
        }
        return Items.Count == 1;
    }

    /// <summary>
    /// Returns the zero-based position of this instance in parent.alab, matched by reference. A
    /// missing instance also gives 0, the same as the first position.
    /// </summary>
    internal int CountMatches()
    {
        int index = 0;
        foreach (ColumnDefinition column in parent.alab)
        {
            if (column == this)
            {
                return index;
            }
            index++;
        }
        return 0;
    }

    internal void SetDepth(int depth)
    {
        Depth = depth;
    }

    #endregion

    #region Sizes

    private int GetItemsSize()
    {
        return GetListSize(Items);
    }

    /// <summary>
    /// Per-value byte counts: null 4, string with a one-byte code 6, other string 6 plus azzv of
    /// the text, double, int or DateTime 12, short or bool 6. For example, a list of null, 2.5 and
    /// true sizes to 4 + 12 + 6 = 22.
    /// </summary>
    private int GetListSize(ArrayList list)
    {
        int size = 0;
        if (list == null)
        {
            return size;
        }

        foreach (object item in list)
        {
            if (item == null)
            {
                size += 4;
                continue;
            }

            object value = ((CellEntry)item).lnh;
            if (value == null)
            {
                size += 4;
            }
            else if (value is string)
            {
                bool flag = false;
                // xme reports whether the text is an error value and sets flag; only an error
                // result with flag left false takes the fixed 6-byte size, the length of a
                // WriteByteValue record.
                bool isError = ErrorFactory.xme((string)value, ref flag);
                if (isError && !flag)
                    size += 6;
                else
                    size += 6 + AddressValidator.azzv((string)value);
            }
            else if (value is double)
            {
                size += 12;
            }
            else if (value is int)
            {
                size += 12;
            }
            else if (value is short)
            {
                size += 6;
            }
            else if (value is DateTime)
            {
                size += 12;
            }
            else if (value is bool)
            {
                size += 6;
            }
        }

        return size;
    }

    /// <summary>
    /// Range must be non-null here, since its elm list is read without a check.
    /// </summary>
    private int GetRangeSize()
    {
        return GetListSize(Range.elm);
    }

    /// <summary>
    /// Base size is 20 + azzv(name) + 6. A root adds the 8-byte header plus its sxAddl bytes and 12
    /// per entry, so a 10-byte sxAddl with 2 entries adds 18 + 24. A non-root adds its Items sizes.
    /// </summary>
    internal int ComputeTotalSize()
    {
        int nRecordSize = 20 + AddressValidator.azzv(name);
        nRecordSize += 6;

        if (IsRoot())
        {
            nRecordSize += 8 + sxAddl.Length;
            nRecordSize += Entries.Count * 12;
            return nRecordSize;
        }

        nRecordSize += GetItemsSize();
        return nRecordSize;
    }

    #endregion

    #region Writing

    /// <summary>
    /// Writes type bytes 0xF9 0x00, a 16-bit length of 4 + sxAddl.Length, the sxAddl length and the
    /// entry count (16-bit values in BitConverter's machine byte order), then the bytes. With 10
    /// bytes the length field is 14 and it returns 18, the amount ComputeTotalSize adds.
    /// </summary>
    internal int WriteHeader(byte[] data, int iOffset)
    {
        data[iOffset++] = 0xF9;
        data[iOffset++] = 0x00;
        Array.Copy(BitConverter.GetBytes((short)(4 + sxAddl.Length)), 0, data, iOffset, 2);
        iOffset += 2;
        Array.Copy(BitConverter.GetBytes((short)(sxAddl.Length)), 0, data, iOffset, 2);
        Array.Copy(BitConverter.GetBytes((short)(Entries.Count)), 0, data, iOffset + 2, 2);
        iOffset += 4;
        Array.Copy(sxAddl, 0, data, iOffset, sxAddl.Length);

        return (8 + sxAddl.Length);
    }

    /// <summary>
    /// Always 12 bytes: type 0xF6 0x00, length 8, two zero bytes, iLength as a 16-bit value, 0xFF
    /// 0xFF, then two zero bytes. The last write skips the increment because nothing follows it.
    /// </summary>
    internal int WriteEmptyRecord(byte[] data, int iOffset, int iLength)
    {
        data[iOffset++] = 0xF6; data[iOffset++] = 0x00;
        data[iOffset++] = 0x08; data[iOffset++] = 0x00;
        data[iOffset++] = 0x00; data[iOffset++] = 0x00;
        Array.Copy(BitConverter.GetBytes((UInt16)iLength), 0, data, iOffset, 2); iOffset += 2;
        data[iOffset++] = 0xFF; data[iOffset++] = 0xFF;
        data[iOffset++] = 0x00; data[iOffset] = 0x00;
        return 12;
    }

    /// <summary>
    /// Writing always starts at offset 0, so data must be a buffer sized by GetListSize for this
    /// same list, or a later write runs past its end.
    /// </summary>
    internal void WriteItems(byte[] data, ArrayList items)
    {
        int iOffset = 0;
        foreach (object item in items)
        {
            if (item == null)
            {
                iOffset += WriteNullValue(data, iOffset);
                continue;
            }

            object value = ((CellEntry)item).lnh;
            if (value == null)
            {
                iOffset += WriteNullValue(data, iOffset);
            }
            else if (value is string)
            {
                string text = (string)value;
                // Built once on first use with seven entries; Add would throw if two of the keys
                // were equal.
                if (errorCodes == null)
                {
                    Dictionary<string, byte> table = new Dictionary<string, byte>(7);
                    table.Add(RecordTableEnumerator.b("", 7), 7);
                    table.Add(RecordTableEnumerator.b("", 7), 42);
                    table.Add(RecordTableEnumerator.b("", 7), 29);
                    table.Add(RecordTableEnumerator.b("", 7), 0);
                    table.Add(RecordTableEnumerator.b("", 7), 36);
                    table.Add(RecordTableEnumerator.b("", 7), 23);
                    table.Add(RecordTableEnumerator.b("", 7), 15);
                    errorCodes = table;
                }

                byte errorCode;
                // Only an exact key match gets the 6-byte code record; every other string,
                // including ones differing only in case, is written as a string record.
                if (errorCodes.TryGetValue(text, out errorCode))
                    iOffset += WriteByteValue(data, iOffset, errorCode);
                else
                    iOffset += WriteStringValue(data, iOffset, text);
            }
            else if (value is double)
            {
                iOffset += WriteDoubleValue(data, iOffset, (double)value);
            }
            else if (value is short)
            {
                iOffset += WriteInt16Value(data, iOffset, (short)value);
            }
            else if (value is int)
            {
                // An int is widened and written as a 12-byte double record, matching the 12 bytes
                // GetListSize counts for int; a short keeps its 6-byte record.
                iOffset += WriteDoubleValue(data, iOffset, (double)(int)value);
            }
            else if (value is DateTime)
            {
                iOffset += WriteDateValue(data, iOffset, (DateTime)value);
            }
            else if (value is bool)
            {
                iOffset += WriteBoolValue(data, iOffset, (bool)value);
            }
        }
    }

    internal void Serialize(BinaryStreamWriter writer)
    {
        // The header and index records are always written first, whatever else follows.
        HeaderRecord header = new HeaderRecord(this);
        header.__n5feceb66ffc86f38d952786c(writer);
        IndexRecord2 index = new IndexRecord2(defaultPivotFieldSubtotals);
        index.__n5feceb66ffc86f38d952786c(writer);

        // A root writes an items record and then one ItemRecord per entry. Nothing from Items or
        // Range is written on this path.
        if (IsRoot())
        {
            ItemsRecord itemsRecord = new ItemsRecord(this);
            itemsRecord.__n5feceb66ffc86f38d952786c(writer);
            foreach (StyleRecord styleRecord in Entries)
            {
                ItemRecord itemRecord = new ItemRecord(styleRecord);
                itemRecord.__n5feceb66ffc86f38d952786c(writer);
            }
            return;
        }

        byte[] buffer = null;
        // Not pinned: Items goes out as one buffer, and a null Items list writes nothing beyond
        // the two leading records.
        if (!IsPinned())
        {
            if (Items != null)
            {
                buffer = new byte[GetItemsSize()];
                WriteItems(buffer, Items);
                writer.Write(buffer);
            }
            return;
        }

        // Pinned but with no Range or no elm list, output stops after the header and index
        // records.
        if (Range == null || Range.elm == null)
        {
            return;
        }

        buffer = new byte[GetRangeSize()];
        WriteItems(buffer, Range.elm);
        writer.Write(buffer);

        // The range record sits between the elm values and the bounds list built below.
        PivotRangeRecord rangeRecord = new PivotRangeRecord(Range);
        rangeRecord.__n5feceb66ffc86f38d952786c(writer);

        ArrayList values = new ArrayList();
        CellEntry cell;
        // A nonzero ell writes elo, elp and elt cast to short, so elt takes a 6-byte Int16 record,
        // then Items if present. The other branch writes elq, els and elt uncast, and needs Items
        // non-null because AddRange throws on null.
        if ((int)Range.ell != 0)
        {
            cell = new CellEntry();
            cell.lnh = Range.elo;
            values.Add(cell);
            cell = new CellEntry();
            cell.lnh = Range.elp;
            values.Add(cell);
            cell = new CellEntry();
            cell.lnh = (short)Range.elt;
            values.Add(cell);
            if (Items != null)
            {
                values.AddRange(Items);
            }
        }
        else
        {
            cell = new CellEntry();
            cell.lnh = Range.elq;
            values.Add(cell);
            cell = new CellEntry();
            cell.lnh = Range.els;
            values.Add(cell);
            cell = new CellEntry();
            cell.lnh = Range.elt;
            values.Add(cell);
            values.AddRange(Items);
        }

        buffer = new byte[GetListSize(values)];
        WriteItems(buffer, values);
        writer.Write(buffer);
    }

    /// <summary>
    /// Type 0xCB 0x00, length 2, the code byte and a zero pad, 6 bytes in all.
    /// </summary>
    internal static int WriteByteValue(byte[] data, int iOffset, byte value)
    {
        data[iOffset++] = 0xCB;
        data[iOffset++] = 0x00;
        data[iOffset++] = 0x02;
        data[iOffset++] = 0x00;
        data[iOffset++] = value;
        data[iOffset++] = 0x00;
        return 6;
    }

    /// <summary>
    /// Type 0xCF 0x00 with a zero length and no payload, 4 bytes.
    /// </summary>
    internal static int WriteNullValue(byte[] data, int iOffset)
    {
        data[iOffset++] = 0xCF;
        data[iOffset++] = 0x00;
        data[iOffset++] = 0x00;
        data[iOffset++] = 0x00;
        return 4;
    }

    /// <summary>
    /// Bytes 2–3 are a length placeholder, filled once the encoded size is known; bytes 4–5 hold
    /// the character count. If akcr reports 3 bytes, the length field is 5 and the method returns
    /// 9.
    /// </summary>
    internal static int WriteStringValue(byte[] data, int iOffset, string value)
    {
        int start = iOffset;
        data[iOffset++] = 0xCD;
        data[iOffset++] = 0x00;
        iOffset += 2;
        int length = value.Length;
        Array.Copy(BitConverter.GetBytes((short)length), 0, data, iOffset, 2);
        iOffset += 2;

        // An empty string gets length field 3 and a return of 7, although only 6 bytes are
        // written; the seventh keeps whatever the buffer held there.
        if (value == "")
        {
            Array.Copy(BitConverter.GetBytes((short)3), 0, data, start + 2, 2);
            return 7;
        }

        int byteCount = StringEncoder.akcr(data, iOffset, value);
        Array.Copy(BitConverter.GetBytes((short)(2 + byteCount)), 0, data, start + 2, 2);
        return 4 + byteCount + 2;
    }

    /// <summary>
    /// Type 0xC9 0x00, length 8, then the 8 bytes of the double, 12 bytes in all.
    /// </summary>
    internal static int WriteDoubleValue(byte[] data, int iOffset, double value)
    {
        data[iOffset++] = 0xC9;
        data[iOffset++] = 0x00;
        data[iOffset++] = 0x08;
        data[iOffset++] = 0x00;
        Array.Copy(BitConverter.GetBytes(value), 0, data, iOffset, 8);
        return 12;
    }

    /// <summary>
    /// Type 0xCC 0x00, length 2, then the 16-bit value, 6 bytes.
    /// </summary>
    internal static int WriteInt16Value(byte[] data, int iOffset, short value)
    {
        data[iOffset++] = 0xCC;
        data[iOffset++] = 0x00;
        data[iOffset++] = 0x02;
        data[iOffset++] = 0x00;
        Array.Copy(BitConverter.GetBytes(value), 0, data, iOffset, 2);
        return 6;
    }

    /// <summary>
    /// Type 0xCA 0x00, length 2, then 1 or 0 and a zero pad byte.
    /// </summary>
    internal static int WriteBoolValue(byte[] data, int iOffset, bool value)
    {
        data[iOffset++] = 0xCA;
        data[iOffset++] = 0x00;
        data[iOffset++] = 0x02;
        data[iOffset++] = 0x00;
        data[iOffset++] = (byte)(value ? 1 : 0);
        data[iOffset++] = 0x00;
        return 6;
    }

    /// <summary>
    /// Type 0xCE 0x00, length 8, then a 16-bit year and month and one byte each for day, hour,
    /// minute and second; milliseconds are dropped.
    /// </summary>
    internal static int WriteDateValue(byte[] data, int iOffset, DateTime value)
    {
        data[iOffset++] = 0xCE;
        data[iOffset++] = 0x00;
        data[iOffset++] = 0x08;
        data[iOffset++] = 0x00;
        Array.Copy(BitConverter.GetBytes((ushort)value.Year), 0, data, iOffset, 2);
        Array.Copy(BitConverter.GetBytes((ushort)value.Month), 0, data, iOffset + 2, 2);
        data[iOffset + 4] = (byte)value.Day;
        data[iOffset + 5] = (byte)value.Hour;
        data[iOffset + 6] = (byte)value.Minute;
        data[iOffset + 7] = (byte)value.Second;
        return 12;
    }

    #endregion

    #region Labels

    /// <summary>
    /// result[2] is a kind tag set when any date or number is found, and result[0]/result[1] hold
    /// the smallest and largest sorted value. Items must be non-null. If the branch that reads
    /// dates is taken, at least one DateTime is needed, or dates[0] throws.
    /// </summary>
    internal string[] GetDateRange()
    {
        string[] result = new string[3];
        ArrayList dates = new ArrayList();
        ArrayList numbers = new ArrayList();

        foreach (object item in Items)
        {
            CellEntry entry = (CellEntry)item;
            if (entry.lnh is DateTime)
            {
                result[2] = RecordTableEnumerator.b("", 11);
                dates.Add((DateTime)entry.lnh);
            }
            else if (entry.lnh is int || entry.lnh is double)
            {
                result[2] = RecordTableEnumerator.b("", 11);
                // Ints and doubles are both converted to double so they sort together.
                numbers.Add(Convert.ToDouble(entry.lnh));
            }
        }

        if (result[2] != null && result[2].Equals(RecordTableEnumerator.b("", 11)))
        {
            dates.Sort();
            DateTime first = (DateTime)dates[0];
            result[0] = first.ToString(RecordTableEnumerator.b("", 11), CultureInfo.InvariantCulture);
            DateTime last = (DateTime)dates[dates.Count - 1];
            result[1] = last.ToString(RecordTableEnumerator.b("", 11), CultureInfo.InvariantCulture);
        }
        else if (result[2] != null && result[2].Equals(RecordTableEnumerator.b("", 11)))
        {
            numbers.Sort();
            result[0] = numbers[0].ToString();
            result[1] = numbers[numbers.Count - 1].ToString();
        }

        return result;
    }

    /// <summary>
    /// Returns null when GetDateRange found no date or number. The date case gives 14 labels: a
    /// start bound, 12 fixed labels and an end bound, each bound using only the date part before
    /// 'T'.
    /// </summary>
    internal object[] GetValueLabels(SxRng range)
    {
        string[] bounds = GetDateRange();
        if (bounds[2] == null)
        {
            return null;
        }

        if (bounds[2].Equals(RecordTableEnumerator.b("", 12)))
        {
            object[] dateLabels = new object[14];
            dateLabels[0] = RecordTableEnumerator.b("", 12) + bounds[0].Split('T')[0];
            dateLabels[1] = RecordTableEnumerator.b("", 12);
            dateLabels[2] = RecordTableEnumerator.b("", 12);
            dateLabels[3] = RecordTableEnumerator.b("", 12);
            dateLabels[4] = RecordTableEnumerator.b("", 12);
            dateLabels[5] = RecordTableEnumerator.b("", 12);
            dateLabels[6] = RecordTableEnumerator.b("", 12);
            dateLabels[7] = RecordTableEnumerator.b("", 12);
            dateLabels[8] = RecordTableEnumerator.b("", 12);
            dateLabels[9] = RecordTableEnumerator.b("", 12);
            dateLabels[10] = RecordTableEnumerator.b("", 12);
            dateLabels[11] = RecordTableEnumerator.b("", 12);
            dateLabels[12] = RecordTableEnumerator.b("", 12);
            dateLabels[13] = RecordTableEnumerator.b("", 12) + bounds[1].Split('T')[0];
            return dateLabels;
        }

        if (!bounds[2].Equals(RecordTableEnumerator.b("", 12)))
        {
            return null;
        }

        // Bounds are parsed back with amec. The step is 1 when the start text has no '.', but any
        // span of 2 or less forces 0.1. The chosen step is stored in range.elt.
        double start = NumberFormatter3.amec(bounds[0]);
        double end = NumberFormatter3.amec(bounds[1]);
        double step = 0.1;
        if (bounds[0].IndexOf('.') == -1)
        {
            step = 1d;
        }
        if (end - start <= 2d)
        {
            step = 0.1;
        }

        range.elt = step;
        // Inner slots plus two bounds: start 1 and end 10 with step 1 give (int)(9/1) + 2 = 11
        // labels. With count 2 the loops do not run and the end bound keeps the parsed end.
        int count = (int)((end - start) / step) + 2;
        object[] labels = new object[count];
        labels[0] = RecordTableEnumerator.b("", 12) + start.ToString();

        if (step != 1d)
        {
            for (int i = 1; i < count - 1; i++)
            {
                end = start + step;
                labels[i] = start.ToString() + RecordTableEnumerator.b("", 12) + end.ToString();
                start = end;
            }
        }
        else
        {
            for (int i = 1; i < count - 1; i++)
            {
                end = start + step;
                // With integer steps, each inner label runs to end − 1 so adjacent groups do not
                // overlap, except the last, which runs to the true end. For 1..10 this gives
                // "1"…"1" through "8"…"8", then "9"…"10".
                if (i != count - 2)
                    labels[i] = start.ToString() + RecordTableEnumerator.b("", 12) + (end - 1d).ToString();
                else
                    labels[i] = start.ToString() + RecordTableEnumerator.b("", 12) + end.ToString();
                start = end;
            }
        }

        labels[count - 1] = RecordTableEnumerator.b("", 12) + end.ToString();
        return labels;
    }

    /// <summary>
    /// A single numeric value gives evenly stepped labels; otherwise kind picks a fixed date-part
    /// label set between two bounds taken from the date part of start and end. Kinds not handled
    /// below return null.
    /// </summary>
    internal object[] BuildLabels(string start, string end, ArrayList values, double step, ValueKind8 kind)
    {
        if (values.Count == 1 && kind == ValueKind8.Number)
        {
            double first = NumberFormatter3.amec(start);
            double last = NumberFormatter3.amec(end);
            int count;
            // The remainder is truncated to int, so fractional remainders under 1 count as none.
            // For 0..10 step 3, the remainder 1 gives 3 + 1 + 2 = 6 labels: a bound, 0–2, 3–5,
            // 6–8, 9–11, and an end bound of 12. For 0..1 step 0.3, the remainder 0.1 truncates to
            // 0, giving 5.
            if ((int)((last - first) % step) == 0)
                count = (int)((last - first) / step) + 2;
            else
                count = (int)((last - first) / step) + 1 + 2;

            object[] numberLabels = new object[count];
            numberLabels[0] = RecordTableEnumerator.b("", 12) + first.ToString();
            for (int i = 1; i < count - 1; i++)
            {
                last = first + step;
                numberLabels[i] = first.ToString() + RecordTableEnumerator.b("", 12) + (last - 1d).ToString();
                first = last;
            }
            numberLabels[count - 1] = RecordTableEnumerator.b("", 12) + last.ToString();
            return numberLabels;
        }

        string firstLabel = RecordTableEnumerator.b("", 12) + start.Split('T')[0];
        string lastLabel = RecordTableEnumerator.b("", 12) + end.Split('T')[0];

        switch (kind)
        {
            case ValueKind8.Seconds:
            case ValueKind8.Minutes:
                {
                    // 62 slots: a start bound, one label for each value 0 through 59, and an end
                    // bound.
                    object[] labels = new object[62];
                    labels[0] = firstLabel;
                    for (int i = 0; i < 60; i++)
                    {
                        if (i >= 10)
                            labels[i + 1] = string.Concat(RecordTableEnumerator.b("", 12), i);
                        else
                            labels[i + 1] = string.Concat(RecordTableEnumerator.b("", 12), i);
                    }
                    labels[61] = lastLabel;
                    return labels;
                }
            case ValueKind8.Hours:
                {
                    // 26 slots: a bound, a fixed label, 11 numbered labels, a second fixed label
                    // at 13, 11 more numbered labels at 14–24, and an end bound.
                    object[] labels = new object[26];
                    labels[0] = firstLabel;
                    labels[1] = RecordTableEnumerator.b("", 12);
                    for (int i = 1; i < 12; i++)
                    {
                        labels[i + 1] = string.Concat(i, RecordTableEnumerator.b("", 12));
                    }
                    labels[13] = RecordTableEnumerator.b("", 12);
                    for (int i = 1; i < 12; i++)
                    {
                        labels[i + 13] = string.Concat(i, RecordTableEnumerator.b("", 12));
                    }
                    labels[25] = lastLabel;
                    return labels;
                }
            case ValueKind8.Days:
                {
                    // 368 slots: a bound at 0, day labels in slots 1–366 and a bound at 367. The
                    // three loops below together fill each of slots 1–366 exactly once.
                    object[] labels = new object[368];
                    labels[0] = firstLabel;

                    string[] longMonths = new string[]
                    {
                        RecordTableEnumerator.b("", 12),
                        RecordTableEnumerator.b("", 12),
                        RecordTableEnumerator.b("", 12),
                        RecordTableEnumerator.b("", 12),
                        RecordTableEnumerator.b("", 12),
                        RecordTableEnumerator.b("", 12),
                        RecordTableEnumerator.b("", 12)
                    };
                    // The gaps place the seven 31-day runs at slots 1, 61, 122, 183, 214, 275 and
                    // 336. Months 0 and 4 add no gap because the previous run ends just before
                    // them.
                    int index = 0;
                    for (int month = 0; month < longMonths.Length; month++)
                    {
                        if (month == 1)
                            index += 29;
                        else if (month != 0 && month != 4)
                            index += 30;

                        for (int day = 1; day <= 31; day++)
                        {
                            index++;
                            labels[index] = string.Concat(day, RecordTableEnumerator.b("", 12), longMonths[month]);
                        }
                    }

                    string[] shortMonths = new string[]
                    {
                        RecordTableEnumerator.b("", 12),
                        RecordTableEnumerator.b("", 12),
                        RecordTableEnumerator.b("", 12),
                        RecordTableEnumerator.b("", 12)
                    };
                    // Starting at 60, the gaps place the four 30-day runs at slots 92, 153, 245
                    // and 306, filling the holes left between the 31-day runs.
                    index = 60;
                    for (int month = 0; month < shortMonths.Length; month++)
                    {
                        if (month == 2)
                            index += 62;
                        else
                            index += 31;

                        for (int day = 1; day <= 30; day++)
                        {
                            index++;
                            labels[index] = string.Concat(day, RecordTableEnumerator.b("", 12), shortMonths[month]);
                        }
                    }

                    // The 29-day run fills slots 32–60, between the first two 31-day runs.
                    index = 31;
                    for (int day = 1; day <= 29; day++)
                    {
                        index++;
                        labels[index] = string.Concat(day, RecordTableEnumerator.b("", 12));
                    }

                    labels[367] = lastLabel;
                    return labels;
                }
            case ValueKind8.Months:
                {
                    // 14 slots: two bounds around 12 fixed labels.
                    object[] labels = new object[14];
                    labels[0] = firstLabel;
                    labels[1] = RecordTableEnumerator.b("", 12);
                    labels[2] = RecordTableEnumerator.b("", 12);
                    labels[3] = RecordTableEnumerator.b("", 12);
                    labels[4] = RecordTableEnumerator.b("", 12);
                    labels[5] = RecordTableEnumerator.b("", 12);
                    labels[6] = RecordTableEnumerator.b("", 12);
                    labels[7] = RecordTableEnumerator.b("", 12);
                    labels[8] = RecordTableEnumerator.b("", 12);
                    labels[9] = RecordTableEnumerator.b("", 12);
                    labels[10] = RecordTableEnumerator.b("", 12);
                    labels[11] = RecordTableEnumerator.b("", 12);
                    labels[12] = RecordTableEnumerator.b("", 12);
                    labels[13] = lastLabel;
                    return labels;
                }
            case ValueKind8.Quarters:
                {
                    // 6 slots: two bounds around 4 fixed labels.
                    object[] labels = new object[6];
                    labels[0] = firstLabel;
                    labels[1] = RecordTableEnumerator.b("", 12);
                    labels[2] = RecordTableEnumerator.b("", 12);
                    labels[3] = RecordTableEnumerator.b("", 12);
                    labels[4] = RecordTableEnumerator.b("", 12);
                    labels[5] = lastLabel;
                    return labels;
                }
            case ValueKind8.Years:
                {
                    // Years are read with DateTime.Parse in the current culture from the part
                    // before 'T', and any parse failure is rethrown as ArgumentException.
                    string yearsFirst = RecordTableEnumerator.b("", 12) + start.Split('T')[0];
                    string yearsLast = RecordTableEnumerator.b("", 12) + end.Split('T')[0];
                    int firstYear = 0;
                    int lastYear = 0;
                    try
                    {
                        firstYear = DateTime.Parse(start.Split('T')[0]).Year;
                        lastYear = DateTime.Parse(end.Split('T')[0]).Year;
                    }
                    catch (Exception)
                    {
                        throw new ArgumentException(RecordTableEnumerator.b("", 12));
                    }

                    // One label per year plus two bounds: a span from year Y to Y + 2 gives 3 + 2
                    // = 5 labels, with Y, Y + 1 and Y + 2 in the middle slots.
                    int count = lastYear - firstYear + 1 + 2;
                    object[] labels = new object[count];
                    labels[0] = yearsFirst;
                    for (int i = 1; i < count - 1; i++)
                    {
                        labels[i] = firstYear.ToString();
                        firstYear++;
                    }
                    labels[count - 1] = yearsLast;
                    return labels;
                }
            default:
                break;
        }

        return null;
    }

    #endregion

    #endregion
}
