/*
 * Models a group shape that holds non-visual properties, group properties and a list of child
 * shapes, and converts it between XML, a tagged binary block and XML text. Reading XML takes two
 * passes: the first picks out the nvGrpSpPr and grpSpPr children and keeps every other node. The
 * second pass attaches cNvPr and cNvGrpSpPr nodes to the non-visual properties built in the first
 * pass and hands all remaining nodes to ShapeFactory as child shapes. ToBytes and ReadBinary use
 * the same tags, 0, 1 and 2, for these three parts.
 */
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Linq;
using System.Xml.Serialization;

internal class GroupShape2 : ChartElement
{
    internal NodeKind5 GetNodeKind()
    {
        return NodeKind5.GroupShape;
    }

    internal GroupShape2()
    {
    }

    internal GroupShape2(string tagName) : base(tagName)
    {
    }

    internal override string ToXmlString(string tagName)
    {
        this.xmlBuilder.Append("<").Append(tagName);
        // The locked-canvas namespace is declared on the group element itself, ahead of its
        // children.
        this.xmlBuilder.Append(" xmlns:lc=\"http://schemas.openxmlformats.org/drawingml/2006/lockedCanvas\">");
        this.AppendChildXml(this.NonVisualProperties, null);
        this.AppendChildXml(this.GroupProperties, null);
        this.AppendChildrenXml<ChartElement>(this.Children);
        this.xmlBuilder.Append("</").Append(tagName).Append(">");
        return this.xmlBuilder.ToString();
    }

    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        // Nodes other than the two property elements are deferred, so the second pass sees
        // NonVisualProperties already built even when cNvPr or cNvGrpSpPr comes before nvGrpSpPr.
        List<XmlNode> list = new List<XmlNode>();
        IEnumerator enumerator = node.ChildNodes.GetEnumerator();
        {
            while (enumerator.MoveNext())
            {
                XmlNode xmlNode = (XmlNode)enumerator.Current;
                string localName;
                if ((localName = xmlNode.LocalName) != null && localName == "nvGrpSpPr")
                {
                    this.NonVisualProperties = new NonVisualGroupProperties();
                    this.NonVisualProperties.ReadXml(xmlNode);
                }
                else if (localName != "grpSpPr")
                {
                    list.Add(xmlNode);
                }
                else
                {
                    this.GroupProperties = new GroupShapeProperties();
                    this.GroupProperties.ReadXml(xmlNode);
                }
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            XmlNode childNode = list[i];
            string localName2;
            if ((localName2 = childNode.LocalName) != null)
            {
                if (!(localName2 == "cNvPr"))
                {
                    if (localName2 == "cNvGrpSpPr")
                    {
                        // Without an nvGrpSpPr element these nodes are dropped rather than
                        // becoming child shapes.
                        if (this.NonVisualProperties != null)
                        {
                            this.NonVisualProperties.GroupLocks = new GroupShapeLocks();
                            this.NonVisualProperties.GroupLocks.ReadXml(childNode);
                        }
                    }
                    else
                    {
                        // Children stays null until the first child shape is found.
                        if (this.Children == null)
                        {
                            this.Children = new List<ChartElement>();
                        }
                        this.Children.Add(ShapeFactory.CreateFromXml(childNode));
                    }
                }
                else if (this.NonVisualProperties != null)
                {
                    this.NonVisualProperties.DrawingProperties = new DrawingProperties();
                    this.NonVisualProperties.DrawingProperties.ReadXml(childNode);
                }
            }
        }
    }

    internal override byte[] ToBytes()
    {
        // GetNodeKind returns GroupShape, so the block is opened with tag 9.
        if (this.GetNodeKind() == NodeKind5.GroupShape)
        {
            this.packetBuffer.BeginTaggedBlock(9);
        }
        else
        {
            this.packetBuffer.BeginTaggedBlock(4);
        }
        this.WriteChild(0, this.NonVisualProperties);
        this.WriteChild(1, this.GroupProperties);
        this.WriteChildList<ChartElement>(2, 0, this.Children);
        this.packetBuffer.EndTaggedBlock();
        return this.packetBuffer.GetTrimmedBuffer();
    }

    internal override void ReadBinary(PacketBuffer buffer)
    {
        // endPosition is the position before the Int32 length, plus the length, plus four, so both
        // the loop and the final seek stop at the end of this record.
        long endPosition = buffer.GetReadPosition() + buffer.ReadInt32() + 4L;
        buffer.SkipWrite(5L);
        // A tag byte other than 0, 1 or 2 is followed by no read, so the loop moves on to the next
        // byte.
        while (buffer.GetReadPosition() < endPosition)
        {
            byte tag = buffer.ReadByte();
            switch (tag)
            {
                case 0:
                    this.NonVisualProperties = new NonVisualGroupProperties();
                    this.NonVisualProperties.ReadBinary(buffer);
                    continue;
                case 1:
                    this.GroupProperties = new GroupShapeProperties();
                    this.GroupProperties.ReadBinary(buffer);
                    continue;
                case 2:
                    {
                        buffer.SkipWrite(4L);
                        // The list holds a UInt32 count of entries. Only an entry whose Int32 is
                        // positive leads to a child being built, and null results from the factory
                        // are dropped.
                        long count = buffer.ReadUInt32();
                        long index = 0L;
                        while (index < count)
                        {
                            buffer.SkipWrite(1L);
                            if (buffer.ReadInt32() > 0L)
                            {
                                ChartElement child = ShapeFactory.CreateFromBinary(buffer);
                                if (child != null)
                                {
                                    if (this.Children == null)
                                    {
                                        this.Children = new List<ChartElement>();
                                    }
                                    this.Children.Add(child);
                                }
                            }
                            index += 1L;
                        }
                        continue;
                    }
            }
        }
        buffer.SeekRead(endPosition);
    }

    internal NonVisualGroupProperties NonVisualProperties;

    internal GroupShapeProperties GroupProperties;

    internal List<ChartElement> Children;

    internal int Ordinal;
}
