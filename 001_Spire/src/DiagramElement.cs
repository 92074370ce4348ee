/// <summary>
/// Round-trips an optional "state" attribute and the items held in edh: ReadXml fills both from an
/// element, and the writer method writes the attribute back only when it is set, then writes each
/// item.
/// </summary>
internal class DiagramElement : ArchivableObject
{
    internal const string DiagramNamespace = "http://schemas.microsoft.com/office/drawing/2008/diagram";

    internal static readonly string DiagramTypeName = "model";

    private string state;

    public DiagramElement()
    {
        edg = "sourceDoc";
    }

    internal override void ReadXml(XmlElementNode reader)
    {
        if (reader.HasAttribute("state"))
        {
            state = reader.GetAttribute("state");
        }
        edh.asmt(reader);
    }

    internal override void __n5feceb66ffc86f38d952786c(XmlElementNode writer)
    {
        if (state != null)
            writer.SetAttribute("state", state);

        foreach (ArchivableObject item in edh)
        {
            // Each item gets its own element, built from "metaData" and the item's edg value, and
            // it is appended to the writer before the item writes its own content into it.
            XmlElementNode itemWriter = (XmlElementNode)writer.dcj().CreateElement("metaData", item.edg, "metaData");
            writer.AppendChild(itemWriter);
            itemWriter.__nd4735e3a265e16eee03f5971();
            item.__n5feceb66ffc86f38d952786c(itemWriter);
        }
    }
}
