/*
 * Holds one entry's name, text, column, lock and external flags, index and target, and moves them
 * to and from a BiffWriter. Read builds an entry only when the reader's flag, or that of a related
 * record, is set; WriteTo writes the fields back, skipping null strings and non-positive indexes.
 * Columns above 90, other than 255, travel as negative values and are restored on read.
 */
using System;
using System.Linq;

internal class CellEntry2
{
    internal string name;
    internal string text;
    internal int column;
    internal bool isLocked;
    internal int index;
    internal bool isExternal;
    internal sprợ target;
    internal CellKind2 source;
    internal CellKind2 destination;

    internal CellEntry2()
    {
        this.name = (string)null;
        this.text = (string)null;
        this.column = 0;
        this.isLocked = false;
        this.index = 0;
        this.isExternal = false;
    }

    /// <summary>
    /// Compares all fields but index, source and destination, so entries differing only in those
    /// count as matching.
    /// </summary>
    internal bool Matches(CellEntry2 other)
    {
        if (this.name != other.name)
            return false;
        if (this.text != other.text)
            return false;
        if (this.isLocked != other.isLocked)
            return false;
        if (this.isExternal != other.isExternal)
            return false;
        if (this.column != other.column)
            return false;
        return this.target == other.target;
    }

    internal void WriteTo(BiffWriter writer, bool useWideIndex)
    {
        if (this.name != null)
        {
            writer.ᜁ(ValueConverter2.ᝡ(this.name));
        }
        if (this.text != null)
        {
            writer.ᜀ(ValueConverter2.ᝠ(this.text));
        }
        // A zero or negative index writes nothing; useWideIndex chooses writer.ᜇ over writer.ᜂ.
        if (this.index > 0)
        {
            if (useWideIndex)
                writer.ᜇ(this.index);
            else
                writer.ᜂ(this.index);
        }
        writer.ᜌ(this.isLocked);
        writer.ᜈ(this.isExternal);
        // Example: column 95 is written as 90 - 95 = -5, and Read turns -5 back into 90 - (-5) =
        // 95; 255 is written unchanged.
        if (this.column != 255 && this.column > 90)
        {
            writer.ᜃ(90 - this.column);
        }
        else
        {
            writer.ᜃ(this.column);
        }
        writer.ᜀ(this.target);
    }

    internal static CellEntry2 Read(BiffWriter reader)
    {
        bool flag = reader.ᜊ();
        // With the reader's own flag clear, a reader.ᜄ() above zero and below the count of
        // reader.ᜫ().ᝄ() picks a related record whose flag decides instead; a clear flag returns
        // null.
        if (!flag && reader.ᜄ() > 0 && reader.ᜄ() < reader.ᜫ().ᝄ().Count)
        {
            BiffWriter related = reader.ᜫ().ᝄ().ᜀ(reader.ᜄ());
            flag = related.ᜊ();
        }
        if (!flag)
            return null;
        CellEntry2 entry = new CellEntry2();
        if (reader.ᜀ(FieldKind.ᜃ))
            entry.name = ValueConverter2.ᜄ(reader.ᜟ());
        if (reader.ᜀ(FieldKind.ᜂ))
            entry.text = ValueConverter2.ᜃ(reader.ᜬ());
        int value = reader.spw();
        if (value < 0)
        {
            entry.column = 90 - value;
        }
        else
        {
            entry.column = value;
        }
        entry.isLocked = reader.spx();
        entry.index = reader.ᜮ();
        entry.isExternal = reader.ᜡ();
        entry.target = reader.sqc();
        entry.source = reader.ᜟ();
        entry.destination = reader.ᜬ();
        return entry;
    }
}
