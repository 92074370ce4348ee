/*
 * Turns shape geometry into this object's state and back, from three sources: packed binary blobs,
 * a parsed XML element, or a preset type. BuildGeometry decodes the formula table into
 * AdjustRecord entries, then feeds them with the path and segment data to ReadFormulas and
 * BuildFlagTable, and resolves the text rectangle and connection sites against the records and
 * flags. ReadShapeXml and WriteShapeXml move the same fields (Adjustments, Adjustments2,
 * ColorEntries, Columns, PathElements, Labels, Captions) to and from XML. ResolveWithSource
 * decodes a long reference into a guide value, an adjustment value, or a literal.
 */
using System.Collections;
using System.Xml;
using Spire.Presentation;

internal partial class ShapeAdjustState
{
    /// <summary>
    /// A reference below this value is a guide reference; ResolveWithSource maps it to guide index
    /// GuideReferenceBase - reference - 1.
    /// </summary>
    private const long GuideReferenceBase = -27273042329600L;
    /// <summary>
    /// A reference above this value is an adjustment reference; ResolveWithSource maps it to
    /// Adjustments index reference - AdjustReferenceBase - 1.
    /// </summary>
    private const long AdjustReferenceBase = 27273042316900L;

    /// <summary>
    /// Sets the type to Custom, then decodes formulas, paths, text rectangle and connection sites
    /// in that order, because later steps resolve values against the records and flag table built
    /// by earlier ones. RebuildTables runs last, once every array has been set.
    /// </summary>
    internal void BuildGeometry(int width, int height, ShapeBlob pathData, ShapeBlob segmentData, Bounds formulaData, Bounds textRectData, ShapeBlob connectionData)
    {
        GeometryType = ShapeType.Custom;
        long geoWidth = ToLong(width);
        long geoHeight = ToLong(height);
        long[] segments = ReadIndexArray(segmentData);
        ArrayList records = new ArrayList();

        // Needs more than the 6-byte header: count at offset 0, two skipped bytes, entry size at
        // offset 4, entries from offset 6.
        if (formulaData != null && formulaData.GetLength() > 6)
        {
            byte[] data = formulaData.GetData();
            int offset = 0;
            int count = BinaryHelper.ReadInt16(data, offset);
            // Every slot is filled with null first so that records[index] can be assigned below;
            // if the size check fails, the list keeps count null entries.
            for (int k = 0; k < count; k++)
            {
                records.Add(null);
            }
            offset += 2;
            offset += 2;
            int entrySize = BinaryHelper.ReadInt16(data, offset);
            offset += 2;

            // Only 8-byte entries are accepted, and the blob must hold all of them; for example,
            // count 3 needs at least 3 * 8 + 6 = 30 bytes.
            if (entrySize == 8 && count * 8 + 6 <= formulaData.GetLength())
            {
                int maxAdjust = -1;
                for (int index = 0; index < count; index++)
                {
                    ushort flags = (ushort)BinaryHelper.ReadUInt16(data, offset);
                    offset += 2;
                    short param1 = BinaryHelper.ReadInt16(data, offset);
                    offset += 2;
                    short param2 = BinaryHelper.ReadInt16(data, offset);
                    offset += 2;
                    short param3 = BinaryHelper.ReadInt16(data, offset);
                    offset += 2;

                    // Bits 8192, 16384 and 32768 of the flags mark the first, second and third
                    // parameter as indexes passed through MapAdjustIndex, which can raise
                    // maxAdjust; unmarked parameters are used as literals.
                    long arg1 = (flags & 8192) == 0 ? param1 : MapAdjustIndex((int)param1, ref maxAdjust);
                    long arg2 = (flags & 16384) == 0 ? param2 : MapAdjustIndex((int)param2, ref maxAdjust);
                    long arg3 = (flags & 32768) == 0 ? param3 : MapAdjustIndex((int)param3, ref maxAdjust);

                    string name = "" + index;
                    // The low byte selects the operation, and an op code outside 0–16 leaves this
                    // slot null.
                    switch (flags & 255)
                    {
                        case 0:
                            records[index] = new AdjustRecord(name, ArithmeticOp.AddSubtract, arg1, arg2, arg3);
                            break;
                        case 1:
                            // A zero third operand is stored as 1, so the multiply-divide record
                            // never has a zero third argument.
                            if (arg3 == 0L)
                            {
                                arg3 = 1L;
                            }
                            records[index] = new AdjustRecord(name, ArithmeticOp.MultiplyDivide, arg1, arg2, arg3);
                            break;
                        case 2:
                            records[index] = new AdjustRecord(name, ArithmeticOp.AddDivide, arg1, arg2, 2L);
                            break;
                        case 3:
                            records[index] = new AdjustRecord(name, ArithmeticOp.Absolute, arg1, 0L, 0L);
                            break;
                        case 4:
                            records[index] = new AdjustRecord(name, ArithmeticOp.Minimum, arg1, arg2, 0L);
                            break;
                        case 5:
                            records[index] = new AdjustRecord(name, ArithmeticOp.Maximum, arg1, arg2, 0L);
                            break;
                        case 6:
                            records[index] = new AdjustRecord(name, ArithmeticOp.IfElse, arg1, arg2, arg3);
                            break;
                        case 7:
                            records[index] = new AdjustRecord(name, ArithmeticOp.Modulus, arg1, arg2, arg3);
                            break;
                        case 8:
                            // The ArcTan2 result is computed now through EvaluateOperation and
                            // then stored as a MultiplyDivide by 65536 and 60000. Cases 9, 10 and
                            // 16 apply the reverse factors, 60000 and 65536, to the second
                            // argument before the trig operation.
                            records[index] = new AdjustRecord(name, ArithmeticOp.MultiplyDivide, EvaluateOperation(records, ArithmeticOp.ArcTan2, arg1, arg2, 0L), 65536L, 60000L);
                            break;
                        case 9:
                            records[index] = new AdjustRecord(name, ArithmeticOp.Sine, arg1, EvaluateOperation(records, ArithmeticOp.MultiplyDivide, arg2, 60000L, 65536L), 0L);
                            break;
                        case 10:
                            records[index] = new AdjustRecord(name, ArithmeticOp.Cosine, arg1, EvaluateOperation(records, ArithmeticOp.MultiplyDivide, arg2, 60000L, 65536L), 0L);
                            break;
                        case 11:
                            records[index] = new AdjustRecord(name, ArithmeticOp.CosArcTan2, arg1, arg2, arg3);
                            break;
                        case 12:
                            records[index] = new AdjustRecord(name, ArithmeticOp.SinArcTan2, arg1, arg2, arg3);
                            break;
                        case 13:
                            records[index] = new AdjustRecord(name, ArithmeticOp.SquareRoot, arg1, 0L, 0L);
                            break;
                        case 14:
                            // The nested evaluation is computed while the table is being built, so
                            // it can only see records with a lower index that have already been
                            // filled in.
                            records[index] = new AdjustRecord(name, ArithmeticOp.AddSubtract, arg1, EvaluateOperation(records, ArithmeticOp.MultiplyDivide, 65536L, EvaluateOperation(records, ArithmeticOp.AddSubtract, arg2, 0L, arg3), 1L), 0L);
                            break;
                        case 15:
                            long ratio = EvaluateOperation(records, ArithmeticOp.MultiplyDivide, arg1, 0L, arg2);
                            // Computes ratio from arg1 and arg2, takes SquareRoot of (1 - ratio *
                            // ratio) as built from these operations, and stores arg3 multiplied by
                            // that result.
                            records[index] = new AdjustRecord(name, ArithmeticOp.MultiplyDivide, arg3, EvaluateOperation(records, ArithmeticOp.SquareRoot, EvaluateOperation(records, ArithmeticOp.AddSubtract, 1L, 0L, EvaluateOperation(records, ArithmeticOp.MultiplyDivide, ratio, ratio, 0L)), 0L, 0L), 0L);
                            break;
                        case 16:
                            records[index] = new AdjustRecord(name, ArithmeticOp.Tangent, arg1, EvaluateOperation(records, ArithmeticOp.MultiplyDivide, arg2, 60000L, 65536L), 0L);
                            break;
                    }
                }

                // Adjustments is sized to the highest index seen by MapAdjustIndex plus one. If no
                // parameter was marked, the existing array stays as it is.
                if (maxAdjust >= 0)
                {
                    Adjustments = new ShapeAdjust[maxAdjust + 1];
                }
            }
        }

        ReadFormulas(pathData, records, segments, geoWidth, geoHeight);
        // The flag table comes from PathElements and the records after ReadFormulas has run, and
        // every ResolveX and ResolveY call below receives it.
        CellFlags[] flagTable = BuildFlagTable(PathElements, records, geoWidth, geoHeight);
        Adjustments2 = (AdjustRecord[])records.ToArray(typeof(AdjustRecord));

        // The text rectangle blob uses the same 6-byte header layout as the formula blob.
        if (textRectData != null && textRectData.GetLength() > 6)
        {
            byte[] rectBytes = textRectData.GetData();
            int position = 0;
            int rectCount = BinaryHelper.ReadInt16(rectBytes, position);
            position += 2;
            position += 2;
            int rectSize = BinaryHelper.ReadInt16(rectBytes, position);
            position += 2;

            // An 8-byte entry holds four Int16 values and a 16-byte entry holds four Int32 values.
            // Each entry gives one Labels point (first corner) and one Captions point (second
            // corner).
            if ((rectSize == 8 || rectSize == 16) && rectCount * rectSize + 6 <= textRectData.GetLength())
            {
                Labels = new GeometryGuide[rectCount];
                Captions = new GeometryGuide[rectCount];
                PathBuilder builder = new PathBuilder(geoWidth, geoHeight);
                // Resolution works on this list copy of Adjustments2 rather than on the array
                // itself.
                ArrayList extended = new ArrayList((ICollection)Adjustments2);

                if (rectSize != 16)
                {
                    for (int k = 0; k < rectCount; k++)
                    {
                        long left = builder.ResolveX(extended, ToLong((int)BinaryHelper.ReadInt16(rectBytes, position)), flagTable);
                        long top = builder.ResolveY(extended, ToLong((int)BinaryHelper.ReadInt16(rectBytes, position + 2)), flagTable);
                        Labels[k] = new GeometryGuide(left, top);
                        left = builder.ResolveX(extended, ToLong((int)BinaryHelper.ReadInt16(rectBytes, position + 4)), flagTable);
                        top = builder.ResolveY(extended, ToLong((int)BinaryHelper.ReadInt16(rectBytes, position + 6)), flagTable);
                        Captions[k] = new GeometryGuide(left, top);
                        position += 8;
                    }
                }
                else
                {
                    for (int k = 0; k < rectCount; k++)
                    {
                        long left = builder.ResolveX(extended, ToLong(BinaryHelper.ReadInt32(rectBytes, position)), flagTable);
                        long top = builder.ResolveY(extended, ToLong(BinaryHelper.ReadInt32(rectBytes, position + 4)), flagTable);
                        Labels[k] = new GeometryGuide(left, top);
                        left = builder.ResolveX(extended, ToLong(BinaryHelper.ReadInt32(rectBytes, position + 8)), flagTable);
                        top = builder.ResolveY(extended, ToLong(BinaryHelper.ReadInt32(rectBytes, position + 12)), flagTable);
                        Captions[k] = new GeometryGuide(left, top);
                        // Adjustments2 is rebuilt from the extended list after each 16-byte entry,
                        // so it reflects the list's current contents.
                        Adjustments2 = (AdjustRecord[])extended.ToArray(typeof(AdjustRecord));
                        position += 16;
                    }
                }
            }
        }

        if (connectionData != null)
        {
            // A null result from ReadGuidePoints leaves ColorEntries unchanged. Otherwise each
            // site becomes a GroupRecord at its X and Y with a zero third value.
            GeometryGuide[] sites = ReadGuidePoints(connectionData);
            if (sites != null)
            {
                ColorEntries = new GroupRecord[sites.Length];
                for (int k = 0; k < sites.Length; k++)
                {
                    ColorEntries[k] = new GroupRecord(sites[k].X, sites[k].Y, 0L);
                }
            }
        }

        RebuildTables();
    }

