using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class TableRecordReader
{
    private string name;
    private StyleTable styles;
    private ColumnTable columns;
    private Workbook3 workbook;
    private string namespaceUri;
    private RecordTable records;
    private LinkTable links;

    internal TableRecordReader(LinkTable links, ColumnTable columns, string name, RecordTable records)
    {
        this.links = links;
        this.name = name;
        styles = links.Host.afnh().tei();
        this.columns = columns;
        workbook = links.Host;
        this.records = records;
    }

    internal void ReadRows(XmlTextReader reader)
    {
        int index = 0;
        if (columns.amcy != null)
        {
            columns.amcy.qom();
        }

        ReadRootElement(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 9) && reader.NodeType == XmlNodeType.Element)
            {
                ReadRecord(reader, index);
                index++;
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private bool HasSlot(int recordIndex, int valueIndex)
    {
        return columns.amcy != null
            && recordIndex < columns.amcy.qoi.Count
            && valueIndex < ((object[])columns.amcy.qoi[recordIndex]).Length;
    }

    private void SetValue(int recordIndex, int valueIndex, object value)
    {
        ((object[])columns.amcy.qoi[recordIndex])[valueIndex] = value;
    }

    private void ReadRecord(XmlTextReader reader, int recordIndex)
    {
        int index = 0;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 9) && reader.NodeType == XmlNodeType.Element)
            {
                if (HasSlot(recordIndex, index))
                {
                    SetValue(recordIndex, index, ValueFormatter.anhc(reader.GetAttribute(RecordTableEnumerator.b("", 9))));
                    index++;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 9) && reader.NodeType == XmlNodeType.Element)
            {
                if (HasSlot(recordIndex, index))
                {
                    SetValue(recordIndex, index, reader.GetAttribute(RecordTableEnumerator.b("", 9)));
                    index++;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 9) && reader.NodeType == XmlNodeType.Element)
            {
                if (HasSlot(recordIndex, index))
                {
                    string text = reader.GetAttribute(RecordTableEnumerator.b("", 9));
                    if (TextHelper2.bbir(text))
                    {
                        SetValue(recordIndex, index, ValueFormatter.anhb(text));
                    }
                    else
                    {
                        SetValue(recordIndex, index, 0);
                    }

                    index++;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 9) && reader.NodeType == XmlNodeType.Element)
            {
                if (HasSlot(recordIndex, index))
                {
                    SetValue(recordIndex, index, Convert.ToDateTime(reader.GetAttribute(RecordTableEnumerator.b("", 9))));
                    index++;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 9) && reader.NodeType == XmlNodeType.Element)
            {
                if (HasSlot(recordIndex, index))
                {
                    SetValue(recordIndex, index, reader.GetAttribute(RecordTableEnumerator.b("", 9)) == RecordTableEnumerator.b("", 9));
                    index++;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 9) && reader.NodeType == XmlNodeType.Element)
            {
                if (HasSlot(recordIndex, index))
                {
                    SetValue(recordIndex, index, null);
                    index++;
                }
            }

            reader.Skip();
        }

        reader.ReadEndElement();
    }

    private void ReadRootElement(XmlTextReader reader)
    {
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string @namespace = reader.NamespaceURI;
        if (!ValueFormatter.anfk(@namespace))
        {
            throw new SpreadsheetException(ErrorCode.InvalidNamespace, RecordTableEnumerator.b("", 3) + @namespace);
        }

        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 3))
        {
            throw new ApplicationException(RecordTableEnumerator.b("", 3));
        }

        XmlNameTable nameTable = reader.NameTable;
        namespaceUri = nameTable.Add(@namespace);
    }
}
