/*
 * Serializes the workbook's named ranges as one XML document and writes it to a caller-supplied
 * XmlTextWriter. WriteXml reads the ranges and their keys once from the context. It then writes
 * the keys as numbered attributes and child elements, a flat list of every range, and one element
 * per key that holds the ranges whose FindKeyIndex equals that key's position. A fixed block built
 * from no context data follows, and the document is then ended and flushed, leaving the writer
 * open for the caller.
 */
using System;
using System.Linq;
using System.Xml;

internal class WorksheetXmlWriter5
{
    #region Fields
    /// <summary>
    /// Taken from owner.Context in the constructor, so a later change to the owner's Context is not
    /// seen by this writer.
    /// </summary>
    private WorkbookContext3 context;
    private WorkbookWriter2 owner;
    #endregion

    #region Ctrs
    internal WorksheetXmlWriter5(WorkbookWriter2 owner)
    {
        this.context = owner.Context;
        this.owner = owner;
    }
    #endregion

    #region Methods
    /// <summary>
    /// The writer is not closed here, so the caller keeps ownership of it and of its stream.
    /// </summary>
    internal void WriteXml(XmlTextWriter writer)
    {
        NamedRangeList namedRanges;
        TableRecord2 range;
        int keyIndex;
        int i;
        int j;
        int k;
        int n;

        // Read once and used by every loop below, so keys and ranges stay consistent across the
        // whole document.
        namedRanges = context.GetNamedRanges();

        // Passing true makes the XML declaration carry standalone="yes".
        writer.WriteStartDocument(true);
        writer.WriteStartElement("");
        writer.WriteAttributeString("", null, "");
        writer.WriteAttributeString("", null, "");
        writer.WriteAttributeString("", null, "");
        writer.WriteAttributeString("", null, "");
        writer.WriteAttributeString("", null, "");
        writer.WriteAttributeString("", null, "");
        writer.WriteAttributeString("", null, "");
        writer.WriteAttributeString("", null, "");
        // These two calls use the xmlns prefix, so they declare the cm and rc namespace prefixes
        // on the root element.
        writer.WriteAttributeString("xmlns", "cm", null, "");
        writer.WriteAttributeString("xmlns", "rc", null, "");
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("Value", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");

        // With at least one key, each key gets its own numbered attribute; otherwise one fixed
        // attribute is written instead.
        if (namedRanges.Keys.Count != 0)
        {
            k = 0;
            while (k < namedRanges.Keys.Count)
            {
                // The attribute name ends in the one-based position, so three keys give suffixes
                // 1, 2 and 3. The (string) cast throws InvalidCastException if a key is not a
                // string.
                writer.WriteAttributeString("", "" + (k + 1), null, (string)namedRanges.Keys[k]);
                k++;
            }
        }
        else
        {
            writer.WriteAttributeString("", "", null, "");
            namedRanges.Keys.Add("");
        }

        k = 0;
        // Writes one child element per key, in list order, using the key text as its attribute
        // value.
        while (k < namedRanges.Keys.Count)
        {
            writer.WriteStartElement("", null);
            writer.WriteAttributeString("", (string)namedRanges.Keys[k]);
            writer.WriteEndElement();
            k++;
        }

        // Opens a chain of six nested elements; the range loop below writes inside the innermost
        // one.
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);

        j = 0;
        // Lists every range in list order, including ranges whose key index matches no key.
        while (j < namedRanges.Count)
        {
            writer.WriteStartElement("", null);
            range = namedRanges.GetRange(j);
            writer.WriteAttributeString("", "" + (range.FindKeyIndex() + 1) + "" + range.Title);
            writer.WriteAttributeString("", "");
            writer.WriteEndElement();
            j++;
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();

        keyIndex = 0;
        // For each key, scans all ranges and keeps those whose key index equals this position, so
        // the work grows as keys times ranges.
        while (keyIndex < namedRanges.Keys.Count)
        {
            writer.WriteStartElement("", null);
            writer.WriteAttributeString("", (string)namedRanges.Keys[keyIndex]);
            writer.WriteAttributeString("", "");
            writer.WriteAttributeString("", "", null, "");
            writer.WriteAttributeString("", "", null, "");
            writer.WriteAttributeString("", "", null, "");
            writer.WriteAttributeString("", "", null, "");
            writer.WriteStartElement("", null);
            writer.WriteAttributeString("", "");
            writer.WriteEndElement();
            writer.WriteStartElement("", null);
            writer.WriteAttributeString("", "");
            writer.WriteEndElement();

            i = 0;
            while (i < namedRanges.Count)
            {
                range = namedRanges.GetRange(i);
                // A range whose FindKeyIndex is outside 0 to Keys.Count - 1 matches no key and is
                // not written in this grouped section.
                if (range.FindKeyIndex() == keyIndex)
                {
                    writer.WriteStartElement("", null);
                    writer.WriteAttributeString("", range.Title);
                    // i is the range's zero-based position in the full list, not its position
                    // within this key's group. With ranges A, B, C where only B and C match, they
                    // get 1 and 2.
                    writer.WriteAttributeString("", i.ToString());
                    writer.WriteAttributeString("", "");
                    writer.WriteAttributeString("", range.Title);
                    writer.WriteAttributeString("", range.Text);
                    writer.WriteAttributeString("", range.Title);
                    // Non-null RawContent is inserted with WriteRaw, which neither escapes nor
                    // checks it, so it must already be well-formed XML. Otherwise the content is
                    // built from Description and Items.
                    if (range.RawContent != null)
                    {
                        writer.WriteStartElement("", null);
                        writer.WriteRaw(range.RawContent);
                        writer.WriteEndElement();
                    }
                    else
                    {
                        writer.WriteStartElement("", null);
                        writer.WriteStartElement("", null);
                        // A null Description is replaced by a fixed value, so the attribute is
                        // always present.
                        if (range.Description == null)
                        {
                            writer.WriteAttributeString("", "");
                        }
                        else
                        {
                            writer.WriteAttributeString("", range.Description);
                        }
                        n = 0;
                        // Each item becomes its own child element, in list order. The cast throws
                        // if an item is not a string.
                        while (n < range.Items.Count)
                        {
                            writer.WriteStartElement("", null);
                            writer.WriteAttributeString("", (string)range.Items[n]);
                            writer.WriteEndElement();
                            n++;
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                i++;
            }
            writer.WriteEndElement();
            keyIndex++;
        }

        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteStartElement("", null);
        // WriteElementString writes a complete element with text content, so it needs no separate
        // end call.
        writer.WriteElementString("", "");
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Pushes buffered output to the underlying stream without closing the writer.
        writer.Flush();
    }
    #endregion

}
