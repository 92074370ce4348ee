using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter2
{
    /// <summary>
    /// Passed as the second argument to every RecordTableEnumerator.b call here, so changing it
    /// changes every element and attribute name this file writes.
    /// </summary>
    private const int StringKey = 13;

    public ChartXmlWriter2()
    {
    }

    /// <summary>
    /// Writes one container element holding a count element followed by one indexed entry per
    /// value, each wrapping that value's text from FormatValue.
    /// </summary>
    private void WriteElements(XmlWriter writer, object[] values, bool writeAsNumbers)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (values == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x65\x15\x7d\x44", StringKey));

        // Only the first value's type picks the container name, so a mixed array is written under
        // that name; an empty array throws IndexOutOfRangeException here.
        string elementName = null;
        if (values[0] is string)
            elementName = RecordTableEnumerator.b("\x67\x03\x61\x04", StringKey);
        else if (!writeAsNumbers)
            elementName = RecordTableEnumerator.b("\x60\x08\x70\x52\x71", StringKey);
        else
            elementName = RecordTableEnumerator.b("\x67\x01\x6e\x58\x75\x4a\x6f\x50\x6f\x56\x65\x12\x7d\x44", StringKey);

        writer.WriteStartElement(elementName, RecordTableEnumerator.b("\x62\x13\x6f\x58\x75\x49\x62\x1f\x75\x59", StringKey));
        int count = values.Length;
        ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("\x65\x15\x7d\x44\x75", StringKey), count.ToString());
        // Each entry carries its zero-based position as an attribute, so three values produce
        // indices 0, 1 and 2.
        for (int index = 0; index < count; index++)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("\x65\x15\x7d\x44", StringKey), RecordTableEnumerator.b("\x65\x09\x70\x58\x63", StringKey));
            writer.WriteAttributeString(RecordTableEnumerator.b("\x65\x15\x7d\x44", StringKey), index.ToString());
            writer.WriteStartElement(RecordTableEnumerator.b("\x65\x15\x7d\x44", StringKey), RecordTableEnumerator.b("\x62\x00\x75\x48\x61\x4b\x6b\x53\x6f\x53", StringKey));
            writer.WriteString(this.FormatValue(values[index]));
            // The two end calls close the inner value element and then its entry, matching the two
            // start calls above.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Null yields an empty string.
    /// </summary>
    private string FormatValue(object value)
    {
        string result;
        if (value != null)
        {
            // Float and double go through XmlConvert, so 1.5 becomes "1.5" in any culture and
            // infinity becomes "INF".
            if (typeof(float) == value.GetType())
                result = XmlConvert.ToString((float)value);
            else if (typeof(double) == value.GetType())
                result = XmlConvert.ToString((double)value);
            else
                result = value.ToString();
        }
        else
            result = "";
        return result;
    }

    private delegate void SerieWriteCallback(XmlWriter writer, XlsChartSerie serie);
}
