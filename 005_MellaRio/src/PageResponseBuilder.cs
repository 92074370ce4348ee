/*
 * Builds a packet tagged 438 with an 18-byte header, which grows when the cell carries a byte
 * payload of certain kinds. BuildEntryList then packs start and end style bits and an alignment
 * code from the formatted text into the header. It also turns the text's runs into ColumnRange
 * entries: a start offset with a value, gaps filled with the default value, ending in an entry at
 * the total length. Bytes 10-13 record the length and the entry table's size, and a zero length
 * returns null with no entries.
 */
using System;
using System.Text;
using MellaRio;
using System.Collections;

internal class PageResponseBuilder : PacketBase
{
    internal PageResponseBuilder() : base()
    {
        foq((short)438);
        fom(18);
        foi = new byte[18];
        foi[(1)] = 2;
    }

    internal ArrayList BuildEntryList(CellObject cell, FormattedText text, int defaultValue, ushort length)
    {
        // Payload is appended only when fnj() is non-null and the kind is one of the seven listed.
        bool hasData = false;
        if (cell.fnj() != null)
        {
            ItemKind2 kind = cell.fky();
            switch (kind)
            {
                case (ItemKind2)1:
                case (ItemKind2)2:
                case (ItemKind2)3:
                case (ItemKind2)4:
                case (ItemKind2)6:
                case (ItemKind2)9:
                case (ItemKind2)30:
                    hasData = true;
                    break;
            }
        }

        if (hasData)
        {
            // Six bytes precede the payload (a 2-byte length at 18 and a 4-byte constant at 20),
            // rounded up to even; a 5-byte payload gives 11, padded to 12.
            int extraLength = 6 + cell.fnj().Length;
            bool needsPadding = extraLength % 2 != 0;
            if (needsPadding)
            {
                extraLength++;
            }
            fom((short)(fol() + extraLength));
            // The new buffer drops the constructor's bytes, so byte 1 is set to 2 again; bytes
            // 16-17 record the added size.
            foi = new byte[(int)fol()];
            foi[(1)] = 2;
            Array.Copy(BitConverter.GetBytes((ushort)extraLength), 0, foi, 16, 2);
            Array.Copy(BitConverter.GetBytes((ushort)cell.fnj().Length), 0, foi, 18, 2);
            Array.Copy(BitConverter.GetBytes(174200844), 0, foi, 20, 4);
            Array.Copy(cell.fnj(), 0, foi, 24, cell.fnj().Length);
            if (needsPadding)
            {
                // The pad byte repeats the payload's fourth byte rather than zero.
                foi[foi.Length - 1] = cell.fnj()[3];
            }
        }

        // Start styles use bits 1-3 (values 2 to 14) and end styles bits 4-6 (16 to 112), so
        // OR-ing both into byte 0 never mixes them.
        AlignmentKind startStyle = text.StartStyle();
        switch (startStyle)
        {
            case (AlignmentKind)1:
                foi[(0)] |= 4;
                break;
            case (AlignmentKind)3:
                foi[(0)] |= 14;
                break;
            case (AlignmentKind)6:
                foi[(0)] |= 8;
                break;
            case (AlignmentKind)8:
                foi[(0)] |= 6;
                break;
            default:
                foi[(0)] |= 2;
                break;
        }

        AlignmentKind endStyle = text.EndStyle();
        switch (endStyle)
        {
            case (AlignmentKind)0:
                foi[(0)] |= 48;
                break;
            case (AlignmentKind)1:
                foi[(0)] |= 32;
                break;
            case (AlignmentKind)3:
                foi[(0)] |= 112;
                break;
            case (AlignmentKind)6:
                foi[(0)] |= 64;
                break;
            default:
                foi[(0)] |= 16;
                break;
        }

        // Alignment 0, 1 and 3 map to 3, 2 and 1 in byte 2; other values leave it zero.
        ReadMode alignment = text.Alignment();
        switch (alignment)
        {
            case (ReadMode)0:
                foi[(2)] = 3;
                break;
            case (ReadMode)1:
                foi[(2)] = 2;
                break;
            case (ReadMode)3:
                foi[(2)] = 1;
                break;
        }

        // Unmodified text clears the 2 placed in byte 1.
        if (!text.IsModified())
        {
            foi[(1)] = 0;
        }

        // Only this path writes bytes 14-15, with the default value, and the range count at 12-13
        // stays zero.
        if (length == 0)
        {
            Array.Copy(BitConverter.GetBytes(length), 0, foi, 10, 2);
            Array.Copy(BitConverter.GetBytes(0), 0, foi, 12, 2);
            Array.Copy(BitConverter.GetBytes(defaultValue), 0, foi, 14, 2);
            return null;
        }

        ArrayList res = new ArrayList();
        ColumnRange rec;
        // Without runs the whole span is one default range starting at 0.
        if (text.Runs() == null || text.Runs().Count == 0)
        {
            rec = new ColumnRange();
            rec.aliq = 0;
            rec.alir = defaultValue;
            res.Add(rec);
        }
        else
        {
            // Sorting reorders the text's own run list in place.
            text.Runs().Sort(new SortComparer());
            int start_index = 0;
            foreach (ParsedToken run in text.Runs())
            {
                // A run starting behind the cursor overlaps earlier output; if it reaches past the
                // cursor, only the uncovered tail becomes a default range. With the cursor at 10
                // and a run at 8 of length 5, a default range starts at 10 and the cursor moves to
                // 13.
                if (run.aksr() < start_index)
                {
                    if (run.aksr() + run.akss() > start_index)
                    {
                        rec = new ColumnRange();
                        rec.aliq = start_index;
                        rec.alir = defaultValue;
                        res.Add(rec);
                        start_index = run.aksr() + run.akss();
                    }
                    continue;
                }
                // A gap before the run gets a default range: cursor 0 and a run at 4 of length 3
                // give entries at 0 (default) and 4 (run value), cursor 7.
                if (run.aksr() > start_index)
                {
                    rec = new ColumnRange();
                    rec.aliq = start_index;
                    rec.alir = defaultValue;
                    res.Add(rec);
                }
                rec = new ColumnRange();
                rec.aliq = run.aksr();
                if (run.aksu() != null)
                {
                    rec.alir = run.akst().whl();
                }
                else
                {
                    rec.alir = defaultValue;
                }
                res.Add(rec);
                start_index = run.aksr() + run.akss();
            }
            // Any span after the last run up to length is filled with the default value.
            if (start_index < length)
            {
                rec = new ColumnRange();
                rec.aliq = start_index;
                rec.alir = defaultValue;
                res.Add(rec);
            }
        }
        // The closing entry at length is always added, so the list holds at least two entries.
        rec = new ColumnRange();
        rec.aliq = length;
        rec.alir = defaultValue;
        res.Add(rec);

        Array.Copy(BitConverter.GetBytes(length), 0, foi, 10, 2);
        // Each entry counts as 8 bytes, so three entries store 24.
        Array.Copy(BitConverter.GetBytes(res.Count * 8), 0, foi, 12, 2);
        return res;
    }
}
