/*
 * Writes a series of XML elements through xmlWriter, each opened with an id attribute made from
 * RelationIdPrefixes.apwo and a freshly incremented idCounter. Each element's fill, and in two
 * methods its line format, is emitted through ParseAreaFormatFill and ParseLineFormat before the
 * element is closed. The same id is then stored in attributeValues under a part-specific key, so
 * the id counter and that map are state shared by every writer here. The order in which callers
 * run these writers sets both the element order and the id numbers. WriteCellRecords hands each
 * cell on to WriteNodeTree after closing it, so a cell's run elements follow it rather than
 * nesting inside it.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartStyleWriter
{
    /// <summary>
    /// Emits one shape-properties element for an area format and records its id under strefId. It
    /// writes nothing and records nothing when HasAreaFormat rejects the format.
    /// </summary>
    private void WriteDrawingObject(CellInfo3 areaFormat, string strefId)
    {
        if (!HasAreaFormat(areaFormat))
        {
            return;
        }
        FontInfo4 lineFormat = areaFormat.__n2c624232cdd221771294dfbb();
        AttributeRecord themeColor = areaFormat.rky();
        Color areaColor = areaFormat.rla().orq();
        xmlWriter.WriteStartElement("spPr");
        // The pre-increment gives each element a new number: with idCounter at 4, the id is the
        // prefix plus 5, and idCounter stays 5 afterwards.
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 9), "id", null, RelationIdPrefixes.apwo + (++idCounter));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 9), "type", null, RecordTableEnumerator.b("", 9));
        this.ParseAreaFormatFill(areaColor, themeColor, areaFormat.rla().oru());
        this.ParseLineFormat(lineFormat);
        xmlWriter.WriteEndElement();
        // Reads idCounter again rather than a saved copy, so the stored id matches the element's
        // only while the fill and line calls above leave the counter unchanged; with the counter
        // at 5 this stores the prefix plus 5.
        attributeValues.Add(strefId, RelationIdPrefixes.apwo + idCounter);
    }

    /// <summary>
    /// Writes the element for the layout that workbook.rpe returns, but only when workbook.rqo
    /// reports true, and stores its id under formatKey.
    /// </summary>
    private void WriteMainSheet()
    {
        if (!workbook.rqo())
        {
            return;
        }
        ChartLayoutInfo layout = workbook.rpe();
        Color areaColor = layout.rla().orq();
        AttributeRecord themeColor = layout.rky();
        FontInfo4 lineFormat = layout.__n2c624232cdd221771294dfbb();
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 19));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RelationIdPrefixes.apwo + (++idCounter));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        // The optional child is written before the fill, so when rlh is true it comes first inside
        // the element.
        if (workbook.rpe().rlh())
        {
            xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 19));
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
            xmlWriter.WriteEndElement();
        }
        this.ParseAreaFormatFill(areaColor, themeColor, layout.rla().oru());
        this.ParseLineFormat(lineFormat);
        xmlWriter.WriteEndElement();
        attributeValues.Add(formatKey, RelationIdPrefixes.apwo + idCounter);
    }

    /// <summary>
    /// Runs with no guard, so a workbook.rqc result is required. WriteSheetInfoContent writes
    /// inside the element before the fill, and its output comes first.
    /// </summary>
    private void WriteSheetInfo()
    {
        BlockContext block = workbook.rqc();
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 9));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), null, RelationIdPrefixes.apwo + (++idCounter));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("", 9));
        WriteSheetInfoContent();
        // The colour and theme come from fresh workbook.rqc calls, while the last argument comes
        // from the block fetched at the start.
        this.ParseAreaFormatFill(workbook.rqc().rla().orq(), workbook.rqc().rky(), block.rla().oru());
        xmlWriter.WriteEndElement();
        attributeValues.Add(primaryKey, RelationIdPrefixes.apwo + idCounter);
    }

    /// <summary>
    /// For each index the list from sharedItems has, writes one element for the workbook cell at
    /// the same index, then that cell's runs. Nothing is written when sharedItems is null, so it
    /// bounds the loop.
    /// </summary>
    private void WriteCellRecords()
    {
        if (sharedItems == null)
        {
            return;
        }
        int count = sharedItems.__n4523540f1504cd17100c4835().Count;
        for (int index = 0; index < count; index++)
        {
            CellRecord3 cell = workbook.rpz().aksv(index);
            // This outer element holds an inner attribute element, closed at the inner close
            // below, followed by the fill. The outer element is closed only after the fill is
            // written.
            xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 11));
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RelationIdPrefixes.apwo + (++idCounter));
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
            xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 11));
            // Zero values are left out instead of written as zero, and the next check works the
            // same way.
            if (cell.auma() != 0)
            {
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, cell.auma().ToString());
            }
            if (cell.aumh() != 0)
            {
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, cell.aumh().ToString());
            }
            // A null value kind (None or an unlisted kind) means the attribute is omitted.
            string valueKind = GetValueKindText(cell.aukt());
            if (valueKind != null)
            {
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, valueKind);
            }
            string resourceName = SpreadsheetTextHelper.GetResourceName(cell.aulc().agja(), cell.aumr());
            if (resourceName != RecordTableEnumerator.b("", 11))
            {
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, resourceName);
            }
            // Size attributes are written only for explicit format kinds, not Auto or None. Each
            // pixel value goes through PixelsToCentimeters and gets a suffix appended;
            // double.ToString uses the current culture's decimal separator.
            if (cell.aulc().agja() != CellFormatKind.Auto && cell.aulc().agja() != CellFormatKind.None)
            {
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
                double width = SpreadsheetTextHelper.PixelsToCentimeters(cell.aulc().agjd());
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, width.ToString() + RecordTableEnumerator.b("", 11));
                double height = SpreadsheetTextHelper.PixelsToCentimeters(cell.aulc().agjd());
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, height.ToString() + RecordTableEnumerator.b("", 11));
            }
            // The combined check must come first, because otherwise the single-flag branches would
            // catch the both-true case. When neither flag is set, no attribute is written.
            if (cell.aukv().aecf() && cell.aukv().aebp())
            {
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
            }
            else if (cell.aukv().aecf())
            {
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
            }
            else if (cell.aukv().aebp())
            {
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
            }
            // The label needs both aebg off and a non-default alignment, and it is still skipped
            // when ResolveLabelText yields null.
            if (!cell.aukv().aebg && cell.aukv().aedh() != AlignmentKind4.Default)
            {
                string label = CodeTranslator.ResolveLabelText(cell.aukv().aedh(), cell.aujl().akux());
                if (label != null)
                {
                    xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, label);
                }
            }
            // The nested pair of elements carrying the orientation text appears only when aeda is
            // set and aecz is nonzero.
            if (cell.aukv().aeda() && cell.aukv().aecz() != 0)
            {
                string orientation = CodeTranslator.FormatOrientation(cell.aukv().aecz());
                xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 11));
                xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 11));
                xmlWriter.WriteString(orientation);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            IDocumentReader reader = null;
            // The shared-items entry is looked up only when aulb reports true. When it does and
            // the lookup returns non-null, its colour replaces the cell's own. The theme and the
            // last argument come from the cell in both cases.
            if (cell.aulb())
            {
                reader = sharedItems.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(index);
            }
            if (reader != null)
            {
                this.ParseAreaFormatFill(reader.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1(), cell.aujr(), cell.auji().oru());
            }
            else
            {
                this.ParseAreaFormatFill(cell.auji().orq(), cell.aujr(), cell.auji().oru());
            }
            xmlWriter.WriteEndElement();
            // The key is built by string concatenation, so index 3 stores under groupKey followed
            // by "3".
            attributeValues.Add(groupKey + index, RelationIdPrefixes.apwo + idCounter);
            WriteNodeTree(cell, index);
        }
    }

    /// <summary>
    /// Writes an element for run i only when IsSameCellStyle accepts the pair of the previous run
    /// and run i. The previous run starts as null and advances on every iteration, whether or not
    /// an element was written. It returns at once when the run list is null or khf reports fewer
    /// than one run.
    /// </summary>
    private void WriteNodeTree(CellRecord3 cell, int index)
    {
        ItemList runs = cell.aujm();
        if (runs == null || runs.khf() < 1)
        {
            return;
        }
        CellRecord7 previous = null;
        int count = runs.khf();
        for (int i = 0; i < count; i++)
        {
            CellRecord7 current = runs.khc(i);
            if (IsSameCellStyle(previous, current))
            {
                xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 17));
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RelationIdPrefixes.apwo + (++idCounter));
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
                // A zero abea value skips the run child, so only the id, second attribute and fill
                // are written.
                if (current.abea() != 0)
                {
                    WriteRunElement(current);
                }
                this.ParseAreaFormatFill(current.abeg().orq(), current.abee(), current.abeg().oru());
                xmlWriter.WriteEndElement();
                // Keys combine the cell index, a separator and the run position: cell 2, run 5
                // gives cellKeyPrefix, "2", the separator, then "5".
                attributeValues.Add(cellKeyPrefix + index + RecordTableEnumerator.b("", 17) + i, RelationIdPrefixes.apwo + idCounter);
            }
            previous = current;
        }
    }

    /// <summary>
    /// Writes a single empty element whose one attribute is the text GetAltLabel returns for the
    /// run's abea value.
    /// </summary>
    private void WriteRunElement(CellRecord7 run)
    {
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 12));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null, CodeTranslator.GetAltLabel(run.abea()));
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Maps value kinds to attribute text, with Date and Time sharing one result and Text and
    /// RichText sharing another. None and any unlisted kind give null, which WriteCellRecords
    /// treats as "omit".
    /// </summary>
    private string GetValueKindText(AttributeKind2 kind)
    {
        switch (kind)
        {
            case AttributeKind2.Number:
                return RecordTableEnumerator.b("", 16);
            case AttributeKind2.Date:
            case AttributeKind2.Time:
                return RecordTableEnumerator.b("", 16);
            case AttributeKind2.Text:
            case AttributeKind2.RichText:
                return RecordTableEnumerator.b("", 16);
            case AttributeKind2.None:
            default:
                return null;
        }
    }

    /// <summary>
    /// Writes the element for workbook.rra and stores its id under headerKey. Unlike the layout
    /// writers, it takes the theme from osc, and it writes nothing when rra is null.
    /// </summary>
    private void WriteHeaderPart()
    {
        if (workbook.rra() == null)
        {
            return;
        }
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 6));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RelationIdPrefixes.apwo + (++idCounter));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
        this.ParseAreaFormatFill(workbook.rra().orq(), workbook.rra().osc(), workbook.rra().oru());
        xmlWriter.WriteEndElement();
        attributeValues.Add(headerKey, RelationIdPrefixes.apwo + idCounter);
    }

    /// <summary>
    /// Mirrors WriteHeaderPart for workbook.rqx, storing under footerKey, and it likewise writes
    /// nothing when rqx is null.
    /// </summary>
    private void WriteFooterPart()
    {
        if (workbook.rqx() == null)
        {
            return;
        }
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 12));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null, RelationIdPrefixes.apwo + (++idCounter));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null, RecordTableEnumerator.b("", 12));
        this.ParseAreaFormatFill(workbook.rqx().orq(), workbook.rqx().osc(), workbook.rqx().oru());
        xmlWriter.WriteEndElement();
        attributeValues.Add(footerKey, RelationIdPrefixes.apwo + idCounter);
    }
}
