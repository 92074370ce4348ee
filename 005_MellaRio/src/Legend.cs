/*
 * Models a chart legend: position, a list of legend entries, layout, an overlay switch, shape and
 * text formatting, and extensions. ReadFromXml dispatches each child element to the matching type;
 * it collects every legendEntry in a list and keeps one instance of each other part. ToXmlString
 * writes the parts in a fixed order into the shared Builder. WriteBinary emits the same parts
 * except the extension list, under their own element ids.
 */
using System.Collections.Generic;
using System.Xml;

class Legend : ChartElement
{
    internal LegendPosition Position = null;
    /// <summary>
    /// The constructor creates this list empty, so reads can add to it and both writers can loop
    /// without a null check. Null items are skipped when writing XML.
    /// </summary>
    internal List<LegendEntry> Entries = null;
    internal Layout2 Layout = null;
    internal BooleanValue Overlay = null;
    internal ShapeProperties ShapeProperties = null;
    internal TextBody TextProperties = null;
    internal ExtensionList ExtensionList = null;
    internal Legend() : base() { Entries = new List<LegendEntry>(); }

    internal override byte[] WriteBinary()
    {
        WriteElement(ElementIds.LegendPos, Position);
        // Entries are written one tagged element each, in list order, right after the position.
        foreach (LegendEntry entry in Entries)
        {
            WriteElement(ElementIds.LegendEntry, entry);
        }

        WriteElement(ElementIds.LegendLayout, Layout);
        WriteElement(ElementIds.LegendOverlay, Overlay);
        // Shape properties go through WriteShape rather than WriteElement.
        WriteShape(ElementIds.LegendShapeProperties, ShapeProperties);
        WriteElement(ElementIds.LegendTextProperties, TextProperties);
        return Writer.ToArray();
    }

    internal override void ReadFromXml(XmlNode node)
    {
        base.ReadFromXml(node);
        // Matching is by local name. A second legendPos, layout, overlay, spPr, txPr or extLst
        // replaces the first one, while every legendEntry is appended to the list.
        foreach (XmlNode child in node.ChildNodes){
            switch (child.LocalName){
                case "legendEntry":
                    {
                        var entry = new LegendEntry();
                        entry.ReadFromXml(child);
                        Entries.Add(entry);
                    }
                    break;
                case "legendPos":
                    {
                        Position = new LegendPosition();
                        Position.ReadFromXml(child);
                    }
                    break;
                case "layout":
                    {
                        Layout = new Layout2();
                        Layout.ReadFromXml(child);
                    }
                    break;
                case "overlay":
                    {
                        Overlay = new BooleanValue();
                        Overlay.ReadFromXml(child);
                    }
                    break;
                case "spPr":
                    {
                        ShapeProperties = new ShapeProperties();
                        // Shape and text properties are parsed with their own methods, ParseXml
                        // and LoadXml, instead of ReadFromXml.
                        ShapeProperties.ParseXml(child);
                    }
                    break;

                case "txPr":
                    {
                        // The TextBody is constructed with the name a:txPr, while ToXmlString
                        // passes c:txPr when writing it back.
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
        // Output order is legendPos, the legendEntry items, layout, overlay, spPr, txPr, extLst,
        // regardless of the order in which they were read.
        Builder.Append(">");
        if (Position != null)
        {
            Builder.Append(Position.ToXmlString("c:legendPos"));
        }

        for (int index = 0; index < Entries.Count; index++) {
            LegendEntry entry = Entries[index];
            if (entry != null){
                Builder.Append(entry.ToXmlString("c:legendEntry"));
            }
        }

        if (Layout != null)
        {
            Builder.Append(Layout.ToXmlString("c:layout"));
        }

        if (Overlay != null)
        {
            Builder.Append(Overlay.ToXmlString("c:overlay"));
        }

        if (ShapeProperties != null)
        {
            // ToText takes no tag name, so the element name for the shape properties comes from
            // that type.
            Builder.Append(ShapeProperties.ToText());
        }

        if (TextProperties != null) {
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
