/*
 * Serializes worksheet cells and related pieces as XML through the shared xmlWriter, taking
 * element and attribute names from RecordTableEnumerator.b and precomputed attribute strings from
 * the attributeValues lookup. WriteCells walks the cell collection and hands each cell to
 * WriteCell. WriteCell writes the cell's attributes first and then its child elements: an
 * array-formula element, a row element, a border element and rich-text runs. The Is…Operator
 * helpers classify the shared currentToken field, and WriteCell uses them to decide which
 * attributes and children appear.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter3
{
    /// <summary>
    /// Writes one element whose value attribute is the given string; when that value matches one of
    /// two fixed strings, an extra attribute is taken from attributeValues under keyEnd or
    /// keyValue.
    /// </summary>
    private void WriteElementWithValue(ItemBase item, string value)
    {
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 4));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, value);
        // Both checks run independently, so each matching case adds its own attribute to the same
        // element.
        if (value == RecordTableEnumerator.b("", 4))
        {
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, (string)attributeValues[keyEnd]);
        }
        if (value == RecordTableEnumerator.b("", 4))
        {
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, (string)attributeValues[keyValue]);
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// The key for each cell's attribute is prefixIndex followed by the cell's position; for
    /// example, the third cell uses prefixIndex plus 2.
    /// </summary>
    private void WriteCells()
    {
        CellCollection cells = nodeSource.roo();
        int count = cells.Count;
        for (int i = 0; i < count; i++)
        {
            WorksheetCell cell = cells.akrk(i);
            WriteCell(cell, prefixIndex + i);
        }
    }

    /// <summary>
    /// All attributes must be written before the first child element starts, because XmlWriter
    /// throws if an attribute is written after element content.
    /// </summary>
    private void WriteCell(WorksheetCell cell, string key)
    {
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 3));
        if (cell.auiv() != null)
        {
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, uun(cell.auiv()));
        }
        if (!IsRangeOperator(currentToken) || !IsArithmeticOperator(cell.auhz().aktm()))
        {
            // Text and Error cells get a fixed type value; every other kind is converted from the
            // cell's ValueState by ValueConverter.abxb.
            TokenKind2 kind = cell.auhz().aktm();
            switch (kind)
            {
                case TokenKind2.Text:
                case TokenKind2.Error:
                    xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, RecordTableEnumerator.b("", 3));
                    break;
                default:
                    xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, ValueConverter.abxb(cell.ValueState()));
                    break;
            }
        }
        // Null and empty text are both skipped, so an empty string produces no attribute.
        if (cell.TextValue() != null && cell.TextValue() != "")
        {
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, uun(cell.TextValue()));
        }
        // Formula cells get this extra flag only when nodeSource.rov() exists and its tym()
        // returns true.
        if (cell.IsFormulaCell() && nodeSource.rov() != null && nodeSource.rov().tym())
        {
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, RecordTableEnumerator.b("", 3));
        }
        // This attribute is always written, using the key built by WriteCells.
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, (string)attributeValues[key]);
        // The array-formula child is written only when currentToken is a reference or comparison
        // token and the cell has an ArrayFormulaRef.
        if ((IsReferenceOperator(cell.auhz().aktm()) || IsComparisonOperator(cell.auhz().aktm())) && cell.ArrayFormulaRef() != null)
        {
            xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 3));
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, uun(cell.ArrayFormulaRef()));
            xmlWriter.WriteEndElement();
        }
        if (cell.aujb() != null && cell.aujb().Count > 0)
        {
            // Only the first entry of aujb is written, and only when the collection is non-empty.
            WriteRow(cell.aujb().hbl(0));
        }
        // AltBorders takes precedence over Borders; at most one border element is written per
        // cell.
        if (cell.AltBorders().argb() != LinkType.None)
        {
            WriteOptionalElement(cell.AltBorders());
        }
        else if (cell.Borders().argb() != LinkType.None)
        {
            WriteOptionalElement(cell.Borders());
        }
        WriteCellContent(cell);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// When hasValue is set, up to two elements are written, each guarded by its own nodeSource
    /// lookup; otherwise a single fill element is written only if the fill entry exists. The fill
    /// value is read first but used only in the else branch.
    /// </summary>
    private void WriteDefaultElements()
    {
        string fill = (string)attributeValues[fillKey];
        if (hasValue)
        {
            if (nodeSource.rpq() != null)
            {
                xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 1));
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), null, (string)attributeValues[hyperlinksKey]);
                xmlWriter.WriteEndElement();
            }
            if (nodeSource.rpn() != null)
            {
                xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 1));
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), null, (string)attributeValues[keyTwo]);
                xmlWriter.WriteEndElement();
            }
        }
        else if (fill != null)
        {
            xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 1));
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), null, fill);
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// These classifiers read the shared currentToken field rather than their argument, so their
    /// results depend on what is currently stored there.
    /// </summary>
    private bool IsRangeOperator(TokenKind2 kind)
    {
        return currentToken == TokenKind2.Range
            || currentToken == TokenKind2.Union
            || currentToken == TokenKind2.Intersection
            || currentToken == TokenKind2.Spill;
    }

    private bool IsArithmeticOperator(TokenKind2 kind)
    {
        return currentToken == TokenKind2.Add
            || currentToken == TokenKind2.Subtract
            || currentToken == TokenKind2.Multiply
            || currentToken == TokenKind2.Divide
            || currentToken == TokenKind2.Power
            || currentToken == TokenKind2.Concat
            || currentToken == TokenKind2.Percent;
    }

    private bool IsReferenceOperator(TokenKind2 kind)
    {
        return currentToken == TokenKind2.CellReference
            || currentToken == TokenKind2.AreaReference;
    }

    private bool IsComparisonOperator(TokenKind2 kind)
    {
        return currentToken == TokenKind2.Equal
            || currentToken == TokenKind2.NotEqual
            || currentToken == TokenKind2.Less
            || currentToken == TokenKind2.Greater
            || currentToken == TokenKind2.LessOrEqual;
    }

    /// <summary>
    /// Groups adjacent rich-text runs that have identical formatting into one element with a repeat
    /// count. Runs A, A, B: i=0 opens an element for run 0; i=1 matches A, so repeat becomes 2; i=2
    /// differs, so repeat "2" is written, the element is closed and another is opened for run 2.
    /// After the loop repeat is 1, so only the closing tag is written.
    /// </summary>
    private void WriteCellContent(WorksheetCell cell)
    {
        CellRange3 runs = cell.RichText();
        if (runs == null)
        {
            return;
        }
        if (runs.kfv() < 1)
        {
            return;
        }
        Cell3 previous = null;
        int count = runs.kfv();
        int repeat = 1;
        for (int i = 0; i < count; i++)
        {
            Cell3 current = runs.kfs(i);
            if (AreFormatsEqual(previous, current))
            {
                if (i != 0)
                {
                    if (repeat > 1)
                    {
                        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), null, repeat.ToString());
                    }
                    xmlWriter.WriteEndElement();
                    // Reset so the next group counts from its own first run.
                    repeat = 1;
                }
                if (i + 1 <= count)
                {
                    xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 0));
                    // The lookup key combines cellKeyPrefix, the row index, a fixed separator and
                    // the run position, and must match an entry in attributeValues.
                    string runKey = cellKeyPrefix + cell.RowIndex() + RecordTableEnumerator.b("", 0) + i;
                    xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), null, (string)attributeValues[runKey]);
                }
            }
            else
            {
                repeat++;
            }
            previous = current;
        }
        // The last open group has not been closed inside the loop, so its repeat count and end tag
        // are written here.
        if (repeat > 1)
        {
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), null, repeat.ToString());
        }
        if (count > 0)
        {
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Returns true when a new run group must begin: for the first run (previous is null), or when
    /// the fill color, font color or arez value differs. It returns false only when all three
    /// match.
    /// </summary>
    private bool AreFormatsEqual(Cell3 previous, Cell3 current)
    {
        if (previous == null)
        {
            return true;
        }
        Color currentColor = current.abcw().oqg();
        if (!currentColor.Equals(previous.abcw().oqg()))
        {
            return true;
        }
        Color currentFontColor = current.abcu().arer();
        if (!currentFontColor.Equals(previous.abcu().arer()))
        {
            return true;
        }
        if (current.abcu().arez() == previous.abcu().arez())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Writes one row element; a child element follows when aufz or aufp is true, and run.aufw() is
    /// called just before that child is written.
    /// </summary>
    private void WriteRow(FieldRun run)
    {
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 5));
        bool hasChild = false;
        if (run.aufz())
        {
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
            // This second fixed attribute is added only in the aufz case, when aufp is false.
            if (!run.aufp())
            {
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
            }
            hasChild = true;
        }
        else if (run.aufp())
        {
            hasChild = true;
        }
        if (hasChild)
        {
            run.aufw();
            xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 5));
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// A null border set writes nothing; otherwise an empty element is written without any border
    /// details.
    /// </summary>
    private void WriteOptionalElement(CellBorderSet borders)
    {
        if (borders == null)
        {
            return;
        }
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 10));
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// The element name is chosen by flag, and the element is written empty.
    /// </summary>
    private void WriteFlagElement(bool flag, RecordPart part)
    {
        string name = flag ? RecordTableEnumerator.b("", 5) : RecordTableEnumerator.b("", 5);
        xmlWriter.WriteStartElement(name);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes a single empty element.
    /// </summary>
    private void WriteSimpleElement(ItemBase item)
    {
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 6));
        xmlWriter.WriteEndElement();
    }
}
