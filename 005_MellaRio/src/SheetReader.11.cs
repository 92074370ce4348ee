/*
 * Reads one rule element from an XML sheet and its children, and turns it into records in a
 * RecordTable. ReadTable first gathers the element's attributes into locals, then walks the child
 * elements, which may add records of their own or build a style. It then adds the main record for
 * the rule type and stamps stop flag, priority and style onto the last record index.
 * ReadAttributeValues and ReadElement are smaller readers for single child elements, and each
 * leaves the reader past the element it read.
 */
using System;
using System.Xml;
using System.Drawing.Imaging;
using System.Drawing.Design;

internal partial class SheetReader
{
    /// <summary>
    /// Returns false, having skipped the element, when CodeTranslator.aniq rejects the type name;
    /// otherwise returns true. With isExtension set, shh children style a record already in the
    /// workbook instead of a new one.
    /// </summary>
    private bool ReadTable(XmlTextReader reader, RecordTable rules, bool isExtension)
    {
        string typeName = null;
        ValueKind operatorKind = ValueKind.Advanced;
        bool stopIfTrue = false;
        // Holds at most two formulas, taken from shc or shd children in document order.
        string[] formulas = new string[2];

        // -1 means no dxfId attribute was present; the final style step tests for it.
        int dxfId = -1;
        int priority = 0;
        string text = null;
        string timePeriod = null;
        string rank = null;
        string bottom = null;
        string percent = null;
        string aboveAverage = null;
        string equalAverage = null;
        string stdDev = null;
        string extensionId = null;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case FileIndex.shm:
                        priority = CodeTranslator.anin(reader.Value);
                        break;
                    case FileIndex.shn:
                        typeName = reader.Value;
                        break;
                    case FileIndex.sho:
                        dxfId = CodeTranslator.anin(reader.Value);
                        break;
                    case FileIndex.shp:
                        // The operator is parsed only if the type attribute has already been read,
                        // so it counts only when it appears after the type attribute; otherwise
                        // operatorKind stays Advanced.
                        if (typeName == FileIndex.sha || typeName == FileIndex.shb)
                        {
                            operatorKind = CodeTranslator.ParseToken(reader.Value);
                        }
                        break;
                    case FileIndex.shq:
                        // Only the presence of the attribute is checked; its value is ignored.
                        stopIfTrue = true;
                        break;
                    case FileIndex.shr:
                        text = reader.Value;
                        break;
                    case FileIndex.shs:
                        rank = reader.Value;
                        break;
                    case FileIndex.sht:
                        timePeriod = reader.Value;
                        break;
                    case FileIndex.shu:
                        bottom = reader.Value;
                        break;
                    case FileIndex.shv:
                        percent = reader.Value;
                        break;
                    case FileIndex.shw:
                        aboveAverage = reader.Value;
                        break;
                    case FileIndex.shx:
                        equalAverage = reader.Value;
                        break;
                    case FileIndex.shy:
                        stdDev = reader.Value;
                        break;
                    case FileIndex.shz:
                        extensionId = reader.Value;
                        break;
                    default:
                        break;
                }
            }
            // Moves the reader back from the last attribute to the element, so that the
            // IsEmptyElement and Skip calls below act on the element itself.
            reader.MoveToElement();
        }

        if (!CodeTranslator.aniq(typeName))
        {
            reader.Skip();
            return false;
        }

        ScriptArea ruleType = CodeTranslator.anir(typeName);
        int recordIndex = 0;
        CellStyle2 style = null;

        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            reader.Read();
            int formulaIndex = 0;
            // The loop ends only on an EndElement node, so each branch must move the reader past
            // its child, either by reading it through or by calling Skip.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // MoveToContent passes over whitespace, comments and processing instructions; any
                // other non-element node is skipped.
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                if ((reader.LocalName == FileIndex.shc || reader.LocalName == FileIndex.shd) && formulaIndex < 2)
                {
                    // Each formula is stored with FileIndex.she in front; a third shc or shd child
                    // matches no branch and is skipped.
                    formulas[formulaIndex++] = FileIndex.she + reader.ReadElementString();
                }
                else if (reader.LocalName == FileIndex.shf)
                {
                    // Each shf, shg or non-extension shh child adds its own record and moves
                    // recordIndex to it, so later steps act on the newest record.
                    recordIndex = rules.AddSimpleRecord(ruleType);
                    CellRecord11 record = rules.bbef(recordIndex);
                    ReportSession session = this.ReadShapeProperties(reader, record);
                    record.xur(session);
                }
                else if (reader.LocalName == FileIndex.shg)
                {
                    recordIndex = rules.AddSimpleRecord(ruleType);
                    CellRecord11 record = rules.bbef(recordIndex);
                    BorderSetting borders = this.ReadBorders(reader, record);
                    if (borders != null)
                    {
                        // A null result from ReadBorders leaves the new record without a border
                        // setting.
                        record.xur(borders);
                    }
                }
                else if (reader.LocalName == FileIndex.shh)
                {
                    if (isExtension)
                    {
                        CellRecord11 match = null;
                        int tableCount = workbook.lrl().Count;
                        if (tableCount <= 0)
                        {
                            reader.Skip();
                        }
                        else
                        {
                            // Searches every table in the workbook in order and keeps the first
                            // record whose xus() equals extensionId; if none matches, the child is
                            // skipped.
                            for (int tableIndex = 0; tableIndex < tableCount; tableIndex++)
                            {
                                RecordTable table = workbook.lrl().aphq(tableIndex);
                                for (int index = 0; index < table.RecordCount(); index++)
                                {
                                    CellRecord11 candidate = table.bbef(index);
                                    if (candidate.xus() == extensionId)
                                    {
                                        match = candidate;
                                        break;
                                    }
                                }
                                if (match != null)
                                {
                                    break;
                                }
                            }

                            if (match == null)
                            {
                                reader.Skip();
                            }
                            else
                            {
                                ArrayCell cell = this.ReadCellStyle(reader, match, isExtension);
                                match.xur(cell);
                            }
                        }
                    }
                    else
                    {
                        recordIndex = rules.AddSimpleRecord(ruleType);
                        CellRecord11 record = rules.bbef(recordIndex);
                        ArrayCell cell = this.ReadCellStyle(reader, record, isExtension);
                        record.xur(cell);
                    }
                }
                else if (reader.LocalName == FileIndex.shi)
                {
                    CellStyleParser parser = new CellStyleParser(State.Owner);
                    ParsedArgument argument = parser.pjl(reader);
                    // The style built here is used only at the end, and only when no usable dxfId
                    // was given.
                    style = new CellStyle2(workbook.loe());
                    this.WriteParts(style, argument);
                }
                else if (reader.LocalName == FileIndex.shj && !isExtension)
                {
                    // Acts on the record at the current recordIndex, which is 0 when no earlier
                    // child added a record; ReadCellValue runs only if that record is a DataBar.
                    CellRecord11 record = rules.bbef(recordIndex);
                    if (record.xvg() != ScriptArea.DataBar)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        this.ReadCellValue(reader, record);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        if (ruleType == ScriptArea.CellIs || ruleType == ScriptArea.Expression)
        {
            // CellIs and Expression records take the operator and both formulas, either of which
            // may be null.
            recordIndex = rules.AddRecord(ruleType, operatorKind, formulas[0], formulas[1]);
        }
        else if (ruleType != ScriptArea.IconSet && ruleType != ScriptArea.DataBar && ruleType != ScriptArea.ColorScale)
        {
            recordIndex = rules.AddSimpleRecord(ruleType);
            CellRecord11 memberRecord = rules.bbef(recordIndex);
            if (ruleType == ScriptArea.Top10)
            {
                if (rank != null)
                {
                    // The rank text goes through CodeTranslator.anin before it is stored.
                    memberRecord.xvk().ayaa(CodeTranslator.anin(rank));
                }
                // percent and bottom count only when they equal the FileIndex constants exactly;
                // any other text leaves the defaults.
                if (percent == FileIndex.shk)
                {
                    memberRecord.xvk().ayab(true);
                }
                if (bottom == FileIndex.shl)
                {
                    memberRecord.xvk().ayaa(true);
                }
            }
            else if (ruleType == ScriptArea.AboveAverage)
            {
                if (aboveAverage == FileIndex.shc1)
                {
                    memberRecord.xuz().mjx(false);
                }
                if (equalAverage == FileIndex.shc9)
                {
                    memberRecord.xuz().mjw(true);
                }
                if (stdDev != null)
                {
                    memberRecord.xuz().mjw(CodeTranslator.anin(stdDev));
                }
            }
            // text, timePeriod and formulas are set on every simple record type, not only on Top10
            // and AboveAverage.
            if (text != null)
            {
                memberRecord.xuv(text);
            }
            if (timePeriod != null)
            {
                memberRecord.xur(CodeTranslator.ParseOrientation(timePeriod));
            }
            if (formulas[0] != null)
            {
                memberRecord.xux(formulas[0]);
            }
            if (formulas[1] != null)
            {
                memberRecord.xuz(formulas[1]);
            }
        }

        // The stop flag, priority and style go onto the record at recordIndex, the last one added,
        // or index 0 when this call added none.
        if (rules.RecordCount() > 0)
        {
            rules.bbef(recordIndex).xur(stopIfTrue);
            // The cast to short keeps only the low 16 bits, so 70000 becomes 4464 and 40000
            // becomes -25536.
            rules.bbef(recordIndex).xur((int)(short)priority);
            // A dxfId that is not -1 and is below the count of workbook.loe().teu() wins over a
            // parsed style: the record gets a fresh CellStyle2, filled from that entry by apch.
            if (dxfId != -1 && dxfId < workbook.loe().teu().Count)
            {
                rules.bbef(recordIndex).xuv(dxfId);
                rules.bbef(recordIndex).xur(new CellStyle2(workbook.loe()));
                rules.bbef(recordIndex).xvf().apch(workbook.loe().teu().agfm(dxfId));
            }
            else if (style != null)
            {
                rules.bbef(recordIndex).xur(style);
            }
        }

        // Tracks the largest priority seen on the table's bbee, comparing the full int value and
        // not the truncated one.
        if (priority > rules.bbee.lol())
        {
            rules.bbee.lom(priority);
        }
        return true;
    }

    /// <summary>
    /// Reads two attributes of the current element into info, then skips the element.
    /// </summary>
    private void ReadAttributeValues(XmlTextReader reader, BorderInfo info)
    {
        string attribute = reader.GetAttribute(FileIndex.shc2);
        string attribute2 = reader.GetAttribute(FileIndex.shc5);
        info.kfs(CodeTranslator.ParseFunctionKind(attribute));
        // Convert.ToInt32 returns 0 for a missing (null) attribute and throws FormatException for
        // text that is not a number.
        info.kfs(Convert.ToInt32(attribute2));
        reader.Skip();
    }

    /// <summary>
    /// Builds a ChildNode2 for the record from the current element, taking its kind from the sgz
    /// attribute and its text from either an attribute or child elements, depending on the prefix
    /// and the kind.
    /// </summary>
    private ChildNode2 ReadElement(XmlTextReader reader, CellRecord11 record)
    {
        ChildNode2 spr = new ChildNode2(record);
        string attribute = reader.GetAttribute(FileIndex.shc3);
        if (attribute == FileIndex.shc6)
        {
            spr.kgb(false);
        }

        string kindText = reader.GetAttribute(FileIndex.sgz);
        spr.kgb(CodeTranslator.ParsePatternType2(kindText));

        // Without the shc7 prefix the text comes only from the shc4 attribute, and only when it is
        // not empty; children are skipped.
        if (reader.Prefix != FileIndex.shc7)
        {
            if (reader.GetAttribute(FileIndex.shc4) != null && !reader.GetAttribute(FileIndex.shc4).Equals(""))
            {
                spr.SetText(reader.GetAttribute(FileIndex.shc4));
            }
            reader.Skip();
            return spr;
        }

        ShapeKind kind = spr.Kind();
        // For Percent, Number, Percentile and Formula kinds the shc4 attribute is parsed by
        // ParsePatternType2 and passed to kgb, and children are not read.
        if (kind == ShapeKind.Percent || kind == ShapeKind.Number || kind == ShapeKind.Percentile || kind == ShapeKind.Formula)
        {
            if (reader.GetAttribute(FileIndex.shc4) != null)
            {
                spr.kgb(CodeTranslator.ParsePatternType2(reader.GetAttribute(FileIndex.shc4)));
            }
            reader.Skip();
            return spr;
        }

        // Other kinds read their children: each shc8 element's content is passed to SetText in
        // document order, and all other nodes are skipped.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FileIndex.shc8)
            {
                spr.SetText(reader.ReadElementString());
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the closing tag, so the caller's loop resumes at the next sibling.
        reader.ReadEndElement();
        return spr;
    }
}
