/*
 * Turns shape geometry into formula records, adjust slots, text-rect pairs, handle guides and
 * paths, from two sources: packed binary records in BuildGeometry and XML elements in
 * LoadGeometry; WriteGeometryXml writes the state back to XML. BuildGeometry fills a growing
 * formula list, then freezes it into Attributes before evaluating rect points against a copy of
 * it, and calls ResolvePaths last. The ShapeKind setter switches between a preset, looked up
 * through ShapeTypeMapper, and the kind with integer value 0, whose formulas, paths and rects are
 * held and written here. EvaluateGuideValue maps one long reference onto a computed guide value,
 * an adjust value or a literal.
 */
using System.Collections;
using System.Xml;
using Spire.Presentation;

internal partial class ShapeGeometry3
{
    internal void BuildGeometry(int width, int height, BinaryRecordReader formulaData, BinaryRecordReader indexData,
        ShapeDataSource formulaSource, ShapeDataSource vertecydaRel, BinaryRecordReader handleData)
    {
        shapeKind = ShapeType.Custom;
        long geoWidth = DecodeValue(width);
        long geoHeight = DecodeValue(height);
        // The index table and the decoded width and height are used only later, when
        // AppendFormulas and the evaluator run.
        long[] indexTable = ReadIndexTable(indexData);
        ArrayList formulas = new ArrayList();

        // A formula block needs more than its 6-byte header: an int16 count, two skipped bytes,
        // then an int16 entry size.
        if (formulaSource != null && formulaSource.GetLength() > 6)
        {
            byte[] data = formulaSource.GetData();
            int offset = 0;
            int count = ByteReader.ReadInt16(data, offset);
            for (int n = 0; n < count; n++)
            {
                // Pre-filling count nulls lets each case below assign formulas[index] directly.
                // The nulls stay if the entry-size check fails, and also for any opcode no case
                // handles.
                formulas.Add(null);
            }
            offset += 2;
            offset += 2;
            int entrySize = ByteReader.ReadInt16(data, offset);
            offset += 2;

            // Only 8-byte entries are parsed, and only when all count entries fit; for example,
            // count 3 needs at least 30 bytes.
            if (entrySize == 8 && count * 8 + 6 <= formulaSource.GetLength())
            {
                // DecodeAdjustReference gets this through ref, so it can raise it as references
                // are decoded; -1 means none was seen.
                int lastAdjust = -1;
                for (int index = 0; index < count; index++)
                {
                    ushort flags = (ushort)ByteReader.ReadUInt16(data, offset);
                    offset += 2;
                    short param1 = ByteReader.ReadInt16(data, offset);
                    offset += 2;
                    short param2 = ByteReader.ReadInt16(data, offset);
                    offset += 2;
                    short param3 = ByteReader.ReadInt16(data, offset);
                    offset += 2;

                    // Bits 13, 14 and 15 of flags mark param1, param2 and param3 in turn as adjust
                    // references rather than literal values.
                    long arg1 = (flags & 8192) == 0 ? param1 : DecodeAdjustReference(param1, ref lastAdjust);
                    long arg2 = (flags & 16384) == 0 ? param2 : DecodeAdjustReference(param2, ref lastAdjust);
                    long arg3 = (flags & 32768) == 0 ? param3 : DecodeAdjustReference(param3, ref lastAdjust);

                    // Each record is named by its decimal position, so entry 3 is named "3".
                    string name = string.Concat("", index);
                    // The low byte of flags selects the operation; only codes 0 to 16 build a
                    // record.
                    switch (flags & 255)
                    {
                        case 0:
                            formulas[index] = new FormulaRecord(name, EffectKind.AddSubtract, arg1, arg2, arg3);
                            break;
                        case 1:
                            // A zero third operand is replaced by 1, so this MultiplyDivide record
                            // never carries zero there.
                            if (arg3 == 0L)
                            {
                                arg3 = 1L;
                            }
                            formulas[index] = new FormulaRecord(name, EffectKind.MultiplyDivide, arg1, arg2, arg3);
                            break;
                        case 2:
                            formulas[index] = new FormulaRecord(name, EffectKind.AddDivide, arg1, arg2, 2L);
                            break;
                        case 3:
                            formulas[index] = new FormulaRecord(name, EffectKind.Absolute, arg1, 0L, 0L);
                            break;
                        case 4:
                            formulas[index] = new FormulaRecord(name, EffectKind.Minimum, arg1, arg2, 0L);
                            break;
                        case 5:
                            formulas[index] = new FormulaRecord(name, EffectKind.Maximum, arg1, arg2, 0L);
                            break;
                        case 6:
                            formulas[index] = new FormulaRecord(name, EffectKind.IfElse, arg1, arg2, arg3);
                            break;
                        case 7:
                            formulas[index] = new FormulaRecord(name, EffectKind.Modulo, arg1, arg2, arg3);
                            break;
                        case 8:
                            // The ArcTangent is evaluated at once against the formulas built so
                            // far, and its result is stored rescaled by 65536 and 60000. Cases 9,
                            // 10 and 16 apply the inverse rescaling to their angle argument.
                            formulas[index] = new FormulaRecord(name, EffectKind.MultiplyDivide,
                                EvaluateFormula(formulas, EffectKind.ArcTangent, arg1, arg2, 0L), 65536L, 60000L);
                            break;
                        case 9:
                            formulas[index] = new FormulaRecord(name, EffectKind.Sine, arg1,
                                EvaluateFormula(formulas, EffectKind.MultiplyDivide, arg2, 60000L, 65536L), 0L);
                            break;
                        case 10:
                            formulas[index] = new FormulaRecord(name, EffectKind.Cosine, arg1,
                                EvaluateFormula(formulas, EffectKind.MultiplyDivide, arg2, 60000L, 65536L), 0L);
                            break;
                        case 11:
                            formulas[index] = new FormulaRecord(name, EffectKind.CosineArcTangent, arg1, arg2, arg3);
                            break;
                        case 12:
                            formulas[index] = new FormulaRecord(name, EffectKind.SineArcTangent, arg1, arg2, arg3);
                            break;
                        case 13:
                            formulas[index] = new FormulaRecord(name, EffectKind.SquareRoot, arg1, 0L, 0L);
                            break;
                        case 14:
                            // Evaluates arg2 + 0 - arg3 through AddSubtract first, passes that
                            // through MultiplyDivide with 65536 and 1, and stores an AddSubtract
                            // of arg1 with the result.
                            formulas[index] = new FormulaRecord(name, EffectKind.AddSubtract, arg1,
                                EvaluateFormula(formulas, EffectKind.MultiplyDivide, 65536L,
                                    EvaluateFormula(formulas, EffectKind.AddSubtract, arg2, 0L, arg3), 1L), 0L);
                            break;
                        case 15:
                            // The ratio of arg1 to arg2 is evaluated first. The stored record then
                            // scales arg3 by the SquareRoot of an AddSubtract whose last operand
                            // is the ratio's MultiplyDivide with itself.
                            long ratio = EvaluateFormula(formulas, EffectKind.MultiplyDivide, arg1, 0L, arg2);
                            formulas[index] = new FormulaRecord(name, EffectKind.MultiplyDivide, arg3,
                                EvaluateFormula(formulas, EffectKind.SquareRoot,
                                    EvaluateFormula(formulas, EffectKind.AddSubtract, 1L, 0L,
                                        EvaluateFormula(formulas, EffectKind.MultiplyDivide, ratio, ratio, 0L)), 0L, 0L), 0L);
                            break;
                        case 16:
                            formulas[index] = new FormulaRecord(name, EffectKind.Tangent, arg1,
                                EvaluateFormula(formulas, EffectKind.MultiplyDivide, arg2, 60000L, 65536L), 0L);
                            break;
                    }
                }

                // Adjustments is allocated with lastAdjust + 1 slots only if some reference was
                // decoded; otherwise its value is left as it was.
                if (lastAdjust >= 0)
                {
                    Adjustments = new ShapeAdjust[lastAdjust + 1];
                }
            }
        }

        // This must come before the ToArray below, so that any records AppendFormulas adds end up
        // in Attributes.
        AppendFormulas(formulaData, formulas, indexTable, geoWidth, geoHeight);
        // BuildSegmentFlags reads the paths field as it stands here; its result is passed to every
        // point evaluation below.
        GuideValue[] segmentFlags = BuildSegmentFlags(paths, formulas, geoWidth, geoHeight);
        Attributes = (FormulaRecord[])formulas.ToArray(typeof(FormulaRecord));

        // The rect block has the same 6-byte header. Each entry yields two points: four int16
        // values for an 8-byte entry, four int32 values for a 16-byte one.
        if (vertecydaRel != null && vertecydaRel.GetLength() > 6)
        {
            byte[] data = vertecydaRel.GetData();
            int offset = 0;
            int count = ByteReader.ReadInt16(data, offset);
            offset += 2;
            offset += 2;
            int entrySize = ByteReader.ReadInt16(data, offset);
            offset += 2;

            // For example, count 2 with 16-byte entries needs at least 38 bytes; any other entry
            // size skips the block.
            if ((entrySize == 8 || entrySize == 16) && count * entrySize + 6 <= vertecydaRel.GetLength())
            {
                HorizontalPairs = new ValuePair[count];
                Columns = new ValuePair[count];
                GuideEvaluator evaluator = new GuideEvaluator(geoWidth, geoHeight);
                // The evaluator works on this copy of Attributes, not on the array itself.
                ArrayList records = new ArrayList(Attributes);

                if (entrySize != 16)
                {
                    for (int row = 0; row < count; row++)
                    {
                        // The first two values of an entry give the HorizontalPairs point and the
                        // next two give the Columns point at the same row.
                        long x = evaluator.EvaluateX(records, DecodeValue(ByteReader.ReadInt16(data, offset)), segmentFlags);
                        long y = evaluator.EvaluateY(records, DecodeValue(ByteReader.ReadInt16(data, offset + 2)), segmentFlags);
                        HorizontalPairs[row] = new ValuePair(x, y);
                        x = evaluator.EvaluateX(records, DecodeValue(ByteReader.ReadInt16(data, offset + 4)), segmentFlags);
                        y = evaluator.EvaluateY(records, DecodeValue(ByteReader.ReadInt16(data, offset + 6)), segmentFlags);
                        Columns[row] = new ValuePair(x, y);
                        offset += 8;
                    }
                }
                else
                {
                    for (int row = 0; row < count; row++)
                    {
                        long x = evaluator.EvaluateX(records, DecodeValue(ByteReader.ReadInt32(data, offset)), segmentFlags);
                        long y = evaluator.EvaluateY(records, DecodeValue(ByteReader.ReadInt32(data, offset + 4)), segmentFlags);
                        HorizontalPairs[row] = new ValuePair(x, y);
                        x = evaluator.EvaluateX(records, DecodeValue(ByteReader.ReadInt32(data, offset + 8)), segmentFlags);
                        y = evaluator.EvaluateY(records, DecodeValue(ByteReader.ReadInt32(data, offset + 12)), segmentFlags);
                        Columns[row] = new ValuePair(x, y);
                        Attributes = (FormulaRecord[])records.ToArray(typeof(FormulaRecord));
                        offset += 16;
                    }
                }
            }
        }

        // Each handle pair becomes a GuideDefinition with a third value of 0, replacing Guides.
        if (handleData != null)
        {
            ValuePair[] handles = ReadHandlePairs(handleData);
            Guides = new GuideDefinition[handles.Length];
            for (int n = 0; n < handles.Length; n++)
            {
                Guides[n] = new GuideDefinition(handles[n].First, handles[n].Second, 0L);
            }
        }

        // Runs only after formulas, rects and guides are set, since it is the last step.
        ResolvePaths();
    }

