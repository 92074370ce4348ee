/*
 * Models the geometry of a DrawingML shape in one of two variants. A preset geometry is a preset
 * name plus adjustment values. A custom geometry holds adjustments, guides, adjust handles,
 * connection sites, a text rectangle and paths. The class moves either variant between XML and a
 * tagged binary block. string_0 selects the variant: the XML parser and both writers take the
 * preset branch only when it equals "prstGeom" and treat any other value as custom, while
 * ReadBinary sets it to "prstGeom" for a block of kind 1. The list fields start empty and are only
 * appended to, so reading into the same object twice accumulates entries.
 */
using System.Collections.Generic;
using System.Security;
using System.Xml;

internal class ShapeGeometry : ChartElement
{
    /// <summary>
    /// Taken from the prst attribute or from binary tag 0, and used only by the preset variant.
    /// </summary>
    internal string PresetName = null;

    /// <summary>
    /// Text rectangle of a custom geometry; when null, the XML writer emits a fixed default rect
    /// instead.
    /// </summary>
    internal FillRectElement Bounds = null;

    /// <summary>
    /// Adjustment values from avLst, used by both variants; both XML writers always emit an avLst,
    /// empty or not.
    /// </summary>
    internal List<GeometryGuide> Adjustments = new List<GeometryGuide>();

    /// <summary>
    /// Guides, handles, connection sites and paths belong to the custom variant only and are
    /// ignored when a preset geometry is written.
    /// </summary>
    internal List<GeometryGuide> Guides = new List<GeometryGuide>();

    internal List<AdjustHandles> Handles = new List<AdjustHandles>();

    internal List<ConnectionSite> ConnectionSites = new List<ConnectionSite>();

    internal List<ShapeNode> Paths = new List<ShapeNode>();

    /// <summary>
    /// The parameterless form is what ShapeProperties.ParseXml uses; there the variant is decided
    /// only after base.ParseXml has run.
    /// </summary>
    internal ShapeGeometry()
    {
    }

    /// <summary>
    /// Named form, used by ShapeProperties with "a:geometry" before ReadBinary.
    /// </summary>
    internal ShapeGeometry(string name): base(name)
    {
    }

    internal override void ParseXml(XmlNode node)
    {
        base.ParseXml(node);
        // Any name other than "prstGeom", such as "custGeom", is parsed as custom geometry; the
        // node is cast to XmlElement, so it must be an element node.
        if ("prstGeom" == string_0)
        {
            ParsePresetGeometry((XmlElement)node);
        }
        else
        {
            ParseCustomGeometry((XmlElement)node);
        }
    }

