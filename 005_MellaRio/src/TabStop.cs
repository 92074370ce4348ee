/*
 * Holds one tab stop's position and alignment, read from the pos and algn attributes and written
 * as a self-closing element. In binary it is stored as a terminated tag list that
 * ParagraphProperties.Deserialize reads back.
 */
using System.Xml;

internal class TabStop : ChartElement
{
    internal int? Position;

    internal TabAlignType Alignment;

    internal TabStop()
        : base("a:tab")
    {
    }



    internal TabStop(string tagName)
        : base(tagName)
    {
    }



    internal override void LoadXml(XmlNode node)
    {
        base.LoadXml(node);
        foreach (XmlAttribute item in node.Attributes)
        {
            string localName = item.LocalName;
            switch (localName)
            {
                case "pos":
                    // int.Parse throws on a pos that is not an integer, and the value is stored
                    // without a range check.
                    Position = int.Parse(item.Value);
                    break;
                case "algn":
                    Alignment = new TabAlignType();
                    Alignment.SetTabAlign(item.Value);
                    break;
            }
        }
    }



    internal override byte[] Serialize()
    {
        // Alignment goes under tag 0 and Position under tag 1, between the opening and closing
        // marker bytes.
        class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        vmethod_17(0, Alignment);
        class61_0.WriteOptionalInt(1, Position);
        class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
        return class61_0.GetTrimmedBuffer();
    }



    internal override string ToXml(string tagName)
    {
        stringBuilder_0.Append("<").Append(tagName);
        vmethod_23("pos", Position);
        vmethod_19("algn", Alignment);
        stringBuilder_0.Append(" />");
        return stringBuilder_0.ToString();
    }
}
