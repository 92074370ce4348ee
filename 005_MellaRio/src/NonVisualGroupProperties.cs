/*
 * Holds the non-visual part of a group (drawing properties, group locks and application
 * properties), read from XML or a binary record and written to XML or bytes. The three parts use
 * tags 0, 1 and 2 in ToBytes and ReadBinary, and appear in that order in the XML output. Parts
 * read from XML get p: tag names, while parts read from binary get xdr: names, so the names
 * written later depend on which reader built the object.
 */
using System.Collections;
using System.Xml;

internal class NonVisualGroupProperties : ChartElement
{
    internal NodeKind5 GetNodeKind()
    {
        return NodeKind5.NonVisualGroupProperties;
    }

    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        // Children with other names are skipped, and a repeated child replaces the earlier one.
        IEnumerator enumerator = node.ChildNodes.GetEnumerator();
        {
            while (enumerator.MoveNext())
            {
                XmlNode xmlNode = (XmlNode)enumerator.Current;
                string localName;
                if ((localName = xmlNode.LocalName) != null)
                {
                    if (!(localName == "cNvPr"))
                    {
                        if (!(localName == "cNvGrpSpPr"))
                        {
                            if (localName == "nvPr")
                            {
                                this.ApplicationProperties = new ApplicationProperties("p:nvPr");
                                this.ApplicationProperties.ReadXml(xmlNode);
                            }
                        }
                        else
                        {
                            this.GroupLocks = new GroupShapeLocks("p:cNvGrpSpPr");
                            this.GroupLocks.ReadXml(xmlNode);
                        }
                    }
                    else
                    {
                        this.DrawingProperties = new DrawingProperties("p:cNvPr");
                        this.DrawingProperties.ReadXml(xmlNode);
                    }
                }
            }
        }
    }

    internal override string ToXmlString(string tagName)
    {
        this.xmlBuilder.Append("<").Append(tagName).Append(">");
        this.AppendChildXml(this.DrawingProperties, null);
        this.AppendChildXml(this.GroupLocks, null);
        this.AppendChildXml(this.ApplicationProperties, null);
        this.xmlBuilder.Append("</").Append(tagName).Append(">");
        return this.xmlBuilder.ToString();
    }

    internal override byte[] ToBytes()
    {
        // No marker or length is written here; only the three tagged children go into the buffer.
        this.WriteChild(0, this.DrawingProperties);
        this.WriteChild(1, this.GroupLocks);
        this.WriteChild(2, this.ApplicationProperties);
        return this.packetBuffer.GetTrimmedBuffer();
    }

    internal override void ReadBinary(PacketBuffer buffer)
    {
        // The record ends at the start position plus the Int32 length plus its four bytes; a tag
        // other than 0 to 2 reads nothing further before the next tag byte.
        long endPosition = buffer.GetReadPosition() + buffer.ReadInt32() + 4L;
        while (buffer.GetReadPosition() < endPosition)
        {
            byte tag = buffer.ReadByte();
            switch (tag)
            {
                case 0:
                    this.DrawingProperties = new DrawingProperties("xdr:cNvPr");
                    this.DrawingProperties.ReadBinary(buffer);
                    continue;
                case 1:
                    // The locks part is named xdr:cNvGrpSpPr on this path.
                    this.GroupLocks = new GroupShapeLocks("xdr:cNvGrpSpPr");
                    this.GroupLocks.ReadBinary(buffer);
                    continue;
                case 2:
                    this.ApplicationProperties = new ApplicationProperties("xdr:nvPr");
                    this.ApplicationProperties.ReadBinary(buffer);
                    continue;
            }
        }
        buffer.SeekRead(endPosition);
    }

    public NonVisualGroupProperties()
    {
    }

    internal DrawingProperties DrawingProperties;

    internal GroupShapeLocks GroupLocks;

    internal ApplicationProperties ApplicationProperties;
}
