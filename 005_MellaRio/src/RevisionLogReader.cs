/*
 * Turns a spreadsheet revision-log XML stream into a tree of ChangeNode objects. ReadRevisions
 * walks the child elements of the root and picks a reader method by element name. Each reader
 * first copies the element's attributes into a typed entry, then either skips the rest of the
 * element or walks its children. Some children become nested entries (undo, rfmt, rcc), cell
 * values, or differential formats. Every reader must leave the XmlTextReader past its own element
 * so that the caller's SkipToElement loop can move on to the next sibling. The workbook captured
 * from the context is used for shared-string lookups and for the format objects built for dxf
 * children.
 */
using System.Xml;

/// <summary>
/// Stateless apart from the two references set in the constructor, so one instance can read any
/// number of revision elements in turn.
/// </summary>
internal class RevisionLogReader
{
    private ContextWrapper context;
    /// <summary>
    /// Copied from context.class1580_0 once, at construction. If the context later points at
    /// another object, this reader keeps using the first one.
    /// </summary>
    private Workbook2 workbook;

    /// <summary>
    /// The context must already hold its class1580_0 value when this runs, because it is read here
    /// and not looked up again later.
    /// </summary>
    internal RevisionLogReader(ContextWrapper context)
    {
        this.context = context;
        this.workbook = context.class1580_0;
    }

    /// <summary>
    /// Reads every child element of the revision root and passes each resulting node to
    /// revision.class2213_0.method_3, in document order.
    /// </summary>
    internal void ReadRevisions(XmlTextReader reader, Revision revision)
    {
        // Positions the reader on the first content node, skipping any declaration, whitespace or
        // comments, so that IsEmptyElement and Read act on the root element.
        reader.MoveToContent();
        // A self-closing root has no children to read. The method returns with the reader still on
        // that element, and nothing is passed to the revision.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Steps inside the root so that the loop sees its first child rather than the root itself.
        reader.Read();
        // Each case below must consume its whole element. Otherwise SkipToElement would stop on
        // the same element again and the loop would never advance.
        while (XmlHelper.SkipToElement(reader))
        {
            switch (reader.LocalName)
            {
                case "rdn":
                    revision.class2213_0.method_3(this.ReadDefinedNameChange(reader));
                    break;

                case "rrc":
                    revision.class2213_0.method_3(this.ReadRowColChange(reader));
                    break;

                case "rcc":
                    revision.class2213_0.method_3(this.ReadCellChange(reader));
                    break;

                case "ris":
                    revision.class2213_0.method_3(this.ReadInsertSheet(reader));
                    break;

                case "rcv":
                    revision.class2213_0.method_3(this.ReadRevisionAction(reader));
                    break;

                case "rfmt":
                    revision.class2213_0.method_3(this.ReadFormatChange(reader));
                    break;

                case "rm":
                    revision.class2213_0.method_3(this.ReadRangeMove(reader));
                    break;

                case "raf":
                    revision.class2213_0.method_3(this.ReadAutoFormatChange(reader));
                    break;

                case "rqt":
                    revision.class2213_0.method_3(this.ReadQueryTableChange(reader));
                    break;

                case "rcmt":
                    revision.class2213_0.method_3(this.ReadCommentChange(reader));
                    break;

                case "rcft":
                    revision.class2213_0.method_3(this.ReadFormulaTableChange(reader));
                    break;

                case "rsnm":
                    revision.class2213_0.method_3(this.ReadSheetRename(reader));
                    break;

                default:
                    // Element names not listed above are not dropped. ReadOuterXml captures the
                    // full markup of the element and moves past it, and the markup is stored in an
                    // UnknownRevision so that it is still kept.
                    revision.class2213_0.method_3(new UnknownRevision(reader.ReadOuterXml()));
                    break;
            }
        }
    }