    internal ShapeType GetKind()
    {
        return GeometryType;
    }

    /// <summary>
    /// Returns without change when the value is the same as the current type or is 0. When the
    /// current type is 0, the custom geometry arrays are cleared first so that they don't outlive
    /// the switch to a preset.
    /// </summary>
    internal void SetKind(ShapeType value)
    {
        if (GeometryType == value)
        {
            return;
        }
        if ((int)value == 0)
        {
            return;
        }
        if ((int)GeometryType == 0)
        {
            Adjustments = null;
            ColorEntries = null;
            Columns = EmptyNodes;
            Adjustments2 = null;
            PathElements = null;
            Labels = null;
            Captions = null;
        }
        GeometryType = value;
        // With no preset for the new type, Parent is null and Adjustments keeps its previous
        // value.
        Parent = ShapeTypeFactory.GetPreset(GeometryType);
        if (Parent != null)
        {
            Adjustments = CopyAdjustments(Parent.Adjustments);
        }
    }

    /// <summary>
    /// If FindPath returns null, ReadShapeXml sets the type to None.
    /// </summary>
    internal void ParseElement(XmlElementNode element)
    {
        string ns = "";
        XmlElementNode geometry = element.FindPath(nameParts, ns);
        ReadShapeXml(geometry);
    }

