using System.Collections;
using System.Xml;
using System;
internal partial class SheetXmlWriter
{
    /// <summary>
    /// Workbook context taken from the format table in the constructor; almost every write step
    /// reads from it.
    /// </summary>
    private SheetContext workbook;
    private StyleSheet styles;
    private FormatTable formatTable;
    /// <summary>
    /// Maps a container's position in workbook.qtk() to its output index; keys for nested items are
    /// the item id plus the container count. It is null when workbook.qsp().ztb() is null.
    /// </summary>
    private Hashtable indexMap;
    /// <summary>
    /// Only stores references pulled from the table; nothing is written until WriteWorksheet runs.
    /// </summary>
    internal SheetXmlWriter(FormatTable table)
    {
        formatTable = table;
        workbook = table.agaf;
        styles = table.agal.aajt;
    }
    /// <summary>
    /// Rebuilt on every call. Containers are visited grouped by row label in row order, so output
    /// indices follow row order, not container order: with 3 containers where container 2 matches
    /// row 0 and container 0 matches row 1, the map gets 2-&gt;0 and 0-&gt;1. Hashtable.Add throws
    /// on a repeated key, so a container matching two rows, or two nested items with the same id,
    /// stops the build.
    /// </summary>
    private void BuildIndexMap()
    {
        if (workbook.qsp().ztb() == null)
        {
            indexMap = null;
            return;
        }
        indexMap = new Hashtable();
        int containerIndex = 0;
        // Nested indices start right after the plain ones; with 3 containers the first nested item
        // gets 3.
        int nestedIndex = workbook.qtk().Count;
        RowCollection rows = workbook.qtj();
        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            DataLabelFormat label = rows.lqp(rowIndex);
            for (int index = 0; index < workbook.qtk().Count; index++)
            {
                CellContainer container = workbook.qtk().ajar(index);
                if (container.asll() != label)
                    continue;
                if (container.asmy() != label.ObjectType())
                    continue;
                indexMap.Add(index, containerIndex);
                // The same output index is also handed to the container through aslk.
                container.aslk(containerIndex);
                containerIndex++;
                if (container.asmo() == null)
                    continue;
                if (container.asmo().Count <= 0)
                    continue;
                for (int itemIndex = 0; itemIndex < container.asmn().Count; itemIndex++)
                {
                    // Offsetting by the container count keeps a nested key with a non-negative id
                    // clear of container keys, which all lie below that count.
                    indexMap.Add(container.asmn().gsl(itemIndex).asjq() + workbook.qtk().Count, nestedIndex++);
                }
            }
        }
    }
    /// <summary>
    /// Writes the part in a fixed order: index map, root element and its attributes, ext block,
    /// optional text value, sheet views, rows, optional cell value, vm marker, raw trailing
    /// extension, then close. WriteStartDocument(true) emits standalone="yes".
    /// </summary>
    internal void WriteWorksheet(XmlTextWriter writer)
    {
        this.BuildIndexMap();
        writer.WriteStartDocument(true);
        writer.WriteStartElement("sst", null);
        writer.WriteAttributeString("xmlns", "sst", null, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        writer.WriteAttributeString("count", "sst", null, "0");
        writer.WriteAttributeString("uniqueCount", "sst", null, "0");
        WriteSimpleAttribute(writer, "val", workbook.qty() ? "1" : "0");
        WriteRawContent(writer);
        if (workbook.qsn() != null)
            WriteTextValue(writer);
        WriteSheetViews(writer);
        this.WriteRows(writer, workbook.qto().qpp());
        if (workbook.qto().qoo() != null)
            this.WriteCellValue(writer, workbook.qto().qoo(), false, 0, null);
        WriteSheetProperties(writer);
        WriteRawExtension(writer);
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
        // Reached only after a complete write and flush; an exception in any earlier step skips
        // this reset.
        workbook.qsk(false);
    }
    /// <summary>
    /// Stored raw markup takes priority over a generated block, and a qsg() of -1 means neither is
    /// written. The generated ids are qsg()+100 for x14 and qsg() for x15, so qsg() of 5 gives 105
    /// and 5.
    /// </summary>
    private void WriteRawContent(XmlTextWriter writer)
    {
        if (workbook.qqd != null && workbook.qqd.okq != null)
        {
            writer.WriteRaw(workbook.qqd.okq);
            return;
        }
        if (workbook.qsg() == -1)
            return;
        writer.WriteStartElement("ext");
        writer.WriteAttributeString("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
        writer.WriteStartElement("x14:id");
        writer.WriteAttributeString("xml", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
        writer.WriteAttributeString("uri", "{EFB8C28A-6E3E-4057-A0C0-F6265E41CE62}");
        this.WriteSimpleAttribute(writer, "id", XmlHelper.alpk(workbook.qsg() + 100));
        writer.WriteEndElement();
        writer.WriteStartElement("x15:id");
        this.WriteSimpleAttribute(writer, "id", XmlHelper.alpk(workbook.qsg()));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    /// <summary>
    /// WriteRaw copies the stored string without escaping, so it must already be well-formed markup
    /// for the document to stay valid.
    /// </summary>
    private void WriteRawExtension(XmlTextWriter writer)
    {
        if (workbook.qqd == null)
            return;
        if (workbook.qqd.okr == null)
            return;
        writer.WriteRaw(workbook.qqd.okr);
    }
    /// <summary>
    /// The element text is "sbu" followed by qsn(); the caller skips this method when qsn() is
    /// null.
    /// </summary>
    private void WriteTextValue(XmlTextWriter writer)
    {
        writer.WriteStartElement("sbu", null);
        writer.WriteStartElement("key", null);
        writer.WriteString("sbu" + workbook.qsn());
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    /// <summary>
    /// Only whether formatTable.agak is set matters here; its content is not read.
    /// </summary>
    private void WriteSheetProperties(XmlTextWriter writer)
    {
        if (formatTable.agak == null)
        {
            return;
        }
        writer.WriteStartElement("vm", null);
        writer.WriteAttributeString("t", "1");
        writer.WriteEndElement();
    }
    /// <summary>
    /// Inside sid the order is: optional node, layout blocks, record tree, view record, then the
    /// qsw flag as 1 or 0 and the description.
    /// </summary>
    private void WriteSheetViews(XmlTextWriter writer)
    {
        writer.WriteStartElement("sid");
        if (workbook.qtm() != null)
            this.WriteNode(writer, workbook.qtm(), true);
        WriteSheetLayout(writer);
        WriteRecordTree(writer);
        this.WriteSheetViewRecord(writer);
        if (workbook.qsw())
            WriteSimpleAttribute(writer, "val", "1");
        else
            WriteSimpleAttribute(writer, "val", "0");
        WriteSimpleAttribute(writer, "Description", XmlHelper.alnv(workbook.qsv()));
        writer.WriteEndElement();
    }
    /// <summary>
    /// All four layout blocks are skipped unless some row label passes HasVisibleCells.
    /// </summary>
    private void WriteSheetLayout(XmlTextWriter writer)
    {
        if (!this.HasVisibleCells())
            return;
        WriteColumnInfo(writer);
        WriteMergedCells(writer);
        WriteRowBreaks(writer);
        WriteColumnBreaks(writer);
    }
    /// <summary>
    /// Row breaks, column breaks and merged ranges share one shape: nothing on null, otherwise the
    /// nwq() list written through WriteRows inside a one-letter element.
    /// </summary>
    private void WriteRowBreaks(XmlTextWriter writer)
    {
        ExtensionNode node = workbook.qur();
        if (node == null)
            return;
        writer.WriteStartElement("r");
        this.WriteRows(writer, node.nwq());
        writer.WriteEndElement();
    }
    private void WriteColumnBreaks(XmlTextWriter writer)
    {
        ExtensionNode node = workbook.qup();
        if (node == null)
            return;
        writer.WriteStartElement("n");
        this.WriteRows(writer, node.nwq());
        writer.WriteEndElement();
    }
    private void WriteMergedCells(XmlTextWriter writer)
    {
        MergeRange2 range = workbook.quk();
        if (range == null)
            return;
        writer.WriteStartElement("i");
        this.WriteRows(writer, range.nwq());
        writer.WriteEndElement();
    }
    /// <summary>
    /// The quz() value is left out when quy() is true; the quc() flag is written as 1 or 0.
    /// </summary>
    private void WriteColumnInfo(XmlTextWriter writer)
    {
        writer.WriteStartElement("f");
        WriteSimpleAttribute(writer, "id", XmlHelper.alpk(workbook.qux()));
        if (!workbook.quy())
            WriteSimpleAttribute(writer, "id", XmlHelper.alnv(workbook.quz()));
        WriteSimpleAttribute(writer, "id", XmlHelper.alpk(workbook.quv()));
        WriteSimpleAttribute(writer, "id", XmlHelper.alpk(workbook.qvc()));
        if (workbook.quc())
            WriteSimpleAttribute(writer, "id", "1");
        else
            WriteSimpleAttribute(writer, "id", "0");
        WriteSimpleAttribute(writer, "id", XmlHelper.alnv(workbook.qva()));
        writer.WriteEndElement();
    }
    /// <summary>
    /// Returns true at the first row label whose kind passes ChartTypeRules.akuz and is not Other;
    /// with no rows it returns false.
    /// </summary>
    private bool HasVisibleCells()
    {
        RowCollection rows = workbook.qtj();
        for (int index = 0; index < rows.Count; index++)
        {
            DataLabelFormat label = rows.lqp(index);
            TokenKind2 kind = label.ObjectType();
            if (!ChartTypeRules.akuz(kind))
                continue;
            if (kind == TokenKind2.Other)
                continue;
            return true;
        }
        return false;
    }
    /// <summary>
    /// With wrapped set, the acjc flag is written first as a wrapped attribute. When acjc() is true
    /// the method stops there and phoneticPr is never opened; otherwise cell, shape anchor,
    /// optional fontId, rows and value go inside it.
    /// </summary>
    private void WriteNode(XmlTextWriter writer, CellContent content, bool wrapped)
    {
        if (wrapped)
        {
            XmlTextWriter target = writer;
            string name = "t";
            string prefix = "t";
            string value = content.acjc() ? "1" : "0";
            WriteWrappedAttribute(target, name, prefix, value);
        }
        if (content.acjc())
            return;
        writer.WriteStartElement("phoneticPr", null);
        if (content.acix() != null)
            this.WriteCell(writer, content);
        // flag holds only when both qot() and qoy() are true; the anchor name becomes "s" only
        // when qnz() and qob() both hold, else it stays "t".
        bool flag = content.qot() && content.qoy();
        string anchorName = "t";
        if (content.qnz() && content.qob())
            anchorName = "s";
        this.WriteShapeAnchor(writer, content, anchorName, true, flag, content.qnt());
        // fontId is written only when acim is set, as 1 or 0 from acjh().
        if (content.acim)
        {
            if (content.acjh())
                WriteSimpleAttribute(writer, "fontId", "1");
            else
                WriteSimpleAttribute(writer, "fontId", "0");
        }
        this.WriteRows(writer, content.qpp());
        // The value is written when qoo() is present and either acix() is null or acjg() is
        // present.
        if ((content.acix() == null || content.acjg() != null) && content.qoo() != null)
            this.WriteCellValue(writer, content.__n2c624232cdd221771294dfbb(), false, content.acis(), null);
        writer.WriteEndElement();
    }
}
