internal partial class WorksheetXmlReader
{
    private void ReadZeroHeight(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        // The same guard pattern opens every method here: a null reader or sheet fails before any
        // node is touched, so the reader's position is unchanged when the exception is thrown.
        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        if (sheet == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));

        // When the attribute is absent, both IsZeroHeight and DefaultRowHeightFlag keep their
        // current values. XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" and throws
        // FormatException on any other text.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
        {
            sheet.IsZeroHeight = System.Xml.XmlConvert.ToBoolean(reader.Value);
            (sheet.PageSetup as MellaRio.Core.Spreadsheet.XlsPageSetup).DefaultRowHeightFlag = false;
        }

        // MoveToAttribute leaves the reader on an attribute node, so this returns it to the owning
        // element and the caller continues from the element rather than from inside its
        // attributes.
        reader.MoveToElement();
    }

    /// <summary>
    /// Acts only when the reader sits on an element with the expected local name; otherwise it
    /// returns without moving the reader. It steps into the content, hands each child element to
    /// ReadMergeCell, skips any other node with one Read, and finally consumes the end element.
    /// </summary>
    public void ReadSheetData(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        if (sheet == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));

        if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
        {
            reader.Read();

            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                // The loop never advances past a child element itself, so ReadMergeCell must move
                // the reader beyond that element or this loop would revisit the same node forever.
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    ReadMergeCell(reader, sheet);
                }
                else
                {
                    reader.Read();
                }
            }

            reader.Read();
        }
    }

    /// <summary>
    /// Collects the child entries into three parallel lists that share one index per entry. It then
    /// updates global names in asmd.Names whose value differs from the entry with the same name and
    /// the same scope. Example: names ["A","B"], refs ["r1","r2"]; a non-local name "B" has index
    /// 1, and if its Value is not "r2" and its Scope equals localsheets[1], CreateFormula("r2") is
    /// added to it.
    /// </summary>
    public void ReadDefinedNames(System.Xml.XmlReader reader)
    {
        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));

        if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
        {
            // An empty element has no end tag, so a single Read moves past it and no names are
            // touched.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.Read();

            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> refs = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> localsheets = new System.Collections.Generic.List<string>();

            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    // The returned array must hold at least three items, used by position: 0 is
                    // matched against XlsName.Name, 1 against Value and 2 against Scope.
                    string[] read = ReadDefinedNameEntry(reader);

                    names.Add(read[0]);
                    refs.Add(read[1]);
                    localsheets.Add(read[2]);
                }
                // This Read runs after every node, including right after an entry was read, so
                // where ReadDefinedNameEntry leaves the reader decides where the next pass starts.
                reader.Read();
            }

            foreach (MellaRio.Core.Spreadsheet.XlsName name in asmd.Names)
            {
                if (name.IsLocal)
                {
                    continue;
                }
                // IndexOf returns the first match, so when the same name appears in several
                // entries, only the earliest one is ever applied.
                int index = names.IndexOf(name.Name);
                if (index < 0)
                {
                    continue;
                }

                if (name.Value != refs[index] && name.Scope == localsheets[index])
                {
                    name.AddBinary(asme.CreateFormula(refs[index]));
                }
            }

            // Consumes the end element of the collection, so the caller resumes at the following
            // sibling.
            reader.Read();
        }
    }

    /// <summary>
    /// Skips to the first element, requires it to have the expected name, seeds the default number
    /// formats and dispatches each child element by name. Later cases depend on earlier ones:
    /// fonts, fills and borders feed case 4, its xfsTemp feeds cases 5 and 6, and case 7 fills
    /// asmn, which ReadTableStyles indexes. A later element that comes first gets null or stale
    /// data. Afterwards it makes sure a named style exists and sets DefaultXFIndex from it. It
    /// returns the list from case 5, or null if that element never appears.
    /// </summary>
    public System.Collections.Generic.List<int> ReadStylesTable(System.Xml.XmlReader reader, ref System.IO.Stream dxfStream)
    {
        System.Collections.Generic.List<int> fontsTemp = null;
        System.Collections.Generic.List<MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection> bordersTemp = null;
        System.Collections.Generic.List<MellaRio.Core.Spreadsheet.XlsFill> fillTemp = null;
        System.Collections.Generic.List<int> xfsTemp = null;
        System.Collections.Generic.List<int> result = null;
        bool readNext;

        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));

        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
        {
            // The exception message ends with the qualified name actually found, which helps
            // identify the unexpected root.
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + reader.Name);
        }

        asmd.InnerFormats.InsertDefaultFormats(86);
        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            readNext = true;

            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string localName = reader.LocalName;

                // The name-to-number map is built on first use and stored on LookupTables2, so
                // later calls reuse it. Its eleven entries map to the case numbers 0 to 10 of the
                // switch below.
                if (LookupTables2.StylesElementMap == null)
                {
                    var dict = new System.Collections.Generic.Dictionary<string, int>(11);
                    dict.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 0);
                    dict.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 1);
                    dict.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 2);
                    dict.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 3);
                    dict.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 4);
                    dict.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 5);
                    dict.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 6);
                    dict.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 7);
                    dict.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 8);
                    dict.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 9);
                    dict.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 10);
                    LookupTables2.StylesElementMap = dict;
                }

                int element;
                // Any child element whose name is not in the map stops the whole read with
                // NotImplementedException carrying that name.
                if (localName == null || !LookupTables2.StylesElementMap.TryGetValue(localName, out element))
                {
                    throw new System.NotImplementedException(reader.LocalName);
                }

                switch (element)
                {
                    case 0:
                        ReadNumberFormats(reader);
                        break;
                    case 1:
                        fontsTemp = ReadFontIds(reader);
                        break;
                    case 2:
                        fillTemp = ReadFills(reader);
                        break;
                    case 3:
                        bordersTemp = ReadBordersCollections(reader);
                        break;
                    case 4:
                        // The three lists passed here are null unless their elements appeared
                        // earlier inside the same parent.
                        xfsTemp = ReadCellFormatList(reader, fontsTemp, fillTemp, bordersTemp, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
                        break;
                    case 5:
                        result = ReadCellFormatGroup(reader, fontsTemp, fillTemp, bordersTemp, xfsTemp, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
                        break;
                    case 6:
                        ReadCellStyles(reader, xfsTemp);
                        break;
                    case 7:
                        {
                            // Copies the whole element into a new MemoryStream, which the caller
                            // receives through the ref parameter, then parses that copy again with
                            // a fresh reader. WriteNode moves the original reader past the
                            // element, which is why readNext is cleared.
                            dxfStream = new System.IO.MemoryStream();
                            System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(dxfStream);
                            System.Xml.XmlWriter writer = MellaRio.Core.Spreadsheet.UtilityMethods.CreateWriter(streamWriter);
                            writer.WriteNode(reader, false);
                            writer.Flush();

                            // The writer leaves the stream position at its end, so it is rewound
                            // before the second reader starts at the copied markup.
                            dxfStream.Position = 0;

                            System.Xml.XmlReader dxfReader = MellaRio.Core.Spreadsheet.UtilityMethods.CreateReader(dxfStream);
                            // A freshly created reader has not yet moved, so unless it already
                            // reports the expected name, one Read steps it onto the first node of
                            // the copy.
                            if (dxfReader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
                            {
                                dxfReader.Read();
                            }

                            System.Collections.Generic.List<ConditionalFormatBlock> dxfs = ReadConditionalFormatBlocks(dxfReader);
                            // The same list is stored in two places: asmn, which ReadTableStyles
                            // indexes by dxf id, and asmd.DxfCollection.
                            asmn = dxfs;
                            asmd.DxfCollection = dxfs;
                            dxfStream.Flush();
                            readNext = false;
                        }
                        break;
                    case 8:
                        ReadDefaultStyleNames(reader);
                        break;
                    case 9:
                        ReadPaletteSection(reader);
                        break;
                    case 10:
                        // readNext is cleared, so the loop relies on ReadNodeAsStream to have
                        // moved the reader beyond this element.
                        ReadDataHolderStream(reader);
                        readNext = false;
                        break;
                }
            }

            // For every other case, and for non-element nodes such as whitespace, one Read
            // advances to the next node.
            if (readNext)
            {
                reader.Read();
            }
        }

        // When the styles element held no style entries, default styles are inserted so that the
        // lookup below has something to find.
        if (asmd.InnerStyles.Count == 0)
        {
            System.Collections.Generic.List<StyleRecord> lstDxf = new System.Collections.Generic.List<StyleRecord>();
            asmd.InsertDefaultStyles(false, lstDxf, null);
        }

        // Ensures the specific built-in style exists, since the indexer and cast below assume it
        // is present.
        if (!asmd.InnerStyles.ContainsName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)))
        {
            asmd.InnerStyles.CreateBuiltInStyle(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }

        MellaRio.Core.Spreadsheet.AddtionalFormatWrapper normalStyle = (MellaRio.Core.Spreadsheet.AddtionalFormatWrapper)asmd.InnerStyles[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)];
        XfRecord xf = normalStyle.Wrapped.GetXfRecord();
        // The index comes from the record that Register returns, not from the one passed in, so
        // the registered entry determines DefaultXFIndex.
        xf = asmd.InnerExtFormats.Register(xf);
        asmd.DefaultXFIndex = xf.GetIndex();

        return result;
    }

    /// <summary>
    /// Requires the expected element name, copies two optional attributes into
    /// DefaultTableStyleName and DefaultPivotStyleName, then walks the children and passes each
    /// matching one to ReadTableStyles. For an empty element it returns with the reader still on
    /// that element, and otherwise it stops on an end element. In both cases the caller's Read
    /// moves on.
    /// </summary>
    private void ReadDefaultStyleNames(System.Xml.XmlReader reader)
    {
        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
        {
            throw new System.Xml.XmlException();
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
        {
            asmd.DefaultTableStyleName = reader.Value;
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
        {
            asmd.DefaultPivotStyleName = reader.Value;
        }

        reader.MoveToElement();

        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();

        // Checking for None stops the loop at the end of input instead of spinning on a reader
        // that can no longer advance.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.NodeType != System.Xml.XmlNodeType.None)
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
            {
                this.ReadTableStyles(reader);
            }

            reader.Read();
        }
    }

    /// <summary>
    /// Requires a name attribute, registers a new CustomTableStyle under that value, and then, for
    /// each matching child, adds a PivotStyle keyed by a PivotTableElement. When the child carries
    /// a dxf id, the font, fill and borders are taken from asmn, so the element handled by case 7
    /// of ReadStylesTable must have been read before this runs.
    /// </summary>
    private void ReadTableStyles(System.Xml.XmlReader reader)
    {
        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));

        if (!reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }

        asmd.CustomTableStyles.Add(reader.Value, new MellaRio.Core.Spreadsheet.PivotTables.CustomTableStyle(reader.Value));
        MellaRio.Core.Spreadsheet.PivotTables.CustomTableStyle customTableStyle = asmd.CustomTableStyles[reader.Value];
        reader.MoveToElement();

        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.NodeType != System.Xml.XmlNodeType.None)
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
            {
                if (!reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                {
                    throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                }

                // Enum.Parse ignores case here. Text that matches no member throws
                // ArgumentException and ends the read.
                MellaRio.PivotTableElement e = (MellaRio.PivotTableElement)System.Enum.Parse(typeof(MellaRio.PivotTableElement), reader.Value, true);
                customTableStyle.Styles.Add(e, new MellaRio.Core.Spreadsheet.PivotTables.PivotStyle(asmd.AppImplementation, asmd, asmd.CreateFont()));

                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                {
                    // int.Parse throws FormatException on non-numeric text. The value is then used
                    // as a zero-based index into asmn, and an index outside the list throws.
                    int dxfId = int.Parse(reader.Value);
                    ConditionalFormatBlock Dxf = asmn[dxfId];

                    var value = customTableStyle.Styles[e];

                    value.DxfId = dxfId;
                    // The font from the dxf block is wrapped in a new ExcelFont, while the fill
                    // and borders are assigned exactly as the block returns them.
                    value.Font = new MellaRio.ExcelFont(Dxf.GetFont());
                    value.Fill = Dxf.GetFill();
                    value.Borders = Dxf.GetBorders();
                }
            }

            reader.Read();
        }
    }

    /// <summary>
    /// Requires the expected element name, throwing an XmlException with no message otherwise.
    /// ReadNodeAsStream captures the element as a stream, which is handed to asmd.DataHolder to be
    /// preserved. ReadStylesTable performs no extra Read after this call.
    /// </summary>
    private void ReadDataHolderStream(System.Xml.XmlReader reader)
    {
        if (reader == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
        {
            throw new System.Xml.XmlException();
        }

        System.IO.Stream value = MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.ReadNodeAsStream(reader, true);
        asmd.DataHolder.AddPreservedStream(value);
    }
}
