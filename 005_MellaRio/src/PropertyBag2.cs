using System;
using System.Collections;
using System.Drawing;
using System.Text;

/// <summary>
/// This class presents all Escher options
/// </summary>
internal class PropertyBag2
{
    // Data storage - hash table
    private Hashtable table;
    // autoshape instance
    private object this_autoshape;

    /// <summary>
    /// Creates a new Escher Option
    /// </summary>
    internal PropertyBag2(object _autoshape)
    {
        // Save a reference to the owner
        this_autoshape = _autoshape;

        // Create a hash table for properties
        table = new Hashtable();
    }

    // Clears all the options
    internal void ClearEntries()
    {
        table.Clear();
    }

    // Checks the existence of a certain option
    internal bool ContainsEntry(ushort opt_name)
    {
        return table.ContainsKey(opt_name);
    }

    // Removes a range of options
    internal void RemoveRange(ushort begin_opt, ushort end_opt)
    {
        // Both ends are removed.
        for (ushort currIdx = begin_opt; currIdx <= end_opt;
            currIdx++)
        {
            table.Remove(currIdx);
        }
    }

    // Clears a single entry
    internal void RemoveEntry(ushort opt_name)
    {
        table.Remove(opt_name);
    }

    // Copies another instance of a class, overwriting current options
    internal void CopyFrom(PropertyBag2 opt_copy)
    {
        // Makes a copy of a collection
        table = (Hashtable)opt_copy.table.Clone();
        // The clone is cleared at once, so this bag gets its own table and no entries are shared
        // with the source. Stream and Complex values are copied below.
        table.Clear();

        // Now copy all entries
        foreach (PropertyEntry opt_entry in opt_copy.table.Values)
        {
            object value = opt_entry.Value;
            switch (opt_entry.Type)
            {
                case AccessFlags2.Stream:
                    {
                        CellBlock block = new CellBlock();
                        block.CopyFrom((CellBlock)value);
                        value = block;
                    }
                    break;

                case AccessFlags2.Complex:
                    value = ((byte[])value).Clone();
                    break;
            }

            PropertyEntry entry =
                new PropertyEntry(opt_entry.Id, opt_entry.Type, value);
            table.Add(entry.Id, entry);
        }
    }

    // Returns the number of options in the collection
    internal int Count
    {
        get { return table.Count; }
    }

    // Returns the list of all table records in the hash table
    internal ArrayList SortedEntries
    {
        get
        {
            ArrayList l1 = new ArrayList();
            foreach (PropertyEntry Escher_opt in table.Values)
            {
                l1.Add(Escher_opt);
            }
            //Sorts the items of the array (options orders shouldn't be violated)
            l1.Sort(new EntryComparer2());
            return l1;
        }
    }

    // Returns the number of array options
    internal int FlaggedCount
    {
        get
        {
            int count = 0;
            foreach (PropertyEntry rec in table.Values)
            {
                // Only Array entries are counted.
                if (rec.Type == AccessFlags2.Array)
                {
                    count++;
                }
            }
            return count;
        }
    }

    // Calculates the size of the option data
    internal int ComputePayloadSize
    {
        get
        {
            CellBlock block = null;

            // Full Count of complex objects
            int total_size = table.Count * 6;

            // Go through all options
            foreach (PropertyEntry rec in table.Values)
            {
                if (!rec.IsComplex)
                {
                    continue;
                }

                // Checks the type of the object
                switch (rec.Type)
                {
                    case AccessFlags2.String:
                        {
                            string st_str = (string)rec.Value;
                            // UTF-16 uses two bytes per character, plus a two-byte terminator, so
                            // "Ab" takes 6 bytes.
                            total_size += st_str.Length * 2 + 2;
                        }
                        break;

                    case AccessFlags2.Stream:
                        {
                            // Converts the block into raw data without its header
                            block = (CellBlock)rec.Value;
                            HyperlinkRecord record = new HyperlinkRecord(block.GetKind(), "", block.GetData(), block);
                            // This rewrites the entry in place: the block becomes its raw bytes
                            // without the 8-byte header, and the type becomes Complex. Reading the
                            // size therefore changes the bag, and Serialize depends on this having
                            // run first.
                            int size = record.GetSize() - 8;
                            byte[] data = new byte[size];
                            Array.Copy(record.GetBytes(), 8, data, 0, size);
                            rec.Value = data;
                            rec.Type = AccessFlags2.Complex;
                            total_size += size;
                        }
                        break;

                    case AccessFlags2.Complex:
                        total_size += ((byte[])rec.Value).Length;
                        break;

                    case AccessFlags2.Array:
                        // The full array is counted, although Serialize writes Length - 6 in its
                        // fixed field.
                        total_size += ((byte[])rec.Value).Length;
                        break;
                }
            }

            LayoutContext layout = this_autoshape as LayoutContext;
            // Raw bytes cannot hold the block name, so it is kept in option 0xC38D, where Root
            // picks it up. Only the last Stream block seen in the loop is used here.
            if (layout != null && block != null && block.GetName() != null && block.GetName() != "")
            {
                layout.GetProperties().SetValue(0xC38D, AccessFlags2.String, block.GetName());
            }
            return total_size;
        }
    }

