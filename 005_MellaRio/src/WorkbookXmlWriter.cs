/*
 * Writes one XML part into a package by streaming the model's data through a single XmlTextWriter.
 * WriteDocument creates the writer, records a NamePair2 in the caller's list, opens the root
 * element and its attributes, and then fills it in a fixed order. That order is sheet parts, then
 * a section built by WriteStyles, then the output of SheetXmlWriter7 and SheetXmlWriter. Every
 * private method writes through the shared writer field, so none of them may run before
 * WriteDocument has set it. Elements are opened and closed in matched pairs so that each helper
 * leaves the writer at the same nesting depth it started from.
 */
using System.Collections;
using System.Xml;

partial class WorkbookXmlWriter
{
    /// <summary>
    /// Null until WriteDocument assigns it; every other method writes through it without a null
    /// check.
    /// </summary>
    private XmlTextWriter writer;
    /// <summary>
    /// Set once by the constructor, read by each write step, and handed on to
    /// DocumentPropertiesWriter, SheetXmlWriter7 and SheetXmlWriter so that all of them read the
    /// same model.
    /// </summary>
    private ChartModel2 model;

    /// <summary>
    /// Only stores the model; no XML writer exists until WriteDocument runs.
    /// </summary>
    public WorkbookXmlWriter(ChartModel2 A_0)
    {
        this.model = A_0;
    }

    /// <summary>
    /// Builds the whole part in one pass and leaves the caller's list with one more entry; the part
    /// is created before anything is written, so no output is produced if CreateXmlPart fails.
    /// </summary>
    internal void WriteDocument(ArrayList parts, PackageWriter package)
    {
        // The writer comes from XlsxWorkbookWriter.CreateXmlPart, which is given the package, and
        // is kept in the field for the helpers below.
        this.writer = XlsxWorkbookWriter.CreateXmlPart(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), package);
        // The pair is added to parts before any XML is written, so it is in the list even if a
        // later write throws.
        NamePair2 pair = new NamePair2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        parts.Add((object) pair);
        // WriteStartDocument emits the XML declaration and must come before the root element.
        this.writer.WriteStartDocument();
        // The root element stays open until the matching WriteEndElement near the end, so every
        // helper called below writes inside it.
        this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        // This call and the twenty after it, 21 in all, use the overload (prefix, localName, ns,
        // value) with a null namespace URI; all must run before any child element starts, because
        // XmlWriter accepts attributes only while the start tag is still open.
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        // The first child content, and the point after which the root can take no more attributes.
        this.WriteSheetParts();
        // Despite its name, this writes records, table properties and drawing shapes, in that
        // order, inside one wrapping element.
        this.WriteStyles();
        // The helper gets the same model and writes directly through this writer into the
        // still-open root.
        SheetXmlWriter7 workbookWriter = new SheetXmlWriter7(this.model);
        workbookWriter.WriteWorkbook(this.writer);
        // Runs after SheetXmlWriter7, so its output follows that content in document order.
        SheetXmlWriter sheetWriter = new SheetXmlWriter(this.model);
        sheetWriter.Write(this.writer);

