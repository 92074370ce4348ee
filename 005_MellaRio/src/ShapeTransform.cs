/*
 * Holds a DrawingML xfrm transform (offset, extent, child offset, child extent, horizontal and
 * vertical flips, and rotation) and converts it between a tagged binary block, an XML element and
 * XML text. Each value is nullable and null means absent, so WriteXml emits only values that are
 * set. Binary tags 0 to 10 number the eleven values in one fixed order that ReadBinary and
 * WriteBinary share. ReadXml reads the flips and rotation from the element's attributes and hands
 * each child (off, ext, chOff, chExt) to its own reader, which parses the integer attributes.
 */
using System;
using System.Xml;
using System.Text;

internal class ShapeTransform : ChartElement
{
    //示例
    //<pic:spPr>
    //    <a:xfrm>
    //      <a:off x="457200" y="1600200"/>
    //      <a:ext cx="3600000" cy="2314949"/>
    //      <a:chOff x="457200" y="1600200"/>
    //      <a:chExt cx="3600000" cy="2314949"/>
    //    </a:xfrm>
    //    <a:prstGeom prst="rect">
    //      <a:avLst/>
    //    </a:prstGeom>
    //</pic:spPr>

    internal int? OffsetX;//x
    internal int? OffsetY;//y
    internal int? ExtentCx;//cx
    internal int? ExtentCy;//cy
    internal int? ChildOffsetX;//chOff x
    internal int? ChildOffsetY;//chOff y
    internal int? ChildExtentCx;//chExt x
    internal int? ChildExtentCy;//chExt y
    /// <summary>
    /// FlipH and FlipV are null when the attribute is absent; WriteXml writes them only when true,
    /// so an explicit false does not reach the XML text.
    /// </summary>
    internal bool? FlipH;//flipH
    internal bool? FlipV;//flipV
    /// <summary>
    /// Rotation is kept as read; DrawingML counts rot in 60,000ths of a degree, so 5400000 is a
    /// quarter turn.
    /// </summary>
    internal int? Rotation;//rot
    internal string ExType;//ExType
    internal ShapeTransform(string tagName)
        : base(tagName)
    {
    }

