/*
 * Builds XML fragments and lookup texts for spreadsheet output in a partial class that shares the
 * fields currentCell, sheetName, writerSettings, columnWidthFactor and lowerLimit with its other
 * parts. Two methods open a writer from XmlWriterFactory.yci for the current sheetName, write one
 * fixed element tree and flush it. Small helpers map format codes, styles and alignments to texts.
 * They also turn stored integer sizes into doubles over 4000. JoinTextRuns walks a sheet's cell
 * collection and concatenates the text of qualifying tokens through AppendTokenText and
 * GetTokenText.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    string GetKindText()
    {
        // Reads the shared currentCell field, so the result depends on which cell the caller last
        // set there. NameString and Char, and the two constant kinds in the switch, each get a
        // text from the same call; every other code falls through to the last return.
        FormatCode code = currentCell;
        if (code == FormatCode.NameString || code == FormatCode.Char)
        {
            return RecordTableEnumerator.b("", 4);
        }
        switch (code)
        {
        case FormatCode.ConstantString:
        case FormatCode.ConstantLiteral:
            return RecordTableEnumerator.b("", 4);
        }
        return RecordTableEnumerator.b("9A01C4795B2E60837DFAE15BC483D6071E9FBAC4E295DB06  ", 4);
    }
    string GetRowTagText()
    {
        return RecordTableEnumerator.b("B13D607AFB9E3C518D64F05BE29C  ", 7);
    }
    string GetCellTagText()
    {
        return RecordTableEnumerator.b("B916879F2A516C76F553C2B58E36C  ", 19);
    }
    string GetSharedTagText()
    {
        return RecordTableEnumerator.b("138C97F51BDA234468E01F53BD675C  ", 16);
    }
    void WriteSheetPropertiesXml()
    {
        // The writer comes from yci with a string built around sheetName, so each sheet gets its
        // own writer, and with the shared writerSettings.
        XmlTextWriter writer = XmlWriterFactory.yci(
            RecordTableEnumerator.b("21EED5058328D3F9681ADE91E1E", 14) + sheetName + RecordTableEnumerator.b("/\0/,f\0\0f#f*f\"f\0\0", 14),
            writerSettings);
        writer.WriteStartDocument();
        writer.WriteStartElement(RecordTableEnumerator.b("423A1D6EE6B6B2463B2909E334", 14));
        // All sixteen attributes must be written directly after the root start and before the
        // child element below; XmlWriter throws InvalidOperationException for an attribute after
        // child content.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteStartElement(RecordTableEnumerator.b("", 14));
        writer.WriteEndElement();
        writer.WriteEndElement();
        // WriteEndDocument would close any element still open, but both are already closed
        // explicitly; Flush pushes buffered output through while leaving the writer open.
        writer.WriteEndDocument();
        writer.Flush();
    }
    void WriteSheetNameXml()
    {
        XmlTextWriter writer = XmlWriterFactory.yci(
            RecordTableEnumerator.b("C60DAFAC180CF", 11) + sheetName + RecordTableEnumerator.b("uhutuuuruouruuruuqui", 11),
            writerSettings);
        writer.WriteStartDocument();
        writer.WriteStartElement(RecordTableEnumerator.b("A8AA5EB3C2932C", 11));
        // Five attributes on the root, then two nested elements, the inner one holding a single
        // text node.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
        writer.WriteStartElement(RecordTableEnumerator.b("", 11));
        writer.WriteStartElement(RecordTableEnumerator.b("", 11));
        writer.WriteString(RecordTableEnumerator.b("", 11));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }
    string FormatCellType(FormatCode code)
    {
        // Delegates entirely to CellTypeFormatter.abbn.
        return CellTypeFormatter.abbn(code);
    }
    string FormatValueType(CellFormat5 format, bool force)
    {
        // Unless force is set, a format without direction returns at once and its style is never
        // examined.
        if (!format.HasDirection() && !force)
        {
            return RecordTableEnumerator.b("", 6);
        }
        switch (format.Style())
        {
        case CellStyle.False:
            return RecordTableEnumerator.b("", 6);
        case CellStyle.Empty:
        // These seven styles share one text; False has its own, and any style not listed reaches
        // the final return.
        case CellStyle.True:
        case CellStyle.Symbol:
        case CellStyle.Double:
        case CellStyle.ByteArray:
        case CellStyle.Long:
        case CellStyle.DateTime:
            return RecordTableEnumerator.b("FDA2FDD0CF598E8E792A038B5", 6);
        }
        return RecordTableEnumerator.b("", 6);
    }
    string FormatAlignment(Alignment2 alignment)
    {
        switch (alignment)
        {
        case Alignment2.Plus:
            return RecordTableEnumerator.b("DEC3EB", 6);
        case Alignment2.Minus:
            return RecordTableEnumerator.b("", 6);
        case Alignment2.Divide:
            return RecordTableEnumerator.b("E3EDE0", 6);
        case Alignment2.Concat:
            return RecordTableEnumerator.b("9EF78C", 6);
        case Alignment2.Multiply:
            return RecordTableEnumerator.b("A7E8E0", 6);
        }
        // Any alignment outside the five cases yields an empty string rather than an exception.
        return "";
    }
    double ColumnWidthToPoints(int value)
    {
        // The 4000d literal makes the division floating-point; for example, a columnWidthFactor of
        // 10 and a value of 2000 give 10 * 2000 / 4000 = 5.0.
        return columnWidthFactor * value / 4000d;
    }
    double RowHeightToPoints(int value)
    {
        // Same formula with lowerLimit as the factor; a lowerLimit of 8 and a value of 1000 give
        // 2.0.
        return lowerLimit * value / 4000d;
    }
    double ColumnWidthToPointsScaled(int value)
    {
        // Computes exactly the same formula as ColumnWidthToPoints.
        return columnWidthFactor * value / 4000d;
    }
    double RowHeightToPointsScaled(int value)
    {
        // Computes exactly the same formula as RowHeightToPoints.
        return lowerLimit * value / 4000d;
    }
    static string JoinTextRuns(SheetRenderer sheet)
    {
        StringBuilder builder = new StringBuilder();
        string separator = "";
        // The enumerator is driven by hand, with a finally block that disposes it when it supports
        // IDisposable, which matches what foreach does.
        IEnumerator enumerator = sheet.get_CellCollection().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                // The cast throws InvalidCastException if the collection holds anything other than
                // a RecordSource.
                RecordSource record = (RecordSource)enumerator.Current;
                // The separator starts empty and is reassigned after the first item, so it is
                // added only between items. It is still added before a record whose token adds no
                // text.
                builder.Append(separator);
                AppendTokenText(record.atbt(), builder);
                separator = RecordTableEnumerator.b("", 16);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // Returns null rather than an empty string when nothing was appended, as with an empty
        // cell collection.
        if (builder.Length <= 0)
        {
            return null;
        }
        return builder.ToString();
    }
    static void AppendTokenText(Archive token, StringBuilder builder)
    {
        // A null token adds nothing, and neither does any kind other than Char, Hex or Unicode.
        if (token == null)
        {
            return;
        }
        switch (token.__ne629fa6598d732768f7c726b())
        {
        case RecordKind2.Char:
        case RecordKind2.Hex:
        case RecordKind2.Unicode:
            builder.Append(GetTokenText(token));
            break;
        }
    }
    static string GetTokenText(Archive token)
    {
        string value = token.__ne7f6c011776e8db7cd330b54();
        // The raw value read from the token is passed through ExtractRecordValue before it is
        // appended.
        return ExtractRecordValue(value);
    }
}
