/*
 * Holds the shape properties of a group (a transform, fill, outline, 3D scene and a
 * black-and-white mode) and converts them to and from XML and a binary record. In the binary form
 * the mode sits in an attribute section between the two limit bytes. Child records tagged 0 to 3
 * follow, for transform, fill, outline and scene, and ReadBinary reads the two sections in that
 * same order. The XML output writes the children in the same order too.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

internal class GroupShapeProperties : ChartElement
{
    internal ShapeTransform Transform;

    internal FillProperties Fill;

    internal EffectList Outline;

    internal Scene3D Scene;

    internal List<Effect> Effects;

    internal ColorMode BlackWhiteMode;

    internal NodeKind5 GetNodeKind()
    {
        return NodeKind5.GroupShapeProperties;
    }

    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        // Only bwMode is read from the element's attributes, and its text is kept as the preset
        // name without being checked.
        foreach (XmlAttribute xmlAttribute in node.Attributes)
        {
            if (xmlAttribute.LocalName == "bwMode")
            {
                this.BlackWhiteMode = new ColorMode();
                this.BlackWhiteMode.PresetName = xmlAttribute.Value;
            }
        }
        IEnumerator enumerator2 = node.ChildNodes.GetEnumerator();
        {
            while (enumerator2.MoveNext())
            {
                XmlNode xmlNode = (XmlNode)enumerator2.Current;
                string localName;
                if ((localName = xmlNode.LocalName) != null)
                {
                    // Only xfrm and scene3d are picked out here; the fill and outline children are
                    // found below by their own readers.
                    if (!(localName == "xfrm"))
                    {
                        if (localName == "scene3d")
                        {
                            this.Scene = new Scene3D("a:scene3d");
                            this.Scene.ReadXml(xmlNode);
                        }
                    }
                    else
                    {
                        this.Transform = new ShapeTransform("a:xfrm");
                        this.Transform.ReadXml(xmlNode);
                    }
                }
            }
        }
        // Fill and Outline are created on every XML read and given the whole node, so they are
        // never null after ReadXml, even when the element contains neither.
        this.Fill = new FillProperties();
        this.Fill.ReadXml(node);
        this.Outline = new EffectList();
        this.Outline.ReadFromParent(node);
    }

    internal override string ToXmlString(string tagName)
    {
        this.xmlBuilder.Append("<").Append(tagName);
        // The mode attribute is written only when one was read or set.
        if (this.BlackWhiteMode != null)
        {
            this.xmlBuilder.Append(" bwMode=\"").Append(this.BlackWhiteMode.PresetName);
            this.xmlBuilder.Append("\"");
        }
        this.xmlBuilder.Append(">");
        this.AppendChildXml(this.Transform, null);
        this.AppendChildXml(this.Fill, null);
        this.AppendChildXml(this.Outline, null);
        this.AppendChildXml(this.Scene, null);
        this.xmlBuilder.Append("</").Append(tagName).Append(">");
        return this.xmlBuilder.ToString();
    }

    internal override byte[] ToBytes()
    {
        this.packetBuffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        // The attribute section has its own tag numbers, so tag 0 here is the mode, not the
        // transform child.
        this.WritePresetValue(0, this.BlackWhiteMode);
        this.packetBuffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
        this.WriteChildRecord(0, this.Transform);
        this.WriteChild(1, this.Fill);
        this.WriteChild(2, this.Outline);
        this.WriteChildRecord(3, this.Scene);
        return this.packetBuffer.GetTrimmedBuffer();
    }

    internal override void ReadBinary(PacketBuffer buffer)
    {
        long endPosition = buffer.GetReadPosition() + buffer.ReadInt32() + 4L;
        buffer.SkipRead(1L);
        byte tag;
        // A tag other than 0 ends the attribute loop early, and the child loop then starts right
        // after that byte.
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag != 0)
            {
                break;
            }
            this.BlackWhiteMode = new ColorMode();
            this.BlackWhiteMode.SetPreset(buffer.ReadByte());
        }
        // A child tag outside 0 to 3 reads nothing more, and the final seek moves to the recorded
        // end whatever the children consumed.
        while (buffer.GetReadPosition() < endPosition)
        {
            switch (buffer.ReadByte())
            {
                case 0:
                    this.Transform = new ShapeTransform("a:xfrm");
                    this.Transform.ReadBinary(buffer);
                    break;
                case 1:
                    this.Fill = new FillProperties();
                    this.Fill.ReadBinary(buffer);
                    break;
                case 2:
                    this.Outline = new EffectList();
                    this.Outline.ReadBinary(buffer);
                    break;
                case 3:
                    this.Scene = new Scene3D("a:scene3d");
                    this.Scene.ReadBinary(buffer);
                    break;
            }
        }
        buffer.SeekRead(endPosition);
    }

    public GroupShapeProperties()
    {
    }
}
