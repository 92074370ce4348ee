/*
 * Builds binary records by setting RecordType and filling the inherited Data buffer.
 * ResourceSerializer first sums the byte size of everything it will write, allocates Data once,
 * then writes a 32-bit flag word, the identifiers, four strings and two data blocks in that order,
 * advancing one running offset. LabelRecord2 and TagRecord each hold a single string.
 */
using System;

internal class ResourceSerializer : RecordBase
{
    internal ResourceSerializer()
    {
        RecordType = 64;
    }

    internal void WriteRecord(RecordSource2 source)
    {
        // Starts at 20, which includes the 4-byte flag word at offset 0; identifiers add 16 bytes
        // each plus 4. For example, 2 identifiers, a name "Ab", other strings null and both blocks
        // null give 20 + 36 + 4 + 8 + 8 = 76.
        int size = 20;
        size += source.GetIdentifiers().Count * 16 + 4;
        // A null string adds no character bytes; each character counts as 2 bytes.
        if (source.GetName() != null)
        {
            size += source.GetName().Length * 2;
        }
        if (source.GetDescription() != null)
        {
            size += source.GetDescription().Length * 2;
        }
        if (source.GetCategory() != null)
        {
            size += source.GetCategory().Length * 2;
        }
        if (source.GetKeywords() != null)
        {
            size += source.GetKeywords().Length * 2;
        }

        byte[] primaryData = source.GetPrimaryData();
        // A missing block still reserves 8 bytes, which stay zero because a new array is
        // zero-filled.
        if (primaryData == null)
        {
            size += 8;
        }
        else
        {
            // A present block takes a 4-byte length, the data itself, and 4 more bytes that are
            // left zero.
            size += primaryData.Length + 4 + 4;
        }

        byte[] secondaryData = source.GetSecondaryData();
        if (secondaryData == null)
        {
            size += 8;
        }
        else
        {
            size += secondaryData.Length + 4 + 4;
        }

        Data = new byte[size];
        // Bits 0-2 hold the field kind, bits 4-5 the value kind, bit 8 hidden, bit 9 disabled,
        // bits 10-11 the phase, bit 18 locked, bit 19 shared and bits 20-22 the block kind. For
        // example, Text, Manual, hidden, Final and Right give 1 | 16 | 256 | 2048 | 5242880 =
        // 5245201.
        uint flags = 0u;
        uint value;

        switch (source.GetFieldKind())
        {
            case FieldKind.None:
                value = 0u;
                break;
            case FieldKind.Text:
                value = 1u;
                break;
            case FieldKind.Number:
                value = 2u;
                break;
            case FieldKind.Date:
                value = 3u;
                break;
            case FieldKind.Time:
                value = 4u;
                break;
            case FieldKind.Boolean:
                value = 5u;
                break;
            case FieldKind.Formula:
                value = 6u;
                break;
            case FieldKind.Custom:
                value = 7u;
                break;
            default:
                value = 0u;
                break;
        }
        flags |= value;

        switch (source.GetValueKind())
        {
            case ValueKind7.Automatic:
                value = 32u;
                break;
            case ValueKind7.None:
                value = 0u;
                break;
            case ValueKind7.Manual:
                value = 16u;
                break;
            default:
                value = 0u;
                break;
        }
        flags |= value;

        if (source.IsHidden())
        {
            flags |= 256u;
        }
        // This bit is set when the source is not enabled.
        if (!source.IsEnabled())
        {
            flags |= 512u;
        }

        switch (source.GetPhase())
        {
            case PhaseKind.Initial:
                value = 0u;
                break;
            case PhaseKind.Intermediate:
                value = 1u;
                break;
            case PhaseKind.Final:
                value = 2u;
                break;
            default:
                value = 0u;
                break;
        }
        flags |= value << 10;

        if (source.IsLocked())
        {
            flags |= 262144u;
        }
        if (source.IsShared())
        {
            flags |= 524288u;
        }

        // Inherit, None and any unlisted value all encode as 0, so they cannot be told apart once
        // written.
        switch (source.GetBlockKind())
        {
            case BlockKind2.None:
                value = 0u;
                break;
            case BlockKind2.Top:
                value = 2u;
                break;
            case BlockKind2.Bottom:
                value = 4u;
                break;
            case BlockKind2.Left:
                value = 6u;
                break;
            case BlockKind2.Right:
                value = 5u;
                break;
            case BlockKind2.Center:
                value = 7u;
                break;
            case BlockKind2.Inherit:
                value = 0u;
                break;
            case BlockKind2.Start:
                value = 1u;
                break;
            case BlockKind2.End:
                value = 3u;
                break;
            default:
                value = 0u;
                break;
        }
        flags |= value << 20;

        // BitConverter uses the machine's byte order.
        Array.Copy(BitConverter.GetBytes(flags), 0, Data, 0, 4);
        BiffStringWriter.Write(source.GetIdentifiers(), Data, 4);
        // Skips the flag word and the identifier area written at offset 4. For example, 2
        // identifiers put the first string at 40.
        int offset = source.GetIdentifiers().Count * 16 + 4 + 4;
        BiffStringWriter.Write(Data, ref offset, source.GetName());
        BiffStringWriter.Write(Data, ref offset, source.GetDescription());
        BiffStringWriter.Write(Data, ref offset, source.GetCategory());
        BiffStringWriter.Write(Data, ref offset, source.GetKeywords());

        if (primaryData == null)
        {
            offset += 8;
        }
        else
        {
            Array.Copy(BitConverter.GetBytes(primaryData.Length), 0, Data, offset, 4);
            offset += 4;
            Array.Copy(primaryData, 0, Data, offset, primaryData.Length);
            // Steps past the data and its 4 trailing zero bytes, so the secondary block lands
            // where the size calculation expects it.
            offset += primaryData.Length + 4;
        }

        // When the secondary block is null, its 8 reserved bytes stay zero.
        if (secondaryData != null)
        {
            Array.Copy(BitConverter.GetBytes(secondaryData.Length), 0, Data, offset, 4);
            offset += 4;
            Array.Copy(secondaryData, 0, Data, offset, secondaryData.Length);
        }
    }
}

internal class LabelRecord2 : RecordBase
{
    internal LabelRecord2(string text)
    {
        RecordType = 632;
        // Sizes the buffer as 4 bytes plus 2 per character, the same per-string allowance
        // ResourceSerializer uses.
        Data = new byte[4 + text.Length * 2];
        int offset = 0;
        BiffStringWriter.Write(Data, ref offset, text);
    }
}

internal class TagRecord : RecordBase
{
    internal TagRecord(string text)
    {
        RecordType = 562;
        // The layout is the same as LabelRecord2; only the record type differs.
        Data = new byte[4 + text.Length * 2];
        int offset = 0;
        BiffStringWriter.Write(Data, ref offset, text);
    }
}
