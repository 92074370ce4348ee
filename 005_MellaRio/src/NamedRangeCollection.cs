using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Collections;
using Spire;
using MellaRio;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Represents worksheet's name range collection.
/// </summary>
internal partial class NamedRangeCollection : CollectionExtended<INamedRange>, INameRanges
{
    #region Fields
    private XlsWorkbook m_book;
    private XlsWorksheet m_sheet;
    private Dictionary<string, INamedRange> m_innerLookup = new Dictionary<string, INamedRange>();
    #endregion

    #region Constructors
    internal NamedRangeCollection(IWorkbookApplication applicationObj, object arrParent)
        : base(applicationObj, arrParent)
    {
        FindParentInfo();
    } 
    #endregion


    #region INameRanges Members

    /// <summary>
    /// Gets named range by its name
    /// </summary>
    INamedRange INameRanges.this[string strName]
    {
        get
        {
            INamedRange range;

            m_innerLookup.TryGetValue(strName, out range);

            return range;
        }
    }

    /// <summary>
    /// Gets parent worksheet.
    /// </summary>
    IWorksheet INameRanges.ParentWorksheet
    {
        get { return m_sheet; }
    }
    #endregion

    /// <summary>
    /// Updates the lookup entry of a renamed name.
    /// </summary>
    /// <param name="item">Renamed name.</param>
    /// <param name="oldName">Previous name.</param>
    public void ReindexName(INamedRange item, String oldName)
    {
        if (Contains(oldName))
        {
            m_innerLookup.Remove(oldName);
            m_innerLookup.Add(item.Name, item);
        }
    }

    #region Add

    /// <summary>
    /// Adds new initialized NameSpec to collection.
    /// </summary>
    ///<param name="name">A name string.</param>
    /// <returns>Added NameSpec.</returns>
    public INamedRange Add(string name)
    {
        INamedRange addedName = new XlsName(ReservedHandle, this, name, Count, true);
        AppendNamedRange(addedName, true);
        return addedName;
    }


    /// <summary>
    /// Adds new initialized NameSpec to collection.
    /// </summary>
    /// <param name="name">A name string.</param>
    /// <param name="range">IXLSRange.</param>
    /// <returns>Added NameSpec.</returns>
    public INamedRange Add(string name, IXLSRange range)
    {
        XlsName addedName = new XlsName(ReservedHandle, this, name, range, Count, true);
        AppendNamedRange(addedName, true);
        return addedName;
    }
    /// <summary>
    /// Adds existing NameSpec to collection.
    /// </summary>
    /// <param name="name">Given NameSpec.</param>
    /// <returns>Added NameSpec.</returns>
    INamedRange INameRanges.Add(INamedRange name)
    {
        return AppendNamedRange(name, true);
    }
    /// <summary>
    /// Adds existing NameSpec to collection.
    /// </summary>
    /// <param name="name">Given NameSpec.</param>
    /// <param name="bAddNameRecord">whether to add NAME record to workbook</param>
    /// <returns>Added NameSpec.</returns>
    public INamedRange AppendNamedRange(INamedRange name, bool bAddNameRecord)
    {

        if (name == null)
            throw new ArgumentNullException("name");
        
        base.Add(name);

        //Add into name table
        CollectionExtended<INamedRange> refNames = m_book.Names;
        ((NameRangeCollection)refNames).InsertDefinedName(name, bAddNameRecord);

        return name;
    }

