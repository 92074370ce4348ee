/*
 * Reads one XML element describing a rule for a CellRun, plus two smaller element readers used
 * alongside it. ReadElement first collects the element's attributes into locals, rejects elements
 * whose type attribute CodeMapper does not recognize, then walks the child elements, handing them
 * to ReadSeries, ReadTableColumns, ReadCellEntry, ConnectionsLoader or ReadCell. After the
 * children are read, it registers or updates a Cell in the run from the collected values and
 * raises the run's zoom level if needed. ReadAttributePair and ReadNamedValue each consume exactly
 * one element, leaving the reader positioned after it.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader2
{
    /// <summary>
    /// Returns false and skips the element when its type is not recognized, and true otherwise.
    /// When A_2 is true, child cell entries are matched by identifier against every range in
    /// Context instead of being added to A_1.
    /// </summary>
    private bool ReadElement(System.Xml.XmlTextReader A_0, CellRun A_1, bool A_2)
    {
        int key = 0;
        string typeName = null;
        // Stays None unless the operator attribute is seen after the type attribute, because the
        // check below reads typeName as it stands when that attribute arrives.
        CriterionOperator criterionOperator = CriterionOperator.None;
        bool stopFlag = false;
        // Holds at most two formula strings, filled in the order their child elements appear.
        string[] formulas = new string[2];
        // -1 means no format index was given; any other value is range-checked against the row
        // formats before use.
        int formatIndex = -1;
        int level = 0;
        string text = null;
        string periodText = null;
        string rankText = null;
        string percentText = null;
        string bottomText = null;
        string aboveText = null;
        string equalText = null;
        string deviationText = null;
        string identifier = null;

        if (A_0.HasAttributes)
        {
            // Attributes not matched by any branch are ignored.
            while (A_0.MoveToNextAttribute())
            {
                string attributeName = A_0.LocalName;
                // Each branch compares the attribute's local name with the result of
                // RecordTableEnumerator.b; the first branch that matches wins.
                if (attributeName == RecordTableEnumerator.b("", key))
                {
                    level = CodeMapper.ParseInvariantInt(A_0.Value);
                }
                else if (attributeName == RecordTableEnumerator.b("", key))
                {
                    typeName = A_0.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", key))
                {
                    formatIndex = CodeMapper.ParseInvariantInt(A_0.Value);
                }
                else if (attributeName == RecordTableEnumerator.b("", key))
                {
                    if (typeName == RecordTableEnumerator.b("", key) || typeName == RecordTableEnumerator.b("", key))
                    {
                        criterionOperator = CodeMapper.amcu(A_0.Value);
                    }
                }
                else if (attributeName == RecordTableEnumerator.b("", key))
                {
                    // Only the attribute's presence matters here; its value is not read.
                    stopFlag = true;
                }
                else if (attributeName == RecordTableEnumerator.b("", key))
                {
                    text = A_0.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", key))
                {
                    rankText = A_0.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", key))
                {
                    periodText = A_0.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", key))
                {
                    percentText = A_0.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", key))
                {
                    bottomText = A_0.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", key))
                {
                    aboveText = A_0.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", key))
                {
                    equalText = A_0.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", key))
                {
                    deviationText = A_0.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", key))
                {
                    identifier = A_0.Value;
                }
            }
            // Returns the reader from the last attribute to the element node so that
            // IsEmptyElement, Skip and Read work on the element itself.
            A_0.MoveToElement();
        }

        // Unrecognized types are skipped whole, children included, so the caller stays in step
        // with the XML.
        if (!CodeMapper.IsRecognizedName(typeName))
        {
            A_0.Skip();
            return false;
        }

        ContentKind kind = CodeMapper.ResolveSymbol(typeName);
        int index = 0;
        CellGroup group = null;
        ShapeNode shape = null;
        BlockNode block = null;
        CellFormat7 format = null;

        if (A_0.IsEmptyElement)
        {
            A_0.Skip();
        }
        else
        {
            // Steps into the first child; the loop runs until the reader reaches this element's
            // end tag.
            A_0.Read();
            int formulaCount = 0;
            while (A_0.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                A_0.MoveToContent();
                // Text, whitespace and other non-element nodes are skipped one at a time.
                if (A_0.NodeType != System.Xml.XmlNodeType.Element)
                {
                    A_0.Skip();
                    continue;
                }

                // Only the first two matching children are stored; a third one moves on to the
                // branches below and ends up being skipped.
                if ((A_0.LocalName == RecordTableEnumerator.b("", key) || A_0.LocalName == RecordTableEnumerator.b("", key)) && formulaCount < 2)
                {
                    // The element text is stored with a prefix from RecordTableEnumerator.b placed
                    // in front of it.
                    formulas[formulaCount++] = string.Concat(RecordTableEnumerator.b("", key), A_0.ReadElementString());
                }
                else if (A_0.LocalName == RecordTableEnumerator.b("", key))
                {
                    // Adds a cell for this kind to the run and keeps its index, so the code after
                    // the loop can work on the same cell.
                    index = A_1.aztj(kind);
                    Cell scaleCell = A_1.aztk(index);
                    group = ReadSeries(A_0, scaleCell);
                    scaleCell.wyj(group);
                }
                else if (A_0.LocalName == RecordTableEnumerator.b("", key))
                {
                    index = A_1.aztj(kind);
                    Cell barCell = A_1.aztk(index);
                    shape = ReadTableColumns(A_0, barCell);
                    // ReadTableColumns may return null, in which case the cell is left without a
                    // shape.
                    if (shape != null)
                    {
                        barCell.wyj(shape);
                    }
                }
                else if (A_0.LocalName == RecordTableEnumerator.b("", key))
                {
                    if (A_2)
                    {
                        Cell match = null;
                        // With no ranges there is nothing to match, so the child is skipped
                        // unread.
                        int runCount = Context.GetRanges().Count;
                        if (runCount <= 0)
                        {
                            A_0.Skip();
                        }
                        else
                        {
                            // Searches the ranges in order and stops at the first cell whose wyg()
                            // equals the identifier attribute; the inner break only leaves one
                            // range, so the outer check is what ends the search.
                            for (int runIndex = 0; runIndex < runCount; runIndex++)
                            {
                                CellRun run = Context.GetRanges().aoat(runIndex);
                                for (int cellIndex = 0; cellIndex < run.aztp(); cellIndex++)
                                {
                                    Cell candidate = run.aztk(cellIndex);
                                    if (candidate.wyg() == identifier)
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
                            // A child whose identifier matches no cell is skipped so that reading
                            // can go on.
                            if (match == null)
                            {
                                A_0.Skip();
                            }
                            else
                            {
                                block = ReadCellEntry(A_0, match, A_2);
                                match.wyj(block);
                            }
                        }
                    }
                    else
                    {
                        index = A_1.aztj(kind);
                        Cell iconCell = A_1.aztk(index);
                        block = ReadCellEntry(A_0, iconCell, A_2);
                        iconCell.wyj(block);
                    }
                }
                else if (A_0.LocalName == RecordTableEnumerator.b("", key))
                {
                    ConnectionsLoader loader = new ConnectionsLoader(ReferenceState.htz);
                    ExportContext2 exportContext = loader.ozd(A_0);
                    // The format built here is applied after the loop, but only if no valid format
                    // index attribute was given.
                    format = new CellFormat7(Context.GetRows());
                    WriteRange(format, exportContext);
                }
                else if (A_0.LocalName == RecordTableEnumerator.b("", key) && !A_2)
                {
                    // Uses whatever index the earlier children set; if none of them did, it is
                    // still 0.
                    Cell extensionCell = A_1.aztk(index);
                    // The child is read into the cell only when that cell's kind is DataBar;
                    // otherwise it is skipped.
                    if (extensionCell.wys() == ContentKind.DataBar)
                    {
                        ReadCell(A_0, extensionCell);
                    }
                    else
                    {
                        A_0.Skip();
                    }
                }
                else
                {
                    A_0.Skip();
                }
            }
            A_0.ReadEndElement();
        }

        // Value and formula rules are added together with their operator and both formulas in a
        // single aztj call.
        if (kind == ContentKind.CellValue || kind == ContentKind.Formula)
        {
            index = A_1.aztj(kind, criterionOperator, formulas[0], formulas[1]);
        }
        else if (kind != ContentKind.IconSet && kind != ContentKind.DataBar && kind != ContentKind.ColorScale)
        {
            index = A_1.aztj(kind);
            Cell target = A_1.aztk(index);
            if (kind == ContentKind.TopBottom)
            {
                // The rank attribute is parsed with the invariant culture, e.g. "10" gives 10.
                if (rankText != null)
                {
                    target.wyz().awqf(CodeMapper.ParseInvariantInt(rankText));
                }
                if (bottomText == RecordTableEnumerator.b("", key))
                {
                    target.wyz().awqf(true);
                }
                if (percentText == RecordTableEnumerator.b("", key))
                {
                    target.wyz().awqg(true);
                }
            }
            else if (kind == ContentKind.AboveAverage)
            {
                // When the attribute matches the compared name, mbc is called with false.
                if (aboveText == RecordTableEnumerator.b("", key))
                {
                    target.wza().mbc(false);
                }
                if (equalText == RecordTableEnumerator.b("", key))
                {
                    target.wza().mba(true);
                }
                if (deviationText != null)
                {
                    target.wza().mba(CodeMapper.ParseInvariantInt(deviationText));
                }
            }
            if (text != null)
            {
                target.wyr(text);
            }
            if (periodText != null)
            {
                target.wyj(CodeMapper.amey(periodText));
            }
            // Each formula is applied to the target only when its slot was filled by a child
            // element.
            if (formulas[0] != null)
            {
                target.wyl(formulas[0]);
            }
            if (formulas[1] != null)
            {
                target.wyf(formulas[1]);
            }
        }

        // Skipped when the run holds no cells, since aztk(index) would have nothing to return.
        if (A_1.aztp() > 0)
        {
            A_1.aztk(index).wyj(stopFlag);
            // The cast to short keeps only the low 16 bits, so a level of 70000 becomes 4464.
            A_1.aztk(index).wyj((int)(short)level);
            // A valid format index takes priority over a format read from a child element, and the
            // new CellFormat7 is filled from the indexed entry of ssg().
            if (formatIndex != -1 && formatIndex < Context.GetRows().ssg().Count)
            {
                A_1.aztk(index).wyf(formatIndex);
                A_1.aztk(index).wyj(new CellFormat7(Context.GetRows()));
                A_1.aztk(index).wyr().anvj(Context.GetRows().ssg().afdq(formatIndex));
            }
            else if (format != null)
            {
                A_1.aztk(index).wyj(format);
            }
        }

        // The run's zoom level only ever rises here, ending up as the largest level seen among its
        // elements.
        if (level > A_1.azth.GetZoomLevel())
        {
            A_1.azth.SetZoomLevel(level);
        }
        return true;
    }

    /// <summary>
    /// Reads two attributes from the current element and passes them to A_1 in order: first the
    /// converted text, then the integer. Then it skips the element.
    /// </summary>
    private void ReadAttributePair(System.Xml.XmlTextReader A_0, PairSink A_1)
    {
        int key = 16;
        string first = A_0.GetAttribute(RecordTableEnumerator.b("", key));
        string second = A_0.GetAttribute(RecordTableEnumerator.b("", key));
        A_1.jwu(CodeMapper.ameu(first));
        // Convert.ToInt32 returns 0 for a missing (null) attribute, and throws FormatException for
        // text that is not numeric.
        A_1.jwu(System.Convert.ToInt32(second));
        A_0.Skip();
    }

    /// <summary>
    /// Builds a Segment2 for cell A_1 from the current element and always leaves the reader after
    /// that element, whichever of the three return paths is taken.
    /// </summary>
    private Segment2 ReadNamedValue(System.Xml.XmlTextReader A_0, Cell A_1)
    {
        int key = 10;
        Segment2 segment = new Segment2(A_1);
        string boundText = A_0.GetAttribute(RecordTableEnumerator.b("", key));
        // jxd(false) is called only when the attribute equals the compared name; a missing
        // attribute leaves the segment's default in place.
        if (boundText == RecordTableEnumerator.b("", key))
        {
            segment.jxd(false);
        }
        string typeText = A_0.GetAttribute(RecordTableEnumerator.b("", key));
        segment.jxd(CodeMapper.amex(typeText));

        // Elements without the expected namespace prefix take their value from an attribute rather
        // than from child elements.
        if (!(A_0.Prefix == RecordTableEnumerator.b("", key)))
        {
            // Null and empty attribute values are both ignored, so the segment keeps its earlier
            // value.
            if (A_0.GetAttribute(RecordTableEnumerator.b("", key)) != null && !A_0.GetAttribute(RecordTableEnumerator.b("", key)).Equals(""))
            {
                segment.jxd(A_0.GetAttribute(RecordTableEnumerator.b("", key)));
            }
            A_0.Skip();
            return segment;
        }

        // Highest, Lowest, AutoMin and AutoMax segments take no child value, so only an optional
        // attribute is read before the element is skipped.
        if (segment.jxk() == DataKind.Highest || segment.jxk() == DataKind.Lowest || segment.jxk() == DataKind.AutoMin || segment.jxk() == DataKind.AutoMax)
        {
            if (A_0.GetAttribute(RecordTableEnumerator.b("", key)) != null)
            {
                segment.jxd(CodeMapper.amex(A_0.GetAttribute(RecordTableEnumerator.b("", key))));
            }
            A_0.Skip();
            return segment;
        }

        A_0.Read();
        while (A_0.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.NodeType == System.Xml.XmlNodeType.Element)
            {
                // The text of each matching child is passed to jxd; if there are several, each one
                // is passed in turn and the last call is the one that stands.
                if (A_0.LocalName == RecordTableEnumerator.b("", key))
                {
                    segment.jxd(A_0.ReadElementString());
                }
                else
                {
                    A_0.Skip();
                }
            }
            else
            {
                A_0.Skip();
            }
        }
        A_0.ReadEndElement();
        return segment;
    }
}
