// Moved unchanged out of EncryptionVerifier.cs: it needs XlsPivotCacheField and CollectionBase<>, which no file
// holds, and stays out of the build; EncryptionVerifier builds.
using System;
using System.Xml;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;

/// <summary>
/// Collection of cache fields.
/// </summary>
internal class CXlsPivotCacheFieldCollection :
CollectionBase<XlsPivotCacheField> {
    /// <summary>
    /// Gets cache field by its name.
    /// </summary>
    /// <value></value>
    public XlsPivotCacheField this[string key] {
        get {
            foreach (XlsPivotCacheField oField in InnerList) {
                if (oField.Name == key)
                    return oField;
            }
            return null;
        }
    }
    /// <summary>
    /// Constructor.
    /// </summary>
    public CXlsPivotCacheFieldCollection() {
    }
    /// <summary>
    /// Deserializes cache fields from records.
    /// </summary>
    /// <param name="records">List with records.</param>
    /// <param name="count">Number of cache fields to read.</param>
    [CLSCompliant(false)]
    public void Parse(zi records, int count) {
        if (records == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        for (int index = 0; index < count; index++) {
            TBIFFRecord record = records.ᜉ();
            if (record != TBIFFRecord.PivotField)
                throw new sprᲑ();
            XlsPivotCacheField field = new XlsPivotCacheField(records);
            AddField(field);
        }
    }
    /// <summary>
    /// Serializes cache fields into the record list.
    /// </summary>
    /// <param name="records">List with records.</param>
    [CLSCompliant(false)]
    public void Serialize(RecordArrayList records) {
        if (records == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        for (int index = 0, count = Count; index < count; index++) {
            XlsPivotCacheField field = this[index];
            field.SerializeDataToList(records);
        }
    }
    /// <summary>
    /// Adds cache field into internal list.
    /// </summary>
    /// <param name="pivotCacheField">Cache field.</param>
    public int AddField(XlsPivotCacheField pivotCacheField) {
        if (pivotCacheField == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        base.Add(pivotCacheField);
        int nIndex = Count - 1;
        pivotCacheField.Index = nIndex;
        return nIndex;
    }
    /// <summary>
    /// Adds cache field.
    /// </summary>
    /// <param name="strCacheFieldName">Field name.</param>
    public XlsPivotCacheField AddField(string strCacheFieldName) {
        if (strCacheFieldName == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        if (strCacheFieldName.Length == 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 14));
        XlsPivotCacheField field = new XlsPivotCacheField();
        field.Name = strCacheFieldName;
        AddField(field);
        return field;
    }
    /// <summary>
    /// Adds cach efield with specific name and formula.
    /// </summary>
    /// <param name="strCacheFieldName">Cache field name.</param>
    /// <param name="strFormula">Cache field formula.</param>
    public XlsPivotCacheField AddField(string strCacheFieldName, string strFormula) {
        if (strCacheFieldName == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        if (strCacheFieldName.Length == 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 3));
        XlsPivotCacheField field = new XlsPivotCacheField();
        field.Name = strCacheFieldName;
        field.Formula = strFormula;
        AddField(field);
        return field;
    }
    /// <summary>
    /// Gets number of fields that are neither formula fields nor excluded by their field group.
    /// </summary>
    public int GetFieldCount() {
        int count = 0;
        foreach (XlsPivotCacheField field in InnerList) {
            bool isCounted = true;
            if (field.IsFieldGroup)
                isCounted = !field.FieldGroup.ᜊ();
            if (!field.IsFormulaField && isCounted)
                count++;
        }
        return count;
    }
}
