/*
 * Fills the 12-byte payload of a record of type 4099 from cell values. The constructor sets marker
 * bytes 0, 2 and 8 to 1. The write methods change a marker to 3 when its value is of type ftCmo,
 * and byte 0 also becomes 3 when the value holds string items. Heights are written as 16-bit words
 * to bytes 4–5, 6–7 and 10–11 in the machine's byte order. In WriteCellData, the base value's
 * height fills any slot whose own height comes out as zero.
 */
using System;
using System.Collections;

internal class ShortRecord : PacketBase
{
    internal ShortRecord(CellFormat5 format)
        : base()
    {
        SetRecordType(4099);
        SetDataLength(12);
        field_1_data = new byte[12];
        field_1_data[0] = 1;
        field_1_data[2] = 1;
        field_1_data[8] = 1;
    }

    /// <summary>
    /// Only Custom records change the payload. Bytes 4 and 6 become 2, and a later write method can
    /// overwrite both.
    /// </summary>
    internal void ApplySpecialFlags(CellRecord record)
    {
        if (record.GetKind() != CellRecordKind.Custom)
        {
            return;
        }

        field_1_data[4] = 2;
        field_1_data[6] = 2;
    }

    /// <summary>
    /// Does nothing unless the mode is 0 and the chosen value exists. The primary value is used in
    /// SERIESINDEX state and the fallback value otherwise, and its height goes into both the 4–5
    /// and 6–7 slots.
    /// </summary>
    internal void WriteValueBytes(LegendEntry existingRec)
    {
        if ((int)existingRec.GetMode() != 0)
        {
            return;
        }

        ushort height = 0;
        CellValue3 value = null;
        if (existingRec.GetState() == FlagState.SERIESINDEX)
        {
            value = existingRec.GetPrimaryValue();
        }
        else
        {
            value = existingRec.GetFallbackValue();
        }

        if (value == null)
        {
            return;
        }

        height = (ushort)value.GetHeight();
        if (value.GetCellType() == CellType4.ftCmo)
        {
            field_1_data[2] = 3;
        }

        Array.Copy(BitConverter.GetBytes(height), 0, field_1_data, 6, 2);
        Array.Copy(BitConverter.GetBytes(height), 0, field_1_data, 4, 2);
    }

    internal void WriteCellData(CellContainer container, TokenKind2 kind)
    {
        ushort height = 0;
        ushort previousPoint = 0;

        // Without a base value, bytes 6–7 stay zero and previousPoint stays 0, so the later
        // fallbacks also write 0.
        if (container.GetBaseValue() != null)
        {
            previousPoint = (ushort)container.GetBaseValue().GetHeight();
            if (container.GetBaseValue().GetCellType() == CellType4.ftCmo)
            {
                field_1_data[2] = 3;
            }

            Array.Copy(BitConverter.GetBytes(previousPoint), 0, field_1_data, 6, 2);
        }

        height = 0;
        if (container.GetValue() != null)
        {
            height = (ushort)container.GetValue().GetHeight();
            // Clamps the value height to the linked base height. With base 5 and value 8, for a
            // kind that is not exempt and a value that is neither ftCmo nor ftCf, 8 becomes 5.
            if (height > previousPoint
                && !ChartTypeRules.IsClampExempt(kind)
                && container.GetValue().GetCellType() != CellType4.ftCmo
                && container.GetValue().GetCellType() != CellType4.ftCf
                && container.GetBaseValue() != null
                && container.GetBaseValue().IsLinked())
            {
                height = previousPoint;
            }

            if (container.GetValue().GetCellType() == CellType4.ftCmo)
            {
                field_1_data[0] = 3;
            }
            else if (container.GetValue().GetCellType() != CellType4.ftCf && container.GetValue().GetItems() != null)
            {
                ArrayList items = container.GetValue().GetItems();
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i] is string)
                    {
                        field_1_data[0] = 3;
                        break;
                    }
                }
            }
        }

        // A missing value or a zero height falls back to the base height.
        if (height == 0)
        {
            height = previousPoint;
        }

        Array.Copy(BitConverter.GetBytes(height), 0, field_1_data, 4, 2);

        // Bytes 10–11 and marker byte 8 are written only for kinds that have size values; for
        // other kinds they keep their constructor defaults.
        if (!ChartTypeRules.HasSizeValues(kind))
        {
            return;
        }

        height = 0;
        if (container.GetExtraValue() != null)
        {
            height = (ushort)container.GetExtraValue().GetHeight();
            if (container.GetExtraValue().GetCellType() == CellType4.ftCmo)
            {
                field_1_data[8] = 3;
            }
        }

        if (height == 0)
        {
            height = previousPoint;
        }

        Array.Copy(BitConverter.GetBytes(height), 0, field_1_data, 10, 2);
    }
}