    // Get a value of a certain option
    internal PropertyEntry this[ushort opt_name]
    {
        get { return (PropertyEntry)table[opt_name]; }
    }

    // Returns the status of certain boolean options
    internal static bool IsSupportedTag(ushort optId, int boolValue)
    {
        if (boolValue == 0)
        {
            return false;
        }

        // Only the low 14 bits of the id are compared. A zero value is always false.
        int opt = optId & 0x3FFF;
        switch (opt)
        {
            case 0x145:
            case 0x146:
            case 0x151:
            case 0x155:
            case 0x156:
            case 0x157:
                return true;
        }
        return false;
    }

    // Adds an option taking into account the value of a specific type
    internal void SetValue(ushort optId, AccessFlags2 type, object value)
    {
        // An empty value removes the option
        if (value == null)
        {
            RemoveEntry(optId);
            return;
        }

        // Later code unboxes these values with (int), which throws on a boxed uint, so uint is
        // stored as int.
        if (type == AccessFlags2.Int && value is uint)
        {
            value = (int)(uint)value;
        }

        // Look for a record for the option
        PropertyEntry optRecord = this[optId];

        // Set the value directly or create now
        if (optRecord != null)
        {
            optRecord.Type = type;
            optRecord.Value = value;
            return;
        }

        // Add to the hash table
        table.Add(optId, new PropertyEntry(optId, type, value));
    }

    // Returns the property array of complex.
    internal CellBlock Root
    {
        get
        {
            PropertyEntry pm = this[0xC382];
            if (pm == null)
            {
                return null;
            }

            if (pm.Type != AccessFlags2.Complex)
            {
                if (pm.Type == AccessFlags2.Stream)
                {
                    return (CellBlock)pm.Value;
                }
                return null;
            }

            byte[] data = (byte[])pm.Value;
            BoundsTracker tracker = new BoundsTracker(null);
            // Eight empty bytes are put in front of the data so the tracker reads it at the offset
            // where a record header would end. This undoes the header stripping in
            // ComputePayloadSize.
            byte[] buffer = new byte[data.Length + 8];
            Array.Copy(data, 0, buffer, 8, data.Length);
            tracker.Load(buffer);
            // The parsed block replaces the bytes, so later calls return the same instance without
            // parsing again.
            pm.Type = AccessFlags2.Stream;
            pm.Value = tracker.GetBlock(0);

            LayoutContext layout = this_autoshape as LayoutContext;
            if (layout != null && layout.GetContainer() != null)
            {
                string name = layout.GetProperties().GetString(0xC38D);
                if (name != null && name != "")
                {
                    tracker.GetBlock(0).SetName(name);
                    layout.GetProperties().RemoveEntry(0xC38D);
                }
            }
            return tracker.GetBlock(0);
        }
    }

    // retrieves the complex data
    internal byte[] GetBytes(ushort opt_name)
    {
        PropertyEntry entry = this[opt_name];
        if (entry != null)
        {
            if (entry.Type != AccessFlags2.Complex)
                return null;
            else
                return (byte[])entry.Value;
        }
        return null;
    }

    // Gets a value of a certain option of type string
    internal string GetString(ushort opt_name)
    {
        PropertyEntry entry = this[opt_name];
        if (entry != null)
            if (entry.Type == AccessFlags2.String)
                return (string)entry.Value;
            else if (entry.Type == AccessFlags2.Complex)
            {
                byte[] arr = (byte[])entry.Value;
                // The last two bytes are the terminator and are dropped, so the array must hold at
                // least two bytes.
                return System.Text.Encoding.Unicode.GetString(arr, 0, arr.Length - 2);
            }
            else
            {
                return null;
            }
        else
            return "";
    }

    // Gets the value of the option for int type
    internal int GetColorArgb(ushort opt_name, int opt_default)
    {
        PropertyEntry entry = this[opt_name];
        if (entry == null)
            return opt_default;
        object obj = entry.Value;
        if (obj is Color)
        {
            Color ret_col = (Color)obj;
            // The alpha byte is masked off, leaving 0xRRGGBB.
            return ret_col.ToArgb() & 0xFFFFFF;
        }
        return (int)entry.Value;
    }

