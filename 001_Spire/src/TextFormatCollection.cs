/*
 * Reads, holds and writes an ordered list of the child elements of a text line format, where each
 * child's XML local name picks one of six element types. ReadXml walks the children of the current
 * element and wraps each recognised one in a ChildElement. CreateElement builds an empty element
 * by name for the handler that ItemsChanged returns. WriteXml writes the stored items in list
 * order. Three name-to-number tables on AttributeNames are each built once, on first use. The
 * items field has no initializer, so CreateItems must run before any method that touches the list.
 */
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Container class for text line format list.
/// </summary>
internal class TextFormatCollection : XmlElementBase2
{
    #region Vars

    private List<ChildElement> items;
    private ChildElement.ElementHandler handler;

    #endregion

    #region Methods

    /// <summary>
    /// Reads the child elements from the XML reader.
    /// </summary>
    protected override void ReadXml(XmlReader reader)
    {
        // Kept so the loop stops at the end tag whose name matches this element.
        string localName = reader.LocalName;
        ReadAttributes(reader);
        // A self-closing element has no children and no end tag, so reading on would start
        // consuming the nodes that follow it.
        if (reader.IsEmptyElement)
            return;
        // reader.Skip() already leaves the reader on the next node, so after a skip the loop must
        // look at the current node instead of calling Read() again, which would pass over a
        // sibling.
        bool skipped = false;

        // After a skip, the loop continues without reading only while the reader is not at EOF;
        // otherwise Read() decides, ending the loop when input runs out.
        while ((skipped && !reader.EOF) || reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                break;
            skipped = false;
            // Only element nodes are dispatched; text, whitespace and comment nodes between
            // children are passed over by the next Read().
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                int id = -1;
                if (name != null)
                {
                    // The table maps the six known names to the case numbers 0 to 5 and is shared
                    // by later calls once created.
                    if (AttributeNames.adrq == null)
                        AttributeNames.adrq = new Dictionary<string, int>(6)
                            { { TLIC.TextLineFormat.adrx, 0 },
                              { TLIC.TextLineFormat.adrv, 1 },
                              { TLIC.TextLineFormat.adrs, 2 },
                              { TLIC.TextLineFormat.adtƹ, 3 },
                              { TLIC.TextLineFormat.adrz, 4 },
                              { TLIC.TextLineFormat.adrē, 5 }, };
                    // A name missing from the table gets -1, which falls to the default branch.
                    if (!AttributeNames.adrq.TryGetValue(name, out id))
                        id = -1;
                }
                switch (id)
                {
                    // Each branch builds the typed element from the reader while it is positioned
                    // on the child. It wraps the element under the name given in the call, which
                    // for case 0 is a different constant from the lookup key.
                    case 0:
                        items.Add(ChildElement.ᜀ<ElementMargins>(TLIC.TextLineFormat.ady, new ElementMargins(reader)));
                        break;
                    case 1:
                        items.Add(ChildElement.ᜀ<BulletFormat>(TLIC.TextLineFormat.adrv, new BulletFormat(reader)));
                        break;
                    case 2:
                        items.Add(ChildElement.ᜀ<GradientFill>(TLIC.TextLineFormat.aduď, new GradientFill(reader)));
                        break;
                    case 3:
                        items.Add(ChildElement.ᜀ<ColorScheme3>(TLIC.TextLineFormat.aune, new ColorScheme3(reader)));
                        break;
                    case 4:
                        items.Add(ChildElement.ᜀ<FontFormat>(TLIC.TextLineFormat.adrũ, new FontFormat(reader)));
                        break;
                    case 5:
                        items.Add(ChildElement.ᜀ<AlignmentFormat>(TLIC.TextLineFormat.adrē, new AlignmentFormat(reader)));
                        break;
                    // Skip passes over the unknown child together with its whole subtree.
                    default:
                        reader.Skip();
                        skipped = true;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Reads nothing, so no attributes of this element are kept or written back.
    /// </summary>
    private void ReadAttributes(XmlReader reader)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextFormatCollection"/> class.
    /// </summary>
    /// <param name="reader">Xml reader.</param>
    public TextFormatCollection(XmlReader reader)
        : base(reader)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextFormatCollection"/> class.
    /// </summary>
    public TextFormatCollection() { }

    /// <summary>
    /// Creates the list of items.
    /// </summary>
    protected override void CreateItems()
    {
        // Replaces any earlier list, discarding the items it held.
        items = new List<ChildElement>();
    }

    /// <summary>
    /// Creates the handler that builds child elements by name.
    /// </summary>
    protected override void CreateHandler()
    {
        // Binds the handler to CreateElement, so invoking it both builds the element and appends
        // it to items.
        handler = new ChildElement.ElementHandler(CreateElement);
    }

    protected override void Reset()
    {
    }

    /// <summary>
    /// Saves this instance in XML using specified prefix, XML writer and local name.
    /// </summary>
    /// <param name="prefix">Prefix to use in XML.</param>
    /// <param name="xmlWriter">XML writer.</param>
    /// <param name="localName">Local name to use in XML.</param>
    public override void WriteXml(string prefix, XmlWriter xmlWriter, string localName)
    {
        // A null namespace makes the writer resolve the prefix against namespaces already in
        // scope.
        xmlWriter.WriteStartElement(prefix, localName, null);
        foreach (var member in items)
        {
            // Items without a name are left out of the output.
            string name = member.ᜂ();
            if (name == null)
                continue;
            // A separate table with the same six keys, so the write path does not depend on
            // ReadXml having run.
            if (AttributeNames.adrr == null)
                AttributeNames.adrr = new Dictionary<string, int>(6)
                    { { TLIC.TextLineFormat.adrx, 0 },
                      { TLIC.TextLineFormat.adrv, 1 },
                      { TLIC.TextLineFormat.adrs, 2 },
                      { TLIC.TextLineFormat.adtƹ, 3 },
                      { TLIC.TextLineFormat.adrz, 4 },
                      { TLIC.TextLineFormat.adrē, 5 }, };
            int id;
            // A name not in the table is dropped silently here, whereas CreateElement throws for
            // it.
            if (!AttributeNames.adrr.TryGetValue(name, out id))
                continue;
            switch (id)
            {
                case 0:
                    // Each item is taken back as the type its case expects and written with the
                    // item's own name as the last argument.
                    member.ᜁ<ElementMargins>().WriteElement(TLIC.TextLineFormat.ady, xmlWriter, member.ᜂ());
                    break;
                case 1:
                    member.ᜁ<BulletFormat>().ᜀ(TLIC.TextLineFormat.adrv, xmlWriter, member.ᜂ());
                    break;
                case 2:
                    member.ᜁ<GradientFill>().ᜀ(TLIC.TextLineFormat.aduď, xmlWriter, member.ᜂ());
                    break;
                case 3:
                    member.ᜁ<ColorScheme3>().WriteXml(TLIC.TextLineFormat.aune, xmlWriter, member.ᜂ());
                    break;
                case 4:
                    member.ᜁ<FontFormat>().ᜀ(TLIC.TextLineFormat.adrũ, xmlWriter, member.ᜂ());
                    break;
                case 5:
                    member.ᜁ<AlignmentFormat>().ᜀ(TLIC.TextLineFormat.adrē, xmlWriter, member.ᜂ());
                    break;
                default:
                    break;
            }
        }

        // The end element is always written, so an empty list or all-skipped items yields an
        // element with no children.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Gets the element handler.
    /// </summary>
    /// <value>The element handler.</value>
    public ChildElement.ElementHandler ItemsChanged()
    {
        return handler;
    }

    /// <summary>
    /// Unlike ReadXml, this builds default-constructed elements and throws for any unknown name; a
    /// null name also maps to -1 and throws.
    /// </summary>
    private ChildElement CreateElement(string name)
    {
        ChildElement element;
        int id = -1;
        if (name != null)
        {
            if (AttributeNames.adrs == null)
                AttributeNames.adrs = new Dictionary<string, int>(6)
                    { { TLIC.TextLineFormat.adrx, 0 },
                      { TLIC.TextLineFormat.adrv, 1 },
                      { TLIC.TextLineFormat.adrs, 2 },
                      { TLIC.TextLineFormat.adtƹ, 3 },
                      { TLIC.TextLineFormat.adrz, 4 },
                      { TLIC.TextLineFormat.adrē, 5 }, };
            if (!AttributeNames.adrs.TryGetValue(name, out id))
                id = -1;
        }
        switch (id)
        {
            case 0:
                element = ChildElement.ᜀ<ElementMargins>(TLIC.TextLineFormat.ady, new ElementMargins());
                break;
            case 1:
                element = ChildElement.ᜀ<BulletFormat>(TLIC.TextLineFormat.adrv, new BulletFormat());
                break;
            case 2:
                element = ChildElement.ᜀ<GradientFill>(TLIC.TextLineFormat.aduď, new GradientFill());
                break;
            case 3:
                element = ChildElement.ᜀ<ColorScheme3>(TLIC.TextLineFormat.aune, new ColorScheme3());
                break;
            case 4:
                element = ChildElement.ᜀ<FontFormat>(TLIC.TextLineFormat.adrũ, new FontFormat());
                break;
            case 5:
                element = ChildElement.ᜀ<AlignmentFormat>(TLIC.TextLineFormat.adrē, new AlignmentFormat());
                break;
            default:
                // The exception message is the TLIC.TextLineFormat.aduē constant followed by the
                // offending name.
                throw new Exception(TLIC.TextLineFormat.aduē + name);
        }
        // The element is appended before it is returned, so elements made through the handler end
        // up in items and are written by WriteXml.
        items.Add(element);
        return element;
    }

    /// <summary>
    /// Add new element to the end of the collection.
    /// </summary>
    /// <param name="value">Element that should be added.</param>
    public void AddItem(ChildElement value)
    {
        // No check for null or duplicates is made; items are written in the order they were added.
        items.Add(value);
    }

    /// <summary>
    /// Gets all items in this collection.
    /// </summary>
    /// <value>All items in this collection.</value>
    public ChildElement[] Items() { return items.ToArray(); }

    #endregion

    #region Nested  type: Delegates


    /// <summary>
    /// Delegate for item notifications.
    /// </summary>
    public delegate void ItemNotifier(TextFormatCollection collection);

    /// <summary>
    /// Delegate for item callbacks.
    /// </summary>
    public delegate void ItemCallback(TextFormatCollection collection);

    /// <summary>
    /// Delegate to create <see cref="TextFormatCollection"/>.
    /// </summary>
    /// <returns>Created <see cref="TextFormatCollection"/>.</returns>
    public delegate TextFormatCollection Factory();

    #endregion
}
