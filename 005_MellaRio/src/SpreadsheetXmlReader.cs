/*
 * Turns XML elements that describe drawing objects into worksheet shapes, with their layout,
 * formatting and text. ReadRecordElement gathers the element's attributes into a shared table,
 * converting position and size values to pixels. It then builds a shape directly or sends each
 * child element to the line, chart or content readers. Text is gathered by ReadRichTextRuns,
 * ReadTextElement and AppendText into a list of runs that ApplyRichText writes onto the shape.
 * Archive entries named by path are read as images or repacked by BuildPackage into a new
 * in-memory package, and pendingPicture carries data from one content element to a later one.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal partial class SpreadsheetXmlReader
{
    /// <summary>
    /// Set by ReadRecordElement and read by ReadContentElement, ReadRichTextRuns and
    /// ReadTextElement, so those methods need ReadRecordElement to have run first on the same
    /// reader.
    /// </summary>
    private XmlTextReader xmlReader;
    /// <summary>
    /// Supplies the resolution used for pixel conversion, the style, font and print tables, the
    /// archive, and the workbook's font list.
    /// </summary>
    private WorkbookContext4 context;

    /// <summary>
    /// Reused for every record and passed to the content reader as its values table, so that reader
    /// sees the position data of the record being read.
    /// </summary>
    private Hashtable attributes;
    /// <summary>
    /// Starts true; once a package-type content element has been read it becomes false and is never
    /// set back, so later content elements stop taking the picture path.
    /// </summary>
    private bool awaitingPackage;
    /// <summary>
    /// Holds values from a package element until a later element consumes them; it is cleared only
    /// after that element's AddShape returns an item.
    /// </summary>
    private Hashtable pendingPicture;

    internal SpreadsheetXmlReader(WorkbookContext4 context)
    {
        this.context = context;
        attributes = new Hashtable();
        awaitingPackage = true;
        pendingPicture = new Hashtable();
    }

    /// <summary>
    /// Reads one drawing record; row and column come from the caller, while offsets and sizes come
    /// from the element's attributes.
    /// </summary>
    internal void ReadRecordElement(Worksheet2 sheet, string shapeType, int row, int column, XmlTextReader reader)
    {
        bool chartRead = false;

        // Hashtable.Add throws on a key that is already present, so the table must be emptied
        // before each record's attributes are added.
        attributes.Clear();
        xmlReader = reader;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Only these attribute names are kept. Row values and the ids stay raw strings,
                // while the column, span, width and height values are stored as boxed pixel
                // integers.
                switch (reader.LocalName)
                {
                    case "oid":
                        attributes.Add("OID", reader.Value);
                        break;
                    case "repobjectref":
                        attributes.Add("RepObjectRef", reader.Value);
                        break;

                    case "row":
                        attributes.Add("Row", reader.Value);
                        break;
                    case "rowspan":
                        attributes.Add("RowSpan", reader.Value);
                        break;

                    case "column":
                        attributes.Add("Col", SpreadsheetTextHelper.ParseToPixels(context.Resolution, reader.Value));
                        break;
                    case "colspan":
                        attributes.Add("ColSpan", SpreadsheetTextHelper.ParseToPixels(context.Resolution, reader.Value));
                        break;
                    case "width":
                        attributes.Add("Width", SpreadsheetTextHelper.ParseToPixels(context.Resolution, reader.Value));
                        break;
                    case "height":
                        attributes.Add("Height", SpreadsheetTextHelper.ParseToPixels(context.Resolution, reader.Value));
                        break;

                    case "cellimageid":
                        attributes.Add("cellImageId", reader.Value);
                        break;
                }
            }

            // Returns the reader from the last attribute to the element node, so the
            // IsEmptyElement and Read calls below act on the element itself.
            reader.MoveToElement();
        }

        // When a shape type is given, the shape is built straight away and ReadFormatElement
        // consumes the rest of the element, so the child dispatch below is not used.
        if (shapeType != null)
        {
            DrawingShape shape = sheet.GetShapes().AddShape(StyleConverter.ParseColorIndex(shapeType), row, (int)attributes[RecordTableEnumerator.b("", 9)], column, (int)attributes[RecordTableEnumerator.b("", 9)], (int)attributes[RecordTableEnumerator.b("", 9)], (int)attributes[RecordTableEnumerator.b("", 9)]);
            ReadFormatElement(shape, attributes, reader);
            return;
        }

        // An empty element has no children; Skip moves past it so the caller resumes at the next
        // sibling.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Moves onto the first child; in the loop below, every branch moves the reader past the
        // child it handled.
        reader.Read();

        while (XmlSerializationHelper.LoadXmlFlag(reader))
        {
            string name = reader.LocalName.ToLower();

            if (name == RecordTableEnumerator.b("", 9))
            {
                // A line child becomes a line shape whose formatting and text are read by the same
                // reader used for plain shapes.
                ArrowShape8 line = sheet.GetShapes().AddLine(row, (int)attributes[RecordTableEnumerator.b("", 9)], column, (int)attributes[RecordTableEnumerator.b("", 9)], (int)attributes[RecordTableEnumerator.b("", 9)], (int)attributes[RecordTableEnumerator.b("", 9)]);
                ReadFormatElement((DrawingShape)line, attributes, reader);
            }
            else if (name == RecordTableEnumerator.b("", 9))
            {
                // Set before the chart is read, so later content children of this record are
                // skipped even if reading the chart fails.
                chartRead = true;
                ChartReader chartReader = new ChartReader(context);

                // A failure while reading a chart throws away only that child: Skip moves past it
                // and the loop goes on with the next one.
                try
                {
                    chartReader.Read(sheet, row, column, attributes, xmlReader);
                }
                catch (Exception)
                {
                    reader.Skip();
                }
            }
            else if (name == RecordTableEnumerator.b("", 9) || name == RecordTableEnumerator.b("", 9))
            {
                // Once a chart has been seen in this record, content children are skipped, so the
                // record does not also produce pictures or objects.
                if (chartRead)
                {
                    reader.Skip();
                }
                else
                {
                    ReadContentElement(sheet, reader.LocalName.ToLower(), row, column, attributes);
                }
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Handles a content child in three ways: a package element stores data for later, a content
    /// element read before any package becomes a picture with text, and a later element can become
    /// an embedded object.
    /// </summary>
    internal void ReadContentElement(Worksheet2 sheet, string elementName, int row, int column, Hashtable values)
    {
        PrintOptions options = new PrintOptions();

        if (xmlReader.HasAttributes)
        {
            while (xmlReader.MoveToNextAttribute())
            {
                string name = xmlReader.LocalName.ToLower();

                // Each matching attribute sets either the footer, which is used as an archive
                // path, or the summary. Three branches set the summary, so the last matching
                // attribute in document order wins.
                if (name == RecordTableEnumerator.b("", 16))
                {
                    options.SetFooter(xmlReader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    options.SetSummary(SpreadsheetTextHelper.StripLeadingPrefix(xmlReader.Value));
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    options.SetSummary(StyleConverter.ParseFillPattern(xmlReader.Value));
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    options.SetSummary(StyleConverter.ParseHorizontalAlignment(xmlReader.Value));
                }
            }

            xmlReader.MoveToElement();
        }

        // A package element switches off the picture path and stores its summary, the package
        // built from its path, and the path itself. Any children it has are skipped.
        if (elementName == RecordTableEnumerator.b("", 16) || elementName == RecordTableEnumerator.b("", 16))
        {
            awaitingPackage = false;
            // Hashtable.Add throws if the key is already held, so pendingPicture must have been
            // cleared before another package element arrives.
            pendingPicture.Add(RecordTableEnumerator.b("", 16), options.Summary());
            pendingPicture.Add(RecordTableEnumerator.b("", 16), BuildPackage(options.Footer()));
            pendingPicture.Add(RecordTableEnumerator.b("", 16), options.Footer());

            if (xmlReader.IsEmptyElement)
            {
                xmlReader.Skip();
                return;
            }

            xmlReader.Read();

            while (XmlSerializationHelper.LoadXmlFlag(xmlReader))
            {
                xmlReader.Skip();
            }
        }

        if (awaitingPackage)
        {
            PictureShape picture = null;

            // With a blank path no picture is made. The element's text is still read below but
            // then thrown away, because no picture exists to receive it.
            if (options.Footer() != null && options.Footer().Trim() != "")
            {
                try
                {
                    // OpenEntryStream returns null when the archive has no such entry, and that
                    // null is passed to AddPicture.
                    Stream stream = OpenEntryStream(options.Footer());
                    picture = sheet.GetShapes().AddPicture(row, column, stream, 100, 100);

                    if (picture != null)
                    {
                        // The picture is set to move and size with its cells, then placed using
                        // the record's offsets and sizes in place of the initial values given to
                        // AddPicture.
                        picture.SetMode(CellKind7.MoveAndSize);
                        picture.ApplyLayout(row, (int)values[RecordTableEnumerator.b("", 16)], column, (int)values[RecordTableEnumerator.b("", 16)], (int)values[RecordTableEnumerator.b("", 16)], (int)values[RecordTableEnumerator.b("", 16)]);
                    }
                }
                catch (Exception)
                {
                    // Any failure while opening or placing the picture skips the whole element, so
                    // its text is not read.
                    xmlReader.Skip();
                    return;
                }
            }

            if (xmlReader.IsEmptyElement)
            {
                xmlReader.Skip();
                return;
            }

            xmlReader.Read();
            // Font 0 of the workbook is used for any run that has no font of its own.
            FontInfo4 defaultFont = context.Workbook.GetFonts().GetFont(0);
            ArrayList runs = new ArrayList();

            // Text nodes become runs without a font, matching child elements are read as formatted
            // groups, and all other nodes are skipped until the closing tag.
            while (xmlReader.NodeType != XmlNodeType.EndElement)
            {
                xmlReader.MoveToContent();

                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.LocalName.ToLower() == RecordTableEnumerator.b("", 16))
                    {
                        ReadRichTextRuns(runs);
                    }
                    else
                    {
                        xmlReader.Skip();
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.Text)
                {
                    TextRun run = new TextRun();
                    run.Text = xmlReader.Value;
                    runs.Add(run);
                    xmlReader.Skip();
                }
                else
                {
                    xmlReader.Skip();
                }
            }

            // Consumes the closing tag, so the caller's loop resumes at the next sibling.
            xmlReader.ReadEndElement();

            if (picture != null && runs.Count != 0)
            {
                ApplyRichText(runs, picture.GetOrCreateHelper(), defaultFont);
            }

            return;
        }

        // The embedded-object path needs both this element name and a pending value from an
        // earlier package element.
        if (elementName == RecordTableEnumerator.b("", 16) && pendingPicture[RecordTableEnumerator.b("", 16)] != null)
        {
            try
            {
                // BuildPackage returns the entry's bytes, a newly built package, or null when
                // nothing in the archive matches the path.
                byte[] data = BuildPackage(options.Footer());

                // Null or signature-matching data is replaced with the bytes from ResourceLoader.
                if (RequiresDefaultData(data))
                {
                    data = ResourceLoader.ReadAllBytes();
                }

                CacheItem item = sheet.GetShapes().AddShape(row, (int)values[RecordTableEnumerator.b("", 16)], column, (int)values[RecordTableEnumerator.b("", 16)], (int)values[RecordTableEnumerator.b("", 16)], (int)values[RecordTableEnumerator.b("", 16)], data);

                if (item != null)
                {
                    if (pendingPicture[RecordTableEnumerator.b("", 16)] != null)
                    {
                        // new Guid(string) throws FormatException on text it cannot parse; the
                        // catch below then skips the element.
                        item.SetId(new Guid((string)pendingPicture[RecordTableEnumerator.b("", 16)]));
                    }

                    item.SetData((byte[])pendingPicture[RecordTableEnumerator.b("", 16)]);
                    item.SetName(RecordTableEnumerator.b("", 16));
                    // Clearing only after the item exists means a failed add leaves the pending
                    // data for a later element.
                    pendingPicture.Clear();
                }
            }
            catch (Exception)
            {
                xmlReader.Skip();
                return;
            }
        }

        // Whatever path was taken, any children not yet read are skipped so the reader ends past
        // this element.
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        xmlReader.Read();

        while (XmlSerializationHelper.LoadXmlFlag(xmlReader))
        {
            xmlReader.Skip();
        }
    }

    /// <summary>
    /// Reads a shape's element body. It applies export options and a name or id from the attribute
    /// table, picks a default font, and then collects the text runs.
    /// </summary>
    internal void ReadFormatElement(DrawingShape shape, Hashtable values, XmlTextReader reader)
    {
        FontInfo4 font;

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // The attribute table was filled before this call, so the reader can move into the
        // children before the table is used.
        reader.Read();

        if (values[RecordTableEnumerator.b("", 2)] != null)
        {
            ExportContext exportContext = (ExportContext)context.ExportContexts[values[RecordTableEnumerator.b("", 2)]];

            if (shape != null && exportContext != null)
            {
                ApplyExportOptions(shape, exportContext);
            }
        }

        if (values[RecordTableEnumerator.b("", 2)] != null)
        {
            // Falls back to font 0 when the style id is missing, has no entry in the table, or its
            // style has no font.
            CellStyle3 style = (CellStyle3)context.CellStyles[values[RecordTableEnumerator.b("", 2)]];

            if (style != null && style.Font != null)
            {
                font = style.Font;
            }
            else
            {
                font = context.Workbook.GetFonts().GetFont(0);
            }
        }
        else
        {
            font = context.Workbook.GetFonts().GetFont(0);
        }

        if (values[RecordTableEnumerator.b("", 2)] != null)
        {
            shape.SetName((string)values[RecordTableEnumerator.b("", 2)]);
        }

        if (values[RecordTableEnumerator.b("", 2)] != null)
        {
            // int.Parse throws FormatException on a non-numeric id; nothing here catches it, so
            // the exception reaches the caller.
            shape.SetShapeId(int.Parse((string)values[RecordTableEnumerator.b("", 2)]));
        }

        ArrayList runs = new ArrayList();

        // Same run-gathering loop as the picture path in ReadContentElement, ending on the
        // element's closing tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 2))
                {
                    ReadRichTextRuns(runs);
                }
                else
                {
                    reader.Skip();
                }
            }
            else if (reader.NodeType == XmlNodeType.Text)
            {
                TextRun run = new TextRun();
                run.Text = reader.Value;
                runs.Add(run);
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();

        if (runs.Count != 0)
        {
            // The chosen font becomes the default for runs that carry no font of their own.
            ApplyRichText(runs, shape.GetOrCreateHelper(), font);
        }
    }

    /// <summary>
    /// Reads a formatted group of text; its style attribute gives the font for plain text inside
    /// the group.
    /// </summary>
    internal void ReadRichTextRuns(ArrayList runs)
    {
        string styleId = null;
        FontInfo4 font = null;

        // An empty group is skipped before the separator step, so it adds nothing to the earlier
        // runs.
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        // Adds a fixed string to the end of the previous run, so consecutive groups are kept apart
        // in the final text.
        if (runs.Count != 0)
        {
            TextRun last = (TextRun)runs[runs.Count - 1];
            last.Text = last.Text + RecordTableEnumerator.b("", 0);
            // Writing the run back keeps the change even if TextRun is a value type.
            runs[runs.Count - 1] = last;
        }

        if (xmlReader.HasAttributes)
        {
            while (xmlReader.MoveToNextAttribute())
            {
                if (xmlReader.LocalName == RecordTableEnumerator.b("", 0))
                {
                    styleId = xmlReader.Value;
                }
            }
        }

        xmlReader.Read();

        // The font stays null when there is no style id or no such style; ApplyRichText then uses
        // the default font.
        if (styleId != null)
        {
            CellStyle3 style = (CellStyle3)context.CellStyles[styleId];

            if (style != null)
            {
                font = style.Font;
            }
        }

        // Text nodes become runs with the group's font, matching child elements become their own
        // runs, and other nodes are skipped.
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();

            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.LocalName.ToLower() == RecordTableEnumerator.b("", 0))
                {
                    ReadTextElement(runs, font);
                }
                else
                {
                    xmlReader.Skip();
                }
            }
            else if (xmlReader.NodeType == XmlNodeType.Text)
            {
                TextRun run = new TextRun();
                run.Text = xmlReader.Value;
                run.Font = font;
                runs.Add(run);
                xmlReader.Skip();
            }
            else
            {
                xmlReader.Skip();
            }
        }

        xmlReader.ReadEndElement();
    }

    /// <summary>
    /// Makes one run from an element; its font is looked up in the font table by attribute value,
    /// and its text is all the text found in its descendants.
    /// </summary>
    internal void ReadTextElement(ArrayList runs, FontInfo4 font)
    {
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        TextRun run = new TextRun();

        if (xmlReader.HasAttributes)
        {
            while (xmlReader.MoveToNextAttribute())
            {
                if (xmlReader.LocalName == RecordTableEnumerator.b("", 4))
                {
                    run.Font = (FontInfo4)context.FontTable[xmlReader.Value];
                }
            }

            xmlReader.MoveToElement();
        }

        // Checked again after MoveToElement, so an element that holds only attributes still adds
        // no run.
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        StringBuilder text = new StringBuilder();
        AppendText(text, xmlReader);
        run.Text = text.ToString();
        runs.Add(run);
    }

    /// <summary>
    /// Joins all text beneath the current element, depth first, and consumes it through its closing
    /// tag. For example, &lt;a&gt;x&lt;b&gt;y&lt;/b&gt;z&lt;/a&gt; gives "xyz".
    /// </summary>
    private void AppendText(StringBuilder builder, XmlTextReader reader)
    {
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
                builder.Append(reader.Value);
                reader.Skip();
            }
            else if (reader.NodeType == XmlNodeType.Element)
            {
                // Non-empty nested elements are read by recursion; empty ones add nothing and are
                // skipped.
                if (!reader.IsEmptyElement)
                {
                    AppendText(builder, reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Copies the fields of an export context onto a shape: visibility, auto-fit, margins, text
    /// orientation and alignment, picture fill and line format.
    /// </summary>
    private void ApplyExportOptions(DrawingShape shape, ExportContext exportContext)
    {
        CellStyleInfo options = exportContext.Options;

        if (options.Value01 != null)
        {
            shape.SetVisible(SpreadsheetTextHelper.IsNotDefaultToken(options.Value01));
        }

        if (options.Value10 != null && options.Value10 == RecordTableEnumerator.b("", 4))
        {
            shape.AutoFit = false;
        }

        // If any one margin is given, all four are written together, so a missing margin is passed
        // to ParseToPixels as null, and automatic margins are turned off.
        if (options.Value02 != null || options.Value03 != null || options.Value04 != null || options.Value05 != null)
        {
            BorderBuilder margins = shape.GetMargins();
            margins.SetLeft(SpreadsheetTextHelper.ParseToPixels(context.Resolution, options.Value02));
            margins.SetTop(SpreadsheetTextHelper.ParseToPixels(context.Resolution, options.Value03));
            margins.SetRight(SpreadsheetTextHelper.ParseToPixels(context.Resolution, options.Value04));
            margins.SetBottom(SpreadsheetTextHelper.ParseToPixels(context.Resolution, options.Value05));
            margins.SetAutoMargin(false);
        }

        // Orientation and alignment are applied only when both values are present.
        if (options.Value06 != null && options.Value07 != null)
        {
            AttributeInfo helper = shape.GetOrCreateHelper();
            helper.SetOrientation(SpreadsheetTextHelper.ParseOrientation(options.Value06));
            helper.SetAlignment(SpreadsheetTextHelper.ParseAlignment(options.Value07));
        }

        // Fill unit and picture fill are considered only when the context holds print settings.
        if (context.PrintSettings != null && context.PrintSettings.Count > 0)
        {
            if (options.Value08 != null && options.Value08 == RecordTableEnumerator.b("", 4))
            {
                shape.GetTextFrame().SetUnit(BitFormat.Percent);
            }

            if (options.Value09 != null)
            {
                // The print setting found by key supplies, through its footer, the archive path of
                // the image.
                PrintOptions printOptions = (PrintOptions)context.PrintSettings[options.Value09];

                if (printOptions != null)
                {
                    LoadPicture(shape, printOptions);
                }
            }
        }

        // Line format is set only for a line value that is present and differs from the token; the
        // return stops the line from being hidden below.
        if (options.Value11 != null && options.Value11 != RecordTableEnumerator.b("", 4))
        {
            shape.GetLineFormat().SetDashStyle(StyleConverter.ParseFlagValue(options.Value11));
            shape.GetLineFormat().SetWeight(SpreadsheetTextHelper.ParseToPixels(context.Resolution, options.Value12));
            shape.GetLineFormat().SetTint(options.Tint);

            if (options.Value13 != null)
            {
                shape.GetLineFormat().SetTransparency(SpreadsheetTextHelper.ParsePercent(options.Value13));
            }

            shape.GetLineFormat().SetVisible(true);
            return;
        }

        shape.GetLineFormat().SetVisible(false);
    }

    /// <summary>
    /// Reads the named archive entry whole into a buffer sized by the entry, then uses it as a
    /// stretched image fill named after the path.
    /// </summary>
    private void LoadPicture(DrawingShape shape, PrintOptions options)
    {
        RecordCollection4 archive = context.Archive;
        ArchiveEntry entry = archive.Find(options.Footer());
        Stream stream = archive.OpenStream(entry);
        byte[] data = new byte[(int)entry.GetSize()];

        stream.Read(data, 0, (int)entry.GetSize());

        shape.GetFill().SetImageData(data);
        shape.GetFill().SetAlignment(CellAlignment.Stretch);
        shape.GetFill().SetImageName(options.Footer());
    }

    /// <summary>
    /// Returns null when no entry has that name; otherwise it returns an open stream over the
    /// entry.
    /// </summary>
    private Stream OpenEntryStream(string name)
    {
        RecordCollection4 archive = context.Archive;
        ArchiveEntry entry = archive.Find(name);

        if (entry == null)
        {
            return null;
        }

        Stream stream = archive.OpenStream(entry);
        return stream;
    }

    /// <summary>
    /// When the path names an entry, that entry's bytes are returned as they are. Otherwise every
    /// entry under "path/" is copied, with the prefix removed, into a new in-memory package with a
    /// manifest. For example, path "obj1" and entry "obj1/data.bin" give "data.bin", because 4 + 1
    /// = 5 characters are cut off.
    /// </summary>
    private byte[] BuildPackage(string path)
    {
        RecordCollection4 archive = context.Archive;
        ArchiveEntry entry = archive.Find(path);
        byte[] result = null;

        if (entry != null)
        {
            Stream stream = archive.OpenStream(entry);
            result = new byte[(int)entry.GetSize()];
            stream.Read(result, 0, (int)entry.GetSize());
            stream.Close();

            return result;
        }

        MemoryStream output = new MemoryStream();
        PackageWriter writer = new PackageWriter(output);

        writer.SetMethod(BuiltInNameKind.Deflate);
        writer.SetLevel(CompressionLevel2.None);

        ArrayList manifest = new ArrayList();
        bool headerAdded = false;

        for (int index = 0; index < archive.GetCount(); index++)
        {
            string name = archive.GetEntry(index).GetName();

            if (name.StartsWith(path + @"/"))
            {
                // The header pair is added once, just before the first entry found under the path.
                if (!headerAdded)
                {
                    manifest.Add(new NamePair2(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)));
                    headerAdded = true;
                }

                // The entry at path plus a fixed suffix is listed in the manifest only and is not
                // copied.
                if (name == path + RecordTableEnumerator.b("", 11))
                {
                    manifest.Add(new NamePair2(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)));
                }
                else
                {
                    if (archive.GetEntry(index).IsDirectory())
                    {
                        // Folder entries are created with no data, only a name and a time.
                        ArchiveEntry folder = writer.PutNextEntry(archive.GetEntry(index).GetName().Substring(path.Length + 1));
                        folder.SetLastModified(DateTime.Now);
                        writer.Flush();
                    }
                    else
                    {
                        CopyEntry(archive.GetEntry(index), archive, writer, path.Length + 1);
                    }

                    // Each copied entry or folder is listed by its name relative to the path.
                    manifest.Add(new NamePair2(RecordTableEnumerator.b("", 11), archive.GetEntry(index).GetName().Substring(path.Length + 1)));
                }
            }
        }

        if (manifest.Count > 0)
        {
            WriteManifest(manifest, writer);
        }

        // Finish and Close write all buffered data into output before ToArray reads it.
        writer.Finish();
        writer.Close();

        // With no entries under the path, result stays null, and RequiresDefaultData then returns
        // true for it.
        if (manifest.Count > 0)
        {
            result = output.ToArray();
        }

        output.Close();

        return result;
    }

    /// <summary>
    /// Returns true for null data, or for data longer than six bytes whose first six bytes match a
    /// fixed signature. A six-byte array with those bytes returns false, because its length must
    /// exceed six.
    /// </summary>
    private bool RequiresDefaultData(byte[] data)
    {
        if (data == null)
        {
            return true;
        }

        return data.Length > 6
            && data[0] == 0x56
            && data[1] == 0x43
            && data[2] == 0x4C
            && data[3] == 0x4D
            && data[4] == 0x54
            && data[5] == 0x46;
    }

    /// <summary>
    /// Reads the whole entry into memory and closes the source stream, then writes the data under
    /// the entry's name with its first prefixLength characters removed.
    /// </summary>
    private void CopyEntry(ArchiveEntry entry, RecordCollection4 archive, PackageWriter writer, int prefixLength)
    {
        Stream source = archive.OpenStream(entry);
        byte[] data = new byte[(int)entry.GetSize()];

        source.Read(data, 0, (int)entry.GetSize());
        source.Close();

        ArchiveEntry copy = writer.PutNextEntry(entry.GetName().Substring(prefixLength));

        copy.SetLastModified(DateTime.Now);
        writer.Write(data, 0, data.Length);
        writer.Flush();
    }

    /// <summary>
    /// Writes one XML part listing every pair in list order, with the first item as Name and the
    /// second as ContentType.
    /// </summary>
    private void WriteManifest(ArrayList entries, PackageWriter writer)
    {
        XmlTextWriter xml = XlsxWorkbookWriter.CreateXmlPart(@"Datamembers", writer);

        xml.WriteStartDocument();
        xml.WriteStartElement(@"Datamembers");
        xml.WriteAttributeString(@"xmlns", @"", null, @"Datamembers");

        for (int index = 0; index < entries.Count; index++)
        {
            NamePair2 entry = (NamePair2)entries[index];

            xml.WriteStartElement(@"Datamember");
            xml.WriteAttributeString(RecordTableEnumerator.b("", 12), @"Name", null, entry.First);
            xml.WriteAttributeString(RecordTableEnumerator.b("", 12), @"ContentType", null, entry.Second);
            xml.WriteEndElement();
        }

        xml.WriteEndElement();
        xml.WriteEndDocument();
        xml.Formatting = Formatting.Indented;
        xml.Flush();
    }

    /// <summary>
    /// A single run sets plain text with its own font, or the default font if it has none. Several
    /// runs are joined, with one format per run built from the text length so far and the run's
    /// length. For example, "ab" in font A followed by "cde" with no font give "abcde", formats (0,
    /// 2, A) and (2, 3, default), and the default as base font.
    /// </summary>
    private void ApplyRichText(ArrayList runs, AttributeInfo target, FontInfo4 defaultFont)
    {
        TextRun run;

        if (runs.Count == 1)
        {
            run = (TextRun)runs[0];
            target.SetText(run.Text);

            AttributeInfo single = target;
            FontInfo4 font = run.Font != null ? run.Font : defaultFont;

            single.SetFont(font);

            return;
        }

        StringBuilder text = new StringBuilder();
        ArrayList formats = new ArrayList();

        for (int index = 0; index < runs.Count; index++)
        {
            TextRun current = (TextRun)runs[index];
            TextRun2 format = new TextRun2(text.Length, current.Text.Length, context.Workbook.GetFonts(), true);

            text.Append(current.Text);

            if (current.Font != null)
            {
                format.GetFont().CopyFrom(current.Font);
            }
            else
            {
                format.GetFont().CopyFrom(defaultFont);
            }

            formats.Add(format);
        }

        target.SetText(text.ToString());
        target.SetFont(defaultFont);
        target.SetRuns(formats);
    }
}