    // Gets the value of the option for boolean type
    internal bool GetFlag(ushort optID, int idx, bool fDefault)
    {
        PropertyEntry entry = this[optID];
        if (entry != null)
        {
            uint value = (uint)(int)entry.Value;
            int mask = 1 << idx;
            // The value bit counts only when its mark bit is set; otherwise the caller's default
            // is returned.
            if (((value >> 16) & mask) != 0)
            {
                return (value & mask) != 0;
            }
            else
            {
                return fDefault;
            }
        }
        else
        {
            return fDefault;
        }
    }

    // Sets the value for a boolean option
    internal void SetFlag(ushort optId, int idx, bool fValue)
    {
        uint flg = 1u << idx;
        PropertyEntry ent = this[optId];
        if (ent == null)
        {
            ent = new PropertyEntry(optId, AccessFlags2.Int, 0);
            table.Add(optId, ent);
        }

        uint pn = (uint)(int)ent.Value;

        // The upper 16 bits mark which flags are set and the lower 16 hold their values. For idx
        // 2, true gives 0x00040004 and false gives 0x00040000.
        uint mask = flg << 16;
        pn &= ~(mask + flg);
        pn |= fValue ? mask + flg : flg << 16;
        ent.Value = (int)pn;
    }

    internal float GetFixed(ushort opt_name, float opt_default)
    {
        PropertyEntry entry = this[opt_name];

        if (entry == null)
            return opt_default;

        int value = (int)entry.Value;
        // 16.16 fixed point: the arithmetic shift keeps the sign. 0x00018000 gives 1.5, and
        // 0xFFFE8000 gives -2 + 0.5 = -1.5.
        return (float)(value >> 0x10) + ((value & 0xFFFF) / 65536.0F);
    }

    internal void SetFixed(ushort optId, float value)
    {
        int value1 = (int)value;
        // Whole part goes in the upper 16 bits and fraction in the lower. 1.5 gives 0x00018000,
        // and -1.5 gives -65536 - 32768 = 0xFFFE8000.
        int value2 = (value1 << 0x10) + (int)((value - value1) * 65536.0F);
        this.SetValue(optId, AccessFlags2.Int, value2);
    }

    internal static int ToFixedBits(float value)
    {
        int value1 = (int)value;
        int value2 = (value1 << 0x10) + (int)((value - value1) * 65536.0F);
        return value2;
    }

    internal static float FromFixedBits(int value)
    {
        return (float)(value >> 0x10) + ((value & 0xFFFF) / 65536.0F);
    }

    // Returns the sheet context that holds the color palette
    internal SheetContext3 ColorTable
    {
        get
        {
            LayoutContext asp = this_autoshape as LayoutContext;
            if (asp != null)
                return asp.GetParent().GetSheetContext();

            FillFormat2 auto_obj = this_autoshape as FillFormat2;
            if (auto_obj != null)
                return auto_obj.GetSource().GetOwner().GetSheetContext();

            return null;
        }
    }

    // Gets the color value of certain option
    internal Color ColorOf(ushort optID, Color fColor)
    {
        PropertyEntry entry = this[optID];

        if (entry == null)
        {
            return fColor;
        }

        if (entry.Type == AccessFlags2.Color)
        {
            return (Color)entry.Value;
        }

        int value = (int)entry.Value;
        // The high byte picks the encoding. With 0, 2 or 4 the low bytes are red, green, blue, so
        // 0x00332211 gives R 0x11, G 0x22, B 0x33. With 1 or 8 the low 24 bits index the palette.
        int opcode = value >> 24 & 0xFF;
        Color col;

        switch (opcode)
        {
            case 0:
            case 2:
            case 4:
                col = Color.FromArgb(
                        value & 0xFF, value >> 8 & 0xFF, value >> 16 & 0xFF);
                break;

            case 1:
            case 8:
                col = ColorTable.GetPalette().GetColor(value & 0xFFFFFF);
                if (col.IsEmpty)
                {
                    // An empty palette colour gives the default and leaves the entry unchanged.
                    return fColor;
                }
                break;

            default:
                return fColor;
        }

        // Keep the resolved color in the option
        entry.Value = col;
        entry.Type = AccessFlags2.Color;
        return col;
    }

    // Checks whether the color of the option can be written as a palette entry
    internal bool IsPaletteCompatible(ushort opt_name)
    {
        PropertyEntry entry = this[opt_name];

        if (entry == null)
        {
            return true;
        }

        if (entry.Type == AccessFlags2.Color)
        {
            return ColorUtil.IsEmpty((Color)entry.Value);
        }

        int nValue = (int)entry.Value;
        int bValue = nValue >> 24 & 0xFF;
        if (bValue == 1 || bValue == 8)
        {
            return (nValue & 0xFFFFFF) >= 64;
        }
        // Any other stored code is compatible only when its high byte is 16.
        return bValue == 16;
    }

