/*
 * Describes one legend entry: an index, an optional delete switch, text formatting and extensions.
 * ReadFromXml fills each part from the matching child, and ToXmlString writes them back in the
 * order idx, delete, txPr, extLst. WriteBinary emits the same four parts under their own ids.
 */
using System.Xml;

class LegendEntry : ChartElement
{
    internal IdValue Index = null;
    internal BooleanValue Delete = null;
    internal TextBody TextProperties = null;
    internal ExtensionList ExtensionList = null;

    internal LegendEntry() : base(){ }

    internal override byte[] WriteBinary()
    {
        WriteElement(ElementIds.LegendEntryIndex, Index);
        WriteElement(ElementIds.LegendEntryDelete, Delete);
        WriteElement(ElementIds.LegendEntryTextProperties, TextProperties);
        WriteElement(ElementIds.LegendEntryExtensionList, ExtensionList);
        return Writer.ToArray();
    }

    internal override void ReadFromXml(XmlNode node)
    {
        base.ReadFromXml(node);
        foreach (XmlNode child in node.ChildNodes){
            // A repeated child replaces the earlier object, and children with other local names
            // are ignored.
            switch (child.LocalName) {
                case "idx":
                    {
                        Index = new IdValue();
                        // IdValue is read through its own LoadFromXml method rather than
                        // ReadFromXml.
                        Index.LoadFromXml(child);
                    }
                    break;
                case "delete":
                    {
                        Delete = new BooleanValue();
                        Delete.ReadFromXml(child);
                    }
                    break;
                case "txPr":
                    {
                        TextProperties = new TextBody("a:txPr");
                        TextProperties.LoadXml(child);
                    }
                    break;
                case "extLst":
                    {
                        ExtensionList = new ExtensionList();
                        ExtensionList.ReadFromXml(child);
                    }
                    break;
            }
        }
    }

    internal override string ToXmlString(string tagName)
    {
        Builder.Append("<");
        Builder.Append(tagName);
        // An entry with no parts set is written as an empty tag pair.
        Builder.Append(">");
        if (Index != null)
        {
            // The index is written by hand as a val attribute from Index.Value rather than through
            // an IdValue writer. An index of 2 therefore appears as <c:idx val="2"/>.
            Builder.Append("<c:idx val=\"");
            Builder.Append(Index.Value);
            Builder.Append("\"/>");
        }

        if (Delete != null)
        {
            Builder.Append(Delete.ToXmlString("c:delete"));
        }

        if (TextProperties != null)
        {
            Builder.Append(TextProperties.ToXml("c:txPr"));
        }

        if (ExtensionList != null)
        {
            Builder.Append(ExtensionList.ToXmlString("c:extLst"));
        }

        Builder.Append("</");
        Builder.Append(tagName);
        Builder.Append(">");
        return Builder.ToString();
    }
}