    internal ShapeType ShapeKind
    {
        get
        {
            return shapeKind;
        }
        // Setting the current kind, or any value whose integer is 0, does nothing.
        set
        {
            if (shapeKind == value)
                return;
            if ((int)value == 0)
                return;

            // Leaving kind 0 clears its own formulas, guides, paths and rects and resets Edges to
            // DefaultCommands, so no old custom data outlives the switch.
            if ((int)shapeKind == 0)
            {
                Adjustments = null;
                Guides = null;
                Edges = DefaultCommands;
                Attributes = null;
                paths = null;
                HorizontalPairs = null;
                Columns = null;
            }

            shapeKind = value;
            // The new kind's geometry becomes Parent; when one exists, its adjustments are cloned
            // rather than shared.
            Parent = ShapeTypeMapper.GetGeometry(shapeKind);
            if (Parent != null)
            {
                Adjustments = CloneAdjusts(Parent.Adjustments);
            }
        }
    }

    internal void AppendGuideElement(XmlElementNode target)
    {
        string namespaceUri = "";
        // The element is appended first and then read back, so the loaded state is whatever that
        // new element holds.
        XmlElementNode element = target.AppendElement(DefaultNames, namespaceUri);
        LoadGeometry(element);
    }

    internal void LoadGeometry(XmlElementNode source)
    {
        // A missing element marks the shape as None and leaves all other fields unchanged.
        if (source == null)
        {
            shapeKind = ShapeType.None;
            return;
        }

        string namespaceUri = "";
        IDictionary adjustNames;

        if (source.LocalName == "")
        {
            // The preset kind comes from an enum attribute with default 1, and its adjustments are
            // read against the Parent's defaults. The rest of the state is left untouched.
            shapeKind = (ShapeType)source.GetEnumAttribute(DefaultCatalog, "", "", 1);
            Parent = ShapeTypeMapper.GetGeometry(shapeKind);
            if (Parent != null)
            {
                Adjustments = ReadAdjustments(source, Parent.Adjustments, out adjustNames);
            }
            return;
        }

        // Custom adjustments have no parent defaults. The names they yield are what the guide,
        // edge, rect and path readers below use to resolve references.
        Adjustments = ReadAdjustments(source, null, out adjustNames);
        shapeKind = ShapeType.Custom;
        // The same records list is handed to every reader below and only copied into Attributes at
        // the end.
        ArrayList records = BuildShapeRecords(source, adjustNames);
        Guides = ReadStyleNodes(source, adjustNames, records);
        Edges = ParseGuides(source, adjustNames, records);

        // A rect child, if present, gives one HorizontalPairs point and one Columns point from
        // four attributes.
        XmlElementNode rect = source.SelectChild("", namespaceUri);
        if (rect != null)
        {
            HorizontalPairs = new ValuePair[1];
            HorizontalPairs[0] = new ValuePair(rect.GetAttribute("", ""), rect.GetAttribute("", ""), adjustNames, records);
            Columns = new ValuePair[1];
            Columns[0] = new ValuePair(rect.GetAttribute("", ""), rect.GetAttribute("", ""), adjustNames, records);
        }

        XmlElementNode pathList = source.SelectChild("", "");
        if (pathList != null)
        {
            ArrayList pathItems = new ArrayList();
            // Only element children with the matching local name become paths; other nodes are
            // skipped. Without a path list, paths keeps its previous value.
            foreach (XmlNode node in pathList)
            {
                XmlElementNode element = node as XmlElementNode;
                if (element != null && element.LocalName == "")
                {
                    pathItems.Add(new GeometryPath(element, adjustNames, records));
                }
            }
            paths = (GeometryPath[])pathItems.ToArray(typeof(GeometryPath));
        }

        Attributes = (FormulaRecord[])records.ToArray(typeof(FormulaRecord));
    }