    // Writes the options to the buffer
    internal int Serialize(ChartShape shape, byte[] buffer, int pos, bool tertiary)
    {
        // Header that specifies the type of packet and the amount of options
        ushort header = 0x03;
        // Low 4 bits hold 3 and the upper 12 hold the option count, so 5 options give 0x0053. The
        // ushort cast drops counts above 4095.
        header |= (ushort)(Count << 0x04);
        Buffer.BlockCopy(BitConverter.GetBytes(header), 0, buffer, pos, 2);
        if (tertiary)
        {
            // Record type written little-endian: 0xF122 when tertiary, 0xF00B otherwise.
            buffer[pos + 2] = 0x22; buffer[pos + 3] = 0xF1;
        }
        else
        {
            buffer[pos + 2] = 0x0B; buffer[pos + 3] = 0xF0;
        }

        // Calculate the size of the data
        int total_size = ComputePayloadSize;
        // ComputePayloadSize ran just above and left no Stream entries. The switch below has no
        // Stream case, so this order must stay.
        Buffer.BlockCopy(BitConverter.GetBytes(total_size), 0, buffer, pos + 4, 4);
        pos += 8;

        // Calculation of a list of options
        ArrayList lst_opt = SortedEntries;

        // Stores points to the complex area of options
        int comp_pos = pos + lst_opt.Count * 6;

        // Convert each of the options
        foreach (PropertyEntry rec in lst_opt)
        {
            // Save the name
            Buffer.BlockCopy(BitConverter.GetBytes(rec.Id), 0, buffer, pos, 2);

            switch (rec.Type)
            {
                case AccessFlags2.Int:
                    if (rec.Id == 4)
                    {
                        // The angle is written as a positive fixed point value
                        double angle = FromFixedBits((int)rec.Value);
                        // The sign is flipped when exactly one of IsWrapped and IsFrozen is set. A
                        // negative angle is then moved into 0..360, so -30 is written as 330.
                        if (shape != null && (shape.IsWrapped ^ shape.IsFrozen))
                        {
                            angle = -angle;
                        }
                        if (angle < 0d)
                        {
                            angle += 360d;
                        }
                        int fixedAngle = ToFixedBits((float)angle);
                        Buffer.BlockCopy(BitConverter.GetBytes(fixedAngle), 0,
                            buffer, pos + 2, 4);
                    }
                    else
                    {
                        int val = (int)rec.Value;
                        Buffer.BlockCopy(BitConverter.GetBytes(val), 0,
                            buffer, pos + 2, 4);
                    }
                    break;

                case AccessFlags2.Color:
                    {
                        Color color = (Color)rec.Value;
                        if (ColorUtil.IsEmpty(color))
                        {
                            if (rec.Id == 0x1C0)
                            {
                                buffer[pos + 2] = 64;
                            }
                            // Byte 3 of the value gets 8 and the RGB bytes stay as already in the
                            // buffer. Option 0x1C0 also gets 64 in its low byte.
                            buffer[pos + 5] = 8;
                        }
                        else
                        {
                            // Record in a different format:
                            // 00BBGGRR - The high byte is not used
                            buffer[pos + 2] = color.R;
                            buffer[pos + 3] = color.G;
                            buffer[pos + 4] = color.B;
                        }
                    }
                    break;

                case AccessFlags2.String:
                    {
                        string str = (string)rec.Value;
                        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(str);
                        // The length includes the two-byte terminator, but only the text bytes are
                        // copied. The terminator relies on the buffer already holding zeros there.
                        Buffer.BlockCopy(BitConverter.GetBytes(
                            bytes.Length + 2), 0, buffer, pos + 2, 4);
                        Buffer.BlockCopy(bytes, 0, buffer,
                            comp_pos, bytes.Length);
                        comp_pos += bytes.Length + 2;
                    }
                    break;

                case AccessFlags2.Complex:
                    {
                        byte[] arr_buf = (byte[])rec.Value;
                        Buffer.BlockCopy(BitConverter.GetBytes(arr_buf.Length), 0,
                            buffer, pos + 2, 4);
                        Buffer.BlockCopy(arr_buf, 0, buffer, comp_pos, arr_buf.Length);
                        comp_pos += arr_buf.Length;
                    }
                    break;

                case AccessFlags2.Array:
                    {
                        byte[] arr_buf = (byte[])rec.Value;
                        // The fixed field holds Length - 6 while the whole array is copied into
                        // the data area.
                        Buffer.BlockCopy(BitConverter.GetBytes(arr_buf.Length - 6), 0,
                            buffer, pos + 2, 4);
                        Buffer.BlockCopy(arr_buf, 0, buffer, comp_pos, arr_buf.Length);
                        comp_pos += arr_buf.Length;
                    }
                    break;
            }
            pos += 6;
        }
        // The 8 header bytes are included in the count of bytes written.
        return total_size + 8;
    }
}
