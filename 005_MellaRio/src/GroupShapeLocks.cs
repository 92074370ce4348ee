/*
 * Holds seven optional lock flags for a group shape and moves them between XML attributes on an
 * a:grpSpLocks element, XML text and a tagged binary form. Each flag is a nullable bool, so an
 * absent setting stays null. ToBytes and ReadBinary both use tags 0 through 6, in this order:
 * noChangeAspect, noGrp, noMove, noResize, noRot, noSelect, noUngrp. Keeping that order the same
 * in both methods lets a written record read back into the same fields.
 */
using System.Xml;

internal class GroupShapeLocks : ChartElement
{
    internal bool? NoChangeAspect;

    internal bool? NoGroup;

    internal bool? NoMove;

    internal bool? NoResize;

    internal bool? NoRotation;

    internal bool? NoSelect;

    internal bool? NoUngroup;

    internal GroupShapeLocks()
    {
    }

    internal GroupShapeLocks(string tagName) : base(tagName)
    {
    }

    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        // The flags are read from the grpSpLocks children of the given node, not from the node's
        // own attributes; when several such children occur, later attributes overwrite earlier
        // ones.
        foreach (XmlNode xmlNode in node.ChildNodes)
        {
            if (xmlNode.LocalName == "grpSpLocks")
            {
                foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
                {
                    string localName = xmlAttribute.LocalName;
                    // Attributes with other names are ignored and leave their flag null.
                    switch (localName)
                    {
                        case "noChangeAspect":
                            this.NoChangeAspect = new bool?(this.ParseBool(xmlAttribute.Value));
                            break;
                        case "noGrp":
                            this.NoGroup = new bool?(this.ParseBool(xmlAttribute.Value));
                            break;
                        case "noMove":
                            this.NoMove = new bool?(this.ParseBool(xmlAttribute.Value));
                            break;
                        case "noResize":
                            this.NoResize = new bool?(this.ParseBool(xmlAttribute.Value));
                            break;
                        case "noRot":
                            this.NoRotation = new bool?(this.ParseBool(xmlAttribute.Value));
                            break;
                        case "noSelect":
                            this.NoSelect = new bool?(this.ParseBool(xmlAttribute.Value));
                            break;
                        case "noUngrp":
                            this.NoUngroup = new bool?(this.ParseBool(xmlAttribute.Value));
                            break;
                    }
                }
            }
        }
    }

    internal override string ToXmlString(string tagName)
    {
        // The wrapper tag comes from the caller, while the inner element is always written as
        // a:grpSpLocks, with AppendBoolAttribute given each nullable flag.
        this.xmlBuilder.Append("<").Append(tagName).Append(">");
        this.xmlBuilder.Append("<a:grpSpLocks");
        this.AppendBoolAttribute("noChangeAspect", this.NoChangeAspect);
        this.AppendBoolAttribute("noGrp", this.NoGroup);
        this.AppendBoolAttribute("noMove", this.NoMove);
        this.AppendBoolAttribute("noResize", this.NoResize);
        this.AppendBoolAttribute("noRot", this.NoRotation);
        this.AppendBoolAttribute("noSelect", this.NoSelect);
        this.AppendBoolAttribute("noUngrp", this.NoUngroup);
        this.xmlBuilder.Append("/>");
        this.xmlBuilder.Append("</").Append(tagName).Append(">");
        return this.xmlBuilder.ToString();
    }

    internal override byte[] ToBytes()
    {
        // The two limit bytes bracket the tagged flags, marking where this section starts and
        // ends.
        this.packetBuffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        this.packetBuffer.WriteOptionalBool(0, this.NoChangeAspect);
        this.packetBuffer.WriteOptionalBool(1, this.NoGroup);
        this.packetBuffer.WriteOptionalBool(2, this.NoMove);
        this.packetBuffer.WriteOptionalBool(3, this.NoResize);
        this.packetBuffer.WriteOptionalBool(4, this.NoRotation);
        this.packetBuffer.WriteOptionalBool(5, this.NoSelect);
        this.packetBuffer.WriteOptionalBool(6, this.NoUngroup);
        this.packetBuffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
        return this.packetBuffer.GetTrimmedBuffer();
    }

    internal override void ReadBinary(PacketBuffer buffer)
    {
        // The record length excludes its own four bytes, so a read position of 50 and a length of
        // 16 give an end of 70.
        long endPosition = buffer.GetReadPosition() + buffer.ReadInt32() + 4L;
        buffer.SkipWrite(1L);
        // A tag outside 0 to 6 reads no value, so the loop moves straight to the next byte until
        // the recorded end.
        while (buffer.GetReadPosition() < endPosition)
        {
            switch (buffer.ReadByte())
            {
                case 0:
                    this.NoChangeAspect = new bool?(buffer.ReadBool());
                    break;
                case 1:
                    this.NoGroup = new bool?(buffer.ReadBool());
                    break;
                case 2:
                    this.NoMove = new bool?(buffer.ReadBool());
                    break;
                case 3:
                    this.NoResize = new bool?(buffer.ReadBool());
                    break;
                case 4:
                    this.NoRotation = new bool?(buffer.ReadBool());
                    break;
                case 5:
                    this.NoSelect = new bool?(buffer.ReadBool());
                    break;
                case 6:
                    this.NoUngroup = new bool?(buffer.ReadBool());
                    break;
            }
        }
        buffer.SeekRead(endPosition);
    }
}
