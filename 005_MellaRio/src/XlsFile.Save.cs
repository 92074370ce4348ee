/*
 * Parses XML elements into CellFormat2 objects. ReadCollectionFormat builds a format, appends it
 * to a collection's list and fills it from the element's attributes; ReadAnnotationFormat does the
 * same but attaches the format to an Annotation. Each one maps every unprefixed attribute name to
 * a case number through a static dictionary built on first use, and then sets format fields or
 * calls format methods for that case. Both then walk the child elements and hand a Colors child in
 * the main namespace to ReadStyleEntries, which passes each Color child on to ReadStyleEntry. Each
 * reader method expects to start on its element's start tag and leaves the reader just past that
 * element's end.
 */
using System.Collections.Generic;
using System.Xml;

internal partial class SheetXmlReader2
{
    /// <summary>
    /// Reads one element into a new CellFormat2. The reader must be on the element's start tag, and
    /// when the method returns it is on the node after the matching end tag, or after the element
    /// itself if it has no content.
    /// </summary>
    private void ReadCollectionFormat(XmlTextReader reader, CellFormatCollection2 formats)
    {
        CellFormat2 format = new CellFormat2();
        // The format is added to the list before any attribute is read, so it keeps its position
        // in the list even if a later step throws. Its index is the order in which these elements
        // were read.
        formats.adkw.Add(format);

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Only attributes with no namespace are used, so a prefixed attribute with a known
                // local name is ignored.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }

                string name = reader.LocalName;
                if (name == null)
                {
                    continue;
                }

                // The table is built on the first call and kept in a static field, so later calls
                // and other instances reuse it. Its case numbers must match the switch below.
                if (LookupTables2.bcbu == null)
                {
                    LookupTables2.bcbu = new Dictionary<string, int>(11)
                    {
                        {"border", 0},
                        {"font", 1},
                        {"gradient", 2},
                        {"idElement", 3},
                        {"numFmt", 4},
                        {"patternFill", 5},
                        {"pen", 6},
                        {"shape", 7},
                        {"shadow", 8},
                        {"shapeStyle", 9},
                        {"xf", 10},
                    };
                }

                int index;
                // An attribute name missing from the table is skipped and leaves the format
                // unchanged.
                if (!LookupTables2.bcbu.TryGetValue(name, out index))
                {
                    continue;
                }

                switch (index)
                {
                    case 0:
                        // Only the exact string "true" counts as true. "True", "1" or an empty
                        // value all take the false branch.
                        if (reader.Value == "true")
                        {
                            format.aooi(true);
                        }
                        else
                        {
                            format.aooi(false);
                        }
                        break;
                    case 1:
                        // Any number returned by anhu is narrowed to a byte. In an unchecked
                        // context 256 becomes 0 and 300 becomes 44.
                        format.aons = (byte)(ValueFormatter.anhu(reader.Value));
                        break;
                    case 2:
                        // Each of the four recognised values passes a different single-bit number
                        // (1, 2, 4 or 8) to the byte overload of aooe. Any other value leaves the
                        // format unchanged.
                        if (reader.Value == "top")
                        {
                            format.aooe((byte)2);
                        }
                        else if (reader.Value == "bottom")
                        {
                            format.aooe((byte)4);
                        }
                        else if (reader.Value == "left")
                        {
                            format.aooe((byte)1);
                        }
                        else if (reader.Value == "right")
                        {
                            format.aooe((byte)8);
                        }
                        break;
                    case 3:
                        if (reader.Value == "true")
                        {
                            format.aoob = true;
                        }
                        else
                        {
                            format.aoob = false;
                        }
                        break;
                    case 4:
                        if (reader.Value == "true")
                        {
                            format.aood(true);
                        }
                        else
                        {
                            format.aood(false);
                        }
                        break;
                    case 5:
                        format.aont = (byte)(ValueFormatter.anhu(reader.Value));
                        break;
                    case 6:
                        if (reader.Value == "true")
                        {
                            format.aooe(true);
                        }
                        else
                        {
                            format.aooe(false);
                        }
                        break;
                    case 7:
                        if (reader.Value == "true")
                        {
                            format.aoog(true);
                        }
                        else
                        {
                            format.aoog(false);
                        }
                        break;
                    case 8:
                        if (reader.Value == "true")
                        {
                            format.aoof(true);
                        }
                        else
                        {
                            format.aoof(false);
                        }
                        break;
                    case 9:
                        // angi turns the text into four components, and each is cast to a byte and
                        // stored in its own field. aook(true) is then called once all four are
                        // set.
                        CellRange4 color = ValueFormatter.angi(reader.Value);
                        format.aonx = (byte)color.aedv;
                        format.aony = (byte)color.aedw;
                        format.aonz = (byte)color.aedx;
                        format.aooa = (byte)color.aedy;
                        format.aook(true);
                        break;
                    case 10:
                        // Seven exact strings map to numbers 0 to 6. Matching is case-sensitive,
                        // and an unrecognised value calls nothing.
                        if (reader.Value == "centerContinuous")
                        {
                            format.aoog((byte)6);
                        }
                        else if (reader.Value == "justify")
                        {
                            format.aoog((byte)5);
                        }
                        else if (reader.Value == "fill")
                        {
                            format.aoog((byte)4);
                        }
                        else if (reader.Value == "right")
                        {
                            format.aoog((byte)3);
                        }
                        else if (reader.Value == "center")
                        {
                            format.aoog((byte)2);
                        }
                        else if (reader.Value == "left")
                        {
                            format.aoog((byte)1);
                        }
                        else if (reader.Value == "general")
                        {
                            format.aoog((byte)0);
                        }
                        break;
                }
            }

