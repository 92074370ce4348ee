internal partial class SheetXmlWriter4 {
    /// <summary>
    /// Returns null without writing anything when the workbook is an internal reference or holds
    /// add-in functions, so a caller must treat null as "no part to write". Otherwise it builds a
    /// new relations collection with one external-target entry for the workbook's converted URL,
    /// writes two nested elements carrying that relation id, and fills the inner one with sheet
    /// names, then extern names, then cached sheet data, in that order. The caller receives the
    /// collection to persist alongside the written XML.
    /// </summary>
    public MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection WriteExternalBookPart(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook workbook) {
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }

        if (workbook == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }

        if (workbook.IsInternalReference) {
            return null;
        }

        if (workbook.IsAddInFunctions) {
            return null;
        }

        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = new MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection();
        string relationId = relations.GenerateRelationId();
        string target = this.ConvertUrl(workbook.URL);
        bool exists = true;
        bool isRelative;

        // A target starting with either of these two prefixes counts as absolute. Otherwise a
        // leading '/' also means absolute, and anything else is relative.
        if (target.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) || target.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))) {
            isRelative = false;
        }
        else {
            isRelative = target[0] != '/';
        }

        if (isRelative) {
            // Only plain relative paths are probed on disk. Targets containing the first marker or
            // starting with the second keep exists = true without a file check.
            if (!target.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) && !target.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))) {
                // File.Exists resolves a relative path against the process's current directory, so
                // the same workbook can get a different relation type depending on where the
                // process runs.
                exists = System.IO.File.Exists(target);
            }
            if (exists) {
                // The prefix is added only to relative targets that were found or not probed. A
                // relative path that is missing on disk keeps its bare form.
                target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + target;
            }
        }

        // The relation type depends only on the exists flag, so a missing relative file gets the
        // second type string.
        string relationType = exists ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
        relations[relationId] = new RelationEntry(target, relationType, true);

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        // The namespaced attribute links this element to the entry added to relations above; the
        // id must match the key used there.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), relationId);
        this.WriteSheetNames(writer, workbook);
        this.WriteExternNames(writer, workbook);
        this.WriteSheetDataList(writer, workbook);
        writer.WriteEndElement();
        writer.WriteEndElement();
        return relations;
    }
    /// <summary>
    /// Shares the target and relation-type rules of WriteExternalBookPart but, unlike it, does not
    /// return null for internal references or add-in workbooks. It always produces a relations
    /// collection with one entry and a standalone XML document.
    /// </summary>
    public MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection WriteExternalLinkDocument(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook workbook) {
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }

        if (workbook == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }

        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = new MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection();
        string relationId = relations.GenerateRelationId();
        string target = this.ConvertUrl(workbook.URL);
        bool exists = true;
        bool isRelative;

        if (target.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) || target.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))) {
            isRelative = false;
        }
        else {
            isRelative = target[0] != '/';
        }

        if (isRelative) {
            if (!target.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) && !target.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))) {
                exists = System.IO.File.Exists(target);
            }
            if (exists) {
                target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + target;
            }
        }

        string relationType = exists ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
        relations[relationId] = new RelationEntry(target, relationType, true);

        // The true argument marks the XML declaration as standalone.
        writer.WriteStartDocument(true);
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));

        // This overload takes prefix, local name, namespace and value. The namespace is passed as
        // null and only the prefix and value are given.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), relationId);
        // ProgramId is written as given. If it is null, the XmlWriter writes an empty attribute
        // value.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), workbook.ProgramId);
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        // These three attributes on the innermost element are constants and do not depend on the
        // workbook.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));

        writer.WriteEndElement();
        writer.WriteEndElement();

        writer.WriteEndElement();
        writer.WriteEndElement();
        return relations;
    }
    /// <summary>
    /// Writes one cached-data block per worksheet in the order of workbook.Worksheets.Values. When
    /// there are no worksheets the wrapper element is left out entirely.
    /// </summary>
    private void WriteSheetDataList(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook workbook) {
        System.Collections.Generic.Dictionary<string, string> attributes;
        int sheetCount = workbook.Worksheets.Count;

        if (sheetCount <= 0) {
            return;
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));

        int currentSheetIndex = 0;
        while (currentSheetIndex < sheetCount)
        {
            MellaRio.Core.Spreadsheet.XlsExternWorksheet currentSheet = workbook.Worksheets.Values[currentSheetIndex];

            // When the sheet already has an AdditionalAttributes dictionary, the index key below
            // is written into that same dictionary, so the entry stays on the sheet after this
            // call. Only a missing dictionary gets a throwaway replacement.
            attributes = currentSheet.AdditionalAttributes;
            if (attributes == null) {
                attributes = new System.Collections.Generic.Dictionary<string, string>();
            }

            // The key is overwritten on every call, so writing the same sheet twice does not add a
            // duplicate key.
            attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)] = currentSheet.Index.ToString();

            // WriteSheetData gets the sheet's cell records, a null int map, one fixed element name
            // and false. The per-sheet index travels only through the attributes dictionary.
            this.WriteSheetData(writer, currentSheet.CellRecords, (System.Collections.Generic.Dictionary<int, int>)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), attributes, false);

            currentSheetIndex++;
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// The loop is bounded by SheetNumber, not Worksheets.Count, so the number of names written can
    /// differ from the number of data blocks written by WriteSheetDataList.
    /// </summary>
    private void WriteSheetNames(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook workbook) {
        int sheetCount = workbook.SheetNumber, currentSheetIndex = 0;
        string sheetName = null;

        // Zero or negative SheetNumber writes nothing, not even the wrapper element.
        if (sheetCount <= 0) {
            return;
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));

        while (currentSheetIndex < sheetCount) {
            // Indexes run from 0 to SheetNumber - 1. With SheetNumber = 3, names 0, 1 and 2 are
            // written, each in its own element with one attribute.
            sheetName = workbook.GetSheetName(currentSheetIndex);

            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));

            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), sheetName);

            writer.WriteEndElement();

            currentSheetIndex += 1;
        }
    
        writer.WriteEndElement();
    }
    /// <summary>
    /// The wrapper element is written only when at least one extern name exists. The entries are
    /// then emitted in list order, from index 0 to Count - 1.
    /// </summary>
    private void WriteExternNames(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook workbook) {
        int count = 0;

        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        
        if (workbook == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }

        ExternNameList names = workbook.ExternNames;
        // workbook.ExternNames is used without a null check, so the workbook must always supply a
        // list, even an empty one.
        count = names.Count;

        if (count <= 0) {
            return;
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));

        for (int i = 0; i < count; i++) {
            this.WriteExternName(writer, names.GetItem(i));
        }

        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one element per extern name with the name attribute always present. A sheet attribute
    /// is added only when the record's first sheet is non-zero.
    /// </summary>
    private void WriteExternName(System.Xml.XmlWriter writer, ExternNameEntry entry) {
        int sheetIndex = 0;

        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }

        if (entry == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }

        ExternNameRecord record = entry.GetRecord();

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), entry.GetName());

        sheetIndex = record.GetFirstSheet();

        // A first-sheet value of 0 leaves the attribute out, so readers must treat a missing
        // attribute as 0. For example, a value of 2 writes the attribute as "2", and a negative
        // value would also be written.
        if (sheetIndex != 0) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), sheetIndex.ToString());
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the drawing reference element only when the sheet has something to draw. It reuses or
    /// reserves a drawing relation id in the sheet's data holder so the same id can be shared with
    /// the drawing part.
    /// </summary>
    private void WriteWorksheetDrawing(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        if (sheet == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        // Drawing is needed if there are pictures, or if shapes remain after subtracting VML
        // shapes and autofilters, or if HasShapes reports any. For example, 5 shapes, 3 VML and 2
        // autofilters give 0, so the decision falls to HasShapes. Pictures is null-checked, but
        // Shapes and AutoFilters must be non-null here.
        if (sheet.Pictures != null && sheet.Pictures.Count > 0 ||
            sheet.Shapes.Count - sheet.VmlShapesCount - sheet.AutoFilters.Count > 0 ||
            this.HasShapes(sheet.Shapes))
        {
            WorksheetDataHolder dataHolder = sheet.DataHolder;
            string relationId = dataHolder.GetDrawingRelationId();

            // The first call generates and stores the id. Later calls reuse it, so repeated writes
            // produce the same id.
            if (relationId == null) {
                relationId = dataHolder.GetRelations().GenerateRelationId();
                dataHolder.SetDrawingRelationId(relationId);
                // A null entry reserves the generated id in the relations collection so the next
                // GenerateRelationId call cannot hand it out again. The real entry is expected to
                // replace it later.
                dataHolder.GetRelations()[relationId] = null;
            }

            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), relationId);

            writer.WriteEndElement();
        }
    }
}
