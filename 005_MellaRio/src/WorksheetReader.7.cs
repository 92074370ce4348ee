/*
 * Pull-parses nested worksheet XML with an XmlTextReader, one private reader per element kind, and
 * pushes what it finds into a RowInfo or into objects reached through it. Every reader follows the
 * same pattern: handle a self-closing element, step inside, loop until the matching end tag,
 * dispatch on LocalName, Skip anything unrecognised, then ReadEndElement so the caller resumes
 * just after the element. ReadChildElements hands each col to ReadStyleRecord, and
 * ReadFormulaElement feeds rFont and rPr children through ReadStringArray, which relies on
 * ReadReference to build a four-slot string array.
 */
using System;
using System.Xml;

internal partial class WorksheetReader
{
    /// <summary>
    /// Each comment child's text is turned into an AreaHolder through the context chain and added
    /// to the row, so three comment children add three areas in document order.
    /// </summary>
    private void ReadElementValue(XmlTextReader reader, RowInfo row)
    {
        // A self-closing element has no end tag, so Skip is the only way past it; calling Read
        // would step into the parent's following siblings instead.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent jumps over whitespace and comments, and Skip on a non-element advances
            // one node, which keeps the loop moving toward the end tag.
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "comment")
                {
                    string text = reader.ReadElementString();
                    AreaHolder area = this.context.pqu().jsj().adza(text);
                    row.ariq(area);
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
        // Consuming the closing tag leaves the caller positioned on the next sibling.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Only col children are read; any other child is skipped together with its whole subtree.
    /// </summary>
    private void ReadChildElements(XmlTextReader reader, RowInfo row)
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
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "col")
                {
                    ReadStyleRecord(reader, row);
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
    /// The border starts as the default BorderSpec, and each dxf child overwrites it, so only the
    /// last dxf decides what is stored.
    /// </summary>
    private void ReadStyleRecord(XmlTextReader reader, RowInfo row)
    {
        BorderSpec border = default(BorderSpec);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "dxf")
                {
                    border = ElementReader.ReadFormula(reader, new ParseOptions());
                    // The parsed border is stored on the row's view settings only when fnj() is
                    // false and the view mode is PageLayout; in any other mode the dxf is parsed
                    // and then dropped.
                    if (!border.fnj() && row.arit().muj().ayce() == ViewMode.PageLayout)
                    {
                        row.arit().muj().aycf().arha = border;
                    }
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

    private void ReadStyleFlags(XmlTextReader reader, RowInfo row)
    {
        // The StyleFlags object is created before the empty-element check, so even a self-closing
        // element leaves the holder with a fresh flags object.
        ItemHolder holder = row.arit().muj().aycl();
        if (holder.adqj() == null)
        {
            holder.adqj(new StyleFlags());
        }
        StyleFlags flags = holder.adqj();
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
                reader.Skip();
            }
            else if (reader.LocalName == "left")
            {
                // These branches do not call Skip, so ReadAttributeText must move the reader past
                // the element, or the loop would not advance.
                string text = ReadAttributeText(reader);
                if (text != null)
                {
                    flags.fqi(ValueConverter.akpc(text));
                }
            }
            else if (reader.LocalName == "horizontal")
            {
                string text = ReadAttributeText(reader);
                if (text != null)
                {
                    flags.fqi(ValueConverter.ParseDouble(text));
                }
            }
            else if (reader.LocalName == "vertical")
            {
                string text = ReadAttributeText(reader);
                // The comparison is against the literal "0": "1", "true" and a null text all give
                // true, and only "0" gives false.
                flags.fqi(text != "0");
            }
            else if (reader.LocalName == "diagonal")
            {
                string text = ReadAttributeText(reader);
                flags.fqp(text != "0");
            }
            else if (reader.LocalName == "diagonalDown")
            {
                string text = ReadAttributeText(reader);
                flags.fqn(text != "0");
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// The starting builder is arjh() when arkr() is non-null and arkq() otherwise. A later fill
    /// child can switch it, so which builder receives each setting depends on where that setting
    /// appears relative to fill.
    /// </summary>
    private void ReadFormulaElement(XmlTextReader reader, RowInfo row)
    {
        FormulaBuilder builder = null;
        if (row.arkr() != null)
        {
            builder = row.arjh();
        }
        else
        {
            builder = row.arkq();
        }
        // There is no self-closing check here, so the reader must already be on a start tag that
        // has content.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == "fill")
            {
                string kind = ReadAttributeText(reader);
                // Example: a fill value of "gradientFill" selects arkq(); any other value,
                // including null, selects arjh().
                if (kind == "gradientFill")
                {
                    builder = row.arkq();
                }
                else
                {
                    builder = row.arjh();
                }
            }
            else if (reader.LocalName == "vertAlign")
            {
                string text = ReadAttributeText(reader);
                if (text != null)
                {
                    builder.aoil(ValueConverter.aknq(text));
                }
            }
            else if (reader.LocalName == "sz")
            {
                string text = ReadAttributeText(reader);
                if (text != null)
                {
                    builder.aoii(ValueConverter.aknr(text));
                }
            }
            else if (reader.LocalName == "rFont" && !reader.IsEmptyElement)
            {
                // rFont and rPr are only read when they are not self-closing, which
                // ReadStringArray needs because it steps inside without checking.
                string[] names = ReadStringArray(reader);
                // The array always has four slots, so indexing does not throw. The catch runs only
                // when the builder call with slot 0 throws; slot 1 is then tried, and a second
                // exception is swallowed. A null slot 0 sets nothing and does not fall back.
                try
                {
                    if (names[0] != null)
                    {
                        builder.aoil(names[0]);
                    }
                }
                catch
                {
                    try
                    {
                        if (names[1] != null)
                        {
                            builder.aoil(names[1]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (reader.LocalName == "rPr" && !reader.IsEmptyElement)
            {
                // Uses the same slot 0 then slot 1 fallback as rFont, but passes the value to
                // aoir.
                string[] values = ReadStringArray(reader);
                try
                {
                    if (values[0] != null)
                    {
                        builder.aoir(values[0]);
                    }
                }
                catch
                {
                    try
                    {
                        if (values[1] != null)
                        {
                            builder.aoir(values[1]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (reader.LocalName == "charset")
            {
                string text = ReadAttributeText(reader);
                if (text != null)
                {
                    builder.aoii(ValueConverter.ParseDouble(text));
                }
            }
            else if (reader.LocalName == "b")
            {
                string text = ReadAttributeText(reader);
                if (text != null)
                {
                    // A missing attribute sets nothing here, unlike vertical in ReadStyleFlags;
                    // present values follow the same rule that only "0" means false.
                    builder.aoii(text != "0");
                }
            }
            else if (reader.LocalName == "color" && !reader.IsEmptyElement)
            {
                // The colour is read into whatever builder.aoil() returns, taken from the builder
                // that is current at this point.
                ReadContent(reader, builder.aoil());
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private string[] ReadStringArray(XmlTextReader reader)
    {
        // Slot 3 starts as "name"; slots 0 to 2 start as null.
        string[] result = new string[4];
        result[3] = "name";
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else if (reader.LocalName == "t" || reader.LocalName == "r" || reader.LocalName == "rPh")
            {
                // A t, r or rPh child replaces the whole array with the one ReadReference builds,
                // discarding earlier slots, so the last such child wins.
                result = ReadReference(reader);
            }
            else if (reader.LocalName == "si" || reader.LocalName == "is")
            {
                // The two-argument overload receives the current array, and its string result
                // lands in slot 0.
                result[0] = ReadStringArray(reader, result);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return result;
    }

    private string[] ReadReference(XmlTextReader reader)
    {
        string[] result = new string[4];
        result[3] = "name";
        // A self-closing element yields the initial array: slot 3 holds "name" and the rest are
        // null.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return result;
        }
        string reference = null;
        string text = null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else if (reader.LocalName == "t")
            {
                string value = reader.ReadElementString();
                // A bare comma list is wrapped in braces, so "A1,B2" becomes "{A1,B2}".
                // "Sheet1!A1,B2", "(A1,B2)" and "{A1,B2}" stay as they are because of the '!', '('
                // and '{' checks.
                if (value[0] != '(' && value.IndexOf('!') == -1 && value.IndexOf(',') != -1 && value[0] != '{')
                {
                    value = "{" + value + "}";
                }
                reference = value;
                // When "ref:" appears, the first four characters are dropped, so "ref:A1" becomes
                // "A1".
                if (reference.IndexOf("ref:") != -1)
                {
                    reference = reference.Substring(4);
                }
            }
            else if (reader.LocalName == "r" || reader.LocalName == "rPh")
            {
                // Both this branch and the rPr branch write text, so whichever of them comes later
                // decides slot 1.
                text = ReadStringArray(reader, result);
            }
            else if (reader.LocalName == "rPr")
            {
                text = ReadTextBlock(reader);
                // Slot 3 is set back to "name" after an rPr, whatever was written there earlier.
                result[3] = "name";
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // Slots 0 and 1 are written after the loop, so the final reference and text override
        // anything placed there during it; slot 2 is not written here.
        result[0] = reference;
        result[1] = text;
        return result;
    }
}
