/*
 * Reads and writes a "ctrlPr" XML element. The "val" attribute is turned into a ControlValueKind
 * through a shared name table, and "id" is kept as plain text.
 */
using LanvoDex.Xml;

internal class ControlPropertiesElement : XmlPartBase
{
    internal ControlValueKind Kind = ControlValueKind.Default;
    internal string Id;
    /// <summary>
    /// Read and Write use this same table, so the position of each name is what links the attribute
    /// text to the number kept in Kind.
    /// </summary>
    private static readonly StringIndexMap ValueNames;

    static ControlPropertiesElement()
    {
        string[] names = new string[3];
        names[0] = "val";
        names[1] = "id";
        names[2] = "font";
        ValueNames = new StringIndexMap(names);
    }

    internal ControlPropertiesElement()
    {
    }

    internal override void Read(XmlElementNode node)
    {
        this.ReadElementStart(node, "ctrlPr", node.NamespaceURI);
        // The index is narrowed to sbyte before the cast, which matches the sbyte cast Write
        // applies.
        this.Kind = (ControlValueKind) ((sbyte) node.ReadEnumAttribute(ValueNames, "val", "", -1));
        this.Id = node.ReadAttribute("id", "", null);
    }

    internal override void Write(XmlElementNode node)
    {
        this.WriteElementStart(node, "ctrlPr", node.NamespaceURI);
        node.WriteEnumAttribute(ValueNames, "val", "", (int) ((sbyte) this.Kind), -1);
        node.SetAttribute("id", "", this.Id);
    }
}