    internal void WriteGeometryXml(XmlElementNode target)
    {
        string namespaceUri = "";

        // A None shape removes its geometry elements and writes nothing.
        if (shapeKind == ShapeType.None)
        {
            target.RemoveElements(DefaultNames, namespaceUri);
            return;
        }

        string elementName = (int)shapeKind == 0 ? "" : "";
        XmlElementNode geometry = target.EnsureElement(DefaultNames, elementName, namespaceUri);
        WriteAdjustments(geometry, Adjustments);

        // A non-zero kind is written as adjustments plus an enum attribute only; formulas, rects
        // and paths are not written.
        if ((int)shapeKind != 0)
        {
            geometry.SetEnumAttribute(DefaultCatalog, "", "", (int)shapeKind, -1);
            return;
        }

        WriteShapeRecords(geometry, Attributes, Adjustments);
        WriteStyleGroups(geometry);
        WriteStyleNodes(geometry);

        // Only row 0 of HorizontalPairs and Columns is written, even when BuildGeometry filled
        // more rows.
        if (HorizontalPairs != null)
        {
            XmlElementNode rect = geometry.CreateChild("", "", namespaceUri);
            rect.SetAttribute("", "", FormatNumericValue(HorizontalPairs[0].First, Attributes, Adjustments));
            rect.SetAttribute("", "", FormatNumericValue(HorizontalPairs[0].Second, Attributes, Adjustments));
            rect.SetAttribute("", "", FormatNumericValue(Columns[0].First, Attributes, Adjustments));
            rect.SetAttribute("", "", FormatNumericValue(Columns[0].Second, Attributes, Adjustments));
        }

        geometry.RemoveChildElement("", "");
        XmlElementNode pathList = geometry.GetOrCreateChild("", namespaceUri);
        // The path list is cleared before the paths are written, so earlier path children do not
        // remain.
        pathList.RemoveAll();
        GeometryPath[] items = paths;
        for (int n = 0; n < items.Length; n++)
        {
            GeometryPath path = items[n];
            path.Write(pathList, Attributes, Adjustments);
        }
    }