    internal void ReadShapeXml(XmlElementNode element)
    {
        if (element == null)
        {
            GeometryType = ShapeType.None;
            return;
        }

        string ns = "";
        IDictionary names;
        // This branch reads a preset type from an integer attribute, defaulting to 1, and reads
        // its adjustments against the preset's own adjustments, then returns without reading any
        // custom geometry.
        if (element.LocalName == "")
        {
            GeometryType = (ShapeType)element.ReadIntAttribute(Namespace, "", "", 1);
            Parent = ShapeTypeFactory.GetPreset(GeometryType);
            if (Parent != null)
            {
                Adjustments = ReadAdjustments(element, Parent.Adjustments, out names);
            }
            return;
        }

        // Custom geometry has no preset, so adjustments are read on their own. The names
        // dictionary they produce, and the relations list built from it, are needed by every later
        // reader, so both must exist before color entries, paths and the text rectangle are read.
        Adjustments = ReadAdjustments(element, (ShapeAdjust[])null, out names);
        GeometryType = ShapeType.Custom;
        ArrayList relations = BuildRelationList(element, names);
        ColorEntries = BuildColorEntries(element, names, relations);
        Columns = ReadPresetPaths(element, names, relations);

        XmlElementNode rect = element.GetChild("", ns);
        if (rect != null)
        {
            Labels = new GeometryGuide[1];
            Labels[0] = new GeometryGuide(rect.GetAttribute("", ""), rect.GetAttribute("", ""), names, relations);
            Captions = new GeometryGuide[1];
            Captions[0] = new GeometryGuide(rect.GetAttribute("", ""), rect.GetAttribute("", ""), names, relations);
        }

        XmlElementNode pathList = element.GetChild("", "");
        if (pathList != null)
        {
            ArrayList paths = new ArrayList();
            foreach (XmlNode node in pathList)
            {
                XmlElementNode path = node as XmlElementNode;
                if (path != null && path.LocalName == "")
                {
                    paths.Add(new PathElementInfo(path, names, relations));
                }
            }
            PathElements = (PathElementInfo[])paths.ToArray(typeof(PathElementInfo));
        }

        // The relations list built above becomes Adjustments2 only at the end, after the other
        // readers have used it.
        Adjustments2 = (AdjustRecord[])relations.ToArray(typeof(AdjustRecord));
    }