        // Closes the root opened above; the helpers must have closed their own elements for this
        // to match the root.
        this.writer.WriteEndElement();
        this.writer.WriteEndDocument();
        // Flush pushes buffered text to the part's stream; the writer is not closed here.
        this.writer.Flush();
    }

    /// <summary>
    /// Wraps one child per entry of model.SheetParts in a single element; an empty list still
    /// yields the empty wrapper.
    /// </summary>
    private void WriteSheetParts()
    {
        this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        // Parts are written in the collection's order, each by WriteSheetPart.
        foreach (SheetPart part in this.model.SheetParts)
        {
            this.WriteSheetPart(part);
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Opens one wrapping element and fills it from three model sources in turn; nulls and empty
    /// lists are skipped, so the wrapper may end up empty.
    /// </summary>
    private void WriteStyles()
    {
        this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        // Each record becomes one element via WriteRecord, ahead of any table or shape output.
        foreach (RecordParser record in this.model.Records)
        {
            this.WriteRecord(record);
        }
        // One properties writer is shared for all tables and writes through the same
        // XmlTextWriter.
        DocumentPropertiesWriter propertiesWriter = new DocumentPropertiesWriter(this.model, this.writer);
        foreach (TableData table in this.model.Tables)
        {
            // Only tables whose Info.GetProperties() is non-null are written; the rest add
            // nothing.
            if (table.Info.GetProperties() != null)
            {
                propertiesWriter.Write(table);
            }
        }
        // Guards against a null or empty worksheet list before iterating; GetWorksheets is called
        // again for the loop itself.
        if (this.model.Book.GetWorksheets() != null && this.model.Book.GetWorksheets().Count > 0)
        {
            foreach (Worksheet2 sheet in this.model.Book.GetWorksheets())
            {
                // Sheets with no shape list or an empty one are skipped; shapes are written sheet
                // by sheet in list order.
                if (sheet.GetShapes() != null && sheet.GetShapes().Count > 0)
                {
                    foreach (DrawingShape shape in sheet.GetShapes())
                    {
                        this.WriteShape(shape);
                    }
                }
            }
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element per shape; a null shape writes nothing, so the caller needs no check of
    /// its own.
    /// </summary>
    private void WriteShape(DrawingShape A_0)
    {
        if (A_0 != null)
        {
            this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            // The number is the metrics index plus the shape's offset plus one; for example, index
            // 3 and offset 2 give 6.
            int num = A_0.Metrics().GetIndex() + A_0.GetOffset() + 1;
            // The attribute value is a string with the number appended in decimal, so the example
            // above ends in 6.
            this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + num);
            CellValue7 value = A_0.GetValue();
            CellAlignment alignment = value.GetAlignment();
            // The shape's text is written as an attribute only when its alignment is
            // CellAlignment.Custom; for any other alignment it is left out.
            if (alignment == CellAlignment.Custom)
            {
                this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), (string) null, value.GetText());
            }
            // These two attributes are written for every non-null shape, whatever its alignment.
            this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), (string) null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            this.writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one empty element per sheet part, with required and optional attributes.
    /// </summary>
    private void WriteSheetPart(SheetPart A_0)
    {
        this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        // GetName() is written twice, once for each of two attributes.
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), (string) null, A_0.GetName());
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), (string) null, A_0.GetName());
        // Family is optional and is omitted when SpreadsheetTextHelper.IsNullOrEmpty is true for
        // it.
        if (!SpreadsheetTextHelper.IsNullOrEmpty(A_0.GetFamily()))
        {
            this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), (string) null, A_0.GetFamily());
        }
        // Pitch is handled the same way as family; both checks are independent, so either, both or
        // neither may appear.
        if (!SpreadsheetTextHelper.IsNullOrEmpty(A_0.GetPitch()))
        {
            this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), (string) null, A_0.GetPitch());
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Adds one attribute per item to the element the caller has just opened, all under the same
    /// prefix; an empty Items list adds nothing.
    /// </summary>
    private void WriteItemAttributes(ItemGroup group, string prefix)
    {
        // Items are read in list order, and XmlWriter writes attributes in the order they are
        // added.
        for (int num = 0; num < group.Items.Count; num++)
        {
            string[] pair = (string[]) group.Items[num];
            // Each item must be a string[] holding at least the local name at [0] and the value at
            // [1]; another type fails the cast, and a shorter array throws on indexing.
            this.writer.WriteAttributeString(prefix, pair[0], (string) null, pair[1]);
        }
    }

    /// <summary>
    /// Writes one record element, with its attributes first and then one child per token that has a
    /// known Owner.
    /// </summary>
    private void WriteRecord(RecordParser A_0)
    {
        string name = null;
        // State picks the element name from eight cases; any other State leaves name null when it
        // is passed on.
        switch (A_0.State)
        {
            case ItemKind2.Column:
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;
            case ItemKind2.Row:
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;
            case ItemKind2.Cell:
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;
            case ItemKind2.Table:
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;
            case ItemKind2.Graphic:
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;
            case ItemKind2.Paragraph:
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;
            case ItemKind2.Text:
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;
            case ItemKind2.Chart:
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;
        }
        // The record element stays open until the last line of the method, so the attributes and
        // token children below belong to it.
        this.writer.WriteStartElement(name);
        // Source is written as the first attribute, before the heading attributes.
        this.writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), (string) null, A_0.Source);
        // The heading attributes must all be written before the token loop, because once a child
        // element starts, no more attributes can be added to the record element.
        for (int row = 0; row < A_0.HeadingRows.Count; row++)
        {
            string[] value = (string[]) A_0.HeadingRows[row];
            // Each name must contain a colon: "a:b" splits into prefix "a" and local name "b". A
            // name without a colon leaves one part and throws on [1]. With more colons, "x:y:z"
            // keeps only "x" and "y".
            string[] qualifiedName = value[0].Split(new char[] { ':' });
            // value[1] is the attribute value, so each heading entry needs at least two strings.
            this.writer.WriteAttributeString(qualifiedName[0], qualifiedName[1], (string) null, value[1]);
        }
        // Tokens become child elements in list order; each entry must be an ItemGroup for the cast
        // to succeed.
        for (int token = 0; token < A_0.Tokens.Count; token++)
        {
            ItemGroup group = (ItemGroup) A_0.Tokens[token];
            // An Owner not listed below writes nothing for that token, and the loop goes on.
            switch (group.Owner)
            {
                // A text token's Key is written as escaped text content; a null or empty Key gives
                // an empty element.
                case ElementKind2.Text:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    if (!SpreadsheetTextHelper.IsNullOrEmpty(group.Key))
                    {
                        this.writer.WriteString(group.Key);
                    }
                    this.writer.WriteEndElement();
                    break;
                // LineBreak, Tab and TabStops write empty elements with no attributes and ignore
                // the group's items.
                case ElementKind2.LineBreak:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                // Each properties-type case opens an element, copies the group's items into it as
                // attributes through WriteItemAttributes, and closes it.
                case ElementKind2.ColumnProperties:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.WriteItemAttributes(group, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                case ElementKind2.Tab:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                case ElementKind2.RowProperties:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.WriteItemAttributes(group, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                case ElementKind2.CellProperties:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.WriteItemAttributes(group, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                case ElementKind2.TableProperties:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.WriteItemAttributes(group, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                case ElementKind2.GraphicProperties:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.WriteItemAttributes(group, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                case ElementKind2.ParagraphProperties:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.WriteItemAttributes(group, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                case ElementKind2.TextProperties:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.WriteItemAttributes(group, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                case ElementKind2.ChartProperties:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.WriteItemAttributes(group, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                case ElementKind2.PageProperties:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.WriteItemAttributes(group, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                // Unlike the properties cases, this writes no attributes even if the group has
                // items.
                case ElementKind2.TabStops:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                case ElementKind2.Map:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.WriteItemAttributes(group, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                case ElementKind2.BackgroundImage:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.WriteItemAttributes(group, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
                case ElementKind2.Columns:
                    this.writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.WriteItemAttributes(group, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    this.writer.WriteEndElement();
                    break;
            }
        }
        // Closes the record element opened from name, after all token children.
        this.writer.WriteEndElement();
    }
}
