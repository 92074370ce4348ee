internal partial class SheetXmlWriter
{
    /// <summary>
    /// Writes one wrapper element for the sheet's cells and fills it with one child element per
    /// chunk of at most chunkSize values, so a cell with many values is split across several
    /// children that WriteCells emits.
    /// </summary>
    private void WriteRecords2(System.Xml.XmlTextWriter writer)
    {
        // Only cells holding at least one value are kept, so empty cells produce no element and
        // are not included in the count attribute written below.
        System.Collections.ArrayList filledCells = new System.Collections.ArrayList(this.rows.GetCells().Count);
        foreach (Cell cell in this.rows.GetCells())
        {
            if (cell.GetValues().Count > 0)
            {
                filledCells.Add(cell);
            }
        }
        int count = filledCells.Count;
        // When no cell has a value, nothing is written at all, not even the wrapper element.
        if (count == 0)
        {
            return;
        }
        // The same chunkSize drives both the count loop and the writing loop below, so the count
        // attribute follows the chunking.
        int chunkSize = 100;
        writer.WriteStartElement(sprᜀ.ᜀ.ᜀ(0x1c86, 32251));
        // The count is worked out in full before any child is written, because XmlTextWriter
        // accepts attributes only before the element's first child.
        int chunkCount = 0;
        for (int index = 0; index < count; index++)
        {
            Cell counted = (Cell)filledCells[index];
            if (counted.GetValues().Count > chunkSize)
            {
                // A cell with 250 values adds 250 / 100 = 2 here plus 1 below, giving 3 chunks; a
                // cell with 100 or fewer adds just 1.
                chunkCount += counted.GetValues().Count / chunkSize;
            }
            chunkCount++;
        }
        writer.WriteAttributeString(sprᜀ.ᜀ.ᜀ(0x1c66, 32321), ValueConverter2.FormatCount(chunkCount));
        int cellIndex = 0;
        while (cellIndex < count)
        {
            Cell current = (Cell)filledCells[cellIndex];
            if (current.GetValues().Count <= chunkSize)
            {
                this.WriteCells(current, 0, current.GetValues().Count, writer);
            }
            else
            {
                // For 250 values, fullChunks is 2, so this loop writes slices 0–100 and 100–200,
                // and the call after it writes the remaining 200–250.
                int fullChunks = current.GetValues().Count / chunkSize;
                for (int chunk = 0; chunk < fullChunks; chunk++)
                {
                    this.WriteCells(current, chunk * chunkSize, (chunk + 1) * chunkSize, writer);
                }
                this.WriteCells(current, fullChunks * chunkSize, current.GetValues().Count, writer);
            }
            cellIndex++;
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one element for the values of cell from start to end, adding attributes only where
    /// the cell differs from its default state, then an optional formula child and an optional
    /// value child.
    /// </summary>
    private void WriteCells(Cell cell, int start, int end, System.Xml.XmlTextWriter writer)
    {
        // An empty range writes nothing, so no empty element is emitted.
        if (start >= end)
        {
            return;
        }
        writer.WriteStartElement(sprᜀ.ᜀ.ᜀ(0x1c86, 32251));
        // A Normal formula type needs no attribute, and only None and Array are given one.
        if (cell.GetFormulaType() != CellFormulaType.Normal)
        {
            if (cell.GetFormulaType() == CellFormulaType.None)
            {
                writer.WriteAttributeString(sprᜀ.ᜀ.ᜀ(0x1c56, 32331), sprᜀ.ᜀ.ᜀ(0x1c46, 32341));
            }
            else if (cell.GetFormulaType() == CellFormulaType.Array)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            }
        }
        if (cell.GetDataType() != CellDataType3.None)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), ValueConverter2.ToText(cell.GetDataType()));
        }
        // Both None and Normal kinds are left out, so only other kinds are written as text.
        if (cell.GetKind() != BlockKind.None && cell.GetKind() != BlockKind.Normal)
        {
            string kindText = ValueConverter2.ToText(cell.GetKind());
            writer.WriteAttributeString(sprᜀ.ᜀ.ᜀ(0x1c36, 32361), kindText);
        }
        if (cell.IsHidden())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
        // Text cells get this attribute only when they are not marked as explicit text.
        if (cell.GetDataType() == CellDataType3.Text && !cell.IsExplicitText())
        {
            writer.WriteAttributeString(sprᜀ.ᜀ.ᜀ(0x1c03, 32421), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
        if (cell.IsWrapped())
        {
            writer.WriteAttributeString(sprᜀ.ᜀ.ᜀ(0x1bf9, 32431), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
        if (cell.IsShrink())
        {
            writer.WriteAttributeString(sprᜀ.ᜀ.ᜀ(0x1c19, 32401), sprᜀ.ᜀ.ᜀ(0x1c19, 32401));
        }
        // Null and empty strings are treated alike and skipped, and the same test applies to
        // caption, number format and tooltip.
        if (cell.GetName() != null && cell.GetName().Length > 0)
        {
            writer.WriteAttributeString(sprᜀ.ᜀ.ᜀ(0x1ba1, 32491), cell.GetName());
        }
        if (cell.GetCaption() != null && cell.GetCaption().Length > 0)
        {
            writer.WriteAttributeString(sprᜀ.ᜀ.ᜀ(0x1bc7, 32461), cell.GetCaption());
        }
        if (cell.GetNumberFormat() != null && cell.GetNumberFormat().Length > 0)
        {
            writer.WriteAttributeString(sprᜀ.ᜀ.ᜀ(0x1bb8, 32471), cell.GetNumberFormat());
        }
        if (cell.GetTooltip() != null && cell.GetTooltip().Length > 0)
        {
            writer.WriteAttributeString(sprᜀ.ᜀ.ᜀ(0x1bb1, 32481), cell.GetTooltip());
        }
        // A style index of 0 is omitted.
        if (cell.GetStyleIndex() != 0)
        {
            writer.WriteAttributeString(sprᜀ.ᜀ.ᜀ(0x1be8, 32441), ValueConverter2.ToText(cell.GetStyleIndex()));
        }
        // The values are formatted over the same start and end bounds the caller chose for this
        // chunk.
        string rangeText = ValueConverter2.ToText(cell.GetValues(), start, end);
        writer.WriteAttributeString(sprᜀ.ᜀ.ᜀ(0x1c29, 32391), rangeText);
        string formula = cell.GetFormula();
        if (formula != null && formula.Length > 0)
        {
            // For text, a leading '=' is dropped; otherwise the formula is wrapped on both sides
            // in the same string, unless it already begins with a double quote.
            if (cell.GetDataType() == CellDataType3.Text)
            {
                if (formula[0] == '=')
                {
                    formula = formula.Substring(1);
                }
                else if (formula[0] != '"')
                {
                    formula = sprᜀ.ᜀ.ᜀ(0x1c0e, 32411) + formula + sprᜀ.ᜀ.ᜀ(0x1c0e, 32411);
                }
            }
            else if (cell.GetDataType() == CellDataType3.Date || cell.GetDataType() == CellDataType3.Time)
            {
                // For dates and times, a leading '=' is dropped first, and the rest is converted
                // only if it is not already numeric.
                if (formula[0] == '=')
                {
                    formula = formula.Substring(1);
                }
                if (!TextHelper.IsNumber(formula))
                {
                    try
                    {
                        System.DateTime date = System.DateTime.Parse(formula);
                        if (cell.GetDataType() == CellDataType3.Time)
                        {
                            System.TimeSpan timeOfDay = date.TimeOfDay;
                            // A time keeps only its fraction of a day, so 18:00 gives 0.75.
                            formula = ValueConverter2.ToText(timeOfDay.TotalDays);
                        }
                        else
                        {
                            // A date becomes a serial number in the workbook's own date system.
                            formula = ValueConverter2.ToText(DateConverter.ToSerial(date, this.workbook.GetBook().GetDateSystem()));
                        }
                    }
                    catch
                    {
                        // Text that DateTime.Parse rejects is kept as formatted text instead of
                        // failing the write.
                        formula = ValueConverter2.FormatText(formula);
                    }
                }
            }
            else
            {
                // All other data types only have their formula formatted as text.
                formula = ValueConverter2.FormatText(formula);
            }
            writer.WriteStartElement(sprᜀ.ᜀ.ᜀ(0x1c86, 32251));
            // The text is escaped before it is written.
            writer.WriteString(ValueConverter2.Escape(formula));
            writer.WriteEndElement();
        }
        // A value child is written only for None or Calculated kinds that have non-empty value
        // text.
        if ((cell.GetKind() == BlockKind.None || cell.GetKind() == BlockKind.Calculated) && cell.GetValueText() != null && cell.GetValueText().Length > 0)
        {
            writer.WriteStartElement(sprᜀ.ᜀ.ᜀ(0x1c86, 32251));
            string value = ValueConverter2.FormatText(cell.GetValueText());
            // The numeric test runs on the already formatted text, and the date and time
            // conversion mirrors the formula branch above.
            if ((cell.GetDataType() == CellDataType3.Date || cell.GetDataType() == CellDataType3.Time) && !TextHelper.IsNumber(value))
            {
                try
                {
                    System.DateTime date = System.DateTime.Parse(value);
                    if (cell.GetDataType() == CellDataType3.Time)
                    {
                        System.TimeSpan timeOfDay = date.TimeOfDay;
                        value = ValueConverter2.ToText(timeOfDay.TotalDays);
                    }
                    else
                    {
                        value = ValueConverter2.ToText(DateConverter.ToSerial(date, this.workbook.GetBook().GetDateSystem()));
                    }
                }
                catch
                {
                    value = ValueConverter2.FormatText(value);
                }
            }
            writer.WriteString(ValueConverter2.Escape(value));
            writer.WriteEndElement();
        }
        // This closes the element opened at the top of the method, after all attributes and
        // children.
        writer.WriteEndElement();
    }
}
