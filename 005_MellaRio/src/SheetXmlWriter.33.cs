/*
 * Serializes worksheet data read from the instance field rows into XML through an XmlTextWriter.
 * WriteTableBody copies shared string markup to the output raw, WriteRowElements writes one child
 * element per cell record that carries data, and WriteCellAttributes writes a single element whose
 * attributes come from password and flag settings. WriteRecordNode writes one element for a range
 * group and passes each item to WriteStyleRecord, with bounds derived from the group's bounds and
 * orientation. Each method that opens an element closes it before returning, so they can run one
 * after another on the same writer.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlWriter
{
    #region Private Methods

    private void WriteTableBody(System.Xml.XmlTextWriter writer)
    {
        // Without a shared string table nothing is written, since both lists below are read from
        // it.
        if (rows.SharedStringTable == null)
            return;
        if (rows.SharedStringTable.GlobalTable.Count > 0)
        {
            ArrayList items = rows.SharedStringTable.GlobalTable;
            writer.WriteRaw("");
            writer.WriteRaw("");
            writer.WriteRaw("");
            // Each item must be a TextRun3 or the cast throws. Its Value is written raw with no
            // escaping, so it must already be well-formed markup.
            for (int i = 0; i < items.Count; i++)
            {
                TextRun3 sharedStringItem = (TextRun3)items[i];

                writer.WriteRaw(sharedStringItem.Value);
            }
            writer.WriteRaw("");
            writer.WriteRaw("");
            writer.WriteRaw("");
        }

        if (rows.SharedStringTable != null)
        {
            // The rich text strings are written raw after the global table, and they are written
            // even when the global table is empty.
            if (rows.SharedStringTable.rtWrapper.Count > 0)
            {
                ArrayList rtSstList = rows.SharedStringTable.rtWrapper;
                for (int j = 0; j < rtSstList.Count; j++)
                {
                     writer.WriteRaw((string)rtSstList[j]);
                }
            }
        }
    }

    private void WriteRowElements(XmlTextWriter writer)
    {
        RecordList records = rows.GetCellRecords();
        // With no records the wrapper element is not opened at all.
        if (records.Count == 0)
            return;
        writer.WriteStartElement("");
        foreach (CellRecord record in records)
        {
            // Records with null or empty data are skipped, so the wrapper can still come out empty
            // if every record is skipped.
            if (record.GetData() == null || record.GetData().Count == 0)
                continue;

            writer.WriteStartElement("");
            // An index of zero leaves the attribute out.
            if (record.GetIndex() != 0)
                writer.WriteAttributeString("", NumberFormatter.Format((int)record.GetIndex()));

            // The conversion covers the record's whole data list, starting at offset 0.
            string data = ValueConverter2.BytesToText(record.GetData(), 0, record.GetData().Count);
            writer.WriteAttributeString("", data);
            writer.WriteAttributeString("", record.GetName());

            if (record.GetComment() != null)
                writer.WriteAttributeString("", record.GetComment());

            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteCellAttributes(XmlTextWriter writer)
    {
        StyleFlags flags = rows.GetStyleFlags();
        // Null flags produce no element.
        if (flags == null)
            return;

        writer.WriteStartElement("");
        if (flags.Password != null)
        {
            ExtendedFormat password = flags.Password;
            // A named algorithm selects the hashed form: hash and salt as Base64 plus the spin
            // count. Otherwise only a nonzero legacy hash is written, and nothing is written when
            // neither is present.
            if (password.AlgorithmName != null)
            {
                writer.WriteAttributeString("", password.AlgorithmName);
                writer.WriteAttributeString("", Convert.ToBase64String(password.HashValue));
                writer.WriteAttributeString("", Convert.ToBase64String(password.SaltValue));
                writer.WriteAttributeString("", ValueConverter2.ToText(password.SpinCount));
            }
            else if (password.GetLegacyHash() != 0)
            {
                writer.WriteAttributeString("", NumberFormatter.Format(password.GetLegacyHash()));
            }
        }

        // Options 1, 2, 3, 12 and 16 add their attribute when the flag is false. All the other
        // options add theirs when it is true.
        if (!flags.IsOption1())
            writer.WriteAttributeString("", "");
        if (!flags.IsOption2())
            writer.WriteAttributeString("", "");
        if (!flags.IsOption3())
            writer.WriteAttributeString("", "");
        if (flags.IsOption4())
            writer.WriteAttributeString("", "");
        if (flags.IsOption5())
            writer.WriteAttributeString("", "");
        if (flags.IsOption6())
            writer.WriteAttributeString("", "");
        if (flags.IsOption7())
            writer.WriteAttributeString("", "");
        if (flags.IsOption8())
            writer.WriteAttributeString("", "");
        if (flags.IsOption9())
            writer.WriteAttributeString("", "");
        if (flags.IsOption10())
            writer.WriteAttributeString("", "");
        if (flags.IsOption11())
            writer.WriteAttributeString("", "");
        if (!flags.IsOption12())
            writer.WriteAttributeString("", "");
        if (flags.IsOption13())
            writer.WriteAttributeString("", "");
        if (flags.IsOption14())
            writer.WriteAttributeString("", "");
        if (flags.IsOption15())
            writer.WriteAttributeString("", "");
        if (!flags.IsOption16())
            writer.WriteAttributeString("", "");

        writer.WriteEndElement();
    }

    #endregion

    #region Static Methods

    internal static void WriteRecordNode(XmlTextWriter writer, RangeGroup group)
    {
        writer.WriteStartElement("");

        if (group.HasOption())
            writer.WriteAttributeString("", "");

        if (group.IsRowOriented())
            writer.WriteAttributeString("", "");

        // The group bounds are written here and then reused for each item's bounds in the loop.
        CellBounds bounds = group.GetBounds();
        writer.WriteAttributeString("", ValueConverter2.ToRangeText(bounds));

        // A null or empty name leaves the attribute out.
        if (group.Name != null && group.Name != "")
            writer.WriteAttributeString("", group.Name);

        foreach (CellRange4 item in group.GetItems())
        {
            CellBounds itemBounds = default(CellBounds);
            // A row-oriented item spans its own row across the group's columns. For example, group
            // columns 2 to 5 and item index 7 give row 7 to 7, columns 2 to 5. Otherwise the item
            // spans its own column across the group's rows.
            if (group.IsRowOriented())
            {
                itemBounds.FirstRow = item.GetIndex();
                itemBounds.LastRow = item.GetIndex();
                itemBounds.FirstColumn = bounds.FirstColumn;
                itemBounds.LastColumn = bounds.LastColumn;
            }
            else
            {
                itemBounds.FirstRow = bounds.FirstRow;
                itemBounds.LastRow = bounds.LastRow;
                itemBounds.FirstColumn = item.GetIndex();
                itemBounds.LastColumn = item.GetIndex();
            }
            WriteStyleRecord(writer, item, itemBounds);
        }

        writer.WriteEndElement();
    }

    private static void WriteStyleRecord(XmlTextWriter writer, CellRange4 item, CellBounds bounds)
    {
        writer.WriteStartElement("");

        if (item.GetState() == EntryState.Blank)
            writer.WriteAttributeString("", "");

        // Value kinds without a case here write no value attributes. Only the blank marker and the
        // bounds are written for them.
        switch (item.GetValueKind())
        {
            case ValueKind6.Text:
                // Null or empty text still writes the attribute, with the fallback value.
                if (item.GetText() != null && item.GetText() != "")
                    writer.WriteAttributeString("", item.GetText());
                else
                    writer.WriteAttributeString("", "");
                break;
            case ValueKind6.Number:
                writer.WriteAttributeString("", "");
                writer.WriteAttributeString("", ValueConverter2.ToText(item.GetValue()));
                break;
            case ValueKind6.Boolean:
                writer.WriteAttributeString("", "");
                writer.WriteAttributeString("", ValueConverter2.ToText(item.GetValue()));
                break;
            case ValueKind6.Reference:
                writer.WriteAttributeString("", "");
                writer.WriteAttributeString("", ValueConverter2.ToRangeText(item.GetBounds()));
                // A sheet index of -1 leaves the sheet attribute out.
                if (item.GetSheetIndex() != -1)
                    writer.WriteAttributeString("", ValueConverter2.ToText(item.GetSheetIndex()));
                break;
        }

        // The bounds computed by WriteRecordNode are always written last, after any value
        // attributes.
        writer.WriteAttributeString("", ValueConverter2.ToRangeText(bounds));
        writer.WriteEndElement();
    }

    #endregion
}
