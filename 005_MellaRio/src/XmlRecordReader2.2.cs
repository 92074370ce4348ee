/*
 * Reads an XML element's attributes and its nested group, object and text content into a flat list
 * of text runs, each with an optional CellInfo3 style, and for a text-box target writes the joined
 * text and per-run formatting into its section. ReadRecords is the entry point: it stores the
 * reader in the shared field, which ReadChildRecords and ReadAttributeRecords then advance while
 * it walks the children. Styles come from ReferenceTables: tables.Colors is keyed by the obj
 * attribute, tables.Styles by the style attribute, and the workbook's tbp(0) entry is the
 * fallback. Each reading method returns with the reader past the end tag of the element it
 * consumed.
 */
using System.Collections;
using System.Text;
using System.Xml;

internal partial class XmlRecordReader2
{
    /// <summary>
    /// Shared cursor set by ReadRecords; the child readers rely on it already pointing at their
    /// element.
    /// </summary>
    private XmlTextReader reader;
    private ReferenceTables tables;

    internal XmlRecordReader2(ReferenceTables A_0)
    {
        tables = A_0;
    }

    internal void ReadRecords(Cell4 A_0, XmlTextReader A_1)
    {
        reader = A_1;
        string objectId = null;
        // Numeric attributes left absent stay 0; objectId stays null when there is no obj
        // attribute.
        int iGroupBy = 0;
        int iColGrp = 0;
        int iRowGrp = 0;
        int iFlags = 0;
        if (A_1.HasAttributes)
        {
            while (A_1.MoveToNextAttribute())
            {
                string localName;
                if ((localName = A_1.LocalName) == null)
                {
                    continue;
                }
                if (localName == "obj")
                {
                    objectId = A_1.Value;
                }
                else if (localName == "idGroupBy")
                {
                    iGroupBy = ValueConverter.abwv(tables.ayro, A_1.Value);
                }
                else if (localName == "colGroup")
                {
                    iColGrp = ValueConverter.abwv(tables.ayro, A_1.Value);
                }
                else if (localName == "rowGroup")
                {
                    iRowGrp = ValueConverter.abwv(tables.ayro, A_1.Value);
                }
                else if (localName == "bitFlags")
                {
                    iFlags = ValueConverter.abwv(tables.ayro, A_1.Value);
                }
            }
            // Returns from the last attribute to the element node, so the IsEmptyElement check and
            // the Read below apply to the element itself.
            A_1.MoveToElement();
        }
        // Runs before the empty-element check, so fsu receives the parsed values even when the
        // element has no content.
        A_0.fsu(iGroupBy, iColGrp, iRowGrp, iFlags);

        if (A_1.IsEmptyElement)
        {
            A_1.Skip();
            return;
        }

        A_1.Read();
        CellInfo3 style;
        // The default style is used when there is no obj, no matching anchor, or the anchor's nas
        // is null.
        if (objectId == null)
        {
            style = tables.Workbook.afnh().tbp(0);
        }
        else
        {
            AnchorEntry anchor = (AnchorEntry)tables.Colors[objectId];
            if (anchor != null && anchor.nas != null)
            {
                style = anchor.nas;
            }
            else
            {
                style = tables.Workbook.afnh().tbp(0);
            }
        }

        ArrayList records = new ArrayList();
        // MoveToContent skips whitespace and comments, unrecognised elements are skipped whole,
        // and bare text becomes a run with no style, which FillSection later resolves to the
        // default.
        while (A_1.NodeType != XmlNodeType.EndElement)
        {
            A_1.MoveToContent();
            if (A_1.NodeType == XmlNodeType.EndElement)
            {
                break;
            }
            if (A_1.NodeType == XmlNodeType.Element)
            {
                string localName2 = A_1.LocalName.ToLower();
                if (localName2 == "group")
                {
                    ReadChildRecords(records);
                }
                else if (localName2 == "object")
                {
                    ReadAttributeRecords(records, style);
                }
                else
                {
                    A_1.Skip();
                }
            }
            else
            {
                if (A_1.NodeType == XmlNodeType.Text)
                {
                    RecordEntry2 record = new RecordEntry2();
                    record.ysp = A_1.Value;
                    records.Add(record);
                }
                A_1.Skip();
            }
        }
        A_1.ReadEndElement();

        // Nothing is written when no runs were collected or obj was missing, although fsu above
        // has already been applied.
        if (records.Count == 0 || objectId == null)
        {
            return;
        }
        // Only text-box objects receive the text; other kinds keep only the group and flag values.
        if (A_0.ftx() == ObjectKind.TextBox)
        {
            FillSection(records, ((TextBody)(object)A_0).alzy().tih(), style);
        }
    }

