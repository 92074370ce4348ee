/*
 * Reads and writes an "ins" element. One nested "ins" child is kept as a node and is not parsed.
 * "start" is mapped to an AnchorKind through a name table, and "id" and "date" are kept as
 * strings. Write puts the same attributes back, and it adds the kept child only when one was read.
 */
using LanvoDex.Xml;

internal class ShapeTextElement : XmlPartBase
{
    private XmlElementNode innerElement;
    internal AnchorKind Anchor = AnchorKind.None;
    internal string Label;
    internal string Description;
    private static readonly StringIndexMap ValueNames;

    static ShapeTextElement()
    {
        string[] names = new string[3];
        names[0] = "start";
        names[1] = "id";
        names[2] = "date";
        ValueNames = new StringIndexMap(names);
    }

    internal ShapeTextElement()
    {
    }

    internal override void Read(XmlElementNode node)
    {
        this.ReadElementStart(node, "ins", node.NamespaceURI);
        // The child node is stored whole so that Write can append it again unchanged.
        this.innerElement = node.ReadChildElement("ins", node.NamespaceURI);
        this.Anchor = (AnchorKind) ((sbyte) node.ReadEnumAttribute(ValueNames, "start", "", -1));
        this.Label = node.ReadAttribute("id", "", null);
        this.Description = node.ReadAttribute("date", "", null);
    }

    internal override void Write(XmlElementNode node)
    {
        this.WriteElementStart(node, "ins", node.NamespaceURI);
        // This is null when the element was built in code or had no nested "ins", so nothing is
        // appended.
        if (this.innerElement != null)
        {
            node.AppendChild(this.innerElement);
        }
        node.WriteEnumAttribute(ValueNames, "start", "", (int) ((sbyte) this.Anchor), -1);
        node.SetAttribute("id", "", this.Label);
        node.SetAttribute("date", "", this.Description);
    }
}