    /// <summary>
    /// Reads a block that starts with a 4-byte length and one more byte, then tag bytes each
    /// followed by its value, until SecondaryByteLimit.
    /// </summary>
    internal override void ReadBinary(PacketBuffer buffer)
    {
        string_1 = "a";
        string_0 = "xfrm";
        // The end offset counts from the start of the length field: at position 200 with length 60
        // the block ends at 200 + 60 + 4 = 264, and the closing SeekRead moves there however much
        // the loop consumed.
        long num = (long)(((ulong)(buffer.GetReadPosition()) + (ulong)(buffer.ReadInt32())) + 4ul);
        // One byte is skipped before the tags; WriteBinary likewise begins its tag list with the
        // single PrimaryByteLimit byte.
        buffer.SkipRead(1);
        byte num2;
        while ((num2 = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (num2)
            {
                // Tags 0 to 7 and 10 carry a 32-bit integer, tags 8 and 9 a Boolean; these are the
                // tag numbers WriteBinary passes.
                case 0:
                    OffsetX = buffer.ReadInt32();
                    break;
                case 1:
                    OffsetY = buffer.ReadInt32();
                    break;
                case 2:
                    ExtentCx = buffer.ReadInt32();
                    break;
                case 3:
                    ExtentCy = buffer.ReadInt32();
                    break;
                case 4:
                    ChildOffsetX = buffer.ReadInt32();
                    break;
                case 5:
                    ChildOffsetY = buffer.ReadInt32();
                    break;
                case 6:
                    ChildExtentCx = buffer.ReadInt32();
                    break;
                case 7:
                    ChildExtentCy = buffer.ReadInt32();
                    break;
                case 8:
                    FlipH = buffer.ReadBool();
                    break;
                case 9:
                    FlipV = buffer.ReadBool();
                    break;
                case 10:
                    Rotation = buffer.ReadInt32();
                    break;
            }
        }
        buffer.SeekRead(num);
    }
    /// <summary>
    /// Writes the eleven values under the same tags ReadBinary dispatches on, framed by
    /// PrimaryByteLimit and SecondaryByteLimit; how a null value is written is left to vmethod_20
    /// and vmethod_12.
    /// </summary>
    internal override Byte[] WriteBinary()
    {
        class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        vmethod_20(0, OffsetX);
        vmethod_20(1, OffsetY);
        vmethod_20(2, ExtentCx);
        vmethod_20(3, ExtentCy);
        vmethod_20(4, ChildOffsetX);
        vmethod_20(5, ChildOffsetY);
        vmethod_20(6, ChildExtentCx);
        vmethod_20(7, ChildExtentCy);
        vmethod_12(8, FlipH);
        vmethod_12(9, FlipV);
        vmethod_20(10, Rotation);
        class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
        return class61_0.GetTrimmedBuffer();
    }

    internal override void ReadXml(XmlNode node)
    {
        //<xfrm flipH="1" flipV="1" rot="20">
        //      <off x="457200" y="1600200"/>
        //      <ext cx="3600000" cy="2314949"/>
        //      <chOff x="457200" y="1600200"/>
        //      <chExt cx="3600000" cy="2314949"/>
        //    </xfrm>
        base.ReadXml(node);
        // node must be an XmlElement for this cast to succeed; base.ReadXml has already run on it.
        ReadTransform((XmlElement)node);
    }
    private void ReadTransform(XmlElement element)
    {
        string rotValue = null;
        if (element.HasAttributes)
        {
            foreach (XmlAttribute node in element.Attributes)
            {
                string str;
                switch ((str = node.LocalName))
                {
                    case "flipH":
                        {
                            FlipH = vmethod_0(node.Value);
                            break;
                        }
                    case "flipV":
                        {
                            FlipV = vmethod_0(node.Value);
                            break;
                        }
                    // rot is parsed only when non-empty, so rot="" leaves Rotation untouched; text
                    // that is not an integer makes int.Parse throw FormatException.
                    case "rot":
                        {
                            rotValue = node.Value;
                            if (!string.IsNullOrEmpty(rotValue))
                            {
                                int rotation = int.Parse(rotValue);
                                Rotation = new int?(rotation);
                            }
                            break;
                        }
                }
            }
        }
        // Children are matched by local name before any cast, so comment or text nodes, whose
        // names start with '#', match no case and are never cast; unknown element names are
        // skipped too.
        foreach (XmlNode node in element.ChildNodes)
        {
            string str;
            switch (str = node.LocalName)
            {
                case "off":
                    {
                        ReadOffset((XmlElement)node);

                        break;
                    }
                case "ext":
                    {
                        ReadExtent((XmlElement)node);

                        break;
                    }
                case "chOff":
                    {

                        ReadChildOffset((XmlElement)node);

                        break;
                    }
                case "chExt":
                    {
                        ReadChildExtent((XmlElement)node);

                        break;
                    }
            }
        }
    }
    /// <summary>
    /// Reads x and y of a:off into OffsetX and OffsetY. Each value goes through int.Parse, so it
    /// must be integer text that fits in an int; empty or fractional text throws FormatException. A
    /// missing attribute leaves its field unchanged.
    /// </summary>
    private void ReadOffset(XmlElement element)
    {
        string value = null;
        if (element.HasAttributes)
        {
            foreach (XmlAttribute node in element.Attributes)
            {
                string str;
                switch ((str = node.LocalName))
                {
                    case "x":
                        {

                            value = node.Value;
                            int x = int.Parse(value);
                            OffsetX = new int?(x);//x
                            break;
                        }
                    case "y":
                        {
                            value = node.Value;
                            int y = int.Parse(value);
                            OffsetY = new int?(y);//y
                            break;
                        }
                }
            }
        }
    }
    /// <summary>
    /// Same parsing rules as ReadOffset, applied to a:chOff and the child offset fields.
    /// </summary>
    private void ReadChildOffset(XmlElement element)
    {
        string value = null;
        if (element.HasAttributes)
        {
            foreach (XmlAttribute node in element.Attributes)
            {
                string str;
                switch ((str = node.LocalName))
                {
                    case "x":
                        {
                            value = node.Value;
                            int x = int.Parse(value);
                            ChildOffsetX = new int?(x);//x
                            break;
                        }
                    case "y":
                        {
                            value = node.Value;
                            int y = int.Parse(value);
                            ChildOffsetY = new int?(y);//y
                            break;
                        }
                }
            }
        }
    }
    /// <summary>
    /// Reads cx and cy of a:ext under the same rules; e.g. cx="3600000" sets ExtentCx to 3600000.
    /// </summary>
    private void ReadExtent(XmlElement element)
    {
        string value = null;
        if (element.HasAttributes)
        {
            foreach (XmlAttribute node in element.Attributes)
            {
                string str;
                switch ((str = node.LocalName))
                {
                    case "cx":
                        {

                            value = node.Value;
                            int cx = int.Parse(value);
                            ExtentCx = new int?(cx);//x
                            break;
                        }
                    case "cy":
                        {
                            value = node.Value;
                            int cy = int.Parse(value);
                            ExtentCy = new int?(cy);//y
                            break;
                        }
                }
            }
        }
    }
    /// <summary>
    /// Same as ReadExtent, for a:chExt and the child extent fields.
    /// </summary>
    private void ReadChildExtent(XmlElement element)
    {
        string value = null;
        if (element.HasAttributes)
        {
            foreach (XmlAttribute node in element.Attributes)
            {
                string str;
                switch ((str = node.LocalName))
                {
                    case "cx":
                        {

                            value = node.Value;
                            int cx = int.Parse(value);
                            ChildExtentCx = new int?(cx);//x
                            break;
                        }
                    case "cy":
                        {
                            value = node.Value;
                            int cy = int.Parse(value);
                            ChildExtentCy = new int?(cy);//y
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Builds the element text on stringBuilder_0: the start tag with rot, flipH and flipV, then
    /// a:off, a:ext, a:chOff and a:chExt in that fixed order, then the end tag. With tagName
    /// "a:xfrm", Rotation 20, FlipH true and FlipV false, the start tag is &lt;a:xfrm rot="20"
    /// flipH="1"&gt;.
    /// </summary>
    internal override String WriteXml(String tagName)
    {
        // Each child's attributes are gathered in a builder of their own first, so that a child
        // element can be left out entirely when none of its values are set.
        StringBuilder offsetBuilder = new StringBuilder();
        StringBuilder extentBuilder = new StringBuilder();
        StringBuilder childOffsetBuilder = new StringBuilder();
        StringBuilder childExtentBuilder = new StringBuilder();
        stringBuilder_0.Append("<").Append(tagName);
        if (Rotation.HasValue) { stringBuilder_0.Append(" rot=\"").Append(Rotation.Value).Append("\""); };
        if (FlipH.HasValue && FlipH.Value) { stringBuilder_0.Append(" flipH=\"").Append(1).Append("\""); };
        if (FlipV.HasValue && FlipV.Value) { stringBuilder_0.Append(" flipV=\"").Append(1).Append("\""); };
        stringBuilder_0.Append(">");
        // With OffsetX 457200 and OffsetY null, only x is gathered and a:off carries just the x
        // attribute; with both null, a:off is not written.
        if (OffsetX.HasValue) { offsetBuilder.Append(" x=\"").Append(OffsetX.Value).Append("\""); };
        if (OffsetY.HasValue) { offsetBuilder.Append(" y=\"").Append(OffsetY.Value).Append("\""); };
        if (ExtentCx.HasValue) { extentBuilder.Append(" cx=\"").Append(ExtentCx.Value).Append("\""); };
        if (ExtentCy.HasValue) { extentBuilder.Append(" cy=\"").Append(ExtentCy.Value).Append("\""); };

        if (ChildOffsetX.HasValue) { childOffsetBuilder.Append(" x=\"").Append(ChildOffsetX.Value).Append("\""); };
        if (ChildOffsetY.HasValue) { childOffsetBuilder.Append(" y=\"").Append(ChildOffsetY.Value).Append("\""); };
        if (ChildExtentCx.HasValue) { childExtentBuilder.Append(" cx=\"").Append(ChildExtentCx.Value).Append("\""); };
        if (ChildExtentCy.HasValue) { childExtentBuilder.Append(" cy=\"").Append(ChildExtentCy.Value).Append("\""); };
        if (!string.IsNullOrEmpty(offsetBuilder.ToString()))
        {
            stringBuilder_0.Append("<a:off ").Append(offsetBuilder.ToString()).Append("/>");
        }
        if (!string.IsNullOrEmpty(extentBuilder.ToString()))
        {
            stringBuilder_0.Append("<a:ext ").Append(extentBuilder.ToString()).Append("/>");
        }
        if (!string.IsNullOrEmpty(childOffsetBuilder.ToString()))
        {
            stringBuilder_0.Append("<a:chOff ").Append(childOffsetBuilder.ToString()).Append("/>");
        }
        if (!string.IsNullOrEmpty(childExtentBuilder.ToString()))
        {
            stringBuilder_0.Append("<a:chExt ").Append(childExtentBuilder.ToString()).Append("/>");
        }
        // The child element names always carry the "a:" prefix, while the start and end tags use
        // tagName as given.
        stringBuilder_0.Append("</").Append(tagName).Append(">");
        return stringBuilder_0.ToString();
    }

}
