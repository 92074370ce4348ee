/*
 * Walks XML with an XmlTextReader: each method reads past the start element it was called on,
 * loops over child nodes until an end element, dispatches on each child's local name, skips
 * anything unmatched, and then consumes the end element with ReadEndElement. ParseWorksheet looks
 * up an existing CellRecord3 by a parsed integer and applies child values to the object that
 * record returns from aahu(). ParseCellElement builds a new CellRecord3, fills it and adds it
 * through source.ataq().jyh. ParseStyleRecord fills a FormatTarget and returns afho().fjz(), while
 * ParseDefinedName passes text values to source.atbh.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader {
    /// <summary>
    /// The reader must sit on the parent start element. protection stays null until the index child
    /// is read, so branches that check for null ignore earlier children, and branches that call
    /// protection directly need the index child to come first.
    /// </summary>
    private void ParseWorksheet(System.Xml.XmlTextReader reader, CellValue2 source)
    {
        CellRecord3 sheet = null;
        ChartNode protection = null;

        reader.Read();
        // comparable notes that the attribute-read child appeared, and comparableUpdated notes
        // that the ReadFillElement child appeared; the two together decide the fallback after the
        // loop.
        bool comparable = false;

        bool comparableUpdated = false;

        // The loop stops at the parent's end element; nodes that are not elements, such as text or
        // comments, are passed over with Skip.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    string sheetIndex = ReadStringValue(reader);

                    if (sheetIndex != null)
                    {
                        // The text becomes an int through CodeMapper.ParseInvariantInt and selects
                        // the record through source.ataq().jyj; the object from aahu() is the one
                        // whose setters the later branches call.
                        int index = CodeMapper.ParseInvariantInt(sheetIndex);
                        sheet = source.ataq().jyj(index);
                        protection = sheet.aahu();
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    string algorithmName = ReadStringValue(reader);

                    // A child with no text value falls back to aczs(true) rather than a parsed
                    // value.
                    if (algorithmName != null)
                        protection.aczs(CodeMapper.amgb(algorithmName));
                    else
                        protection.aczs(true);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    // This child is read only from its attributes and then Skipped along with any
                    // content; aczu(true) is set first and is then replaced by the first
                    // attribute's string when that attribute is present.
                    comparable = true;
                    protection.aczu(true);

                    string sheetType = reader.GetAttribute(RecordTableEnumerator.b("", 17));

                    if (sheetType != null)
                        protection.aczu(sheetType);

                    sheetType = reader.GetAttribute(RecordTableEnumerator.b("", 17));

                    if (sheetType != null)
                        protection.adbf(sheetType != RecordTableEnumerator.b("", 17) ? true : false);

                    reader.Skip();
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    string objects = ReadStringValue(reader);

                    if (objects != null)
                    {
                        // The flag branches from here on share one pattern: null text leaves the
                        // setting unchanged, a null protection drops the value, and any text other
                        // than one fixed string gives true.
                        if (protection != null)
                            protection.aczx(objects != RecordTableEnumerator.b("", 17) ? true : false);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    string scenarios = ReadStringValue(reader);

                    if (scenarios != null)
                    {
                        if (protection != null)
                            protection.adan(scenarios != RecordTableEnumerator.b("", 17) ? true : false);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    string selectLocked = ReadStringValue(reader);

                    if (selectLocked != null)
                    {
                        if (protection != null)
                            protection.adau(selectLocked != RecordTableEnumerator.b("", 17) ? true : false);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    string selectUnlocked = ReadStringValue(reader);

                    if (selectUnlocked != null)
                    {
                        if (protection != null)
                            protection.aczp(selectUnlocked != RecordTableEnumerator.b("", 17) ? true : false);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    string formatCells = ReadStringValue(reader);

                    if (formatCells != null)
                    {
                        if (protection != null)
                            protection.adaq(formatCells != RecordTableEnumerator.b("", 17) ? true : false);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    string classCol = ReadStringValue(reader);

                    if (classCol != null)
                    {
                        if (protection != null)
                            protection.adar(classCol != RecordTableEnumerator.b("", 17) ? true : false);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    // WhitespaceHandling.All is on only while this value is read, so spaces in the
                    // text reach CodeMapper.amel unchanged; the reader goes back to Significant
                    // afterward.
                    reader.WhitespaceHandling = System.Xml.WhitespaceHandling.All;
                    string password = ReadStringValue(reader);

                    if (password != null)
                    {
                        if (protection != null)
                            protection.aczw(CodeMapper.amel(password));
                    }

                    reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    // The flag is set even when protection is null, and the element is still read
                    // so the reader moves past it.
                    comparableUpdated = true;
                    RunWriter binaryRecord = ReadFillElement(reader);

                    if (protection != null)
                        binaryRecord.aokf(protection, styleContext);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    // ReadFillProperties can return null here, so its result is checked before
                    // aokf is applied with the styleContext field.
                    RunWriter binaryRecord = ReadFillProperties(reader);

                    if (binaryRecord != null)
                    {
                        if (protection != null)
                            binaryRecord.aokf(protection, styleContext);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    string autoFilter = ReadStringValue(reader);

                    if (autoFilter != null)
                        protection.aczu(CodeMapper.ParseFormatCode(autoFilter));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17) && !reader.IsEmptyElement)
                {
                    // Only non-empty elements go to ReadElement with protection.rbb(); an empty
                    // one falls through to the final Skip.
                    this.ReadElement(reader, protection.rbb());
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17) && source != null)
                {
                    // This branch runs only when source is non-null, and it writes the result
                    // through the workbook field together with protection.
                    ShapeLayoutWriter cell = ReadShapeStyle(reader);

                    if (cell != null)
                        cell.WriteLayout(workbook, protection);
                }
                else
                    reader.Skip();
            }
            else
                reader.Skip();
        }

        reader.ReadEndElement();

        if (protection == null)
        {
            // Without the index child nothing was applied, so ThrowInvalidValue is called; the
            // return keeps the fallback below from using a null protection.
            this.ThrowInvalidValue(RecordTableEnumerator.b("", 17));
            return;
        }

        // Example: if the ReadFillElement child appeared but the attribute-read child did not,
        // aczu(true) is applied here; if both appeared, the attribute-derived value is kept.
        if ((!comparable) && (comparableUpdated))
        {
            protection.aczu(true);
        }
    }
    private void ParseCellElement(System.Xml.XmlTextReader reader, CellValue2 source) {
        // The record is created before any child is read, using source and 0, so children can fill
        // it directly; it is added to the collection only after the loop.
        CellRecord3 sheet = new CellRecord3(source, 0);
        string name = null;
        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 9))
                {
                    name = ReadStringValue(reader);
                    // continue goes back to the loop top instead of reaching the Skip at the
                    // bottom, which would otherwise pass over whatever node follows.
                    continue;
                }

                if (reader.LocalName == RecordTableEnumerator.b("", 9))
                {
                    var number = ReadStringValue(reader);

                    if (number != null)
                        sheet.aahe(CodeMapper.ParseInvariantInt(number));

                    // skipContent is a field, not a local, and this method never resets it. Once
                    // set, it stops the default from source.atdo() from replacing the value given
                    // to aahe.
                    skipContent = true;
                    continue;
                }

                if (reader.LocalName == RecordTableEnumerator.b("", 9))
                {
                    string visible = ReadStringValue(reader);
                    AreaFill extended = sheet.aahj();
                    // The flag is true unless the text equals the fixed string, and a null text
                    // also gives true.
                    extended.ohn(visible != RecordTableEnumerator.b("", 9));
                    continue;
                }

                if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
                {
                    this.ReadCellElement(reader, sheet.aahy());
                    continue;
                }

                if (reader.LocalName == RecordTableEnumerator.b("", 9) && !reader.IsEmptyElement)
                {
                    // The bool from ParseStyleRecord goes to aahc. If the line style is still
                    // Inherit afterward, it takes source.atcj().afhe() instead.
                    sheet.aahc(this.ParseStyleRecord(reader, sheet.aahl()));

                    if (sheet.aahl().afhe() == LineStyle2.Inherit)
                        sheet.aahl().afhf(source.atcj().afhe());
                    continue;
                }

                reader.Skip();
            }
            else
                reader.Skip();
        }

        reader.ReadEndElement();

        if (name == null)
            this.ThrowInvalidValue(RecordTableEnumerator.b("", 9));

        int sheetId = CodeMapper.ParseInvariantInt(name);

        if (!skipContent)
            sheet.aahe(source.atdo());

        // The id is set after the defaults, just before jyh adds the finished record.
        sheet.aagq = sheetId;
        source.ataq().jyh(sheet);
    }
    /// <summary>
    /// Both text children set afhf, one through ParseOperandKind and one through ParseInvariantInt,
    /// so when both appear the later one in document order wins. The return value is computed from
    /// afho() only after any nested values have been read into it.
    /// </summary>
    private bool ParseStyleRecord(System.Xml.XmlTextReader reader, FormatTarget target) {
        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 3))
                {
                    string expression = ReadStringValue(reader);

                    if (expression != null)
                        target.afhf(CodeMapper.ParseOperandKind(expression));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 3))
                {
                    string sharedFormulaIndex = ReadStringValue(reader);

                    if (sharedFormulaIndex != null)
                        target.afhf(CodeMapper.ParseInvariantInt(sharedFormulaIndex));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
                    this.ReadValueElement(reader, target.afho());
                else
                    reader.Skip();
            }
            else
                reader.Skip();
        }

        reader.ReadEndElement();
        return target.afho().fjz();
    }
    private void ParseDefinedName(System.Xml.XmlTextReader reader, CellValue2 source)
    {
        // lastView holds only the most recent text child, because each one is passed on as soon as
        // it is read.
        string lastView;

        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            // At this level empty elements are always skipped, so only children with content are
            // dispatched.
            if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 7))
                    source.atbh(CodeMapper.amcm(reader.ReadElementString()));
                else if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    // The nested container is walked with the same read, loop and ReadEndElement
                    // pattern as its parent.
                    reader.Read();

                    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                    {
                        reader.MoveToContent();

                        if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement)
                        {
                            lastView = reader.ReadElementString();

                            try
                            {
                                // The text is upper-cased and searched for a fixed substring: when
                                // it is absent, a fixed prefix is added in front of the text; when
                                // it is present, a fixed string alone is passed to atbh.
                                if (lastView.ToUpper().IndexOf(RecordTableEnumerator.b("", 7)) == -1)
                                    source.atbh(RecordTableEnumerator.b("", 7) + lastView);
                                else
                                    source.atbh(RecordTableEnumerator.b("", 7));
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement)
                            this.ReadTextElement(reader, source);
                        else
                            reader.Skip();
                    }

                    // This consumes the container's end element so that the outer loop continues
                    // with the next sibling.
                    reader.ReadEndElement();
                }
                else
                    reader.Skip();
            }
            else
                reader.Skip();
        }

        // This consumes the parent's end element, which leaves the reader on the node after it.
        reader.ReadEndElement();
    }
}
