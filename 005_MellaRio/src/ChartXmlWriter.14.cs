internal partial class ChartXmlWriter
{
    /// <summary>
    /// Writes the cached value list for one chart series: a wrapper element, a count element, then
    /// one indexed point per value holding its formatted text. Only the first element of values
    /// decides the wrapper name, so the array must hold at least one item, and an array of mixed
    /// types takes its name from that first item.
    /// </summary>
    private void WriteValues(System.Xml.XmlWriter writer, object[] values, bool isLiteral)
    {
        string elementName;
        int count;

        if (writer == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));

        if (values == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));

        // Four outcomes: literal or referenced data, each split on whether the first value is a
        // string.
        if (isLiteral)
        {
            if (values[0] is string)
                elementName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
            else
                elementName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        }
        else
        {
            if (values[0] is string)
                elementName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
            else
                elementName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        }

        writer.WriteStartElement(elementName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));

        count = values.Length;
        // The count comes from values.Length and is written before any point; three values write
        // 3, followed by points indexed 0, 1 and 2.
        ChartTextWriter.WriteStringElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), count.ToString());

        for (int i = 0; i < count; i++)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12),
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));

            // The index attribute is the zero-based position, so a null value still keeps its slot
            // and writes empty text.
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), i.ToString());

            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12),
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));

            writer.WriteString(this.FormatValue(values[i]));
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Doubles and floats go through XmlConvert, so 2.5 is written as 2.5 even under a culture that
    /// uses a decimal comma. Other types use their own ToString, and null becomes an empty string.
    /// </summary>
    private string FormatValue(object value)
    {
        string result = null;

        if (value == null)
            result = "";
        else if (value is double)
            result = System.Xml.XmlConvert.ToString((double)value);
        else if (value is float)
            result = System.Xml.XmlConvert.ToString((float)value);
        else
            result = value.ToString();

        return result;
    }

    private delegate void ChartSerieWriter(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie);
}
