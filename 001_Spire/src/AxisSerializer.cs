// AxisSerializer: the text of a chart series of the XmlElementNode model, written from its callers (this fragment holds
// no definition of it). No caller reads its content, so it keeps the element as it was read and writes it back; its
// callers name the two steps in three ways each.
internal class AxisSerializer
{
    internal static string ElementName;
    internal XmlElementNode Content;

    internal static string dqm { get { return ElementName; } }

    internal void ReadXml(XmlElementNode parent) { Content = parent.dck(ElementName, parent.NamespaceURI); }
    internal void WriteXml(XmlElementNode parent)
    {
        if (Content != null)
        {
            parent.AppendChild(Content);
        }
    }
    internal void dqn(XmlElementNode parent) { ReadXml(parent); }
    internal void dqo(XmlElementNode parent) { WriteXml(parent); }
    internal void ReadAxis(XmlElementNode parent) { ReadXml(parent); }
    internal void WriteAxis(XmlElementNode parent) { WriteXml(parent); }

    static AxisSerializer() { ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 19); }
}