    /// <summary>
    /// Remove the NameSpec by name.
    /// </summary>
    public void Remove(string name)
    {
        INamedRange range = null;
        if (m_innerLookup.TryGetValue(name, out range))
        {
            (m_book.Names as NameRangeCollection).SetIndexingEnabled(false);
            m_innerLookup.Remove(name);
            m_book.Names.RemoveAt(range.Index);

            base.Remove(range);
        }
    }
    /// <summary>
    /// Clear the collection.
    /// </summary>
    public void RemoveAll()
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            Remove(this[i].Name);
        }
    }
    /// <summary>
    /// Check whether the collection contains name.
    /// </summary>
    /// <param name="strName">name.</param>
    /// <returns>If returns true,collection contains the name,false otherwise.</returns>
    public bool Contains(string strName)
    {
        return m_innerLookup.ContainsKey(strName);
    }

    /// <summary>
    /// Get the name with the specified name.
    /// </summary>
    /// <param name="strName">The specifed name.</param>
    /// <returns>Returns the name.</returns>
    public INamedRange GetByName(string strName)
    {
        return this[strName];
    }

    /// <summary>
    /// Adds new initialized NameSpec to collection.
    /// </summary>
    /// <param name="name">Given NameSpec.</param>
    /// <returns>Added NameSpec.</returns>
    public INamedRange AppendName(INamedRange name)
    {
        if ( name == null ) 
            throw new ArgumentNullException( "name" );

        base.Add (name);
        return name;
    }

    /// <summary>
    /// Adds a name created from the name record.
    /// </summary>
    [CLSCompliant(false)]
    public INamedRange AddRecord(NameRecord3 name)
    {
        return AddRecord(name, true);
    }

    /// <summary>
    /// Adds a name created from the name record.
    /// </summary>
    [CLSCompliant(false)]
    public INamedRange AddRecord(NameRecord3 name, bool bAddNameRecord)
    {
        if ( name == null ) 
            throw new ArgumentNullException( "name" );


        XlsName _name = new XlsName(ReservedHandle, this, name.GetName(), Count);
        _name.Record = name;
        _name.Init();

        AppendNamedRange( _name, bAddNameRecord);
        
        return _name;
    }

    internal void AddRecords(NameRecord3[] nameArray)
    {
        const string QUOTE = "'";

        if (nameArray == null)
            throw new ArgumentNullException("nameArray");

        string sheetPrefix = QUOTE + m_sheet.Name + QUOTE + "!";

        FormulaUtil formulaUtil = m_book.FormulaUtil;

        int i = 0;
        int length = nameArray.Length;
        while (i < length)
        {
            NameRecord3 refName = nameArray[i];
            string name = formulaUtil.ParsePtgArray(refName.GetFormula(), 0, 0, false, false);

            if (name.StartsWith(sheetPrefix))
            {
                AddRecord(refName);
            }

            i++;
        }
    }

    internal void MergeFrom(NamedRangeCollection names, IDictionary mapNames, IDictionary mapExtern, NamesMergeOptionsType eNamesMergeOption, Dictionary<int, int> usedExtSheets)
    {
        if (names == null)
            throw new ArgumentNullException("names");
        if (usedExtSheets == null)
            throw new ArgumentNullException("usedExtSheets");

        XlsWorkbook refbook = names.m_book;
        int i = 0;
        int length = names.Count;

        while (i < length)
        {
            XlsName sourceName = (XlsName)names[i];
            NameRecord3 refName = (NameRecord3)sourceName.Record.Clone();

            refName.SetSheetIndex((UInt16)(m_sheet.RealIndex + 1));

            UpdateRecordReferences(refName, refbook, mapNames, usedExtSheets, m_book);

            INamedRange newName = AddRecord(refName);

            mapExtern.Add(sourceName.Index, newName.Index);

            i++;
        }
    }
    
    internal static void UpdateRecordReferences(NameRecord3 nameRec, XlsWorkbook refbook, IDictionary mapNames, Dictionary<int, int> usedExtSheets, XlsWorkbook m_book)
    {
        if (usedExtSheets == null)
            return;
        Ptg[] tokens = nameRec.GetFormula();
        if (tokens == null)
            return;
        int length = tokens.Length;
        if (length == 0)
            return;
        if (null == refbook)
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if (null == m_book)
            throw new ArgumentNullException("target book");

        int i = 0;
        while (i < length)
        {
            Ptg token = tokens[i];
            SheetRefToken refPtg = token as SheetRefToken;

            if (refPtg != null)
            {
                int sheetRef = refPtg.GetSheetReference();
                if (sheetRef < 65535)
                {
                    string sheet = refbook.GetSheetNameByReference(sheetRef);
                    if (sheet != null && mapNames.Contains(sheet))
                    {
                        sheet = (string)mapNames[sheet];
                    }

                    if (sheet == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
                    {
                        if (usedExtSheets.ContainsKey(sheetRef))
                        {
                            int newSheetIndex = usedExtSheets[sheetRef];
                            refPtg.SetSheetReference((UInt16)(newSheetIndex));
                        }
                    }
                    else
                    {
                        int newSheetIndex = m_book.AddSheetReference(sheet);
                        refPtg.SetSheetReference((UInt16)(newSheetIndex));
                    }
                }
            }

            i++;
        }

    }

    #endregion

    /// <summary>
    /// Sets the sheet index of every name in the collection.
    /// </summary>
    ///<param name="nindex">New sheet index.</param>
    public void SetAllSheetIndexes(int nindex)
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            ((XlsName)InnerList[i]).SetSheetIndex(nindex);
        } 
    }

    internal XlsName GetOrCreate(string name)
    {
        XlsName namePtg = null;

        if (name == null)
            throw new ArgumentNullException("name");

        if (name.Length == 0)
            throw new ArgumentException("name");

        namePtg = GetByName(name) as XlsName;

        if (namePtg == null)
        {
            namePtg = (XlsName)Add(name);
        }

        return namePtg;
    }

    /// <summary>
    /// Convert full row and column name for allocated sheet.
    /// </summary>
    /// <param name="version">convert version</param>
    internal void ConvertFullRowColumnNames(ExcelVersion version)
    {
        for (int i = 0; i < Count; i++)
        {
            XlsName namePtg = (XlsName)this[i];
            namePtg.ConvertFullRowColumnName(version);
        }
    }

    #region Private Functions

    private void FindParentInfo()
    {
        m_sheet = FindParent(typeof(XlsWorksheet)) as XlsWorksheet;
        if (m_sheet == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        m_book = m_sheet.ParentWorkbook;
        
    }
    #endregion


    protected override void OnInsertComplete(int index, INamedRange value)
    {
        XlsName name = ( XlsName )value;
        string strName = name.Name;
        
        if (!m_book.Loading || !m_innerLookup.ContainsKey(strName))
        {
            m_innerLookup[strName] = value;
        }
        base.OnInsertComplete(index, value);
    }
}