    /// <summary>
    /// Adjustments are written for every type except None. A nonzero type is then written as a
    /// single integer attribute, and no custom geometry is written for it.
    /// </summary>
    internal void WriteShapeXml(XmlElementNode element)
    {
        string ns = "";
        if (GeometryType == ShapeType.None)
        {
            element.RemoveElement(nameParts, ns);
            return;
        }

        string localName = (int)GeometryType == 0 ? "" : "";
        XmlElementNode geometry = element.EnsurePath(nameParts, localName, ns);
        WriteAdjustments(geometry, Adjustments);

        if ((int)GeometryType != 0)
        {
            geometry.WriteIntAttribute(Namespace, "", "", (int)GeometryType, -1);
            return;
        }

        WriteRelations(geometry, Adjustments2, Adjustments);
        WriteStyleGroups(geometry);
        WriteColorEntries(geometry);

        // Only the first Labels and Captions entries are written, as the four coordinates of one
        // rectangle. FormatLongValue gets both arrays so it can turn references back into names.
        if (Labels != null)
        {
            XmlElementNode rect = geometry.AddChild("", "", ns);
            rect.SetAttribute("", "", FormatLongValue(Labels[0].X, Adjustments2, Adjustments));
            rect.SetAttribute("", "", FormatLongValue(Labels[0].Y, Adjustments2, Adjustments));
            rect.SetAttribute("", "", FormatLongValue(Captions[0].X, Adjustments2, Adjustments));
            rect.SetAttribute("", "", FormatLongValue(Captions[0].Y, Adjustments2, Adjustments));
        }

        // The path list is emptied before writing, so paths from earlier output don't build up;
        // paths is expected to be non-null here.
        geometry.RemoveChild("", "");
        XmlElementNode pathList = geometry.GetOrAddChild("", ns);
        pathList.RemoveAll();
        PathElementInfo[] paths = PathElements;
        for (int k = 0; k < paths.Length; k++)
        {
            PathElementInfo path = paths[k];
            path.WriteTo(pathList, Adjustments2, Adjustments);
        }
    }

