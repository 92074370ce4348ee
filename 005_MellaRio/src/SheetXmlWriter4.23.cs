/*
 * Serializes a worksheet's conditional formats into two XML streams: a main stream, which replaces
 * the caller's stream, and an extension stream in the Excel 2006 main namespace, which is
 * returned. SerializeToXml opens the outer elements on both writers and hands each format,
 * together with two running counters, to WriteConditionalFormat. The private helpers write the
 * pieces of a format: differential formats with their font, number format, fill and borders, data
 * bars with their cfvo points, and the tag strings for format types and comparison operators.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter4
{
    #region Public methods
    /// <summary>
    /// Serialize <see cref="XlsWorksheetConditionalFormats"/> to 
    /// it's xml version.
    /// </summary>
    public Stream SerializeToXml(ref Stream stream, XlsWorksheetConditionalFormats conditionalFormats, ref int dxName)
    {
        // A null collection throws, but an empty one returns null and leaves the caller's stream
        // untouched, so callers must check for null before using either stream.
        if (conditionalFormats == null)
            throw new ArgumentNullException("conditionalFormats");

        int condFormatsCount = conditionalFormats.Count;
        if (condFormatsCount == 0)
            return null;
        // i is the running number for the formats that are written, and n is the loop index; both
        // are passed on by reference, so the called methods can advance them.
        int i = 1;
        int n = 0;

        // int.MinValue marks that no earlier number exists, so numbering starts at 1; otherwise it
        // continues after the caller's value, for example dxName 4 gives i = 5.
        if (dxName != int.MinValue)
            i = dxName + 1;

        MemoryStream  stream2007 = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream2007);
        XmlWriter xmlWriter = UtilityMethods.CreateXmlWriter(writer);
        // The second writer gathers the extension form of the same formats, so each format can
        // land in both outputs during a single pass over the collection.
        Stream extenStream = new MemoryStream();
        StreamWriter extenWriter = new StreamWriter(extenStream);
        XmlWriter extenXmlWriter = UtilityMethods.CreateXmlWriter(extenWriter);
        // The main output is wrapped in a root element with its own namespace, which gives the
        // fragment a single top-level element.
        xmlWriter.WriteStartElement("root", "http://test");

        // write Conditional begin
        xmlWriter.WriteStartElement("ConditionalFormatting");
        // WriteAttributes receives the caller's original stream before it is replaced, so any
        // namespace attributes it copies come from that stream.
        WriteAttributes(xmlWriter, stream, "xmlns");

        extenXmlWriter.WriteStartElement("ConditionalFormatting", "http://schemas.microsoft.com/office/excel/2006/main");

        while (n < condFormatsCount)
        {
            XlsConditionalFormats condFormat = conditionalFormats[n];
            // dxName and i are passed by reference, so after the loop the caller's dxName holds
            // whatever value WriteConditionalFormat left in it.
            WriteConditionalFormat(extenXmlWriter, xmlWriter, condFormat, ref dxName, ref i);
            n++;
        }

        // write Conditional end
        extenXmlWriter.WriteEndElement();
        extenXmlWriter.Flush();

        // The first end closes ConditionalFormatting and the second closes root; the flushes push
        // the buffered text into the memory streams before they are handed out.
        xmlWriter.WriteEndElement();

        xmlWriter.WriteEndElement();
        xmlWriter.Flush();

        // The caller's stream reference now points at the main output, while the extension output
        // is returned.
        stream = stream2007;
        return extenStream;
    }
    #endregion

    #region methods
    /// <summary>
    /// Write a full differential format.
    /// </summary>
    private void WriteFullDataFormat(XmlWriter xmlWriter, CellStyle record, ConditionalFormatEntry entry, int index)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");
        if (record == null)
            throw new ArgumentNullException("record");

        // The child elements go in the order font, number format, fill, border, which is the order
        // the SpreadsheetML dxf element requires.
        xmlWriter.WriteStartElement("dxf", RecordTableEnumerator.b("", 3));
        // An empty font element is written only when an entry exists, has no number format, and
        // the record has no pattern, border or font formatting; with a null entry this step is
        // skipped.
        if (entry != null && (entry.GetDataFormat() == null || entry.GetDataFormat().GetNumberFormat() == null)
            && !record.IsPatternFormatPresent && !record.IsBorderFormatPresent && !record.IsFontFormatPresent)
        {
            xmlWriter.WriteStartElement("font");
            xmlWriter.WriteEndElement();
        }
        WriteDxfFont(xmlWriter, record);
        if (entry != null && entry.GetDataFormat() != null && entry.GetDataFormat().GetNumberFormat() != null)
            WriteDxfNumberFormat(xmlWriter, entry.GetDataFormat().GetNumberFormat());
        WriteDxfFill(xmlWriter, record);
        WriteBorders(xmlWriter, record, entry);

        xmlWriter.WriteEndElement();
    }

    private void WriteBorders(XmlWriter xmlWriter, CellStyle record, ConditionalFormatEntry entry)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");
        if (record == null)
            throw new ArgumentNullException("record");
        // When the record has no border formatting, nothing is written, not even an empty border
        // element.
        if (!record.IsBorderFormatPresent)
            return;

        xmlWriter.WriteStartElement("border");
        // The four outer edges come from the record. The vertical and horizontal inner lines come
        // only from the entry's border list at positions 6 and 7, and each is written only if
        // present.
        WriteBorder(xmlWriter, BorderIndex2007.left, record.LeftBorderStyle, record.LeftBorderColorObject);
        WriteBorder(xmlWriter, BorderIndex2007.right, record.RightBorderStyle, record.RightBorderColorObject);
        WriteBorder(xmlWriter, BorderIndex2007.top, record.TopBorderStyle, record.TopBorderColorObject);
        WriteBorder(xmlWriter, BorderIndex2007.bottom, record.BottomBorderStyle, record.BottomBorderColorObject);
        if (entry != null && entry.GetBorders() != null)
        {
            if (entry.GetBorders()[6] != null)
                WriteBorder(xmlWriter, BorderIndex2007.vertical, entry.GetBorders()[6].LineStyle, entry.GetBorders()[6].OColor);
            if (entry.GetBorders()[7] != null)
                WriteBorder(xmlWriter, BorderIndex2007.horizontal, entry.GetBorders()[7].LineStyle, entry.GetBorders()[7].OColor);
        }
        // The border element is still closed when every edge was skipped for having no line style,
        // so it can be empty.
        xmlWriter.WriteEndElement();
    }

    private void WriteBorder(XmlWriter xmlWriter, BorderIndex2007 index, LineStyleType lineStyle, OColor color)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");
        // Edges with no line style are left out of the output.
        if (lineStyle == LineStyleType.None)
            return;

        xmlWriter.WriteStartElement(index.ToString());
        string style = lineStyle.ToString();
        // The style attribute is the enum member's name passed through ToCamelCase.
        style = ToCamelCase(style);
        xmlWriter.WriteAttributeString("style", style);
        WriteColor(xmlWriter, "color", color);
        xmlWriter.WriteEndElement();
    }

    private void WriteDataBar(XmlWriter xmlWriter, IDataBar dataBar)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");
        if (dataBar == null)
            throw new ArgumentNullException("dataBarConditional");

        xmlWriter.WriteStartElement("dataBar");
        // In each call the last argument is handed to the helper as a default: 10 for the minimum
        // percent, 90 for the maximum, and true for showing the value.
        WriteIntAttribute(xmlWriter, RecordTableEnumerator.b("", 8), dataBar.PercentMin, 10);
        WriteIntAttribute(xmlWriter, RecordTableEnumerator.b("", 8), dataBar.PercentMax, 90);
        WriteBoolAttribute(xmlWriter, RecordTableEnumerator.b("", 8), dataBar.ShowValue, true);
        // The minimum point, then the maximum point, are written before the color, which is the
        // child order the dataBar element uses.
        WriteCondition(xmlWriter, dataBar.MinPoint);
        WriteCondition(xmlWriter, dataBar.MaxPoint);
        WriteRgbColor(xmlWriter, "color", dataBar.BarColor);
        xmlWriter.WriteEndElement();
    }

    private void WriteCondition(System.Xml.XmlWriter xmlWriter, IConditionValue conditionValue)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");

        xmlWriter.WriteStartElement("cfvo");
        // The value type's integer value is used as an index into ValueTypeNames, so the enum and
        // that table must stay in the same order.
        int type = (int)conditionValue.Type;
        String strType = IconSetNames.ValueTypeNames[type];
        xmlWriter.WriteAttributeString("type", strType);
        xmlWriter.WriteAttributeString("val", conditionValue.Value);
        // An extra attribute is written only when the threshold is not greater-or-equal.
        if (!conditionValue.IsGTE)
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Parse format type into string tag for xml file.
    /// </summary>
    private String GetFormatType(ConditionalFormatType mode)
    {
        // Unknown types give an empty string rather than an exception. TopBottom and Average each
        // share one tag for both directions.
        switch (mode)
        {
            case ConditionalFormatType.CellValue:
                return "cellIs";
            case ConditionalFormatType.Formula:
                return "expression";
            case ConditionalFormatType.TopBottom:
                return "top10";
            case ConditionalFormatType.UniqueValues:
                return "uniqueValues";
            case ConditionalFormatType.DuplicateValues:
                return "duplicateValues";
            case ConditionalFormatType.ContainsBlanks:
                return "containsBlanks";
            case ConditionalFormatType.NotContainsBlanks:
                return "notContainsBlanks";
            case ConditionalFormatType.ContainsErrors:
                return "containsErrors";
            case ConditionalFormatType.NotContainsErrors:
                return "notContainsErrors";
            case ConditionalFormatType.Average:
                return "aboveAverage";
            case ConditionalFormatType.ContainsText:
                return "containsText";
            case ConditionalFormatType.NotContainsText:
                return "notContainsText";
            case ConditionalFormatType.BeginsWith:
                return "beginsWith";
            case ConditionalFormatType.EndsWith:
                return "endsWith";
            case ConditionalFormatType.TimePeriod:
                return "timePeriod";
            case ConditionalFormatType.DataBar:
                return "dataBar";
            case ConditionalFormatType.ColorScale:
                return "colorScale";
            case ConditionalFormatType.IconSet:
                return "iconSet";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Parse comparison operator into string tag for xml file.
    /// </summary>
    /// <param name="op">Comparison operator type.</param>
    /// <returns>string.</returns>
    private String GetComparisonOperator(ComparisonOperatorType op)
    {
        switch (op)
        {
            // None is written as between. Unlisted operators throw, unlike GetFormatType.
            case ComparisonOperatorType.None:
            case ComparisonOperatorType.Between:
            case ComparisonOperatorType.NotBetween:
                return "between";
            case ComparisonOperatorType.Equal:
                return "equal";
            case ComparisonOperatorType.NotEqual:
                return "notEqual";
            case ComparisonOperatorType.Greater:
                return "greaterThan";
            case ComparisonOperatorType.Less:
                return "lessThan";
            case ComparisonOperatorType.GreaterOrEqual:
                return "greaterThanOrEqual";
            case ComparisonOperatorType.LessOrEqual:
                return "lessThanOrEqual";
            default:
                throw new ArgumentOutOfRangeException("op");
        }
    }
    #endregion
}
