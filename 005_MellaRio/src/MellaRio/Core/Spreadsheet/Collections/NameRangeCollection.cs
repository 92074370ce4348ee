/*
 * Keeps the named ranges of one worksheet in two places: the base list, in insertion order, and a
 * dictionary keyed by name for fast lookup. The constructor resolves the parent worksheet and
 * workbook, which the add, remove and copy paths all use. Names built from records or passed
 * through the interface go through AddNamedRange, which appends to the list and registers the name
 * with the workbook's DefinedNameCollection, while OnInsertComplete fills the dictionary. Names
 * can also be copied or merged from another collection, with their reference tokens rewritten to
 * sheet references of the target workbook.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser;

namespace MellaRio.Core.Spreadsheet.Collections
{
	///<summary>
	/// Represents all NAMEs on single sheet
	///</summary>
	[System.Reflection.DefaultMember("Item")]
	internal partial class NameRangeCollection : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<MellaRio.Core.INamedRange>, INameRanges
        {
            /// <summary>
            /// Workbook of the parent worksheet, set once in FindParents; workbook names
            /// registration and formula rendering go through it.
            /// </summary>
            private XlsWorkbook m_book;
            /// <summary>
            /// Worksheet found above this collection in the parent chain; FindParents throws when
            /// there is none, so this is never null after construction.
            /// </summary>
            private XlsWorksheet m_worksheet;
            /// <summary>
            /// Name-to-range index. Entries are added only in OnInsertComplete and removed in
            /// Remove or ReplaceName, so ranges added through paths that skip OnInsertComplete are
            /// not found here.
            /// </summary>
            private Dictionary<string, INamedRange> m_namesByName = new Dictionary<string, INamedRange>();

            internal NameRangeCollection(ApplicationHost application, object parent)
                : base(application, parent)
            {
                FindParents();
            }

            /// <summary>
            /// Returns null instead of throwing when no range has that name; a null name makes the
            /// dictionary lookup throw.
            /// </summary>
            INamedRange MellaRio.Core.INameRanges.this[String name]
            {
                get
                {
                    INamedRange namedRange = null;

                    m_namesByName.TryGetValue(name, out namedRange);

                    return namedRange;
                }
            }

            IWorksheet MellaRio.Core.INameRanges.ParentWorksheet
            {
                get
                {
                    return m_worksheet;
                }
            }

            /// <summary>
            /// Re-keys the dictionary after a range was renamed: only the dictionary changes, not
            /// the list. Nothing happens if oldName is unknown, and Dictionary.Add throws if the
            /// new name is already a key.
            /// </summary>
            public void ReplaceName(INamedRange namedRange, String oldName)
            {
                if (Contains(oldName))
                {
                    m_namesByName.Remove(oldName);
                    m_namesByName.Add(namedRange.Name, namedRange);
                }
            }

            public INamedRange Add(String name)
            {
                // The current Count is passed as the new range's index, which matches the position
                // it takes once appended to the end.
                INamedRange namedRange = new XlsName(ReservedHandle, this, name, this.Count, true);
                AddNamedRange(namedRange);
                return namedRange;
            }

            public INamedRange Add(String name, IXLSRange range)
            {
                XlsName namedRange = new XlsName(ReservedHandle, this, name, range, this.Count, true);
                AddNamedRange(namedRange);
                return namedRange;
            }


            INamedRange MellaRio.Core.INameRanges.Add(INamedRange namedRange)
            {
                // Interface adds always ask the workbook names to cache the range.
                return AddNamedRange(namedRange, true);
            }

            /// <summary>
            /// Adds a named range to the end of the collection and registers it
            /// in the workbook names.
            /// </summary>
            /// <param name="namedRange">Named range to add.</param>
            /// <param name="addToCache">Passed on to the workbook names.</param>
            /// <returns>Returns added named range object</returns>
            public INamedRange AddNamedRange(INamedRange namedRange, bool addToCache)
            {
                if (namedRange == null)
                {
                    throw new ArgumentNullException("namedRange");
                }

                // The range joins this collection's list before it is registered with the workbook
                // names.
                base.Add(namedRange);
                (m_book.Names as DefinedNameCollection).RegisterName(namedRange, addToCache);

                return namedRange;
            }

            /// <summary>
            /// Removes named range from the collection.
            /// </summary>
            /// <param name="name">Named range's name.</param>
            public void Remove(String name)
            {
                INamedRange namedRange;

                // An unknown name is ignored without error.
                if (m_namesByName.TryGetValue(name, out namedRange))
                {
                    (m_book.Names as DefinedNameCollection).SetAutoUpdate(false);
                    m_namesByName.Remove(name);
                    // The range's own Index selects which entry is removed from the workbook
                    // names.
                    m_book.Names.RemoveAt(namedRange.Index);
                    base.Remove(namedRange);
                }
            }


            public void RemoveAllNames()
            {
                // Walks from the end because each Remove shrinks the list; a forward loop would
                // skip every other entry.
                for (int i = this.Count - 1; i >= 0; i--)
                {
                    Remove(this[i].Name);
                }
            }


            /// <summary>
            /// Determines whether collection contains a named range with the
            /// specified <paramref name="name"/>.
            /// </summary>
            /// <param name="name">Name of the named range to locate in the collection.</param>
            /// <returns>
            /// 	<c>True</c> if collection contains an element with the specified <paramref name="name"/>
            /// otherwise, <c>False</c>.
            /// </returns>
            public bool Contains(String name)
            {
                return m_namesByName.ContainsKey(name);
            }

            public INamedRange GetByName(String name)
            {
                return FindName(name);
            }

            /// <summary>
            /// Adds an element to the list ignoring custom business logic
            /// used for copying
            /// </summary>
            /// <param name="range"></param>
            public INamedRange AddExisting(INamedRange range)
            {
                if (range == null)
                {
                    throw new ArgumentNullException("range");
                }

                base.Add(range);

                return range;
            }


            [System.CLSCompliant(false)]
            public INamedRange AddFromRecord(NameFormula record){

            	return AddFromRecordWithFlag(record, true);
            }

            [System.CLSCompliant(false)]
            public INamedRange AddFromRecordWithFlag(NameFormula record, bool addToCache)
            {
                if (record == null)
                {
                    throw new ArgumentNullException("record");
                }

                // The record supplies the name, and the current Count supplies the index.
                XlsName namedRange = new XlsName(ReservedHandle, this, record.GetName(), this.Count);
                // The record is attached and parsed before registration, so the range is fully
                // populated when the workbook names receive it.
                namedRange.SetRecord(record);
                ((NameRecordBase)namedRange).Parse();
                AddNamedRange(namedRange, addToCache);

                return namedRange;
            }

            /// <summary>
            /// Adds the NAMEs whose formula refers to the parent worksheet.
            /// <note type="caution">
            /// Method do NOT perform workbookwide checks of the client business logic.
            /// </note>
            /// </summary>
            /// <param name="arrNamesToCopy"></param>
            internal void CopyRecords(NameFormula[] arrNamesToCopy)
            {
                // Only NAME records whose formula text begins with the parent worksheet's name are
                // added; the others are skipped.
                if (null == arrNamesToCopy)
                    throw new ArgumentNullException("arrNAMEsToCopy");

                string sheetPrefix = "" + m_worksheet.Name + "";
                FormulaUtil util = m_book.FormulaUtil;

                int len = arrNamesToCopy.Length;

                for (int i = 0; i < len; ++i)
                {
                    NameFormula record = arrNamesToCopy[i];

                    // Renders the record's tokens to formula text for the prefix test; for a sheet
                    // named Data, text "Data!$A$1" is kept and "Other!$A$1" is skipped.
                    string nameToken = util.ParseTokensToString(record.GetTokens(), 0, 0, false, false);
                    if (!nameToken.StartsWith(sheetPrefix))
                        continue;
                    AddFromRecord(record);
                }
            }

            /// <summary>
            /// Copies every name of the source collection into this sheet and records old-to-new
            /// index pairs in nameIndexMapping, which throws if a source index is added twice.
            /// </summary>
            internal void MergeNamesFrom(NameRangeCollection source, System.Collections.IDictionary sheetNameMapping, System.Collections.IDictionary nameIndexMapping
                , NamesMergeOptionsType option, Dictionary<int, int> extRefMapping) 
            {
                if (source == null)
                    throw new ArgumentNullException("source");

                if (extRefMapping == null)
                    throw new ArgumentNullException("extRefMapping");

                XlsWorkbook workbookToCopy = source.m_book;
                int len = source.Count;

                for (int i = 0; i < len; ++i)
                {
                    XlsName name = (XlsName)source[i];
                    // Works on a clone so the source workbook's record is left unchanged.
                    NameFormula record = (NameFormula)name.Record.Clone();

                    // The related sheet index stored in the record is this worksheet's RealIndex
                    // plus one, so RealIndex 0 is stored as 1.
                    record.SetRelatedSheetIndex((ushort)(this.m_worksheet.RealIndex + 1));

                    UpdateRecordReferences(record, workbookToCopy, sheetNameMapping, extRefMapping, this.m_book);
                    INamedRange range = this.AddFromRecord(record);

                    // Uses the index the new range got from AddFromRecord, which is this
                    // collection's Count before the add.
                    nameIndexMapping.Add(name.Index, range.Index);
                }

            }

            /// <summary>
            /// Rewrites the extern sheet index of each ReferencePtg token so that it points into
            /// newWorkbook. A null extRefMapping or an empty token list returns without change.
            /// </summary>
            internal static void UpdateRecordReferences(NameFormula record, XlsWorkbook workbookToCopy, System.Collections.IDictionary sheetNameMapping, Dictionary<int, int> extRefMapping, XlsWorkbook newWorkbook)
            {
                if (extRefMapping == null)
                    return;

                Ptg[] ptgs = record.GetTokens();

                if (null == ptgs || ptgs.Length == 0)
                    return;

                if (null == workbookToCopy)
                    throw new ArgumentException("nameProvider");

                if (null == newWorkbook)
                    throw new ArgumentNullException("formulaPtgs");

                for (int i = 0; i < ptgs.Length; ++i)
                {
                    ReferencePtg reference = ptgs[i] as ReferencePtg;

                    if (null == reference)
                        continue;

                    int extRefIndex = reference.GetExternSheetIndex();

                    // Indices of 65535 and above are left untouched.
                    if (extRefIndex >= ushort.MaxValue)
                        continue;

                    // Resolves the index to a sheet name in the source workbook, then applies a
                    // rename from sheetNameMapping when one exists.
                    string name = workbookToCopy.GetSheetNameByReference(extRefIndex);
                    if (null != name && sheetNameMapping.Contains(name))
                        name = (string)sheetNameMapping[name];

                    // A sheet that resolves to the error code is remapped through extRefMapping;
                    // without an entry the token keeps its old index.
                    if (name == Utils.ERROR_CODE)
                    {
                        if (!extRefMapping.ContainsKey(extRefIndex))
                            continue;

                        int ixval = extRefMapping[extRefIndex];
                        reference.SetExternSheetIndex((ushort)ixval);
                    }
                    else
                    {
                        // For any other name, the reference is added to the new workbook. If
                        // source index 3 resolves to "Sheet1", mapped to "Sheet1 (2)", and
                        // AddSheetReference returns 5, the token gets 5.
                        extRefIndex = newWorkbook.AddSheetReference(name);
                        reference.SetExternSheetIndex((ushort)extRefIndex);
                    }
                }
            }

            /// <summary>
            /// Sets sheet reference for all names to a new one.
            /// </summary>
            /// <param name="index"></param>
            public void SetSheetIndexForAll(int index)
            {
                // Reads InnerList directly and casts each entry to XlsName, so any other
                // implementation in the list throws InvalidCastException.
                for (int i = this.Count - 1; i >= 0; i--)
                    ((XlsName)this.InnerList[i]).SetSheetIndex(index);
            }


            /// <summary>
            /// Returns the range named name, creating it through Add when FindName yields nothing
            /// or a range that is not an XlsName. Null and empty names throw.
            /// </summary>
            internal MellaRio.Core.Spreadsheet.XlsName GetOrAddName(String name)
            {
            	if (name == null)
                    throw new ArgumentNullException("name");

                if (name.Length == 0)
                    throw new ArgumentException("name");

                XlsName namedRange = FindName(name) as XlsName;

                if (namedRange == null)
                    namedRange = this.Add(name) as XlsName;

                return namedRange;
            }


            internal void ConvertNamesTo(MellaRio.ExcelVersion version)
            {
                // Count is read once before the loop; each range converts its full row or column
                // references for the target version.
                for (int i = 0, len = this.Count; i < len; ++i)
                {
                    XlsName namedRange = (XlsName) this[i];
                    namedRange.ConvertFullRowColumnName(version);
                }
            }

            private void FindParents()
            {
                // Walks up the parent chain for a worksheet; the collection cannot exist without
                // one.
                m_worksheet = FindParent(typeof(XlsWorksheet)) as XlsWorksheet;

                if (m_worksheet == null)
                {
                    throw new ArgumentNullException("parentWorksheet");
                }
                m_book = m_worksheet.ParentWorkbook;
            }
            /// <summary>
            /// Runs after each insertion into the list. The value must be an XlsName or the cast
            /// throws.
            /// </summary>
            protected override void OnInsertComplete(int index, INamedRange value)
            {
                XlsName xlsName = (XlsName)value;
                String name = xlsName.Name;
            	// While the workbook is loading, the first range with a name keeps its dictionary
            	// entry. Otherwise a later range with the same name replaces it.
            	if (!m_book.Loading || !m_namesByName.ContainsKey(name))
                {
                    m_namesByName[name] = value;
                }

                base.OnInsertComplete(index, value);
            }
	}
}
