/*
 * Builds, loads and saves a shape's geometry as either a preset kind or a custom outline. Build
 * decodes binary blocks: it turns a packed guide table into FormulaTerm entries and hands path and
 * vertex data to BuildSegments. It then evaluates connector rectangle points against those terms
 * through FormulaEvaluator and copies site points into Entries before calling Rebuild. Deserialize
 * and Serialize move the same fields to and from markup elements, and only the kind and
 * adjustments are stored for non-custom shapes. ResolveRaw maps an encoded long back to a number
 * by its range: a slot in a values array, a literal, or an adjustment slot.
 */
using System.Collections;
using System.Xml;
using Spire.Presentation;

internal partial class ShapeGeometry2
{
    /// <summary>
    /// Sets the shape to Custom and fills its geometry from binary blocks. Guides are decoded first
    /// because the segment builders, the rectangle points and Attributes all read the guide list. A
    /// null guide, rectangle or site block is skipped, and the fields it would fill keep their
    /// current values.
    /// </summary>
    internal void Build(int width, int height, DataReader pathData, DataReader vertexData, AdjustValue guideData, AdjustValue rectangleData, DataReader siteData)
    {
        ShapeKind = ShapeType.Custom;
        // Width, height and every rectangle coordinate pass through the same DecodeLowBits helper,
        // so later values share one scale.
        long scaledWidth = DecodeLowBits(width);
        long scaledHeight = DecodeLowBits(height);
        long[] vertices = ReadCoordinates(vertexData);
        ArrayList guides = new ArrayList();
        // The guide block must be longer than its six-byte header, which holds a 16-bit count, a
        // skipped 16-bit field and a 16-bit element size.
        if (guideData != null && guideData.ᜄ() > 6)
        {
            byte[] guideBytes = guideData.ᜅ();
            int offset = 0;
            int guideCount = BinaryDecoder.ᜈ(guideBytes, offset);
            // The list is pre-filled with nulls so each guide index exists before it is assigned;
            // a zero or negative count leaves the list empty.
            for (int index = 0; index < guideCount; index++)
            {
                guides.Add(null);
            }
            offset += 2;
            offset += 2;
            int elementSize = BinaryDecoder.ᜈ(guideBytes, offset);
            offset += 2;
            // Records are decoded only when they are 8 bytes and count × 8 plus the 6-byte header
            // fits in the block. Otherwise the null placeholders stay in the list and still reach
            // BuildSegments and Attributes.
            if (elementSize == 8 && guideCount * 8 + 6 <= guideData.ᜄ())
            {
                // Passed by reference to EncodeRange for each flagged operand; if it is still -1
                // afterwards, Adjustments is left as it was.
                int maxAdjustIndex = -1;
                for (int guideIndex = 0; guideIndex < guideCount; guideIndex++)
                {
                    // Each record is four 16-bit fields: flags, then three operands.
                    ushort flags = (ushort)BinaryDecoder.ᜇ(guideBytes, offset);
                    offset += 2;
                    short rawFirst = BinaryDecoder.ᜈ(guideBytes, offset);
                    offset += 2;
                    short rawSecond = BinaryDecoder.ᜈ(guideBytes, offset);
                    offset += 2;
                    short rawThird = BinaryDecoder.ᜈ(guideBytes, offset);
                    offset += 2;

                    long first;
                    // Flag bits 13, 14 and 15 (8192, 16384, 32768) mark the first, second and
                    // third operand to go through EncodeRange rather than be used as they are.
                    if ((flags & 8192) == 0)
                    {
                        first = rawFirst;
                    }
                    else
                    {
                        first = EncodeRange((int)rawFirst, ref maxAdjustIndex);
                    }

                    long second;
                    if ((flags & 16384) == 0)
                    {
                        second = rawSecond;
                    }
                    else
                    {
                        second = EncodeRange((int)rawSecond, ref maxAdjustIndex);
                    }

                    long third;
                    if ((flags & 32768) == 0)
                    {
                        third = rawThird;
                    }
                    else
                    {
                        third = EncodeRange((int)rawThird, ref maxAdjustIndex);
                    }

                    // The name is a fixed prefix followed by the record index, so record 3 gets
                    // the prefix plus "3".
                    string name = Spire.Presentation.Collections.GradientStopDataCollection.b("", 14) + guideIndex;
                    // The low byte of the flags picks the term kind; a value above 16 matches no
                    // case and leaves that slot null.
                    switch (flags & 255)
                    {
                        case 0:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)1, first, second, third);
                            break;
                        case 1:
                            // A zero third operand becomes 1, so a record with operands 10, 4, 0
                            // yields a term with 10, 4, 1.
                            if (third == 0L)
                            {
                                third = 1L;
                            }
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)0, first, second, third);
                            break;
                        case 2:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)2, first, second, 2L);
                            break;
                        case 3:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)4, first, 0L, 0L);
                            break;
                        case 4:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)9, first, second, 0L);
                            break;
                        case 5:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)8, first, second, 0L);
                            break;
                        case 6:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)3, first, second, third);
                            break;
                        case 7:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)10, first, second, third);
                            break;
                        case 8:
                            // Cases 8, 9, 10, 14, 15 and 16 build intermediate values with
                            // ComputeValue, which receives the guide list as filled so far. Case 8
                            // makes a kind-5 value from first and second and wraps it in a kind-0
                            // term with 65536 and 60000.
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)0, ComputeValue(guides, (ShapeKind)5, first, second, 0L), 65536L, 60000L);
                            break;
                        case 9:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)13, first, ComputeValue(guides, (ShapeKind)0, second, 60000L, 65536L), 0L);
                            break;
                        case 10:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)7, first, ComputeValue(guides, (ShapeKind)0, second, 60000L, 65536L), 0L);
                            break;
                        case 11:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)6, first, second, third);
                            break;
                        case 12:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)12, first, second, third);
                            break;
                        case 13:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)14, first, 0L, 0L);
                            break;
                        case 14:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)1, first, ComputeValue(guides, (ShapeKind)0, 65536L, ComputeValue(guides, (ShapeKind)1, second, 0L, third), 1L), 0L);
                            break;
                        case 15:
                            // Case 15 first makes a kind-0 value from first and second. It then
                            // makes a kind-1 value from 1, 0 and a kind-0 value of that result
                            // paired with itself. A kind-14 value of that result becomes the
                            // second operand of a kind-0 term whose first operand is third.
                            long sum = ComputeValue(guides, (ShapeKind)0, first, 0L, second);
                            long root = ComputeValue(guides, (ShapeKind)1, 1L, 0L, ComputeValue(guides, (ShapeKind)0, sum, sum, 0L));
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)0, third, ComputeValue(guides, (ShapeKind)14, root, 0L, 0L), 0L);
                            break;
                        case 16:
                            guides[guideIndex] = new FormulaTerm(name, (ShapeKind)15, first, ComputeValue(guides, (ShapeKind)0, second, 60000L, 65536L), 0L);
                            break;
                    }
                }
                // Adjustments is replaced by a new array of maxAdjustIndex + 1 elements, so a
                // highest index of 4 gives five slots.
                if (maxAdjustIndex >= 0)
                {
                    Adjustments = new ShapeAdjust[maxAdjustIndex + 1];
                }
            }
        }

        // The first overload consumes the path and vertex data. The second takes Dimensions and
        // returns the kinds used by the rectangle evaluation below. Attributes is copied only
        // after both calls, so it holds whatever the list contains by then.
        BuildSegments(pathData, guides, vertices, scaledWidth, scaledHeight);
        AdjustmentValue[] guideKinds = BuildSegments(Dimensions, guides, scaledWidth, scaledHeight);
        Attributes = (FormulaTerm[])guides.ToArray(typeof(FormulaTerm));

        // The rectangle block uses the same six-byte header. A record is 8 bytes of four 16-bit
        // coordinates or 16 bytes of four 32-bit coordinates. Any other size, or a block shorter
        // than count × size + 6, is skipped.
        if (rectangleData != null && rectangleData.ᜄ() > 6)
        {
            byte[] rectBytes = rectangleData.ᜅ();
            int rectOffset = 0;
            int rectCount = BinaryDecoder.ᜈ(rectBytes, rectOffset);
            rectOffset += 2;
            rectOffset += 2;
            int rectSize = BinaryDecoder.ᜈ(rectBytes, rectOffset);
            rectOffset += 2;
            if ((rectSize == 8 || rectSize == 16) && rectCount * rectSize + 6 <= rectangleData.ᜄ())
            {
                Connectors = new ConnectorInfo[rectCount];
                EndHandles = new ConnectorInfo[rectCount];
                // Each record gives a start point in Connectors and an end point in EndHandles at
                // the same index. The first and third coordinates go through evaluator.ᜀ and the
                // second and fourth through evaluator.ᜁ, both working on a copy of Attributes.
                FormulaEvaluator evaluator = new FormulaEvaluator(scaledWidth, scaledHeight);
                ArrayList attributes = new ArrayList(Attributes);
                if (rectSize == 16)
                {
                    for (int rectIndex = 0; rectIndex < rectCount; rectIndex++)
                    {
                        long left = evaluator.ᜀ(attributes, DecodeLowBits(BinaryDecoder.ᜅ(rectBytes, rectOffset)), guideKinds);
                        long top = evaluator.ᜁ(attributes, DecodeLowBits(BinaryDecoder.ᜅ(rectBytes, rectOffset + 4)), guideKinds);
                        Connectors[rectIndex] = new ConnectorInfo(left, top);
                        long right = evaluator.ᜀ(attributes, DecodeLowBits(BinaryDecoder.ᜅ(rectBytes, rectOffset + 8)), guideKinds);
                        long bottom = evaluator.ᜁ(attributes, DecodeLowBits(BinaryDecoder.ᜅ(rectBytes, rectOffset + 12)), guideKinds);
                        EndHandles[rectIndex] = new ConnectorInfo(right, bottom);
                        // In the 16-byte branch, Attributes is refreshed from the working list
                        // after each record, so it matches the list as it stands after that
                        // record.
                        Attributes = (FormulaTerm[])attributes.ToArray(typeof(FormulaTerm));
                        rectOffset += 16;
                    }
                }
                else
                {
                    for (int rectIndex = 0; rectIndex < rectCount; rectIndex++)
                    {
                        long x = evaluator.ᜀ(attributes, DecodeLowBits((int)BinaryDecoder.ᜈ(rectBytes, rectOffset)), guideKinds);
                        long y = evaluator.ᜁ(attributes, DecodeLowBits((int)BinaryDecoder.ᜈ(rectBytes, rectOffset + 2)), guideKinds);
                        Connectors[rectIndex] = new ConnectorInfo(x, y);
                        x = evaluator.ᜀ(attributes, DecodeLowBits((int)BinaryDecoder.ᜈ(rectBytes, rectOffset + 4)), guideKinds);
                        y = evaluator.ᜁ(attributes, DecodeLowBits((int)BinaryDecoder.ᜈ(rectBytes, rectOffset + 6)), guideKinds);
                        EndHandles[rectIndex] = new ConnectorInfo(x, y);
                        rectOffset += 8;
                    }
                }
            }
        }

        // Each site point becomes an Entries item with its two coordinates and 0 as the third
        // value; an empty point array gives an empty Entries.
        if (siteData != null)
        {
            ConnectorInfo[] sites = ReadPoints(siteData);
            Entries = new GuideDefinition[sites.Length];
            for (int siteIndex = 0; siteIndex < sites.Length; siteIndex++)
            {
                Entries[siteIndex] = new GuideDefinition(sites[siteIndex].ᜀ, sites[siteIndex].ᜁ, 0L);
            }
        }
        // Runs only after every geometry field above has been assigned.
        this.Rebuild();
    }

    /// <summary>
    /// Setting the current kind or Custom does nothing; Custom is set directly by Build and
    /// Deserialize. Leaving Custom clears the custom fields and restores DefaultCommands. The new
    /// kind's template, when ShapeTemplates returns one, supplies a copy of its adjustments.
    /// </summary>
    internal ShapeType GeometryType
    {
        get
        {
            return ShapeKind;
        }
        set
        {
            if (ShapeKind == value)
            {
                return;
            }
            if (value == ShapeType.Custom)
            {
                return;
            }
            if (ShapeKind == ShapeType.Custom)
            {
                Adjustments = null;
                Entries = null;
                Commands = DefaultCommands;
                Attributes = null;
                Dimensions = null;
                Connectors = null;
                EndHandles = null;
            }
            ShapeKind = value;
            BaseGeometry = ShapeTemplates.ᜀ(ShapeKind);
            // Without a template the kind still changes, but Adjustments keeps its previous value,
            // which is null if the shape was Custom.
            if (BaseGeometry == null)
            {
                return;
            }
            Adjustments = CloneAdjustments(BaseGeometry.Adjustments);
        }
    }

    /// <summary>
    /// Looks up a child of parent by a fixed name through ModeNames and passes the result to
    /// Deserialize, which sets ShapeKind to None when no element comes back.
    /// </summary>
    internal void LoadNestedShape(MarkupElement parent)
    {
        string text = Spire.Presentation.Collections.GradientStopDataCollection.b("", 10);
        MarkupElement element = parent.ᜂ(ModeNames, text);
        this.Deserialize(element);
    }

    internal void Deserialize(MarkupElement element)
    {
        IDictionary names = null;
        if (element == null)
        {
            ShapeKind = ShapeType.None;
            return;
        }
        string namespaceName = Spire.Presentation.Collections.GradientStopDataCollection.b("", 4);
        // An element with the preset local name reads its kind as an integer through Catalog and
        // loads adjustments against the template's defaults; no custom field is touched.
        if (element.LocalName == Spire.Presentation.Collections.GradientStopDataCollection.b("", 4))
        {
            ShapeKind = (ShapeType)element.ᜀ(Catalog, Spire.Presentation.Collections.GradientStopDataCollection.b("", 4), "", 1);
            BaseGeometry = ShapeTemplates.ᜀ(ShapeKind);
            if (BaseGeometry != null)
            {
                Adjustments = ReadAdjustments(element, BaseGeometry.Adjustments, out names);
            }
            return;
        }

        // Any other element is custom. The names map returned here and the items list are handed
        // to every later reader, so all references resolve against the same two collections.
        Adjustments = ReadAdjustments(element, null, out names);
        ShapeKind = ShapeType.Custom;
        ArrayList items = CollectNames(element, names);
        Entries = BuildItems(element, names, items);
        Commands = ReadShapeDefinitions(element, names, items);
        MarkupElement rect = element.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 4), namespaceName);
        // A rectangle child yields one start point and one end point from four attributes.
        if (rect != null)
        {
            Connectors = new ConnectorInfo[1];
            Connectors[0] = new ConnectorInfo(rect.GetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 4), ""), rect.GetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 4), ""), names, items);
            EndHandles = new ConnectorInfo[1];
            EndHandles[0] = new ConnectorInfo(rect.GetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 4), ""), rect.GetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 4), ""), names, items);
        }
        MarkupElement pathList = element.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 4), Spire.Presentation.Collections.GradientStopDataCollection.b("", 4));
        if (pathList != null)
        {
            ArrayList children = new ArrayList();
            // Only MarkupElement children with the path local name become ChildShape entries;
            // other nodes are skipped.
            foreach (XmlNode node in pathList)
            {
                MarkupElement path = node as MarkupElement;
                if (path != null && path.LocalName == Spire.Presentation.Collections.GradientStopDataCollection.b("", 4))
                {
                    children.Add(new ChildShape(path, names, items));
                }
            }
            Dimensions = (ChildShape[])children.ToArray(typeof(ChildShape));
        }
        // Attributes is taken from items last, after the rectangle and path readers have used the
        // list.
        Attributes = (FormulaTerm[])items.ToArray(typeof(FormulaTerm));
    }

    /// <summary>
    /// ShapeKind None writes only an empty child. Preset kinds write their adjustments and the kind
    /// as an integer. Custom shapes also write terms, groups, items, the first rectangle and every
    /// path.
    /// </summary>
    internal void Serialize(MarkupElement parent)
    {
        string namespaceName = Spire.Presentation.Collections.GradientStopDataCollection.b("", 2);
        if (ShapeKind == ShapeType.None)
        {
            parent.ᜀ(ModeNames, namespaceName);
            return;
        }
        string geometryName;
        if (ShapeKind == ShapeType.Custom)
        {
            geometryName = Spire.Presentation.Collections.GradientStopDataCollection.b("", 2);
        }
        else
        {
            geometryName = Spire.Presentation.Collections.GradientStopDataCollection.b("", 2);
        }
        MarkupElement geometry = parent.ᜀ(ModeNames, geometryName, namespaceName);
        WriteAdjustments(geometry, Adjustments);
        if (ShapeKind != ShapeType.Custom)
        {
            geometry.ᜀ(Catalog, Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), "", (int)ShapeKind, -1);
            return;
        }
        WriteShapes(geometry, Attributes, Adjustments);
        WriteGroups(geometry);
        WriteItems(geometry);
        // Only index 0 is written. Build and Deserialize always assign EndHandles together with
        // Connectors and give both the same length.
        if (Connectors != null)
        {
            MarkupElement rect = geometry.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), namespaceName);
            rect.SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), "", FormatValue(Connectors[0].ᜀ, Attributes, Adjustments));
            rect.SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), "", FormatValue(Connectors[0].ᜁ, Attributes, Adjustments));
            rect.SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), "", FormatValue(EndHandles[0].ᜀ, Attributes, Adjustments));
            rect.SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), "", FormatValue(EndHandles[0].ᜁ, Attributes, Adjustments));
        }
        geometry.ᜅ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), Spire.Presentation.Collections.GradientStopDataCollection.b("", 2));
        MarkupElement pathList = geometry.ᜆ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), namespaceName);
        // The path list is emptied before each ChildShape writes itself, so it holds only the
        // current Dimensions.
        pathList.RemoveAll();
        ChildShape[] children = Dimensions;
        for (int index = 0; index < children.Length; index++)
        {
            ChildShape child = children[index];
            child.ᜀ(pathList, Attributes, Adjustments);
        }
    }

    /// <summary>
    /// Same as ResolveRaw, but the reported kind is discarded.
    /// </summary>
    internal float ResolveValue(double[] values, AdjustmentValue[] kinds, long value)
    {
        AdjustmentValue kind = AdjustmentValue.ᜀ;
        return this.ResolveRaw(values, kinds, value, out kind);
    }

    internal float ResolveAngle(double[] values, AdjustmentValue[] kinds, long value)
    {
        AdjustmentValue kind;
        // Divides the resolved number by 60000, so a raw 5400000 returns 90.
        return this.ResolveRaw(values, kinds, value, out kind) / 60000f;
    }

    /// <summary>
    /// Values below -27273042329600 index values and kinds from the bottom. Values from there up to
    /// 27273042316900 are literals. Anything above indexes Adjustments. Example: -27273042329603
    /// gives index 2, 500 returns 500, and 27273042316901 reads Adjustments[0].RawValue.
    /// </summary>
    internal float ResolveRaw(double[] values, AdjustmentValue[] kinds, long value, out AdjustmentValue kind)
    {
        kind = AdjustmentValue.ᜀ;
        if (value < -27273042329600L)
        {
            kind = kinds[-27273042329600L - value - 1L];
            return (float)values[-27273042329600L - value - 1L];
        }
        if (value <= 27273042316900L)
        {
            return value;
        }
        return this.Adjustments[value - 27273042316900L - 1L].RawValue;
    }
}
