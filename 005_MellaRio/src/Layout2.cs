/*
 * Wraps an optional manual layout and an optional extension list. ReadFromXml creates each child
 * it finds, and ToXmlString writes them in that order inside the given tag. WriteBinary emits only
 * the manual layout.
 */
using System.Xml;

class Layout2 : ChartElement
{
    internal ManualLayout ManualLayout = null;
    internal ExtensionList ExtensionList = null;

    internal Layout2() : base() { }

    internal override byte[] WriteBinary()
    {
        WriteElement(ElementIds.LayoutManualLayout, ManualLayout);
        return Writer.ToArray();
    }

    internal override void ReadFromXml(XmlNode node)
    {
        base.ReadFromXml(node);
        // Enumerating the node walks its direct children. Matching is by local name, and a
        // repeated child replaces the earlier object.
        foreach (XmlNode child in node) {
            switch (child.LocalName) {
                case "manualLayout":
                    {
                        ManualLayout = new ManualLayout();
                        ManualLayout.ReadFromXml(child);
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
        // With neither child set, the result is just an opening and closing tag pair.
        Builder.Append(">");
        if (ManualLayout != null)
        {
            Builder.Append(ManualLayout.ToXmlString("c:manualLayout"));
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
