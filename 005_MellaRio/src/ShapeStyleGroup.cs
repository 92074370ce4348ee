/*
 * Holds three parts of a shape, ColorStyle, FillStyle and Style, writes them to XML or a tagged
 * binary block, and reads them back only from binary. The tags 0, 1 and 2 match between ToBytes
 * and ReadBinary, and the parameterless constructor sets the namespace prefix to p.
 */
using System.Linq;

internal class ShapeStyleGroup : ShapeFactory
{
    internal ShapeStyleGroup()
    {
        this.NamespacePrefix = "p";
    }

    internal ShapeStyleGroup(string tagName) : base(tagName)
    {
    }

    internal NodeKind5 GetNodeKind()
    {
        return NodeKind5.Shape;
    }

    internal override byte[] ToBytes()
    {
        // The block is opened with tag 3 and closed after the three children are written.
        this.packetBuffer.BeginTaggedBlock(3);
        this.WriteChild(0, this.ColorStyle);
        this.WriteChild(1, this.FillStyle);
        this.WriteChildRecord(2, this.Style);
        this.packetBuffer.EndTaggedBlock();
        return this.packetBuffer.GetTrimmedBuffer();
    }

    internal override string ToXmlString(string tagName)
    {
        this.xmlBuilder.Append("<").Append(tagName).Append(">");
        this.AppendChildXml(this.ColorStyle, null);
        this.AppendChildXml(this.FillStyle, null);
        this.AppendChildXml(this.Style, null);
        this.xmlBuilder.Append("</").Append(tagName).Append(">");
        return this.xmlBuilder.ToString();
    }

    internal override void ReadBinary(PacketBuffer buffer)
    {
        // Reading stops at the start position plus the Int32 length plus four. Style is always
        // named p:style when read here, and unknown tags read nothing further.
        long endPosition = buffer.GetReadPosition() + buffer.ReadInt32() + 4L;
        while (buffer.GetReadPosition() < endPosition)
        {
            byte tag = buffer.ReadByte();
            switch (tag)
            {
                case 0:
                    this.ColorStyle = new NonVisualShapeProperties();
                    this.ColorStyle.ReadBinary(buffer);
                    continue;
                case 1:
                    this.FillStyle = new ShapeProperties();
                    this.FillStyle.ReadBinary(buffer);
                    continue;
                case 2:
                    this.Style = new StyleReference("p:style");
                    this.Style.ReadBinary(buffer);
                    continue;
            }
        }
        buffer.SeekRead(endPosition);
    }

    internal NonVisualShapeProperties ColorStyle;

    internal ShapeProperties FillStyle;

    internal StyleReference Style;
}
