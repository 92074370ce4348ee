/*
 * Builds AttributeName entries from XML with an XmlTextReader and registers each one with
 * context.prb() through koo. ParseTable and ParseRecord each create a new AttributeName and walk
 * its child elements up to the end tag, choosing a branch by LocalName. After the loop they set
 * its final kind or value, store the joined text in attributeMap under it, and pass parent.aian()
 * to context.pqk. ParseNode and ParseBlock read nested containers, and ParseBlock hands each
 * non-empty matching child to ReadContent with a SectionHandler. Every method expects the reader
 * to sit on the start tag of its container and leaves it just past that container's end tag.
 */
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
    private void ParseTable(XmlTextReader reader, bool isDefault)
    {
        // The entry is registered with koo before any child is read, so the calls in the loop work
        // on an object that is already attached.
        AttributeName parent = new AttributeName(context.prb());
        context.prb().koo(parent);
        // This kind holds only while the children are read; after the loop aiao is called again
        // with the final kind.
        parent.aiao(CellKind.Style);

        if (isDefault)
        {
            parent.aiao(CellKind.DefaultStyle);
        }

        string strName = RecordTableEnumerator.b("", 6);
        // The text of each matching child is joined here, and the result goes into attributeMap
        // when the element is finished.
        System.Text.StringBuilder accumulator = new System.Text.StringBuilder(20);	// full text accumulator

        // read next node //
        reader.Read();

        // Each branch relies on the helper it calls to move the reader past the current element;
        // if a helper did not, this loop would not advance.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions, so the
            // type check below only has to drop text-like nodes.
            reader.MoveToContent();

            // skip non element nodes //
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (RecordTableEnumerator.b("", 6) == reader.LocalName)
            {
                strName = ReadAttributeText(reader);
            }
            else if (RecordTableEnumerator.b("", 6) == reader.LocalName)
            {
                string strFlag = ReadAttributeText(reader);
                if (strFlag != null)
                {
                    // Any value other than the string from b sets the flag to true; a null value
                    // leaves the flag unchanged.
                    parent.aiay(strFlag != RecordTableEnumerator.b("", 6));
                }
            }
            else if (RecordTableEnumerator.b("", 6) == reader.LocalName)
            {
                ReadSheetElement(reader, parent);
            }
            else if (RecordTableEnumerator.b("", 6) == reader.LocalName)
            {
                // The flag is set before the block is parsed and stays set even if ParseBlock
                // finds no matching child.
                parent.aiav(true);
                ParseBlock(reader, parent.aiby());
            }
            else if (RecordTableEnumerator.b("", 6) == reader.LocalName)
            {
                parent.aiau(true);
                ParseBlock(reader, parent.aibz());
            }
            else if (RecordTableEnumerator.b("", 6) == reader.LocalName)
            {
                parent.aibc(true);
                ParseNode(reader, parent);
            }
            else if (RecordTableEnumerator.b("", 6) == reader.LocalName)
            {
                string strText = ReadAttributeText(reader);
                if (strText != null)
                {
                    // A separator goes only between pieces, so with pieces "a" and "b" the result
                    // is "a", then the separator, then "b", with nothing at the start.
                    if (accumulator.Length > 0)
                    {
                        accumulator.Append(RecordTableEnumerator.b("", 6));
                    }

                    accumulator.Append(strText);
                }
            }
            else if (RecordTableEnumerator.b("", 6) == reader.LocalName && !reader.IsEmptyElement)
            {
                // Only a non-empty element gets here; an empty one with this name falls through to
                // the later branches and, if none match, is skipped.
                CellFormat3 fontItem = new CellFormat3(context, context);
                ReadSectionOptions(reader, fontItem, null);
                context.prc().ahyn(parent, fontItem);
            }
            else if (RecordTableEnumerator.b("", 6) == reader.LocalName)
            {
                string strIndex = ReadAttributeText(reader);
                if (strIndex != null)
                {
                    context.psa(ValueConverter.ParseInteger(strIndex));
                }
            }
            else
            {
                // unknown element - skip //
                reader.Skip();
            }
        }

        // Consumes the container's end tag, so the caller continues from the next sibling.
        reader.ReadEndElement();

        // attrLocal stays true unless context.prc() already holds an item that points to this same
        // parent by reference, has a non-null arki and has arkj equal to Conditional; the first
        // such item ends the search.
        bool attrLocal = true;
        ItemList items = context.prc();
        for (int index = 0; index < items.Count; index++)
        {
            RowInfo item = items.ahyn(index);
            if (ReferenceEquals(item.arkd(), parent) && item.arki() != null && item.arkj() == ValueKind5.Conditional)
            {
                attrLocal = false;
                break;
            }
        }

        // A default entry always ends as DefaultStyle; strName and attrLocal are used only for the
        // other case.
        if (isDefault)
        {
            parent.aiao(CellKind.DefaultStyle);
        }
        else
        {
            parent.aiao(ValueConverter.aklo(attrLocal, strName));
        }

        attributeMap.Add(parent, accumulator.ToString());
        context.pqk(parent.aian());
    }

    private void ParseNode(XmlTextReader reader, AttributeName node)
    {
        // An empty element has no separate end tag, so it is skipped here instead of being read
        // with the loop and ReadEndElement.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // read next node //
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            // skip non element nodes //
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (RecordTableEnumerator.b("", 5) == reader.LocalName)
            {
                string strTemp = ReadAttributeText(reader);
                if (strTemp != null)
                {
                    // The text is parsed as an integer only when ReadAttributeText returns
                    // non-null.
                    node.aibj(ValueConverter.ParseInteger(strTemp));
                }
            }
            else if (RecordTableEnumerator.b("", 5) == reader.LocalName)
            {
                ParseBlock(reader, node.aibc().yqu());
            }
            else if (RecordTableEnumerator.b("", 5) == reader.LocalName)
            {
                ParseBlock(reader, node.aibe().yqu());
            }
            else
            {
                // unknown element - skip //
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    private bool ParseBlock(XmlTextReader reader, SectionHandler handler)
    {
        // An empty container holds no children, so it is skipped and reported as false without
        // calling ReadContent.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return false;
        }

        bool rv = false;

        // read next node //
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            // Only a non-empty element with the matching name goes to ReadContent; any other node,
            // including an empty match, is skipped.
            if (reader.NodeType == XmlNodeType.Element
                && RecordTableEnumerator.b("", 3) == reader.LocalName
                && !reader.IsEmptyElement)
            {
                ReadContent(reader, handler);
                // rv becomes true once any child is read, so a container with two matching
                // children and one empty one still returns true.
                rv = true;
                continue;
            }

            reader.Skip();
        }

        reader.ReadEndElement();
        // Both callers in this file ignore this result.
        return rv;
    }

    private void ParseRecord(XmlTextReader reader, bool applyValue)
    {
        AttributeName parent = new AttributeName(context.prb());
        context.prb().koo(parent);
        parent.aiao(CellKind.DataStyle);

        // All three start from the string b returns, and strTemp keeps that value unless a
        // matching element gives non-null text.
        string	strName = RecordTableEnumerator.b("", 18),
            strTitle = RecordTableEnumerator.b("", 18),
            strTemp = RecordTableEnumerator.b("", 18);
        System.Text.StringBuilder accumulator = new System.Text.StringBuilder(20);	// full text accumulator

        // read next node //
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            // skip non element nodes //
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (RecordTableEnumerator.b("", 18) == reader.LocalName)
            {
                // Unlike strTemp below, strName and strTitle take the helper's result as is, even
                // when it is null.
                strName = ReadAttributeText(reader);
            }
            else if (RecordTableEnumerator.b("", 18) == reader.LocalName)
            {
                strTitle = ReadAttributeText(reader);
            }
            else if (RecordTableEnumerator.b("", 18) == reader.LocalName)
            {
                string strFlag = ReadAttributeText(reader);
                if (strFlag != null)
                {
                    parent.aiay(strFlag != RecordTableEnumerator.b("", 18));
                }
            }
            else if (RecordTableEnumerator.b("", 18) == reader.LocalName)
            {
                ReadSheetElement(reader, parent);
            }
            else if (RecordTableEnumerator.b("", 18) == reader.LocalName)
            {
                string strIndex = ReadAttributeText(reader);
                if (strIndex != null)
                {
                    // Each integer branch runs only for non-null text; repeated elements overwrite
                    // earlier values.
                    parent.aibm(ValueConverter.ParseInteger(strIndex));
                }
            }
            else if (RecordTableEnumerator.b("", 18) == reader.LocalName)
            {
                string strIndex = ReadAttributeText(reader);
                if (strIndex != null)
                {
                    parent.aibj(ValueConverter.ParseInteger(strIndex));
                }
            }
            else if (RecordTableEnumerator.b("", 18) == reader.LocalName)
            {
                string strIndex = ReadAttributeText(reader);
                if (strIndex != null)
                {
                    context.psa(ValueConverter.ParseInteger(strIndex));
                }
            }
            else if (RecordTableEnumerator.b("", 18) == reader.LocalName)
            {
                string strText = ReadAttributeText(reader);
                if (strText != null)
                {
                    if (accumulator.Length > 0)
                    {
                        accumulator.Append(RecordTableEnumerator.b("", 18));
                    }

                    accumulator.Append(strText);
                }
            }
            else if (RecordTableEnumerator.b("", 18) == reader.LocalName)
            {
                string strValue = ReadAttributeText(reader);
                if (strValue != null)
                {
                    strTemp = strValue;
                }
            }
            else if (RecordTableEnumerator.b("", 18) == reader.LocalName && !reader.IsEmptyElement)
            {
                CellFormat3 spawnItem = new CellFormat3(context, context);
                ReadSectionOptions(reader, spawnItem, null);
                context.prc().ahyn(parent, spawnItem);
            }
            else if (RecordTableEnumerator.b("", 18) == reader.LocalName)
            {
                // aiar is set to true after the block whether or not ParseBlock found any content.
                ParseBlock(reader, parent.aibx());
                parent.aiar(true);
            }
            else
            {
                // unknown element - skip //
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        // Passes the name, title, applyValue and strTemp collected in the loop to aklo, and the
        // result is stored with aiah.
        parent.aiah(ValueConverter.aklo(strName, strTitle, applyValue, strTemp));

        // With applyValue false, or strTemp null, no value is set and aiag keeps whatever aiah
        // stored just above.
        if (applyValue && strTemp != null)
        {
            // If aiag() is null, a NodeWrapper for this parent is stored first, so the mwc call
            // below has an object to act on.
            if (parent.aiag() == null)
            {
                parent.aiah(new NodeWrapper(parent));
            }

            parent.aiag().mwc(ValueConverter.aknz(strTemp));
        }

        attributeMap.Add(parent, accumulator.ToString());
        context.pqk(parent.aian());
    }
}
