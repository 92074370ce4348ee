/*
 * Holds a table of shape properties keyed by 16-bit id, each a RankedItem with a PropertyKind, and
 * writes it as a record: an 8-byte header, one 6-byte fixed entry per property sorted by id, then
 * the variable-length data of complex entries in that same order. Typed getters and setters read
 * ints, 16.16 fixed-point floats, paired use/value flag bits, colours and strings from the same
 * entries. GetColor and GetPayload turn raw stored forms into Color or CellAddress2 objects in
 * place and change the entry's kind. SerializedSize turns Record entries back into Binary bytes
 * before the write loop, and moves their text into the owning CommandWriter's properties, where
 * GetPayload picks it up on the next read. The owner, a CommandWriter or ArrayDecoder, is used to
 * reach the workbook palette.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class BitFlagHelper2
{
    internal BitFlagHelper2(object owner)
    {
        this.owner = owner;
        entries = new Hashtable();
    }

    internal void Clear()
    {
        entries.Clear();
    }

    internal bool ContainsKey(UInt16 id)
    {
        return entries.ContainsKey(id);
    }

    /// <summary>
    /// The loop counter is an int, so last = 65535 ends the loop instead of wrapping around.
    /// </summary>
    internal void RemoveRange(UInt16 first, UInt16 last)
    {
        // Both ends are inclusive.
        for (int key = first; key <= last; key++)
        {
            // The cast matters because Hashtable compares boxed keys by type as well as value, so
            // an int key would never match the UInt16 keys stored by SetValue.
            entries.Remove((UInt16)key);
        }
    }

    internal void Remove(UInt16 id)
    {
        entries.Remove(id);
    }

    /// <summary>
    /// Replaces this table with a copy of source. Record values are copied through
    /// CellAddress2.CopyFrom and Binary arrays are cloned, so edits to them do not reach the
    /// source. Blip arrays, strings and other values are shared by reference.
    /// </summary>
    internal void CopyFrom(BitFlagHelper2 source)
    {
        // Clone followed by Clear leaves an empty table of the source's type, which the loop then
        // refills with new RankedItem objects.
        entries = (Hashtable)source.entries.Clone();
        entries.Clear();
        foreach (RankedItem record in source.entries.Values)
        {
            object temp = record.GetValue();
            switch (record.GetKind())
            {
                case PropertyKind.Record:
                    {
                        CellAddress2 copy = new CellAddress2();
                        copy.CopyFrom((CellAddress2)temp);
                        temp = copy;
                        break;
                    }
                case PropertyKind.Binary: temp = (byte[])((byte[])temp).Clone();
                    break;
            }
            RankedItem newrecord = new RankedItem(record.GetId(), record.GetKind(), temp);
            entries.Add(newrecord.GetId(), newrecord);
        }
    }


    internal int Count()
    {
        return entries.Count;
    }

    internal ArrayList GetSortedEntries()
    {
        //Order items by Key
        ArrayList list = new ArrayList();
        foreach (RankedItem item in entries.Values)
        {
            list.Add(item);
        }
        list.Sort(new KeyComparer());
        return list;
    }

    /// <summary>
    /// Counts only Blip entries; entries of every other kind are skipped.
    /// </summary>
    internal int ActiveCount()
    {
        int i = 0;
        foreach (RankedItem item in entries.Values)
        {
            if (item.GetKind() != PropertyKind.Blip)
            {
                continue;
            }
            i++;
        }

        return i;
    }

    /// <summary>
    /// Returns the byte count after the 8-byte header: 6 per entry plus the extra bytes of complex
    /// entries. For example, two entries, one of them the string "ab", give 12 + 4 + 2 = 18. This
    /// call also mutates entries, so Serialize relies on it running before its write loop.
    /// </summary>
    internal int SerializedSize()
    {
        int i = 0;
        CellAddress2 record = null;
        i = entries.Count * 6;
        foreach (RankedItem record2 in entries.Values)
        {
            if (!record2.IsComplex())
            {
                continue;
            }
            switch (record2.GetKind())
            {
                case PropertyKind.StringW:
                    {
                        string temp = (string)record2.GetValue();
                        // UTF-16 uses two bytes per char, plus a two-byte terminator.
                        i = i + (temp.Length * 2) + 2;
                        break;
                    }
                case PropertyKind.Record:
                    {
                        // record keeps the last Record entry seen; its text is what gets moved to
                        // the owner after the loop.
                        record = (CellAddress2)record2.GetValue();
                        DefinedNameRecord nameRecord = new DefinedNameRecord(record.GetName(), "", record.GetIndex(), record);
                        // Drops the 8-byte header of the built record. A record of length 40
                        // stores 32 bytes as the new Binary value.
                        int num4 = nameRecord.GetLength() - 8;
                        byte[] buffer = new byte[num4];
                        Array.Copy(nameRecord.GetData(), 8, buffer, 0, num4);
                        record2.SetValue(buffer);
                        record2.SetKind(PropertyKind.Binary);
                        i = i + num4;
                        break;
                    }
                case PropertyKind.Binary:
                    i = i + ((byte[])record2.GetValue()).Length;
                    break;
                case PropertyKind.Blip:
                    i = i + ((byte[])record2.GetValue()).Length;
                    break;
            }
        }
        // Moves the payload's text into the owner's own property table under 50061, because the
        // Binary form does not carry it. GetPayload reads it back from there and removes it.
        if ((owner is CommandWriter) && (record != null) && (record.GetText() != null) && (record.GetText() != ""))
        {
            ((CommandWriter)owner).GetProperties().SetValue((UInt16)50061, PropertyKind.StringW, record.GetText());
        }
        return i;
    }

    internal RankedItem GetEntry(UInt16 id)
    {
        return (RankedItem)entries[id];
    }

    /// <summary>
    /// Ids are masked with 16383, which clears the top two bits, so 16709 (16384 + 325) matches
    /// case 325. A zero value is never known, and ids 338 to 340 give false like any unlisted id.
    /// </summary>
    internal static Boolean IsKnownProperty(UInt16 id, int value)
    {
        if (value == 0)
        {
            return false;
        }
        switch (id & 16383)
        {
            case 325:
            case 326:
            case 337:
            case 341:
            case 342:
            case 343:
                return true;
            case 338:
            case 339:
            case 340:
                return false;
        }
        return false;
    }
    /// <summary>
    /// A null value removes the id. An existing entry keeps its RankedItem object and only has its
    /// kind and value replaced.
    /// </summary>
    internal void SetValue(UInt16 id, PropertyKind kind, object value)
    {
        if (value == null)
        {
            Remove(id);
            return;
        }
        if ((kind == PropertyKind.Integer) && (value is uint))
        {
            // Reinterprets the bits so GetInt's int unboxing works; 0xFFFFFFFF is stored as -1.
            value = (int)(uint)value;
        }
        RankedItem rec = GetEntry(id);
        if (rec != null)
        {
            rec.SetKind(kind);
            rec.SetValue(value);
            return;
        }
        entries.Add(id, new RankedItem(id, kind, value));
    }

    /// <summary>
    /// Reads the Record entry under 50050. The first time, it parses the stored Binary bytes into a
    /// CellAddress2 and caches it as the entry's value. Later calls return the cached object. Any
    /// other kind gives null.
    /// </summary>
    internal CellAddress2 GetPayload()
    {
        RankedItem record4 = GetEntry(50050);
        if (record4 == null)
        {
            return null;
        }
        if (record4.GetKind() == PropertyKind.Binary)
        {
            byte[] data = (byte[])record4.GetValue();
            RangeCollection strGroup = new RangeCollection(null);
            // Leaves 8 zero bytes in front of the data, standing in for the header that
            // SerializedSize cut off, so ParseRecords sees a whole record.
            byte[] buffer = new byte[data.Length + 8];
            Array.Copy(data, 0, buffer, 8, data.Length);
            strGroup.ParseRecords(buffer);
            record4.SetKind(PropertyKind.Record);
            record4.SetValue(strGroup.GetAt(0));
            CommandWriter writer = owner as CommandWriter;
            if ((writer != null) && (writer.GetContainer() != null))
            {
                // Restores the text that SerializedSize stored on the owner, then clears it so it
                // is not written again as a property of its own.
                string title = writer.GetProperties().GetString(50061);
                if ((title != null) && (title != ""))
                {
                    strGroup.GetAt(0).SetText(title);
                    writer.GetProperties().Remove(50061);
                }
            }
            return strGroup.GetAt(0);
        }
        if (record4.GetKind() == PropertyKind.Record)
        {
            return (CellAddress2)record4.GetValue();
        }
        return null;

    }

    internal byte[] GetBytes(UInt16 id)
    {
        RankedItem record = GetEntry(id);
        if (record == null)
        {
            return null;
        }
        if (record.GetKind() != PropertyKind.Binary)
        {
            return null;
        }
        return (byte[])record.GetValue();
    }

    /// <summary>
    /// A missing id gives an empty string, while an entry of a kind other than StringW or Binary
    /// gives null.
    /// </summary>
    internal string GetString(UInt16 id)
    {
        RankedItem record = GetEntry(id);
        if (record == null)
        {
            return "";
        }
        switch (record.GetKind())
        {
            case PropertyKind.StringW:
                return ((string)record.GetValue());
            case PropertyKind.Binary:
                byte[] array = (byte[])record.GetValue();
                // Binary text is UTF-16 ending in a two-byte terminator, which is cut off here;
                // the array must hold at least two bytes.
                return Encoding.Unicode.GetString(array, 0, array.Length - 2);
        }
        return null;
    }

    internal int GetInt(UInt16 id, int defaultValue)
    {
        RankedItem referenceItem = GetEntry(id);
        if (referenceItem == null)
        {
            return defaultValue;
        }
        object temp = referenceItem.GetValue();
        if (temp is Color)
        {
            Color color = (Color)temp;
            // The stored raw order has R in the low byte, then G, then B. Red comes back as
            // 0x0000FF, as in the raw value.
            return color.R | (color.G << 8) | (color.B << 16);
        }
        else
        {
            // The value must be a boxed int; other kinds make this cast throw.
            return (int)referenceItem.GetValue();
        }
    }

    /// <summary>
    /// The upper 16 bits act as a mask saying which flags are set, and the lower 16 bits hold their
    /// values. With bit 2, 0x00040004 gives true, 0x00040000 gives false, and 0x00000004 gives
    /// defaultValue.
    /// </summary>
    internal Boolean GetFlag(UInt16 id, int bit, Boolean defaultValue)
    {
        RankedItem item = GetEntry(id);
        if (item == null)
        {
            return defaultValue;
        }
        uint num = (uint)((int)item.GetValue());
        int num2 = ((int)1) << bit;
        if ((((long)(num >> 16)) & num2) != 0)
        {
            return ((((long)num) & num2) != 0);
        }
        return defaultValue;
    }
    /// <summary>
    /// Clears both the mask bit and the value bit, then sets the mask bit, and sets the value bit
    /// only when value is true. Since both bits were cleared first, the additions act as ORs. For
    /// bit 3 on an empty entry, true stores 0x00080008. bit must be below 16 so the mask bit stays
    /// inside 32 bits.
    /// </summary>
    internal void SetFlag(UInt16 id, int bit, bool value)
    {
        RankedItem item = this.GetEntry(id);
        if (item == null)
        {
            item = new RankedItem(id, PropertyKind.Integer, 0);
            this.entries.Add(id, item);
        }
        uint num3;
        uint num = 1u << bit;
        uint num2 = (uint)((int)item.GetValue());
        uint num4 = num << 16;
        num2 &= ~((uint)(num4 + num));
        if (value)
        {
            num3 = num2 + num4 + num;
        }
        else
        {
            num3 = num2 + num4;
        }
        item.SetValue((int)num3);
    }


    /// <summary>
    /// Decodes 16.16 fixed point: the high half is the signed whole part and the low half is the
    /// fraction. 0x00018000 gives 1.5.
    /// </summary>
    internal float GetFloat(UInt16 id, float defaultValue)
    {
        RankedItem referenceItem = GetEntry(id);
        if (referenceItem == null)
        {
            return defaultValue;
        }
        int num = (int)referenceItem.GetValue();
        return ((num >> 16) + (((float)(num & 65535)) / 65536));
    }

    /// <summary>
    /// Encodes in the same 16.16 form and stores it as an Integer. -1.5 becomes -98304
    /// (0xFFFE8000), which GetFloat decodes as -2 + 0.5.
    /// </summary>
    internal void SetFloat(UInt16 id, float value)
    {
        int integerPart = (int)value;
        int num2 = (integerPart << 16) + ((int)((value - integerPart) * 65536));
        this.SetValue(id, PropertyKind.Integer, num2);
    }

    internal static int EncodeFixed(float float1)
    {
        int num = (int)float1;
        return ((num << 16) + ((int)((float1 - num) * 65536)));
    }

    internal static float DecodeFixed(int int1)
    {
        return ((int1 >> 16) + (((float)(int1 & 65535)) / 65536));
    }

    /// <summary>
    /// Follows the owner chain to the workbook. Any owner other than CommandWriter or ArrayDecoder
    /// gives null.
    /// </summary>
    internal Workbook2 GetPalette()
    {
        if (owner is CommandWriter)
        {
            return ((CommandWriter)owner).GetOwner().GetWorkbook();
        }
        else if (owner is ArrayDecoder)
        {
            return ((ArrayDecoder)owner).GetOwner().GetParent().GetWorkbook();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// An int value is decoded by its top byte. 0, 2 and 4 mean RGB with red in the low byte, so
    /// 0x000000FF is red. 1 and 8 mean an index into the palette in the low 24 bits. A decoded
    /// colour is cached back as a Color entry, while an empty palette colour or any other top byte
    /// gives defaultColor without changing the entry.
    /// </summary>
    internal Color GetColor(UInt16 id, Color defaultColor)
    {
        RankedItem item = GetEntry(id);
        if (item == null)
        {
            return defaultColor;
        }
        if (item.GetKind() == PropertyKind.Color)
        {
            return ((Color)item.GetValue());
        }
        int num = (int)item.GetValue();
        Color color = defaultColor;
        int num2 = (num >> 24) & 255;
        switch (num2)
        {
            case 0:
            case 2:
            case 4:
                color = Color.FromArgb(num & 255, (num >> 8) & 255, (num >> 16) & 255);
                item.SetValue(color);
                item.SetKind(PropertyKind.Color);
                return color;
            case 1:
            case 8:
                color = this.GetPalette().GetColorTable().GetColor(num & 16777215);
                if (color.IsEmpty)
                {
                    return defaultColor;
                }
                item.SetValue(color);
                item.SetKind(PropertyKind.Color);
                return color;
            default:
                return defaultColor;
        }
    }

    /// <summary>
    /// A missing id counts as true. A Color entry gives ColorHelper.IsAutomatic's result. For an
    /// int, palette forms 1 and 8 need an index of at least 64, top byte 16 always gives true, and
    /// any other top byte gives false.
    /// </summary>
    internal Boolean HasVisibleColor(UInt16 id)
    {
        RankedItem item = GetEntry(id);
        if (item == null)
        {
            return true;
        }
        if (item.GetKind() == PropertyKind.Color)
        {
            return ColorHelper.IsAutomatic((Color)item.GetValue());
        }
        int num = (int)item.GetValue();
        switch ((num >> 24) & 255)
        {
            case 1:
            case 8:
                return (num & 16777215) >= 64;
            case 16:
                return true;
        }
        return false;
    }


    /// <summary>
    /// Writes the whole record at offset and returns its length, header included. buffer must hold
    /// offset + 8 + SerializedSize() bytes.
    /// </summary>
    internal int Serialize(DrawingShape shape, byte[] buffer, int offset, bool tertiary)
    {
        int num;

        ushort var2 = 3;
        // The low 4 bits carry 3 and the property count goes above them; 5 entries give 0x53.
        var2 = (ushort)(var2 | (this.Count() << 4));
        Array.Copy(BitConverter.GetBytes(var2), 0, buffer, offset, 2);
        if (tertiary)
        {
            // Type bytes are little-endian: 0xF122 when tertiary, 0xF00B otherwise.
            buffer[offset + 2] = 34;
            buffer[offset + 3] = 0xf1;
        }
        else
        {
            buffer[offset + 2] = 11;
            buffer[offset + 3] = 240;
        }
        num = SerializedSize();
        Array.Copy(BitConverter.GetBytes(num), 0, buffer, offset + 4, 4);
        offset = offset + 8;
        ArrayList sorted = GetSortedEntries();
        // Complex data starts right after all fixed entries. Because entries are written in sorted
        // order, each data block lines up with its fixed entry.
        int extStartPos = offset + sorted.Count * 6;
        foreach (RankedItem record2 in sorted)
        {
            Array.Copy(BitConverter.GetBytes(record2.GetId()), 0, buffer, offset, 2);
            PropertyKind iRecordType = record2.GetKind();
            switch (iRecordType)
            {
                case PropertyKind.Integer:
                    {
                        // Only id 4 is treated as an angle in degrees. It is negated when exactly
                        // one of IsPrinted and IsProtected is true, then wrapped into 0 to 360.
                        // For example, 30 becomes -30 and is written as 330. The stored value
                        // stays unchanged.
                        if (record2.GetId() != 4)
                        {
                            Array.Copy(BitConverter.GetBytes((int)record2.GetValue()), 0, buffer, offset + 2, 4);
                            break;
                        }
                        double angle = DecodeFixed((int)record2.GetValue());
                        if ((shape != null) && (shape.IsPrinted() ^ shape.IsProtected()))
                        {
                            angle = -angle;
                        }
                        if (angle < 0d)
                        {
                            angle = angle + 360d;
                        }
                        int value = EncodeFixed((float)angle);
                        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 2, 4);
                        break;
                    }
                case PropertyKind.Color:
                    {
                        Color color = (Color)record2.GetValue();
                        // An automatic colour writes 8 into the top byte, plus 0x40 in the low
                        // byte for id 448. Any other colour writes R, G and B in the low three
                        // bytes.
                        if (ColorHelper.IsAutomatic(color))
                        {
                            if (record2.GetId() == 448)
                            {
                                buffer[offset + 2] = 0x40;
                            }
                            buffer[offset + 5] = 8;
                        }
                        else
                        {
                            buffer[offset + 2] = color.R;
                            buffer[offset + 3] = color.G;
                            buffer[offset + 4] = color.B;
                        }
                        break;
                    }
                case PropertyKind.StringW:
                    {
                        byte[] bytes = Encoding.Unicode.GetBytes((string)record2.GetValue());
                        // The length counts a two-byte terminator, and the cursor skips past it,
                        // but only the text bytes are copied.
                        Array.Copy(BitConverter.GetBytes(bytes.Length + 2), 0, buffer, offset + 2, 4);
                        Array.Copy(bytes, 0, buffer, extStartPos, bytes.Length);
                        extStartPos = extStartPos + (bytes.Length + 2);
                        break;
                    }
                // Only the id is written here; SerializedSize, called above, turns complex Record
                // entries into Binary first.
                case PropertyKind.Record:
                    break;
                case PropertyKind.Binary:
                    {
                        byte[] bebData = (byte[])record2.GetValue();
                        Array.Copy(BitConverter.GetBytes(bebData.Length), 0, buffer, offset + 2, 4);
                        Array.Copy(bebData, 0, buffer, extStartPos, bebData.Length);
                        extStartPos = extStartPos + bebData.Length;
                        break;
                    }
                case PropertyKind.Blip:
                    {
                        byte[] emfData = (byte[])record2.GetValue();
                        // The fixed field holds the length minus 6, but all bytes are appended.
                        Array.Copy(BitConverter.GetBytes(emfData.Length - 6), 0, buffer, offset + 2, 4);
                        Array.Copy(emfData, 0, buffer, extStartPos, emfData.Length);
                        extStartPos = extStartPos + emfData.Length;
                        break;
                    }
            }
            offset = offset + 6;
        }

        return num + 8;
    }

    /// <summary>
    /// Typed as object and tested against CommandWriter and ArrayDecoder where it is used.
    /// </summary>
    object owner;
    /// <summary>
    /// Keys are boxed UInt16 ids, and values are RankedItem objects whose GetId matches their key.
    /// </summary>
    private Hashtable entries;
}
