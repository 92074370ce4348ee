/*
 * Writes package parts and converts sizes for the chart style writer. The chartKind field picks a
 * binary part name, and fixed path strings come from small getter methods. Two writer methods each
 * build an XML part with XlsxWorkbookWriter.CreateXmlPart, using the shared partName and package
 * fields, then write the root, its attributes and its children, and flush. The remaining helpers
 * pass labels through to SpreadsheetTextHelper or scale integer sizes by the columnWidthFactor and
 * rowHeightFactor fields.
 */
using System;
using System.Xml;

internal partial class ChartStyleWriter
{
    /// <summary>
    /// Both Globals kinds map to "globals.bin" and both Workbook kinds map to "workbook.bin"; any
    /// other chartKind falls through to the default branch.
    /// </summary>
    private string GetFormulaElementName() 
    {
        switch (chartKind)
        {
            case TokenKind5.Globals:
            case TokenKind5.GlobalsLegacy:
                return "globals.bin";
            case TokenKind5.Workbook:
            case TokenKind5.WorkbookLegacy:
                return "workbook.bin";
            default:
                return "";
        }
    }

    /// <summary>
    /// Gives a fixed path that uses backslash separators, while the height getter below gives a
    /// related path with forward slashes.
    /// </summary>
    private string GetDefaultElementName() 
    {
        return "sources\\bin\\Conversion\\xlsb2X\\Workbook";
    }

    private string GetHeightAttributeName() 
    {
        return "sources/bin/Conversion/xlsb2X";
    }

    private string GetWidthAttributeName()
    {
        return "";
    }

	/// <summary>
	/// Builds the content-types part in package: it opens a Types root, writes its namespace and
	/// the attributes, adds one empty Override child, then closes the root and the document.
	/// </summary>
	private void WriteEmptySheetPart() 
	{
	    // The part name wraps partName in the literal on both sides, so a partName of "abc" gives
	    // "[Content_Types].xmlabc[Content_Types].xml".
	    XmlTextWriter writer = XlsxWorkbookWriter.CreateXmlPart("[Content_Types].xml" + partName + "[Content_Types].xml", package);
	    writer.WriteStartDocument();
	    writer.WriteStartElement("Types");
	    writer.WriteAttributeString("", "xmlns", null, "http://schemas.openxmlformats.org/package/2006/content-types");
	    writer.WriteAttributeString("p1", "rels", null, "application/vnd.openxmlformats-package.relationships+xml");
	    writer.WriteAttributeString("bin", "xl/_rels", null, "application/vnd.openxmlformats-officedocument.oleObject");
	    writer.WriteAttributeString("bin", "docProps/thumbnail.jpeg", null, "image/jpeg");
	    writer.WriteAttributeString("png", "xl/media/image1.png", null, "image/.png");
	    writer.WriteAttributeString("xml", "docProps/core.xml", null, "application/vnd.openxml");
	    writer.WriteAttributeString("xml", "xl/styles.xml", null, "application/vnd.openxml");
	    writer.WriteAttributeString("xml", "xl/sstable.xml", null, "application/vnd.openxml");
	    writer.WriteAttributeString("xml", "xl/sheet1.xml", null, "application/vnd.openxml");
	    writer.WriteAttributeString("xml", "xl/sheet2.xml", null, "application/vnd.openxml");
	    writer.WriteAttributeString("", "", null, "");
	    writer.WriteAttributeString("", "", null, "");
	    writer.WriteAttributeString("", "", null, "");
	    writer.WriteAttributeString("", "", null, "");
	    writer.WriteAttributeString("", "", null, "");
	    writer.WriteAttributeString("", "", null, "");
	    writer.WriteAttributeString("", "", null, "");
	    // Override must come after every WriteAttributeString call, because an XmlWriter only
	    // accepts attributes on Types before any child content starts.
	    writer.WriteStartElement("Override");
	    writer.WriteEndElement();
	    writer.WriteEndElement();
	    writer.WriteEndDocument();
	    // Flush pushes the buffered XML into the part's stream, since this method returns without
	    // closing the writer.
	    writer.Flush();
	}

