/// <summary>
/// Reads one XML element with an XmlTextReader into a new sprẇ held in the current field, then
/// fills it from the element's children. The entry point ᜄ must run first: it calls ValidateRoot to
/// check the root's namespace and name, then ReadAttributes to build and register current. It then
/// sends each child element to ReadItems, ReadSettings or helpers on fb. ReadItems creates a sprᥫ
/// on current and calls ReadItem once per matching child, passing a running index; ReadItem builds
/// an ajo, adds it to that collection, and fills it through ReadItemAttributes and the item's own
/// child elements.
/// </summary>
internal class sprᤢ
{
    /// <summary>
    /// Taken from the parent's ᜍ; its wjd value is handed to each spr᤻ that ᜄ creates.
    /// </summary>
    private btx book;

    private sprᣀ owner;

    private string namespaceUri;

    /// <summary>
    /// Taken from the owner's ᜃ; its gwd() is both the constructor argument for a new sprẇ and the
    /// object that sprẇ is registered with.
    /// </summary>
    private ln container;

    /// <summary>
    /// Stays null when the root has no attributes or lacks the descriptor attribute; ᜄ then skips
    /// the whole element.
    /// </summary>
    private sprẇ current;

    /// <summary>
    /// Returns the sprẇ built by the last read, or null if none was built.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public sprẇ ᜀ()
    {
        return current;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void ᜀ(sprẇ value)
    {
        current = value;
    }
    internal sprᤢ(sprᣀ parent)
    {
        book = parent.ᜍ;
        owner = parent;
        container = owner.ᜃ;
    }

    /// <summary>
    /// Builds current only when the descriptor attribute exists, so a root without it yields no
    /// object at all.
    /// </summary>
    private void ReadAttributes(System.Xml.XmlTextReader reader)
    {
        const int key = 5;
        string descriptor = default(string);
        string pending = default(string);
        apx info;

        if (!reader.HasAttributes)
        {
            return;
        }
        descriptor = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (descriptor == null)
        {
            reader.MoveToElement();
            return;
        }
        // The parsed descriptor supplies four of the new object's values before any other
        // attribute is looked at.
        info = bcs.ᝪ(descriptor);
        current = new sprẇ(container.gwd());
        current.ᜀ(info.nwh);
        current.ᜉ(info.ᜂ);
        current.ᜊ(info.ᜁ);
        current.ᜇ(info.ᜃ);
        // Registration happens before the other attributes are applied, so the registered object
        // is the same one they later change.
        container.gwd().ᜁ(current);
        pending = null;

        // When the reader sits on the element, MoveToNextAttribute moves to the first attribute,
        // so this loop visits every attribute, the descriptor included.
        while (reader.MoveToNextAttribute())
        {
            // This chain is separate from the one starting below, so one attribute may be handled
            // by both.
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜂ(bcs.ᝌ(reader.Value));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜄ(reader.Value);
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜁ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜃ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜈ(bcs.saq(reader.Value));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜄ(bcs.ᝌ(reader.Value));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // Kept aside and applied only after the loop, so its effect does not depend on
                // where the attribute appears on the element.
                pending = reader.Value;
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // Recognised, but its value is not kept.
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜁ(bcs.saq(reader.Value));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.iuf[0] = bcs.ᝌ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.iuf[1] = bcs.ᝌ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.iuf[2] = bcs.ᝌ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.iuf[3] = bcs.ᝌ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.iuf[4] = bcs.ᝌ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.iuf[5] = bcs.ᝌ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜋ(bcs.ᝌ(reader.Value));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜀ(bcs.ᜑ(reader.Value));
            }
        }

        // Returns the reader from the last attribute to the element so the caller can test
        // IsEmptyElement and read the children.
        reader.MoveToElement();
        if (pending == null)
        {
            return;
        }
        current.ᜁ(bcs.ᝌ(pending));
        // The boolean follows from ᜌ() once pending is applied: a result of 3 gives ᜆ(true), and 0
        // gives ᜆ(false).
        if (current.ᜌ() != 0)
        {
            current.ᜆ(true);
        }
        else
        {
            current.ᜆ(false);
        }
    }

