/*
 * Converts 3D scene and text-body chart elements between DrawingML XML and a tagged binary record
 * format. Each class reads an XmlNode in LoadXml, writes its binary record in ToBytes, reads one
 * back in ReadBinary, and renders markup through ToXml into the inherited strXmlBuilder. Most
 * binary records share one layout: an Int32 length, one skipped byte, tagged scalar fields ended
 * by OfficeValueConverters.SecondaryByteLimit, then tagged child records up to the end the length
 * marks. Camera and LightRig nest a Rotation2, Shape3D nests Bevel2 and ColorChoice2 children, and
 * TextBody holds body properties, a list style and paragraphs.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds three integer triples read from the anchor, norm and up child elements; any component the
/// XML omits stays 0 and is still written out in both XML and binary.
/// </summary>
internal class Backdrop : ChartElement
{

    internal int AnchorX = 0;
    internal int AnchorY = 0;
    internal int AnchorZ = 0;

    internal int NormDx = 0;
    internal int NormDy = 0;
    internal int NormDz = 0;

    internal int UpDx = 0;
    internal int UpDy = 0;
    internal int UpDz = 0;

    /// <summary>
    /// Reads only the attributes of anchor, norm and up children; other children and attributes are
    /// ignored. int.Parse throws on text such as "1.5" or on values outside the Int32 range.
    /// </summary>
    internal override void LoadXml(System.Xml.XmlNode xmlNode)
    {
        base.LoadXml(xmlNode);

        foreach (System.Xml.XmlNode node in xmlNode.ChildNodes)
        {
            switch (node.LocalName)
            {
                case "anchor":
                    foreach (System.Xml.XmlAttribute xmlAttribute in node.Attributes)
                    {
                        switch (xmlAttribute.LocalName)
                        {
                            case "x":
                                AnchorX = int.Parse(xmlAttribute.Value);
                                break;
                            case "y":
                                AnchorY = int.Parse(xmlAttribute.Value);
                                break;
                            case "z":
                                AnchorZ = int.Parse(xmlAttribute.Value);
                                break;
                        }
                    }
                    break;

                case "norm":
                    foreach (System.Xml.XmlAttribute xmlAttribute in node.Attributes)
                    {
                        switch (xmlAttribute.LocalName)
                        {
                            case "dx":
                                NormDx = int.Parse(xmlAttribute.Value);
                                break;
                            case "dy":
                                NormDy = int.Parse(xmlAttribute.Value);
                                break;
                            case "dz":
                                NormDz = int.Parse(xmlAttribute.Value);
                                break;
                        }
                    }
                    break;

                case "up":
                    foreach (System.Xml.XmlAttribute xmlAttribute in node.Attributes)
                    {
                        switch (xmlAttribute.LocalName)
                        {
                            case "dx":
                                UpDx = int.Parse(xmlAttribute.Value);
                                break;
                            case "dy":
                                UpDy = int.Parse(xmlAttribute.Value);
                                break;
                            case "dz":
                                UpDz = int.Parse(xmlAttribute.Value);
                                break;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Writes all nine components unconditionally as tags 0 to 8 in fixed order between the
    /// PrimaryByteLimit and SecondaryByteLimit markers. ReadBinary maps the same tag numbers back,
    /// so the two sides must stay in step.
    /// </summary>
    internal override byte[] ToBytes()
    {
        bw.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        bw.WriteTaggedInt32Sized(0, AnchorX);
        bw.WriteTaggedInt32Sized(1, AnchorY);
        bw.WriteTaggedInt32Sized(2, AnchorZ);

        bw.WriteTaggedInt32Sized(3, NormDx);
        bw.WriteTaggedInt32Sized(4, NormDy);
        bw.WriteTaggedInt32Sized(5, NormDz);

        bw.WriteTaggedInt32Sized(6, UpDx);
        bw.WriteTaggedInt32Sized(7, UpDy);
        bw.WriteTaggedInt32Sized(8, UpDz);
        bw.WriteByte(OfficeValueConverters.SecondaryByteLimit);

        return bw.GetTrimmedBuffer();
    }

    internal override void ReadBinary(PacketBuffer reader)
    {
        // The end offset is taken before the Int32 length is consumed, because C# evaluates left
        // to right, so the added 4 covers the length prefix itself. Starting at 100 with a length
        // of 30 gives an end of 134.
        long position = reader.GetReadPosition() + reader.ReadInt32() + 4;

        // Steps over the single leading marker byte that ToBytes writes before the tagged fields.
        reader.SkipRead(1L);//0x00

        byte type;
        // Each tag byte is followed by a 4-byte Int32 value; the loop ends when the
        // SecondaryByteLimit marker is read in place of a tag.
        while ((type = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (type)
            {
                case 0:
                    AnchorX = reader.ReadInt32();
                    break;
                case 1:
                    AnchorY = reader.ReadInt32();
                    break;
                case 2:
                    AnchorZ = reader.ReadInt32();
                    break;
                case 3:
                    NormDx = reader.ReadInt32();
                    break;
                case 4:
                    NormDy = reader.ReadInt32();
                    break;
                case 5:
                    NormDz = reader.ReadInt32();
                    break;
                case 6:
                    UpDx = reader.ReadInt32();
                    break;
                case 7:
                    UpDy = reader.ReadInt32();
                    break;
                case 8:
                    UpDz = reader.ReadInt32();
                    break;
            }
        }
        // Seeking to the computed end leaves the reader at the next record even if fewer bytes
        // were consumed here.
        reader.SeekRead(position);
    }

    /// <summary>
    /// Returns the full serialized markup under the fixed tag a:backdrop, not just a name.
    /// </summary>
    internal override string GetElementName()
    {
        return ToXml("a:backdrop");
    }

    /// <summary>
    /// Emits the children in the fixed order anchor, norm, up, always with every attribute present,
    /// then returns the builder's contents.
    /// </summary>
    internal override string ToXml(string tagName)
    {
        // <a:backdrop> 
        strXmlBuilder.Append("<").Append(tagName).Append(">");

        // <a:anchor x="819015" y="0" z="914400"/> 
        strXmlBuilder.Append("<a:anchor x=\"").Append(AnchorX).Append("\" y=\"").Append(AnchorY).Append("\" z=\"").Append(AnchorZ).Append("\"/>");
 
        //  <a:norm dx="1" dy="0" dz="0"/>
        strXmlBuilder.Append("<a:norm dx=\"").Append(NormDx).Append("\" dy=\"").Append(NormDy).Append("\" dz=\"").Append(NormDz).Append("\"/>");

        //  <a:up dx="0" dy="1000" dz="0"/>
        strXmlBuilder.Append("<a:up dx=\"").Append(UpDx).Append("\" dy=\"").Append(UpDy).Append("\" dz=\"").Append(UpDz + "\"/>");
 
        // </a:backdrop> 
        strXmlBuilder.Append("</").Append(tagName).Append(">");

        return strXmlBuilder.ToString();
    }



}

/// <summary>
/// Holds an optional preset, optional integer fov and zoom, and an optional nested Rotation2; each
/// stays null when its attribute or child is absent from the XML.
/// </summary>
internal class Camera : ChartElement
{
    internal Rotation2 RigRotation = null;
    internal CameraPreset Preset = null;
    internal int? Fov = null;
    internal int? Zoom = null;

    internal override void LoadXml(System.Xml.XmlNode xmlNode)
    {
        base.LoadXml(xmlNode);

        // The preset is kept as a CameraPreset set from the attribute text; fov and zoom go
        // through int.Parse and throw on non-integer text.
        foreach (System.Xml.XmlAttribute xmlAttribute in xmlNode.Attributes)
        {
            switch (xmlAttribute.LocalName)
            {
                case "prst":
                    Preset = new CameraPreset();
                    Preset.SetPreset(xmlAttribute.Value);
                    break;
                case "fov":
                    Fov = (int.Parse(xmlAttribute.Value));
                    break;
                case "zoom":
                    Zoom = (int.Parse(xmlAttribute.Value));
                    break;
            }
        }

        // Only a rot child is recognized; if several appear, each replaces the previous one, so
        // the last one wins.
        foreach (System.Xml.XmlNode node in xmlNode.ChildNodes)
        {
            if ("rot" == node.LocalName)
            {
                RigRotation = new Rotation2();
                RigRotation.LoadXml(node);
            }
        }
    }

    /// <summary>
    /// Scalars sit between the two marker bytes as tags 0 to 2; the rotation follows the closing
    /// marker as child record 0, matching the two loops in ReadBinary.
    /// </summary>
    internal override byte[] ToBytes()
    {
        bw.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        CheckAndWriteEnum(0, Preset);
        bw.WriteOptionalInt(1, Fov);
        bw.WriteOptionalInt(2, Zoom);
        bw.WriteByte(OfficeValueConverters.SecondaryByteLimit);
        Write(0, RigRotation);
        return bw.GetTrimmedBuffer();
    }

    internal override void ReadBinary(PacketBuffer reader)
    {
        long position = reader.GetReadPosition() + reader.ReadInt32() + 4;
        
        reader.SkipRead(1L);//0x00

        byte type;
        while ((type = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (type)
            {
                case 0:
                    Preset = new CameraPreset();
                    // In binary the preset is a single byte rather than the name used in XML.
                    Preset.SetPreset(reader.ReadByte());
                    break;
                case 1:
                    Fov = (int)reader.ReadInt32();
                    break;
                case 2:
                    Zoom = (int)reader.ReadInt32();
                    break;
            }
        }

        // Child records fill the rest of the length; tag 0 marks a Rotation2, which reads its own
        // length-prefixed record.
        while (reader.GetReadPosition() < position)
        {
            if (reader.ReadByte() == 0x00)
            {
                RigRotation = new Rotation2();
                RigRotation.ReadBinary(reader);
            }
        }
        reader.SeekRead(position);
    }

    internal override string GetElementName()
    {
        // Falls back to a:camera only when no element name is set yet, and stores the fallback in
        // elementName for later calls.
        if(string.IsNullOrEmpty(this.elementName))
        {
            this.elementName = "a:camera";
        }
        return ToXml(this.elementName);            
    }

    internal override string ToXml(string tagName)
    {
        // <a:camera>
        strXmlBuilder.Append("<").Append(tagName);
        CheckAndWriteEnumAttribute("prst", Preset);
        CheckAndWriteAttribute("fov", Fov);
        CheckAndWriteAttribute("zoom", Zoom);
        strXmlBuilder.Append(">");

        // The rotation, if present, is written as an a:rot child between the opening and closing
        // tags.
        WriteNodeString(RigRotation, "a:rot");


        // </a:camera>
        strXmlBuilder.Append("</").Append(tagName).Append(">");
        return strXmlBuilder.ToString();
    }
}

/// <summary>
/// Carries three optional integers, lat, lon and rev, as attributes of an element that never has
/// children.
/// </summary>
internal class Rotation2 : ChartElement
{
    internal int? Latitude = null;
    internal int? Longitude = null;
    internal int? Revision = null;

    internal override string GetElementName()
    {
        if(string.IsNullOrEmpty(this.elementName))
        {
            this.elementName = "a:rot";
        }
        return ToXml(this.elementName);
       }

    internal override string ToXml(string tagName)
    {
          strXmlBuilder.Append("<").Append(tagName);

        // Each attribute is written only when its field has a value, so a Rotation2 loaded without
        // lat produces no lat attribute.
        if (Latitude!=null)
        {
             strXmlBuilder.Append(" lat=\"").Append(Latitude.Value).Append("\"");
        }
        if (Longitude != null)
        {
            strXmlBuilder.Append(" lon=\"").Append(Longitude.Value).Append("\"");
        }
        if (Revision != null)
        {
            strXmlBuilder.Append(" rev=\"").Append(Revision.Value).Append("\"");
        }

        strXmlBuilder.Append(" />");
        return strXmlBuilder.ToString();
    }

    internal override void LoadXml(System.Xml.XmlNode xmlNode)
    {
        base.LoadXml(xmlNode);
        foreach (System.Xml.XmlAttribute xmlAttribute in xmlNode.Attributes)
        {
            switch (xmlAttribute.LocalName)
            {
                case "lat":
                    Latitude = (int.Parse(xmlAttribute.Value));
                    break;
                case "lon":
                    Longitude = (int.Parse(xmlAttribute.Value));
                    break;
                case "rev":
                    Revision = (int.Parse(xmlAttribute.Value));
                    break;
            }
        }
    }
    
    internal override byte[] ToBytes()
    {
        // Tags 0, 1 and 2 carry lat, lon and rev between the two marker bytes; there is no child
        // section.
        bw.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        bw.WriteOptionalInt(0, Latitude);
        bw.WriteOptionalInt(1, Longitude);
        bw.WriteOptionalInt(2, Revision);
        bw.WriteByte(OfficeValueConverters.SecondaryByteLimit);
        return bw.GetTrimmedBuffer();
    }

    internal override void ReadBinary(PacketBuffer reader)
    {
        long position = reader.GetReadPosition() + reader.ReadInt32() + 4;
        reader.SkipRead(1L);
        byte type;
        while ((type = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            // A tag above 2 is not one this record writes; the loop stops there and the final seek
            // still moves the reader to the record's end.
            if (type > 2)
            {
                break;
            }
            switch (type)
            {

                case 0:
                    Latitude = (int)reader.ReadInt32();
                    break;
                case 1:
                    Longitude = (int)reader.ReadInt32();
                    break;
                case 2:
                    Revision = (int)reader.ReadInt32();
                    break;
            }
        }
        reader.SeekRead(position);
    }

}

/// <summary>
/// Holds a direction and a rig preset, each as a preset object, plus an optional nested Rotation2.
/// </summary>
internal class LightRig : ChartElement
{
    internal Rotation2 RigRotation = null;

    internal AlignmentKind Direction;
    internal LightRigPreset Rig;

    internal override void LoadXml(System.Xml.XmlNode xmlNode)
    {
        base.LoadXml(xmlNode);

        foreach (System.Xml.XmlAttribute xmlAttribute in xmlNode.Attributes)
        {
            switch (xmlAttribute.LocalName)
            {
                // Both values are set from attribute text by name here, while ReadBinary sets the
                // same fields from a single byte through SetPreset.
                case "dir":
                    Direction = new AlignmentKind();
                    Direction.SetAlignment(xmlAttribute.Value);
                    break;
                case "rig":
                    Rig = new LightRigPreset();
                    Rig.SetPresetName(xmlAttribute.Value);
                    break;
            }
        }

        foreach (System.Xml.XmlNode node in xmlNode.ChildNodes)
        {
            if ("rot" == node.LocalName)
            {
                RigRotation = new Rotation2();
                RigRotation.LoadXml(node);
            }
        }
    }

    /// <summary>
    /// Binary order is direction as tag 0, rig as tag 1, the closing marker, then the rotation as
    /// child 0.
    /// </summary>
    internal override byte[] ToBytes()
    {
        bw.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        CheckAndWriteEnum(0, Direction);
        CheckAndWriteEnum(1, Rig);
        bw.WriteByte(OfficeValueConverters.SecondaryByteLimit);
        Write(0, RigRotation);
        return bw.GetTrimmedBuffer();
    }

    internal override void ReadBinary(PacketBuffer reader)
    {
        long position = reader.GetReadPosition() + reader.ReadInt32() + 4;
        reader.SkipRead(1L);//0x00

        byte type;
        while ((type = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (type)
            {
                case 0:
                    Direction = new AlignmentKind();
                    Direction.SetPreset(reader.ReadByte());
                    break;
                case 1:
                    Rig = new LightRigPreset();
                    Rig.SetPreset(reader.ReadByte());
                    break;
            }
        }
        // Reads child records to the end of the length; tag 0 is the nested rotation.
        while (reader.GetReadPosition() < position)
        {
            if (reader.ReadByte() == 0x00)
            {
                RigRotation = new Rotation2();
                RigRotation.ReadBinary(reader);
            }
        }
        reader.SeekRead(position);
    }

    internal override string GetElementName()
    {
        // Always uses the fixed tag a:lightRig, ignoring any stored element name.
        return ToXml("a:lightRig");

    }

    internal override string ToXml(string tagName)
    {
        // <a:lightRig>
        strXmlBuilder.Append("<").Append(tagName);
        CheckAndWriteEnumAttribute("dir", Direction);
        CheckAndWriteEnumAttribute("rig", Rig);
        strXmlBuilder.Append(">");

        WriteNodeString(RigRotation, "a:rot");


        // </a:lightRig>
        strXmlBuilder.Append("</").Append(tagName).Append(">");
        return strXmlBuilder.ToString();
    }
}

/// <summary>
/// Holds optional contour width, extrusion height, z and material preset, plus up to four children:
/// top and bottom Bevel2 bevels and extrusion and contour ColorChoice2 colors.
/// </summary>
internal class Shape3D : ChartElement
{
    internal int? ContourWidth = null;
    internal int? ExtrusionHeight = null;
    internal MaterialPreset Material = null;
    internal int? Z = null;
    internal Bevel2 BevelTop = null;
    internal Bevel2 BevelBottom = null;
    internal ColorChoice2 ExtrusionColor = null;
    internal ColorChoice2 ContourColor = null;

    /// <summary>
    /// Takes the element name through the base constructor; GetElementName later joins prefix and
    /// elementName with a colon to form the tag.
    /// </summary>
    internal Shape3D(string name)
        : base(name)
    {

    }

    internal override string GetElementName()
    {
        return ToXml(prefix + ":" + elementName);
    }

    /// <summary>
    /// Attributes go in the order contourW, extrusionH, z, prstMaterial, and children as bevelT,
    /// bevelB, extrusionClr, contourClr, each with its fixed tag.
    /// </summary>
    internal override string ToXml(string tagName)
    {
        strXmlBuilder.Append("<").Append(tagName);
        CheckAndWriteAttribute("contourW", ContourWidth);
        CheckAndWriteAttribute("extrusionH", ExtrusionHeight);
        CheckAndWriteAttribute("z", Z);
        CheckAndWriteEnumAttribute("prstMaterial", Material);
        strXmlBuilder.Append(">");
        WriteNodeString(BevelTop, "a:bevelT");

        WriteNodeString(BevelBottom, "a:bevelB");

        WriteNodeString(ExtrusionColor, "a:extrusionClr");

        WriteNodeString(ContourColor, "a:contourClr");




        strXmlBuilder.Append("</").Append(tagName).Append(" >");
        return strXmlBuilder.ToString();
    }

    internal override void LoadXml(System.Xml.XmlNode xmlNode)
    {
        base.LoadXml(xmlNode);

        foreach (System.Xml.XmlAttribute xmlAttribute in xmlNode.Attributes)
        {
            switch (xmlAttribute.LocalName)
            {
                // Integer attributes go through int.Parse and throw on non-integer text; unknown
                // attributes are ignored.
                case "contourW":
                    ContourWidth = (int.Parse(xmlAttribute.Value));
                    break;
                case "extrusionH":
                    ExtrusionHeight = (int.Parse(xmlAttribute.Value));
                    break;
                case "prstMaterial":
                    Material = new MaterialPreset();
                    Material.SetPresetName(xmlAttribute.Value);
                    break;
                case "z":
                    Z = (int.Parse(xmlAttribute.Value));
                    break;
            }
        }

        // Bevels are built with the parameterless Bevel2 constructor and load themselves; colors
        // come from the ColorChoice2.ReadFromXml factory.
        foreach (System.Xml.XmlNode node in xmlNode.ChildNodes)
        {
            switch (node.LocalName)
            {
                case "bevelT":
                    BevelTop = new Bevel2();
                    BevelTop.LoadXml(node);
                    break;

                case "bevelB":
                    BevelBottom = new Bevel2();
                    BevelBottom.LoadXml(node);
                    break;

                case "extrusionClr":
                    ExtrusionColor = ColorChoice2.ReadFromXml(node);
                    break;

                case "contourClr":
                    ContourColor = ColorChoice2.ReadFromXml(node);
                    break;
            }
        }
    }

    /// <summary>
    /// Scalar tags are 0 ContourWidth, 1 ExtrusionHeight, 2 Material, 3 Z, an order that differs
    /// from the XML attributes; after the closing marker the bevels use child tags 0 and 1 through
    /// Write and the colors tags 2 and 3 through WriteNode.
    /// </summary>
    internal override byte[] ToBytes()
    {
        bw.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        bw.WriteOptionalInt(0, ContourWidth);
        bw.WriteOptionalInt(1, ExtrusionHeight);

        WriteEnum(2, Material);
        bw.WriteOptionalInt(3, Z);

        bw.WriteByte(OfficeValueConverters.SecondaryByteLimit);

        Write(0, BevelTop);
        Write(1, BevelBottom);

        WriteNode(2, ExtrusionColor);
        WriteNode(3, ContourColor);

        return bw.GetTrimmedBuffer();
    }

    internal override void ReadBinary(PacketBuffer reader)
    {
        long position = reader.GetReadPosition() + reader.ReadInt32() + 4;
        reader.SkipRead(1L);
        byte type;

        while ((type = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            // Tags above 3 end the scalar loop early, as in Rotation2; the seek at the end still
            // restores the position.
            if (type > 3)
            {
                break;
            }
            switch (type)
            {
                case 0:
                    ContourWidth = reader.ReadInt32();
                    break;

                case 1:
                    ExtrusionHeight = reader.ReadInt32();
                    break;

                case 2:
                    Material = new MaterialPreset();
                    Material.SetPreset(reader.ReadByte());
                    break;

                case 3:
                    Z = reader.ReadInt32();
                    break;
            }
        }

        // Bevels read from binary get the qualified names a:bevelT and a:bevelB through their
        // constructor, which the XML path does not pass.
        while (reader.GetReadPosition() < position)
        {
            switch (reader.ReadByte())
            {
                case 0:
                    BevelTop = new Bevel2("a:bevelT");
                    BevelTop.ReadBinary(reader);
                    break;
                case 1:
                    BevelBottom = new Bevel2("a:bevelB");
                    BevelBottom.ReadBinary(reader);
                    break;
                case 2:
                    // The ColorChoice2.ReadFrom factory consumes the color record and returns the
                    // object.
                    ExtrusionColor = ColorChoice2.ReadFrom(reader);
                    break;
                case 3:
                    ContourColor = ColorChoice2.ReadFrom(reader);
                    break;
            }
        }
        reader.SeekRead(position);
    }


}

/// <summary>
/// Holds optional body properties, an optional list style and an ordered list of paragraphs.
/// </summary>
internal class TextBody : ChartElement
{
    internal BodyProperties BodyProperties;
    internal ListStyle ListStyle;
    internal List<Paragraph> Paragraphs;

    internal TextBody()
    {

    }
    /// <summary>
    /// Splits a qualified name such as "c:txPr" into prefix "c" and elementName "txPr"; a name
    /// without a colon makes the index 1 lookup throw IndexOutOfRangeException, and parts after a
    /// second colon are dropped.
    /// </summary>
    internal TextBody(string qualifiedName)
        : this()
    {
        string[] strArrayParam = qualifiedName.Split(':');

        this.prefix = strArrayParam[0];
        this.elementName = strArrayParam[1];
    }


    internal override string GetElementName()
    {
        if (string.IsNullOrEmpty(this.elementName))
        {
            // Unlike Camera there is no default tag, so an empty name throws; only elementName,
            // without the prefix, is passed as the tag.
            throw new Exception("This Element Name Can't be Empty!");
        }
        return ToXml(this.elementName);
    }

    internal override string ToXml(string tagName)
    {
       
        //<c:spPr>

        strXmlBuilder.Append("<").Append(tagName).Append(" >");
        // Children are written in the order bodyPr, lstStyle, then each paragraph as a:p; null
        // parts are skipped.
        if (BodyProperties != null)
        {
            strXmlBuilder.Append(BodyProperties.ToXml("a:bodyPr"));
        }

        if (ListStyle != null)
        {
            strXmlBuilder.Append(ListStyle.ToXml("a:lstStyle"));
        }

        if (Paragraphs != null)
        {
            foreach (Paragraph paragraph in Paragraphs)
            {
                strXmlBuilder.Append(paragraph.ToXml("a:p"));
            }
        }

        //</c:spPr>
        strXmlBuilder.Append("</").Append(tagName).Append(" >");
        return strXmlBuilder.ToString();
    }

    internal override void LoadXml(System.Xml.XmlNode xmlNode)
    {
        base.LoadXml(xmlNode);

        Paragraph para;
        // Paragraphs is replaced with an empty list on every load, so after LoadXml it is not null
        // even when no p child exists.
        Paragraphs = new List<Paragraph>();
        foreach (System.Xml.XmlNode node in xmlNode.ChildNodes)
        {
            switch (node.LocalName)
            {
                // A txbxContent wrapper is loaded by recursion into this same object; the nested
                // call runs base.LoadXml on it and assigns a fresh Paragraphs list before reading
                // the inner children.
                case "txbxContent":
                    this.LoadXml(node);
                    break;
                case "bodyPr":
                    BodyProperties = new BodyProperties();
                    BodyProperties.LoadFromXml(node);
                    break;

                case "lstStyle":
                    ListStyle = new ListStyle();
                    ListStyle.LoadFromXml(node);
                    break;

                case "p":
                    para = new Paragraph();
                    para.LoadXml(node);
                    Paragraphs.Add(para);
                    break;
            }
        }
    }

    internal override byte[] ToBytes()
    {
        // Only txPr and rich bodies are enclosed in a tagged block with tag 0; other names write
        // their child records without that wrapper.
        bool tagged = elementName == "txPr" || elementName == "rich";
        if (tagged)
        {
            bw.BeginTaggedBlock(0);
        }
        Write(0, BodyProperties);
        Write(1, ListStyle);
        WriteList<Paragraph>(2, 0, Paragraphs);
        if (tagged)
        {
            bw.EndTaggedBlock();
        }
        return bw.GetTrimmedBuffer();
    }

    internal override void ReadBinary(PacketBuffer reader)
    {
        // Unlike the other records there is no leading marker byte and no scalar section: child
        // tags follow the length directly until its end.
        long position = reader.GetReadPosition() + reader.ReadInt32() + 4;
        while (reader.GetReadPosition() < position)
        {
            switch (reader.ReadByte())
            {
                case 0:
                    BodyProperties = new BodyProperties();
                    BodyProperties.ReadBinary(reader);
                    break;
                case 1:
                    ListStyle = new ListStyle();
                    ListStyle.ReadBinary(reader);
                    break;
                // The list starts with 4 skipped bytes, then a UInt32 paragraph count; each
                // paragraph is preceded by one skipped byte and read by Paragraph.Deserialize, and
                // a count of 0 leaves an empty list.
                case 2:
                    reader.SkipRead(4L);
                    // The count is read unsigned into a long, so it can't be negative and the loop
                    // bound can't overflow.
                    long count = reader.ReadUInt32();
                    Paragraphs = new List<Paragraph>();
                    for (long i = 0; i < count; i++)
                    {
                        reader.SkipRead(1L);
                        Paragraph para = new Paragraph();
                        para.Deserialize(reader);
                        Paragraphs.Add(para);
                    }
                    break;
            }
        }
        reader.SeekRead(position);
    }
}
