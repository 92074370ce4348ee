/*
 * Reads style and sheet-list elements from an XmlTextReader into format and pivot-field objects.
 * ReadStylesheetEntries walks the style children of a cell's element and hands those without a
 * count attribute to ReadStyleDetails. ReadStyleEntry builds one CellFormat from "-2" flag
 * attributes and its border-color children, and ReadSheetList forwards alias children to
 * ReadWorksheet. Every method here starts on its element and returns with the reader past that
 * element's end, through Skip or ReadEndElement, so the caller's child loop keeps advancing.
 */
using System.Collections;

internal partial class SheetXmlReader2
{
    private void ReadStyleEntry(System.Xml.XmlTextReader reader, CellFormat2 format)
    {
        // The new format is appended to format.aonw before any attribute is read, so it stays in
        // that list even if parsing throws partway through.
        CellFormat cf = new CellFormat();
        format.aonw.Add(cf);
        // Starts the packed flag word at 1. The attributes below may then set further flags or
        // call SetStyled(false).
        cf.UnpackFlags((ushort) 1);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Only attributes with no namespace prefix are considered. For XmlTextReader such
                // attributes report an empty NamespaceURI, so prefixed attributes are ignored.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                switch (reader.LocalName)
                {
                    case "color-index":
                    {
                        // The attribute text is parsed by anht and narrowed to ushort before being
                        // stored.
                        cf.SetValue((ushort) ValueFormatter.anht(reader.Value));
                        // Any value other than 0xfffe is looked up in the primary records and
                        // mapped by layout mode: Left gives 1, Center gives 2 and Right gives 4.
                        // Other modes leave the alignment unset, and 0xfffe itself gives 8.
                        if (cf.Value() != 0xfffe)
                        {
                            PivotField2 record = context2.PrimaryRecords().aqsu(cf.Value());
                            if (record.qmh == LayoutMode.Left)
                            {
                                cf.SetHorizontalAlign((byte) 1);
                            }
                            else if (record.qmh == LayoutMode.Center)
                            {
                                cf.SetHorizontalAlign((byte) 2);
                            }
                            else if (record.qmh == LayoutMode.Right)
                            {
                                cf.SetHorizontalAlign((byte) 4);
                            }
                        }
                        else
                        {
                            cf.SetHorizontalAlign((byte) 8);
                        }
                        break;
                    }
                    case "font-name":
                    {
                        // Each case below only reacts to the exact value "-2", which sets one
                        // flag. Any other value, or an attribute name not listed, leaves the
                        // format unchanged.
                        if (reader.Value == "-2")
                        {
                            cf.HasShrink = true;
                        }
                        break;
                    }
                    case "italic":
                    {
                        if (reader.Value == "-2")
                        {
                            cf.HasWrap = true;
                        }
                        break;
                    }
                    case "underline":
                    {
                        if (reader.Value == "-2")
                        {
                            cf.HasNumberFormat = true;
                        }
                        break;
                    }
                    case "outline":
                    {
                        if (reader.Value == "-2")
                        {
                            cf.HasDecimal = true;
                        }
                        break;
                    }
                    case "indent":
                    {
                        if (reader.Value == "-2")
                        {
                            cf.HasRotation = true;
                        }
                        break;
                    }
                    case "strikethrough":
                    {
                        if (reader.Value == "-2")
                        {
                            cf.HasIndent = true;
                        }
                        break;
                    }
                    case "format":
                    {
                        if (reader.Value == "-2")
                        {
                            cf.HasProtection = true;
                        }
                        break;
                    }
                    case "name":
                    {
                        if (reader.Value == "-2")
                        {
                            cf.HasPattern = true;
                        }
                        break;
                    }
                    case "bold":
                    {
                        if (reader.Value == "-2")
                        {
                            cf.HasStyleId = true;
                        }
                        break;
                    }
                    case "number-format":
                    {
                        if (reader.Value == "-2")
                        {
                            cf.HasFont = true;
                        }
                        break;
                    }
                    case "shadow":
                    {
                        if (reader.Value == "-2")
                        {
                            cf.HasMerge = true;
                        }
                        break;
                    }
                    case "color":
                    {
                        if (reader.Value == "-2")
                        {
                            cf.HasColor = true;
                        }
                        break;
                    }
                    case "text":
                    {
                        if (reader.Value == "-2")
                        {
                            cf.SetStyled(false);
                        }
                        break;
                    }
                }
            }
            // Returns the reader from the last attribute to the element, which IsEmptyElement,
            // Read and Skip below need.
            reader.MoveToElement();
        }
        // If the flags read back as zero after the attributes, the word is restored to 1, the same
        // starting value set at the top.
        if (cf.PackedFlags() == 0)
        {
            cf.UnpackFlags((ushort) 1);
        }
        // A self-closing element has no children, and Skip moves past it in one step.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // The namespace test compares references, not text. It only matches when
            // MainNamespaceUri is the same atomized string instance the reader returns from its
            // name table; otherwise every child is skipped.
            if (!object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "border-color" && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string color = reader.GetAttribute("color");
                // Extras is created only when the first border-color child appears, so it stays
                // null for formats with none. The colors are added in document order.
                if (cf.Extras == null)
                {
                    cf.Extras = new ArrayList();
                }
                cf.Extras.Add(ValueFormatter.anhs(color));
                // Skipping the whole child keeps the loop on sibling nodes, so it stops at this
                // element's own end tag.
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the closing tag, leaving the reader after this element for the caller.
        reader.ReadEndElement();
    }

    private void ReadStyleDetails(System.Xml.XmlTextReader reader, PivotField2 cell)
    {
        // The CellRef is registered with cell.qmr() through qlt before its attributes are read;
        // the values below are set on that registered object.
        CellRef cf = new CellRef(cell.qmr());
        cell.qmr().qlt(cf);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                // Unrecognized attribute names fall through every branch and are ignored.
                if (reader.LocalName == "xf")
                {
                    string str = reader.Value;
                    cf.ofh(ValueFormatter.anhs(str));
                }
                else if (reader.LocalName == "color")
                {
                    cf.oey = reader.Value;
                }
                else if (reader.LocalName == "background")
                {
                    // Only "-2" counts as true here; any other text, including an empty value,
                    // passes false to ofh.
                    if (reader.Value == "-2")
                    {
                        cf.ofh(true);
                    }
                    else
                    {
                        cf.ofh(false);
                    }
                }
                else if (reader.LocalName == "pattern-color")
                {
                    // Any value except "none" passes true to off.
                    if (reader.Value == "none")
                    {
                        cf.off(false);
                    }
                    else
                    {
                        cf.off(true);
                    }
                }
                else if (reader.LocalName == "background-type")
                {
                    // Only the exact text "distributed" gives true; the comparison is
                    // case-sensitive.
                    if (reader.Value == "distributed")
                    {
                        cf.ofm(true);
                    }
                    else
                    {
                        cf.ofm(false);
                    }
                }
                else if (reader.LocalName == "alignment")
                {
                    if (reader.Value == "center")
                    {
                        cf.ofk(true);
                    }
                    else
                    {
                        cf.ofk(false);
                    }
                }
                else if (reader.LocalName == "local-name")
                {
                    // Unless the value is "none", it is parsed by aniw and passed to cell.qmt with
                    // true, the same call ReadStylesheetEntries makes for a nonzero count.
                    if (reader.Value != "none")
                    {
                        cell.qmt(ValueFormatter.aniw(reader.Value), true);
                    }
                }
                else if (reader.LocalName == "right")
                {
                    // The right, pattern and font values are each parsed by anjv into their own
                    // field.
                    cf.ofb = ValueFormatter.anjv(reader.Value);
                }
                else if (reader.LocalName == "pattern")
                {
                    cf.ofc = ValueFormatter.anjv(reader.Value);
                }
                else if (reader.LocalName == "font")
                {
                    cf.ofd = ValueFormatter.anjv(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        // No children are read, so Skip moves past the element and anything nested in it.
        reader.Skip();
    }

    private void ReadStylesheetEntries(System.Xml.XmlTextReader reader, PivotField2 cell)
    {
        // An empty element has no style children; it is skipped and nothing is recorded for the
        // cell.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (!object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri))
            {
                reader.Skip();
                continue;
            }
            // Non-style children in the main namespace are skipped without being read.
            if (reader.LocalName != "style" || reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // A style with no count attribute is read in full by ReadStyleDetails. That method
            // already skips the element, so the loop continues without a second Skip.
            if (reader.GetAttribute("count") == null)
            {
                this.ReadStyleDetails(reader, cell);
                continue;
            }
            // With count="3" this calls qmt(aniw("3"), true). With count="0" nothing is recorded,
            // and both cases fall through to the Skip below.
            if (reader.GetAttribute("count") != "0")
            {
                cell.qmt(ValueFormatter.aniw(reader.GetAttribute("count")), true);
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    private void ReadSheetList(System.Xml.XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Unlike the other loops here, this one applies no namespace check, so an alias
            // element in any namespace is passed to ReadWorksheet.
            if (reader.LocalName == "alias" && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                // The loop relies on ReadWorksheet leaving the reader after the alias element's
                // end; if it did not, the same node would be seen again.
                this.ReadWorksheet(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadRelationship(System.Xml.XmlTextReader reader)
    {
        ChartPicture obj1 = new ChartPicture();
        obj1.pff = reader.GetAttribute("name");
        obj1.pfg = reader.GetAttribute("alias");
        obj1.pfe = this.relationId;
        // Skip leaves the reader after this element and any nested content, as the callers' loops
        // require.
        reader.Skip();
    }
}
