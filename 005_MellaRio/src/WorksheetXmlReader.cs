/*
 * Reads a workbook-level XML part into the object model reached through the RecordTable6 given to
 * the constructor. ReadSheetSettings and ReadPageSettings are the entry points. Each first calls
 * InitializeNamespaces, which checks the root element and stores atomized namespace strings that
 * later comparisons test with ReferenceEquals. The root's children are then dispatched by local
 * name to private readers, and each reader consumes its whole element so the loop resumes at the
 * next sibling. Shared state includes activeIndex, which ReadViews sets and is applied once the
 * loop ends, and the table's name and entry tables: ReadSheets fills the entries, and
 * ReadDefinedNames and the reference readers look things up in them.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

#nullable disable
internal partial class WorksheetXmlReader
{
    private RecordTable6 table;
    /// <summary>
    /// Atomized copy of the root element's namespace from the reader's name table. Because it is
    /// the same instance the reader returns for NamespaceURI, element namespaces can be tested with
    /// ReferenceEquals instead of string comparison.
    /// </summary>
    private string mainNamespace;
    /// <summary>
    /// Atomized relationship namespace, used to match and fetch relationship-id attributes by
    /// reference.
    /// </summary>
    private string relationshipNamespace;
    /// <summary>
    /// Index taken from a view element in ReadViews. It stays 0 if no view sets it and is passed to
    /// tch after the root's children are read.
    /// </summary>
    private int activeIndex;
    private RecordCollection4 package;
    /// <summary>
    /// Only stores the table and package; nothing is read until an entry point is called with a
    /// reader.
    /// </summary>
    internal WorksheetXmlReader(RecordTable6 table, RecordCollection4 package)
    {
        this.table = table;
        this.package = package;
    }
    /// <summary>
    /// Expects the reader to be at or before the part's root element. An empty root returns
    /// straight after validation, so in that case tch is never called with activeIndex.
    /// </summary>
    internal void ReadSheetSettings(XmlTextReader reader)
    {
        InitializeNamespaces(reader);
        if (reader.IsEmptyElement)
            return;
        // Moves from the root start tag onto its first child.
        reader.Read();
        // Ends at the root's end tag. This works only because every branch below fully consumes
        // its child (Skip, ReadOuterXml or a reader's ReadEndElement), leaving the reader at the
        // next sibling or at the parent's end tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // ReferenceEquals is valid here because mainNamespace was added to this same reader's
            // name table in InitializeNamespaces.
            if (ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadViews(reader);
                continue;
            }
            if (ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadSheets(reader);
                continue;
            }
            if (ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("c2t8ZHFvfmhnZA==", 10))
            {
                ReadPartReferences(reader);
                continue;
            }
            if (ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("c2t8d35+aA==", 10))
            {
                ReadDefinedNames(reader);
                continue;
            }
            if (ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("a2l4d28=", 10))
            {
                ReadHeaderFooterAttributes(reader);
                continue;
            }
            if (ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadCaptionAttributes(reader);
                continue;
            }
            if (ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadProtectionAttributes(reader);
                continue;
            }
            if (ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("bGlpZ2ZucX5nZ35vaX11dw==", 10))
            {
                ReadLinkReferences(reader);
                continue;
            }
            if (ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadFileOptions(reader);
                continue;
            }
            if (ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                ReadWorkbookProperties(reader);
                continue;
            }
            if (ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("bG1lcXR8cXRscw==", 10))
            {
                // ReadOuterXml returns the element's raw markup and advances past it, so no Skip
                // follows.
                table.Parent.afnv.hvy.pgv = reader.ReadOuterXml();
                continue;
            }
            // Unlike the other branches, this one does not check the namespace, so a child with
            // this local name in any namespace is captured.
            if (reader.LocalName == RecordTableEnumerator.b("c2tuenhnY35oc313", 10))
            {
                table.Parent.afnv.hvy.pgw = reader.ReadOuterXml();
                continue;
            }

            // Children with unrecognized names are skipped together with their whole subtree.
            reader.Skip();
        }
        // Applied after the loop, so a views element that appears before or after other children
        // gives the same result.
        table.Parent.afos().tch(activeIndex);
    }

    /// <summary>
    /// Maps each recognized attribute of the element to a setter on afok() or on the workbook.
    /// Unknown attributes are ignored, and an element without attributes only gets skipped.
    /// </summary>
    private void ReadWorkbookProperties(XmlTextReader reader)
    {
        if (reader.HasAttributes)
        {
            Workbook2 workbook = table.Parent.afos();
            // Called before any attribute is read, so it acts as a default that the matching
            // attribute further down can override.
            table.Parent.afok().zrg(false);
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("d35+aA==", 17))
                {
                    table.Parent.afok().zrm(CodeTranslator.ankn(reader.Value));
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("dn4=", 17))
                {
                    // The parsed value is negated before it is stored, unlike the other boolean
                    // attributes here.
                    workbook.tdi().afok().zrd(!CodeTranslator.ankq(reader.Value));
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("bXg=", 17))
                {
                    table.Parent.afok().zrp(CodeTranslator.ankq(reader.Value));
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("Y353ZXg=", 17))
                {
                    table.Parent.afok().zrg(CodeTranslator.ankq(reader.Value));
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("c2loZ3M=", 17))
                {
                    table.Parent.afok().zro(CodeTranslator.ankq(reader.Value));
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("cWc=", 17))
                {
                    table.Parent.afok().zrq(CodeTranslator.anin(reader.Value));
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("cw==", 17))
                {
                    table.Parent.afok().zrs(CodeTranslator.anim(reader.Value));
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("YmZ6d3h0", 17))
                {
                    // Gives true only when the value equals this exact string; any other value
                    // passes false.
                    table.Parent.afok().zrq(reader.Value == RecordTableEnumerator.b("b3lxbH13", 17));
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    table.Parent.afok().zrm(reader.Value);
                    continue;
                }
            }
            // Returns from the last attribute to the element so that the Skip below skips the
            // whole element rather than acting on an attribute node.
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Reads optional attributes into the workbook. Each boolean flag is set only to true, and only
    /// when its value matches a specific string; other values leave it unchanged.
    /// </summary>
    private void ReadFileOptions(XmlTextReader reader)
    {
        if (reader.HasAttributes)
        {
            Workbook2 workbook = table.Parent.afos();
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("c35udA==", 17))
                {
                    // Parses the value as hexadecimal with the invariant culture, so "1F" gives
                    // 31. A non-hex value throws FormatException, and anything above FFFF throws
                    // OverflowException.
                    workbook.tcn(ushort.Parse(reader.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("Y353ZXg=", 17)
                    && reader.Value == RecordTableEnumerator.b("b3lxbH13", 17))
                {
                    workbook.tcn(true);
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("ZHl8ZQ==", 17)
                    && reader.Value == RecordTableEnumerator.b("b3lxbH13", 17))
                {
                    workbook.tcu(true);
                    continue;
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Uses the same validation and loop pattern as ReadSheetSettings, but only one kind of child,
    /// in the main namespace, is handled; it goes to ReadPartReferences and every other child is
    /// skipped.
    /// </summary>
    internal void ReadPageSettings(XmlTextReader reader)
    {
        InitializeNamespaces(reader);
        if (reader.IsEmptyElement)
            return;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("c35udA==", 1)
                    && ReferenceEquals(reader.NamespaceURI, mainNamespace))
                {
                    ReadPartReferences(reader);
                    continue;
                }

                reader.Skip();
                continue;
            }
            // MoveToContent can stop on the parent's end tag, so the loop stops there instead of
            // skipping past it.
            if (reader.NodeType == XmlNodeType.EndElement)
                break;
            reader.Skip();
        }
        // Applies activeIndex exactly as ReadSheetSettings does after its loop.
        table.Parent.afos().tch(activeIndex);
    }

    /// <summary>
    /// Reads optional protection attributes. The first setter runs only when the value matches a
    /// specific string, and the second only when the value differs from one.
    /// </summary>
    private void ReadProtectionAttributes(XmlTextReader reader)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 1))
                {
                    if (reader.Value == RecordTableEnumerator.b("", 1))
                        table.Parent.afok().zrm(true);
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("", 1))
                {
                    if (reader.Value != RecordTableEnumerator.b("", 1))
                        table.Parent.afok().zrm(Convert.ToUInt16(reader.Value, 16));
                    continue;
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Collects the recognized attributes into one CaptionSet and hands it to zrm. Attributes that
    /// are absent stay at whatever the CaptionSet constructor set.
    /// </summary>
    private void ReadCaptionAttributes(XmlTextReader reader)
    {
        if (reader.HasAttributes)
        {
            CaptionSet captions = new CaptionSet(false);
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("aWg=", 13))
                {
                    captions.Caption = reader.Value;
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("c25pZg==", 13))
                {
                    captions.Subtitle = reader.Value;
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("ZXY9IA==", 13))
                {
                    captions.Footer = reader.Value;
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("a2l4d28=", 13))
                {
                    captions.Header = reader.Value;
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("c2kh", 13))
                {
                    captions.Note = reader.Value;
                    continue;
                }
            }
            reader.MoveToElement();
            // Runs only when the element has attributes, so an attribute-less element sets no
            // CaptionSet at all.
            table.Parent.afok().zrm(captions);
        }
        reader.Skip();
    }

    /// <summary>
    /// For each matching child, takes its relationship-id attribute from the relationship namespace
    /// and resolves it through table.NameTable.
    /// </summary>
    private void ReadPartReferences(XmlTextReader reader)
    {
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (ReferenceEquals(reader.NamespaceURI, mainNamespace))
                    {
                        if (!(reader.LocalName == RecordTableEnumerator.b("cQ==", 13)))
                            reader.Skip();
                        else
                        {
                            FilterItem item = new FilterItem();
                            // GetAttribute returns null when the attribute is missing, and
                            // Hashtable.ContainsKey throws ArgumentNullException on a null key.
                            string relationId = reader.GetAttribute(RecordTableEnumerator.b("cQ==", 13), relationshipNamespace);
                            Hashtable parts = table.NameTable;
                            if (!parts.ContainsKey(relationId))
                            {
                                // An id that is not in the name table is a format error, and the
                                // message embeds the id.
                                throw new FormulaException(ErrorCode3.aart, RecordTableEnumerator.b("a3I=", 13) + relationId + RecordTableEnumerator.b("a3I=", 13));
                            }

                            PartInfo part = (PartInfo)parts[relationId];

                            item.anlp = part.absv;
                            // The resolved value is only queued in PendingItems here; using it is
                            // left to whatever processes that list.
                            table.PendingItems.Add(item);
                            reader.Skip();
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                    continue;
                }

                reader.Skip();
            }

            // Consumes the container's end tag so the caller's loop continues at the next sibling.
            reader.ReadEndElement();
            return;
        }
        // An empty container has no children, so Skip just moves past it.
        reader.Skip();
    }

    /// <summary>
    /// Works like ReadPartReferences, but checks ids against GetNameTable() and keeps the
    /// relationship id itself on the CellLink instead of a resolved value.
    /// </summary>
    private void ReadLinkReferences(XmlTextReader reader)
    {
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (ReferenceEquals(reader.NamespaceURI, mainNamespace))
                    {
                        if (!(reader.LocalName == RecordTableEnumerator.b("Zg==", 8)))
                            reader.Skip();
                        else
                        {
                            CellLink link = new CellLink();
                            // This attribute is read without a namespace. A missing one leaves
                            // asdd null.
                            link.asdd = reader.GetAttribute(RecordTableEnumerator.b("Zg==", 8));
                            string relationId = reader.GetAttribute(RecordTableEnumerator.b("Zg==", 8), relationshipNamespace);
                            Hashtable parts = table.GetNameTable();
                            if (!parts.ContainsKey(relationId))
                            {
                                throw new FormulaException(ErrorCode3.aart, RecordTableEnumerator.b("a3I=", 8) + relationId + RecordTableEnumerator.b("a3I=", 8));
                            }

                            link.asdf = relationId;
                            // Links are added to table.Items in document order.
                            table.Items.Add(link);
                            reader.Skip();
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                    continue;
                }

                reader.Skip();
            }

            reader.ReadEndElement();
            return;
        }
        reader.Skip();
    }

    /// <summary>
    /// Registers each sheet entry of the element as a worksheet and records its position, id and
    /// relationship id in the table.
    /// </summary>
    private void ReadSheets(XmlTextReader reader)
    {
        // Called before the empty-element check, so it runs even when there are no sheet entries.
        table.Parent.afos().teq();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Counts every matching child that has attributes, including ones of another type that are
        // not created. With three entries where the middle one has a different type, the sheets
        // are added with positions 0 and 2.
        int index = 0;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (!(reader.LocalName == RecordTableEnumerator.b("", 16))
                || !ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                reader.Skip();
                continue;
            }
            if (reader.HasAttributes)
            {
                string sheetName = null;
                string sheetId = null;
                string relationId = null;
                string sheetType = null;
                string state = null;
                while (reader.MoveToNextAttribute())
                {
                    // Plain attributes are matched only with an empty namespace. The relationship
                    // id is matched only in the atomized relationship namespace.
                    if (reader.LocalName == RecordTableEnumerator.b("", 16) && reader.NamespaceURI == "")
                    {
                        sheetName = reader.Value;
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("", 16) && reader.NamespaceURI == "")
                    {
                        CodeTranslator.anin(reader.Value);
                        sheetId = reader.Value;
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("", 16)
                        && ReferenceEquals(relationshipNamespace, reader.NamespaceURI))
                    {
                        relationId = reader.Value;
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("", 16) && reader.NamespaceURI == "")
                    {
                        sheetType = reader.Value;
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("", 16))
                    {
                        state = reader.Value;
                        continue;
                    }
                }

                // A missing type attribute counts as the default type. Entries of any other type
                // still advance index but create no worksheet.
                if (sheetType == null || sheetType == RecordTableEnumerator.b("", 16))
                {
                    // A sheet must have a non-empty name and an id, or a format error is thrown.
                    if (sheetName == null || sheetName.Length == 0 || sheetId == null)
                        throw new FormulaException(ErrorCode3.aart, RecordTableEnumerator.b("", 16));

                    Worksheet2 sheet = table.Parent.afos().tdj(table.Parent.afos().tdy());
                    sheet.lom(sheetName);
                    // Each sheet gets a new ShapeContext that holds the sheet's id.
                    sheet.lnd = new ShapeContext(sheet);
                    sheet.lnd.aypr = sheetId;
                    // A missing state leaves the sheet as tdj created it. Only the two recognized
                    // state values call lod, with different second arguments.
                    if (state != null)
                    {
                        if (state == RecordTableEnumerator.b("", 16))
                            sheet.lod(false, false);
                        else if (state == RecordTableEnumerator.b("", 16))
                            sheet.lod(false, true);
                    }
                    // relationId may still be null here when the entry has no relationship
                    // attribute.
                    table.AddEntry(sheet, index, sheetId, relationId);
                }
                reader.MoveToElement();
                index++;
            }
            reader.Skip();
        }
        // Runs once after all entries are read, so it sees the full set of worksheets.
        table.Parent.afos().tds().mez(table.Parent.afos().tdw());
        reader.ReadEndElement();
    }

    /// <summary>
    /// Copies attribute values into the HeaderFooter at afnv.hvy or into workbook setters. Flag
    /// attributes only ever set true, and only when the value matches a specific string.
    /// </summary>
    private void ReadHeaderFooterAttributes(XmlTextReader reader)
    {
        if (reader.HasAttributes)
        {
            HeaderFooter headerFooter = table.Parent.afnv.hvy;
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("eHx+bnd9eXF8cA==", 13))
                {
                    table.Parent.afos().tcu(reader.Value);
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("bXAhZ30=", 13))
                {
                    headerFooter.pgm = reader.Value;
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("bXAhfXU=", 13))
                {
                    headerFooter.pgn = reader.Value;
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("", 13)
                    && reader.Value == RecordTableEnumerator.b("b3lxbH13", 13))
                {
                    table.Parent.afos().tch(true);
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("bXAhdw==", 13)
                    && reader.Value == RecordTableEnumerator.b("b3lxbH13", 13))
                {
                    table.Parent.afos().tcj(true);
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("bXAhfXV9", 13))
                {
                    headerFooter.pgp = reader.Value;
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("", 13))
                {
                    headerFooter.pgq = reader.Value;
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("bXAhZ35kfg==", 13)
                    && reader.Value == RecordTableEnumerator.b("b3lxbH13", 13))
                {
                    table.Parent.afok().zra(true);
                    continue;
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Reads each view child's attributes. If there are several views, later ones overwrite values
    /// set by earlier ones.
    /// </summary>
    private void ReadViews(XmlTextReader reader)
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
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Stops on the parent's end tag so the ReadEndElement below consumes it.
                if (reader.NodeType == XmlNodeType.EndElement)
                    break;
                reader.Skip();
                continue;
            }
            if (!(reader.LocalName == RecordTableEnumerator.b("", 15))
                || !ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                reader.Skip();
                continue;
            }
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    // Only attributes without a namespace are considered.
                    if (reader.NamespaceURI != "")
                        continue;
                    if (reader.LocalName == RecordTableEnumerator.b("YX91fw==", 15))
                    {
                        // Stored instead of applied at once; the entry point passes it to tch
                        // after the loop.
                        activeIndex = CodeTranslator.anin(reader.Value);
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("eHx8", 15))
                    {
                        table.Parent.afos().tct(CodeTranslator.anin(reader.Value));
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("dnI=", 15)
                        && reader.Value == RecordTableEnumerator.b("b3lxbH13", 15))
                    {
                        // Several attributes call the same setter with a constant. Whichever of
                        // them appears later in the element decides the final value.
                        table.Parent.afok().zsb(false);
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("", 15)
                        && reader.Value == RecordTableEnumerator.b("", 15))
                    {
                        table.Parent.afok().zsb(false);
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("bmZ5cGdvcQ==", 15)
                        && reader.Value == RecordTableEnumerator.b("b3lxbH13", 15))
                    {
                        table.Parent.afok().zrz(false);
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("dA==", 15)
                        && reader.Value == RecordTableEnumerator.b("b3lxbH13", 15))
                    {
                        table.Parent.afok().zsa(true);
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("bW8=", 15)
                        && (reader.Value == RecordTableEnumerator.b("b3lxbH13", 15)
                            || reader.Value == RecordTableEnumerator.b("", 15)))
                    {
                        table.Parent.afok().zrs(true);
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("d3c=", 15))
                    {
                        table.Parent.afok().zrb(CodeTranslator.anin(reader.Value));
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("Yn9maw==", 15))
                    {
                        table.Parent.afok().zrs(CodeTranslator.anin(reader.Value));
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("aw==", 15))
                    {
                        table.Parent.afok().zra(CodeTranslator.anin(reader.Value));
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("YW5rdG92", 15))
                    {
                        table.Parent.afok().zrj(CodeTranslator.anin(reader.Value));
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("", 15))
                    {
                        table.Parent.afok().zrz(CodeTranslator.anin(reader.Value));
                        continue;
                    }
                }
                reader.MoveToElement();
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Each child yields a name, optional scope, hidden flag, extra attributes and a formula from
    /// its text. Two special names, when scoped to a registered sheet, are applied to that sheet.
    /// Every other name becomes a workbook defined name.
    /// </summary>
    private void ReadDefinedNames(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        Workbook2 workbook = table.Parent.afos();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (!(reader.LocalName == RecordTableEnumerator.b("", 5))
                || !ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                reader.Skip();
                continue;
            }

            // -1 means no sheet scope. It is replaced only if the scope attribute is present.
            int sheetIndex = -1;
            bool hidden = false;
            string name = null;
            string formula = null;
            string label = null;
            string key = null;
            string tag = null;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == RecordTableEnumerator.b("cQ==", 5) && reader.NamespaceURI == "")
                    {
                        name = reader.Value;
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("", 5) && reader.NamespaceURI == "")
                    {
                        sheetIndex = CodeTranslator.anin(reader.Value);
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("aW9m", 5) && reader.NamespaceURI == "")
                    {
                        hidden = reader.Value == RecordTableEnumerator.b("b3lxbH13", 5);
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("amQ=", 5))
                    {
                        label = reader.Value;
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("YWdr", 5))
                    {
                        key = reader.Value;
                        continue;
                    }
                    if (reader.LocalName == RecordTableEnumerator.b("bX8=", 5))
                    {
                        tag = reader.Value;
                        continue;
                    }
                }
                reader.MoveToElement();
            }

            // ReadString returns the text content and stops on the child's end tag, which the Read
            // at the end of the loop then steps over.
            formula = reader.ReadString();
            if (name == null || formula == null)
                throw new FormulaException(ErrorCode3.aart, RecordTableEnumerator.b("bn52", 5));

            string upperName = name.ToUpper();
            // The check uses the upper-cased name, so case does not matter. When it matches, the
            // first six characters are removed and upperName is recomputed from the shortened
            // name.
            bool isBuiltIn = upperName.StartsWith(RecordTableEnumerator.b("QlNIRUVU", 5));
            if (isBuiltIn)
            {
                name = name.Substring(6);
                upperName = name.ToUpper();
            }

            // Taken only when the scope refers to a sheet registered in EntryTable. A special name
            // with an unregistered or missing scope falls through to the generic path below.
            if (upperName.Equals(RecordTableEnumerator.b("", 5).ToUpper())
                && table.EntryTable.ContainsKey(sheetIndex))
            {
                // The formula is ignored when it contains this text anywhere, compared
                // upper-cased.
                if (formula.ToUpper().IndexOf(RecordTableEnumerator.b("", 5)) == -1)
                {
                    Worksheet2 sheet = table.GetRecord(sheetIndex);
                    // With no '!' the formula has no sheet qualifier and is applied after
                    // stripping. With one, it is applied only if its qualifier matches this
                    // sheet's name, compared plainly or after the replacement.
                    int separator = formula.IndexOf('!');
                    if (separator == -1)
                    {
                        formula = StripSheetNames(formula);
                        sheet.lpz().wgx(formula);
                    }
                    else
                    {
                        string prefix = formula.Substring(0, separator);
                        if (prefix.Equals(RecordTableEnumerator.b("", 5) + sheet.loo() + RecordTableEnumerator.b("", 5))
                            || prefix.Replace(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5))
                                .Equals(RecordTableEnumerator.b("", 5) + sheet.loo() + RecordTableEnumerator.b("", 5)))
                        {
                            formula = StripSheetNames(formula);
                            sheet.lpz().wgx(formula);
                        }
                    }
                }
            }
            else if (upperName.Equals(RecordTableEnumerator.b("", 5).ToUpper())
                && table.EntryTable.ContainsKey(sheetIndex))
            {
                if (formula.ToUpper().IndexOf(RecordTableEnumerator.b("", 5)) == -1)
                {
                    Worksheet2 sheet = table.GetRecord(sheetIndex);
                    // A comma separates two references. The part before it goes to whc and the
                    // part after it to whe. For example, "S!$A:$B,S!$1:$2" passes "$A:$B" to whc
                    // and "$1:$2" to whe.
                    int comma = formula.IndexOf(',');
                    if (comma == -1)
                    {
                        // LastIndexOf returns -1 when there is no '!', so the +1 keeps the whole
                        // string.
                        string range = formula.Substring(formula.LastIndexOf('!') + 1);
                        // A rows-only reference such as "$1:$3" is kind 1 and goes to whe. A
                        // columns-only one such as "$A:$C" is kind 2 and goes to whc. Anything
                        // else is kind 0 and is dropped.
                        switch (GetReferenceKind(range))
                        {
                            case 1:
                                sheet.lpz().whe(range);
                                break;
                            case 2:
                                sheet.lpz().whc(range);
                                break;
                        }
                    }
                    else
                    {
                        string part = formula.Substring(0, comma);
                        int start = part.LastIndexOf('!') + 1;
                        sheet.lpz().whc(part.Substring(start));
                        part = formula.Substring(comma + 1);
                        start = part.LastIndexOf('!') + 1;
                        sheet.lpz().whe(part.Substring(start));
                    }
                }
            }
            else
            {
                // The scope from the XML is a position in the sheet list; it is converted to the
                // value lqs() returns for the registered record before the name is added.
                if (sheetIndex != -1)
                    sheetIndex = table.GetRecord(sheetIndex).lqs();
                // qqj(sheetIndex, name) returns an index, and the overload with one argument then
                // returns the CellReference4 stored there.
                int nameIndex = workbook.tcs().qqj(sheetIndex, name);
                CellReference4 definedName = workbook.tcs().qqj(nameIndex);
                definedName.aafg(tag);
                if (isBuiltIn)
                    definedName.aafj(upperName);
                // The formula is stored with a fixed string placed in front of it.
                definedName.aaet = RecordTableEnumerator.b("", 5) + formula;
                definedName.aaex(hidden);
                // A NamePair is created only when at least one of the two attributes was present.
                // The other one may stay null.
                if (label != null || key != null)
                {
                    definedName.aaeg = new NamePair();
                    definedName.aaeg.key = key;
                    definedName.aaeg.label = label;
                }
            }

            // Moves past the end tag where ReadString left the reader.
            reader.Read();
        }
        // Called once after every defined name has been added.
        workbook.tcs().qqi(false);
        reader.ReadEndElement();
    }

    /// <summary>
    /// Removes sheet qualifiers by keeping only the text after the last '!' in each reference. For
    /// example, "Sheet1!$A$1:$B$2" becomes "$A$1:$B$2".
    /// </summary>
    private string StripSheetNames(string formula)
    {
        int separator;
        if (formula.IndexOf(',') == -1)
        {
            separator = formula.LastIndexOf('!');
            return formula.Substring(separator + 1);
        }

        // When amju returns null, the code falls back to the single-reference handling. Otherwise
        // each element is stripped on its own and the results are joined with commas, so
        // ["S!$A$1","S!$C$3"] becomes "$A$1,$C$3".
        string[] parts = ValueConverter.amju(formula);
        if (parts == null)
        {
            separator = formula.LastIndexOf('!');
            return formula.Substring(separator + 1);
        }
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < parts.Length; i++)
        {
            separator = parts[i].LastIndexOf('!');
            builder.Append(parts[i].Substring(separator + 1));
            if (i != parts.Length - 1)
                builder.Append(',');
        }

        return builder.ToString();
    }

    /// <summary>
    /// Ignores '$' and ':' and returns 1 when only digits remain and 2 when only letters remain. It
    /// returns 0 for mixed text such as "A1", for any other character, and for an empty string.
    /// char.IsLetter also accepts non-ASCII letters.
    /// </summary>
    private int GetReferenceKind(string range)
    {
        bool hasDigit = false;
        bool hasLetter = false;
        for (int i = 0; i < range.Length; i++)
        {
            char ch = range[i];
            if (ch == '$' || ch == ':')
                continue;
            if (char.IsDigit(ch))
                hasDigit = true;
            else if (char.IsLetter(ch))
                hasLetter = true;
            else
                return 0;
        }

        if (hasDigit)
            return hasLetter ? 0 : 1;
        return hasLetter ? 2 : 0;
    }

    /// <summary>
    /// Must run before the entry points compare any namespace by reference. It is called on every
    /// entry, so one instance can read parts from different readers.
    /// </summary>
    private void InitializeNamespaces(XmlTextReader reader)
    {
        // With whitespace suppressed, MoveToContent and the reading loops do not meet
        // whitespace-only text nodes between elements.
        reader.WhitespaceHandling = WhitespaceHandling.None;
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        // The root namespace must pass angv, or a format error naming the namespace is thrown.
        if (!CodeTranslator.angv(namespaceUri))
            throw new FormulaException(ErrorCode3.aart, RecordTableEnumerator.b("", 17) + namespaceUri);
        // The root must be an element with the expected local name. Otherwise a format error is
        // thrown.
        if (reader.NodeType != XmlNodeType.Element
            || reader.LocalName != RecordTableEnumerator.b("", 17))
            throw new FormulaException(ErrorCode3.aart, RecordTableEnumerator.b("d2ByfX9ueXE=", 17));

        XmlNameTable nameTable = reader.NameTable;
        // XmlNameTable.Add returns the stored instance for an equal string, and the reader returns
        // those same instances for NamespaceURI. That is what makes the ReferenceEquals checks
        // elsewhere succeed.
        mainNamespace = nameTable.Add(namespaceUri);
        relationshipNamespace = nameTable.Add(RecordTableEnumerator.b("c290", 17));
    }
}
