/*
 * Represents an embedded media reference that carries a relationship id and a file name, read from
 * XML attributes or from a tagged binary record, and written out as a single self-closing element
 * with r:embed and name attributes.
 */
using System.Security;
using System.Xml;

internal class EmbeddedMedia : MediaReference
{
    internal string FileName;

    internal RelationshipIdHolder EmbedRelation;

    internal EmbeddedMedia()
    {
    }

    internal EmbeddedMedia(string tagName) : base(tagName)
    {
    }

    internal override void ReadBinary(PacketBuffer buffer)
    {
        // The Int32 length counts the bytes after its own four, so with the read position at 100
        // and a length of 20 the record ends at 124.
        long endPosition = buffer.GetReadPosition() + buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        // Tag 0 holds a string that is read only to step over it; any other unknown tag consumes
        // nothing further, and the final seek realigns the reader to the record end.
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    buffer.ReadSizedString();
                    break;
                case 1:
                    this.FileName = buffer.ReadSizedString();
                    break;
            }
        }
        buffer.SeekRead(endPosition);
    }

    internal override string ToXmlString(string tagName)
    {
        this.xmlBuilder.Append("<").Append(tagName);
        // EmbedRelation must be set before writing; the file name is escaped for XML, but the
        // relationship name is not.
        this.xmlBuilder.Append(" r:embed=\"").Append(this.EmbedRelation.RelationshipName).Append("\"");
        this.xmlBuilder.Append(" name=\"").Append(SecurityElement.Escape(this.FileName)).Append("\"");
        this.xmlBuilder.Append("/>");
        return this.xmlBuilder.ToString();
    }

    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (XmlAttribute xmlAttribute in node.Attributes)
        {
            string localName;
            if ((localName = xmlAttribute.LocalName) != null)
            {
                if (!(localName == "embed"))
                {
                    if (localName == "name")
                    {
                        this.FileName = xmlAttribute.Value;
                    }
                }
                else
                {
                    // An existing holder is reused, so only its name is replaced.
                    if (this.EmbedRelation == null)
                    {
                        this.EmbedRelation = new RelationshipIdHolder();
                    }
                    this.EmbedRelation.RelationshipName = xmlAttribute.Value;
                }
            }
        }
    }
}
