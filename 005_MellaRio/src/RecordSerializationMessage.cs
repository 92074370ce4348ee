/*
 * Encodes a kind 64 record from a view-format description: one packed 32-bit flag word, a bounds
 * list, four strings, then two length-prefixed byte blocks. Encode sizes the whole buffer first,
 * then writes sequentially through a running offset.
 */
using System;

class RecordSerializationMessage : SerializableRecord
{
    internal RecordSerializationMessage()
    {
        this.Kind = 64;
    }

    internal void Encode(BoolValue viewFormat)
    {
        int offset = 20;
        // The size starts at 20 bytes plus 16 per format entry plus 4, before strings and blocks
        // are added; e.g. two formats, PivotArea "ab", 3 field-type bytes, no items: 56+4+11+8 =
        // 79.
        int buffer = offset + viewFormat.Formats().Count * 16 + 4;

        // Null strings add nothing to the size; each present one adds two bytes per character.
        if (viewFormat.PivotArea() != null)
            buffer += viewFormat.PivotArea().Length * 2;
        if (viewFormat.Scenario() != null)
            buffer += viewFormat.Scenario().Length * 2;
        if (viewFormat.Data() != null)
            buffer += viewFormat.Data().Length * 2;
        if (viewFormat.Extra() != null)
            buffer += viewFormat.Extra().Length * 2;

        byte[] fieldType = viewFormat.FieldType();
        if (fieldType != null)
            buffer += fieldType.Length + 4 + 4;
        else
            buffer += 8;

        byte[] items = viewFormat.ItemBytes();
        if (items != null)
            buffer += items.Length + 4 + 4;
        else
            buffer += 8;

        Payload = new byte[buffer];

        uint type = 0;
        uint constant = 0;
        // Bits 0–2 hold the area kind, 0 to 7; any unmatched value leaves 0.
        switch (viewFormat.Dxfn())
        {
            case CellKind3.View:
                constant = 0;
                break;
            case CellKind3.Origin:
                constant = 1;
                break;
            case CellKind3.Field:
                constant = 2;
                break;
            case CellKind3.Button:
                constant = 3;
                break;
            case CellKind3.Data:
                constant = 4;
                break;
            case CellKind3.PivoMo:
                constant = 5;
                break;
            case CellKind3.BlankRow:
                constant = 6;
                break;
            case CellKind3.Item:
                constant = 7;
                break;
        }

        type |= constant;

        constant = 0;
        // Alignment sets 16 or 32; Center and unmatched values set nothing.
        switch (viewFormat.Alignment())
        {
            case AlignKind.Left:
                constant = 32;
                break;
            case AlignKind.Center:
                constant = 0;
                break;
            case AlignKind.Right:
                constant = 16;
                break;
        }
        type |= constant;

        if (viewFormat.LabelOnly())
            type |= 256;
        // Bit 9 is set when the format is not data-only.
        if (!viewFormat.DataOnly())
            type |= 512;

        constant = 0;
        switch (viewFormat.Where())
        {
            case ColorScheme.PivotTableDefault:
                constant = 0;
                break;
            case ColorScheme.RowField:
                constant = 1;
                break;
            case ColorScheme.ColField:
                constant = 2;
                break;
        }
        // The field position occupies bits 10–11 (0, 1 or 2).
        type |= (constant << 10);

        // Bits 18 and 19 mark the grand row and grand column.
        if (viewFormat.GrandRow())
            type |= 262144;
        if (viewFormat.GrandCol())
            type |= 524288;

        constant = 0;
        // This 3-bit code goes into bits 20–22; several cases share 0. E.g. Field, Right,
        // label-only, data-only, RowField, TopSubtotal gives 2|16|256|1024|(6<<20) = 6292754.
        switch (viewFormat.Grfight())
        {
            case ValueKind.PtVisible:
                constant = 0;
                break;
            case ValueKind.LeftSubtotal:
                constant = 2;
                break;
            case ValueKind.RightSubtotal:
                constant = 4;
                break;
            case ValueKind.TopSubtotal:
                constant = 6;
                break;
            case ValueKind.BottomSubtotal:
                constant = 5;
                break;
            case ValueKind.NoSorting:
                constant = 7;
                break;
            case ValueKind.Expandable:
                constant = 0;
                break;
            case ValueKind.Collapsible:
                constant = 1;
                break;
            case ValueKind.MacydaRelInd:
                constant = 3;
                break;
        }
        type |= (constant << 20);

        Array.Copy(BitConverter.GetBytes(type), 0, Payload, 0, 4);
        BinarySerializer.WriteBoundsList(viewFormat.Formats(), Payload, 4);

        // The bounds list takes count*16+4 bytes after the 4-byte flag word, so strings start
        // there.
        int length = viewFormat.Formats().Count * 16 + 4 + 4;
        BinarySerializer.WriteString(Payload, ref length, viewFormat.PivotArea());
        BinarySerializer.WriteString(Payload, ref length, viewFormat.Scenario());
        BinarySerializer.WriteString(Payload, ref length, viewFormat.Data());
        BinarySerializer.WriteString(Payload, ref length, viewFormat.Extra());

        if (fieldType != null)
        {
            Array.Copy(BitConverter.GetBytes(fieldType.Length), 0, Payload, length, 4);
            length += 4;
            Array.Copy(fieldType, 0, Payload, length, fieldType.Length);
            // The extra 4 bytes after the field-type block stay zero, matching the 4 added during
            // sizing.
            length += fieldType.Length + 4;
        }
        else
        {
            // Skipping 8 keeps the items block at the same position as the sized layout when no
            // field type exists.
            length += 8;
        }

        if (items != null)
        {
            // Items are written as a 4-byte length then the bytes; the final 4 reserved bytes
            // remain zero.
            Array.Copy(BitConverter.GetBytes(items.Length), 0, Payload, length, 4);
            length += 4;
            Array.Copy(items, 0, Payload, length, items.Length);
        }
    }
}
