/*
 * Holds one connection site of a custom shape geometry: its x and y position and its angle, all
 * kept as strings. It moves the site between XML and a tagged binary block. ParseXml and ToXml
 * handle the XML form, while ToBinary and ReadBinary share tag numbers 0 for X, 1 for Y and 2 for
 * Angle.
 */
using System.Xml;

internal class ConnectionSite : ChartElement
{
    internal string X = null;

    internal string Y = null;

    internal string Angle = null;

    internal override void ParseXml(XmlNode node)
    {
        base.ParseXml(node);
        // Only the ang attribute is read; any other attribute on the element is ignored.
        foreach (XmlAttribute attribute in node.Attributes)
        {
            if (attribute.LocalName == "ang")
            {
                Angle = attribute.Value;
            }
        }
        // Every pos child is read, so when several exist the last x and y found win.
        foreach (XmlNode child in node.ChildNodes)
        {
            if (child.LocalName != "pos")
            {
                continue;
            }
            foreach (XmlAttribute posAttribute in child.Attributes)
            {
                switch (posAttribute.LocalName)
                {
                    case "x":
                        X = posAttribute.Value;
                        break;
                    case "y":
                        Y = posAttribute.Value;
                        break;
                }
            }
        }
    }

    internal override string ToXml(string tagName)
    {
        stringBuilder_0.Append("<").Append(tagName);
        vmethod_35("ang", Angle);
        stringBuilder_0.Append(">");
        // The pos child is written only when at least one coordinate is non-empty; with both null
        // or empty the element carries just the angle attribute.
        if (!string.IsNullOrEmpty(X) || !string.IsNullOrEmpty(Y))
        {
            stringBuilder_0.Append("<a:pos");
            vmethod_35("x", X);
            vmethod_35("y", Y);
            stringBuilder_0.Append("/>");
        }
        stringBuilder_0.Append("</").Append(tagName).Append(">");
        return stringBuilder_0.ToString();
    }

    internal override byte[] ToBinary()
    {
        class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        class61_0.WriteOptionalTaggedUnicode(0, X);
        class61_0.WriteOptionalTaggedUnicode(1, Y);
        class61_0.WriteOptionalTaggedUnicode(2, Angle);
        class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
        return class61_0.GetTrimmedBuffer();
    }

    internal override void ReadBinary(PacketBuffer buffer)
    {
        PacketBuffer reader = buffer;
        // end is the position just past the block, counting the 4-byte length field itself: a
        // length of 20 read at position 100 gives end 100 + 20 + 4 = 124.
        long end = reader.GetReadPosition() + reader.ReadUInt32() + 4L;
        long count = reader.ReadUInt32();
        // Each entry overwrites all three fields from a fresh array, so a tag missing from an
        // entry leaves its field null, only the last entry survives a count above 1, and a count
        // of 0 leaves the fields unchanged.
        for (int i = 0; i < count; i++)
        {
            reader.ReadByte();
            reader.SkipRead(5L);
            string[] values = new string[3];
            byte tag;
            while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
            {
                if (tag < values.Length)
                {
                    values[tag] = reader.ReadSizedString();
                }
            }
            X = values[0];
            Y = values[1];
            Angle = values[2];
        }
        // Seeking to end leaves the reader after the block even when the entries consumed fewer
        // bytes than the length announced.
        reader.SeekRead(end);
    }
}