    /// <summary>
    /// Reads only attributes into a NameChangeRevision. Any child content is thrown away by the
    /// final Skip.
    /// </summary>
    internal ChangeNode ReadSheetRename(XmlTextReader reader)
    {
        NameChangeRevision entry = new NameChangeRevision();
        // Attributes not matched by any branch are ignored. If the same attribute name appears
        // twice, the value read last wins.
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == "ua")
                {
                    entry.bool_1 = TextUtil.smethod_214(reader.Value);
                    continue;
                }
                if (localName == "ra")
                {
                    entry.bool_0 = TextUtil.smethod_214(reader.Value);
                    continue;
                }
                if (localName == "sheetId")
                {
                    entry.int_1 = TextUtil.smethod_93(reader.Value);
                    continue;
                }
                if (localName == "rId")
                {
                    entry.int_0 = TextUtil.smethod_93(reader.Value);
                    continue;
                }
                if (localName == "oldName")
                {
                    entry.string_1 = reader.Value;
                    continue;
                }
                if (localName == "newName")
                {
                    entry.string_0 = reader.Value;
                }
            }
            // Moves the reader back from the last attribute to the owning element. Skip, and
            // IsEmptyElement in the other readers, only act correctly when the reader sits on the
            // element node.
            reader.MoveToElement();
        }
        // Skip consumes the element and all of its descendants, leaving the reader on the next
        // node after it. This is what ReadRevisions' loop depends on.
        reader.Skip();
        return entry;
    }

    /// <summary>
    /// Reads the ref range, the sheet id and the field id of an "rqt" element into a
    /// FieldRangeEntry. Child content is skipped.
    /// </summary>
    internal ChangeNode ReadQueryTableChange(XmlTextReader reader)
    {
        FieldRangeEntry entry = new FieldRangeEntry();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == "ref")
                {
                    // The range text goes through CellArea2.ParseOrDefault with true as the second
                    // argument. The same call is used for every ref-style attribute in this class.
                    entry.struct80_0 = CellArea2.ParseOrDefault(reader.Value, true);
                    continue;
                }
                if (localName == "sheetId")
                {
                    entry.int_1 = TextUtil.smethod_93(reader.Value);
                    continue;
                }
                if (localName == "fieldId")
                {
                    entry.int_0 = TextUtil.smethod_93(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
        return entry;
    }

    /// <summary>
    /// Same attribute pattern as ReadSheetRename, with a sheet position and a name in place of the
    /// old and new names.
    /// </summary>
    internal ChangeNode ReadInsertSheet(XmlTextReader reader)
    {
        SheetInsertEntry entry = new SheetInsertEntry();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == "ua")
                {
                    entry.bool_1 = TextUtil.smethod_214(reader.Value);
                    continue;
                }
                if (localName == "ra")
                {
                    entry.bool_0 = TextUtil.smethod_214(reader.Value);
                    continue;
                }
                if (localName == "sheetId")
                {
                    entry.int_1 = TextUtil.smethod_93(reader.Value);
                    continue;
                }
                if (localName == "rId")
                {
                    entry.int_0 = TextUtil.smethod_93(reader.Value);
                    continue;
                }
                if (localName == "sheetPosition")
                {
                    entry.int_2 = TextUtil.smethod_93(reader.Value);
                    continue;
                }
                if (localName == "name")
                {
                    entry.string_0 = reader.Value;
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
        return entry;
    }

    /// <summary>
    /// Reads an "rrc" element. Its attributes set the range, ids and flags. The "action" attribute
    /// text is mapped through ActionNameFormatter.smethod_1 into enum710_0. Nested undo, rfmt and
    /// rcc children become child nodes of the entry.
    /// </summary>
    internal ChangeNode ReadRowColChange(XmlTextReader reader)
    {
        EditNode entry = new EditNode();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "ref":
                        entry.struct80_0 = CellArea2.ParseOrDefault(reader.Value, true);
                        break;

                    case "rId":
                        entry.int_0 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "edge":
                        entry.bool_0 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "ua":
                        entry.bool_3 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "eol":
                        entry.bool_1 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "ra":
                        entry.bool_2 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "sId":
                        entry.int_1 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "action":
                        entry.enum710_0 = ActionNameFormatter.smethod_1(reader.Value);
                        break;
                }
            }
            reader.MoveToElement();
        }
        // A self-closing element has no nested changes. Skip consumes it and the entry returns
        // with only its attribute data.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return entry;
        }
        // Moves from the start tag to the first child, so the loop below iterates the children and
        // not the element itself.
        reader.Read();
        while (XmlHelper.SkipToElement(reader))
        {
            switch (reader.LocalName)
            {
                // An undo child is read as a cell-formula change. Its result is passed, like the
                // other two kinds, to the object returned by entry.method_3(), and keeps document
                // order among them.
                case "undo":
                    entry.method_3().method_3(this.ReadCellFormulaChange(reader));
                    break;

                case "rfmt":
                    entry.method_3().method_3(this.ReadFormatChange(reader));
                    break;

                case "rcc":
                    entry.method_3().method_3(this.ReadCellChange(reader));
                    break;

                // Any other child is skipped whole, so unrecognized markup inside the element is
                // dropped and not kept.
                default:
                    reader.Skip();
                    break;
            }
        }
        return entry;
    }

    /// <summary>
    /// Reads an "undo" element, which holds attributes only. Five of the attributes are held in
    /// locals and handed to entry.method_3 together once every attribute has been seen, so their
    /// order in the XML does not matter.
    /// </summary>
    internal ChangeNode ReadCellFormulaChange(XmlTextReader reader)
    {
        CellFormulaChangeEntry entry = new CellFormulaChangeEntry();
        // Each flag defaults to false when its attribute is absent.
        bool ref3D = false;
        bool array = false;
        bool valueFlag = false;
        bool csFlag = false;
        // When there is no "exp" attribute, Code3 is used. Otherwise the text goes through
        // ActionNameFormatter.smethod_0.
        LogLevel3 expression = LogLevel3.Code3;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "cs":
                        csFlag = TextUtil.smethod_214(reader.Value);
                        break;

                    case "index":
                        entry.int_0 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "dn":
                        entry.string_0 = reader.Value;
                        break;

                    case "nf":
                        entry.bool_0 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "dr":
                        entry.struct80_0 = CellArea2.ParseOrDefault(reader.Value, true);
                        break;

                    case "ref3D":
                        ref3D = TextUtil.smethod_214(reader.Value);
                        break;

                    case "array":
                        array = TextUtil.smethod_214(reader.Value);
                        break;

                    case "exp":
                        expression = ActionNameFormatter.smethod_0(reader.Value);
                        break;

                    case "sId":
                        entry.int_3 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "v":
                        valueFlag = TextUtil.smethod_214(reader.Value);
                        break;

                    case "r":
                        // The raw "r" text is passed unparsed to entry.method_6, whose handling is
                        // not part of this class.
                        entry.method_6(reader.Value);
                        break;
                }
            }
            reader.MoveToElement();
        }
        // Called exactly once per element, after the attribute loop, with either the parsed values
        // or the defaults above.
        entry.method_3(ref3D, array, valueFlag, csFlag, expression);
        // Any content inside an undo element is skipped and not read.
        reader.Skip();
        return entry;
    }

    /// <summary>
    /// Reads an "rm" element. The source and destination text are passed straight to entry methods.
    /// Nested undo, rfmt and rcc children are read the same way as in ReadRowColChange, but go to
    /// the object returned by entry.method_6().
    /// </summary>
    internal ChangeNode ReadRangeMove(XmlTextReader reader)
    {
        MoveNode entry = new MoveNode();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "rId":
                        entry.int_0 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "source":
                        entry.method_5(reader.Value);
                        break;

                    case "sourceSheetId":
                        entry.int_2 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "ra":
                        entry.bool_0 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "ua":
                        entry.bool_1 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "sheetId":
                        entry.int_1 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "destination":
                        entry.method_4(reader.Value);
                        break;
                }
            }
            reader.MoveToElement();
        }
        // As in ReadRowColChange, a self-closing move has no nested changes and returns after
        // Skip.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return entry;
        }
        reader.Read();
        while (XmlHelper.SkipToElement(reader))
        {
            switch (reader.LocalName)
            {
                case "undo":
                    entry.method_6().method_3(this.ReadCellFormulaChange(reader));
                    break;

                case "rfmt":
                    entry.method_6().method_3(this.ReadFormatChange(reader));
                    break;

                case "rcc":
                    entry.method_6().method_3(this.ReadCellChange(reader));
                    break;

                default:
                    reader.Skip();
                    break;
            }
        }
        return entry;
    }

    /// <summary>
    /// Reads an "rcc" cell change. Its attributes set ids, the number format id and many flags. Its
    /// children can give the old and new differential formats (odxf, ndxf) and the old and new cell
    /// values (oc, nc).
    /// </summary>
    internal ChangeNode ReadCellChange(XmlTextReader reader)
    {
        CellChangeEntry entry = new CellChangeEntry();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "rId":
                        entry.int_1 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "oldPh":
                        entry.bool_3 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "numFmtId":
                        entry.int_0 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "ua":
                        entry.bool_9 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "ph":
                        entry.bool_5 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "endOfListFormulaUpdate":
                        entry.bool_2 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "ra":
                        entry.bool_7 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "odxf":
                        entry.bool_1 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "xfDxf":
                        entry.bool_10 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "oldQuotePrefix":
                        entry.bool_4 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "quotePrefix":
                        entry.bool_6 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "sId":
                        entry.int_2 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "s":
                        entry.bool_8 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "dxf":
                        entry.bool_0 = TextUtil.smethod_214(reader.Value);
                        break;
                }
            }
            // Attribute handling is complete at this point, so entry.int_2 (from "sId") is already
            // set when the oc and nc children below pass it on.
            reader.MoveToElement();
        }
        // A cell change with no children ends up with no formats or values attached, only its
        // attribute data.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return entry;
        }
        reader.Read();
        while (XmlHelper.SkipToElement(reader))
        {
            switch (reader.LocalName)
            {
                // The "odxf" attribute above and the "odxf" child element are separate things. The
                // attribute sets bool_1, and the child fills class2196_0.
                case "odxf":
                    // If the odxf child is self-closing, ReadDifferentialFormat returns null and
                    // class2196_0 is set to null.
                    entry.class2196_0 = this.ReadDifferentialFormat(reader, false);
                    break;

                case "ndxf":
                    entry.class2196_1 = this.ReadDifferentialFormat(reader, false);
                    break;

                case "oc":
                    // Both the old and the new value are given the entry as their owner, so each
                    // CellRevisionValue is linked back to this change.
                    entry.class2212_0 = this.ReadCellValue(reader, entry.int_2, entry);
                    break;

                case "nc":
                    entry.class2212_1 = this.ReadCellValue(reader, entry.int_2, entry);
                    break;

                default:
                    reader.Skip();
                    break;
            }
        }
        return entry;
    }

    /// <summary>
    /// Builds the value of an oc or nc element. The "t" attribute selects how ConvertValue will
    /// interpret the text. An "f" child supplies a formula, and a "v" or "is" child supplies the
    /// value.
    /// </summary>
    internal CellRevisionValue ReadCellValue(XmlTextReader reader, int sheetIndex, ChangeNode owner)
    {
        CellRevisionValue cellValue = new CellRevisionValue(owner);
        // A missing "t" attribute means numeric, so ConvertValue passes the text through
        // TextUtil.smethod_92.
        string type = "n";
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == "t")
                {
                    type = reader.Value;
                    continue;
                }
                if (localName == "s")
                {
                    cellValue.int_1 = TextUtil.smethod_93(reader.Value);
                    continue;
                }
                if (localName == "r")
                {
                    // The "r" text goes to method_1 as a raw string. It is not parsed here.
                    cellValue.method_1(reader.Value);
                    continue;
                }
                if (localName == "ph")
                {
                    cellValue.bool_0 = TextUtil.smethod_214(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        // An empty element yields a value with no formula and with object_0 left at its default.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return cellValue;
        }
        reader.Read();
        // Both stay null unless the matching child appears. A null value makes ConvertValue return
        // null whatever the type.
        object value = null;
        string formula = null;
        while (XmlHelper.SkipToElement(reader))
        {
            if (reader.LocalName == "f")
            {
                reader.GetAttribute("t");
                // ReadElementString returns the text content and moves past the end tag. If
                // several "f" children appear, the last one wins.
                formula = reader.ReadElementString();
            }
            else if (reader.LocalName == "v")
            {
                // Whitespace handling is switched to Significant only while the "v" text is read,
                // then set back to None.
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                value = reader.ReadElementString();
                reader.WhitespaceHandling = WhitespaceHandling.None;
                // After the switch back, the reader may still rest on a significant-whitespace
                // node. Skipping it lets SkipToElement see the next real element.
                if (reader.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    reader.Skip();
                }
            }
            else if (reader.LocalName == "is")
            {
                // An inline-string child is parsed by InlineStringReader with this context, so
                // value may be whatever object that reader returns rather than a plain string.
                value = InlineStringReader.smethod_3(reader, this.context, this.context.method_10());
            }
            else
            {
                reader.Skip();
            }
        }
        // A formula is stored with a leading "=", so formula text "A1+1" becomes "=A1+1". The
        // computed value is stored whether or not a formula was present.
        if (formula != null)
        {
            cellValue.method_9("=" + formula);
            cellValue.object_0 = this.ConvertValue(value, type);
            return cellValue;
        }
        cellValue.object_0 = this.ConvertValue(value, type);
        return cellValue;
    }

    /// <summary>
    /// Maps the raw value text to a typed value by cell type, with these results: null in gives
    /// null out; "n" goes through TextUtil.smethod_92; "s" is used as an index into the workbook's
    /// shared collection; "b" goes through TextUtil.smethod_214; "str", "inlineStr", "e", any other
    /// type and a null type all return the value unchanged.
    /// </summary>
    private object ConvertValue(object value, string type)
    {
        string str;
        int index;
        if (value == null)
        {
            return null;
        }
        if ((str = type) != null)
        {
            // The branches are nested negations. Only "n" reaches the else branch, and only "s"
            // falls through both tests to the index lookup at the end.
            if (str != "n")
            {
                if (str != "s")
                {
                    if ((str != "str") && (str != "inlineStr"))
                    {
                        if (str == "e")
                        {
                            return value;
                        }
                        if (str == "b")
                        {
                            return TextUtil.smethod_214((string) value);
                        }
                    }
                    // Reached for "str", "inlineStr", "e" and any unrecognized type string.
                    // Nothing is converted for these.
                    return value;
                }
            }
            else
            {
                return TextUtil.smethod_92((string) value);
            }
            // The "s" case: for value "5" the text is turned into an index by smethod_93, and that
            // index is passed to method_9 on the sheets' class1577_0 object.
            index = TextUtil.smethod_93((string) value);
            return this.workbook.Sheets().class1577_0.method_9(index);
        }
        return value;
    }

    /// <summary>
    /// Returns null for a self-closing element. Otherwise it parses the element with a RecordParser
    /// and applies the parsed record to a new CellFormat5 tied to the workbook's sheets.
    /// </summary>
    internal DxfRevision ReadDifferentialFormat(XmlTextReader reader, bool option)
    {
        if (reader.IsEmptyElement)
        {
            // The empty element is consumed here, so the caller's loop still advances even though
            // no object is returned.
            reader.Skip();
            return null;
        }
        DxfRevision dxf = new DxfRevision {
            class2363_0 = new CellFormat5(this.workbook.Sheets())
        };
        // A new parser is created for each call. method_36 reads the element from the shared
        // reader, so the reader's position after this call depends on it.
        RecordParser parser = new RecordParser(this.context);
        CommandRecord record = parser.method_36(reader);
        // Every link in the chain is checked for null before it is dereferenced. The substitution
        // happens only when method_2() is true on class2360_0 and false on class2360_1. In that
        // case the second value replaces the first before the format is applied.
        if (((record.class2759_0 != null) && (record.class2759_0.class2804_0 != null)) && (record.class2759_0.class2804_0.class2360_0.method_2() && !record.class2759_0.class2804_0.class2360_1.method_2()))
        {
            record.class2759_0.class2804_0.class2360_0 = record.class2759_0.class2804_0.class2360_1;
        }
        FormatApplier.smethod_11(dxf.class2363_0, record);
        return dxf;
    }

    /// <summary>
    /// Reads only the user and revision ids and flags of an "rcft" element into a
    /// ConditionalFormatRevision. Any content is skipped.
    /// </summary>
    internal ChangeNode ReadFormulaTableChange(XmlTextReader reader)
    {
        ConditionalFormatRevision entry = new ConditionalFormatRevision();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == "ua")
                {
                    entry.bool_1 = TextUtil.smethod_214(reader.Value);
                    continue;
                }
                if (localName == "sheetId")
                {
                    entry.int_1 = TextUtil.smethod_93(reader.Value);
                    continue;
                }
                if (localName == "rId")
                {
                    entry.int_0 = TextUtil.smethod_93(reader.Value);
                    continue;
                }
                if (localName == "ra")
                {
                    entry.bool_0 = TextUtil.smethod_214(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
        return entry;
    }

    /// <summary>
    /// Reads an "rcmt" element from its attributes only. Its child content is skipped by the
    /// closing Skip.
    /// </summary>
    internal ChangeNode ReadCommentChange(XmlTextReader reader)
    {
        CommentChangeEntry entry = new CommentChangeEntry();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "guid":
                        // The guid text is converted by TextUtil.smethod_265, and its
                        // ToByteArray() result is stored. The same conversion is used in
                        // ReadRevisionAction.
                        entry.byte_0 = TextUtil.smethod_265(reader.Value).ToByteArray();
                        break;

                    case "hiddenRow":
                        entry.bool_1 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "oldLength":
                        entry.int_3 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "ra":
                        entry.bool_0 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "author":
                        entry.string_0 = reader.Value;
                        break;

                    case "newLength":
                        entry.int_2 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "sheetId":
                        entry.int_4 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "cell":
                        // The "cell" reference is passed as raw text to entry.method_4.
                        entry.method_4(reader.Value);
                        break;

                    case "hiddenColumn":
                        entry.bool_2 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "action":
                        entry.enum710_0 = ActionNameFormatter.smethod_1(reader.Value);
                        break;

                    case "old":
                        entry.bool_3 = TextUtil.smethod_214(reader.Value);
                        break;
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
        return entry;
    }

    /// <summary>
    /// Reads an "raf" element from its attributes only. The apply flags are passed to setter
    /// methods, while the ids and the range are stored in fields directly.
    /// </summary>
    internal ChangeNode ReadAutoFormatChange(XmlTextReader reader)
    {
        AutoFormatEntry entry = new AutoFormatEntry();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "AutoFormatId":
                        entry.int_1 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "applyAlignmentFormats":
                        entry.method_7(TextUtil.smethod_214(reader.Value));
                        break;

                    case "ref":
                        entry.struct80_0 = CellArea2.ParseOrDefault(reader.Value, true);
                        break;

                    case "ApplyWidthHeightFormats":
                        entry.method_7(TextUtil.smethod_214(reader.Value));
                        break;

                    case "sheetId":
                        entry.int_2 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "applyBorderFormats":
                        entry.method_9(TextUtil.smethod_214(reader.Value));
                        break;

                    case "applyPatternFormats":
                        entry.method_11(TextUtil.smethod_214(reader.Value));
                        break;

                    case "applyFontFormats":
                        entry.method_5(TextUtil.smethod_214(reader.Value));
                        break;

                    case "applyNumberFormats":
                        entry.method_7(TextUtil.smethod_214(reader.Value));
                        break;
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
        return entry;
    }

    /// <summary>
    /// Reads an "rdn" element. Most of the new and old pairs of name properties come from
    /// attributes. The formulas and the extension list come from child elements.
    /// </summary>
    internal ChangeNode ReadDefinedNameChange(XmlTextReader reader)
    {
        DefinedNameEntry entry = new DefinedNameEntry();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "oldShortcutKey":
                        // In the default unchecked context, the int-to-byte casts keep only the
                        // low 8 bits, so a parsed 300 would be stored as 44.
                        entry.method_14((byte) TextUtil.smethod_93(reader.Value));
                        break;

                    case "functionGroupId":
                        entry.method_8((byte) TextUtil.smethod_93(reader.Value));
                        break;

                    case "oldHelp":
                        entry.string_10 = reader.Value;
                        break;

                    case "rId":
                        entry.int_1 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "help":
                        entry.string_9 = reader.Value;
                        break;

                    case "description":
                        entry.string_7 = reader.Value;
                        break;

                    case "statusBar":
                        entry.string_12 = reader.Value;
                        break;

                    case "oldFunction":
                        entry.bool_4 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "shortcutKey":
                        entry.method_12((byte) TextUtil.smethod_93(reader.Value));
                        break;

                    case "oldCustomMenu":
                        entry.string_6 = reader.Value;
                        break;

                    case "ra":
                        entry.bool_7 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "ua":
                        entry.bool_8 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "localSheetId":
                        entry.int_0 = TextUtil.smethod_93(reader.Value);
                        break;

                    case "oldComment":
                        entry.string_4 = reader.Value;
                        break;

                    case "comment":
                        entry.string_3 = reader.Value;
                        break;

                    case "oldHidden":
                        entry.bool_6 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "function":
                        entry.bool_3 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "name":
                        entry.string_11 = reader.Value;
                        break;

                    case "oldFunctionGroupId":
                        entry.method_10((byte) TextUtil.smethod_93(reader.Value));
                        break;

                    case "oldDescription":
                        entry.string_8 = reader.Value;
                        break;

                    case "customView":
                        entry.bool_1 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "hidden":
                        entry.bool_5 = TextUtil.smethod_214(reader.Value);
                        break;

                    case "customMenu":
                        entry.string_5 = reader.Value;
                        break;

                    case "oldStatusBar":
                        entry.string_13 = reader.Value;
                        break;
                }
            }
            reader.MoveToElement();
        }
        // Without children, the formulas and extLst stay unset.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return entry;
        }
        reader.Read();
        while (XmlHelper.SkipToElement(reader))
        {
            switch (reader.LocalName)
            {
                case "extLst":
                    // The extension list is kept as raw markup. ReadOuterXml also moves the reader
                    // past the element.
                    entry.string_2 = reader.ReadOuterXml();
                    break;

                case "oldFormula":
                    // Formula text is prefixed with "=" in the same way as cell formulas, so
                    // "Sheet1!$A$1" becomes "=Sheet1!$A$1".
                    entry.method_6("=" + reader.ReadElementString());
                    break;

                case "formula":
                    entry.method_4("=" + reader.ReadElementString());
                    break;

                default:
                    reader.Skip();
                    break;
            }
        }
        return entry;
    }

    /// <summary>
    /// Reads an "rfmt" element. Its attributes give the sheet, the length, the start and the target
    /// ranges. An optional dxf child is turned into a DxfRevision, and an extLst child is kept as
    /// raw XML.
    /// </summary>
    internal ChangeNode ReadFormatChange(XmlTextReader reader)
    {
        FormatRangeEntry entry = new FormatRangeEntry();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == "xfDxf")
                {
                    entry.bool_1 = TextUtil.smethod_214(reader.Value);
                    continue;
                }
                if (localName == "start")
                {
                    entry.int_2 = TextUtil.smethod_93(reader.Value);
                    continue;
                }
                if (localName == "sheetId")
                {
                    // Only this reader shifts the sheet id down by one. If smethod_93 gives 3,
                    // int_1 holds 2, whereas other entries keep sheetId as parsed.
                    entry.int_1 = TextUtil.smethod_93(reader.Value) - 1;
                    continue;
                }
                if (localName == "sqref")
                {
                    // The sqref list is written into entry.arrayList_0 in place, so a repeated
                    // sqref attribute adds to that same list.
                    TextUtil.smethod_267(reader.Value, entry.arrayList_0);
                    continue;
                }
                if (localName == "s")
                {
                    entry.bool_0 = TextUtil.smethod_214(reader.Value);
                    continue;
                }
                if (localName == "length")
                {
                    entry.int_0 = TextUtil.smethod_93(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return entry;
        }
        reader.Read();
        while (XmlHelper.SkipToElement(reader))
        {
            string name = reader.LocalName;
            // A null name falls through to Skip, the same as any unlisted element.
            if (name != null)
            {
                if (name == "extLst")
                {
                    entry.string_0 = reader.ReadOuterXml();
                    continue;
                }
                if (name == "dxf")
                {
                    // Unlike ReadDifferentialFormat, this path always creates the DxfRevision,
                    // even for an empty dxf element. It then passes the record from method_36
                    // straight to FormatApplier.
                    entry.class2196_0 = new DxfRevision();
                    entry.class2196_0.class2363_0 = new CellFormat5(this.workbook.Sheets());
                    RecordParser parser = new RecordParser(this.context);
                    FormatApplier.smethod_11(entry.class2196_0.class2363_0, parser.method_36(reader));
                    continue;
                }
            }
            // Reached for unnamed and unrecognized children, which are dropped.
            reader.Skip();
        }
        return entry;
    }

    /// <summary>
    /// Reads an "rcv" element, keeping only its action and guid attributes. Everything inside it is
    /// skipped.
    /// </summary>
    internal ChangeNode ReadRevisionAction(XmlTextReader reader)
    {
        RevisionActionEntry entry = new RevisionActionEntry();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == "action")
                {
                    // Uses the same action mapping as the "rrc" and "rcmt" readers,
                    // ActionNameFormatter.smethod_1.
                    entry.enum710_0 = ActionNameFormatter.smethod_1(reader.Value);
                    continue;
                }
                if (localName == "guid")
                {
                    entry.byte_0 = TextUtil.smethod_265(reader.Value).ToByteArray();
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
        return entry;
    }
}
