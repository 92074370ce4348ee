/*
 * Holds a shape's non-visual properties as three optional parts (cNvPr, cNvCxnSpPr, nvPr), loaded
 * from XML or a binary packet and written back as XML text or bytes. A read sets a part only when
 * its element or tag appears, so absent parts keep their previous value. Both writers use the
 * fixed order Drawing, ConnectorLocks, AppProperties.
 */
using System.Xml;

/// <summary>
/// 非可视形状属性。
/// </summary>
internal class NonVisualShapeProperties : ChartElement
{
    internal DrawingProperties Drawing;
    internal NonVisualConnectorProperties ConnectorLocks;
    internal ApplicationProperties AppProperties;

    internal NonVisualShapeProperties()
    {
        // Only the parameterless constructor sets string_1 to "p".
        this.string_1 = "p";
    }

    internal NonVisualShapeProperties(string name)
        : base(name)
    {
    }

    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        // Unknown child elements are ignored, and a repeated element replaces the part read before
        // it.
        foreach (XmlNode childNode in node.ChildNodes)
        {
            switch (childNode.LocalName)
            {
                case "cNvPr":
                    this.Drawing = new DrawingProperties();
                    this.Drawing.ReadXml(childNode);
                    break;
                case "cNvCxnSpPr":
                    this.ConnectorLocks = new NonVisualConnectorProperties();
                    this.ConnectorLocks.ReadXml(childNode);
                    break;
                case "nvPr":
                    this.AppProperties = new ApplicationProperties();
                    this.AppProperties.ReadXml(childNode);
                    break;
            }
        }
    }

    internal override string WriteXml(string name)
    {
        (this.stringBuilder_0).Append("<").Append(name).Append(">");
        this.vmethod_39(this.Drawing, null);
        this.vmethod_39(this.ConnectorLocks, null);
        this.vmethod_39(this.AppProperties, null);
        (this.stringBuilder_0).Append("</").Append(name).Append(">");
        // Returns everything accumulated in stringBuilder_0, not only the text appended here.
        return this.stringBuilder_0.ToString();
    }

    internal override byte[] ToBytes()
    {
        // Tags 0, 1 and 2 must match the cases in ReadBinary.
        this.method_8(0, this.Drawing);
        this.method_8(1, this.ConnectorLocks);
        this.method_8(2, this.AppProperties);
        return this.class61_0.GetTrimmedBuffer();
    }

    internal override void ReadBinary(PacketBuffer buffer)
    {
        // The operands are evaluated left to right, so a prefix at position 100 holding 20 gives
        // end 124, four prefix bytes plus the body.
        long end = buffer.GetReadPosition() + (long)buffer.ReadInt32() + 4L;
        while (buffer.GetReadPosition() < end)
        {
            // A tag byte with no case consumes only that byte.
            switch (buffer.ReadByte())
            {
                case 0:
                    this.Drawing = new DrawingProperties();
                    this.Drawing.ReadBinary(buffer);
                    break;
                case 1:
                    this.ConnectorLocks = new NonVisualConnectorProperties();
                    this.ConnectorLocks.ReadBinary(buffer);
                    break;
                case 2:
                    this.AppProperties = new ApplicationProperties();
                    this.AppProperties.ReadBinary(buffer);
                    break;
            }
        }
        // Leaves the reader at the declared end even if the parts consumed fewer bytes.
        buffer.SeekRead(end);
    }
}
