/*
 * Reads and writes an XML element with three optional children, "alpha", "textFillRgb" and "lum",
 * each parsed into its own object; other children are skipped and attributes are ignored. Writing
 * always emits all three in that fixed order, whatever order they were read in. CreateParts
 * supplies new empty objects for all three, and the accessors return whichever objects are
 * currently held.
 */
using System.Xml;

internal class ThreePartElement
: bbb
{
    private sprᰰ firstPart;
    private bqs secondPart;
    private ExtensionSerializer thirdPart;

    protected override void ReadXmlContent(XmlReader reader)
    {
        string name = reader.LocalName;
        ReadAttributes(reader);
        bool skipped = false;
        if (!reader.IsEmptyElement)
        {
            while (true)
            {
                // Read is bypassed right after Skip because Skip has already moved the reader to
                // the next node.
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
                    // A repeated child name replaces the earlier object, so the last occurrence
                    // wins; break only leaves the switch and the loop continues.
                    case "alpha":
                        {
                            firstPart = new sprᰰ(reader);
                            break;
                        }
                    case "textFillRgb":
                        {
                            secondPart = new bqs(reader);
                            break;
                        }
                    case "lum":
                        {
                            thirdPart = new ExtensionSerializer(reader);
                            break;
                        }
                    default:
                        {
                            reader.Skip();
                            skipped = true;
                            break;
                        }
                }
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
    }
    public ThreePartElement(XmlReader reader)
    : base(reader)
    {
    }
    public ThreePartElement()
    {
    }
    protected override void Initialize()
    {
    }
    protected override void ResetState()
    {
    }
    protected override void CreateParts()
    {
        firstPart = new sprᰰ();
        secondPart = new bqs();
        thirdPart = new ExtensionSerializer();
    }
    /// <summary>
    /// All three fields are dereferenced with no null check, so each must have been filled by
    /// reading or by CreateParts beforehand.
    /// </summary>
    public override void WriteXml(string elementName, XmlWriter writer, string namespaceUri)
    {
        writer.WriteStartElement(elementName, namespaceUri, null);
        firstPart.ᜀ("alpha", writer, "alpha");
        secondPart.ᜀ("textFillRgb", writer, "textFillRgb");
        thirdPart.ᜀ("lum", writer, "lum");
        writer.WriteEndElement();
    }

    public override sprᰰ FirstPart()
    {
        return firstPart;
    }
    public override bqs SecondPart()
    {
        return secondPart;
    }
    public override ExtensionSerializer ThirdPart()
    {
        return thirdPart;
    }

    public delegate void PartAction(ThreePartElement element);
}
