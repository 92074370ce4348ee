/*
 * Holds a chart's link to external data: a relationship id taken from the element's own
 * attributes, plus an optional autoUpdate child holding a boolean. ReadFromXml builds both parts,
 * and ToXmlString puts the id on the opening tag and the flag inside it.
 */
using System.Xml;

class ExternalData2 : ChartElement
{
    internal BooleanValue AutoUpdate = null;
    internal ExternalRelation Relation = null;
    internal ExternalData2() : base()
    {
    }

    internal override byte[] WriteBinary() { return new byte[0]; }

    internal override void ReadFromXml(XmlNode node)
    {
        base.ReadFromXml(node);
        // A relation object is created for every element read, so after ReadFromXml Relation is
        // not null and the r:id attribute is written, whatever ExternalRelation found.
        this.Relation = new ExternalRelation();
        this.Relation.ReadFromXml(node);
        foreach (XmlNode child in node.ChildNodes){
            if (child.LocalName == "autoUpdate"){
                this.AutoUpdate = new BooleanValue();
                this.AutoUpdate.ReadFromXml(child);
            }
        }
    }

    internal override string ToXmlString(string tagName)
    {
        Builder.Append("<");
        Builder.Append(tagName);
        if (this.Relation != null) {
            Builder.Append(" r:id=\"").Append(this.Relation.RelationId).Append("\"");
        }

        Builder.Append(">");
        if (this.AutoUpdate != null) {
            Builder.Append(this.AutoUpdate.ToXmlString("c:autoUpdate"));
        }

        Builder.Append("</");
        Builder.Append(tagName);
        Builder.Append(">");
        return Builder.ToString();
    }
}
