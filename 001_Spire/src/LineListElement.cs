/*
 * Reads and writes an XML element whose "ln" children each hold one string, keeping them in order
 * in a list. Reading walks the children, gathering each ln's text and skipping any other element
 * whole. Writing emits the list back as ln children inside a new element with the given name.
 * AddItem appends to the list, and Items returns an array copy of it.
 */
using System.Collections.Generic;
using System.Xml;

internal class LineListElement
: XmlElementBase2
{
    /// <summary>
    /// Created only in Initialize; AddItem, Items, WriteXml and the reading loop all dereference
    /// it.
    /// </summary>
    private List<string> lines;

    protected override void ReadXmlContent(XmlReader reader)
    {
        bool skipped = false;
        string text = null;
        string name = reader.LocalName;
        ReadAttributes(reader);
        if (!reader.IsEmptyElement)
        {
            while (true)
            {
                // After Skip the reader already sits on the next node, so Read is bypassed once to
                // avoid losing that node; at end of input Read is called and returns false, ending
                // the loop.
                if (!skipped || reader.EOF)
                {
                    if (!reader.Read())
                    {
                        return;
                    }
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name)
                {
                    return;
                }
                skipped = false;
                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                switch (reader.LocalName)
                {
                    case "ln":
                        {
                            text = reader.ReadString();
                            if (!reader.IsEmptyElement)
                            {
                                // If ReadString stopped at a nested node instead of the end tag,
                                // this loop steps past it and appends further text until an end
                                // element is reached.
                                while (reader.NodeType != XmlNodeType.EndElement)
                                {
                                    reader.Read();
                                    text += reader.ReadString();
                                }
                                lines.Add(text);
                            }
                            continue;
                        }
                    default:
                        {
                            reader.Skip();
                            skipped = true;
                            continue;
                        }
                }
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
    }

    public LineListElement(XmlReader reader)
    :base(reader)
    {
    }

    public LineListElement()
    {
    }

    protected override void Initialize()
    {
        this.lines = new List<string>();
    }
    protected override void ResetState()
    {
    }
    protected override void ReleaseState()
    {
    }
    public override void WriteXml(string elementName, XmlWriter writer, string namespaceUri)
    {
        writer.WriteStartElement(elementName, namespaceUri, null);
        foreach (string line in lines)
        {
            base.ᜀ("ln", writer, "ln", line, false);
        }

        writer.WriteEndElement();
    }

    public void AddItem(string line)
    {
        this.lines.Add(line);
    }

    public string[] Items()
    {
        return this.lines.ToArray();
    }

    public delegate void ItemCallback(LineListElement element);
    public delegate void ItemAction(LineListElement element);

    public delegate LineListElement ItemFactory();
}