    private void ParsePresetGeometry(XmlElement element)
    {
        if (element.HasAttributes)
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                if (attribute.LocalName == "prst")
                {
                    PresetName = attribute.Value;
                }
            }
        }
        // The null checks here and in ParseCustomGeometry only matter if a list field has been set
        // to null, since each starts non-null; entries are appended to what the list already
        // holds.
        foreach (XmlNode child in element.ChildNodes)
        {
            if (child.LocalName == "avLst")
            {
                if (Adjustments == null)
                {
                    Adjustments = new List<GeometryGuide>();
                }
                ParseGuideList((XmlElement)child, Adjustments);
            }
        }
    }

    private void ParseCustomGeometry(XmlElement element)
    {
        // Children are matched by local name, so any prefix is accepted; unknown children are
        // skipped, and a repeated list element appends to the same list.
        foreach (XmlNode child in element.ChildNodes)
        {
            switch (child.LocalName)
            {
                case "avLst":
                    if (Adjustments == null)
                    {
                        Adjustments = new List<GeometryGuide>();
                    }
                    ParseGuideList((XmlElement)child, Adjustments);
                    break;
                case "gdLst":
                    if (Guides == null)
                    {
                        Guides = new List<GeometryGuide>();
                    }
                    ParseGuideList((XmlElement)child, Guides);
                    break;
                case "ahLst":
                    if (Handles == null)
                    {
                        Handles = new List<AdjustHandles>();
                    }
                    ParseHandleList((XmlElement)child);
                    break;
                case "cxnLst":
                    if (ConnectionSites == null)
                    {
                        ConnectionSites = new List<ConnectionSite>();
                    }
                    ParseConnectionList((XmlElement)child);
                    break;
                case "pathLst":
                    if (Paths == null)
                    {
                        Paths = new List<ShapeNode>();
                    }
                    ParsePathList((XmlElement)child);
                    break;
                case "rect":
                    // Bounds must exist before ParseRect runs, because ParseRect writes into it; a
                    // second rect element replaces the first.
                    Bounds = new FillRectElement("a:rect");
                    ParseRect((XmlElement)child);
                    break;
            }
        }
    }

    /// <summary>
    /// Fills whichever list is passed, so one routine serves both avLst (into Adjustments) and
    /// gdLst (into Guides); children other than gd are skipped.
    /// </summary>
    private void ParseGuideList(XmlElement element, List<GeometryGuide> target)
    {
        foreach (XmlNode child in element.ChildNodes)
        {
            if (child.LocalName == "gd")
            {
                GeometryGuide guide = new GeometryGuide();
                guide.ReadXml(child);
                target.Add(guide);
            }
        }
    }

    /// <summary>
    /// Each handle keeps the prefix of its source element in its tag name, so one read from a:ahXY
    /// is named "a:ahXY"; ReadBinary always uses the a prefix instead.
    /// </summary>
    private void ParseHandleList(XmlElement element)
    {
        foreach (XmlNode child in element.ChildNodes)
        {
            switch (child.LocalName)
            {
                case "ahPolar":
                    {
                        AdjustHandles handle = new AdjustHandles(child.Prefix + ":ahPolar");
                        handle.ReadXml(child);
                        Handles.Add(handle);
                        break;
                    }
                case "ahXY":
                    {
                        AdjustHandles handle = new AdjustHandles(child.Prefix + ":ahXY");
                        handle.ReadXml(child);
                        Handles.Add(handle);
                        break;
                    }
            }
        }
    }

    private void ParseConnectionList(XmlElement element)
    {
        // cxn children are handed to ConnectionSite.ParseXml, which reads their ang attribute and
        // the x and y of their pos child.
        foreach (XmlNode child in element.ChildNodes)
        {
            ConnectionSite site = new ConnectionSite();
            if (child.LocalName == "cxn")
            {
                site.ParseXml(child);
            }
            ConnectionSites.Add(site);
        }
    }

    private void ParsePathList(XmlElement element)
    {
        // Children other than path are skipped; each path becomes a ShapeNode with its drawing
        // commands kept in document order.
        foreach (XmlElement pathElement in element.ChildNodes)
        {
            if (!(pathElement.LocalName == "path"))
            {
                continue;
            }
            ShapeNode path = new ShapeNode();
            // h and w go through int.Parse, which throws on a non-integer or out-of-range value;
            // attributes not listed here are ignored.
            foreach (XmlAttribute attribute in pathElement.Attributes)
            {
                switch (attribute.LocalName)
                {
                    case "h":
                        path.Height = int.Parse(attribute.Value);
                        break;
                    case "w":
                        path.Width = int.Parse(attribute.Value);
                        break;
                    case "fill":
                        path.Fill = new ShadeMode(attribute.Value);
                        break;
                    case "stroke":
                        // stroke and extrusionOk are converted through vmethod_0, while fill wraps
                        // the raw value in a new ShadeMode.
                        path.Stroke = vmethod_0(attribute.Value);
                        break;
                    case "extrusionOk":
                        path.ExtrusionOk = vmethod_0(attribute.Value);
                        break;
                }
            }
            // A fresh command list is assigned for every path; an element matching none of the six
            // command names leaves command null and is dropped by the check below.
            path.Children = new List<PathCommand>();
            foreach (XmlElement item in pathElement.ChildNodes)
            {
                PathCommand command = null;
                switch (item.LocalName)
                {
                    case "moveTo":
                        command = new MoveToCommand();
                        command.ReadXml(item);
                        break;
                    case "lnTo":
                        command = new LineToCommand();
                        command.ReadXml(item);
                        break;
                    case "cubicBezTo":
                        command = new CubicBezierCommand();
                        command.ReadXml(item);
                        break;
                    case "close":
                        command = new CloseCommand();
                        command.ReadXml(item);
                        break;
                    case "arcTo":
                        command = new ArcToCommand();
                        command.ReadXml(item);
                        break;
                    case "quadBezTo":
                        command = new QuadraticBezierCommand();
                        command.ReadXml(item);
                        break;
                }
                if (command != null)
                {
                    path.Children.Add(command);
                }
            }
            Paths.Add(path);
        }
    }

    private void ParseRect(XmlElement element)
    {
        // Without attributes the rect keeps the values the FillRectElement was created with.
        if (!element.HasAttributes)
        {
            return;
        }
        // Sides are stored as the raw attribute strings, so a guide name and a number are kept
        // alike; each side is set only when its attribute is present.
        foreach (XmlAttribute attribute in element.Attributes)
        {
            switch (attribute.LocalName)
            {
                case "l":
                    Bounds.Left = attribute.Value;
                    break;
                case "t":
                    Bounds.Top = attribute.Value;
                    break;
                case "r":
                    Bounds.Right = attribute.Value;
                    break;
                case "b":
                    Bounds.Bottom = attribute.Value;
                    break;
            }
        }
    }

    /// <summary>
    /// tagName is not used: the element name comes from the variant, prstGeom or custGeom, always
    /// with the a prefix.
    /// </summary>
    internal override string ToXml(string tagName)
    {
        if ("prstGeom" == string_0)
        {
            WritePresetGeometryXml();
        }
        else
        {
            WriteCustomGeometryXml();
        }
        // Returns the whole content of stringBuilder_0 after the variant's markup has been
        // appended to it.
        return stringBuilder_0.ToString();
    }

    internal override byte[] ToBinary()
    {
        // The block kind given to BeginTaggedBlock, 1 for preset and 2 for custom, is the kind
        // byte that ReadBinary switches on.
        if ("prstGeom" == string_0)
        {
            WritePresetGeometryBinary();
        }
        else
        {
            WriteCustomGeometryBinary();
        }
        return class61_0.GetTrimmedBuffer();
    }

    private void WriteCustomGeometryBinary()
    {
        // Tags 0 to 5 match the sub-tags that ReadBinary reads inside a kind 2 block: adjustments,
        // guides, handles, connection sites, paths and the rect.
        class61_0.BeginTaggedBlock(2);
        method_9(0, 1, Adjustments);
        method_9(1, 1, Guides);
        method_9(2, 1, Handles);
        method_9(3, 1, ConnectionSites);
        method_9(4, 1, Paths);
        method_10(5, Bounds);
        class61_0.EndTaggedBlock();
    }

    private void WritePresetGeometryBinary()
    {
        class61_0.BeginTaggedBlock(1);
        // Writes the preset name as tag 0 between the two marker bytes, then the adjustments as a
        // list under tag 0, the layout that ReadBinary's kind 1 branch expects.
        class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        class61_0.WriteOptionalTaggedUnicode(0, PresetName);
        class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
        method_9(0, 1, Adjustments);
        class61_0.EndTaggedBlock();
    }

    internal override void ReadBinary(PacketBuffer buffer)
    {
        string_1 = "a";
        // end is the position after the whole block, length field included: a length of 40 read at
        // position 200 gives end 244. An empty block reads no kind byte and leaves string_0
        // unchanged.
        long end = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
        if (buffer.GetReadPosition() < end)
        {
            switch (buffer.ReadByte())
            {
                case 1:
                    {
                        // A preset block carries its own length; its first byte is skipped, then
                        // tagged attributes are read up to the closing marker, of which only tag
                        // 0, the preset name, is kept.
                        long presetEnd = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
                        buffer.SkipRead(1L);
                        string_0 = "prstGeom";
                        byte tag;
                        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                        {
                            if (tag == 0)
                            {
                                PresetName = buffer.ReadSizedString();
                            }
                        }
                        // After the attributes, each tag 0 opens an adjustment list: a length, a
                        // count, then count entries each led by one skipped byte.
                        // SeekRead(listEnd) realigns the reader even if an entry consumed less
                        // than its share.
                        while (buffer.GetReadPosition() < presetEnd)
                        {
                            if (buffer.ReadByte() == 0)
                            {
                                long listEnd = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
                                long count = buffer.ReadUInt32();
                                for (long i = 0L; i < count; i++)
                                {
                                    buffer.SkipRead(1L);
                                    GeometryGuide item = new GeometryGuide();
                                    item.ReadBinary(buffer);
                                    Adjustments.Add(item);
                                }
                                buffer.SeekRead(listEnd);
                            }
                        }
                        break;
                    }
                case 2:
                    {
                        // A custom block is a run of sub-blocks keyed by the tags that
                        // WriteCustomGeometryBinary writes, 0 to 5, each read up to its own end.
                        long customEnd = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
                        while (buffer.GetReadPosition() < customEnd)
                        {
                            switch (buffer.ReadByte())
                            {
                                case 0:
                                    {
                                        // Adjustments and guides share one entry layout, a skipped
                                        // byte followed by a GeometryGuide block, and are appended
                                        // to any entries already in the lists.
                                        long listEnd = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
                                        long count = buffer.ReadUInt32();
                                        for (long i = 0L; i < count; i++)
                                        {
                                            buffer.SkipRead(1L);
                                            GeometryGuide adjustment = new GeometryGuide();
                                            adjustment.ReadBinary(buffer);
                                            Adjustments.Add(adjustment);
                                        }
                                        buffer.SeekRead(listEnd);
                                        break;
                                    }
                                case 1:
                                    {
                                        long listEnd = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
                                        long count = buffer.ReadUInt32();
                                        for (long i = 0L; i < count; i++)
                                        {
                                            buffer.SkipRead(1L);
                                            GeometryGuide guide = new GeometryGuide();
                                            guide.ReadBinary(buffer);
                                            Guides.Add(guide);
                                        }
                                        buffer.SeekRead(listEnd);
                                        break;
                                    }
                                case 2:
                                    {
                                        long listEnd = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
                                        long count = buffer.ReadUInt32();
                                        for (long i = 0L; i < count; i++)
                                        {
                                            // Each handle entry starts with one byte, four skipped
                                            // bytes, a kind byte and five more skipped bytes; kind
                                            // 1 gives a polar handle, and any other kind gives an
                                            // XY handle.
                                            buffer.ReadByte();
                                            buffer.SkipRead(4L);
                                            byte kind = buffer.ReadByte();
                                            buffer.SkipRead(5L);
                                            AdjustHandles handle = null;
                                            byte tag;
                                            if (1 == kind)
                                            {
                                                handle = new AdjustHandles("a:ahPolar");
                                                // Polar handle fields by tag: 0 and 1 the position,
                                                // 2 and 3 the angle and radius guide references, 4
                                                // and 5 the maxima, 6 and 7 the minima.
                                                while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                                                {
                                                    switch (tag)
                                                    {
                                                        case 0:
                                                            handle.PosX = buffer.ReadSizedString();
                                                            break;
                                                        case 1:
                                                            handle.PosY = buffer.ReadSizedString();
                                                            break;
                                                        case 2:
                                                            handle.GdRefAng = buffer.ReadSizedString();
                                                            break;
                                                        case 3:
                                                            handle.GdRefR = buffer.ReadSizedString();
                                                            break;
                                                        case 4:
                                                            handle.MaxAng = buffer.ReadSizedString();
                                                            break;
                                                        case 5:
                                                            handle.MaxR = buffer.ReadSizedString();
                                                            break;
                                                        case 6:
                                                            handle.MinAng = buffer.ReadSizedString();
                                                            break;
                                                        case 7:
                                                            handle.MinR = buffer.ReadSizedString();
                                                            break;
                                                    }
                                                }
                                                Handles.Add(handle);
                                                // continue moves on to the next entry, so the XY
                                                // branch below does not also run for a polar handle.
                                                continue;
                                            }
                                            handle = new AdjustHandles("a:ahXY");
                                            // XY handle fields use the same tag slots, with x and
                                            // y guide references, maxima and minima in place of
                                            // angle and radius.
                                            while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                                            {
                                                switch (tag)
                                                {
                                                    case 0:
                                                        handle.PosX = buffer.ReadSizedString();
                                                        break;
                                                    case 1:
                                                        handle.PosY = buffer.ReadSizedString();
                                                        break;
                                                    case 2:
                                                        handle.GdRefX = buffer.ReadSizedString();
                                                        break;
                                                    case 3:
                                                        handle.GdRefY = buffer.ReadSizedString();
                                                        break;
                                                    case 4:
                                                        handle.MaxX = buffer.ReadSizedString();
                                                        break;
                                                    case 5:
                                                        handle.MaxY = buffer.ReadSizedString();
                                                        break;
                                                    case 6:
                                                        handle.MinX = buffer.ReadSizedString();
                                                        break;
                                                    case 7:
                                                        handle.MinY = buffer.ReadSizedString();
                                                        break;
                                                }
                                            }
                                            Handles.Add(handle);
                                        }
                                        buffer.SeekRead(listEnd);
                                        break;
                                    }
                                case 3:
                                    {
                                        long listEnd = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
                                        long count = buffer.ReadUInt32();
                                        for (long i = 0L; i < count; i++)
                                        {
                                            // Connection sites are read inline with the same
                                            // per-entry prefix (one byte plus five skipped) and
                                            // the same tags (0 X, 1 Y, 2 Angle) as
                                            // ConnectionSite.ReadBinary.
                                            buffer.ReadByte();
                                            buffer.SkipRead(5L);
                                            ConnectionSite site = new ConnectionSite();
                                            byte tag;
                                            while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                                            {
                                                switch (tag)
                                                {
                                                    case 0:
                                                        site.X = buffer.ReadSizedString();
                                                        break;
                                                    case 1:
                                                        site.Y = buffer.ReadSizedString();
                                                        break;
                                                    case 2:
                                                        site.Angle = buffer.ReadSizedString();
                                                        break;
                                                }
                                            }
                                            ConnectionSites.Add(site);
                                        }
                                        buffer.SeekRead(listEnd);
                                        break;
                                    }
                                case 4:
                                    {
                                        long listEnd = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
                                        long count = buffer.ReadUInt32();
                                        for (long i = 0L; i < count; i++)
                                        {
                                            // Each path entry is one byte followed by data that
                                            // ShapeNode.ReadChildren consumes.
                                            buffer.ReadByte();
                                            ShapeNode path = new ShapeNode();
                                            path.ReadChildren(buffer);
                                            Paths.Add(path);
                                        }
                                        buffer.SeekRead(listEnd);
                                        break;
                                    }
                                case 5:
                                    {
                                        long rectEnd = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
                                        buffer.SkipRead(1L);
                                        Bounds = new FillRectElement("a:rect");
                                        // Each side starts as the string "l", "t", "r" or "b", so
                                        // a side missing from the tagged run keeps that value
                                        // rather than staying null.
                                        Bounds.Left = "l";
                                        Bounds.Top = "t";
                                        Bounds.Right = "r";
                                        Bounds.Bottom = "b";
                                        byte tag;
                                        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                                        {
                                            switch (tag)
                                            {
                                                case 0:
                                                    Bounds.Left = buffer.ReadSizedString();
                                                    break;
                                                case 1:
                                                    Bounds.Top = buffer.ReadSizedString();
                                                    break;
                                                case 2:
                                                    Bounds.Right = buffer.ReadSizedString();
                                                    break;
                                                case 3:
                                                    Bounds.Bottom = buffer.ReadSizedString();
                                                    break;
                                            }
                                        }
                                        // Seeking to rectEnd steps over anything left after the
                                        // closing marker in the rect sub-block.
                                        buffer.SeekRead(rectEnd);
                                        break;
                                    }
                            }
                        }
                        break;
                    }
            }
        }
        // The final seek leaves the buffer at end whichever branch ran, including an unknown kind
        // byte that reads nothing further.
        buffer.SeekRead(end);
    }

    private void WriteCustomGeometryXml()
    {
        // Children are written in the order avLst, gdLst, ahLst, cxnLst, rect, pathLst, the
        // sequence the custGeom schema uses; an empty list is still written as a self-closing
        // element.
        stringBuilder_0.Append("<a:custGeom>");
        if (Adjustments.Count == 0)
        {
            stringBuilder_0.Append("<a:avLst/>");
        }
        else
        {
            stringBuilder_0.Append("<a:avLst>");
            foreach (GeometryGuide item in Adjustments)
            {
                stringBuilder_0.Append(item.vmethod_5());
            }
            stringBuilder_0.Append("</a:avLst>");
        }
        if (Guides.Count == 0)
        {
            stringBuilder_0.Append("<a:gdLst/>");
        }
        else
        {
            stringBuilder_0.Append("<a:gdLst>");
            foreach (GeometryGuide item2 in Guides)
            {
                stringBuilder_0.Append(item2.vmethod_5());
            }
            stringBuilder_0.Append("</a:gdLst>");
        }
        if (Handles.Count == 0)
        {
            stringBuilder_0.Append("<a:ahLst/>");
        }
        else
        {
            stringBuilder_0.Append("<a:ahLst>");
            foreach (AdjustHandles item3 in Handles)
            {
                stringBuilder_0.Append(item3.vmethod_5());
            }
            stringBuilder_0.Append("</a:ahLst>");
        }
        if (ConnectionSites.Count == 0)
        {
            stringBuilder_0.Append("<a:cxnLst/>");
        }
        else
        {
            stringBuilder_0.Append("<a:cxnLst>");
            foreach (ConnectionSite item4 in ConnectionSites)
            {
                stringBuilder_0.Append(item4.vmethod_5());
            }
            stringBuilder_0.Append("</a:cxnLst>");
        }
        if (Bounds != null)
        {
            stringBuilder_0.Append(Bounds.vmethod_5());
        }
        else
        {
            // With no Bounds, a fixed default rect is written, so the output always contains a
            // rect element.
            stringBuilder_0.Append("<a:rect l=\"0\" t=\"0\" r=\"r\" b=\"b\"/>");
        }
        if (Paths.Count == 0)
        {
            stringBuilder_0.Append("<a:pathLst/>");
        }
        else
        {
            stringBuilder_0.Append("<a:pathLst>");
            foreach (ShapeNode item5 in Paths)
            {
                stringBuilder_0.Append(item5.vmethod_5());
            }
            stringBuilder_0.Append("</a:pathLst>");
        }
        stringBuilder_0.Append("</a:custGeom>");
    }

    private void WritePresetGeometryXml()
    {
        // SecurityElement.Escape replaces XML special characters in the preset name; a null
        // PresetName escapes to null, which Append skips, leaving the prst value empty.
        stringBuilder_0.Append("<a:prstGeom").Append(" prst=\"").Append(SecurityElement.Escape(PresetName))
            .Append("\">");
        if (Adjustments.Count == 0)
        {
            stringBuilder_0.Append("<a:avLst/>");
        }
        else
        {
            stringBuilder_0.Append("<a:avLst>");
            foreach (GeometryGuide item in Adjustments)
            {
                stringBuilder_0.Append(item.vmethod_5());
            }
            stringBuilder_0.Append("</a:avLst>");
        }
        stringBuilder_0.Append("</a:prstGeom>");
    }
}