    internal float EvaluateGuide(double[] values, GuideValue[] kinds, long reference)
    {
        GuideValue kind = GuideValue.None;
        // The kind reported by EvaluateGuideValue is discarded here.
        float result = EvaluateGuideValue(values, kinds, reference, out kind);
        return result;
    }

    internal float EvaluateGuideScaled(double[] values, GuideValue[] kinds, long reference)
    {
        GuideValue kind;
        // The value is divided by 60000, so a guide value of 5400000 returns 90.
        return EvaluateGuideValue(values, kinds, reference, out kind) / 60000f;
    }

    internal float EvaluateGuideValue(double[] values, GuideValue[] kinds, long reference, out GuideValue kind)
    {
        const long guideBase = -27273042329600L;
        const long adjustBase = 27273042316900L;

        kind = GuideValue.None;
        // References below guideBase index the guide arrays from the top: guideBase - 1 reads
        // values[0] and kinds[0], and guideBase - 3 reads index 2. Only this branch sets kind.
        if (reference < guideBase)
        {
            kind = kinds[guideBase - reference - 1L];
            return (float)values[guideBase - reference - 1L];
        }
        // References above adjustBase index Adjustments, so adjustBase + 1 reads
        // Adjustments[0].RawValue.
        if (reference > adjustBase)
        {
            return Adjustments[reference - adjustBase - 1L].RawValue;
        }
        // Any reference between the two bounds is a literal and is returned unchanged as a float.
        return reference;
    }
}
