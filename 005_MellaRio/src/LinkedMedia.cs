/*
 * Represents media linked through a relationship. It keeps the link and a content type taken from
 * XML attributes and writes them back as r:link and contentType on one self-closing element.
 */
using System;
using System.Xml;

internal class LinkedMedia : MediaReference
{
    internal RelationshipIdHolder MediaLink;

    internal string ContentType;

    internal LinkedMedia()
    {
    }

    internal LinkedMedia(string tagName) : base(tagName)
    {
    }

    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (XmlAttribute xmlAttribute in node.Attributes)
        {
            string localName;
            if ((localName = xmlAttribute.LocalName) != null)
            {
                if (!(localName == "link"))
                {
                    if (localName == "contentType")
                    {
                        this.ContentType = xmlAttribute.Value;
                    }
                }
                else
                {
                    // A link such as rId7 is stored as the number 7 with UseNumericId set, and
                    // int.Parse throws if the text after rId is not a number. Any other text is
                    // kept whole as the relationship name, and each link attribute gets a new
                    // holder.
                    this.MediaLink = new RelationshipIdHolder();
                    if (xmlAttribute.Value.StartsWith("rId"))
                    {
                        this.MediaLink.RelationshipNumber = (uint)int.Parse(xmlAttribute.Value.Substring(3));
                        this.MediaLink.UseNumericId = true;
                    }
                    else
                    {
                        this.MediaLink.RelationshipNumber = 0U;
                        this.MediaLink.UseNumericId = false;
                        this.MediaLink.RelationshipName = xmlAttribute.Value;
                    }
                }
            }
        }
    }

    internal override string ToXmlString(string tagName)
    {
        this.xmlBuilder.Append("<").Append(tagName);
        // MediaLink must be set before writing, since its relationship id is read here.
        this.AppendAttribute("r:link", this.MediaLink.GetRelationshipId());
        this.AppendAttribute("contentType", this.ContentType);
        this.xmlBuilder.Append("/>");
        return this.xmlBuilder.ToString();
    }
}
