/// <summary>
/// Keeps a workbook's pivot cache fields in the order they were added, and each add path funnels
/// through AddField(field), which stores the field's position in its Index. Parse builds fields
/// from a reader and expects exactly fieldCount pivot field records in a row. Serialize writes the
/// fields back out in the same order, so their written order matches their Index values. Name
/// lookup does a linear scan, and CountSourceFields counts the fields that are neither formula
/// fields nor groups whose group check passes.
/// </summary>
internal class PivotCacheFieldCollection : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField>
{
    internal PivotCacheFieldCollection()
    {
        return;
    }

    internal PivotCacheFieldCollection(vl application, object parent)
        : base(application, parent)
    {
        return;
    }

    /// <value>The <see cref="T:MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField" /> instance.</value>
    /// <remarks>This member hides indexer of base class <see cref="T:MellaRio.Core.Spreadsheet.Collections.CollectionExtended" />.</remarks>
    public new MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField this[int index]
    {
        get
        {
            // Reads straight from the inner list, so for fields added through AddField this
            // position equals the field's stored Index.
            return base.InnerList[index];
        }
    }

    /// <value>The <see cref="T:MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField" /> instance.</value>
    public MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField this[string name]
    {
        get
        {
            // String equality here is ordinal and case-sensitive, and the first match in insertion
            // order wins when names repeat.
            foreach (MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField field in base.InnerList)
            {
                if (field.Name == name)
                {
                    return field;
                }
            }

            return null;
        }
    }

    internal void Parse(zo reader, int fieldCount)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("躀蹂跄辆軈谊贌贎踐谂躜蹄辂踄蹔", 7));
        }

        // i counts only the fields actually built, so the next fieldCount records must all be
        // pivot field records; a fieldCount of zero or less reads nothing.
        int i = 0;
        while (i < fieldCount)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordType = reader.\u1709();
            if (recordType == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotField)
            {
                MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField field = new MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField(reader);
                // AddField gives the new field its position, so the third parsed field gets Index
                // 2.
                this.AddField(field);
                ++i;
            }
            else
            {
                throw new sprᲐ();
            }
        }

        return;
    }

    public void Serialize(MellaRio.Core.Parser.Biff_Records.RecordArrayList records)
    {
        if (records == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("躀蹂跄辆軈谊贌贎踐谂躜蹄辂踄蹔", 9));
        }

        int i = 0;
        // The count is read once, before the loop starts.
        int count = this.Count;
        while (i < count)
        {
            MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField field = this[i];
            // Each field appends its own records to the shared list, in collection order.
            field.SerializeDataToList(records);
            ++i;
        }

        return;
    }

    public int AddField(MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField field)
    {
        if (field == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("躀蹂跄辆軈谊贌贎踐谂躜蹄辂踄蹔", 0));
        }

        // The field is added before its Index is set, so Count - 1 is its position; with four
        // fields already present, the new field gets Index 4 and 4 is returned.
        base.Add(field);
        int index = this.Count - 1;
        field.Index = index;
        return index;
    }

    /// <exception cref="T:System.ArgumentNullException">Parameter name is null.</exception>
    /// <exception cref="T:System.ArgumentException">if name.Length == 0</exception>
    public MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField AddField(string name)
    {
        if (name == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("躀蹂跄辆軈谊贌贎踐谂躜蹄辂踄蹔", 1));
        }

        // Only the empty string is rejected here, so a name made only of spaces is accepted.
        if (name.Length == 0)
        {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("輀轈躀辁辄较車轋辷轎轉轀踁躏輜輸迂轋辷躍輀軌轃車蹘遒邮赏辝辘轜迒", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("踀轘谀赂", 1));
        }

        MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField field = new MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField();
        field.Name = name;
        this.AddField(field);
        return field;
    }

    public MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField AddField(string name, string formula)
    {
        if (name == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("躀蹂跄辆軈谊贌贎踐谂躜蹄辂踄蹔", 14));
        }

        if (name.Length == 0)
        {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("輀轈躀辁辄较車轋辷轎轉轀踁躏輜輸迂轋辷躍輀軌轃車蹘遒邮赏辝辘轜迒", 14));
        }

        MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField field = new MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField();
        field.Name = name;
        // The formula is stored as given and is not checked for null or empty.
        field.Formula = formula;
        this.AddField(field);
        return field;
    }

    internal int CountSourceFields()
    {
        int count = 0;
        foreach (MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField field in base.InnerList)
        {
            // With five fields, one formula field and one group whose check returns true, the
            // result is 3.
            if (!field.IsFormulaField && !(field.IsFieldGroup && field.FieldGroup.\u170A()))
            {
                ++count;
            }
        }

        return count;
    }
}
