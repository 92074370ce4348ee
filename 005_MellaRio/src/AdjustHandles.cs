/*
 * Holds one DrawingML adjust handle, either a polar handle (a:ahPolar) or an XY handle (a:ahXY),
 * and moves it between a tagged binary packet, an XML element and XML text. Both kinds share the
 * a:pos x and y fields and one numbering of binary tags 0 to 7, so ReadBinary and WriteBinary must
 * keep the same tag-to-field map for each kind. string_0 carries the kind: ReadBinary sets it,
 * ReadXml branches on it after base.ReadXml, and WriteBinary picks the block type from it, while
 * WriteXml instead tests the tag name it is given. Every value stays a string, whether a guide
 * name such as "adj2" or a literal such as "0".
 */
using System;
using System.Xml;

internal class AdjustHandles : ChartElement
{
    //示例
    //默认引用类型为：ahXY
    //<pic:spPr>
    //                <a:xfrm>
    //                    <a:off x="457200" y="1600200"/>
    //                    <a:ext cx="3600000" cy="2314949"/>
    //                    <a:chOff x="457200" y="1600200"/>
    //                    <a:chExt cx="3600000" cy="2314949"/>
    //                </a:xfrm>
    //                <a:prstGeom prst="rect">
    //                    <a:avLst/>
    //                    <a:gdLst>
    //                        <a:gd fmla = "val 0" name= "adj2"/>
    //                    </a:gdLst>
    //                    <a:ahLst>
    //                        <a:ahPolar gdRefAng="adj2" gdRefR="0" maxAng="cd1" minAng="0" minR="0">
    //                            <a:pos x="r" y="g4"/>
    //                         </a:ahPolar>
    //                        <a:ahXY gdRefX="r" gdRefY="b" maxX="r" maxY="b" minX="r" minY="b">
    //                            <a:pos x="r" y="b"/>
    //                        </a:ahXY>
    //                    </a:ahLst>
    //                </a:prstGeom>
    //            </pic:spPr>


    internal string PosX;//type
    /// <summary>
    /// PosX and PosY are the x and y of the child a:pos element, binary tags 0 and 1 for both
    /// kinds; the sample gives "r" and "b".
    /// </summary>
    internal string PosY;

    //AhXY
    internal string GdRefX;//gdRefX
    /// <summary>
    /// With GdRefX above, these form the XY group: the gdRef pair names the guides the handle
    /// drives and the min/max pairs bound them. Binary tags are gdRefX 2, gdRefY 3, maxX 4, maxY 5,
    /// minX 6, minY 7.
    /// </summary>
    internal string GdRefY;//gdRefY
    internal string MaxX;//maxX
    internal string MaxY;//maxY
    internal string MinX;//minX
    internal string MinY;//minY
                             //AhPolar
    internal string GdRefR;//gdRefR
    /// <summary>
    /// With GdRefR above, these form the polar group, using the same binary slots as the XY fields:
    /// gdRefAng 2, gdRefR 3, maxAng 4, maxR 5, minAng 6, minR 7.
    /// </summary>
    internal string GdRefAng;//gdRefAng
    internal string MaxR;//maxR
    internal string MaxAng;//maxAng
    internal string MinR;//minR
    internal string MinAng;//minAng