    internal void ReadChildRecords(ArrayList A_0)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        string objectId = null;
        // A group starts a new line by appending "\n" to the previous run, e.g. runs "A" then
        // group "B" give "A\n" and "B"; a group at the very start adds nothing.
        if (A_0.Count != 0)
        {
            RecordEntry2 last = (RecordEntry2)A_0[A_0.Count - 1];
            last.ysp = last.ysp + "\n";
            A_0[A_0.Count - 1] = last;
        }

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName;
                if ((localName = reader.LocalName) != null && localName == "obj")
                {
                    objectId = reader.Value;
                }
            }
        }

        CellInfo3 style = null;
        // An empty obj counts as missing; with no anchor the style stays null and FillSection
        // falls back to the section default.
        if (objectId != null && objectId != "")
        {
            AnchorEntry anchor = (AnchorEntry)tables.Colors[objectId];
            style = anchor != null ? anchor.nas : null;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                break;
            }
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName.ToLower() == "object")
                {
                    // Object children inside a group inherit the group's style, which may be null.
                    ReadAttributeRecords(A_0, style);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                if (reader.NodeType == XmlNodeType.Text)
                {
                    RecordEntry2 record = new RecordEntry2();
                    record.ysp = reader.Value;
                    record.ysq = style;
                    A_0.Add(record);
                }
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Each text child of the object becomes its own run carrying A_1, the enclosing style.
    /// </summary>
    internal void ReadAttributeRecords(ArrayList A_0, CellInfo3 A_1)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        RecordEntry2 record = new RecordEntry2();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName;
                if ((localName = reader.LocalName) != null && localName == "style")
                {
                    record.ysq = (CellInfo3)tables.Styles[reader.Value];
                }
            }
            reader.MoveToElement();
        }

        // Second check after the attributes, so an object with attributes but no content ends here
        // without reading children.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Text)
            {
                record = new RecordEntry2();
                record.ysp = reader.Value;
                record.ysq = A_1;
                A_0.Add(record);
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Concatenates all descendant text depth-first into A_0, recursing into non-empty child
    /// elements and skipping empty ones and other node types, then consumes this element's end tag.
    /// </summary>
    private void AppendText(StringBuilder A_0, XmlTextReader A_1)
    {
        if (A_1.IsEmptyElement)
        {
            A_1.Skip();
            return;
        }

        A_1.Read();
        while (A_1.NodeType != XmlNodeType.EndElement)
        {
            A_1.MoveToContent();
            if (A_1.NodeType == XmlNodeType.Text)
            {
                A_0.Append(A_1.Value);
                A_1.Skip();
            }
            else if (A_1.NodeType == XmlNodeType.Element && !A_1.IsEmptyElement)
            {
                AppendText(A_0, A_1);
            }
            else
            {
                A_1.Skip();
            }
        }
        A_1.ReadEndElement();
    }

    private void FillSection(ArrayList A_0, SheetSection A_1, CellInfo3 A_2)
    {
        // A single run is set directly as name and table, using its own style or, if null, the
        // default A_2.
        if (A_0.Count == 1)
        {
            RecordEntry2 single = (RecordEntry2)A_0[0];
            A_1.Name(single.ysp);
            A_1.Table(single.ysq != null ? single.ysq : A_2);
            return;
        }

        StringBuilder text = new StringBuilder();
        ArrayList areas = new ArrayList();
        for (int index = 0; index < A_0.Count; index++)
        {
            RecordEntry2 record = (RecordEntry2)A_0[index];
            // Each area records the run's start offset in the joined text and its length, e.g.
            // runs "Ab" and "cde" give areas (0,2) and (2,3) over "Abcde".
            AreaRecord area = new AreaRecord(text.Length, record.ysp.Length, tables.Workbook.afnh(), true);
            text.Append(record.ysp);
            if (record.ysq != null)
            {
                area.amkj().xpo(record.ysq);
            }
            else
            {
                area.amkj().xpo(A_2);
            }
            areas.Add(area);
        }
        A_1.Name(text.ToString());
        // The section-level table always gets the default style; per-run styles live only in the
        // areas.
        A_1.Table(A_2);
        A_1.Entries(areas);
    }
}