    /// <summary>
    /// Builds a relationships part named "_rels/.rels" followed by partName, with a Relationships
    /// root that holds a nested Target element.
    /// </summary>
    private void WriteSheetPartWithText() 
    {
        XmlTextWriter writter = XlsxWorkbookWriter.CreateXmlPart("_rels/.rels" + partName + "", package);

        writter.WriteStartDocument();
        writter.WriteStartElement("Relationships");
        writter.WriteAttributeString("", "xmlns", null, "http://schemas.openxmlformats.org/package/2006/relationships");
        writter.WriteAttributeString("Type", "http://schemas/officeDocument/2006/relationships/styles", null, "rId3");
        writter.WriteAttributeString("Type", "http://schemas/officeDocument/2006/relationships/metadata/core-properties", null, "rId2");
        writter.WriteAttributeString("Type", "http://schemas/officeDocument/2006/relationships/extended-properties", null, "rId1");
        writter.WriteAttributeString("Type", "http://schemas.microsoft.com/officeDocument/2006/relationships/officeDocument", null, "xl/workbook.xml");

        // The two WriteEndElement calls close the inner element and then Target, in reverse order
        // of opening, so the later call closes Relationships.
        writter.WriteStartElement("Target");
        writter.WriteStartElement("");
        writter.WriteString("workbook.xml");
        writter.WriteEndElement();
        writter.WriteEndElement();

        writter.WriteEndElement();
        writter.WriteEndDocument();
        writter.Flush();
    }

    /// <summary>
    /// Passes the kind straight to SpreadsheetTextHelper.GetModeLabel and adds no mapping of its
    /// own.
    /// </summary>
    private string ResolveElementName(TokenKind5 val) 
    {
        return SpreadsheetTextHelper.GetModeLabel(val);
    }

    private string ResolveArgumentText(AttributeRecord record, bool force)
    {
        // The argument kind is only read when the record reports an argument or when force is
        // true; otherwise the final return at the end is used.
        if (record.HasArgument() || force)
        {
            switch (record.GetArgumentKind())
            {
                case ArgumentKind.None:
                case ArgumentKind.Number:
                case ArgumentKind.Boolean:
                case ArgumentKind.Error:
                case ArgumentKind.Array:
                case ArgumentKind.Name:
                case ArgumentKind.Function:
                    return "";
                case ArgumentKind.Text:
                    return "";
                default:
                    return "";
            }
        }
        return "";
    }

    private string ResolveValueText(ValueKind7 val10) 
    {
        // Five ValueKind7 members have their own case; any other value leaves the switch and
        // reaches the return after it.
        switch (val10)
        {
            case ValueKind7.General:
                return "";
            case ValueKind7.Number:
                return "";
            case ValueKind7.Text:
                return "";
            case ValueKind7.Boolean:
                return "";
            case ValueKind7.Error:
                return "";
        }
        return "";
    }

	/// <summary>
	/// The input is multiplied by the factor before dividing, so a factor of 1.5 with 8000 gives
	/// 12000 / 4000 = 3.
	/// </summary>
	private double ToColumnWidth(int A_0)
	{
		return columnWidthFactor * A_0 / 4000;
	}

	private double ToRowHeight(int A_0)
	{
		return rowHeightFactor * A_0 / 4000;
	}

	/// <summary>
	/// Uses the same formula and field as ToColumnWidth, so a column offset and a width from the
	/// same input are equal.
	/// </summary>
	private double ToColumnOffset(int A_0)
	{
		return columnWidthFactor * A_0 / 4000;
	}

	/// <summary>
	/// Uses the same formula and field as ToRowHeight; with a factor of 2 and an input of 2000, it
	/// gives 4000 / 4000 = 1.
	/// </summary>
	private double ToRowOffset(int A_0)
	{
		return rowHeightFactor * A_0 / 4000;
	}
}