    /// <summary>
    /// The source flag is computed but dropped; use ResolveWithSource when the caller needs it.
    /// </summary>
    internal float ResolveValue(double[] guideValues, CellFlags[] guideFlags, long reference)
    {
        CellFlags source = CellFlags.None;
        float value = ResolveWithSource(guideValues, guideFlags, reference, out source);
        return value;
    }

    internal float ResolveAngle(double[] guideValues, CellFlags[] guideFlags, long reference)
    {
        CellFlags source;
        // Divides the resolved value by 60000, so 5400000 gives 90.
        return ResolveWithSource(guideValues, guideFlags, reference, out source) / 60000f;
    }

    internal float ResolveWithSource(double[] guideValues, CellFlags[] guideFlags, long reference, out CellFlags source)
    {
        source = CellFlags.None;
        // For example, reference GuideReferenceBase - 1 reads guideValues[0] and guideFlags[0],
        // and AdjustReferenceBase + 2 reads Adjustments[1]. Any value between the two bases is
        // returned as a literal, with source left as None.
        if (reference < GuideReferenceBase)
        {
            source = guideFlags[GuideReferenceBase - reference - 1L];
            return (float)guideValues[GuideReferenceBase - reference - 1L];
        }
        if (reference > AdjustReferenceBase)
        {
            return Adjustments[reference - AdjustReferenceBase - 1L].RawValue;
        }
        return reference;
    }
}