            // This returns the reader from the last attribute to the element node. Without it,
            // IsEmptyElement and Read below would act on an attribute node rather than on the
            // element.
            reader.MoveToElement();
        }

        // For a self-closing element there are no children and no end tag to consume, so Skip
        // moves past it and the method ends early.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Read steps off the start tag onto the first child node. The loop then runs until the
        // parent's end tag is current.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent skips whitespace, comments and processing instructions, so the checks
            // below see an element or the end tag.
            reader.MoveToContent();
            // The namespace is compared by reference, so it matches only if the reader's string is
            // the same instance as MainNamespaceUri. An equal but separate string would fail and
            // the child would be skipped.
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri)
                && reader.LocalName == "Colors")
            {
                ReadStyleEntries(reader, format);
            }
            else
            {
                // Skip steps over the whole subtree of any other child, so nested content never
                // reaches this loop's checks.
                reader.Skip();
            }
        }

        // ReadEndElement consumes the parent's end tag and leaves the reader on the next node, as
        // the calling code expects.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Walks the children of a Colors element and sends each Color element to ReadStyleEntry with
    /// the same format. The reader is on the Colors start tag at entry and is past its end, or past
    /// the self-closing tag, at exit.
    /// </summary>
    private void ReadStyleEntries(XmlTextReader reader, CellFormat2 format)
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
            // Color children are matched by local name alone, with no namespace check, unlike the
            // Colors check in the callers.
            if (reader.LocalName == "Color" && reader.NodeType == XmlNodeType.Element)
            {
                ReadStyleEntry(reader, format);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Follows the same steps as ReadCollectionFormat, but stores the new format on the annotation
    /// instead of adding it to a list, and uses its own name table.
    /// </summary>
    private void ReadAnnotationFormat(XmlTextReader reader, Annotation annotation)
    {
        CellFormat2 format = new CellFormat2();
        // The format is attached before parsing, so the annotation holds it even if reading the
        // attributes fails part way.
        annotation.afqa = format;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }

                string name = reader.LocalName;
                if (name == null)
                {
                    continue;
                }

                // This second static table has its own names. Its case numbers pick the same
                // actions as in ReadCollectionFormat, so the attribute names differ but the
                // effects do not.
                if (LookupTables2.bcbv == null)
                {
                    LookupTables2.bcbv = new Dictionary<string, int>(11)
                    {
                        {"border", 0},
                        {"cf", 1},
                        {"colors", 2},
                        {"font", 3},
                        {"numFmt", 4},
                        {"prot", 5},
                        {"protection", 6},
                        {"rules", 7},
                        {"sp", 8},
                        {"spPr", 9},
                        {"style", 10}
                    };
                }

                int index;
                // Names absent from this table, including several that the other table accepts,
                // are skipped here.
                if (!LookupTables2.bcbv.TryGetValue(name, out index))
                {
                    continue;
                }

                switch (index)
                {
                    case 0:
                        if (reader.Value == "true")
                        {
                            format.aooi(true);
                        }
                        else
                        {
                            format.aooi(false);
                        }
                        break;
                    case 1:
                        format.aons = (byte)(ValueFormatter.anhu(reader.Value));
                        break;
                    case 2:
                        if (reader.Value == "top")
                        {
                            format.aooe((byte)2);
                        }
                        else if (reader.Value == "bottom")
                        {
                            format.aooe((byte)4);
                        }
                        else if (reader.Value == "left")
                        {
                            format.aooe((byte)1);
                        }
                        else if (reader.Value == "right")
                        {
                            format.aooe((byte)8);
                        }
                        break;
                    case 3:
                        if (reader.Value == "true")
                        {
                            format.aoob = true;
                        }
                        else
                        {
                            format.aoob = false;
                        }
                        break;
                    case 4:
                        if (reader.Value == "true")
                        {
                            format.aood(true);
                        }
                        else
                        {
                            format.aood(false);
                        }
                        break;
                    case 5:
                        format.aont = (byte)(ValueFormatter.anhu(reader.Value));
                        break;
                    case 6:
                        if (reader.Value == "true")
                        {
                            format.aooe(true);
                        }
                        else
                        {
                            format.aooe(false);
                        }
                        break;
                    case 7:
                        if (reader.Value == "true")
                        {
                            format.aoog(true);
                        }
                        else
                        {
                            format.aoog(false);
                        }
                        break;
                    case 8:
                        if (reader.Value == "true")
                        {
                            format.aoof(true);
                        }
                        else
                        {
                            format.aoof(false);
                        }
                        break;
                    case 9:
                        CellRange4 color = ValueFormatter.angi(reader.Value);
                        format.aonx = (byte)color.aedv;
                        format.aony = (byte)color.aedw;
                        format.aonz = (byte)color.aedx;
                        format.aooa = (byte)color.aedy;
                        format.aook(true);
                        break;
                    // Only four strings are recognised here (numbers 6 down to 3). "center",
                    // "left", "general" and any other value call nothing, so aoog keeps whatever
                    // the new format already holds.
                    case 10:
                        if (reader.Value == "centerContinuous")
                        {
                            format.aoog((byte)6);
                        }
                        else if (reader.Value == "justify")
                        {
                            format.aoog((byte)5);
                        }
                        else if (reader.Value == "fill")
                        {
                            format.aoog((byte)4);
                        }
                        else if (reader.Value == "right")
                        {
                            format.aoog((byte)3);
                        }
                        break;
                }
            }

            // Returns to the element node so the emptiness test and child walk below apply to the
            // element.
            reader.MoveToElement();
        }

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The reference comparison on the namespace works the same way as in
            // ReadCollectionFormat, and the child must be named exactly "Colors".
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri)
                && reader.LocalName == "Colors")
            {
                ReadStyleEntries(reader, format);
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes the annotation element's end tag, so the caller continues from the following
        // node.
        reader.ReadEndElement();
    }
}