    internal AdjustHandles()
    {

    }
    /// <summary>
    /// name goes to the base constructor. ReadBinary sets the kind in string_0 itself, and ReadXml
    /// expects it to hold the kind once base.ReadXml has run.
    /// </summary>
    internal AdjustHandles(string name) : base(name)
    {
    }
    /// <summary>
    /// Reads a length-prefixed block holding cnt handle records; each record has a short header,
    /// then tag bytes each followed by a sized string, ended by the SecondaryByteLimit marker.
    /// </summary>
    internal override void ReadBinary(PacketBuffer buffer)
    {
        PacketBuffer packet = buffer;
        // 记录位置
        long position = packet.GetReadPosition() + packet.ReadUInt32() + 4L;
        uint cnt = packet.ReadUInt32();
        // Each record assigns every field of its own kind, so with cnt above 1 those fields end up
        // holding the last record's values of that kind; with cnt 0 no field is set.
        for (int i = 0; i < (long)((ulong)cnt); i++)
        {
            // The first header byte is read and not used; the skips step over 4 and then 5 bytes
            // of the record header.
            byte val_type = packet.ReadByte();
            packet.SkipRead(4);
            // val_type2 picks the kind: 1 means ahPolar, and any other value means ahXY, matching
            // the block types 1 and 2 that WriteBinary begins.
            byte val_type2 = packet.ReadByte();
            packet.SkipRead(5);
            // The eight slots match tags 0 to 7 as WriteBinary writes them; a tag that never
            // appears leaves its slot, and so its field, null.
            string[] values = new string[8];
            byte val_type3;
            // Each tag byte is followed by one sized string, read until the SecondaryByteLimit
            // marker ends the record.
            while ((val_type3 = packet.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
            {
                values[(int)val_type3] = packet.ReadSizedString();
            }
            if (1 == val_type2)
            {
                // string_1 gets "a" and string_0 the kind name, which WriteBinary tests to choose
                // the block type.
                string_1 = "a";
                string_0="ahPolar";
                GdRefAng = values[2];
                MinAng = values[6];
                MaxAng=values[4];
                GdRefR = values[3];
                MaxR = values[5];
                MinR = values[7];
                PosX=values[0];
                PosY=values[1];
            }
            else
            {
                string_1 = "a";
                string_0="ahXY";
                GdRefX = values[2];
                MinX = values[6];
                MaxX=values[4];
                GdRefY = values[3];
                MinY = values[7];
                MaxY=values[5];
                PosX=values[0];
                PosY=values[1];
            }
        }
        packet.SeekRead(position);
    }
    /// <summary>
    /// Writes one tagged block, type 1 for ahPolar and 2 otherwise, so a handle whose string_0 was
    /// never set goes out as XY. The PrimaryByteLimit byte opens the tags and SecondaryByteLimit
    /// closes them, the same closing marker ReadBinary stops on.
    /// </summary>
    internal override Byte[] WriteBinary()
    {
        if ("ahPolar" == string_0)
        {
            class61_0.BeginTaggedBlock(1);
            class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
            //a:pos
            class61_0.WriteOptionalTaggedUnicode(0, PosX);
            class61_0.WriteOptionalTaggedUnicode(1, PosY);

            class61_0.WriteOptionalTaggedUnicode(2, GdRefAng);
            class61_0.WriteOptionalTaggedUnicode(3, GdRefR);
            class61_0.WriteOptionalTaggedUnicode(4, MaxAng);
            class61_0.WriteOptionalTaggedUnicode(5, MaxR);
            class61_0.WriteOptionalTaggedUnicode(6, MinAng);
            class61_0.WriteOptionalTaggedUnicode(7, MinR);
            class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
            class61_0.EndTaggedBlock();
        }
        else
        {
            class61_0.BeginTaggedBlock(2);
            class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
            //a:pos
            class61_0.WriteOptionalTaggedUnicode(0,PosX);
            class61_0.WriteOptionalTaggedUnicode(1, PosY);
            class61_0.WriteOptionalTaggedUnicode(2, GdRefX);
            class61_0.WriteOptionalTaggedUnicode(3, GdRefY);

            class61_0.WriteOptionalTaggedUnicode(4, MaxX);
            class61_0.WriteOptionalTaggedUnicode(5, MaxY);
            class61_0.WriteOptionalTaggedUnicode(6, MinX);
            class61_0.WriteOptionalTaggedUnicode(7, MinY);
            class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
            class61_0.EndTaggedBlock();
        }
        return class61_0.GetTrimmedBuffer();
    }
    /// <summary>
    /// Builds &lt;tagName attributes&gt;&lt;a:pos x y/&gt;&lt;/tagName&gt; on stringBuilder_0 and
    /// returns the builder's whole text. The kind comes from whether tagName contains "ahPolar",
    /// not from string_0, so callers must pass the matching tag name.
    /// </summary>
    internal override String WriteXml(String tagName)
    {
        //<a a:ahPolar gdRefR="0" minR="0" maxR="0" gdRefAng="adj2" maxAng = "cd1" minAng = "0" ></ a >
        stringBuilder_0.Append("<").Append(tagName);
        // For example "a:ahPolar" takes this branch and writes gdRefR, minR, gdRefAng, maxAng,
        // minAng and maxR in that order, while "a:ahXY" takes the XY branch.
        if (tagName.Contains("ahPolar"))
        {
            vmethod_35("gdRefR", GdRefR);
            vmethod_35("minR", MinR);
            vmethod_35("gdRefAng", GdRefAng);
            vmethod_35("maxAng", MaxAng);
            vmethod_35("minAng", MinAng);
            vmethod_35("maxR", MaxR);
        }
        else
        {
            //<a a:ahXY gdRefX="r" minX="r" maxX="r" gdRefY="b" maxY="b" minY="b" >
            vmethod_35("gdRefX", GdRefX);
            vmethod_35("minX", MinX);
            vmethod_35("maxX", MaxX);
            vmethod_35("gdRefY", GdRefY);
            vmethod_35("maxY", MaxY);
            vmethod_35("minY", MinY);
        }
        // The start tag is closed before a:pos, so the output always holds the one a:pos child,
        // even when PosX and PosY are null.
        stringBuilder_0.Append("><a:pos");
        vmethod_35("x", PosX);
        vmethod_35("y", PosY);
        stringBuilder_0.Append("/></").Append(tagName).Append(">");
        return stringBuilder_0.ToString();
    }


    /// <summary>
    /// Fills the fields from an a:ahPolar or a:ahXY element; attributes belonging to the other
    /// kind, and unknown names, are ignored.
    /// </summary>
    internal override void ReadXml(XmlNode node)
    {
        //<pic:spPr>
        //                <a:xfrm>
        //                    <a:off x="457200" y="1600200"/>
        //                    <a:ext cx="3600000" cy="2314949"/>
        //                    <a:chOff x="457200" y="1600200"/>
        //                    <a:chExt cx="3600000" cy="2314949"/>
        //                </a:xfrm>
        //                <a:prstGeom prst="rect">
        //                    <a:avLst/>
        //                    <a:gdLst>
        //                        <a:gd fmla = "val 0" name= "adj2"/>
        //                    </a:gdLst>
        //                    <a:ahLst>
        //                        <a:ahPolar gdRefAng="adj2" gdRefR="0" maxAng="cd1" minAng="0" minR="0">
        //                            <a:pos x="r" y="g4"/>
        //                         </a:ahPolar>
        //                        <a:ahXY gdRefX="r" gdRefY="b" maxX="r" maxY="b" minX="r" minY="b">
        //                            <a:pos x="r" y="b"/>
        //                        </a:ahXY>
        //               </a:ahLst>
        //    </a:prstGeom>
        //</pic:spPr>
        base.ReadXml(node);
        // string_0 must hold the kind when this runs; it is tested after base.ReadXml(node) and
        // decides which attribute names are looked for.
        if ("ahPolar" == string_0)
        {
            foreach (XmlAttribute attribute in node.Attributes)
            {
                var locName = attribute.LocalName;
                switch (locName)
                {
                    case "gdRefR":
                        {
                            GdRefR = attribute.Value;
                            break;
                        }
                    case "minR":
                        {
                            MinR = attribute.Value;
                            break;
                        }
                    case "maxR":
                        {
                            MaxR = attribute.Value;
                            break;
                        }
                    case "gdRefAng":
                        {
                            GdRefAng = attribute.Value;
                            break;
                        }
                    case "maxAng":
                        {
                            MaxAng = attribute.Value;
                            break;
                        }
                    case "minAng":
                        {
                            MinAng = attribute.Value;
                            break;
                        }
                }
            }


            // The foreach casts each child to XmlElement, so the handle element is expected to
            // hold element children only; only a child named pos is read, and a second pos would
            // overwrite the first.
            foreach (XmlElement element2 in node.ChildNodes)
            {
                if (element2.LocalName == "pos")
                {
                    foreach (XmlAttribute attribute in element2.Attributes)
                    {
                        var locName = attribute.LocalName;
                        switch (locName)
                        {
                            case "x":
                                {
                                    PosX = attribute.Value;
                                    break;
                                }
                            case "y":
                                {
                                    PosY = attribute.Value;
                                    break;
                                }
                        }
                    }
                }
            }
        }
        else
        {
            foreach (XmlAttribute attribute in node.Attributes)
            {
                string localName = attribute.LocalName;
                switch (localName)
                {
                    case "gdRefX":
                        {
                            GdRefX = attribute.Value;
                            break;
                        }
                    case "minX":
                        {
                            MinX = attribute.Value;
                            break;
                        }
                    case "maxX":
                        {
                            MaxX = attribute.Value;
                            break;
                        }
                    case "gdRefY":
                        {
                            GdRefY = attribute.Value;
                            break;
                        }
                    case "maxY":
                        {
                            MaxY = attribute.Value;
                            break;
                        }
                    case "minY":
                        {
                            MinY = attribute.Value;
                            break;
                        }
                }
            }


            // pos is handled exactly as in the polar branch, filling PosX and PosY.
            foreach (XmlElement element2 in node.ChildNodes)
            {
                if (element2.LocalName == "pos")
                {
                    foreach (XmlAttribute attribute in element2.Attributes)
                    {
                        var locName = attribute.LocalName;
                        switch (locName)
                        {
                            case "x":
                                {
                                    PosX = attribute.Value;
                                    break;
                                }
                            case "y":
                                {
                                    PosY = attribute.Value;
                                    break;
                                }
                        }
                    }
                }
            }
        }
    }
}
