/*
 * Builds a fixed 12-byte record body laid out as three type/count pairs. The type bytes at offsets
 * 0, 2 and 8 start at 1 and are changed to 3 when the matching data is text. The 16-bit counts go
 * at offsets 4, 6 and 10. The constructor allocates the buffer, so it must run before
 * WriteRecordValues or WriteCellValues fill it from a format record or a cell value.
 * ApplyAsynFlags can later overwrite the low bytes of the counts at offsets 4 and 6.
 */
using System;
using System.Collections;

internal class PaneRecord : BiffRecord3
{
    internal PaneRecord(Session session)
    {
        // Record type 4099, with a data size that matches the 12-byte buffer allocated below.
        base.InitRecord((short)4099);
        base.SetDataSize(12);

        this.buffer = new byte[12];
        this.buffer[0] = 1;
        this.buffer[2] = 1;
        this.buffer[8] = 1;
    }

    internal void ApplyAsynFlags(FrameInfo frame)
    {
        AsyncMode mode = frame.GetAsyncMode();

        if (mode != AsyncMode.Enabled)
        {
            return;
        }

        // Only the low byte of each count is set, so an earlier count above 255 keeps its high
        // byte.
        this.buffer[4] = 2;
        this.buffer[6] = 2;
    }

    internal void WriteRecordValues(CellFormatRecord record)
    {
        // Only records with group index 0 write anything; any other group leaves the buffer
        // untouched.
        if (record.GetGroupIndex() != 0)
        {
            return;
        }

        ushort count = 0;
        Cell2 cell = null;

        if (record.GetCellKind() == CellKind2.Secondary)
        {
            cell = record.GetSecondaryCell();
        }
        else
        {
            cell = record.GetPrimaryCell();
        }

        if (cell == null)
        {
            return;
        }

        // The cast to ushort keeps only the low 16 bits of a larger count.
        count = (ushort)cell.GetCount();
        if (cell.GetDataType() == DataType3.Text)
        {
            this.buffer[2] = 3;
        }

        // The same count goes into both count fields; for example, a 5-item cell writes 5 at
        // offsets 6 and 4.
        Array.Copy(BitConverter.GetBytes(count), 0, this.buffer, 6, 2);
        Array.Copy(BitConverter.GetBytes(count), 0, this.buffer, 4, 2);
    }

    internal void WriteCellValues(CellValue2 value, RecordKind2 kind)
    {
        ushort count = 0;
        ushort valueCount = 0;

        var values = value.GetValues();
        if (values != null)
        {
            // When values is null, valueCount stays 0 and offset 6 keeps whatever it already held.
            valueCount = (ushort)values.GetCount();
            if (values.GetDataType() == DataType3.Text)
            {
                this.buffer[2] = 3;
            }
            Array.Copy(BitConverter.GetBytes(valueCount), 0, this.buffer, 6, 2);
        }

        count = 0;
        var categories = value.GetCategories();
        if (categories != null)
        {
            count = (ushort)categories.GetCount();

            // The category count is capped at the value count only when every condition holds. For
            // example, 10 categories against 8 linked values, in a non-scatter kind whose
            // categories are neither text nor number, gives 8.
            if (count > valueCount
                && !ColorGroup.IsScatter(kind)
                && categories.GetDataType() != DataType3.Text
                && categories.GetDataType() != DataType3.Number
                && values != null
                && values.IsLinked())
            {
                count = valueCount;
            }

            if (categories.GetDataType() == DataType3.Text)
            {
                this.buffer[0] = 3;
            }
            else if (categories.GetDataType() != DataType3.Number && categories.GetItems() != null)
            {
                // A single string among the category items marks the category type as text, the
                // same as a text data type.
                ArrayList items = categories.GetItems();
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i] is string)
                    {
                        this.buffer[0] = 3;
                        break;
                    }
                }
            }
        }

        // Missing or empty categories fall back to the value count, so offset 4 then gets the same
        // number as offset 6.
        if (count == 0)
        {
            count = valueCount;
        }
        Array.Copy(BitConverter.GetBytes(count), 0, this.buffer, 4, 2);

        // The bubble pair at offsets 8 and 10 is written only for bubble kinds.
        if (!ColorGroup.IsBubble(kind))
        {
            return;
        }

        count = 0;
        var bubbleSizes = value.GetBubbleSizes();
        if (bubbleSizes != null)
        {
            count = (ushort)bubbleSizes.GetCount();
            if (bubbleSizes.GetDataType() == DataType3.Text)
            {
                this.buffer[8] = 3;
            }
        }

        // As with categories, missing or empty bubble sizes fall back to the value count.
        if (count == 0)
        {
            count = valueCount;
        }
        Array.Copy(BitConverter.GetBytes(count), 0, this.buffer, 10, 2);
    }
}
