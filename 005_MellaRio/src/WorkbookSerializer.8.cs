internal partial class WorkbookSerializer
{
    private FormulaRecord record;
    /// <summary>
    /// Buffers every record in memory until WriteDocument passes it to PackageWriter.WritePart; it
    /// is then closed and set to null, so each instance writes one document.
    /// </summary>
    private System.IO.MemoryStream stream;
    private PackageWriter writer;

    internal WorkbookSerializer(PackageWriter writer, FormulaRecord record)
    {
        this.writer = writer;
        this.record = record;
        this.stream = new System.IO.MemoryStream();
    }

    internal void WriteDocument(string name, OutputStream output)
    {
        this.WriteWorkbook();
        PackageWriter.WritePart(name, this.stream, output);
        this.stream.Close();
        this.stream = null;
    }

    /// <summary>
    /// The order is fixed: a begin record loaded from the FormulaRecord, a sheet names record only
    /// when names exist, all sources, all sheets, then a payload-less end record with id 588.
    /// </summary>
    private void WriteWorkbook()
    {
        WorkbookBeginRecord beginRecord = new WorkbookBeginRecord();
        beginRecord.Load(this.record);
        beginRecord.WriteTo(this.stream);

        if (this.record.GetSheetNames() != null)
        {
            SheetNamesRecord namesRecord = new SheetNamesRecord(this.record);
            namesRecord.WriteTo(this.stream);
        }

        this.WriteSources();
        this.WriteSheets();

        BinaryRecord endRecord = new BinaryRecord(588);
        endRecord.WriteTo(this.stream);
    }

    /// <summary>
    /// Each source becomes a header record, an extra record only when GetExtra is non-null, a body
    /// record built from both the FormulaRecord and the source, and an end record 587. An empty
    /// list writes nothing.
    /// </summary>
    private void WriteSources()
    {
        System.Collections.ArrayList sources = this.record.GetSources();
        for (int index = 0; index < sources.Count; index++)
        {
            CellSource source = (CellSource)sources[index];

            SourceHeaderRecord headerRecord = new SourceHeaderRecord(source);
            headerRecord.WriteTo(this.stream);

            if (source.GetExtra() != null)
            {
                SourceExtraRecord extraRecord = new SourceExtraRecord(source);
                extraRecord.WriteTo(this.stream);
            }

            SourceBodyRecord bodyRecord = new SourceBodyRecord(this.record, source);
            bodyRecord.WriteTo(this.stream);

            BinaryRecord endRecord = new BinaryRecord(587);
            endRecord.WriteTo(this.stream);
        }
    }

    private void WriteSheets()
    {
        string[] names = this.record.GetSheetNames();
        if (names == null || names.Length == 0)
        {
            return;
        }

        // The first pass only checks that at least one name resolves through FindSheet; if none
        // does, no sheet records are written at all.
        int count = names.Length;
        bool hasSheet = false;
        for (int index = 0; index < count; index++)
        {
            if (this.record.FindSheet(names[index]) != null)
            {
                hasSheet = true;
                break;
            }
        }
        if (!hasSheet)
        {
            return;
        }

        for (int index = 0; index < count; index++)
        {
            SheetData sheet = this.record.FindSheet(names[index]);
            if (sheet == null)
            {
                continue;
            }

            bool isMatch = false;
            // The Name property is compared with the string returned by RecordTableEnumerator.b; a
            // non-string value would throw at the cast.
            object value = sheet.GetProperties().GetValue(PropertyKey.Name);
            if (value != null && ((string)value).Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            {
                isMatch = true;
            }

            // The info record takes the sheet's position in the names array, not a count of sheets
            // found: with names A, B, C and B missing, the indexes written are 0 and 2.
            SheetInfoRecord infoRecord = new SheetInfoRecord(index, isMatch);
            infoRecord.WriteTo(this.stream);

            if (sheet.HasRows())
            {
                System.Collections.ArrayList rows = sheet.Rows;
                int rowCount = rows.Count;
                for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                {
                    SheetRow row = (SheetRow)rows[rowIndex];
                    // Each row gets a record 366 whose payload is its index as 4 bytes, written
                    // even when the row has no elements.
                    BinaryRecord rowRecord = new BinaryRecord(366, row.GetIndex());
                    rowRecord.WriteTo(this.stream);

                    if (row.HasElements())
                    {
                        System.Collections.ArrayList elements = row.GetElements();
                        int elementCount = elements.Count;
                        for (int elementIndex = 0; elementIndex < elementCount; elementIndex++)
                        {
                            SheetElement element = (SheetElement)elements[elementIndex];
                            this.WriteElement(element);
                        }
                    }
                }
            }

            // Every sheet that resolves is closed by record 364, even one without rows.
            BinaryRecord endRecord = new BinaryRecord(364);
            endRecord.WriteTo(this.stream);
        }
    }

    /// <summary>
    /// Picks the record class by the element's color kind, and that record loads from the element
    /// and writes itself. A color kind outside the four cases writes nothing for that element.
    /// </summary>
    private void WriteElement(SheetElement element)
    {
        switch (element.GetColorInfo())
        {
            case ColorInfo.Automatic:
                AutoColorRecord autoRecord = new AutoColorRecord();
                autoRecord.Load(element);
                autoRecord.WriteTo(this.stream);
                break;
            case ColorInfo.Rgb:
                RgbColorRecord rgbRecord = new RgbColorRecord();
                rgbRecord.Load(element);
                rgbRecord.WriteTo(this.stream);
                break;
            case ColorInfo.Theme:
                ThemeColorRecord themeRecord = new ThemeColorRecord();
                themeRecord.Load(element);
                themeRecord.WriteTo(this.stream);
                break;
            case ColorInfo.Tint:
                TintColorRecord tintRecord = new TintColorRecord();
                tintRecord.Load(element);
                tintRecord.WriteTo(this.stream);
                break;
        }
    }
}
