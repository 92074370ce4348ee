// ErrorBarAmountFormat: a data source of the XmlElementNode chart model (a series' values, or the plus or minus amounts
// of error bars), written from its callers (this fragment holds no definition of it). The element's name is given by
// the caller. Its literal values (Values) are read in ErrorBarAmountFormat.Values.cs, which builds once
// DataLabelsSerializer does; every other child is kept as it was read and written back.
using System.Collections;

internal partial class ErrorBarAmountFormat
{
    internal static string ElementName;
    internal static string PlusElementName;
    internal static string MinusElementName;

    internal ArrayList OtherElements = new ArrayList();

    internal static string adjf { get { return ElementName; } }
    internal static string TagName { get { return ElementName; } }

    partial void ReadValues(XmlElementNode node, XmlElementNode child, ref bool handled);
    partial void WriteValues(XmlElementNode node);

    internal void Read(XmlElementNode parent, string name)
    {
        XmlElementNode node = parent.dck(name, parent.NamespaceURI);
        OtherElements.Clear();
        foreach (System.Xml.XmlNode child in node.ChildNodes)
        {
            XmlElementNode element = child as XmlElementNode;
            if (element == null)
            {
                continue;
            }
            bool handled = false;
            ReadValues(node, element, ref handled);
            if (!handled)
            {
                OtherElements.Add(element);
            }
        }
    }

    internal void Write(XmlElementNode parent, string name)
    {
        XmlElementNode node = parent.dcl(name, parent.NamespaceURI);
        WriteValues(node);
        foreach (XmlElementNode element in OtherElements)
        {
            node.AppendChild(element);
        }
    }

    internal void ReadXml(XmlElementNode parent, string name) { Read(parent, name); }
    internal void WriteXml(XmlElementNode parent, string name) { Write(parent, name); }
    internal void adjj(XmlElementNode parent, string name) { Read(parent, name); }
    internal void adjk(XmlElementNode parent, string name) { Write(parent, name); }

    static ErrorBarAmountFormat()
    {
        ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 5);
        PlusElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 6);
        MinusElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 7);
    }
}