    internal void ᜄ(System.Xml.XmlTextReader reader)
    {
        const int key = 2;
        ValidateRoot(reader);
        ReadAttributes(reader);
        // Skip consumes the whole element, children included, so nothing is read into a missing
        // object.
        if (current == null || reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        // Each branch must move the reader past its child, or this loop would never end; it stops
        // on the end tag without consuming it.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    fb.ᜁ(reader, current.iuw());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    ReadItems(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    ReadSettings(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    // Each matching child gets a fresh spr᤻, which replaces any spr᤻ set by an
                    // earlier child.
                    current.isz = new spr᤻(book.wjd);
                    fb.ᜂ(reader, current.isz);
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
    }

    private void ReadSettings(System.Xml.XmlTextReader reader)
    {
        const int key = 10;
        // With no attributes the element is skipped and current keeps its earlier values.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        // A default string is set first, so it remains in place when the matching attribute is
        // absent.
        current.ᜀ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜀ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜎ(bcs.saq(reader.Value));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜋ(bcs.saq(reader.Value));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜃ(bcs.saq(reader.Value));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                current.ᜊ(bcs.saq(reader.Value));
            }
        }
        // Returning to the element lets Skip discard the whole element, so any child content is
        // ignored.
        reader.MoveToElement();
        reader.Skip();
    }

    private void ReadItems(System.Xml.XmlTextReader reader)
    {
        const int key = 10;
        int index = default(int);

        // The sprᥫ is created even for an empty element, so current always ends up with a
        // collection, possibly empty.
        current.ᜀ(new sprᥫ(current));
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Only matching children advance the index: for children match, other, match, the indices
        // are 0 and 1.
        index = 0;
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element
                && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                ReadItem(reader, index++);
            }
            else
            {
                reader.Skip();
            }
        }
        // Unlike ᜄ, this method consumes its own end tag.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Three attributes fill slots 0, 1 and 2 of mlx; two overloads each of ᜁ and ᜂ take either the
    /// raw string or a converted value.
    /// </summary>
    private void ReadItemAttributes(System.Xml.XmlTextReader reader, ajo item)
    {
        const int key = 6;
        if (!reader.HasAttributes)
        {
            return;
        }
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                item.mlx[1] = bcs.ᝌ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                item.ᜁ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                item.ᜁ(bcs.ᝌ(reader.Value));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                item.ᜂ(bcs.sat(reader.Value));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                item.ᜂ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                item.mlx[0] = bcs.ᝌ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                item.mlx[2] = bcs.ᝌ(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                item.mmf = bcs.ᝌ(reader.Value);
            }
        }
        reader.MoveToElement();
    }

    private void ReadItem(System.Xml.XmlTextReader reader, int index)
    {
        const int key = 2;
        ajo item = default(ajo);
        string firstFlag = default(string);
        string firstText = default(string);
        bool firstValue = default(bool);
        string secondFlag = default(string);
        string secondText = default(string);
        bool secondValue = default(bool);

        // An item without this attribute is not created.
        string kind = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (kind == null)
        {
            return;
        }
        // The item is given its owning collection and index, then added to it before its
        // attributes are read.
        item = new ajo(current.ᜩ(), bcs.ᝬ(kind), index);
        current.ᜩ().ᜀ(item);
        ReadItemAttributes(reader, item);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    // The flag attribute must be read before ReadElementString, which reads the
                    // text and moves past the end tag.
                    firstFlag = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    firstText = reader.ReadElementString();
                    firstValue = false;
                    // A missing flag counts as false.
                    if (firstFlag != null)
                    {
                        firstValue = bcs.saq(firstFlag);
                    }
                    item.ᜀ(firstText, firstValue);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    item.mlj = new sprṬ();
                    // Three attributes are read from the same element, and Skip then moves past it
                    // because no text is read.
                    item.mlj.ᜀ = bcs.ᝌ(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
                    item.mlj.ᜁ = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    item.mlj.ᜂ = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    reader.Skip();
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    secondFlag = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    secondText = reader.ReadElementString();
                    secondValue = false;
                    if (secondFlag != null)
                    {
                        secondValue = bcs.saq(secondFlag);
                    }
                    item.ᜁ(secondText, secondValue);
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
    /// Must run before anything else reads the element, because it sets the whitespace mode and
    /// moves to the first content node.
    /// </summary>
    private void ValidateRoot(System.Xml.XmlTextReader reader)
    {
        const int key = 13;
        System.Xml.XmlNameTable nameTable = default(System.Xml.XmlNameTable);
        // With Significant handling, whitespace outside xml:space="preserve" is not reported, so
        // MoveToContent reaches the root element directly.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        reader.MoveToContent();
        string text = reader.NamespaceURI;
        // A namespace rejected by bcs.ᝰ raises xf, with the namespace added to the end of the
        // message.
        if (!bcs.ᝰ(text))
        {
            throw new xf(bsc.ᜆ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + text);
        }
        if (reader.NodeType != System.Xml.XmlNodeType.Element
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        nameTable = reader.NameTable;
        // NameTable.Add returns the reader's atomized copy of the string, which lets later code
        // compare names by reference.
        namespaceUri = nameTable.Add(text);
    }
}
