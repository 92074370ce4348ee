/*
 * Keeps a worksheet's cell storage together with everything positioned by row or column: row
 * records, column records, merged areas, conditional formats, two entry collections, page setup
 * and registered cell ranges. It exposes reading, writing, DataTable/DataView/IDataReader
 * transfer, styling, outlining, insert/delete/shift and search over them. The constructor stores
 * the owning Worksheet4 and then runs Initialize, which builds the collections from workbook
 * metrics, so no other member is usable before construction completes. Most mutating members
 * follow one pattern: call the engine's EnsureEditable, validate indexes, change the RowCollection
 * or ColumnCollection, then shift every sheet- and workbook-level structure by the same offset so
 * positions stay in step. Row heights are held in twentieths of a point, and column widths are
 * converted through the workbook's maximum digit width and cell padding.
 */
using System;
using System.Collections;

/// <summary>
/// Enumerating the sheet with foreach yields a RowEnumerator over the row collection, while
/// GetCellEnumerator walks cells instead. Every private collection is created in Initialize, so
/// members assume the constructor has finished before they are called.
/// </summary>
internal class Worksheet3 : System.Collections.IEnumerable
{
 /// <summary>
 /// Default row height in twentieths of a point. Initialize sets 255 (12.75 points), or 264 (13.2
 /// points) when the workbook DPI is not 96. SetDefaultRowHeightPoints stores points * 20 rounded
 /// half up, and CloneFrom copies it. Each new RowCollection built here receives this value.
 /// </summary>
 internal double defaultRowHeight; 
 /// <summary>
 /// Returns the row collection's CellCount. RemoveTrailingEmptyRows and RemoveEmptyRows treat a
 /// zero result as an empty sheet and reset the rows and clear the columns.
 /// </summary>
 public int RowCount()
{
return rows.CellCount;
}
 /// <summary>
 /// Explicit IEnumerable implementation. A foreach over the sheet therefore sees the row collection
 /// through RowEnumerator rather than single cells.
 /// </summary>
 System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
{
return new RowEnumerator(rows);
}
 /// <summary>
 /// Builds a CellEnumerator over the same row collection for callers that want to visit stored
 /// cells instead of rows.
 /// </summary>
 public System.Collections.IEnumerator GetCellEnumerator()
{
return new CellEnumerator(rows);
}
 /// <summary>
 /// Returns the owning Worksheet4 given to the constructor. ParseReference compares its name
 /// against a sheet prefix to decide whether another sheet's cells are meant.
 /// </summary>
 internal Worksheet4 GetEntry()
{
return sheet;
}
 /// <summary>
 /// Returns the stored default without conversion, in twentieths of a point; dividing by 20 gives
 /// points.
 /// </summary>
 internal double GetDefaultRowHeightTwips()
{
return defaultRowHeight;
}
 /// <summary>
 /// Truncates the stored double to ushort and widens it to int, so 255.0 gives 255. GetRowHeight
 /// divides this by 20 to get points for rows that have no record.
 /// </summary>
 internal int GetDefaultRowHeightRaw()
{
return (ushort)defaultRowHeight;
}
 internal EntrySet GetEntrySet()
{
return entrySet;
}
 internal EntryCollection2 GetEntryCollection()
{
return entryCollection;
}
 /// <summary>
 /// Returns the storage passed to the constructor. Within this class the field is only assigned and
 /// returned, never read for cell work.
 /// </summary>
 internal RowStorage GetRowStorage()
{
return rowStorage;
}
 /// <summary>
 /// Returns the live RowCollection. CloneFrom replaces this field with a new collection, so a
 /// reference obtained earlier no longer reflects the sheet after a clone.
 /// </summary>
 public RowCollection Rows()
{
return rows;
}
 /// <summary>
 /// Per-column cache of the pixel width from GetColumnWidthTwips. GetCachedColumnWidth fills it
 /// lazily, and in this class only ClearColumnWidthCache empties it, so width or font changes are
 /// not seen through the cache until it is cleared.
 /// </summary>
 internal System.Collections.Generic.Dictionary<int, int> columnWidthCache = new System.Collections.Generic.Dictionary<int, int>();
 /// <summary>
 /// Flag reached through IsProtectedFlag and SetProtectedFlag. Initialize clears it and CloneFrom
 /// copies it from the source.
 /// </summary>
 private bool isProtected;
 /// <summary>
 /// Hyperlink2 entries. ClampContent removes those whose start lies outside 65535 rows or 255
 /// columns and trims the last column of the rest to 255; CloneFrom copies them.
 /// </summary>
 private EntrySet entrySet;
 /// <summary>
 /// ColumnBreak entries. ClampContent removes those starting outside the limits and caps their last
 /// row at 65535; CloneFrom copies them.
 /// </summary>
 private EntryCollection2 entryCollection;
 /// <summary>
 /// Merged areas held in a HyperlinkCollection. Merge, unmerge, shift, copy and clamp operations
 /// all route through it, and GetMerges returns its areas as a list.
 /// </summary>
 private HyperlinkCollection mergedRanges;
 private RowStorage rowStorage;
 /// <summary>
 /// Row storage at the centre of the class; nearly every cell read, write, shift and search goes
 /// through it.
 /// </summary>
 private RowCollection rows;
 /// <summary>
 /// Owning Worksheet4. It supplies the workbook and the sheet-level collections (shapes, comments,
 /// groups, list objects, validations, tables) that must be shifted together with the cells.
 /// </summary>
 private Worksheet4 sheet;
 /// <summary>
 /// Created for the owning sheet in Initialize. GetComments returns it, and CloneFrom copies it
 /// using the copy context.
 /// </summary>
 private PageSetup2 pageSetup;
 private ConditionalFormatCollection conditionalFormats;
 /// <summary>
 /// Used throughout as the last-column marker and starts at -1, meaning unset, which
 /// GetDefaultCharWidthOr replaces with its fallback. Column deletes move it left and column
 /// inserts move it right, capping at 16383. ClampContent caps it at 255, and GetUsedRange and
 /// RemoveTrailingEmptyRows read it as the last used column.
 /// </summary>
 private short defaultCharWidth = -1;
 /// <summary>
 /// Set to true by SetDefaultRowHeight and copied by CloneFrom; nothing in this class clears it
 /// again.
 /// </summary>
 private bool customHeight;
 /// <summary>
 /// Lazily filled from GetMerges on the first CachedRowList call. Nothing in this class resets it,
 /// so later merge changes are not reflected in it.
 /// </summary>
 private System.Collections.ArrayList cachedRowList;
 /// <summary>
 /// Bit flags. Value 1 is read by IsVisible (clear means visible), set by SetDefaultRowHeightPoints
 /// and SetVisible(false), and consulted by DefaultRowHeight and GetRowHeight. Value 2 is the
 /// collapsed flag behind HasOutlineCollapsed. SetOutlineFlags replaces all bits at once, and
 /// CloneFrom copies them.
 /// </summary>
 private byte outlineFlags;
 /// <summary>
 /// Plain flags with accessors. No other member of this class reads dirty or selected.
 /// </summary>
 private bool dirty;
 private bool selected;
 /// <summary>
 /// Column records addressed by column index. Initialize gives the collection the standard width
 /// computed from the digit width and padding as its default.
 /// </summary>
 private ColumnCollection columns;
 /// <summary>
 /// The column outline methods (OutlineColumns, OutlineColumnsIn, SetRowsVisible) keep this as the
 /// highest outline level among column records. GetRowOutlineLevel returns it, and CloneFrom copies
 /// it.
 /// </summary>
 private byte outlineLevelRow;
 /// <summary>
 /// The row outline methods (OutlineRowRange, OutlineRowRangeNoHide, OutlineRows) keep this as the
 /// highest row outline level. GetColumnOutlineLevelMax returns it.
 /// </summary>
 private byte outlineLevelColumn;
 /// <summary>
 /// CellRange2 objects registered through AddCellRange. Every row or column insert and delete on
 /// this sheet adjusts each of them so they keep pointing at the same cells.
 /// </summary>
 private CellRangeList cellRanges;
 internal Worksheet3(RowStorage storage, Worksheet4 owner)
{
// The owner must be stored before Initialize runs, because Initialize reaches the workbook through
// sheet.
sheet = owner;
rowStorage = storage;
Initialize();
}
 private void Initialize()
{
// Runs the engine's own Initialize first, before any collection is built and before the workbook
// metrics below are read.
Workbook().GetEngine().Initialize();
cellRanges = new CellRangeList();
entrySet = new EntrySet();
entryCollection = new EntryCollection2();
mergedRanges = new HyperlinkCollection();
// Standard column width from the workbook metrics. Example: digit width 7 and padding 5 give
// widthUnits = 7*8 + 5 - 1 = 60.
int widthUnits = Workbook().GetMaxDigitWidth() * 8 + Workbook().GetCellPadding() - 1;
// Rounds up to the next multiple of 8 strictly above: 60/8 = 7, so (7+1)*8 = 64. When widthUnits
// is already a multiple of 8, the result is still 8 higher.
int alignedUnits = (widthUnits / 8 + 1) * 8;
// Adds the padding gap back in digit widths: 8 + (64-60)/7 ≈ 8.57 characters. This becomes the
// column collection's default width below.
double standardWidth = 8.0 + (alignedUnits - widthUnits) * 1.0 / Workbook().GetMaxDigitWidth();
// 255 twentieths is 12.75 points at 96 DPI; any other DPI uses 264, which is 13.2 points.
defaultRowHeight = 255.0;
isProtected = false;
if (Workbook().GetDpi() != 96)
{
defaultRowHeight = 264.0;
}
// The row collection receives this sheet, the default height and a size argument of 16; CloneFrom
// and ImportTable pass other sizes.
rows = new RowCollection(this, defaultRowHeight, 16);
// These collections are built from the owning sheet rather than from this object. The columns
// receive the standardWidth computed above.
conditionalFormats = new ConditionalFormatCollection(sheet);
pageSetup = new PageSetup2(sheet);
columns = new ColumnCollection(sheet, standardWidth);
}
 internal PageSetup2 GetComments()
{
return pageSetup;
}
 internal ConditionalFormatCollection GetConditionalFormats()
{
return conditionalFormats;
}
 /// <summary>
 /// Returns the merge collection's GetAll list. CachedRowList keeps the first result, and
 /// IsRectOverlappingMerge treats null as meaning no merges.
 /// </summary>
 internal System.Collections.ArrayList GetMerges()
{
return mergedRanges.GetAll();
}
 /// <summary>
 /// Resolves overlaps among merged areas in place. For each index, later areas are scanned from the
 /// end. An intersecting one is either folded into the current area by union (non-strict mode, when
 /// current does not already contain it) or simply removed. The possibly grown area is written back
 /// at its index. Example: A1:B2 and B2:C3 in non-strict mode become a single A1:C3.
 /// </summary>
 internal void RemoveOverlappingMerges()
{
// With a single area the outer loop body never runs, because it goes only to Count - 1.
if (mergedRanges != null && mergedRanges.Count >= 1)
{
// Count is re-read on every pass because removals shrink the list while the loops run.
for (int index = 0; index < mergedRanges.Count - 1; index++)
{
CellArea2 current = mergedRanges.GetArea(index);
// Scanning from the end means RemoveAt(other) never moves an entry that has not been checked yet.
for (int other = mergedRanges.Count - 1; other > index; other--)
{
CellArea2 candidate = mergedRanges.GetArea(other);
if (RangeShifter.Intersect(current, candidate) != null)
{
// Union happens only outside strict mode and only when the candidate is not already inside
// current; containment needs no growth.
if (!Workbook().GetEngine().IsStrictMode() && !RangeShifter.Contains(current, candidate))
{
current = RangeShifter.Union(current, candidate);
mergedRanges.RemoveAt(other);
// Setting other to Count makes the loop decrement restart the scan at the last entry, because the
// enlarged current may now intersect areas that were passed earlier.
other = mergedRanges.Count;
}
else
{
// Strict mode, or a candidate already contained, drops the candidate without widening current, so
// a partly overlapping area is discarded rather than merged.
mergedRanges.RemoveAt(other);
}
}
}
// The union result is stored back so later indexes compare against the grown area.
mergedRanges.SetArea(index, current);
}
}
return;
}
 /// <summary>
 /// Forces content into a 256-column by 65536-row grid. Column records past index 255 are dropped
 /// and trailing cells trimmed. Hyperlink entries, column breaks, conditional formats and list
 /// objects that start outside are removed, and those crossing the edge are cut back. List objects
 /// that stay get every formula inside them passed through CellUtil.UpdateTableReferences.
 /// </summary>
 internal void ClampContent()
{
Workbook().GetEngine().EnsureEditable();
// Relies on column records being in index order: scanning from the end stops at the first record
// at or below 255.
for (int index = columns.Count - 1; index >= 0; index--)
{
if (columns.GetAt(index).GetIndex() <= 255)
{
break;
}
columns.RemoveAt(index);
}
// rows.TrimTrailingCells does the cell side of the clamp.
rows.TrimTrailingCells();
// The last-column marker is capped at 255; a value of -1 is left alone.
if (defaultCharWidth >= (short)255)
{
defaultCharWidth = (short)255;
}
if (mergedRanges != null)
{
mergedRanges.Clamp();
}
if (entrySet != null && entrySet.Count > 0)
{
// Iterates backwards so RemoveEntry does not shift entries that have not been visited yet.
for (int index = entrySet.Count - 1; index >= 0; index--)
{
Hyperlink2 link = entrySet.GetAt(index);
// An entry is kept when its start row is at most 65535 and its start column at most 255. Only its
// last column is cut back here; its last row is not touched.
if (link.GetRow() <= 65535 && link.GetColumn() <= 255)
{
if (link.GetLastColumn() > 255)
{
link.SetLastColumn(255);
}
}
else
{
entrySet.RemoveEntry(index);
}
}
}
if (entryCollection != null && entryCollection.Count > 0)
{
for (int index = entryCollection.Count - 1; index >= 0; index--)
{
ColumnBreak pageBreak = entryCollection.GetAt(index);
// Column breaks use the same start test, but here the last row is the edge capped, at 65535.
if (pageBreak.GetColumn() <= 255 && pageBreak.GetRow() <= 65535)
{
if (pageBreak.GetLastRow() > 65535)
{
pageBreak.SetLastRow(65535);
}
}
else
{
entryCollection.RemoveEntry(index);
}
}
}
if (conditionalFormats != null && conditionalFormats.Count > 0)
{
for (int index = conditionalFormats.Count - 1; index >= 0; index--)
{
// CellArea2 is a value type, so area is a copy and any clamping only takes effect once it is
// written back with SetArea.
CellArea2 area = conditionalFormats.GetAt(index).GetArea();
if (area.StartRow <= 65535 && area.StartColumn <= (short)255)
{
// Both end edges are clamped in either branch, and SetArea is called only when something actually
// changed.
if (area.EndRow > 65535)
{
area.EndRow = 65535;
if (area.EndColumn > (short)255)
{
area.EndColumn = (short)255;
}
conditionalFormats.GetAt(index).SetArea(area);
}
else 
{
if (area.EndColumn > (short)255)
{
area.EndColumn = (short)255;
conditionalFormats.GetAt(index).SetArea(area);
}
}
}
else
{
// A format whose start lies outside the limits is removed whole; iterating backwards keeps indexes
// valid.
conditionalFormats.RemoveFormat(index);
}
}
}
if (sheet.GetListObjects().Count != 0)
{
ElementList listObjects = sheet.GetListObjects();
for (int index = 0; index < listObjects.Count; index++)
{
ListObject2 listObject = listObjects.GetAt(index);
// A list object is kept only when all four edges fit inside the limits; any edge outside removes
// it entirely.
if (listObject.GetTop() <= 65535 && listObject.GetLeft() <= (short)255 && listObject.GetBottom() <= 65535 && listObject.GetRight() <= (short)255)
{
// Every row of the table area is requested through GetOrCreateRow; a null result skips that row.
for (int rowIndex = listObject.GetTop(); rowIndex <= listObject.GetBottom(); rowIndex++)
{
Row2 row = GetOrCreateRow(rowIndex);
if (row != null)
{
for (int column = listObject.GetLeft(); column <= listObject.GetRight(); column++)
{
Cell cell = row.FindCell(column);
// Only cells holding a formula are rewritten; plain values are left alone.
if (cell != null && cell.HasFormula())
{
byte[] formulaBytes = cell.GetFormulaBytes();
// The -1, -1 arguments go to UpdateTableReferences unchanged, and the returned bytes replace the
// cell's formula.
formulaBytes = CellUtil.UpdateTableReferences(formulaBytes, -1, -1, sheet);
cell.SetFormulaBytes(formulaBytes);
}
}
}
}
}
else
{
// The post-decrement keeps the loop on the same index after removal, so the next list object is
// not skipped.
listObjects.RemoveAt(index--);
}
}
}
}
#region 
        /// <summary>
        /// Thin wrapper over rows.GetOrCreateCell. Going by FetchCell's parameter names, the three
        /// flags are findOnly, create and applyFormat; here all are false.
        /// </summary>
        public Cell GetCellAt(int row, int column)
        {
            return rows.GetOrCreateCell(row, column, false, false, false);
        }
        /// <summary>
        /// Calls FindOrInsertRow with both flags false. GetOrCreateRow passes true as the first
        /// flag, and the callers of that form check its result for null.
        /// </summary>
        public Row2 GetRowAt(int row)
        {
            return Rows().FindOrInsertRow(row, false, false);
        }
        /// <summary>
        /// Passes true as the first flag (findOnly in FetchCell's signature). GetCellStyleIndex,
        /// which makes the same call, and InheritNeighborBorders both treat the result as possibly
        /// null.
        /// </summary>
        public Cell GetOrCreateCell(int row, int column)
        {
            return rows.GetOrCreateCell(row, column, true, false, false);
        }
        /// <summary>
        /// Passes true as the first flag of FindOrInsertRow; callers such as ClampContent and
        /// RemoveDuplicateRows handle a null result.
        /// </summary>
        public Row2 GetOrCreateRow(int row)
        {
            return Rows().FindOrInsertRow(row, true, false);
        }
        /// <summary>
        /// Returns the column record for the index via ColumnCollection().Find; callers should
        /// expect none for a column without a record.
        /// </summary>
        public ColumnInfo GetColumnAt(int column)
        {
            return ColumnCollection().Find(column);
        }
        /// <summary>
        /// Returns true only when the row record is found and its IsHidden reports true; a row with
        /// no record gives false. InheritNeighborBorders looks above or below only when this
        /// returns false.
        /// </summary>
        public bool RowExists(int row)
        {
            Row2 found = Rows().FindOrInsertRow(row, true, false);
            if (found == null)
                return false;
            return found.IsHidden();
        }
        /// <summary>
        /// Returns the record's IsHidden when a column record exists; otherwise the collection's
        /// IsColumnHidden answers for the bare index.
        /// </summary>
        public bool ColumnExists(int column)
        {
            ColumnInfo columnInfo = ColumnCollection().Find(column);
            if (columnInfo == null)
                return ColumnCollection().IsColumnHidden(column);
            return columnInfo.IsHidden();
        }
        /// <summary>
        /// Registering a range lets later row or column inserts and deletes on this sheet adjust
        /// its bounds.
        /// </summary>
        internal void AddCellRange(CellRange2 range)
        {
            cellRanges.Add(range);
        }
        /// <summary>
        /// Builds a range between two cell names. The start must be above and left of the end; a
        /// reversed pair throws instead of being swapped. Example: B2 and D5 give a range of 5-2+1
        /// = 4 rows by 3 columns.
        /// </summary>
        internal CellRange2 GetRangeByNames(string startName, string endName)
        {
            int startRow;
            int endRow;
            int startColumn;
            int endColumn;
            DateConverter.ParseCellName(startName, out startRow, out startColumn);
            DateConverter.ParseCellName(endName, out endRow, out endColumn);
            if (startRow > endRow || startColumn > endColumn)
                throw new ArgumentException("Row or Column index incorrect.");
            return GetRange(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1);
        }
        /// <summary>
        /// A zero row or column count throws before the range check. Negative counts are left to
        /// StringHelper.CheckRange, which sees the last index as first + count - 1.
        /// </summary>
        internal CellRange2 GetRange(int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            if (rowCount == 0 || columnCount == 0)
                throw new ArgumentException("Row or column index cannot be zero.");
            StringHelper.CheckRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
            return new CellRange2(firstRow, firstColumn, rowCount, columnCount, this);
        }
        /// <summary>
        /// Turns a reference string into a CellRange2. An optional sheet prefix before '!' (quotes
        /// removed) selects another sheet by name; an unknown name or this sheet's own name falls
        /// back to this sheet. A ':' form is a row span when the first token starts with a digit, a
        /// cell range when it ends with one, and a column span otherwise. Example: '3:5' gives rows
        /// 2 to 4, three rows.
        /// </summary>
        internal CellRange2 ParseReference(string reference)
        {
            Worksheet3 target = null;
            int separator = reference.IndexOf('!');
            string sheetName = null;
            if (separator != -1)
            {
                sheetName = reference.Substring(0, separator);
                // All single quotes are removed from the prefix, so a quoted name such as 'My
                // Sheet' compares equal to the plain name.
                sheetName = sheetName.Replace("'", "");
            }
            string name = GetEntry().GetName();
            if (sheetName != null && !sheetName.Equals(name))
            {
                // The loop does not stop at the first match, so if several sheets share the name,
                // the last one wins.
                foreach (Worksheet4 candidate in Workbook())
                {
                    if (sheetName.Equals(candidate.GetName()))
                    {
                        target = candidate.GetCells();
                    }
                }
            }
            if (target == null)
            {
                target = this;
            }
            // The sheet name was cut at the first '!', but the address is taken after the last
            // one.
            separator = reference.LastIndexOf('!');
            if (separator != -1)
            {
                reference = reference.Substring(separator + 1);
            }
            separator = reference.IndexOf(':');
            if (separator != -1)
            {
                // Dollar signs are stripped from both tokens, so absolute and relative forms parse
                // the same.
                string text = reference.Substring(0, separator).Replace("$", "");
                string text2 = reference.Substring(separator + 1).Replace("$", "");
                // Only the first token decides the form; the second token is assumed to be of the
                // same kind.
                if (char.IsDigit(text[0]))
                {
                    // Row numbers in the text count from 1 and are converted by subtracting 1, so
                    // '3:5' yields first row 2 and count 3.
                    int firstRow = int.Parse(text) - 1;
                    int lastRow = int.Parse(text2) - 1;
                    return target.GetRowOrColumnRange(firstRow, lastRow - firstRow + 1, false);
                }
                if (char.IsDigit(text[text.Length - 1]))
                {
                    // Tokens ending in a digit are full cell names such as A1 and go through
                    // GetRangeByNames, which also checks their order.
                    return target.GetRangeByNames(text, text2);
                }
                // Letters-only tokens are column names, for example B:D gives three whole columns
                // through GetRowOrColumnRange.
                int firstColumn = DateConverter.ColumnNameToIndex(text);
                int lastColumn = DateConverter.ColumnNameToIndex(text2);
                return target.GetRowOrColumnRange(firstColumn, lastColumn - firstColumn + 1, true);
            }
            else
            {
                // A single token is tried as a defined name first, before '$' is removed. A match
                // returns the name's own range, whatever sheet prefix was given.
                CellFormula2 definedName = Workbook().GetNames().Find(reference);
                if (definedName != null)
                {
                    return definedName.GetRefersToRange();
                }
                reference = reference.Replace("$", "");
                int row;
                int column;
                DateConverter.ParseCellName(reference, out row, out column);
                // Otherwise the token is a single cell on the chosen sheet, giving a 1 by 1 range.
                return target.GetRange(row, column, 1, 1);
            }
        }
        /// <summary>
        /// Builds a range covering whole rows or whole columns, starting at index 0 on the other
        /// axis. Columns span 1048576 rows and rows span 16384 columns. Only the last index of the
        /// span is validated; first &lt; 0 or count ≤ 0 throws before that.
        /// </summary>
        internal CellRange2 GetRowOrColumnRange(int first, int count, bool isColumn)
        {
            if (first < 0 || count <= 0)
                throw new ArgumentException();
            if (isColumn)
            {
                StringHelper.CheckColumn(first + count - 1);
                return new CellRange2(0, first, 1048576, count, this);
            }
            StringHelper.CheckRow(first + count - 1);
            return new CellRange2(first, 0, count, 16384, this);
        }
        /// <summary>
        /// Fetches a cell by a single flat index through rows.GetCellAt; GetRowInternal makes the
        /// same call.
        /// </summary>
        public Cell GetRowCell(int index)
        {
            return rows.GetCellAt(index);
        }
        /// <summary>
        /// Validates the address, then passes findOnly false with create and applyFormat true, the
        /// same flags FetchCellOrNull uses, whose callers use the result without a null check.
        /// </summary>
        public Cell GetCellForWrite(int row, int column)
        {
            StringHelper.CheckCell(row, column);
            return rows.GetOrCreateCell(row, column, false, true, true);
        }
        /// <summary>
        /// Same lookup as GetCellForWrite, but the address comes from a cell name and is not
        /// range-checked here.
        /// </summary>
        public Cell GetCellByName(string cellName)
        {
            int row;
            int column;
            DateConverter.ParseCellName(cellName, out row, out column);
            return rows.GetOrCreateCell(row, column, false, true, true);
        }
        internal Cell GetRowInternal(int index)
        {
            return rows.GetCellAt(index);
        }
        internal Cell GetCellInternal(string cellName)
        {
            int row;
            int column;
            DateConverter.ParseCellName(cellName, out row, out column);
            return rows.GetOrCreateCell(row, column, false, true, true);
        }
        /// <summary>
        /// General form behind the other cell accessors; all three flags go straight through to
        /// rows.GetOrCreateCell.
        /// </summary>
        internal Cell FetchCell(int row, int column, bool findOnly, bool create, bool applyFormat)
        {
            return rows.GetOrCreateCell(row, column, findOnly, create, applyFormat);
        }
        /// <summary>
        /// Fixes create and applyFormat to true. With findOnly false this is the accessor most
        /// writers in this class use, and none of them check its result for null.
        /// </summary>
        internal Cell FetchCellOrNull(int row, int column, bool findOnly)
        {
            return rows.GetOrCreateCell(row, column, findOnly, true, true);
        }
        /// <summary>
        /// Calls rows.ResetAll, the same call RemoveEmptyRows and RemoveTrailingEmptyRows use when
        /// they clear an empty sheet.
        /// </summary>
        public void ResetCalculation()
        {
            rows.ResetAll();
        }
        public double RowHeight()
        {
            // Divides the pixel value from GetRowHeightRaw, which is derived from the column
            // collection's default width, by the workbook DPI. Example: 64 pixels at 96 DPI gives
            // about 0.667.
            return this.GetRowHeightRaw() * 1f / (float)this.Workbook().GetDpi();
        }
        public void SetRowHeight(double inches)
        {
            // Inverse of RowHeight: inches times DPI, rounded half up, then handed to
            // SetRowHeightRaw. Example: 0.5 at 96 DPI gives 48.5, truncated to 48 pixels.
            this.SetRowHeightRaw((int)(inches * (double)this.Workbook().GetDpi() + 0.5));
        }
        public int GetRowHeightRaw()
        {
            // Converts ColumnCollection's default width to pixels with StringHelper.WidthToPixels
            // and the workbook's metrics.
            return StringHelper.WidthToPixels(this.ColumnCollection().GetDefaultWidth(), this.Workbook());
        }
        public void SetRowHeightRaw(int pixels)
        {
            // Converts pixels back through StringHelper.PixelsToWidth and stores the result via
            // SetDefaultRowHeight, which also sets customHeight.
            this.SetDefaultRowHeight(StringHelper.PixelsToWidth(pixels, this.Workbook()));
        }
        public double RowHeightPoints()
        {
            // Returns the column collection's default width with no conversion.
            return this.ColumnCollection().GetDefaultWidth();
        }
        /// <summary>
        /// Snaps a width to a value a whole number of pixels can show, then stores it. Values
        /// outside [0, 256) are ignored without an error, so nothing changes for them.
        /// </summary>
        public void SetRowHeightPoints(double width)
        {
            if (width >= 0.0 && width < 256.0)
            {
                double num = width;
                int digitWidth = this.Workbook().GetMaxDigitWidth();
                int padding = this.Workbook().GetCellPadding();
                if (num >= 1.0)
                {
                    // Widths of 1 or more: pixels = (width+1)*digit + padding rounded, then
                    // padding and one digit are removed and the rest expressed in digits with two
                    // decimals. Example: width 8, digit 7, padding 5 → 68.5 → 68; 68-5-7 = 56;
                    // 56*100/7 + 0.5 = 800.5 → 800 → 8.00.
                    num = (double)((int)((num + 1.0) * (double)digitWidth + (double)padding + 0.5) - padding - digitWidth) * 100.0 / (double)digitWidth + 0.5;
                    // Truncating after the +0.5 above rounds half up to two decimal places.
                    num = (double)((int)num) / 100.0;
                }
                else
                {
                    // Below 1, digit and padding scale together as one unit. Example: 0.5 with
                    // digit 7 and padding 5 → 0.5*12 + 0.5 = 6.5 → 6 pixels; 6*100/12 + 0.5 = 50.5
                    // → 50 → 0.50.
                    num = (double)((int)((double)((int)(num * (double)(digitWidth + padding) + 0.5)) * 100.0 / (double)(digitWidth + padding) + 0.5)) / 100.0;
                }
                this.SetDefaultRowHeight(num);
            }
        }
        /// <summary>
        /// Marks customHeight and forwards the width to the column collection. Both SetRowHeightRaw
        /// and SetRowHeightPoints end up here.
        /// </summary>
        internal void SetDefaultRowHeight(double width)
        {
            this.customHeight = true;
            this.columns.SetDefaultWidth(width);
        }
        internal bool IsCustomHeight()
        {
            return this.customHeight;
        }
        /// <summary>
        /// Returns points. While bit 1 of outlineFlags is clear, the workbook's standard height is
        /// returned. Once that bit is set, which SetDefaultRowHeightPoints does, the stored value
        /// divided by 20 is returned; after SetDefaultRowHeightPoints(15), for example, the stored
        /// 300 gives 15.0.
        /// </summary>
        public double DefaultRowHeight()
        {
            if (this.IsVisible())
            {
                return this.Workbook().GetStandardHeight();
            }
            if ((this.outlineFlags & 1) != 0)
            {
                return this.defaultRowHeight / 20.0;
            }
            return System.Math.Ceiling((this.defaultRowHeight / 20.0 * (double)this.Workbook().GetDpi() / 72.0)) * 72.0 / (double)this.Workbook().GetDpi();
        }
        /// <summary>
        /// Accepts 0 to 409.5 points and ignores anything else without an error. It stores
        /// points*20 rounded half up (15 → 300, 12.3 → 246), pushes the height to existing rows
        /// through ApplyRowHeight, and sets bit 1 of outlineFlags so DefaultRowHeight reads the
        /// stored value instead of the workbook standard.
        /// </summary>
        public void SetDefaultRowHeightPoints(double points)
        {
            if (points > 409.5 || points < 0.0)
                return;
            this.defaultRowHeight = (int)(points * 20.0 + 0.5);
            this.rows.ApplyRowHeight(this.defaultRowHeight, false);
            // Setting bit 1 also makes IsVisible report false from now on, since both read the
            // same bit.
            this.outlineFlags = unchecked((byte)((int)this.outlineFlags | 1));
        }
        public int DefaultRowHeightPixels()
        {
            // Points to pixels at the workbook's pixels-per-inch, rounded half up: 15 points at 96
            // give 20 pixels.
            return (int)(this.DefaultRowHeight() * (double)this.Workbook().GetPixelsPerInch() / 72.0 + 0.5);
        }
        public void SetDefaultRowHeightFromPixels(int pixels)
        {
            // Inverse conversion in float: 20 pixels at 96 give 15 points, which then pass through
            // SetDefaultRowHeightPoints and its range check.
            this.SetDefaultRowHeightPoints((float)pixels * 72f / (float)this.Workbook().GetPixelsPerInch());
        }
        /// <summary>
        /// Reads a rectangle into a new DataTable whose column types come from columnDefaults. One
        /// DataRow is added per sheet row, even when the row has no record, so the table always has
        /// rowCount rows. Each cell is converted according to its value type and the column type.
        /// Combinations without a branch leave the field at the column default or DBNull. No range
        /// check is made here, unlike ExportDataTableFromRange.
        /// </summary>
        public System.Data.DataTable ExportDataTable(int firstRow, int firstColumn, int rowCount, int columnCount, object[] columnDefaults)
        {
            System.Data.DataTable dataTable = new System.Data.DataTable();
            this.AddExportColumns(dataTable, firstRow, firstColumn, rowCount, columnCount, columnDefaults);
            for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++)
            {
                System.Data.DataRow dataRow = dataTable.NewRow();
                // The row is added before its cells are filled; values set afterward still land in
                // it, and sheet rows with no record remain as empty table rows.
                dataTable.Rows.Add(dataRow);
                // A row with no record returns null here and its DataRow keeps only defaults.
                Row2 row = this.Rows().FindOrInsertRow(rowIndex, true, false);
                if (row != null)
                {
                    for (int column = firstColumn; column < firstColumn + columnCount; column++)
                    {
                        // FindCell returns null for a missing cell, which leaves the field unset.
                        Cell cell = row.FindCell(column);
                        if (cell != null)
                        {
                            switch (cell.GetValueType())
                            {
                                case CellValueType.Boolean:
                                    // Fields are addressed by offset from firstColumn, so sheet
                                    // column firstColumn lands in table column 0.
                                    dataRow[column - firstColumn] = cell.GetBoolValue();
                                    break;
                                case CellValueType.DateTime:
                                    // A date cell is stored as DateTime only when the column is
                                    // typed DateTime; any other column type receives its display
                                    // text.
                                    if (dataTable.Columns[column - firstColumn].DataType == typeof(System.DateTime))
                                    {
                                        dataRow[column - firstColumn] = cell.GetDateTimeValue();
                                    }
                                    else
                                    {
                                        dataRow[column - firstColumn] = cell.GetDisplayText();
                                    }
                                    break;
                                case CellValueType.Number:
                                    // Number cells follow the column's TypeCode: Double, DateTime,
                                    // String (display text, or the double as text when the display
                                    // text is null) or Int32. Any other column type leaves the
                                    // field untouched.
                                    switch (System.Type.GetTypeCode(dataTable.Columns[column - firstColumn].DataType))
                                    {
                                        case System.TypeCode.Double:
                                            dataRow[column - firstColumn] = cell.GetDoubleValue();
                                            break;
                                        case System.TypeCode.DateTime:
                                            dataRow[column - firstColumn] = cell.GetDateTimeValue();
                                            break;
                                        case System.TypeCode.String:
                                            {
                                                string text = cell.GetDisplayText();
                                                if (text == null)
                                                {
                                                    dataRow[column - firstColumn] = cell.GetDoubleValue().ToString();
                                                }
                                                else
                                                {
                                                    dataRow[column - firstColumn] = text;
                                                }
                                                break;
                                            }
                                        case System.TypeCode.Int32:
                                            dataRow[column - firstColumn] = cell.GetIntValue();
                                            break;
                                    }
                                    break;
                                // Formula, string and error cells store display text only when it
                                // is non-empty, so an empty result keeps the column default.
                                case CellValueType.Formula:
                                case CellValueType.String:
                                case CellValueType.Error:
                                    {
                                        string text2 = cell.GetDisplayText();
                                        if (text2 != null && text2 != "")
                                        {
                                            dataRow[column - firstColumn] = text2;
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
            return dataTable;
        }
        /// <summary>
        /// Creates columnCount columns. A non-null entry in columnDefaults fixes both the column
        /// type, as the value's runtime type, and the column's default value. Missing or null
        /// entries give string columns, and an array shorter than columnCount is allowed.
        /// </summary>
        private void AddExportColumns(System.Data.DataTable dataTable, int firstRow, int firstColumn, int rowCount, int columnCount, object[] columnDefaults)
        {
            for (int i = 0; i < columnCount; i++)
            {
                System.Data.DataColumn dataColumn = new System.Data.DataColumn();
                if (columnDefaults.Length > i && columnDefaults[i] != null)
                {
                    dataColumn.DataType = columnDefaults[i].GetType();
                    dataColumn.DefaultValue = columnDefaults[i];
                }
                else
                {
                    dataColumn.DataType = typeof(string);
                }
                dataTable.Columns.Add(dataColumn);
            }
        }
        /// <summary>
        /// Like ExportDataTable, but column types are inferred from the first row of the range
        /// through SetColumnType. When the first row has no record, every column is string. A
        /// column whose first-row cell is missing or of an unmapped kind stays string, DataColumn's
        /// default type. The first row is both the type sample and the first data row.
        /// </summary>
        public System.Data.DataTable ExportDataTableFromRange(int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            // Zero counts throw before the range check, the same guard used by the other rectangle
            // exports.
            if (rowCount == 0 || columnCount == 0)
                throw new ArgumentException("Row or column index cannot be zero.");
            StringHelper.CheckRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
            System.Data.DataTable dataTable = new System.Data.DataTable();
            Row2 row = this.Rows().FindOrInsertRow(firstRow, true, false);
            if (row != null)
            {
                for (int column = firstColumn; column < firstColumn + columnCount; column++)
                {
                    // Each column is added and typed before any row exists, since a column's type
                    // cannot change once it holds data.
                    dataTable.Columns.Add();
                    Cell cell = row.FindCell(column);
                    if (cell != null)
                    {
                        this.SetColumnType(dataTable, column - firstColumn, cell);
                    }
                }
            }
            else
            {
                for (int i = 0; i < columnCount; i++)
                {
                    dataTable.Columns.Add();
                    dataTable.Columns[i].DataType = typeof(string);
                }
            }
            for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++)
            {
                System.Data.DataRow dataRow = dataTable.NewRow();
                dataTable.Rows.Add(dataRow);
                // Rows with no record produce an empty DataRow, because the row was added just
                // before.
                row = this.Rows().FindOrInsertRow(rowIndex, true, false);
                if (row != null)
                {
                    for (int column = firstColumn; column < firstColumn + columnCount; column++)
                    {
                        Cell cell = row.FindCell(column);
                        if (cell != null)
                        {
                            switch (cell.GetValueType())
                            {
                                case CellValueType.Boolean:
                                    dataRow[column - firstColumn] = cell.GetBoolValue();
                                    break;
                                case CellValueType.DateTime:
                                    if (dataTable.Columns[column - firstColumn].DataType == typeof(System.DateTime))
                                    {
                                        dataRow[column - firstColumn] = cell.GetDateTimeValue();
                                    }
                                    else
                                    {
                                        dataRow[column - firstColumn] = cell.GetDisplayText();
                                    }
                                    break;
                                case CellValueType.Number:
                                    // Number cells: Double columns get the double, Int32 columns
                                    // get GetIntValue, String columns get the double's ToString
                                    // (not the display text used by ExportDataTable), and every
                                    // other column type receives GetDateTimeValue.
                                    if (dataTable.Columns[column - firstColumn].DataType == typeof(System.Double))
                                    {
                                        dataRow[column - firstColumn] = cell.GetDoubleValue();
                                    }
                                    else if (dataTable.Columns[column - firstColumn].DataType == typeof(System.Int32))
                                    {
                                        dataRow[column - firstColumn] = cell.GetIntValue();
                                    }
                                    else if (dataTable.Columns[column - firstColumn].DataType == typeof(System.String))
                                    {
                                        dataRow[column - firstColumn] = cell.GetDoubleValue().ToString();
                                    }
                                    else
                                    {
                                        dataRow[column - firstColumn] = cell.GetDateTimeValue();
                                    }
                                    break;
                                case CellValueType.Formula:
                                case CellValueType.String:
                                case CellValueType.Error:
                                    {
                                        // Text-like kinds store their display text only when it is
                                        // non-empty.
                                        string text = cell.GetDisplayText();
                                        if (text != null && text != "")
                                        {
                                            dataRow[column - firstColumn] = text;
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
            return dataTable;
        }
        /// <summary>
        /// With byRows true the work is passed to ExportDataTableWithColumnNames. Otherwise the
        /// range is read transposed: each sheet row becomes a table column. With hasHeaders, the
        /// range's first column supplies the column names and the remaining columns are data. When
        /// firstColumn is 16383 there is no data to its right, so only the named columns are
        /// created.
        /// </summary>
        public System.Data.DataTable ExportDataTableWithHeaders(int firstRow, int firstColumn, int rowCount, int columnCount, bool hasHeaders, bool byRows)
        {
            if (byRows)
                return ExportDataTableWithColumnNames(firstRow, firstColumn, rowCount, columnCount, hasHeaders);
            if (rowCount == 0 || columnCount == 0)
                throw new ArgumentException("Row or column index cannot be zero.");
            StringHelper.CheckRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
            System.Data.DataTable dataTable = new System.Data.DataTable();
            if (hasHeaders)
            {
                // 16383 is the last column index the setters here accept, so no data column exists
                // to its right.
                if (firstColumn == 16383)
                {
                    dataTable = new System.Data.DataTable();
                    for (int i = firstRow; i < firstRow + rowCount; i++)
                    {
                        System.Data.DataColumn dataColumn = dataTable.Columns.Add();
                        Cell cell = FetchCellOrNull(i, firstColumn, false);
                        // The header cell's display text becomes the column name as is; DataTable
                        // rejects duplicate column names with an exception.
                        dataColumn.ColumnName = cell.GetDisplayText();
                    }
                }
                else
                {
                    // FillTransposedTable gets the range shifted one column right and one column
                    // narrower, so only data columns become table rows; its columns are then
                    // renamed in order from the header column.
                    this.FillTransposedTable(dataTable, firstRow, firstColumn + 1, rowCount, columnCount - 1, byRows);
                    int columnIndex = 0;
                    for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++)
                    {
                        // Table column k belongs to sheet row firstRow + k, so the header cell is
                        // read from that same row.
                        System.Data.DataColumn dataColumn = dataTable.Columns[columnIndex];
                        Cell cell = this.FetchCellOrNull(rowIndex, firstColumn, false);
                        dataColumn.ColumnName = cell.GetDisplayText();
                        columnIndex++;
                    }
                }
                return dataTable;
            }
            // Without headers the whole range is read transposed, including its first column.
            this.FillTransposedTable(dataTable, firstRow, firstColumn, rowCount, columnCount, byRows);
            return dataTable;
        }
        /// <summary>
        /// Picks a DataColumn type from a sample cell: Boolean → bool, DateTime → DateTime, Number
        /// → double when the evaluated value is a boxed double and int otherwise, String → string.
        /// An empty cell with a date number format gives DateTime. Other kinds leave the column's
        /// current type. Callers run this while the table still has no rows, because a type change
        /// is refused once data exists.
        /// </summary>
        private void SetColumnType(System.Data.DataTable dataTable, int columnIndex, Cell cell)
        {
            // The style context is needed only for the empty-cell case, to ask whether its number
            // format is a date format.
            CellFormat5 format = cell.GetStyleContext();
            switch (cell.GetValueType())
            {
                case CellValueType.Boolean:
                    dataTable.Columns[columnIndex].DataType = typeof(bool);
                    return;
                case CellValueType.DateTime:
                    dataTable.Columns[columnIndex].DataType = typeof(System.DateTime);
                    return;
                case CellValueType.Null:
                    if (format.IsDateFormat())
                    {
                        dataTable.Columns[columnIndex].DataType = typeof(System.DateTime);
                        return;
                    }
                    break;
                case CellValueType.Number:
                    {
                        // The evaluated value's runtime type decides between double and int, so a
                        // number stored as double yields a double column even when the value is
                        // whole.
                        if (cell.GetEvaluatedValue() is double)
                        {
                            dataTable.Columns[columnIndex].DataType = typeof(double);
                            return;
                        }
                        dataTable.Columns[columnIndex].DataType = typeof(int);
                        return;
                    }
                case CellValueType.String:
                    dataTable.Columns[columnIndex].DataType = typeof(string);
                    return;
            }
        }
        /// <summary>
        /// Same value-type to column-type mapping as the export loops, factored out for
        /// FillTransposedTable. A Null cell writes nothing, leaving DBNull or the default.
        /// </summary>
        private void SetRowValue(System.Data.DataTable dataTable, System.Data.DataRow dataRow, int columnIndex, Cell cell)
        {
            switch (cell.GetValueType())
            {
                case CellValueType.Boolean:
                    dataRow[columnIndex] = cell.GetBoolValue();
                    return;
                case CellValueType.DateTime:
                    if (dataTable.Columns[columnIndex].DataType == typeof(System.DateTime))
                    {
                        dataRow[columnIndex] = cell.GetDateTimeValue();
                        return;
                    }
                    dataRow[columnIndex] = cell.GetDisplayText();
                    return;
                case CellValueType.Null:
                    return;
                case CellValueType.Number:
                    if (dataTable.Columns[columnIndex].DataType == typeof(double))
                    {
                        dataRow[columnIndex] = cell.GetDoubleValue();
                        return;
                    }
                    if (dataTable.Columns[columnIndex].DataType == typeof(int))
                    {
                        dataRow[columnIndex] = cell.GetIntValue();
                        return;
                    }
                    // A String column receives the double's ToString rather than the display text.
                    if (dataTable.Columns[columnIndex].DataType == typeof(string))
                    {
                        dataRow[columnIndex] = cell.GetDoubleValue().ToString();
                        return;
                    }
                    dataRow[columnIndex] = cell.GetDateTimeValue();
                    return;
                case CellValueType.Formula:
                case CellValueType.String:
                case CellValueType.Error:
                    {
                        string text = cell.GetDisplayText();
                        if (text != null && text != "")
                        {
                            dataRow[columnIndex] = text;
                            return;
                        }
                        return;
                    }
            }
        }
        /// <summary>
        /// With byRows true it only creates columnCount columns typed from the header row and adds
        /// no rows. Otherwise it builds one table column per sheet row and one DataRow per sheet
        /// column, so sheet cell (r, c) lands in table row c - firstColumn, column r - firstRow.
        /// </summary>
        private void FillTransposedTable(System.Data.DataTable dataTable, int firstRow, int firstColumn, int rowCount, int columnCount, bool byRows)
        {
            if (byRows)
            {
                Row2 headerRow = this.Rows().FindOrInsertRow(firstRow, true, false);
                for (int column = firstColumn; column < firstColumn + columnCount; column++)
                {
                    dataTable.Columns.Add();
                    if (headerRow != null)
                    {
                        // Every column here is typed from the header-row cell at firstColumn, so
                        // all of them take that single cell's type.
                        Cell cell = headerRow.FindCell(firstColumn);
                        if (cell != null)
                        {
                            this.SetColumnType(dataTable, column - firstColumn, cell);
                        }
                    }
                }
                // The byRows branch ends here without adding any rows.
                return;
            }
            // Transposed layout: one table column per sheet row. Its type is sampled at
            // firstColumn of that row.
            for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++)
            {
                dataTable.Columns.Add();
                Row2 row = this.Rows().FindOrInsertRow(rowIndex, true, false);
                if (row != null)
                {
                    Cell cell = row.FindCell(firstColumn);
                    if (cell != null)
                    {
                        this.SetColumnType(dataTable, rowIndex - firstRow, cell);
                    }
                }
            }
            for (int column = firstColumn; column < firstColumn + columnCount; column++)
            {
                System.Data.DataRow dataRow = dataTable.NewRow();
                for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++)
                {
                    // Cells are looked up with findOnly true straight from rows, so missing cells
                    // are skipped and their fields stay DBNull.
                    Cell cell = this.rows.GetOrCreateCell(rowIndex, column, true, false, false);
                    if (cell != null)
                    {
                        // The table column index is the sheet row offset, which is the
                        // transposition step.
                        this.SetRowValue(dataTable, dataRow, rowIndex - firstRow, cell);
                    }
                }
                // Unlike the other exports, each DataRow is added only after it is filled.
                dataTable.Rows.Add(dataRow);
            }
        }
        /// <summary>
        /// Fills a caller-supplied DataTable using the table's own column count and types, and
        /// converts strictly: a value that doesn't fit its column throws FormulaException with
        /// InvalidData naming the cell. With hasHeaders the first sheet row renames the columns and
        /// data starts one row lower, still reading rowCount rows. Rows with no record add no
        /// DataRow.
        /// </summary>
        public void ExportIntoTable(System.Data.DataTable dataTable, int firstRow, int firstColumn, int rowCount, bool hasHeaders)
        {
            int columnCount = dataTable.Columns.Count;
            // The column count comes from the table, so a table without columns is rejected
            // together with a zero rowCount.
            if (rowCount == 0 || columnCount == 0)
                throw new ArgumentException("Row or column index cannot be zero.");
            // The checked rectangle uses the original firstRow; with headers the last data row
            // read is one past it.
            StringHelper.CheckRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
            if (hasHeaders)
            {
                for (int i = 0; i < columnCount; i++)
                {
                    System.Data.DataColumn dataColumn = dataTable.Columns[i];
                    Cell cell = this.FetchCellOrNull(firstRow, i + firstColumn, false);
                    // FetchCellOrNull is used for headers, so an empty header cell still yields a
                    // cell whose display text becomes the name.
                    dataColumn.ColumnName = cell.GetDisplayText();
                }
                // Data starts below the header, and the loop still reads rowCount rows.
                firstRow++;
            }
            Row2 row = null;
            for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++)
            {
                System.Data.DataRow dataRow = dataTable.NewRow();
                row = this.Rows().FindOrInsertRow(rowIndex, true, false);
                if (row != null)
                {
                    for (int column = firstColumn; column < firstColumn + columnCount; column++)
                    {
                        Cell cell = row.FindCell(column);
                        if (cell != null)
                        {
                            if (cell.GetValueType() == CellValueType.Null)
                            {
                                // An empty cell matters only when the column forbids DBNull and is
                                // not itself DBNull-typed; cells with no record skip this check
                                // entirely.
                                if (!dataTable.Columns[column - firstColumn].AllowDBNull && System.Type.GetTypeCode(dataTable.Columns[column - firstColumn].DataType) != System.TypeCode.DBNull)
                                {
                                    throw new FormulaException(ErrorCode2.InvalidData, "The value of the cell " + cell.GetAddress() + " should not be null");
                                }
                            }
                            else
                            {
                                switch (System.Type.GetTypeCode(dataTable.Columns[column - firstColumn].DataType))
                                {
                                    case System.TypeCode.Boolean:
                                        // Boolean columns accept only Boolean cells; any other
                                        // kind throws.
                                        if (cell.GetValueType() != CellValueType.Boolean)
                                        {
                                            throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Boolean.");
                                        }
                                        dataRow[column - firstColumn] = cell.GetBoolValue();
                                        break;
                                    // Char columns accept only one-character strings; anything
                                    // else is skipped without an error and the field keeps its
                                    // default.
                                    case System.TypeCode.Char:
                                        if (cell.GetValueType() == CellValueType.String)
                                        {
                                            string text = cell.GetDisplayText();
                                            if (text.Length == 1)
                                            {
                                                dataRow[column - firstColumn] = text[0];
                                            }
                                        }
                                        break;
                                    case System.TypeCode.Int16:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            // Integer targets accept date and number cells, both
                                            // read through GetDoubleValue; text or Boolean cells
                                            // throw.
                                            if (valueType == CellValueType.DateTime || valueType == CellValueType.Number)
                                            {
                                                double value = cell.GetDoubleValue();
                                                // Whole numbers in short range only: 3.0 passes, 3.5
                                                // fails because (short)3.5 is 3, and 40000 fails the
                                                // bounds test; both failures throw.
                                                if (value <= 32767.0 && value >= -32768.0 && value == (int)((short)value))
                                                {
                                                    dataRow[column - firstColumn] = (short)value;
                                                }
                                                else
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Short.");
                                                }
                                            }
                                            else
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Short.");
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Int32:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType == CellValueType.DateTime || valueType == CellValueType.Number)
                                            {
                                                double value = cell.GetDoubleValue();
                                                // The same whole-number test for Int32: 2147483647.0
                                                // passes, 2147483648.0 fails the upper bound.
                                                if (value <= 2.147483647E+09 && value >= -2.147483648E+09 && value == (double)((int)value))
                                                {
                                                    dataRow[column - firstColumn] = (int)value;
                                                }
                                                else
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Int.");
                                                }
                                            }
                                            else
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Int.");
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Int64:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType == CellValueType.DateTime || valueType == CellValueType.Number)
                                            {
                                                double value = cell.GetDoubleValue();
                                                // The same whole-number test for Int64, against the
                                                // Int64 range expressed as doubles.
                                                if (value <= 9.223372036854776E+18 && value >= -9.223372036854776E+18 && value == (double)((long)value))
                                                {
                                                    dataRow[column - firstColumn] = (long)value;
                                                }
                                                else
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Long.");
                                                }
                                            }
                                            else
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Long.");
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Double:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            // Double columns take the double as is, with no range
                                            // or wholeness test.
                                            if (valueType == CellValueType.DateTime || valueType == CellValueType.Number)
                                            {
                                                dataRow[column - firstColumn] = cell.GetDoubleValue();
                                            }
                                            else
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Double.");
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Decimal:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType == CellValueType.DateTime || valueType == CellValueType.Number)
                                            {
                                                double value = cell.GetDoubleValue();
                                                // Decimal only checks the magnitude against
                                                // decimal's range, not wholeness; the cast keeps
                                                // fractions.
                                                if (value <= 7.922816251426434E+28 && value >= -7.922816251426434E+28)
                                                {
                                                    dataRow[column - firstColumn] = (decimal)value;
                                                }
                                                else
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data should be less than decimal.MaxValue and greater than decimal.MinValue.");
                                                }
                                            }
                                            else
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Double.");
                                            }
                                            break;
                                        }
                                    case System.TypeCode.DateTime:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            // DateTime columns accept date and number cells and
                                            // convert both through GetDateTimeValue.
                                            if (valueType == CellValueType.DateTime || valueType == CellValueType.Number)
                                            {
                                                dataRow[column - firstColumn] = cell.GetDateTimeValue();
                                            }
                                            else
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Double.");
                                            }
                                            break;
                                        }
                                    case System.TypeCode.String:
                                        // String columns accept any non-empty kind and store its
                                        // display text, so they never throw.
                                        dataRow[column - firstColumn] = cell.GetDisplayText();
                                        break;
                                }
                            }
                        }
                    }
                    // The row is added only after all its fields are set, so a throw leaves no
                    // partly filled row in the table.
                    dataTable.Rows.Add(dataRow);
                }
            }
        }
        /// <summary>
        /// With hasHeaders, the first row names the columns and the rest is read through
        /// ExportDataTableFromRange. A one-row range, or one starting at row 1048575, yields named
        /// columns and no rows. Without headers this is ExportDataTableFromRange unchanged.
        /// </summary>
        public System.Data.DataTable ExportDataTableWithColumnNames(int firstRow, int firstColumn, int rowCount, int columnCount, bool hasHeaders)
        {
            if (rowCount == 0 || columnCount == 0)
                throw new ArgumentException("Row or column index cannot be zero.");
            StringHelper.CheckRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
            Row2 row = null;
            if (hasHeaders)
            {
                // No data row exists below a header on the last row or in a one-row range, so only
                // the header is read.
                if (firstRow == 1048575 || rowCount == 1)
                {
                    System.Data.DataTable dataTable = new System.Data.DataTable();
                    row = this.Rows().FindOrInsertRow(firstRow, true, false);
                    for (int column = firstColumn; column < firstColumn + columnCount; column++)
                    {
                        System.Data.DataColumn dataColumn = dataTable.Columns.Add();
                        if (row != null)
                        {
                            Cell cell = row.FindCell(column);
                            if (cell != null)
                            {
                                // Only header cells that exist give names; missing ones keep
                                // DataTable's default names (Column1, Column2, …).
                                dataColumn.ColumnName = cell.GetDisplayText();
                            }
                        }
                    }
                    return dataTable;
                }
                // Types are therefore sampled from the first data row, one below the header.
                System.Data.DataTable table = this.ExportDataTableFromRange(firstRow + 1, firstColumn, rowCount - 1, columnCount);
                int columnIndex = 0;
                row = this.Rows().FindOrInsertRow(firstRow, true, false);
                for (int i = firstColumn; i < firstColumn + columnCount; i++)
                {
                    System.Data.DataColumn dataColumn = table.Columns[columnIndex];
                    // columnIndex advances only while the header row exists; without a header row
                    // nothing is renamed.
                    if (row != null)
                    {
                        Cell cell = row.FindCell(i);
                        if (cell != null)
                        {
                            dataColumn.ColumnName = cell.GetDisplayText();
                        }
                        columnIndex++;
                    }
                }
                return table;
            }
            return this.ExportDataTableFromRange(firstRow, firstColumn, rowCount, columnCount);
        }
        /// <summary>
        /// Same strict conversion as ExportIntoTable, but sheet columns are picked by
        /// columnIndexes: table column i receives sheet column columnIndexes[i]. The table must
        /// already have at least columnIndexes.Length columns, since they are addressed by
        /// position.
        /// </summary>
        public void ImportRowsFromColumns(System.Data.DataTable dataTable, int firstRow, int[] columnIndexes, int rowCount, bool hasHeaders)
        {
            // Only the counts are checked; the listed column indexes are not range-checked here.
            if (rowCount == 0 || dataTable.Columns.Count == 0)
                throw new ArgumentException("Row or column index cannot be zero.");
            Row2 row = null;
            int column;
            if (hasHeaders)
            {
                row = this.Rows().FindOrInsertRow(firstRow, true, false);
                if (row != null)
                {
                    for (int i = 0; i < columnIndexes.Length; i++)
                    {
                        System.Data.DataColumn dataColumn = dataTable.Columns[i];
                        Cell cell = row.FindCell(columnIndexes[i]);
                        if (cell != null)
                        {
                            dataColumn.ColumnName = cell.GetDisplayText();
                        }
                    }
                }
                // Data starts below the header row, still reading rowCount rows.
                firstRow++;
            }
            column = 0;
            for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++)
            {
                System.Data.DataRow dataRow = dataTable.NewRow();
                row = this.Rows().FindOrInsertRow(rowIndex, true, false);
                if (row != null)
                {
                    for (int index = 0; index < columnIndexes.Length; index++)
                    {
                        // column holds the sheet index while index addresses the table column, so
                        // the two can differ.
                        column = columnIndexes[index];
                        Cell cell = row.FindCell(column);
                        if (cell != null)
                        {
                            if (cell.GetValueType() == CellValueType.Null)
                            {
                                // Null checks and conversions address the table column by index,
                                // matching columnIndexes order.
                                if (!dataTable.Columns[index].AllowDBNull && System.Type.GetTypeCode(dataTable.Columns[index].DataType) != System.TypeCode.DBNull)
                                {
                                    throw new FormulaException(ErrorCode2.InvalidData, "The value of the cell " + cell.GetAddress() + " should not be null");
                                }
                            }
                            else
                            {
                                switch (System.Type.GetTypeCode(dataTable.Columns[index].DataType))
                                {
                                    case System.TypeCode.Boolean:
                                        if (cell.GetValueType() != CellValueType.Boolean)
                                        {
                                            throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Boolean.");
                                        }
                                        dataRow[index] = cell.GetBoolValue();
                                        break;
                                    case System.TypeCode.Char:
                                        if (cell.GetValueType() == CellValueType.String)
                                        {
                                            string text = cell.GetDisplayText();
                                            if (text.Length == 1)
                                            {
                                                dataRow[index] = text[0];
                                            }
                                        }
                                        break;
                                    case System.TypeCode.Int16:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType == CellValueType.DateTime || valueType == CellValueType.Number)
                                            {
                                                double value = cell.GetDoubleValue();
                                                // Whole numbers in short range only, the same test
                                                // as in ExportIntoTable.
                                                if (value <= 32767.0 && value >= -32768.0 && value == (double)((int)((short)value)))
                                                {
                                                    dataRow[index] = (short)value;
                                                }
                                                else
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Short.");
                                                }
                                            }
                                            else
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Short.");
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Int32:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType == CellValueType.DateTime || valueType == CellValueType.Number)
                                            {
                                                double value = cell.GetDoubleValue();
                                                if (value <= 2.147483647E+09 && value >= -2.147483648E+09 && value == (double)((int)value))
                                                {
                                                    dataRow[index] = (int)value;
                                                }
                                                else
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Int.");
                                                }
                                            }
                                            else
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Int.");
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Int64:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType == CellValueType.DateTime || valueType == CellValueType.Number)
                                            {
                                                double value = cell.GetDoubleValue();
                                                if (value <= 9.223372036854776E+18 && value >= -9.223372036854776E+18 && value == (double)((long)value))
                                                {
                                                    dataRow[index] = (long)value;
                                                }
                                                else
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Long.");
                                                }
                                            }
                                            else
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Long.");
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Double:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType == CellValueType.DateTime || valueType == CellValueType.Number)
                                            {
                                                dataRow[index] = cell.GetDoubleValue();
                                            }
                                            else
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Double.");
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Decimal:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType == CellValueType.DateTime || valueType == CellValueType.Number)
                                            {
                                                double value = cell.GetDoubleValue();
                                                // Decimal keeps fractions and only bounds the
                                                // magnitude.
                                                if (value <= 7.922816251426434E+28 && value >= -7.922816251426434E+28)
                                                {
                                                    dataRow[index] = (decimal)value;
                                                }
                                                else
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data should be less than decimal.MaxValue and greater than decimal.MinValue.");
                                                }
                                            }
                                            else
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Double.");
                                            }
                                            break;
                                        }
                                    case System.TypeCode.DateTime:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType == CellValueType.DateTime || valueType == CellValueType.Number)
                                            {
                                                dataRow[index] = cell.GetDateTimeValue();
                                            }
                                            else
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Double.");
                                            }
                                            break;
                                        }
                                    case System.TypeCode.String:
                                        dataRow[index] = cell.GetDisplayText();
                                        break;
                                }
                            }
                        }
                    }
                    // Rows with no record add no DataRow, so the table may have fewer rows than
                    // rowCount.
                    dataTable.Rows.Add(dataRow);
                }
            }
        }
        /// <summary>
        /// Same as ExportIntoTable, plus ignoreErrors. When true, a value that does not fit is
        /// skipped and its field keeps the column default instead of throwing, and the null-cell
        /// check is relaxed the same way. Char and String columns behave the same in both modes.
        /// </summary>
        public void ImportDataTable(System.Data.DataTable dataTable, int firstRow, int firstColumn, int rowCount, bool hasHeaders, bool ignoreErrors)
        {
            int columnCount = dataTable.Columns.Count;
            if (rowCount == 0 || columnCount == 0)
                throw new ArgumentException("Row or column index cannot be zero.");
            StringHelper.CheckRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
            // strict is the inverse flag, and every throw below is gated on it.
            bool strict = !ignoreErrors;
            Row2 row = null;
            if (hasHeaders)
            {
                // Headers are read only from existing cells of the header row; missing ones keep
                // the default names.
                row = this.Rows().FindOrInsertRow(firstRow, true, false);
                if (row != null)
                {
                    for (int i = 0; i < columnCount; i++)
                    {
                        System.Data.DataColumn dataColumn = dataTable.Columns[i];
                        Cell cell = row.FindCell(i + firstColumn);
                        if (cell != null)
                        {
                            dataColumn.ColumnName = cell.GetDisplayText();
                        }
                    }
                }
                firstRow++;
            }
            for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++)
            {
                System.Data.DataRow dataRow = dataTable.NewRow();
                row = this.Rows().FindOrInsertRow(rowIndex, true, false);
                if (row != null)
                {
                    for (int column = firstColumn; column < firstColumn + columnCount; column++)
                    {
                        Cell cell = row.FindCell(column);
                        if (cell != null)
                        {
                            if (cell.GetValueType() == CellValueType.Null)
                            {
                                // In lenient mode an empty cell in a non-nullable column is left
                                // at its default rather than rejected.
                                if (!dataTable.Columns[column - firstColumn].AllowDBNull && System.Type.GetTypeCode(dataTable.Columns[column - firstColumn].DataType) != System.TypeCode.DBNull && strict)
                                {
                                    throw new FormulaException(ErrorCode2.InvalidData, "The value of the cell " + cell.GetAddress() + " should not be null");
                                }
                            }
                            else
                            {
                                switch (System.Type.GetTypeCode(dataTable.Columns[column - firstColumn].DataType))
                                {
                                    case System.TypeCode.Boolean:
                                        // A non-Boolean cell in a Boolean column is skipped in
                                        // lenient mode, so the field keeps its default.
                                        if (cell.GetValueType() != CellValueType.Boolean)
                                        {
                                            if (strict)
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Boolean.");
                                            }
                                        }
                                        else
                                        {
                                            dataRow[column - firstColumn] = cell.GetBoolValue();
                                        }
                                        break;
                                    case System.TypeCode.Char:
                                        if (cell.GetValueType() == CellValueType.String)
                                        {
                                            string text = cell.GetDisplayText();
                                            if (text.Length == 1)
                                            {
                                                dataRow[column - firstColumn] = text[0];
                                            }
                                        }
                                        break;
                                    case System.TypeCode.Int16:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType != CellValueType.DateTime && valueType != CellValueType.Number)
                                            {
                                                if (strict)
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Short.");
                                                }
                                            }
                                            else
                                            {
                                                double value = cell.GetDoubleValue();
                                                // Out-of-range or fractional values are skipped in
                                                // lenient mode rather than clamped or rounded.
                                                if (value <= 32767.0 && value >= -32768.0 && value == (double)((int)((short)value)))
                                                {
                                                    dataRow[column - firstColumn] = (short)value;
                                                }
                                                else
                                                {
                                                    if (strict)
                                                    {
                                                        throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Short.");
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Int32:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType != CellValueType.DateTime && valueType != CellValueType.Number)
                                            {
                                                if (strict)
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Int.");
                                                }
                                            }
                                            else
                                            {
                                                double value = cell.GetDoubleValue();
                                                if (value <= 2.147483647E+09 && value >= -2.147483648E+09 && value == (double)((int)value))
                                                {
                                                    dataRow[column - firstColumn] = (int)value;
                                                }
                                                else
                                                {
                                                    if (strict)
                                                    {
                                                        throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Int.");
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Int64:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType != CellValueType.DateTime && valueType != CellValueType.Number)
                                            {
                                                if (strict)
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Long.");
                                                }
                                            }
                                            else
                                            {
                                                double value = cell.GetDoubleValue();
                                                if (value <= 9.223372036854776E+18 && value >= -9.223372036854776E+18 && value == (double)((long)value))
                                                {
                                                    dataRow[column - firstColumn] = (long)value;
                                                }
                                                else
                                                {
                                                    if (strict)
                                                    {
                                                        throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Long.");
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Double:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType != CellValueType.DateTime && valueType != CellValueType.Number)
                                            {
                                                if (strict)
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Double.");
                                                }
                                            }
                                            else
                                            {
                                                dataRow[column - firstColumn] = cell.GetDoubleValue();
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Decimal:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType != CellValueType.DateTime && valueType != CellValueType.Number)
                                            {
                                                if (strict)
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Double.");
                                                }
                                            }
                                            else
                                            {
                                                double value = cell.GetDoubleValue();
                                                if (value <= 7.922816251426434E+28 && value >= -7.922816251426434E+28)
                                                {
                                                    dataRow[column - firstColumn] = (decimal)value;
                                                }
                                                else
                                                {
                                                    if (strict)
                                                    {
                                                        throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data should be less than decimal.MaxValue and greater than decimal.MinValue.");
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    case System.TypeCode.DateTime:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType != CellValueType.DateTime && valueType != CellValueType.Number)
                                            {
                                                if (strict)
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Double.");
                                                }
                                            }
                                            else
                                            {
                                                dataRow[column - firstColumn] = cell.GetDateTimeValue();
                                            }
                                            break;
                                        }
                                    case System.TypeCode.String:
                                        dataRow[column - firstColumn] = cell.GetDisplayText();
                                        break;
                                }
                            }
                        }
                    }
                    // Only rows with a record are added, as in ExportIntoTable.
                    dataTable.Rows.Add(dataRow);
                }
            }
        }
        /// <summary>
        /// Lenient counterpart of ImportRowsFromColumns: columnIndexes picks the sheet columns, and
        /// ignoreErrors turns conversion failures into skipped fields.
        /// </summary>
        public void ImportDataTableByColumns(System.Data.DataTable dataTable, int firstRow, int[] columnIndexes, int rowCount, bool hasHeaders, bool ignoreErrors)
        {
            if (rowCount == 0 || dataTable.Columns.Count == 0)
                throw new ArgumentException("Row number or column number cannot be zero");
            // strict gates every throw below; with ignoreErrors true, bad values leave their
            // fields at the column default.
            bool strict = !ignoreErrors;
            Row2 row = null;
            if (hasHeaders)
            {
                row = this.Rows().FindOrInsertRow(firstRow, true, false);
                if (row != null)
                {
                    for (int i = 0; i < columnIndexes.Length; i++)
                    {
                        System.Data.DataColumn dataColumn = dataTable.Columns[i];
                        Cell cell = row.FindCell(columnIndexes[i]);
                        if (cell != null)
                        {
                            dataColumn.ColumnName = cell.GetDisplayText();
                        }
                    }
                }
                firstRow++;
            }
            int column = 0;
            for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++)
            {
                System.Data.DataRow dataRow = dataTable.NewRow();
                row = this.Rows().FindOrInsertRow(rowIndex, true, false);
                if (row != null)
                {
                    for (int index = 0; index < columnIndexes.Length; index++)
                    {
                        // Table column index and sheet column are tracked separately, so
                        // columnIndexes may list columns in any order.
                        column = columnIndexes[index];
                        Cell cell = row.FindCell(column);
                        if (cell != null)
                        {
                            if (cell.GetValueType() == CellValueType.Null)
                            {
                                if (!dataTable.Columns[index].AllowDBNull && System.Type.GetTypeCode(dataTable.Columns[index].DataType) != System.TypeCode.DBNull && strict)
                                {
                                    throw new FormulaException(ErrorCode2.InvalidData, "The value of the cell " + cell.GetAddress() + " should not be null");
                                }
                            }
                            else
                            {
                                switch (System.Type.GetTypeCode(dataTable.Columns[index].DataType))
                                {
                                    case System.TypeCode.Boolean:
                                        if (cell.GetValueType() != CellValueType.Boolean)
                                        {
                                            if (strict)
                                            {
                                                throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Boolean.");
                                            }
                                        }
                                        else
                                        {
                                            dataRow[index] = cell.GetBoolValue();
                                        }
                                        break;
                                    case System.TypeCode.Char:
                                        if (cell.GetValueType() == CellValueType.String)
                                        {
                                            string text = cell.GetDisplayText();
                                            if (text.Length == 1)
                                            {
                                                dataRow[index] = text[0];
                                            }
                                        }
                                        break;
                                    case System.TypeCode.Int16:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType != CellValueType.DateTime && valueType != CellValueType.Number)
                                            {
                                                if (strict)
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Short.");
                                                }
                                            }
                                            else
                                            {
                                                double value = cell.GetDoubleValue();
                                                if (value <= 32767.0 && value >= -32768.0 && value == (double)((int)((short)value)))
                                                {
                                                    dataRow[index] = (short)value;
                                                }
                                                else
                                                {
                                                    if (strict)
                                                    {
                                                        throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Short.");
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Int32:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType != CellValueType.DateTime && valueType != CellValueType.Number)
                                            {
                                                if (strict)
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Int.");
                                                }
                                            }
                                            else
                                            {
                                                double value = cell.GetDoubleValue();
                                                if (value <= 2.147483647E+09 && value >= -2.147483648E+09 && value == (double)((int)value))
                                                {
                                                    dataRow[index] = (int)value;
                                                }
                                                else
                                                {
                                                    if (strict)
                                                    {
                                                        throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Int.");
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Int64:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType != CellValueType.DateTime && valueType != CellValueType.Number)
                                            {
                                                if (strict)
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Long.");
                                                }
                                            }
                                            else
                                            {
                                                double value = cell.GetDoubleValue();
                                                if (value <= 9.223372036854776E+18 && value >= -9.223372036854776E+18 && value == (double)((long)value))
                                                {
                                                    dataRow[index] = (long)value;
                                                }
                                                else
                                                {
                                                    if (strict)
                                                    {
                                                        throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Long.");
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Double:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType != CellValueType.DateTime && valueType != CellValueType.Number)
                                            {
                                                if (strict)
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Double.");
                                                }
                                            }
                                            else
                                            {
                                                dataRow[index] = cell.GetDoubleValue();
                                            }
                                            break;
                                        }
                                    case System.TypeCode.Decimal:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType != CellValueType.DateTime && valueType != CellValueType.Number)
                                            {
                                                if (strict)
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Double.");
                                                }
                                            }
                                            else
                                            {
                                                double value = cell.GetDoubleValue();
                                                if (value <= 7.922816251426434E+28 && value >= -7.922816251426434E+28)
                                                {
                                                    dataRow[index] = (decimal)value;
                                                }
                                                else
                                                {
                                                    if (strict)
                                                    {
                                                        throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data should be less than decimal.MaxValue and greater than decimal.MinValue.");
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    case System.TypeCode.DateTime:
                                        {
                                            CellValueType valueType = cell.GetValueType();
                                            if (valueType != CellValueType.DateTime && valueType != CellValueType.Number)
                                            {
                                                if (strict)
                                                {
                                                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid data of " + cell.GetAddress() + ",the data type should be Double.");
                                                }
                                            }
                                            else
                                            {
                                                dataRow[index] = cell.GetDateTimeValue();
                                            }
                                            break;
                                        }
                                    case System.TypeCode.String:
                                        dataRow[index] = cell.GetDisplayText();
                                        break;
                                }
                            }
                        }
                    }
                    // Rows with no record produce no DataRow.
                    dataTable.Rows.Add(dataRow);
                }
            }
        }
        /// <summary>
        /// Reads a rectangle as text. Every column is typed string, each existing cell stores its
        /// display text (empty ones included), and every sheet row yields a DataRow even without a
        /// record.
        /// </summary>
        public System.Data.DataTable ExportStringTable(int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            if (rowCount == 0 || columnCount == 0)
                throw new ArgumentException("Row or column index cannot be zero.");
            StringHelper.CheckRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
            System.Data.DataTable dataTable = new System.Data.DataTable();
            for (int i = firstColumn; i < firstColumn + columnCount; i++)
            {
                dataTable.Columns.Add();
                // Columns are typed before any row is added.
                dataTable.Columns[i - firstColumn].DataType = typeof(string);
            }
            Row2 row = null;
            for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++)
            {
                System.Data.DataRow dataRow = dataTable.NewRow();
                dataTable.Rows.Add(dataRow);
                row = this.Rows().FindOrInsertRow(rowIndex, true, false);
                if (row != null)
                {
                    for (int column = firstColumn; column < firstColumn + columnCount; column++)
                    {
                        Cell cell = row.FindCell(column);
                        if (cell != null)
                        {
                            dataRow[column - firstColumn] = cell.GetDisplayText();
                        }
                    }
                }
            }
            return dataTable;
        }
        /// <summary>
        /// Header names come from cells whose internal kind is String; other header cells leave
        /// DataTable's default names (Column1, Column2, …). A header on row 1048575 returns named
        /// columns and no rows.
        /// </summary>
        public System.Data.DataTable ExportStringTableWithHeaders(int firstRow, int firstColumn, int rowCount, int columnCount, bool hasHeaders)
        {
            if (rowCount == 0 || columnCount == 0)
                throw new ArgumentException("Row or column index cannot be zero.");
            StringHelper.CheckRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
            if (hasHeaders)
            {
                if (firstRow == 1048575)
                {
                    System.Data.DataTable dataTable = new System.Data.DataTable();
                    for (int i = firstColumn; i < firstColumn + columnCount; i++)
                    {
                        System.Data.DataColumn dataColumn = dataTable.Columns.Add();
                        // FetchCellOrNull is used with findOnly false, so the header cell is read
                        // even when the sheet holds nothing there.
                        Cell cell = FetchCellOrNull(firstRow, i, false);
                        if (cell.GetValueKindInternal() == CellKind.String)
                        {
                            dataColumn.ColumnName = cell.GetDisplayText();
                        }
                    }
                    return dataTable;
                }
                System.Data.DataTable table;
                // A one-row range has no data rows, so the string columns are built here because
                // ExportStringTable rejects a zero row count.
                if (rowCount > 1)
                {
                    table = this.ExportStringTable(firstRow + 1, firstColumn, rowCount - 1, columnCount);
                }
                else
                {
                    table = new System.Data.DataTable();
                    for (int j = firstColumn; j < firstColumn + columnCount; j++)
                    {
                        table.Columns.Add();
                        table.Columns[j - firstColumn].DataType = typeof(string);
                    }
                }
                int columnIndex = 0;
                for (int k = firstColumn; k < firstColumn + columnCount; k++)
                {
                    System.Data.DataColumn dataColumn = table.Columns[columnIndex];
                    Cell cell = this.FetchCellOrNull(firstRow, k, false);
                    if (cell.GetValueKindInternal() == CellKind.String)
                    {
                        dataColumn.ColumnName = cell.GetDisplayText();
                    }
                    columnIndex++;
                }
                return table;
            }
            return this.ExportStringTable(firstRow, firstColumn, rowCount, columnCount);
        }
        public int ImportFromSource(INameIndexedList source, int firstRow, int firstColumn, ImportOptions options)
        {
            // Import entry points wrap each source kind in an adapter and return
            // DataImporter.Import's result.
            return DataImporter.Import(source, this, firstRow, firstColumn, options);
        }
        public int ImportFromDataTable(System.Data.DataTable dataTable, int firstRow, int firstColumn, ImportOptions options)
        {
            return DataImporter.Import(new DataTableSource(dataTable), this, firstRow, firstColumn, options);
        }
        public int ImportFromDataView(System.Data.DataView dataView, int firstRow, int firstColumn, ImportOptions options)
        {
            return DataImporter.Import(new DataViewSource(dataView), this, firstRow, firstColumn, options);
        }
        public int ImportFromDataReader(System.Data.IDataReader reader, int firstRow, int firstColumn, ImportOptions options)
        {
            // -1 is passed unchanged to DataReaderSource's second parameter.
            return DataImporter.Import(new DataReaderSource(reader, -1), this, firstRow, firstColumn, options);
        }
        public int ImportDataTableAt(System.Data.DataTable dataTable, bool hasHeaders, string cellName)
        {
            int row;
            int column;
            DateConverter.ParseCellName(cellName, out row, out column);
            // Resolves the name to row and column, then imports the whole table with insertRows
            // true through ImportDataTableSimple.
            return this.ImportDataTableSimple(dataTable, hasHeaders, row, column);
        }
        public int ImportDataTableWithOptions(System.Data.DataTable dataTable, bool hasHeaders, int firstRow, int firstColumn, bool insertRows, bool parseText)
        {
            // Whole-table import with no date format, passing insertRows and parseText through to
            // ImportTable.
            return ImportTable(dataTable, hasHeaders, firstRow, firstColumn, dataTable.Rows.Count, dataTable.Columns.Count, insertRows, null, parseText);
        }
        public int ImportDataTableSimple(System.Data.DataTable dataTable, bool hasHeaders, int firstRow, int firstColumn)
        {
            return this.ImportTableRange(dataTable, hasHeaders, firstRow, firstColumn, dataTable.Rows.Count, dataTable.Columns.Count, true);
        }
        public int ImportDataTableInsert(System.Data.DataTable dataTable, bool hasHeaders, int firstRow, int firstColumn, bool insertRows)
        {
            return this.ImportTableRange(dataTable, hasHeaders, firstRow, firstColumn, dataTable.Rows.Count, dataTable.Columns.Count, insertRows);
        }
        public int ImportDataTableRange(System.Data.DataTable dataTable, bool hasHeaders, int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            return this.ImportTableRange(dataTable, hasHeaders, firstRow, firstColumn, rowCount, columnCount, true);
        }
        /// <summary>
        /// Streams an IDataReader into cells starting at firstRow. Headers come from
        /// reader.GetName. With insertRows, rows are collected in a separate RowCollection and
        /// inserted together after the reader ends; otherwise cells are written in place. Reading
        /// stops once the next row would pass 1048575. Returns the rows written including the
        /// header: a header and 3 records give 4.
        /// </summary>
        public int ImportReader(System.Data.IDataReader reader, bool hasHeaders, int firstRow, int firstColumn, bool insertRows, string dateFormat, bool parseText)
        {
            // Editability is checked once up front, before the reader is consumed.
            this.Workbook().GetEngine().EnsureEditable();
            StringHelper.CheckCell(firstRow, firstColumn);
            // Insertion is turned off when firstRow is not below the value
            // GetColumnWidthDefault(0) returns, which is rows.GetLastRowOrDefault(0).
            if (firstRow >= this.GetColumnWidthDefault(0))
            {
                insertRows = false;
            }
            int rowIndex = firstRow;
            RowCollection newRows = null;
            if (insertRows)
            {
                // The staging collection uses the sheet's default height and a size of 16 and
                // stays detached until the final InsertRows.
                newRows = new RowCollection(this, this.defaultRowHeight, 16);
            }
            if (hasHeaders)
            {
                if (insertRows)
                {
                    Row2 row = newRows.AddRow(rowIndex, reader.FieldCount);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row.CreateCell(firstColumn + i).SetText(reader.GetName(i));
                    }
                    // The staging collection's CellCount is advanced by each row's cell count
                    // after the row is filled.
                    newRows.CellCount += row.CellCount();
                }
                else
                {
                    for (int j = 0; j < reader.FieldCount; j++)
                    {
                        // In place mode writes headers straight into the sheet row at rowIndex.
                        this.FetchCellOrNull(rowIndex, firstColumn + j, false).SetText(reader.GetName(j));
                    }
                }
                rowIndex++;
            }
            while (reader.Read())
            {
                // Checked after Read, so the record that would land past the last row is consumed
                // but not written.
                if (rowIndex > 1048575)
                {
                    break;
                }
                if (insertRows)
                {
                    Row2 row = newRows.AddRow(rowIndex, reader.FieldCount);
                    for (int k = 0; k < reader.FieldCount; k++)
                    {
                        object value = reader[k];
                        // Only null is skipped; DBNull.Value is passed to SetCellValue like any
                        // other value.
                        if (value != null)
                        {
                            // Passes whether the reader's declared field type is DateTime, along
                            // with dateFormat and parseText, to StringHelper.SetCellValue.
                            StringHelper.SetCellValue(row.CreateCell(firstColumn + k), value, System.Type.GetTypeCode(reader.GetFieldType(k)) == System.TypeCode.DateTime, dateFormat, parseText);
                        }
                    }
                    newRows.CellCount += row.CellCount();
                }
                else
                {
                    for (int l = 0; l < reader.FieldCount; l++)
                    {
                        object value = reader[l];
                        if (value != null)
                        {
                            StringHelper.SetCellValue(this.FetchCellOrNull(rowIndex, firstColumn + l, false), value, System.Type.GetTypeCode(reader.GetFieldType(l)) == System.TypeCode.DateTime, dateFormat, parseText);
                        }
                    }
                }
                rowIndex++;
            }
            if (insertRows && newRows.Count > 0)
            {
                // Passes -1, -1 and 0 where ImportTable passes the first and last replaced row
                // index and the moved cell count.
                this.Rows().InsertRows(-1, -1, 0, newRows);
            }
            return rowIndex - firstRow;
        }
        public int ImportViewColumn(System.Data.DataView dataView, bool hasHeaders, int firstRow, int firstColumn, int columnIndex, bool insertRows)
        {
            // Imports a single DataView column by building ImportOptions with a one-element column
            // index list.
            ImportOptions importOptions = new ImportOptions();
            importOptions.SetHasHeader(hasHeaders);
            importOptions.SetColumnIndexes(new int[]
			{
				columnIndex
			});
            importOptions.SetInsertRows(insertRows);
            return this.ImportFromDataView(dataView, firstRow, firstColumn, importOptions);
        }
        public int ImportDataTableColumnByName(System.Data.DataTable dataTable, bool hasHeaders, int firstRow, int firstColumn, string columnName, bool insertRows)
        {
            this.Workbook().GetEngine().EnsureEditable();
            // An unknown column name throws InvalidData instead of importing nothing.
            int columnIndex = dataTable.Columns.IndexOf(columnName);
            if (columnIndex == -1)
                throw new FormulaException(ErrorCode2.InvalidData, columnName + " column name does not exist.");
            ImportOptions importOptions = new ImportOptions();
            importOptions.SetHasHeader(hasHeaders);
            importOptions.SetColumnIndexes(new int[]
			{
				columnIndex
			});
            importOptions.SetInsertRows(insertRows);
            return this.ImportFromDataTable(dataTable, firstRow, firstColumn, importOptions);
        }
        public int ImportDataTableColumn(System.Data.DataTable dataTable, bool hasHeaders, int firstRow, int firstColumn, int columnIndex, bool insertRows)
        {
            // Single-column import by index; the index is not checked here.
            ImportOptions importOptions = new ImportOptions();
            importOptions.SetHasHeader(hasHeaders);
            importOptions.SetColumnIndexes(new int[]
			{
				columnIndex
			});
            importOptions.SetInsertRows(insertRows);
            return this.ImportFromDataTable(dataTable, firstRow, firstColumn, importOptions);
        }
        public int ImportDataTableColumnWithDefault(System.Data.DataTable dataTable, bool hasHeaders, int firstRow, int firstColumn, int columnIndex, bool insertRows, object defaultValue)
        {
            ImportOptions importOptions = new ImportOptions();
            importOptions.SetHasHeader(hasHeaders);
            importOptions.SetColumnIndexes(new int[]
			{
				columnIndex
			});
            importOptions.SetInsertRows(insertRows);
            // A non-null defaultValue becomes the only entry of the default values; null leaves
            // the options' defaults as constructed.
            if (defaultValue != null)
            {
                importOptions.SetDefaultValues(new object[]
				{
					defaultValue
				});
            }
            return this.ImportFromDataTable(dataTable, firstRow, firstColumn, importOptions);
        }
        public int ImportTableWithFormat(System.Data.DataTable dataTable, bool hasHeaders, int firstRow, int firstColumn, int rowCount, int columnCount, bool insertRows, string dateFormat)
        {
            // Delegates to ImportTable with parseText false.
            return this.ImportTable(dataTable, hasHeaders, firstRow, firstColumn, rowCount, columnCount, insertRows, dateFormat, false);
        }
        /// <summary>
        /// Core DataTable import. Counts are clipped to the table size and the sheet limits, room
        /// is optionally inserted below firstRow, headers come from column captions, and data rows
        /// are built in a fresh RowCollection that takes over existing row objects at the same
        /// index and is spliced into the sheet with one InsertRows call. Returns the rows written
        /// including the header.
        /// </summary>
        public int ImportTable(System.Data.DataTable dataTable, bool hasHeaders, int firstRow, int firstColumn, int rowCount, int columnCount, bool insertRows, string dateFormat, bool parseText)
        {
            this.Workbook().GetEngine().EnsureEditable();
            StringHelper.CheckCell(firstRow, firstColumn);
            // Negative counts throw, while zero counts are treated as nothing to import below.
            if (columnCount < 0 || rowCount < 0)
                throw new FormulaException(ErrorCode2.InvalidData, "Invalid row/column number.");
            // An empty table or zero columnCount writes nothing; with no rows, only the header row
            // may be written and 1 returned.
            if (dataTable.Columns.Count == 0 || columnCount == 0)
                return 0;
            if (dataTable.Rows.Count == 0 || rowCount == 0)
            {
                if (hasHeaders)
                {
                    this.WriteColumnHeaders(dataTable, firstRow, firstColumn, columnCount);
                    return 1;
                }
                return 0;
            }
            else
            {
                // Counts larger than the table are reduced to the table's size.
                if (dataTable.Columns.Count < columnCount)
                {
                    columnCount = dataTable.Columns.Count;
                }
                if (dataTable.Rows.Count < rowCount)
                {
                    rowCount = dataTable.Rows.Count;
                }
                // rowCount now includes the header, so the sheet-limit clip below covers both.
                if (hasHeaders)
                {
                    rowCount++;
                }
                // Clips so the block stays inside the last row: firstRow 1048570 with 10 rows
                // becomes 1048575 - 1048570 + 1 = 6.
                if (firstRow + rowCount > 1048575)
                {
                    rowCount = 1048575 - firstRow + 1;
                }
                // Same clip for columns against 16383: firstColumn 16380 with 10 columns becomes
                // 4.
                if (firstColumn + columnCount > 16383)
                {
                    columnCount = 16383 - firstColumn + 1;
                }
                // Inserts rowCount rows below firstRow, copies firstRow's row to the last inserted
                // row, then clears firstRow across all columns. The old content of firstRow thus
                // ends up directly below the rows the import is about to fill. InsertColumnRange
                // is this class's row-inserting method.
                if (insertRows && firstRow < 1048575)
                {
                    this.InsertColumnRange(firstRow + 1, rowCount);
                    int targetRow = firstRow + rowCount;
                    if (targetRow <= 1048575)
                    {
                        this.CopyRange(this, firstRow, targetRow);
                    }
                    this.ClearCellContents(firstRow, 0, firstRow, 16383);
                }
                if (hasHeaders)
                {
                    // Headers go on firstRow; data then starts one row lower with one fewer row to
                    // fill.
                    this.WriteColumnHeaders(dataTable, firstRow, firstColumn, columnCount);
                    firstRow++;
                    rowCount--;
                }
                int firstIndex = -1;
                RowCollection newRows = new RowCollection(this, this.defaultRowHeight, rowCount);
                RowCollection existingRows = this.rows;
                int rowIndex = firstRow;
                Row2 row = null;
                int movedCells = 0;
                // existingIndex is the position of the first stored row inside the target span, or
                // -1. It advances each time a target row matches the next existing row, so the
                // existing rows from firstIndex to existingIndex - 1 are the ones replaced on
                // insert.
                int existingIndex = existingRows.FindRowInRange(rowIndex, rowIndex + rowCount - 1);
                firstIndex = existingIndex;
                for (int i = 0; i < rowCount; i++)
                {
                    System.Data.DataRow dataRow = dataTable.Rows[i];
                    rowIndex = firstRow + i;
                    if (existingIndex != -1 && existingIndex < existingRows.Count)
                    {
                        row = existingRows.GetRow(existingIndex);
                        // An existing row at the same index is moved into the new collection with
                        // its cells, and its cell count is added to movedCells for the splice.
                        if (row.Index == rowIndex)
                        {
                            movedCells += row.CellCount();
                            existingIndex++;
                            row = newRows.AppendRow(row);
                        }
                        else
                        {
                            // A stored row with another index means this target row is new, so a
                            // fresh row is added with room for columnCount cells.
                            row = newRows.AddRow(rowIndex, columnCount);
                        }
                    }
                    else
                    {
                        row = newRows.AddRow(rowIndex, columnCount);
                    }
                    for (int j = 0; j < columnCount; j++)
                    {
                        System.Data.DataColumn dataColumn = dataTable.Columns[j];
                        Cell cell = row.GetOrAddCell(firstColumn + j, false, false);
                        // A null field clears the cell with SetText(null) rather than skipping it,
                        // so old values inside the span are removed.
                        if (!dataRow.IsNull(dataColumn))
                        {
                            if (parseText)
                            {
                                // parseText only affects string fields, which go through
                                // SetTextValueNoFormat with parsing on; other values are set as
                                // objects.
                                if (dataRow[j] is string)
                                {
                                    cell.SetTextValueNoFormat((string)dataRow[j], true);
                                }
                                else
                                {
                                    cell.SetObjectValue(dataRow[j]);
                                }
                            }
                            else
                            {
                                cell.SetObjectValue(dataRow[j]);
                            }
                        }
                        else
                        {
                            cell.SetText(null);
                        }
                        // A non-empty dateFormat is applied as the number format only to cells in
                        // DateTime-typed columns.
                        if (dateFormat != null && dateFormat != "" && System.Type.GetTypeCode(dataColumn.DataType) == System.TypeCode.DateTime)
                        {
                            CellFormat5 format = cell.CreateStyleContext();
                            format.SetNumberFormat(dateFormat);
                            cell.SetStyleContext(format);
                        }
                    }
                }
                if (hasHeaders)
                {
                    // The header is counted back into the returned row total.
                    rowCount++;
                }
                if (newRows.Count > 0)
                {
                    // Splices the new rows in place of the existing ones they absorbed, passing
                    // the absorbed cell count.
                    existingRows.InsertRows(firstIndex, existingIndex - 1, movedCells, newRows);
                }
                return rowCount;
            }
        }
        public void ImportDataRow(System.Data.DataRow dataRow, int row, int firstColumn)
        {
            this.Workbook().GetEngine().EnsureEditable();
            StringHelper.CheckCell(row, firstColumn);
            // Writes a DataRow's items across one sheet row through SetObjectValue, without type
            // checks.
            int count = dataRow.ItemArray.Length;
            // Clips so the last column written is 16383: 10 items at column 16380 write 4.
            if (firstColumn + count > 16383)
            {
                count = 16383 - firstColumn + 1;
            }
            for (int i = 0; i < count; i++)
            {
                this.FetchCellOrNull(row, firstColumn + i, false).SetObjectValue(dataRow[i]);
            }
        }
        public int ImportTableRange(System.Data.DataTable dataTable, bool hasHeaders, int firstRow, int firstColumn, int rowCount, int columnCount, bool insertRows)
        {
            return this.ImportTableWithFormat(dataTable, hasHeaders, firstRow, firstColumn, rowCount, columnCount, insertRows, null);
        }
        public void SetValues(object[,] values, int firstRow, int firstColumn)
        {
            // Plain write with parseText false and no formats.
            SetValuesWithFormulas(values, firstRow, firstColumn, false);
        }
        public void SetValuesWithFormulas(object[,] values, int firstRow, int firstColumn, bool parseText)
        {
            this.SetValuesWithFormat(values, null, firstRow, firstColumn, parseText);
        }
        /// <summary>
        /// Writes a 2-D object array with its top-left at firstRow/firstColumn. Strings starting
        /// with '=' become formulas, other strings go through SetTextValueNoFormat with parseText,
        /// and everything else through SetObjectValue. A non-null entry in formats, indexed like
        /// values, is cast to CellFormat5 and applied.
        /// </summary>
        public void SetValuesWithFormat(object[,] values, object[,] formats, int firstRow, int firstColumn, bool parseText)
        {
            this.Workbook().GetEngine().EnsureEditable();
            // Start indexes outside the sheet throw; the far edge is clipped instead.
            if (firstRow < 0 || firstRow > 1048575)
                throw new ArgumentException("Row index is out of range.");
            if (firstColumn < 0 || firstColumn > 16383)
                throw new ArgumentException("Column index is out of range.");
            // The loops run from 0 to each upper bound inclusive.
            int lastRow = values.GetUpperBound(0);
            int lastColumn = values.GetUpperBound(1);
            // Clip example: 10 rows (upper bound 9) at firstRow 1048570 give lastRow 5, so six
            // rows are written.
            if (lastRow + firstRow > 1048575)
            {
                lastRow = 1048575 - firstRow;
            }
            if (lastColumn + firstColumn > 16383)
            {
                lastColumn = 16383 - firstColumn;
            }
            for (int i = 0; i <= lastRow; i++)
            {
                // The row is fetched with both flags false and used directly, so this call form is
                // expected to yield a row to write into.
                Row2 row = this.Rows().FindOrInsertRow(i + firstRow, false, false);
                for (int j = 0; j <= lastColumn; j++)
                {
                    Cell cell = row.GetOrAddCell(firstColumn + j, false, true);
                    if (values[i, j] is string)
                    {
                        string text = (string)values[i, j];
                        // Any string with a leading '=' is treated as a formula, including text
                        // that only happens to start with it.
                        if (text.StartsWith("="))
                        {
                            cell.SetFormulaString(text);
                        }
                        else
                        {
                            cell.SetTextValueNoFormat(text, parseText);
                        }
                    }
                    else
                    {
                        cell.SetObjectValue(values[i, j]);
                    }
                    if (formats != null && formats[i, j] != null)
                    {
                        // formats must be at least as large as values in the clipped area, since
                        // it is indexed with the same i and j.
                        cell.ApplyFormat((CellFormat5)formats[i, j]);
                    }
                }
            }
        }
        /// <summary>
        /// Writes a 1-D array down a column (vertical) or along a row, clipped at the sheet edge:
        /// 10 values starting at column 16380 write 4.
        /// </summary>
        public void SetValueArray(object[] values, int firstRow, int firstColumn, bool vertical)
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (firstRow < 0 || firstRow > 1048575)
                throw new ArgumentException("Row index is out of range.");
            if (firstColumn < 0 || firstColumn > 16383)
                throw new ArgumentException("Column index is out of range.");
            int count = values.Length;
            if (vertical)
            {
                // Vertical clip: rows past 1048575 are dropped.
                if (firstRow + count > 1048575)
                {
                    count = 1048575 - firstRow + 1;
                }
                for (int i = 0; i < count; i++)
                {
                    this.FetchCellOrNull(firstRow + i, firstColumn, false).SetObjectValue(values[i]);
                }
                return;
            }
            if (firstColumn + count > 16383)
            {
                count = 16383 - firstColumn + 1;
            }
            for (int j = 0; j < count; j++)
            {
                this.FetchCellOrNull(firstRow, firstColumn + j, false).SetObjectValue(values[j]);
            }
        }
        public void SetValueList(System.Collections.ArrayList values, int firstRow, int firstColumn, bool vertical)
        {
            // Same as SetValueArray for an ArrayList, but the start address is validated by
            // StringHelper.CheckCell.
            StringHelper.CheckCell(firstRow, firstColumn);
            this.Workbook().GetEngine().EnsureEditable();
            int count = values.Count;
            if (vertical)
            {
                if (firstRow + count > 1048575)
                {
                    count = 1048575 - firstRow + 1;
                }
                for (int i = 0; i < count; i++)
                {
                    this.FetchCellOrNull(firstRow + i, firstColumn, false).SetObjectValue(values[i]);
                }
                return;
            }
            if (firstColumn + count > 16383)
            {
                count = 16383 - firstColumn + 1;
            }
            for (int j = 0; j < count; j++)
            {
                this.FetchCellOrNull(firstRow, firstColumn + j, false).SetObjectValue(values[j]);
            }
        }
        /// <summary>
        /// Leaves gap empty cells between values: gap 2 from row 0 writes rows 0, 3, 6 and so on,
        /// stopping once the next index would pass the sheet edge. Only firstRow and gap are
        /// range-checked here.
        /// </summary>
        public void SetValueArrayWithGap(object[] values, int firstRow, int firstColumn, bool vertical, int gap)
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (firstRow < 0 || gap < 0)
                throw new ArgumentException();
            int count = values.Length;
            int rowIndex;
            int columnIndex;
            if (vertical)
            {
                for (int i = 0; i < count; i++)
                {
                    // Each value advances gap + 1 positions, so gap 0 writes adjacent cells.
                    rowIndex = firstRow + i * (gap + 1);
                    if (rowIndex > 1048575)
                    {
                        break;
                    }
                    this.FetchCellOrNull(rowIndex, firstColumn, false).SetObjectValue(values[i]);
                }
                return;
            }
            for (int j = 0; j < count; j++)
            {
                columnIndex = firstColumn + j * (gap + 1);
                if (columnIndex > 16383)
                {
                    break;
                }
                this.FetchCellOrNull(firstRow, columnIndex, false).SetObjectValue(values[j]);
            }
        }
        /// <summary>
        /// Writes a 2-D string array through SetText, clipped like SetValuesWithFormat, with no
        /// formula detection for a leading '='.
        /// </summary>
        public void SetStringGrid(string[,] values, int firstRow, int firstColumn)
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (firstRow < 0 || firstRow > 1048575)
                throw new ArgumentException("First row index is out of range.");
            if (firstColumn < 0 || firstColumn > 16383)
                throw new ArgumentException("First column index is out of range.");
            int upperBound = values.GetUpperBound(0);
            int upperBound2 = values.GetUpperBound(1);
            if (upperBound + firstRow > 1048575)
            {
                upperBound = 1048575 - firstRow;
            }
            if (upperBound2 + firstColumn > 16383)
            {
                upperBound2 = 16383 - firstColumn;
            }
            for (int i = 0; i <= upperBound; i++)
            {
                for (int j = 0; j <= upperBound2; j++)
                {
                    this.FetchCellOrNull(firstRow + i, firstColumn + j, false).SetText(values[i, j]);
                }
            }
        }
        /// <summary>
        /// Each string goes to SetFormulaString as is, and the start address is not validated here.
        /// </summary>
        public void SetFormulaArray(string[] formulas, int firstRow, int firstColumn, bool vertical)
        {
            this.Workbook().GetEngine().EnsureEditable();
            int count = formulas.Length;
            if (vertical)
            {
                if (firstRow + count > 1048575)
                {
                    count = 1048575 - firstRow + 1;
                }
                for (int i = 0; i < count; i++)
                {
                    this.FetchCellOrNull(firstRow + i, firstColumn, false).SetFormulaString(formulas[i]);
                }
                return;
            }
            if (firstColumn + count > 16383)
            {
                count = 16383 - firstColumn + 1;
            }
            for (int j = 0; j < count; j++)
            {
                this.FetchCellOrNull(firstRow, firstColumn + j, false).SetFormulaString(formulas[j]);
            }
        }
        /// <summary>
        /// Writes strings through SetText after validating the start; clipping works as in
        /// SetValueArray.
        /// </summary>
        public void SetStringArray(string[] values, int firstRow, int firstColumn, bool vertical)
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (firstRow < 0 || firstRow > 1048575)
                throw new ArgumentException("First row index is out of range.");
            if (firstColumn < 0 || firstColumn > 16383)
                throw new ArgumentException("First column index is out of range.");
            int count = values.Length;
            if (vertical)
            {
                if (firstRow + count > 1048575)
                {
                    count = 1048575 - firstRow + 1;
                }
                for (int i = 0; i < count; i++)
                {
                    this.FetchCellOrNull(firstRow + i, firstColumn, false).SetText(values[i]);
                }
                return;
            }
            if (firstColumn + count > 16383)
            {
                count = 16383 - firstColumn + 1;
            }
            for (int j = 0; j < count; j++)
            {
                this.FetchCellOrNull(firstRow, firstColumn + j, false).SetText(values[j]);
            }
        }
        /// <summary>
        /// Writes ints through SetIntValue with the same start checks and edge clipping as
        /// SetStringGrid.
        /// </summary>
        public void SetIntGrid(int[,] values, int firstRow, int firstColumn)
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (firstRow < 0 || firstRow > 1048575)
                throw new ArgumentException("First row index is out of range.");
            if (firstColumn < 0 || firstColumn > 16383)
                throw new ArgumentException("First column index is out of range.");
            int upperBound = values.GetUpperBound(0);
            int upperBound2 = values.GetUpperBound(1);
            if (upperBound + firstRow > 1048575)
            {
                upperBound = 1048575 - firstRow;
            }
            if (upperBound2 + firstColumn > 16383)
            {
                upperBound2 = 16383 - firstColumn;
            }
            for (int i = 0; i <= upperBound; i++)
            {
                for (int j = 0; j <= upperBound2; j++)
                {
                    this.FetchCellOrNull(firstRow + i, firstColumn + j, false).SetIntValue(values[i, j]);
                }
            }
        }
        /// <summary>
        /// 1-D int version, clipped like SetValueArray.
        /// </summary>
        public void SetIntArray(int[] values, int firstRow, int firstColumn, bool vertical)
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (firstRow < 0 || firstRow > 1048575)
                throw new ArgumentException("First row index is out of range.");
            if (firstColumn < 0 || firstColumn > 16383)
                throw new ArgumentException("First column index is out of range.");
            int count = values.Length;
            if (vertical)
            {
                if (firstRow + count > 1048575)
                {
                    count = 1048575 - firstRow + 1;
                }
                for (int i = 0; i < count; i++)
                {
                    this.FetchCellOrNull(firstRow + i, firstColumn, false).SetIntValue(values[i]);
                }
                return;
            }
            if (firstColumn + count > 16383)
            {
                count = 16383 - firstColumn + 1;
            }
            for (int j = 0; j < count; j++)
            {
                this.FetchCellOrNull(firstRow, firstColumn + j, false).SetIntValue(values[j]);
            }
        }
        /// <summary>
        /// Writes doubles through SetDoubleValue with the same checks and clipping as SetIntGrid.
        /// </summary>
        public void SetDoubleGrid(double[,] values, int firstRow, int firstColumn)
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (firstRow < 0 || firstRow > 1048575)
                throw new ArgumentException("First row index is out of range.");
            if (firstColumn < 0 || firstColumn > 16383)
                throw new ArgumentException("First column index is out of range.");
            int upperBound = values.GetUpperBound(0);
            int upperBound2 = values.GetUpperBound(1);
            if (upperBound + firstRow > 1048575)
            {
                upperBound = 1048575 - firstRow;
            }
            if (upperBound2 + firstColumn > 16383)
            {
                upperBound2 = 16383 - firstColumn;
            }
            for (int i = 0; i <= upperBound; i++)
            {
                for (int j = 0; j <= upperBound2; j++)
                {
                    this.FetchCellOrNull(firstRow + i, firstColumn + j, false).SetDoubleValue(values[i, j]);
                }
            }
        }
        /// <summary>
        /// 1-D double version, clipped like SetValueArray.
        /// </summary>
        public void SetDoubleArray(double[] values, int firstRow, int firstColumn, bool vertical)
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (firstRow < 0 || firstRow > 1048575)
                throw new ArgumentException("First row index is out of range.");
            if (firstColumn < 0 || firstColumn > 16383)
                throw new ArgumentException("First column index is out of range.");
            int count = values.Length;
            if (vertical)
            {
                if (firstRow + count > 1048575)
                {
                    count = 1048575 - firstRow + 1;
                }
                for (int i = 0; i < count; i++)
                {
                    this.FetchCellOrNull(firstRow + i, firstColumn, false).SetDoubleValue(values[i]);
                }
                return;
            }
            if (firstColumn + count > 16383)
            {
                count = 16383 - firstColumn + 1;
            }
            for (int j = 0; j < count; j++)
            {
                this.FetchCellOrNull(firstRow, firstColumn + j, false).SetDoubleValue(values[j]);
            }
        }
        /// <summary>
        /// Writes each column's Caption across one row; System.Data returns the ColumnName when no
        /// caption was set. A columnCount larger than the table is reduced to the table's column
        /// count.
        /// </summary>
        private void WriteColumnHeaders(System.Data.DataTable dataTable, int row, int firstColumn, int columnCount)
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (dataTable.Columns.Count < columnCount)
            {
                columnCount = dataTable.Columns.Count;
            }
            for (int i = 0; i < columnCount; i++)
            {
                string caption = dataTable.Columns[i].Caption;
                // The short cast leaves valid column indexes up to 16383 unchanged.
                this.FetchCellOrNull(row, (int)((short)(firstColumn + i)), false).SetText(caption);
            }
        }
        internal bool IsProtectedFlag()
        {
            return this.isProtected;
        }
        internal void SetProtectedFlag(bool value)
        {
            this.isProtected = value;
        }
        /// <summary>
        /// Merge-related wrappers pass this sheet and the rectangle to the merge collection.
        /// </summary>
        internal void ClearFormats(int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            this.mergedRanges.ClearFormats(this, firstRow, firstColumn, rowCount, columnCount);
        }
        internal void MergeRange(int firstRow, int firstColumn, int rowCount, int columnCount, bool keepValues)
        {
            // Passes true for clearOthers, as MergeRangeWithOptions names that argument.
            this.mergedRanges.Merge(this, firstRow, firstColumn, rowCount, columnCount, true, keepValues);
        }
        internal void MergeRangeWithOptions(int firstRow, int firstColumn, int rowCount, int columnCount, bool clearOthers, bool keepValues)
        {
            this.mergedRanges.Merge(this, firstRow, firstColumn, rowCount, columnCount, clearOthers, keepValues);
        }
        internal void MergeRangeExtended(int firstRow, int firstColumn, int rowCount, int columnCount, bool clearOthers, bool keepValues, bool applyStyle)
        {
            this.mergedRanges.MergeExtended(this, firstRow, firstColumn, rowCount, columnCount, clearOthers, keepValues, applyStyle);
        }
        internal void UnmergeRange(int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            this.mergedRanges.Remove(firstRow, firstColumn, rowCount, columnCount);
        }
        internal void SetRowHeightToDefault(int row)
        {
            // Stores a height of 0 points, which SetRowHeightInternal also flags as zero height.
            this.SetRowHeightInternal(row, 0.0);
        }
        internal void HideRow(int row, bool keepHeight)
        {
            // Unless keepHeight is set, the height is first set to zero; either way the row is
            // then marked with SetCustomHeight(true).
            if (!keepHeight)
            {
                this.SetRowHeightInternal(row, 0.0);
            }
            rows.GetOrCreateRow(row).SetCustomHeight(true);
        }
        internal void SetRowHeightValue(int row, double points)
        {
            this.SetRowHeightInternal(row, points);
        }
        public void SetRowHeightFromPixels(int row, int pixels)
        {
            // Pixels to points at the workbook DPI: 20 pixels at 96 DPI give 15 points.
            double points = (float)pixels * 72f / (float)this.Workbook().GetDpi();
            this.SetRowHeightInternal(row, points);
        }
        public void SetRowHeightFromInches(int row, double inches)
        {
            // Inches to points at 72 points per inch: 0.25 gives 18 points.
            this.SetRowHeightInternal(row, inches * 72.0);
        }
        /// <summary>
        /// Stores the height as a ushort in twentieths of a point (15 points → 300), creating the
        /// row record if needed. Negative heights throw. Heights above 3276.75 points wrap around
        /// in the unchecked ushort cast. A zero height sets the zero-height flag and any other
        /// height clears it.
        /// </summary>
        public void SetRowHeightInternal(int row, double points)
        {
            if (points < 0.0)
                throw new FormulaException(ErrorCode2.InvalidData, "Row height out of range.");
            ushort height = (ushort)(int)(points * 20.0 + 0.5);
            Row2 target = this.rows.FindOrInsertRow(row, false, true);
            target.SetHeight(height);
            if (points != 0.0)
            {
                target.SetZeroHeight(false);
            }
            else
            {
                target.SetZeroHeight(true);
            }
        }
        /// <summary>
        /// Returns a row's height in points. A stored row gives 0 when hidden, otherwise its height
        /// / 20. Without a stored row: 0 when the collapsed outline bit is set; the stored default
        /// / 20 when bit 1 of outlineFlags is set; otherwise the owner is asked to LoadRow, and a
        /// now-existing row is used, else the workbook standard height.
        /// </summary>
        public double GetRowHeight(int row)
        {
            StringHelper.CheckRow(row);
            int index = rows.FindRowIndex(row);
            if (index != -1)
            {
                Row2 found = this.rows.GetRow(index);
                if (found.IsHidden())
                {
                    return 0.0;
                }
                return (double)found.GetHeight() / 20.0;
            }
            else
            {
                if (this.HasOutlineCollapsed())
                {
                    return 0.0;
                }
                // The stored default of 255 gives 12.75 points.
                double height = this.GetDefaultRowHeightRaw() / 20.0;
                if (this.IsVisible())
                {
                    // Loading may add the row to the collection, so its index is looked up again
                    // afterward.
                    this.sheet.LoadRow(this.Workbook().GetEngine().GetLoadOptions(), row);
                    index = rows.FindRowIndex(row);
                    if (index != -1)
                    {
                        Row2 found = this.rows.GetRow(index);
                        if (found.IsHidden())
                        {
                            return 0.0;
                        }
                        return (double)found.GetHeight() / 20.0;
                    }
                    height = (double)this.Workbook().GetStandardHeight();
                }
                return height;
            }
        }
        /// <summary>
        /// Stored rows convert their twentieths to pixels at pixels-per-inch, rounded: 300 at 96
        /// gives 20. Out-of-range or unstored rows use DefaultRowHeight, without the hidden check
        /// and LoadRow step that GetRowHeight performs.
        /// </summary>
        internal int GetRowHeightPixels(int row)
        {
            if (row >= 0 && row <= 1048575)
            {
                int index = this.rows.FindRowIndex(row);
                if (index != -1)
                { 
                    return (int)((double)this.rows.GetRow(index).GetHeight() / 20.0 * (double)this.Workbook().GetPixelsPerInch() / 72.0 + 0.5);
                }
                return (int)(this.DefaultRowHeight() * (double)this.Workbook().GetPixelsPerInch() / 72.0 + 0.5);
            }
            return (int)(this.DefaultRowHeight() * (double)this.Workbook().GetPixelsPerInch() / 72.0 + 0.5);
        }
        internal void HideColumn(int column)
        {
            // Hiding is done by width 0 through SetColumnWidth, which accepts zero.
            this.SetColumnWidth(column, 0.0);
        }
        public int GetRowHeightInPixels(int row)
        {
            // Truncates instead of rounding: 12.75 points at 96 DPI give 17.0 → 17, and 13 points
            // give 17.33 → 17.
            return (int)(this.GetRowHeight(row) * (double)this.Workbook().GetDpi() / 72.0);
        }
        public double GetRowHeightInInches(int row)
        {
            // Points divided by 72 give inches: 18 points → 0.25.
            return this.GetRowHeight(row) / 72.0;
        }
        public double GetRowHeightInMillimeters(int row)
        {
            // Divides the font-scaled height from GetScaledRowHeight by 72.
            return this.GetScaledRowHeight(row) / 72.0;
        }
        /// <summary>
        /// Returns 1.0 for chart sheets and for most default fonts; three specific default font
        /// name and size pairs get fixed factors close to 1. GetScaledRowHeight multiplies row
        /// heights by this factor.
        /// </summary>
        public double GetFontScaleFactor()
        {
            if (GetEntry().GetKind() == WorksheetKind.Chart)
            {
                return 1.0;
            }
            double result = 1.0;
            string fontName = this.Workbook().GetDefaultFont().GetName();
            int fontSize;
            // A factor applies only when both the font name and the exact size match; the same
            // font at another size stays at 1.0.
            if (fontName == "宋体")
            {
                fontSize = this.Workbook().GetDefaultFont().GetSize();
                if (fontSize == 12)
                {
                    result = 1.0267;
                }
            }
            else
            {
                if (fontName == "Calibri")
                {
                    fontSize = this.Workbook().GetDefaultFont().GetSize();
                    if (fontSize == 11)
                    {
                        result = 0.969;
                    }
                }
                else
                {
                    if (fontName == "新細明體")
                    {
                        fontSize = this.Workbook().GetDefaultFont().GetSize();
                        if (fontSize == 12)
                        {
                            result = 0.94402;
                        }
                    }
                }
            }
            return result;
        }
        public double GetScaledRowHeight(int row)
        {
            // Row height in points multiplied by the font factor.
            return this.GetRowHeight(row) * this.GetFontScaleFactor();
        }
        public int GetScaledRowHeightPixels(int row)
        {
            // Scaled height to pixels at DPI, truncated like GetRowHeightInPixels.
            return (int)(this.GetScaledRowHeight(row) * (double)this.Workbook().GetDpi() / 72.0);
        }
        /// <summary>
        /// Takes pixels, converts them to a character width with the workbook's digit width and
        /// padding through ColumnInfo.PixelsToWidth, and stores it on the column record, creating
        /// the record if absent.
        /// </summary>
        public void SetColumnWidthChars(int column, int pixels)
        {
            int digitWidth = this.Workbook().GetMaxDigitWidth();
            int padding = this.Workbook().GetCellPadding();
            double width = ColumnInfo.PixelsToWidth(pixels, digitWidth, padding);
            this.columns.GetOrCreate(column).SetWidth(width);
        }
        internal void SetColumnWidthPixelsClamped(int column, int pixels)
        {
            int digitWidth = this.Workbook().GetMaxDigitWidth();
            // digitWidth is read before MeasureCharWidth runs, so this conversion uses the earlier
            // value.
            this.Workbook().MeasureCharWidth();
            int padding = this.Workbook().GetCellPadding();
            double width = ColumnInfo.PixelsToWidth(pixels, digitWidth, padding);
            // The converted width is capped at 255, the largest width SetColumnWidth accepts.
            if (width > 255.0)
                width = 255.0;
            this.columns.GetOrCreate(column).SetWidth(width);
        }
        /// <summary>
        /// Same body as SetColumnWidthPixelsClamped.
        /// </summary>
        internal void SetColumnWidthPixelsLimited(int column, int pixels)
        {
            int digitWidth = this.Workbook().GetMaxDigitWidth();
            this.Workbook().MeasureCharWidth();
            int padding = this.Workbook().GetCellPadding();
            double width = ColumnInfo.PixelsToWidth(pixels, digitWidth, padding);
            if (width > 255.0)
                width = 255.0;
            this.columns.GetOrCreate(column).SetWidth(width);
        }
        public void SetColumnWidthInches(int column, double inches)
        {
            // Inches to pixels at DPI, rounded half up: 1 inch at 96 gives 96 pixels, then
            // SetColumnWidthChars.
            this.SetColumnWidthChars(column, (int)((double)this.Workbook().GetDpi() * inches + 0.5));
        }
        public void SetColumnWidth(int column, double width)
        {
            // Accepts widths from 0 to 255 and throws outside that range; ColumnInfo.ConvertWidth
            // adjusts the value for digit width and padding before it is stored.
            if (width > 255.0 || width < 0.0)
                throw new FormulaException(ErrorCode2.InvalidData, "Column width out of range");
            int digitWidth = this.Workbook().GetMaxDigitWidth();
            int padding = this.Workbook().GetCellPadding();
            width = ColumnInfo.ConvertWidth(width, digitWidth, padding);
            this.columns.GetOrCreate(column).SetWidth(width);
        }
        internal void ClearColumnWidthCache()
        {
            this.columnWidthCache.Clear();
        }
        /// <summary>
        /// Memoises GetColumnWidthTwips per column. ClearColumnWidthCache must run after width or
        /// font changes, or stale values are returned.
        /// </summary>
        internal int GetCachedColumnWidth(int column)
        {
            int result;
            if (this.columnWidthCache.ContainsKey(column))
            {
                result = this.columnWidthCache[column];
            }
            else
            {
                result = this.GetColumnWidthTwips(column);
                this.columnWidthCache[column] = result;
            }
            return result;
        }
        public double GetColumnWidthInches(int column)
        {
            // Divides the cached pixel width, which comes from GetColumnWidthFromChars, by DPI: 64
            // at 96 gives about 0.667.
            return (double)this.GetCachedColumnWidth(column) / (double)this.Workbook().GetDpi();
        }
        /// <summary>
        /// Pixel width from the column record, or the collection default for the column. Above 1:
        /// width*digit rounded plus padding, so 8.43 with digit 7 and padding 5 → 59 + 5 = 64. At 1
        /// or below, digit and padding scale together: 0.5 → 6. Unlike GetColumnWidthRaw, a hidden
        /// column still reports its stored width.
        /// </summary>
        internal int GetColumnWidthPixels(int column)
        {
            StringHelper.CheckColumn(column);
            double width = this.ColumnCollection().GetDefaultWidthFor(column, true);
            int index = this.columns.IndexOf(column);
            if (index != -1)
            {
                width = this.columns.GetAt(index).GetWidth();
            }
            int pixels;
            int padding;
            if (width > 1.0)
            {
                pixels = (int)(width * (double)this.Workbook().GetMaxDigitWidth() + 0.5);
                padding = this.Workbook().GetCellPadding();
                return pixels + padding;
            }
            return (int)(width * (double)(this.Workbook().GetMaxDigitWidth() + this.Workbook().GetCellPadding()) + 0.5);
        }
        public int GetColumnWidthAuto(int column)
        {
            // A non-zero width mode on the owning sheet selects the character-based conversion;
            // zero selects the default-based formula.
            if (this.sheet.GetWidthMode() != 0)
            {
                return this.GetColumnWidthFromChars(column);
            }
            return this.GetColumnWidthFromDefault(column);
        }
        public int GetColumnWidthTwips(int column)
        {
            // Returns GetColumnWidthFromChars's pixel value unchanged.
            return this.GetColumnWidthFromChars(column);
        }
        public double GetColumnWidthInchesFromTwips(int column)
        {
            return (double)this.GetColumnWidthTwips(column) / (double)this.Workbook().GetDpi();
        }
        /// <summary>
        /// Same pixel formula as GetColumnWidthPixels, but applied to GetColumnWidthRaw, so a
        /// hidden column gives 0.
        /// </summary>
        public int GetColumnWidthFromDefault(int column)
        {
            StringHelper.CheckColumn(column);
            double width = this.GetColumnWidthRaw(column);
            int pixels;
            int padding;
            if (width > 1.0)
            {
                pixels = (int)(width * (double)this.Workbook().GetMaxDigitWidth() + 0.5);
                padding = this.Workbook().GetCellPadding();
                return pixels + padding;
            }
            return (int)(width * (double)(this.Workbook().GetMaxDigitWidth() + this.Workbook().GetCellPadding()) + 0.5);
        }
        public int GetColumnWidthFromChars(int column)
        {
            StringHelper.CheckColumn(column);
            // Prefers StringHelper.WidthToPixelsExact and falls back to the default-based formula
            // when that yields 0.
            int pixels = StringHelper.WidthToPixelsExact(this.GetColumnWidthRaw(column), this.Workbook());
            if (pixels == 0)
            {
                pixels = this.GetColumnWidthFromDefault(column);
            }
            return pixels;
        }
        /// <summary>
        /// Character width of a column: 0 for a hidden record, the stored width otherwise, or the
        /// collection's default for that column when no record exists.
        /// </summary>
        public double GetColumnWidthRaw(int column)
        {
            StringHelper.CheckColumn(column);
            int index = this.columns.IndexOf(column);
            if (index != -1)
            {
                ColumnInfo columnInfo = this.columns.GetAt(index);
                if (columnInfo.IsHidden())
                {
                    return 0.0;
                }
                return columnInfo.GetWidth();
            }
            else
            {
                return this.ColumnCollection().GetDefaultWidthFor(column, false);
            }
        }
        internal HyperlinkCollection MergeCollection()
        {
            return this.mergedRanges;
        }
        internal System.Collections.ArrayList CachedRowList()
        {
            // Caches GetMerges's list on first use. Nothing in this class resets the field, so
            // later merge changes are not reflected.
            if (this.cachedRowList == null)
            {
                this.cachedRowList = this.GetMerges();
            }
            return this.cachedRowList;
        }
        internal Workbook3 Workbook()
        {
            // Every workbook access in this class goes through the owning sheet.
            return this.sheet.GetWorkbook();
        }
        /// <summary>
        /// Index of the first row record that has cells, or 0 when none, which is also the answer
        /// when row 0 holds data.
        /// </summary>
        public int FirstUsedRow()
        {
            for (int i = 0; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                if (row.HasCells())
                {
                    return row.Index;
                }
            }
            return 0;
        }
        public int LastRowIndex()
        {
            return this.rows.GetFirstNonEmptyRow();
        }
        public int LastColumnIndex()
        {
            return this.rows.GetFirstUsedColumn();
        }
        /// <summary>
        /// Smallest column index among each row's first cell, which is the leftmost used column
        /// when rows keep cells in column order. The scan stops early at 0 and returns 0 when no
        /// row has cells.
        /// </summary>
        public int MinimumRowLevel()
        {
            int minimum = -1;
            for (int i = 0; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                if (row.HasCells())
                {
                    Cell cell = row.GetCellByIndex(0);
                    if (cell.GetColumn() < minimum || minimum < 0)
                    {
                        minimum = cell.GetColumn();
                    }
                    if (minimum == 0)
                    {
                        break;
                    }
                }
            }
            if (minimum >= 0)
            {
                return minimum;
            }
            return 0;
        }
        public int GetColumnLevel(int column)
        {
            return this.GetLastColumnWithContent(column);
        }
        /// <summary>
        /// Scans rows bottom-up and returns the index of the lowest row holding a non-blank cell in
        /// the given column, or 0 when none.
        /// </summary>
        public int GetLastColumnWithContent(int column)
        {
            for (int i = this.Rows().Count - 1; i >= 0; i--)
            {
                Row2 row = this.Rows().GetRow(i);
                Cell cell = row.FindCell(column);
                if (cell != null && cell.GetValueKindInternal() != CellKind.Blank)
                {
                    return row.Index;
                }
            }
            return 0;
        }
        public int RowCountDefault()
        {
            return this.rows.GetLastNonEmptyRow();
        }
        public int DefaultColumnWidth()
        {
            // Returns rows.GetLastRowOrDefault(-1). GetUsedRange takes this as the last used row,
            // with -1 meaning none.
            return this.GetColumnWidthDefault(-1);
        }
        internal int GetColumnWidthDefault(int defaultValue)
        {
            // GetLastRowOrDefault returns defaultValue when it has nothing else to report;
            // ImportReader and RemoveDuplicateRows pass 0.
            return this.rows.GetLastRowOrDefault(defaultValue);
        }
        public int DefaultFontSize()
        {
            return this.rows.GetLastUsedColumn();
        }
        public int DefaultCharWidth()
        {
            return (int)this.defaultCharWidth;
        }
        internal void SetDefaultCharWidth(short value)
        {
            this.defaultCharWidth = value;
        }
        /// <summary>
        /// A negative value, the initial -1, means unset and yields the fallback instead.
        /// </summary>
        internal int GetDefaultCharWidthOr(short fallback)
        {
            if (this.defaultCharWidth < 0)
            {
                return (int)fallback;
            }
            return (int)this.defaultCharWidth;
        }
        internal byte OutlineFlags()
        {
            return this.outlineFlags;
        }
        internal void SetOutlineFlags(byte value)
        {
            this.outlineFlags = value;
        }
        public bool IsVisible()
        {
            // True while bit 1 is clear. SetDefaultRowHeightPoints sets that bit, so after it this
            // reports false.
            return ((int)this.outlineFlags & 1) == 0;
        }
        public void SetVisible(bool value)
        {
            if (value)
            {
                // & -2 clears only bit 1; | 1 below sets it. Every other bit is kept.
                this.outlineFlags = (byte)((int)this.outlineFlags & -2);
                return;
            }
            this.outlineFlags = (byte)((int)this.outlineFlags | 1);
        }
        internal bool IsDirty()
        {
            return this.dirty;
        }
        internal void SetDirty(bool value)
        {
            this.dirty = value;
        }
        internal bool IsSelected()
        {
            return this.selected;
        }
        internal void SetSelected(bool value)
        {
            this.selected = value;
        }
        internal bool HasOutlineCollapsed()
        {
            // Bit 2 is the collapsed flag; GetRowHeight returns 0 for rows without a record while
            // it is set.
            return ((int)this.outlineFlags & 2) != 0;
        }
        internal void SetOutlineCollapsed(bool value)
        {
            if (value)
            {
                this.outlineFlags = (byte)((int)this.outlineFlags | 2);
                return;
            }
            // & -3 clears only bit 2.
            this.outlineFlags = (byte)((int)this.outlineFlags & -3);
        }
        public ColumnCollection ColumnCollection()
        {
            return this.columns;
        }
        internal byte OutlineLevelRow()
        {
            return this.outlineLevelRow;
        }
        internal void SetOutlineLevelRow(byte value)
        {
            this.outlineLevelRow = value;
        }
        internal byte OutlineLevelColumn()
        {
            return this.outlineLevelColumn;
        }
        internal void SetOutlineLevelColumn(byte value)
        {
            this.outlineLevelColumn = value;
        }
        public void SetCellStyle(int column, CellFormat5 format, StyleOptions options)
        {
            // Applies the style to the column record, creating it if absent.
            this.ColumnCollection().GetOrCreate(column).ApplyStyle(format, options);
        }
        public void SetRowStyle(int row, CellFormat5 format, StyleOptions options)
        {
            // Validates the row, then creates its record if needed before applying the style.
            StringHelper.CheckRow(row);
            this.Rows().FindOrInsertRow(row, false, true).ApplyStyle(format, options);
        }
        /// <summary>
        /// Applies a format to the whole sheet. With applyToColumns, a default column record is
        /// created or reused. Replace mode registers the format once and points the default column,
        /// every column record, every row when applyToRows, and every cell at that index,
        /// flattening rich text. Otherwise each distinct existing style index is merged with format
        /// once, and styleMap maps old to new so shared styles stay shared.
        /// </summary>
        public void ApplyStyle(CellFormat5 format, StyleOptions options, bool applyToRows, bool applyToColumns)
        {
            ColumnInfo defaultColumn = null;
            if (applyToColumns)
            {
                if (this.columns.DefaultColumn == null)
                {
                    defaultColumn = (this.columns.DefaultColumn = new ColumnInfo(0, this.sheet, this.columns.GetDefaultWidth()));
                }
                else
                {
                    defaultColumn = this.columns.DefaultColumn;
                    int lastIndex = this.columns.DefaultColumn.GetIndex();
                    if (this.columns.Count != 0)
                    {
                        // When a default column already exists, records are made for columns 0
                        // through its index, but only if some column record already exists.
                        for (int i = 0; i <= lastIndex; i++)
                        {
                            this.columns.GetOrCreate(i);
                        }
                    }
                }
            }
            if (options.IsReplace())
            {
                // AddFormat returns the workbook's index for the format, and every target shares
                // it.
                int styleIndex = this.Workbook().AddFormat(format);
                if (applyToColumns)
                {
                    defaultColumn.SetStyleIndex(styleIndex);
                    for (int j = 0; j < this.columns.Count; j++)
                    {
                        this.columns.GetAt(j).SetStyleIndex(styleIndex);
                    }
                }
                Row2 row = null;
                Cell cell = null;
                for (int k = 0; k < this.rows.Count; k++)
                {
                    row = this.rows.GetRow(k);
                    if (applyToRows)
                    {
                        row.SetStyleIndex(styleIndex);
                    }
                    System.Collections.ArrayList cells = row.GetCells();
                    for (int l = 0; l < cells.Count; l++)
                    {
                        cell = (Cell)cells[l];
                        cell.SetCalcIndex(styleIndex);
                        // Rich-text cells are reset to their plain display text so the single new
                        // style applies uniformly.
                        if (cell.HasRichText())
                        {
                            cell.SetText(cell.GetDisplayText());
                        }
                    }
                }
                return;
            }
            // styleMap is keyed by the old style index (a boxed int) and holds the new one;
            // reusing it avoids adding a format for every cell when many share a style.
            System.Collections.Hashtable styleMap = new System.Collections.Hashtable();
            int oldIndex = 0;
            if (applyToColumns)
            {
                CellFormat5 columnFormat = defaultColumn.GetStyle();
                // MergeStyle takes format and options and modifies the target style, which is then
                // added to the workbook.
                StringHelper.MergeStyle(format, columnFormat, options);
                oldIndex = defaultColumn.GetStyleIndex();
                defaultColumn.SetStyleIndex(this.Workbook().AddFormat(columnFormat));
                // Hashtable.Add throws on a duplicate key, so each old index is added only after
                // the lookup above missed.
                styleMap.Add(oldIndex, defaultColumn.GetStyleIndex());
                for (int m = 0; m < this.columns.Count; m++)
                {
                    ColumnInfo columnInfo = this.columns.GetAt(m);
                    if (styleMap[columnInfo.GetStyleIndex()] != null)
                    {
                        columnInfo.SetStyleIndex((int)styleMap[columnInfo.GetStyleIndex()]);
                    }
                    else
                    {
                        columnFormat = columnInfo.GetStyle();
                        StringHelper.MergeStyle(format, columnFormat, options);
                        oldIndex = columnInfo.GetStyleIndex();
                        columnInfo.SetStyleIndex(this.Workbook().AddFormat(columnFormat));
                        styleMap.Add(oldIndex, columnInfo.GetStyleIndex());
                    }
                }
            }
            for (int n = 0; n < this.rows.Count; n++)
            {
                Row2 row = this.rows.GetRow(n);
                if (applyToRows)
                {
                    // Rows with their own style are merged like columns; rows without one are
                    // recorded under key 15.
                    if (row.HasStyle())
                    {
                        if (styleMap[row.GetStyleIndex()] != null)
                        {
                            row.SetStyleIndex((int)styleMap[row.GetStyleIndex()]);
                        }
                        else
                        {
                            CellFormat5 rowFormat = row.GetStyle();
                            StringHelper.MergeStyle(format, rowFormat, options);
                            oldIndex = row.GetStyleIndex();
                            row.SetStyleIndex(this.Workbook().AddFormat(rowFormat));
                            styleMap.Add(oldIndex, row.GetStyleIndex());
                        }
                    }
                    else
                    {
                        if (styleMap[15] != null)
                        {
                            row.SetStyleIndex((int)styleMap[row.GetStyleIndex()]);
                        }
                        else
                        {
                            CellFormat5 rowFormat = row.GetStyle();
                            StringHelper.MergeStyle(format, rowFormat, options);
                            oldIndex = 15;
                            row.SetStyleIndex(this.Workbook().AddFormat(rowFormat));
                            styleMap.Add(15, row.GetStyleIndex());
                        }
                    }
                }
                for (int cellIndex = 0; cellIndex < row.CellCount(); cellIndex++)
                {
                    Cell cell = row.GetCellByIndex(cellIndex);
                    if (cell.HasRichText())
                    {
                        // Rich text runs receive the format through the cell's string holder
                        // before the cell's own style index is remapped.
                        cell.GetStringHolder().ApplyStyle(cell, format, options);
                    }
                    // Cells reuse an earlier mapping when their raw style index was already
                    // merged.
                    if (styleMap[cell.GetCalcIndexRaw()] != null)
                    {
                        cell.SetCalcIndex((int)styleMap[cell.GetCalcIndexRaw()]);
                    }
                    else
                    {
                        CellFormat5 cellFormat = cell.CreateStyleContext();
                        StringHelper.MergeStyle(format, cellFormat, options);
                        oldIndex = cell.GetCalcIndexRaw();
                        cell.SetCalcIndex(this.Workbook().AddFormat(cellFormat));
                        styleMap.Add(oldIndex, cell.GetCalcIndexRaw());
                    }
                }
            }
        }
        public void CopyRow(Worksheet3 source, int sourceColumn, int targetColumn)
        {
            // Copies one column from source through CopyRows with a count of 1.
            this.CopyRows(source, sourceColumn, targetColumn, 1);
        }
        /// <summary>
        /// Copies count columns from source, starting at sourceColumn, to targetColumn: column
        /// records, cells via PasteRange, merged areas, conditional formats, comments and shapes.
        /// Copying a column onto itself in the same sheet returns early without changes.
        /// </summary>
        public void CopyRows(Worksheet3 source, int sourceColumn, int targetColumn, int count)
        {
            this.Workbook().GetEngine().EnsureEditable();
            StringHelper.CheckColumn(sourceColumn);
            StringHelper.CheckColumn(targetColumn);
            if (source == this && sourceColumn == targetColumn)
            {
                return;
            }
            // Column records are visited in order; those in [sourceColumn, sourceColumn + count)
            // are copied to the same offset from targetColumn, and the scan stops at the first
            // record past the range.
            for (int i = 0; i < source.columns.Count; i++)
            {
                ColumnInfo columnInfo = source.columns.GetAt(i);
                if (columnInfo.GetIndex() >= sourceColumn)
                {
                    if (columnInfo.GetIndex() >= sourceColumn + count)
                    {
                        break;
                    }
                    this.columns.GetOrCreate(targetColumn + columnInfo.GetIndex() - sourceColumn).CopyFrom(columnInfo);
                }
            }
            this.rows.PasteRange(source.rows, sourceColumn, targetColumn, count);
            this.mergedRanges.CopyColumns(source.mergedRanges, sourceColumn, targetColumn, count);
            this.conditionalFormats.CopyColumns(source.conditionalFormats, sourceColumn, targetColumn, count);
            // Comments and shapes are copied only when the source sheet has any.
            if (source.sheet.GetCommentCollection().Count != 0)
            {
                this.sheet.GetCommentCollection().CopyColumns(source.sheet.GetCommentCollection(), sourceColumn, targetColumn, count, null);
            }
            if (source.sheet.GetShapes().Count != 0)
            {
                this.sheet.GetShapes().CopyColumns(source.sheet.GetShapes(), sourceColumn, targetColumn, count);
            }
        }
        public void CopyRange(Worksheet3 source, int sourceRow, int targetRow)
        {
            // Copies one row through CopyRangeWithCount.
            this.CopyRangeWithCount(source, sourceRow, targetRow, 1);
        }
        public void CopyRangeWithCount(Worksheet3 source, int sourceRow, int targetRow, int count)
        {
            // Copies with copyStyles true.
            this.CopyRangeWithOptions(source, sourceRow, targetRow, count, true);
        }
        /// <summary>
        /// Copies count rows from source, which may be this sheet, to targetRow: cells, merges,
        /// conditional formats lying fully inside the rows, groups, comments and shapes. Only the
        /// two start rows are range-checked.
        /// </summary>
        public void CopyRangeWithOptions(Worksheet3 source, int sourceRow, int targetRow, int count, bool copyStyles)
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (sourceRow < 0 || sourceRow > 1048575 || targetRow < 0 || targetRow > 1048575)
            {
                throw new ArgumentException("Row index is out of range.");
            }
            // Copying a row onto itself in the same sheet is a no-op.
            if (source == this && sourceRow == targetRow)
            {
                return;
            }
            this.rows.CopyRangeWithOptions(source.Rows(), sourceRow, targetRow, count, copyStyles);
            this.mergedRanges.CopyRows(source.mergedRanges, sourceRow, targetRow, count);
            int formatCount = source.conditionalFormats.Count;
            for (int i = 0; i < formatCount; i++)
            {
                ConditionalFormat sourceFormat = source.conditionalFormats.GetAt(i);
                CellArea2 sourceArea = sourceFormat.GetArea();
                // Only formats lying completely inside the copied rows are duplicated, keeping
                // offset and height and the same columns. Example: rows 2–4 copied to 10 with a
                // format on 3–4 give a new format on 11–12.
                if (sourceArea.StartRow >= sourceRow && sourceArea.EndRow < sourceRow + count)
                {
                    // CellArea2 is a value type, so default(...) gives a zeroed area whose fields
                    // are filled below.
                    CellArea2 targetArea = default(CellArea2);
                    int offset = sourceArea.StartRow - sourceRow;
                    int height = sourceArea.EndRow - sourceArea.StartRow;
                    targetArea.StartRow = targetRow + offset;
                    targetArea.EndRow = targetArea.StartRow + height;
                    targetArea.StartColumn = sourceArea.StartColumn;
                    targetArea.EndColumn = sourceArea.EndColumn;
                    ConditionalFormat targetFormat = new ConditionalFormat(this.conditionalFormats, targetArea);
                    targetFormat.CopyFrom(sourceFormat);
                    this.conditionalFormats.Add(targetFormat);
                }
            }
            if (source.sheet.GetGroupCollection().Count != 0)
            {
                this.sheet.GetGroupCollection().CopyRows(source.sheet.GetGroupCollection(), sourceRow, targetRow, count);
            }
            if (source.sheet.GetCommentCollection().Count != 0)
            {
                this.sheet.GetCommentCollection().CopyRows(source.sheet.GetCommentCollection(), sourceRow, targetRow, count, null);
            }
            if (source.sheet.GetShapesIfAny() != null && source.sheet.GetShapesIfAny().Count != 0)
            {
                this.sheet.GetShapes().CopyRows(source.sheet.GetShapesIfAny(), sourceRow, targetRow, count);
            }
        }
        /// <summary>
        /// Replaces this sheet's cell-level state with a copy of source's. Outline levels, default
        /// height and flags are taken first so the new RowCollection gets the right default height.
        /// Styles are copied when the context forces it, when both sheets share a workbook, or when
        /// the default fonts match. With no context, a fresh CopyContext is used as constructed.
        /// </summary>
        internal void CloneFrom(Worksheet3 source, CopyContext context)
        {
            this.Workbook().GetEngine().EnsureEditable();
            this.outlineLevelRow = source.outlineLevelRow;
            this.outlineLevelColumn = source.outlineLevelColumn;
            this.defaultRowHeight = source.defaultRowHeight;
            this.outlineFlags = source.outlineFlags;
            // The new collection's size is source's row count, at least 32.
            int capacity = (source.Rows().Count > 32) ? source.Rows().Count : 32;
            this.rows = new RowCollection(this, this.defaultRowHeight, capacity);
            if (context != null)
            {
                bool copyStyles = false;
                if (context.ForceStyles)
                {
                    copyStyles = true;
                }
                else if (this.Workbook() == source.Workbook())
                {
                    copyStyles = true;
                }
                else if (this.Workbook().GetDefaultFont().IsSameAs(source.Workbook().GetDefaultFont()))
                {
                    copyStyles = true;
                }
                // The decision is written onto the caller's context, so later steps such as
                // columns and page setup see it.
                context.CopyStyles = copyStyles;
            }
            else
            {
                context = new CopyContext();
            }
            // Rows and columns are always copied; the other collections only when the source has
            // entries.
            this.rows.CopyFrom(source.rows, context);
            this.columns.CopyFrom(source.columns, context);
            if (source.conditionalFormats.Count > 0)
            {
                this.conditionalFormats.CopyFrom(source.conditionalFormats);
            }
            if (source.entrySet.Count > 0)
            {
                this.entrySet.CopyFrom(source.entrySet);
            }
            this.customHeight = source.customHeight;
            this.isProtected = source.isProtected;
            if (source.mergedRanges.Count > 0)
            {
                this.mergedRanges.CopyFrom(source.mergedRanges);
            }
            this.pageSetup.CopyFrom(source.pageSetup, context);
            if (source.cellRanges.Count > 0)
            {
                for (int i = 0; i < source.cellRanges.Count; i++)
                {
                    CellRange2 sourceRange = source.cellRanges.GetAt(i);
                    // Each source range is rebuilt against this sheet and given the source's
                    // settings through Assign.
                    CellRange2 copiedRange = new CellRange2(sourceRange.FirstRow(), sourceRange.FirstColumn(), sourceRange.RowCount(), sourceRange.ColumnCount(), this);
                    copiedRange.Assign(sourceRange);
                }
            }
            if (source.entryCollection.Count > 0)
            {
                this.entryCollection.CopyFrom(source.entryCollection);
            }
        }
        public int GetRowLevel(int row)
        {
            // Outline level of a stored row, 0 when no record exists.
            Row2 found = this.rows.FindOrInsertRow(row, true, false);
            if (found == null)
            {
                return 0;
            }
            return (int)found.GetOutlineLevel();
        }
        public int GetColumnOutlineLevel(int column)
        {
            // Outline level of a column record, 0 when none exists.
            int index = this.columns.IndexOf(column);
            if (index == -1)
            {
                return 0;
            }
            return (int)this.columns.GetAt(index).GetOutlineLevel();
        }
        public int GetRowOutlineLevel()
        {
            return (int)this.outlineLevelRow;
        }
        public int GetColumnOutlineLevelMax()
        {
            return (int)this.outlineLevelColumn;
        }
        /// <summary>
        /// Finds the row or column record at index and, when it has an outline level, walks forward
        /// and backward over adjacent records with consecutive indexes and a level at least as
        /// high, calling SetHidden(false) on each. A gap in indexes or a lower level ends the walk,
        /// and level 0 does nothing.
        /// </summary>
        public void CollapseRows(bool isRow, int index)
        {
            int slot = -1;
            if (isRow)
            {
                // FindRowSlot returns false when no record exists, and then nothing happens.
                if (this.rows.FindRowSlot(index, out slot))
                {
                    Row2 start = this.rows.GetRow(slot);
                    if (start.GetOutlineLevel() == 0)
                    {
                        return;
                    }
                    Row2 row = null;
                    for (int i = slot; i < this.rows.Count; i++)
                    {
                        row = this.rows.GetRow(i);
                        // The index test keeps the walk on consecutive rows: slot + 2 must hold
                        // index + 2, so a missing row record ends the group.
                        if (row.Index != index + i - slot || start.GetOutlineLevel() > row.GetOutlineLevel())
                        {
                            break;
                        }
                        row.SetHidden(false);
                    }
                    for (int j = slot - 1; j >= 0; j--)
                    {
                        row = this.rows.GetRow(j);
                        if (row.Index != index - (slot - j) || start.GetOutlineLevel() > row.GetOutlineLevel())
                        {
                            break;
                        }
                        row.SetHidden(false);
                    }
                    return;
                }
            }
            else
            {
                // Columns work the same way through the column records' indexes.
                slot = this.columns.IndexOf(index);
                if (slot == -1)
                {
                    return;
                }
                ColumnInfo start = this.columns.GetAt(slot);
                if (start.GetOutlineLevel() == 0)
                {
                    return;
                }
                ColumnInfo column = null;
                for (int k = slot; k < this.columns.Count; k++)
                {
                    column = this.columns.GetAt(k);
                    if (column.GetIndex() != start.GetIndex() + k - slot || start.GetOutlineLevel() > column.GetOutlineLevel())
                    {
                        break;
                    }
                    column.SetHidden(false);
                }
                for (int l = slot - 1; l >= 0; l--)
                {
                    column = this.columns.GetAt(l);
                    if (column.GetIndex() != start.GetIndex() - (slot - l) || start.GetOutlineLevel() > column.GetOutlineLevel())
                    {
                        break;
                    }
                    column.SetHidden(false);
                }
            }
        }
        /// <summary>
        /// Uses the same group search as CollapseRows, but the whole group found is then marked
        /// with SetHidden(true). The bounds first and last are gathered before anything changes.
        /// </summary>
        public void ExpandRows(bool isRow, int index)
        {
            int slot = 0;
            if (isRow)
            {
                if (this.rows.FindRowSlot(index, out slot))
                {
                    Row2 start = this.rows.GetRow(slot);
                    if (start.GetOutlineLevel() == 0)
                    {
                        return;
                    }
                    int first = slot;
                    int last = slot;
                    Row2 row = null;
                    for (int i = slot + 1; i < this.rows.Count; i++)
                    {
                        row = this.rows.GetRow(i);
                        // Group membership requires consecutive indexes and a level at least the
                        // start row's level.
                        if (row.Index != start.Index + i - slot || start.GetOutlineLevel() > row.GetOutlineLevel())
                        {
                            break;
                        }
                        last = i;
                    }
                    for (int j = slot - 1; j >= 0; j--)
                    {
                        row = this.rows.GetRow(j);
                        if (row.Index != start.Index + j - slot || start.GetOutlineLevel() > row.GetOutlineLevel())
                        {
                            break;
                        }
                        first = j;
                    }
                    // Every record between first and last, inclusive, is updated.
                    while (first <= last)
                    {
                        this.rows.GetRow(first).SetHidden(true);
                        first++;
                    }
                    return;
                }
            }
            else
            {
                slot = this.columns.IndexOf(index);
                if (slot == -1)
                {
                    return;
                }
                ColumnInfo start = this.columns.GetAt(slot);
                if (start.GetOutlineLevel() == 0)
                {
                    return;
                }
                ColumnInfo column = null;
                int first = slot;
                int last = slot;
                for (int k = slot + 1; k < this.columns.Count; k++)
                {
                    column = this.columns.GetAt(k);
                    if (column.GetIndex() != start.GetIndex() + k - slot || start.GetOutlineLevel() > column.GetOutlineLevel())
                    {
                        break;
                    }
                    last = k;
                }
                for (int l = slot - 1; l >= 0; l--)
                {
                    column = this.columns.GetAt(l);
                    if (column.GetIndex() != start.GetIndex() + l - slot || start.GetOutlineLevel() > column.GetOutlineLevel())
                    {
                        break;
                    }
                    first = l;
                }
                while (first <= last)
                {
                    this.columns.GetAt(first).SetHidden(true);
                    first++;
                }
            }
        }
        public void ShowRows(int firstColumn, int lastColumn)
        {
            // Forwards with removeAll true, which clears outline level and hidden state for column
            // records in the range.
            this.SetRowsVisible(firstColumn, lastColumn, true);
        }
        /// <summary>
        /// Acts on column records in [firstColumn, lastColumn]. removeAll resets their level to 0
        /// and unhides them; otherwise each level drops by one and a column reaching 0 is unhidden.
        /// Columns without a record are skipped.
        /// </summary>
        public void SetRowsVisible(int firstColumn, int lastColumn, bool removeAll)
        {
            if (removeAll)
            {
                for (int i = firstColumn; i <= lastColumn; i++)
                {
                    int index = this.columns.IndexOf(i);
                    if (index != -1)
                    {
                        ColumnInfo column = this.columns.GetAt(index);
                        column.SetOutlineLevel(0);
                        column.SetHidden(false);
                    }
                }
            }
            else
            {
                for (int j = firstColumn; j <= lastColumn; j++)
                {
                    int index = this.columns.IndexOf(j);
                    if (index != -1)
                    {
                        ColumnInfo column = this.columns.GetAt(index);
                        if (column.GetOutlineLevel() > 0)
                        {
                            column.SetOutlineLevel((byte)(column.GetOutlineLevel() - 1));
                            if (column.GetOutlineLevel() == 0)
                            {
                                column.SetHidden(false);
                            }
                        }
                    }
                }
            }
            // Afterward outlineLevelRow is recomputed as the highest level left among all column
            // records; it is 0 when there are none.
            int maxLevel = 0;
            for (int k = 0; k < this.columns.Count; k++)
            {
                ColumnInfo column = this.columns.GetAt(k);
                if ((int)column.GetOutlineLevel() > maxLevel)
                {
                    maxLevel = (int)column.GetOutlineLevel();
                }
            }
            this.outlineLevelRow = (byte)maxLevel;
        }
        /// <summary>
        /// Raises each column's outline level by one, capped at 7. Columns without a record get one
        /// with style index 15 and level 1. outlineLevelRow keeps the highest level reached.
        /// </summary>
        public void OutlineColumnsIn(int firstColumn, int lastColumn)
        {
            for (int i = firstColumn; i <= lastColumn; i++)
            {
                int index = this.columns.IndexOf(i);
                if (index == -1)
                {
                    ColumnInfo column = this.columns.GetOrCreate(i);
                    column.SetStyleIndex(15);
                    column.SetOutlineLevel(1);
                    if (column.GetOutlineLevel() > this.outlineLevelRow)
                    {
                        this.outlineLevelRow = column.GetOutlineLevel();
                    }
                }
                else
                {
                    ColumnInfo column = this.columns.GetAt(index);
                    if (column.GetOutlineLevel() < 7)
                    {
                        column.SetOutlineLevel((byte)(column.GetOutlineLevel() + 1));
                    }
                    if (column.GetOutlineLevel() > this.outlineLevelRow)
                    {
                        this.outlineLevelRow = column.GetOutlineLevel();
                    }
                }
            }
        }
        /// <summary>
        /// Like OutlineColumnsIn, and also sets each column's hidden state to collapse. When
        /// collapsing, the group's edge column and its neighbour are marked collapsed: the column
        /// after lastColumn when the summary sits to the right, or the one before firstColumn
        /// otherwise.
        /// </summary>
        public void OutlineColumns(int firstColumn, int lastColumn, bool collapse)
        {
            for (int i = firstColumn; i <= lastColumn; i++)
            {
                int index = this.columns.IndexOf(i);
                ColumnInfo column;
                if (index == -1)
                {
                    column = this.columns.GetOrCreate(i);
                    column.SetStyleIndex(15);
                    column.SetOutlineLevel(1);
                    // Both branches apply collapse as the hidden state, so a false value also
                    // unhides.
                    column.SetHidden(collapse);
                    if (column.GetOutlineLevel() > this.outlineLevelRow)
                    {
                        this.outlineLevelRow = column.GetOutlineLevel();
                    }
                }
                else
                {
                    column = this.columns.GetAt(index);
                    if (column.GetOutlineLevel() < 7)
                    {
                        column.SetOutlineLevel((byte)(column.GetOutlineLevel() + 1));
                    }
                    column.SetHidden(collapse);
                    if (column.GetOutlineLevel() > this.outlineLevelRow)
                    {
                        this.outlineLevelRow = column.GetOutlineLevel();
                    }
                }
                if (collapse)
                {
                    if (i == lastColumn && this.sheet.GetOutlineSettings().SummaryColumnRight)
                    {
                        column.SetCollapsed(true);
                        // No neighbour exists past column 16383, so only the group's own column is
                        // marked there.
                        if (i < 16383)
                        {
                            index = this.columns.IndexOf(i + 1);
                            if (index != -1)
                            {
                                column = this.columns.GetAt(index);
                            }
                            else
                            {
                                column = this.columns.GetOrCreate(i + 1);
                                // A neighbour without a record gets one with style index 15 before
                                // it is marked.
                                column.SetStyleIndex(15);
                            }
                            column.SetCollapsed(true);
                        }
                    }
                    else
                    {
                        if (i == firstColumn && !this.sheet.GetOutlineSettings().SummaryColumnRight)
                        {
                            column.SetCollapsed(true);
                            // Column 0 has no left neighbour, so only the group's own column is
                            // marked there.
                            if (i > 0)
                            {
                                index = this.columns.IndexOf(i - 1);
                                if (index != -1)
                                {
                                    column = this.columns.GetAt(index);
                                }
                                else
                                {
                                    column = this.columns.GetOrCreate(i - 1);
                                    column.SetStyleIndex(15);
                                }
                                column.SetCollapsed(true);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes or lowers row outline levels in the range; rows reaching 0 are unhidden and
        /// uncollapsed. Then outlineLevelColumn is lowered by the smallest gap between it and any
        /// row's level, so it drops only when no row is still at the maximum.
        /// </summary>
        public void OutlineRows(int firstRow, int lastRow, bool removeAll)
        {
            // The whole row range is validated up front.
            StringHelper.CheckRowRange(firstRow, lastRow);
            if (removeAll)
            {
                for (int i = firstRow; i <= lastRow; i++)
                {
                    int index = this.rows.FindRowIndex(i);
                    if (index != -1)
                    {
                        Row2 row = this.rows.GetRow(index);
                        row.SetOutlineLevel(0);
                        row.SetHidden(false);
                        row.SetCollapsed(false);
                    }
                }
            }
            else
            {
                for (int j = firstRow; j <= lastRow; j++)
                {
                    int index = this.rows.FindRowIndex(j);
                    if (index != -1)
                    {
                        Row2 row = this.rows.GetRow(index);
                        if (row.GetOutlineLevel() > 0)
                        {
                            row.SetOutlineLevel((byte)(row.GetOutlineLevel() - 1));
                        }
                        if (row.GetOutlineLevel() == 0)
                        {
                            row.SetHidden(false);
                            row.SetCollapsed(false);
                        }
                    }
                }
            }
            // Example: maximum 3 with rows at levels 1 and 2 → smallest gap 1 → maximum becomes 2.
            // A row still at 3 returns early and leaves it unchanged. With no rows, the reduction
            // is the full maximum, setting it to 0.
            int reduction = (int)this.outlineLevelColumn;
            for (int k = 0; k < this.rows.Count; k++)
            {
                Row2 row = this.rows.GetRow(k);
                int difference = (int)(this.outlineLevelColumn - row.GetOutlineLevel());
                if (difference == 0)
                {
                    return;
                }
                if (difference < reduction)
                {
                    reduction = difference;
                }
            }
            this.outlineLevelColumn = (byte)((int)this.outlineLevelColumn - reduction);
        }
        public void ShowOutlineRows(int firstRow, int lastRow)
        {
            // Lowers levels by one through OutlineRows with removeAll false.
            this.OutlineRows(firstRow, lastRow, false);
        }
        /// <summary>
        /// Row version of OutlineColumns: creates missing rows, raises levels to at most 7, sets
        /// hidden to collapse, keeps outlineLevelColumn as the maximum, and when collapsing marks
        /// the summary row below lastRow or above firstRow as collapsed.
        /// </summary>
        public void OutlineRowRange(int firstRow, int lastRow, bool collapse)
        {
            StringHelper.CheckRowRange(firstRow, lastRow);
            for (int i = firstRow; i <= lastRow; i++)
            {
                // Rows are fetched so that a missing one is created; the result is used without a
                // null check.
                Row2 row = this.rows.FindOrInsertRow(i, false, true);
                if (row.GetOutlineLevel() < 7)
                {
                    row.SetOutlineLevel((byte)(row.GetOutlineLevel() + 1));
                }
                row.SetHidden(collapse);
                if ((int)row.GetOutlineLevel() > (int)this.outlineLevelColumn)
                {
                    this.outlineLevelColumn = row.GetOutlineLevel();
                }
                if (collapse)
                {
                    if (i == lastRow && this.sheet.GetOutlineSettings().SummaryRowBelow)
                    {
                        row.SetCollapsed(true);
                        // No row exists past 1048575, so only the group's last row is marked
                        // there.
                        if (i < 1048575)
                        {
                            row = this.rows.FindOrInsertRow(i + 1, false, true);
                            row.SetCollapsed(true);
                        }
                    }
                    else
                    {
                        if (i == firstRow && !this.sheet.GetOutlineSettings().SummaryRowBelow)
                        {
                            row.SetCollapsed(true);
                            if (i > 0)
                            {
                                row = this.rows.FindOrInsertRow(i - 1, false, true);
                                row.SetCollapsed(true);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Like OutlineRowRange but leaves hidden and collapsed state unchanged.
        /// </summary>
        public void OutlineRowRangeNoHide(int firstRow, int lastRow)
        {
            StringHelper.CheckRowRange(firstRow, lastRow);
            for (int i = firstRow; i <= lastRow; i++)
            {
                Row2 row = this.rows.FindOrInsertRow(i, false, true);
                if (row.GetOutlineLevel() < 7)
                {
                    row.SetOutlineLevel((byte)(row.GetOutlineLevel() + 1));
                }
                if ((int)row.GetOutlineLevel() > (int)this.outlineLevelColumn)
                {
                    this.outlineLevelColumn = row.GetOutlineLevel();
                }
            }
        }
        /// <summary>
        /// Deletes a single column through DeleteColumnAt, which updates nothing on other sheets,
        /// and then optionally refreshes the reference table and shifts other sheets' formula and
        /// validation references by -1.
        /// </summary>
        public void DeleteColumn(int column, bool updateReferences)
        {
            this.Workbook().GetEngine().EnsureEditable();
            this.DeleteColumnAt(column);
            if (updateReferences)
            {
                this.Workbook().GetReferenceTable().RefreshReferences(this.Workbook().GetBookIndex(), this.sheet.GetIndex());
                for (int i = 0; i < this.Workbook().Count; i++)
                {
                    // This sheet's own formulas are not shifted in this loop; only other sheets
                    // are visited.
                    if (i != this.sheet.GetIndex())
                    {
                        Worksheet4 otherSheet = this.Workbook().GetSheet(i);
                        Worksheet3 otherCells = otherSheet.GetCells();
                        for (int j = 0; j < otherCells.rows.Count; j++)
                        {
                            Row2 row = otherCells.rows.GetRow(j);
                            for (int k = 0; k < row.CellCount(); k++)
                            {
                                Cell cell = row.GetCellByIndex(k);
                                if (cell.HasFormula())
                                {
                                    cell.InsertColumnShift(column, -1, this.sheet, false);
                                }
                            }
                        }
                        if (otherSheet.GetDataValidations().Count > 0)
                        {
                            otherSheet.GetDataValidations().ShiftColumns(column, -1, this.sheet, false);
                        }
                    }
                }
            }
        }
        public void DeleteColumnAt(int column)
        {
            this.DeleteColumns(column, 1, false);
        }
        /// <summary>
        /// Removes count columns at column: column records, the last-column marker, cells, and then
        /// every column-positioned structure on this sheet (merges, shapes, conditional formats,
        /// registered ranges, names, comments, groups, autofilter, selections, validations, tables,
        /// list objects) shifted by -count. With updateReferences, other sheets' formulas and
        /// validations are shifted as well.
        /// </summary>
        public void DeleteColumns(int column, int count, bool updateReferences)
        {
            this.Workbook().GetEngine().EnsureEditable();
            StringHelper.CheckColumn(column);
            this.columns.RemoveRange(column, count);
            // A marker at or right of the deletion moves left by count: marker 10 with 2 columns
            // deleted at 3 gives 8.
            if ((int)this.defaultCharWidth >= column)
            {
                this.defaultCharWidth -= (short)count;
            }
            // rows.DeleteRows is given the column and count here.
            this.rows.DeleteRows(column, count);
            if (updateReferences)
            {
                this.Workbook().GetReferenceTable().RefreshReferences(this.Workbook().GetBookIndex(), this.sheet.GetIndex());
                for (int i = 0; i < this.Workbook().Count; i++)
                {
                    if (i != this.sheet.GetIndex())
                    {
                        Worksheet4 otherSheet = this.Workbook().GetSheet(i);
                        Worksheet3 otherCells = otherSheet.GetCells();
                        for (int j = 0; j < otherCells.rows.Count; j++)
                        {
                            Row2 row = otherCells.rows.GetRow(j);
                            for (int k = 0; k < row.CellCount(); k++)
                            {
                                Cell cell = row.GetCellByIndex(k);
                                if (cell.HasFormula())
                                {
                                    cell.InsertColumnShift(column, -count, this.sheet, false);
                                }
                            }
                        }
                        if (otherSheet.GetDataValidations().Count > 0)
                        {
                            otherSheet.GetDataValidations().ShiftColumns(column, -count, this.sheet, false);
                        }
                    }
                }
            }
            // For the three legacy versions (Xls97, Xls2000, Xls2003), the merge collection is
            // switched to legacy mode before it is shifted.
            if (this.sheet.GetOwner().GetVersion() == AccessMode2.Xls97 || this.sheet.GetOwner().GetVersion() == AccessMode2.Xls2000 || this.sheet.GetOwner().GetVersion() == AccessMode2.Xls2003)
            {
                this.mergedRanges.SetLegacyMode(true);
            }
            this.mergedRanges.ShiftColumns(column, -count);
            if (this.sheet.GetShapesIfAny() != null)
            {
                this.sheet.GetShapes().ShiftColumns(column, -count, this.sheet, true);
            }
            this.conditionalFormats.ShiftColumns(column, -count);
            // Registered ranges move through Offset with the same column and negative count.
            foreach (object item in this.cellRanges)
            {
                ((CellRange2)item).Offset(column, -count);
            }
            this.Workbook().GetNames().ShiftColumns(this.sheet.GetIndex(), column, -count);
            this.sheet.GetCommentCollection().ShiftColumns(column, -count);
            if (this.sheet.groupCollection != null)
            {
                this.sheet.groupCollection.ShiftColumns(column, -count);
            }
            if (this.sheet.HasAutoFilter())
            {
                this.sheet.GetAutoFilter().ShiftColumns(column, -count);
            }
            this.sheet.GetSelections().ShiftColumns(column, -count);
            if (this.sheet.GetDataValidationCount() != 0)
            {
                this.sheet.GetDataValidation().ShiftColumns(column, -count);
            }
            if (this.sheet.GetTables().Count != 0)
            {
                this.sheet.GetTables().ShiftColumns(this, column, -count, true);
            }
            if (this.sheet.GetListObjects().Count != 0)
            {
                this.sheet.GetListObjects().ShiftColumns(column, -count);
            }
        }
        /// <summary>
        /// Tells whether a rectangle can move. List objects must allow it, and every shared-formula
        /// master's range and every table range must be compatible with the rectangle according to
        /// RangeShifter.IsCompatible. All cells are scanned, so the cost grows with sheet size.
        /// </summary>
        public bool CanMoveRange(int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            CellArea2 source = default(CellArea2);
            source.StartRow = firstRow;
            // The rectangle's last row and column are derived as first + count - 1.
            source.EndRow = firstRow + rowCount - 1;
            source.StartColumn = firstColumn;
            source.EndColumn = firstColumn + columnCount - 1;
            if (this.sheet.GetListObjects().Count != 0 && !this.sheet.GetListObjects().CanMove(firstRow, firstColumn, rowCount, columnCount))
            {
                return false;
            }
            for (int i = 0; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                for (int j = 0; j < row.CellCount(); j++)
                {
                    Cell cell = row.GetCellByIndex(j);
                    if (cell.GetValueKindInternal() == CellKind.Formula && cell.IsSharedFormulaMaster())
                    {
                        CellArea2 arrayArea = cell.GetSharedFormulaRange();
                        if (!RangeShifter.IsCompatible(source, arrayArea))
                        {
                            return false;
                        }
                    }
                }
            }
            if (this.sheet.tableRanges != null)
            {
                for (int k = 0; k < this.sheet.tableRanges.Count; k++)
                {
                    CellArea2 tableArea = this.sheet.tableRanges.GetAt(k).GetArea();
                    if (!RangeShifter.IsCompatible(source, tableArea))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Removes count rows starting at row and shifts every row-positioned structure on this
        /// sheet by -count. Zero or negative count returns false with no change; otherwise true.
        /// </summary>
        public bool DeleteRows(int row, int count)
        {
            if (count <= 0)
            {
                return false;
            }
            this.Workbook().GetEngine().EnsureEditable();
            StringHelper.CheckRow(row);
            // Count is trimmed so the range ends at the last row: row 1048570 with 10 rows gives
            // 1048576 - 1048570 = 6.
            if (row + count > 1048576)
                count = 1048576 - row;
            // Cells go first, then each dependent structure is shifted by the same amount in turn.
            this.rows.DeleteRowsShift(row, count);
            this.Workbook().GetNames().ShiftRows(this.sheet.GetIndex(), row, -count);
            if (this.sheet.GetShapesIfAny() != null)
            {
                this.sheet.GetShapes().ShiftRows(row, -count, this.sheet, true);
            }
            if (this.sheet.protectedRanges != null)
            {
                this.sheet.protectedRanges.ShiftRows(row, -count);
            }
            this.mergedRanges.ShiftRows(row, -count);
            foreach (object item in this.cellRanges)
            {
                ((CellRange2)item).AdjustBounds(row, -count);
            }
            if (this.sheet.GetDataValidationCount() != 0)
            {
                this.sheet.GetDataValidation().ShiftRows(row, -count);
            }
            this.conditionalFormats.ShiftRows(row, -count);
            this.sheet.GetCommentCollection().ShiftRows(row, -count);
            if (this.sheet.groupCollection != null)
            {
                this.sheet.GetGroupCollection().ShiftRows(row, -count);
            }
            if (this.sheet.HasAutoFilter())
            {
                this.sheet.GetAutoFilter().ShiftRows(row, -count);
            }
            this.sheet.GetSelections().ShiftRows(row, -count);
            if (this.sheet.GetPivotCollection().Count != 0)
            {
                this.sheet.GetPivotCollection().ShiftRows(row, -count);
            }
            if (this.sheet.GetListObjects().Count != 0)
            {
                this.sheet.GetListObjects().ShiftRows(row, -count);
            }
            if (this.sheet.GetTables().Count != 0)
            {
                this.sheet.GetTables().ShiftRows(this, row, -count, true);
            }
            if (this.sheet.tableRanges != null && this.sheet.tableRanges.Count != 0)
            {
                this.sheet.tableRanges.ShiftRows(row, -count);
            }
            if (this.Workbook().GetSlicers() != null && this.Workbook().GetSlicers().Count != 0)
            {
                this.Workbook().GetSlicers().ShiftRows(row, -count, this.sheet);
            }
            return true;
        }
        public void DeleteRow(int row)
        {
            StringHelper.CheckRow(row);
            this.DeleteRows(row, 1);
        }
        /// <summary>
        /// Like DeleteRows, then with updateReferences shifts other sheets' formula and validation
        /// references by -count.
        /// </summary>
        public void DeleteRowsWithShift(int row, int count, bool updateReferences)
        {
            this.DeleteRows(row, count);
            if (updateReferences)
            {
                this.Workbook().GetReferenceTable().RefreshReferences(this.Workbook().GetBookIndex(), this.sheet.GetIndex());
                for (int i = 0; i < this.Workbook().Count; i++)
                {
                    if (i != this.sheet.GetIndex())
                    {
                        Worksheet4 otherSheet = this.Workbook().GetSheet(i);
                        Worksheet3 otherCells = otherSheet.GetCells();
                        for (int j = 0; j < otherCells.rows.Count; j++)
                        {
                            Row2 otherRow = otherCells.rows.GetRow(j);
                            for (int k = 0; k < otherRow.CellCount(); k++)
                            {
                                Cell cell = otherRow.GetCellByIndex(k);
                                if (cell.HasFormula())
                                {
                                    cell.InsertRowShift(row, -count, this.sheet, false);
                                }
                            }
                        }
                        if (otherSheet.GetDataValidations().Count > 0)
                        {
                            otherSheet.GetDataValidations().ShiftRows(row, -count, this.sheet, false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Despite operating by column indexes, this trims columns: it drops column records past
        /// the last-column marker, then deletes every column from the marker down to 0 that has no
        /// non-empty cell. An empty sheet first resets rows and clears columns. Deleting right to
        /// left keeps lower indexes valid.
        /// </summary>
        public void RemoveTrailingEmptyRows()
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (this.RowCount() == 0)
            {
                this.rows.ResetAll();
                this.columns.Clear();
            }
            // With the marker at -1, every column record is removed and the loop below does not
            // run.
            if (this.columns.Count > 0 && (int)this.defaultCharWidth < this.columns.GetAt(this.columns.Count - 1).GetIndex())
            {
                for (int i = this.columns.Count - 1; i >= 0; i--)
                {
                    if ((int)this.columns.GetAt(i).GetIndex() <= (int)this.defaultCharWidth)
                    {
                        break;
                    }
                    this.columns.RemoveAt(i);
                }
            }
            for (int j = (int)this.defaultCharWidth; j >= 0; j--)
            {
                // IsRowEmpty checks a column index, matching the DeleteColumnAt call that follows.
                if (this.IsRowEmpty(j))
                {
                    this.DeleteColumnAt(j);
                }
            }
        }
        /// <summary>
        /// True when no row has a non-empty cell at the given column index.
        /// </summary>
        public bool IsRowEmpty(int column)
        {
            this.Workbook().GetEngine().EnsureEditable();
            Cell cell = null;
            for (int i = 0; i < this.rows.Count; i++)
            {
                cell = this.rows.GetRow(i).FindCell(column);
                if (cell != null && !cell.IsEmpty())
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Scans rows bottom-up and deletes every gap between non-blank rows, including blank
        /// stored rows below the last content row, then deletes everything above the first
        /// non-blank row, so content rows end up packed from row 0 in order. Example: content rows
        /// 2, 5 and 6 → rows 3–4 deleted, then rows 0–1, leaving content on rows 0, 1 and 2.
        /// </summary>
        public void RemoveEmptyRows()
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (this.RowCount() == 0)
            {
                this.rows.ResetAll();
                this.columns.Clear();
            }
            int nextRow = -1;
            for (int i = this.rows.Count - 1; i >= 0; i--)
            {
                Row2 row = this.rows.GetRow(i);
                if (!row.IsBlank())
                {
                    // The first non-blank row seen from the bottom sets the bound; gaps are
                    // measured from it.
                    if (nextRow == -1)
                    {
                        nextRow = row.Index;
                    }
                    else
                    {
                        if (nextRow != row.Index)
                        {
                            // Adjacent rows have a gap of exactly 1, so only real gaps are
                            // deleted; deleting above the bound never shifts rows not yet visited.
                            if (nextRow - row.Index > 1)
                            {
                                this.DeleteRows(row.Index + 1, nextRow - row.Index - 1);
                            }
                            nextRow = row.Index;
                        }
                    }
                }
                else
                {
                    if (nextRow == -1)
                    {
                        // A blank row at the bottom sets the bound one past itself, so it falls
                        // inside the next gap deleted.
                        nextRow = row.Index + 1;
                    }
                }
            }
            if (nextRow >= 0)
            {
                // Deletes rows 0 through nextRow - 1, moving the topmost content row to row 0;
                // when every stored row is blank, this removes them all.
                this.DeleteRows(0, nextRow);
                return;
            }
            // Reached only when there are no stored rows at all.
            this.rows.ResetAll();
            this.columns.Clear();
        }
        public void InsertRows(int column, int count)
        {
            // Inserts count columns at column through InsertRowsWithOptions with default options.
            this.InsertRowsWithOptions(column, count, null);
        }
        /// <summary>
        /// Inserts count columns before column. Cells shift right, the last-column marker moves
        /// (capped at 16383), column records are inserted, and shapes, comments, groups,
        /// conditional formats, merges, registered ranges, names, protected ranges, autofilter,
        /// selections, validations, tables and list objects shift by +count. With
        /// insertOption.Visible, new columns copy styles from a template column.
        /// </summary>
        public void InsertRowsWithOptions(int column, int count, DisplayDefaults insertOption)
        {
            if (insertOption == null)
            {
                insertOption = new DisplayDefaults();
            }
            this.Workbook().GetEngine().EnsureEditable();
            StringHelper.CheckColumn(column);
            this.rows.ShiftCellsRight(column, count);
            // The marker moves only when the insertion is at or left of it.
            if (column <= (int)this.defaultCharWidth)
            {
                this.defaultCharWidth += (short)count;
                if ((int)this.defaultCharWidth > 16383)
                {
                    this.defaultCharWidth = (short)16383;
                }
            }
            this.columns.InsertRange(column, count, insertOption);
            if (this.sheet.GetShapesIfAny() != null)
            {
                this.sheet.GetShapes().ShiftColumns(column, count, this.sheet, true);
            }
            this.sheet.GetCommentCollection().ShiftColumns(column, count);
            if (this.sheet.groupCollection != null)
            {
                this.sheet.groupCollection.ShiftColumns(column, count);
            }
            this.conditionalFormats.ShiftColumns(column, count);
            this.mergedRanges.ShiftColumns(column, count);
            if (insertOption.Visible)
            {
                // Index above -1 picks the template explicitly; CopyColumnFormats then reads the
                // column just left of the chosen one.
                int sourceColumn = (insertOption.Index > -1) ? insertOption.Index : column;
                this.CopyColumnFormats(column, count, sourceColumn);
            }
            foreach (object item in this.cellRanges)
            {
                ((CellRange2)item).Offset(column, count);
            }
            this.Workbook().GetNames().ShiftColumns(this.sheet.GetIndex(), column, count);
            if (this.sheet.protectedRanges != null)
            {
                this.sheet.protectedRanges.ShiftColumns(column, count);
            }
            if (this.sheet.HasAutoFilter())
            {
                this.sheet.GetAutoFilter().ShiftColumns(column, count);
            }
            this.sheet.GetSelections().ShiftColumns(column, count);
            if (this.sheet.GetDataValidationCount() != 0)
            {
                this.sheet.GetDataValidation().ShiftColumns(column, count);
            }
            if (this.sheet.GetTables().Count != 0)
            {
                this.sheet.GetTables().ShiftColumns(this, column, count, true);
            }
            if (this.sheet.GetListObjects().Count != 0)
            {
                this.sheet.GetListObjects().ShiftColumns(column, count);
            }
        }
        public void InsertRowsAndShift(int column, int count, bool updateReferences)
        {
            this.InsertRowsAndShiftWithOptions(column, count, updateReferences, null);
        }
        /// <summary>
        /// With updateReferences, array formulas on other sheets are refreshed before their column
        /// references are shifted right by count.
        /// </summary>
        public void InsertRowsAndShiftWithOptions(int column, int count, bool updateReferences, DisplayDefaults insertOptions)
        {
            this.Workbook().GetEngine().EnsureEditable();
            this.InsertRowsWithOptions(column, count, insertOptions);
            if (updateReferences)
            {
                this.Workbook().GetReferenceTable().RefreshReferences(this.Workbook().GetBookIndex(), this.sheet.GetIndex());
                for (int i = 0; i < this.Workbook().Count; i++)
                {
                    if (i != this.sheet.GetIndex())
                    {
                        Worksheet4 otherSheet = this.Workbook().GetSheet(i);
                        Worksheet3 otherCells = otherSheet.GetCells();
                        for (int j = 0; j < otherCells.Rows().Count; j++)
                        {
                            Row2 row = otherCells.Rows().GetRow(j);
                            for (int k = 0; k < row.CellCount(); k++)
                            {
                                Cell cell = row.GetCellByIndex(k);
                                if (cell.HasFormula())
                                {
                                    if (cell.IsArrayFormula())
                                    {
                                        cell.RefreshSharedFormula();
                                    }
                                    cell.InsertColumnShift(column, count, this.sheet, false);
                                }
                            }
                        }
                        if (otherSheet.GetDataValidations().Count > 0)
                        {
                            otherSheet.GetDataValidations().ShiftColumns(column, count, this.sheet, false);
                        }
                    }
                }
            }
        }
        public void InsertRow(int column, bool updateReferences)
        {
            // Single-column insert with reference updates as requested.
            this.InsertRowsAndShift(column, 1, updateReferences);
        }
        public void InsertSingleRow(int column)
        {
            // Single-column insert without reference updates.
            this.InsertRows(column, 1);
        }
        public void InsertColumns(int row, int count, bool updateReferences)
        {
            this.InsertColumnsWithOptions(row, count, updateReferences, null);
        }
        /// <summary>
        /// Inserts count rows at row through InsertColumnRangeInternal, then optionally shifts
        /// other sheets' formulas down, refreshing array formulas first, and shifts their
        /// validations.
        /// </summary>
        public void InsertColumnsWithOptions(int row, int count, bool updateReferences, DisplayDefaults insertOptions)
        {
            this.InsertColumnRangeInternal(row, count, insertOptions);
            if (updateReferences)
            {
                this.Workbook().GetReferenceTable().RefreshReferences(this.Workbook().GetBookIndex(), this.sheet.GetIndex());
                for (int i = 0; i < this.Workbook().Count; i++)
                {
                    if (i != this.sheet.GetIndex())
                    {
                        Worksheet4 otherSheet = this.Workbook().GetSheet(i);
                        Worksheet3 otherCells = otherSheet.GetCells();
                        for (int j = 0; j < otherCells.Rows().Count; j++)
                        {
                            Row2 otherRow = otherCells.Rows().GetRow(j);
                            for (int k = 0; k < otherRow.CellCount(); k++)
                            {
                                Cell cell = otherRow.GetCellByIndex(k);
                                if (cell.HasFormula())
                                {
                                    if (cell.IsArrayFormula())
                                    {
                                        cell.RefreshSharedFormula();
                                    }
                                    cell.InsertRowShift(row, count, this.sheet, false);
                                }
                            }
                        }
                        if (otherSheet.GetDataValidations().Count != 0)
                        {
                            otherSheet.GetDataValidations().ShiftRows(row, count, this.sheet, false);
                        }
                    }
                }
            }
        }
        public void InsertColumnRange(int row, int count)
        {
            this.InsertColumnRangeInternal(row, count, null);
        }
        /// <summary>
        /// Inserts count rows at row: cells through rows.InsertCells, then names, protected ranges,
        /// shapes, conditional formats, merges, registered ranges, validations, comments, groups,
        /// autofilter, selections, pivots, list objects, tables, table ranges and slicers shift
        /// down by count.
        /// </summary>
        internal void InsertColumnRangeInternal(int row, int count, DisplayDefaults insertOption)
        {
            if (insertOption == null)
            {
                insertOption = new DisplayDefaults();
            }
            this.Workbook().GetEngine().EnsureEditable();
            StringHelper.CheckRow(row);
            // Count is trimmed to end at the last row: row 1048570 with 10 rows becomes 6.
            if (row + count > 1048575)
            {
                count = 1048575 - row + 1;
            }
            // A zero count, given or after trimming, does nothing.
            if (count == 0)
            {
                return;
            }
            this.rows.InsertCells(row, count, insertOption);
            this.Workbook().GetNames().ShiftRows(this.sheet.GetIndex(), row, count);
            if (this.sheet.protectedRanges != null)
            {
                this.sheet.protectedRanges.ShiftRows(row, count);
            }
            if (this.sheet.GetShapesIfAny() != null && this.sheet.GetShapesIfAny().Count != 0)
            {
                this.sheet.GetShapes().ShiftRows(row, count, this.sheet, true);
            }
            this.conditionalFormats.ShiftRows(row, count);
            // Merges receive insertOption.Index - 1 as an extra argument; the default
            // DisplayDefaults supplies its Index.
            this.mergedRanges.InsertRows(row, count, insertOption.Index - 1);
            foreach (object item in this.cellRanges)
            {
                ((CellRange2)item).AdjustBounds(row, count);
            }
            if (this.sheet.GetDataValidationCount() != 0)
            {
                this.sheet.GetDataValidation().ShiftRows(row, count);
            }
            this.sheet.GetCommentCollection().ShiftRows(row, count);
            this.sheet.GetGroupCollection().ShiftRows(row, count);
            if (this.sheet.HasAutoFilter())
            {
                this.sheet.GetAutoFilter().ShiftRows(row, count);
            }
            this.sheet.GetSelections().ShiftRows(row, count);
            if (this.sheet.GetPivotCollection().Count != 0)
            {
                this.sheet.GetPivotCollection().ShiftRows(row, count);
            }
            if (this.sheet.GetListObjects().Count != 0)
            {
                this.sheet.GetListObjects().ShiftRows(row, count);
            }
            if (this.sheet.GetTables().Count != 0)
            {
                this.sheet.GetTables().ShiftRows(this, row, count, true);
            }
            if (this.sheet.tableRanges != null && this.sheet.tableRanges.Count != 0)
            {
                this.sheet.tableRanges.ShiftRows(row, count);
            }
            if (this.Workbook().GetSlicers() != null && this.Workbook().GetSlicers().Count != 0)
            {
                this.Workbook().GetSlicers().ShiftRows(row, count, this.sheet);
            }
        }
        /// <summary>
        /// Row insert for ScaleOptions. Shapes shift only when options.ShiftShapes is set, and only
        /// conditional formats, merges, registered ranges, comments, names and groups are updated
        /// besides the cells.
        /// </summary>
        internal void InsertRowsScaled(int row, int count, ScaleOptions options)
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (count == 0)
            {
                return;
            }
            this.rows.InsertRowsWithFormat(row, count, options);
            if (options.ShiftShapes && this.sheet.GetShapesIfAny() != null && this.sheet.GetShapesIfAny().Count != 0)
            {
                this.sheet.GetShapes().ShiftRows(row, count, this.sheet, true);
            }
            this.conditionalFormats.ShiftRows(row, count);
            this.mergedRanges.ShiftRows(row, count);
            foreach (object item in this.cellRanges)
            {
                ((CellRange2)item).AdjustBounds(row, count);
            }
            this.sheet.GetCommentCollection().ShiftRows(row, count);
            this.Workbook().GetNames().ShiftRows(this.sheet.GetIndex(), row, count);
            this.sheet.GetGroupCollection().ShiftRows(row, count);
        }
        public void InsertColumn(int row)
        {
            this.InsertColumnRange(row, 1);
        }
        /// <summary>
        /// Copies each cell's style index from column sourceColumn - 1 to the same row in every new
        /// column firstColumn to firstColumn + count - 1. It returns early at column 0 or source 0,
        /// and when the template column has no cells.
        /// </summary>
        private void CopyColumnFormats(int firstColumn, int count, int sourceColumn)
        {
            if (firstColumn <= 0)
            {
                return;
            }
            if (sourceColumn <= 0)
            {
                return;
            }
            System.Collections.Hashtable sourceCells = new System.Collections.Hashtable();
            for (int i = 0; i < this.Rows().Count; i++)
            {
                Cell cell = this.Rows().GetRow(i).FindCell(sourceColumn - 1);
                if (cell != null)
                {
                    // Keyed by the cell's row index for the copy loop below.
                    sourceCells.Add(cell.GetRow(), cell);
                }
            }
            if (sourceCells.Count == 0)
            {
                return;
            }
            for (int j = 0; j < count; j++)
            {
                foreach (int rowIndex in sourceCells.Keys)
                {
                    Cell sourceCell = (Cell)sourceCells[rowIndex];
                    // FetchCellOrNull creates target cells as needed; only the style index is
                    // copied, not the values.
                    this.FetchCellOrNull(rowIndex, firstColumn + j, false).SetCalcIndex(sourceCell.GetCalcIndexRaw());
                }
            }
        }
        /// <summary>
        /// After cells shift right to open count columns at firstColumn, cells in rows firstRow to
        /// lastRow of the new columns take the neighbour's style: the column before for
        /// FormatAsBefore, or the column after the inserted block (firstColumn + count) for
        /// FormatAsAfter. With other options no neighbour is read, but the column-style fallback
        /// below still runs.
        /// </summary>
        private void ApplyColumnFormatsForInsert(int firstColumn, int count, int firstRow, int lastRow, MellaRio.InsertOptionsType insertOptions)
        {
            if (firstColumn <= 0)
            {
                return;
            }
            System.Collections.Hashtable styleMap = new System.Collections.Hashtable();
            int index = -1;
            if (insertOptions == MellaRio.InsertOptionsType.FormatAsBefore)
            {
                // The neighbour column record is consulted for its style in case rows have no
                // neighbour cell.
                index = this.columns.IndexOf(firstColumn - 1);
            }
            else
            {
                if (insertOptions == MellaRio.InsertOptionsType.FormatAsAfter)
                {
                    index = this.columns.IndexOf(firstColumn + count);
                }
            }
            int columnStyle = -1;
            if (index != -1)
            {
                ColumnInfo columnInfo = this.columns.GetAt(index);
                if (columnInfo.HasStyle())
                {
                    columnStyle = columnInfo.GetStyleIndex();
                }
            }
            for (int i = 0; i < this.Rows().Count; i++)
            {
                Row2 row = this.Rows().GetRow(i);
                // Rows are in index order, so rows above firstRow are skipped and the loop stops
                // past lastRow.
                if (row.Index >= firstRow)
                {
                    if (row.Index > lastRow)
                    {
                        break;
                    }
                    Cell cell = null;
                    if (insertOptions == MellaRio.InsertOptionsType.FormatAsBefore)
                    {
                        cell = row.FindCell(firstColumn - 1);
                    }
                    else
                    {
                        if (insertOptions == MellaRio.InsertOptionsType.FormatAsAfter)
                        {
                            cell = row.FindCell(firstColumn + count);
                        }
                    }
                    if (cell != null)
                    {
                        // The neighbour cell's GetCalcIndex, not its raw index, is used as the
                        // style to copy.
                        styleMap.Add(cell.GetRow(), cell.GetCalcIndex());
                    }
                }
            }
            if (columnStyle != -1)
            {
                for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
                {
                    // Rows without a neighbour cell fall back to the neighbour column's style.
                    if (styleMap[rowIndex] == null)
                    {
                        styleMap.Add(rowIndex, columnStyle);
                    }
                }
            }
            else
            {
                for (int j = 0; j < count; j++)
                {
                    index = this.columns.IndexOf(firstColumn + j);
                    if (index != -1 && this.columns.GetAt(index).HasStyle())
                    {
                        for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
                        {
                            if (styleMap[rowIndex] == null)
                            {
                                // Only existing row records without their own style get 15; rows
                                // with no record are skipped.
                                Row2 row = this.Rows().FindOrInsertRow(rowIndex, true, false);
                                if (row != null && !row.HasStyle())
                                {
                                    styleMap.Add(rowIndex, 15);
                                }
                            }
                        }
                    }
                }
            }
            // Nothing to apply means no cells are created.
            if (styleMap.Count == 0)
            {
                return;
            }
            for (int j = 0; j < count; j++)
            {
                foreach (int rowIndex in styleMap.Keys)
                {
                    this.FetchCellOrNull(rowIndex, firstColumn + j, false).SetCalcIndex((int)styleMap[rowIndex]);
                }
            }
        }
        /// <summary>
        /// Row counterpart of ApplyColumnFormatsForInsert. The template row is firstRow - 1 for
        /// FormatAsBefore or firstRow + count for FormatAsAfter. For each new row and column, a
        /// template cell with a style other than -1 or 15 copies that index; otherwise, if the
        /// template row or target row has a style, the cell gets the template row's style or 15.
        /// Nothing is written when neither has a style.
        /// </summary>
        private void ApplyRowFormatsForInsert(int firstRow, int count, int firstColumn, int lastColumn, MellaRio.InsertOptionsType insertOptions)
        {
            if (firstRow <= 0)
            {
                return;
            }
            // templateCells[k] holds the template cell at column firstColumn + k, or null when
            // there is none.
            Cell[] templateCells = new Cell[lastColumn - firstColumn + 1];
            Row2 templateRow = null;
            if (insertOptions == MellaRio.InsertOptionsType.FormatAsBefore)
            {
                templateRow = this.Rows().FindOrInsertRow(firstRow - 1, true, false);
            }
            else
            {
                if (insertOptions == MellaRio.InsertOptionsType.FormatAsAfter)
                {
                    templateRow = this.Rows().FindOrInsertRow(firstRow + count, true, false);
                }
            }
            bool templateHasStyle = false;
            if (templateRow != null)
            {
                templateHasStyle = templateRow.HasStyle();
                for (int i = 0; i < templateRow.CellCount(); i++)
                {
                    Cell cell = templateRow.GetCellByIndex(i);
                    if (cell.GetColumn() >= firstColumn && cell.GetColumn() <= lastColumn)
                    {
                        templateCells[cell.GetColumn() - firstColumn] = cell;
                    }
                }
            }
            for (int j = 0; j < count; j++)
            {
                Row2 targetRow = null;
                bool targetHasStyle = false;
                targetRow = this.Rows().FindOrInsertRow(firstRow + j, true, false);
                if (targetRow != null)
                {
                    targetHasStyle = targetRow.HasStyle();
                }
                for (int k = 0; k < templateCells.Length; k++)
                {
                    int column = firstColumn + k;
                    Cell templateCell = templateCells[k];
                    Cell targetCell = null;
                    if (templateCell == null)
                    {
                        if (templateHasStyle || targetHasStyle)
                        {
                            targetCell = this.FetchCellOrNull(firstRow + j, column, false);
                            if (templateHasStyle)
                            {
                                targetCell.SetCalcIndex(templateRow.GetStyleIndex());
                            }
                            else
                            {
                                targetCell.SetCalcIndex(15);
                            }
                        }
                    }
                    else
                    {
                        // -1 and 15 are treated as no explicit style, so the row-level rules
                        // decide instead.
                        if (templateCell.GetCalcIndexRaw() != -1 && templateCell.GetCalcIndexRaw() != 15)
                        {
                            targetCell = this.FetchCellOrNull(firstRow + j, column, false);
                            targetCell.SetCalcIndex(templateCell.GetCalcIndexRaw());
                        }
                        else
                        {
                            if (templateHasStyle || targetHasStyle)
                            {
                                targetCell = this.FetchCellOrNull(firstRow + j, column, false);
                                if (templateHasStyle)
                                {
                                    targetCell.SetCalcIndex(templateRow.GetStyleIndex());
                                }
                                else
                                {
                                    targetCell.SetCalcIndex(15);
                                }
                            }
                        }
                    }
                }
            }
        }
        internal CellRangeList CellRangeListAccessor()
        {
            return this.cellRanges;
        }
        public void ClearRect(CellArea2 area)
        {
            // Clears the area through ClearRange using its four edges.
            this.ClearRange(area.StartRow, area.StartColumn, area.EndRow, area.EndColumn);
        }
        public void ClearRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            this.Workbook().GetEngine().EnsureEditable();
            StringHelper.CheckRange(firstRow, firstColumn, lastRow, lastColumn);
            // rows.ClearArea does the clearing after editability and range checks.
            this.Rows().ClearArea(firstRow, firstColumn, lastRow, lastColumn);
        }
        public void ClearContents(CellArea2 area)
        {
            this.ClearCellContents(area.StartRow, area.StartColumn, area.EndRow, area.EndColumn);
        }
        /// <summary>
        /// Sets every stored cell in the rectangle to SetText(null), then removes list objects and
        /// conditional formats lying entirely inside it. Partly overlapping ones are left.
        /// </summary>
        public void ClearCellContents(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            this.Workbook().GetEngine().EnsureEditable();
            StringHelper.CheckRange(firstRow, firstColumn, lastRow, lastColumn);
            int slot = -1;
            // FindRowSlot supplies the starting position; the index test below skips anything
            // before firstRow.
            this.Rows().FindRowSlot(firstRow, out slot);
            for (int i = slot; i < this.Rows().Count; i++)
            {
                Row2 row = this.Rows().GetRow(i);
                if (row.Index > lastRow)
                {
                    break;
                }
                if (row.Index >= firstRow)
                {
                    for (int j = 0; j < row.CellCount(); j++)
                    {
                        Cell cell = row.GetCellByIndex(j);
                        if (cell.GetColumn() >= firstColumn && cell.GetColumn() <= lastColumn)
                        {
                            cell.SetText(null);
                        }
                    }
                }
            }
            ElementList listObjects = this.sheet.GetListObjects();
            if (listObjects.Count != 0)
            {
                for (int k = 0; k < listObjects.Count; k++)
                {
                    ListObject2 listObject = listObjects.GetAt(k);
                    if (listObject.GetTop() >= firstRow && listObject.GetBottom() <= lastRow && listObject.GetLeft() >= firstColumn && listObject.GetRight() <= lastColumn)
                    {
                        // The post-decrement revisits the same position after removal so no list
                        // object is skipped.
                        listObjects.RemoveAt(k--);
                    }
                }
            }
            if (this.sheet.GetConditionalFormats() != null)
            {
                for (int l = 0; l < this.sheet.GetConditionalFormats().Count; l++)
                {
                    ConditionalFormat format = this.sheet.GetConditionalFormats().GetAt(l);
                    if (format.GetArea().StartRow >= firstRow && format.GetArea().StartColumn >= firstColumn && format.GetArea().EndRow <= lastRow && format.GetArea().EndColumn <= lastColumn)
                    {
                        // Conditional formats are removed only when their whole area lies inside
                        // the rectangle.
                        this.sheet.GetConditionalFormats().RemoveItem(l--);
                    }
                }
            }
        }
        public void ResetRect(CellArea2 area)
        {
            this.ResetRange(area.StartRow, area.StartColumn, area.EndRow, area.EndColumn);
        }
        /// <summary>
        /// Resets styles in the rectangle to 15. Existing cells get 15. Missing cells are created
        /// with 15 when the row has a style, or when the column record's style is neither 15 nor
        /// -1, so the new cell overrides the inherited style. Unstyled positions stay absent.
        /// </summary>
        public void ResetRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            this.Workbook().GetEngine().EnsureEditable();
            StringHelper.CheckRange(firstRow, firstColumn, lastRow, lastColumn);
            int index = this.rows.FindRowInRange(firstRow, lastRow);
            // No stored row in the range means nothing to reset.
            if (index == -1)
            {
                return;
            }
            this.rows.ResetCursor();
            while (index < this.rows.Count)
            {
                Row2 row = this.rows.GetRow(index);
                // Rows are in index order, so the walk stops at the first row past lastRow.
                if (row.Index > lastRow)
                {
                    break;
                }
                for (int i = firstColumn; i <= lastColumn; i++)
                {
                    Cell cell = row.FindCell(i);
                    if (cell != null)
                    {
                        cell.SetCalcIndex(15);
                    }
                    else
                    {
                        if (row.HasStyle())
                        {
                            Cell added = row.AddCell(i);
                            added.SetCalcIndex(15);
                        }
                        else
                        {
                            int columnIndex = this.columns.IndexOf(i);
                            if (columnIndex != -1)
                            {
                                ColumnInfo columnInfo = this.columns.GetAt(columnIndex);
                                if (columnInfo.GetStyleIndex() != 15 && columnInfo.GetStyleIndex() != -1)
                                {
                                    Cell added = row.AddCell(i);
                                    added.SetCalcIndex(15);
                                }
                            }
                        }
                    }
                }
                index++;
            }
        }
        public Cell LastCell()
        {
            // Returns FindLastCell's result.
            return this.FindLastCell();
        }
        /// <summary>
        /// Bottom-up, right-to-left scan returning the first non-blank cell, or null when the sheet
        /// has none.
        /// </summary>
        public Cell FindLastCell()
        {
            for (int i = this.rows.Count - 1; i >= 0; i--)
            {
                Row2 row = this.rows.GetRow(i);
                for (int j = (int)row.CellCount() - 1; j >= 0; j--)
                {
                    Cell cell = row.GetCellByIndex(j);
                    if (cell.GetValueKindInternal() != CellKind.Blank)
                    {
                        return cell;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Builds the range from (0,0) to the furthest of the last used row, the last-column
        /// marker, merged areas' end edges and shapes' bottom-right cells. When either bound is
        /// negative, a single cell at (0,0) is returned. Example: last row 9, marker 4 and a merge
        /// ending on row 12 give 13 rows by 5 columns.
        /// </summary>
        public CellRange2 GetUsedRange()
        {
            int lastRow = this.DefaultColumnWidth();
            int lastColumn = this.DefaultCharWidth();
            for (int i = 0; i < this.mergedRanges.Count; i++)
            {
                CellArea2 area = this.mergedRanges.GetArea(i);
                if (area.EndRow > lastRow)
                {
                    lastRow = area.EndRow;
                }
                if (area.EndColumn > lastColumn)
                {
                    lastColumn = area.EndColumn;
                }
            }
            // Shapes are requested with GetShapes here, not GetShapesIfAny, so the collection is
            // read even when empty.
            for (int i = 0; i < this.sheet.GetShapes().Count; i++)
            {
                ChartObject shape = this.sheet.GetShapes().GetAt(i);
                int shapeRow = shape.GetBottomRow();
                int shapeColumn = shape.GetRightColumn();
                if (shapeRow > lastRow)
                {
                    lastRow = shapeRow;
                }
                if (shapeColumn > lastColumn)
                {
                    lastColumn = shapeColumn;
                }
            }
            if (lastRow >= 0 && lastColumn >= 0)
            {
                // Bounds are last indexes, so one is added to get counts.
                return this.GetRange(0, 0, lastRow + 1, lastColumn + 1);
            }
            return this.GetRange(0, 0, 1, 1);
        }
        public Cell FirstCell()
        {
            // Returns FindFirstCell's result.
            return this.FindFirstCell();
        }
        /// <summary>
        /// Top-down, left-to-right scan returning the first non-blank cell, or null.
        /// </summary>
        public Cell FindFirstCell()
        {
            for (int i = 0; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                for (int j = 0; j < row.CellCount(); j++)
                {
                    Cell cell = row.GetCellByIndex(j);
                    if (cell.GetValueKindInternal() != CellKind.Blank)
                    {
                        return cell;
                    }
                }
            }
            return null;
        }
        public int ImportViewDefault(System.Data.DataView dataView, int firstRow, int firstColumn)
        {
            // Defaults of 1048575 rows and 255 columns are passed as counts, not last indexes.
            return this.ImportViewWithSize(dataView, firstRow, firstColumn, 1048575, 255);
        }
        public int ImportViewWithHeaders(System.Data.DataView dataView, int firstRow, int firstColumn, bool insertRows)
        {
            // Imports without a header row, with the given insertRows, up to 1048575 rows and 255
            // columns.
            return this.ImportViewWithLimits(dataView, firstRow, firstColumn, 1048575, 255, insertRows);
        }
        public int ImportViewWithSize(System.Data.DataView dataView, int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            // Fixed-size import with insertRows true.
            return this.ImportViewWithLimits(dataView, firstRow, firstColumn, rowCount, columnCount, true);
        }
        public int ImportViewWithLimits(System.Data.DataView dataView, int firstRow, int firstColumn, int rowCount, int columnCount, bool insertRows)
        {
            // Imports without headers, with no number format.
            return ImportViewRange(dataView, false, firstRow, firstColumn, rowCount, columnCount, insertRows);
        }
        public int ImportViewRange(System.Data.DataView dataView, bool hasHeaders, int firstRow, int firstColumn, int rowCount, int columnCount, bool insertRows)
        {
            return this.ImportViewWithFormat(dataView, hasHeaders, firstRow, firstColumn, rowCount, columnCount, insertRows, null);
        }
        /// <summary>
        /// Writes DataView rows into cells. Counts are clipped to the view and sheet, rows are
        /// optionally inserted, headers come from the table's captions, and each value goes in
        /// through SetObjectValue. A non-empty numberFormat is set on every written cell. Returns
        /// the rows written including the header.
        /// </summary>
        public int ImportViewWithFormat(System.Data.DataView dataView, bool hasHeaders, int firstRow, int firstColumn, int rowCount, int columnCount, bool insertRows,
            string numberFormat)
        {
            this.Workbook().GetEngine().EnsureEditable();
            StringHelper.CheckCell(firstRow, firstColumn);
            if (dataView.Table.Columns.Count == 0 || columnCount == 0)
            {
                return 0;
            }
            // The view's Count reflects its filter, so only visible rows are imported.
            if (dataView.Count < rowCount)
            {
                rowCount = dataView.Count;
            }
            if (hasHeaders)
            {
                // rowCount includes the header so the clip below covers both.
                rowCount++;
            }
            if (dataView.Table.Columns.Count < columnCount)
            {
                columnCount = dataView.Table.Columns.Count;
            }
            if (firstRow + rowCount > 1048575)
            {
                rowCount = 1048575 - firstRow + 1;
            }
            if (firstColumn + columnCount > 16383)
            {
                columnCount = 16383 - firstColumn + 1;
            }
            // Insert mode opens rowCount rows below firstRow, then copies firstRow's evaluated
            // values, not formulas or styles, into row firstRow + rowCount.
            if (insertRows && firstRow < 1048575)
            {
                this.InsertColumnRange(firstRow + 1, rowCount);
                Row2 row = this.Rows().FindOrInsertRow(firstRow, true, false);
                int targetRow = firstRow + rowCount;
                if (row != null)
                {
                    for (int i = 0; i < row.CellCount(); i++)
                    {
                        Cell cell = row.GetCellByIndex(i);
                        this.FetchCellOrNull(targetRow, cell.GetColumn(), false).SetObjectValue(cell.GetEvaluatedValue());
                    }
                }
            }
            if (hasHeaders)
            {
                this.WriteColumnHeaders(dataView.Table, firstRow, firstColumn, columnCount);
                firstRow++;
                rowCount--;
            }
            for (int j = 0; j < rowCount; j++)
            {
                // dataView[j] follows the view's sort and filter order; rowView[i] reads the i-th
                // column of the underlying table.
                System.Data.DataRowView rowView = dataView[j];
                for (int i = 0; i < columnCount; i++)
                {
                    Cell cell = this.FetchCellOrNull(firstRow + j, firstColumn + i, false);
                    cell.SetObjectValue(rowView[i]);
                    // Unlike ImportTable, the number format applies to every written cell, not
                    // only to DateTime columns.
                    if (numberFormat != null && numberFormat != "")
                    {
                        CellFormat5 format = cell.CreateStyleContext();
                        format.SetNumberFormat(numberFormat);
                        cell.SetStyleContext(format);
                    }
                }
            }
            if (hasHeaders)
            {
                // The header is counted back into the returned total.
                rowCount++;
            }
            return rowCount;
        }
        public int ImportViewAll(System.Data.DataView dataView, bool hasHeaders, int firstRow, int firstColumn, bool insertRows)
        {
            // Imports every row and column of the view.
            return this.ImportViewRange(dataView, hasHeaders, firstRow, firstColumn, dataView.Count, dataView.Table.Columns.Count, insertRows);
        }
        /// <param name="text">查找的内容</param>
        /// <param name="after">有则搜索在其后查找，null则搜索遍历单元格</param>
        public Cell FindNextByText(string text, Cell after)
        {
            // The search starts just after the given cell: TryFindCell yields its row slot and
            // cell position, and the first row's scan begins at startCell + 1. With no starting
            // cell, startCell -1 starts at slot 0, cell 0.
            int startRow = 0;
            int startCell = -1;
            if (after != null)
            {
                this.rows.TryFindCell(after.GetRow(), after.GetColumn(), out startRow, out startCell);
            }
            for (int i = startRow; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                for (int j = ((i == startRow) ? (startCell + 1) : 0); j < row.CellCount(); j++)
                {
                    Cell cell = row.GetCellByIndex(j);
                    // Only formula cells are candidates, and their formula string must equal text
                    // exactly.
                    if (cell.HasFormula() && cell.GetFormulaString() == text)
                    {
                        return cell;
                    }
                }
            }
            return null;
        }
        public Cell FindNextIgnoreCase(string text, Cell after)
        {
            // Both sides are upper-cased, and any formula containing text matches, not only equal
            // ones.
            text = text.ToUpper();
            int startRow = 0;
            int startCell = -1;
            if (after != null)
            {
                this.rows.TryFindCell(after.GetRow(), after.GetColumn(), out startRow, out startCell);
            }
            for (int i = startRow; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                for (int j = ((i == startRow) ? (startCell + 1) : 0); j < row.CellCount(); j++)
                {
                    Cell cell = row.GetCellByIndex(j);
                    if (cell.HasFormula())
                    {
                        string formula = cell.GetFormulaString();
                        if (formula != null && formula.ToUpper().IndexOf(text) != -1)
                        {
                            return cell;
                        }
                    }
                }
            }
            return null;
        }
        public Cell FindNextWildcard(string text, Cell after)
        {
            int startRow = 0;
            int startCell = -1;
            if (after != null)
            {
                this.rows.TryFindCell(after.GetRow(), after.GetColumn(), out startRow, out startCell);
            }
            // A '?' or '*' anywhere in text switches to wildcard matching.
            bool hasWildcard = text.IndexOfAny(new char[]
			{
				'?',
				'*'
			}) != -1;
            for (int i = startRow; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                for (int j = ((i == startRow) ? (startCell + 1) : 0); j < row.CellCount(); j++)
                {
                    Cell cell = row.GetCellByIndex(j);
                    // Only cells whose internal kind is String are compared.
                    if (cell.GetValueKindInternal() == CellKind.String)
                    {
                        string sourceString = cell.GetDisplayText();
                        if (hasWildcard)
                        {
                            // CompareWildcard returns 0 on a match; false is passed as its case
                            // flag.
                            if (TextUtilities.CompareWildcard(text, sourceString, false) == 0)
                            {
                                return cell;
                            }
                        }
                        else
                        {
                            // Without wildcards the display text must equal text exactly, case
                            // included.
                            if (cell.GetDisplayText() == text)
                            {
                                return cell;
                            }
                        }
                    }
                }
            }
            return null;
        }
        public Cell FindNextInRect(string text, Cell after, CellArea2 area)
        {
            // Forward search restricted to area: rows past EndRow stop the search, rows above
            // StartRow are skipped, and only string cells inside the column range equal to text
            // match.
            int startRow = 0;
            int startCell = -1;
            if (after != null)
            {
                this.rows.TryFindCell(after.GetRow(), after.GetColumn(), out startRow, out startCell);
            }
            for (int i = startRow; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                if (row.Index > area.EndRow)
                {
                    break;
                }
                if (row.Index >= area.StartRow)
                {
                    for (int j = ((i == startRow) ? (startCell + 1) : 0); j < row.CellCount(); j++)
                    {
                        Cell cell = row.GetCellByIndex(j);
                        if (cell.GetColumn() >= area.StartColumn && cell.GetColumn() <= area.EndColumn && cell.GetValueKindInternal() == CellKind.String && cell.GetDisplayText() == text)
                        {
                            return cell;
                        }
                    }
                }
            }
            return null;
        }
        public Cell FindByTextInRect(string text, Cell after, CellArea2 area, bool backwards)
        {
            // Forward searches go through FindNextInRect; only the backward case is handled here.
            if (!backwards)
            {
                return this.FindNextInRect(text, after, area);
            }
            if (after == null)
            {
                // Backward from the bottom when no starting cell is given; rows above the area
                // stop the scan.
                for (int i = this.rows.Count - 1; i >= 0; i--)
                {
                    Row2 row = this.rows.GetRow(i);
                    if (row.Index < area.StartRow)
                    {
                        break;
                    }
                    if (row.Index <= area.EndRow)
                    {
                        for (int j = (int)row.CellCount() - 1; j >= 0; j--)
                        {
                            Cell cell = row.GetCellByIndex(j);
                            if (cell.GetColumn() >= area.StartColumn && cell.GetColumn() <= area.EndColumn && cell.GetValueKindInternal() == CellKind.String && cell.GetDisplayText() == text)
                            {
                                return cell;
                            }
                        }
                    }
                }
            }
            else
            {
                int startRow = 0;
                int startCell = -1;
                this.rows.TryFindCell(after.GetRow(), after.GetColumn(), out startRow, out startCell);
                // Backward from the given cell: its row slot is scanned from the cell just left of
                // it, earlier slots from their last cell.
                for (int i = startRow; i >= 0; i--)
                {
                    Row2 row = this.rows.GetRow(i);
                    if (row.Index < area.StartRow)
                    {
                        break;
                    }
                    if (row.Index <= area.EndRow)
                    {
                        for (int j = ((i == startRow) ? (startCell - 1) : ((int)row.CellCount() - 1)); j >= 0; j--)
                        {
                            Cell cell = row.GetCellByIndex(j);
                            if (cell.GetColumn() >= area.StartColumn && cell.GetColumn() <= area.EndColumn && cell.GetValueKindInternal() == CellKind.String && cell.GetDisplayText() == text)
                            {
                                return cell;
                            }
                        }
                    }
                }
            }
            return null;
        }
        public Cell FindByTextExact(string text, Cell after, bool backwards)
        {
            if (!backwards)
            {
                // Forward searches go through FindNextWildcard, so wildcards apply only in that
                // direction; backward compares display text exactly.
                return this.FindNextWildcard(text, after);
            }
            if (after == null)
            {
                // With no starting cell, the backward scan starts at the last stored cell.
                for (int i = this.rows.Count - 1; i >= 0; i--)
                {
                    Row2 row = this.rows.GetRow(i);
                    for (int j = (int)row.CellCount() - 1; j >= 0; j--)
                    {
                        Cell cell = row.GetCellByIndex(j);
                        if (cell.GetValueKindInternal() == CellKind.String && cell.GetDisplayText() == text)
                        {
                            return cell;
                        }
                    }
                }
            }
            else
            {
                int startRow = 0;
                int startCell = -1;
                this.rows.TryFindCell(after.GetRow(), after.GetColumn(), out startRow, out startCell);
                for (int i = startRow; i >= 0; i--)
                {
                    Row2 row = this.rows.GetRow(i);
                    for (int j = ((i == startRow) ? (startCell - 1) : ((int)row.CellCount() - 1)); j >= 0; j--)
                    {
                        Cell cell = row.GetCellByIndex(j);
                        if (cell.GetValueKindInternal() == CellKind.String && cell.GetDisplayText() == text)
                        {
                            return cell;
                        }
                    }
                }
            }
            return null;
        }
        public Cell FindByTextOptions(string text, Cell after, CellStyle2 options)
        {
            // Comparison is case-insensitive unless options.IsHidden() returns true; in that case
            // text and cell text are upper-cased before comparing.
            if (!options.IsHidden())
            {
                text = text.ToUpper();
            }
            bool hasWildcard = text.IndexOfAny(new char[]
			{
				'?',
				'*'
			}) != -1;
            int startRow = 0;
            int startCell = -1;
            if (after != null)
            {
                this.rows.TryFindCell(after.GetRow(), after.GetColumn(), out startRow, out startCell);
            }
            for (int i = startRow; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                for (int j = ((i == startRow) ? (startCell + 1) : 0); j < row.CellCount(); j++)
                {
                    Cell cell = row.GetCellByIndex(j);
                    if (cell.GetValueKindInternal() == CellKind.String)
                    {
                        string sourceString;
                        if (hasWildcard)
                        {
                            sourceString = cell.GetDisplayText();
                            // The case flag passed to CompareWildcard is the inverse of
                            // options.IsHidden(), matching the upper-casing above.
                            if (TextUtilities.CompareWildcard(text, sourceString, !options.IsHidden()) == 0)
                            {
                                return cell;
                            }
                        }
                        else
                        {
                            if (options.IsHidden())
                            {
                                if (cell.GetDisplayText() == text)
                                {
                                    return cell;
                                }
                            }
                            else
                            {
                                if (cell.GetDisplayText().ToUpper() == text)
                                {
                                    return cell;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        public Cell FindStartsWith(string text, Cell after)
        {
            // Matches any stored cell whose display text starts with text, using
            // String.StartsWith, which compares culture-sensitively by default.
            int startRow = 0;
            int startCell = -1;
            if (after != null)
            {
                this.rows.TryFindCell(after.GetRow(), after.GetColumn(), out startRow, out startCell);
            }
            for (int i = startRow; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                for (int j = ((i == startRow) ? (startCell + 1) : 0); j < row.CellCount(); j++)
                {
                    Cell cell = row.GetCellByIndex(j);
                    if (cell.GetDisplayText().StartsWith(text))
                    {
                        return cell;
                    }
                }
            }
            return null;
        }
        public Cell FindEndsWith(string text, Cell after)
        {
            // Matches display text ending with text, using String.EndsWith with its default
            // culture-sensitive comparison.
            int startRow = 0;
            int startCell = -1;
            if (after != null)
            {
                this.rows.TryFindCell(after.GetRow(), after.GetColumn(), out startRow, out startCell);
            }
            for (int i = startRow; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                for (int j = ((i == startRow) ? (startCell + 1) : 0); j < row.CellCount(); j++)
                {
                    Cell cell = row.GetCellByIndex(j);
                    if (cell.GetDisplayText().EndsWith(text))
                    {
                        return cell;
                    }
                }
            }
            return null;
        }
        public Cell FindContains(string text, Cell after)
        {
            // Case-insensitive substring search through FindContainsOption.
            return this.FindContainsOption(text, after, false);
        }
        /// <summary>
        /// Substring search within area. When caseSensitive is false, both sides are upper-cased
        /// first. Rows past EndRow stop the search.
        /// </summary>
        public Cell FindContainsInRect(string text, Cell after, bool caseSensitive, CellArea2 area)
        {
            if (!caseSensitive)
            {
                text = text.ToUpper();
            }
            int startRow = 0;
            int startCell = -1;
            if (after != null)
            {
                this.rows.TryFindCell(after.GetRow(), after.GetColumn(), out startRow, out startCell);
            }
            for (int i = startRow; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                if (row.Index > area.EndRow)
                {
                    break;
                }
                if (row.Index >= area.StartRow)
                {
                    for (int j = ((i == startRow) ? (startCell + 1) : 0); j < (int)row.CellCount(); j++)
                    {
                        Cell cell = row.GetCellByIndex(j);
                        if (cell.GetColumn() >= area.StartColumn && cell.GetColumn() <= area.EndColumn)
                        {
                            if (caseSensitive)
                            {
                                if (cell.GetDisplayText().IndexOf(text) != -1)
                                {
                                    return cell;
                                }
                            }
                            else
                            {
                                if (cell.GetDisplayText().ToUpper().IndexOf(text) != -1)
                                {
                                    return cell;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        public Cell FindContainsOption(string text, Cell after, bool caseSensitive)
        {
            // Substring search over the whole sheet; text is upper-cased once here when the search
            // ignores case.
            if (!caseSensitive)
            {
                text = text.ToUpper();
            }
            int startRow = 0;
            int startCell = -1;
            if (after != null)
            {
                this.rows.TryFindCell(after.GetRow(), after.GetColumn(), out startRow, out startCell);
            }
            for (int i = startRow; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                for (int j = ((i == startRow) ? (startCell + 1) : 0); j < row.CellCount(); j++)
                {
                    Cell cell = row.GetCellByIndex(j);
                    if (caseSensitive)
                    {
                        if (cell.GetDisplayText().IndexOf(text) != -1)
                        {
                            return cell;
                        }
                    }
                    else
                    {
                        if (cell.GetDisplayText().ToUpper().IndexOf(text) != -1)
                        {
                            return cell;
                        }
                    }
                }
            }
            return null;
        }
        public Cell FindByInt(int value, Cell after)
        {
            // Matches Number cells by their double and Integer cells by their int. The tolerance
            // 4.94065645841247E-324 is the smallest positive double, so only an exact match
            // passes.
            int startRow = 0;
            int startCell = -1;
            if (after != null)
            {
                this.rows.TryFindCell(after.GetRow(), after.GetColumn(), out startRow, out startCell);
            }
            for (int i = startRow; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                for (int j = ((i == startRow) ? (startCell + 1) : 0); j < row.CellCount(); j++)
                {
                    Cell cell = row.GetCellByIndex(j);
                    if (cell.GetValueKindInternal() == CellKind.Number)
                    {
                        if (Math.Abs(cell.GetDoubleValue() - (double)value) <= 4.94065645841247E-324)
                        {
                            return cell;
                        }
                    }
                    else
                    {
                        if (cell.GetValueKindInternal() == CellKind.Integer && Math.Abs((double)cell.GetIntValue() - (double)value) <= 4.94065645841247E-324)
                        {
                            return cell;
                        }
                    }
                }
            }
            return null;
        }
        public Cell FindByDouble(double value, Cell after)
        {
            // Same as FindByInt with a double target and the same effectively exact comparison.
            int startRow = 0;
            int startCell = -1;
            if (after != null)
            {
                this.rows.TryFindCell(after.GetRow(), after.GetColumn(), out startRow, out startCell);
            }
            for (int i = startRow; i < this.rows.Count; i++)
            {
                Row2 row = this.rows.GetRow(i);
                for (int j = ((i == startRow) ? (startCell + 1) : 0); j < row.CellCount(); j++)
                {
                    Cell cell = row.GetCellByIndex(j);
                    if (cell.GetValueKindInternal() == CellKind.Number)
                    {
                        if (Math.Abs(cell.GetDoubleValue() - value) <= 4.94065645841247E-324)
                        {
                            return cell;
                        }
                    }
                    else
                    {
                        if (cell.GetValueKindInternal() == CellKind.Integer && Math.Abs((double)cell.GetIntValue() - value) <= 4.94065645841247E-324)
                        {
                            return cell;
                        }
                    }
                }
            }
            return null;
        }
        public Cell FindNext(object value, Cell after, CellStyle2 options)
        {
            // Delegates to CellFinder. Any exception from it is replaced by a NotFound
            // FormulaException, while a search that finds nothing returns CellFinder's own result.
            Cell result;
            try
            {
                CellFinder finder = new CellFinder(this, options);
                result = finder.FindNext(value, after);
            }
            catch
            {
                throw new FormulaException(ErrorCode2.NotFound, "Fails to find the next cell.");
            }
            return result;
        }
        public Cell GetLastCellInRow(int row)
        {
            // Rightmost non-blank cell in the row, or null when the row has no record or only
            // blank cells.
            StringHelper.CheckRow(row);
            Row2 found = this.rows.FindOrInsertRow(row, true, false);
            if (found == null)
            {
                return null;
            }
            for (int i = (int)found.CellCount() - 1; i >= 0; i--)
            {
                Cell cell = found.GetCellByIndex(i);
                if (cell.GetValueKindInternal() != CellKind.Blank)
                {
                    return cell;
                }
            }
            return null;
        }
        public Cell GetLastCellInColumn(short column)
        {
            // Lowest non-blank cell in the column, scanning rows bottom-up.
            for (int i = this.rows.Count - 1; i >= 0; i--)
            {
                Cell cell = this.rows.GetRow(i).FindCell((int)column);
                if (cell != null && cell.GetValueKindInternal() != CellKind.Blank)
                {
                    return cell;
                }
            }
            return null;
        }
        /// <summary>
        /// Searches rows from the bottom. The rightmost non-blank cell is returned, the lowest one
        /// when several share that column, and a cell in lastColumn returns at once.
        /// </summary>
        public Cell FindLastInRange(int firstRow, int lastRow, short firstColumn, short lastColumn)
        {
            // The rectangle is validated before scanning.
            StringHelper.CheckRange(firstRow, (int)firstColumn, lastRow, (int)lastColumn);
            Cell result = null;
            for (int i = this.rows.Count - 1; i >= 0; i--)
            {
                Row2 row = this.rows.GetRow(i);
                if (row.Index <= lastRow)
                {
                    // Rows are in ascending order, so reaching one above firstRow ends the search
                    // with the best candidate so far.
                    if (row.Index < firstRow)
                    {
                        return result;
                    }
                    for (int j = (int)row.CellCount() - 1; j >= 0; j--)
                    {
                        Cell cell = row.GetCellByIndex(j);
                        if (cell.GetColumn() >= (int)firstColumn && cell.GetColumn() <= (int)lastColumn && cell.GetValueKindInternal() != CellKind.Blank)
                        {
                            if (cell.GetColumn() == (int)lastColumn)
                            {
                                return cell;
                            }
                            if (result == null)
                            {
                                result = cell;
                            }
                            else
                            {
                                if (result.GetColumn() < cell.GetColumn())
                                {
                                    result = cell;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the rightmost non-blank cell of the lowest row in the rectangle that has one,
        /// without comparing columns across rows as FindLastInRange does.
        /// </summary>
        public Cell FindLastByRect(int firstRow, int lastRow, int firstColumn, int lastColumn)
        {
            StringHelper.CheckRange(firstRow, firstColumn, lastRow, lastColumn);
            for (int i = this.rows.Count - 1; i >= 0; i--)
            {
                Row2 row = this.rows.GetRow(i);
                if (row.Index <= lastRow)
                {
                    if (row.Index < firstRow)
                    {
                        return null;
                    }
                    for (int j = (int)row.CellCount() - 1; j >= 0; j--)
                    {
                        Cell cell = row.GetCellByIndex(j);
                        if (cell.GetColumn() >= firstColumn && cell.GetColumn() <= lastColumn && cell.GetValueKindInternal() != CellKind.Blank)
                        {
                            return cell;
                        }
                    }
                }
            }
            return null;
        }
        public void FillRectangle(CellArea2 area, int targetRow, int targetColumn)
        {
            // Moves the area's contents so its top-left lands at the target, through
            // CellRange2.MoveTo.
            this.Workbook().GetEngine().EnsureEditable();
            CellRange2 range = new CellRange2(area.StartRow, area.StartColumn, area.EndRow - area.StartRow + 1, area.EndColumn - area.StartColumn + 1, this);
            range.MoveTo(targetRow, targetColumn);
        }
        /// <summary>
        /// Shifts cells in area by count. With updateReferences, formula bytes on other sheets are
        /// rewritten through CellUtil.ShiftFormula and their cached text is cleared so the old
        /// string is not reused.
        /// </summary>
        public void ShiftCells(CellArea2 area, int count, ShiftDirection direction, bool updateReferences)
        {
            this.Workbook().GetEngine().EnsureEditable();
            this.ShiftCellsBy(area, count, direction);
            if (updateReferences)
            {
                this.Workbook().GetReferenceTable().RefreshReferences(this.Workbook().GetBookIndex(), this.sheet.GetIndex());
                for (int i = 0; i < this.Workbook().Count; i++)
                {
                    if (i != this.sheet.GetIndex())
                    {
                        Worksheet4 otherSheet = this.Workbook().GetSheet(i);
                        Worksheet3 otherCells = otherSheet.GetCells();
                        for (int j = 0; j < otherCells.rows.Count; j++)
                        {
                            Row2 row = otherCells.rows.GetRow(j);
                            for (int k = 0; k < row.CellCount(); k++)
                            {
                                Cell cell = row.GetCellByIndex(k);
                                if (cell.HasFormula())
                                {
                                    byte[] formulaBytes = cell.GetFormulaBytes();
                                    CellUtil.ShiftFormula(area, count, direction, this.sheet, false, formulaBytes, -1, -1, cell.GetRow(), cell.GetColumn(), cell.GetRow(), cell.GetColumn());
                                    // Clearing CachedText drops the formula string that no longer
                                    // matches the rewritten bytes.
                                    cell.GetFormulaData().CachedText = null;
                                }
                            }
                        }
                    }
                }
            }
        }
        public void InsertCellsInRect(CellArea2 area, ShiftDirection direction)
        {
            this.InsertCellsWithOptions(area, direction, MellaRio.InsertOptionsType.FormatDefault);
        }
        /// <summary>
        /// Count is the area's width for MoveRight and its height otherwise: area columns 2–4
        /// moving right shift by 3.
        /// </summary>
        public void InsertCellsWithOptions(CellArea2 area, ShiftDirection direction, MellaRio.InsertOptionsType insertOptions)
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (direction == ShiftDirection.MoveRight)
            {
                this.ShiftCellsInternal(area, area.EndColumn - area.StartColumn + 1, direction, insertOptions);
                return;
            }
            this.ShiftCellsInternal(area, area.EndRow - area.StartRow + 1, direction, insertOptions);
        }
        public void ShiftCellsBy(CellArea2 area, int count, ShiftDirection direction)
        {
            this.ShiftCellsInternal(area, count, direction, MellaRio.InsertOptionsType.FormatDefault);
        }
        /// <summary>
        /// Only MoveRight and MoveDown pass; left, up and none throw. Cells move through
        /// rows.ShiftRange, then UpdateAfterShift fixes formats, merges and sheet objects.
        /// </summary>
        public void ShiftCellsInternal(CellArea2 area, int count, ShiftDirection direction, MellaRio.InsertOptionsType insertOptions)
        {
            this.Workbook().GetEngine().EnsureEditable();
            switch (direction)
            {
                case ShiftDirection.MoveLeft:
                case ShiftDirection.MoveUp:
                case ShiftDirection.None:
                    throw new FormulaException(ErrorCode2.InvalidData, "Invalid shift setting.");
            }
            this.rows.ShiftRange(area, count, direction, this.sheet, true);
            this.UpdateAfterShift(area, count, direction, insertOptions);
        }
        internal bool IsRectOverlappingMerge(CellArea2 area)
        {
            // A null merge list means there are no merges to overlap.
            if (this.GetMerges() == null)
            {
                return false;
            }
            // Areas are turned into 1-based rectangles. FromLTRB is exclusive at the right and
            // bottom, so the right and bottom edges are taken one past the last cell.
            System.Drawing.Rectangle rectangle = System.Drawing.Rectangle.FromLTRB((int)(area.StartColumn + 1), (int)(area.StartRow + 1), (int)(area.EndColumn + 2), (int)(area.EndRow + 2));
            foreach (object item in this.MergeCollection())
            {
                CellArea2 merged = (CellArea2)item;
                System.Drawing.Rectangle mergedRect = System.Drawing.Rectangle.FromLTRB((int)(merged.StartColumn + 1), (int)(merged.StartRow + 1), (int)(merged.EndColumn + 2), (int)(merged.EndRow + 2));
                // Intersect returns an empty rectangle when there is no overlap, so any non-empty
                // result means the areas share cells.
                if (!System.Drawing.Rectangle.Intersect(mergedRect, rectangle).IsEmpty)
                {
                    return true;
                }
            }
            return false;
        }
        private void UpdateAfterShiftDefault(CellArea2 area, int count, ShiftDirection direction)
        {
            // Runs UpdateAfterShift with FormatDefault.
            this.UpdateAfterShift(area, count, direction, MellaRio.InsertOptionsType.FormatDefault);
        }
        /// <summary>
        /// Applies neighbour formats (down and right only) and shifts merges by direction, then
        /// shifts shapes, groups, comments, names, conditional formats, list objects and drawing
        /// anchors the same way.
        /// </summary>
        private void UpdateAfterShift(CellArea2 area, int count, ShiftDirection direction, MellaRio.InsertOptionsType insertOptions)
        {
            switch (direction)
            {
                case ShiftDirection.MoveDown:
                    this.ApplyRowFormatsForInsert(area.StartRow, count, area.StartColumn, area.EndColumn, insertOptions);
                    this.mergedRanges.ShiftDownCells(area, count);
                    break;

                case ShiftDirection.MoveLeft:
                    this.mergedRanges.ShiftLeftCells(area, count);
                    break;

                case ShiftDirection.MoveRight:
                    this.ApplyColumnFormatsForInsert(area.StartColumn, count, area.StartRow, area.EndRow, insertOptions);
                    this.mergedRanges.ShiftRightCells(area, count);
                    break;

                case ShiftDirection.MoveUp:
                    this.mergedRanges.ShiftUpCells(area, count);
                    break;
            }
            if (this.sheet.GetShapesIfAny() != null)
            {
                this.sheet.GetShapes().Shift(area, count, direction, this.sheet, true);
            }
            if (this.sheet.groupCollection != null)
            {
                this.sheet.GetGroupCollection().Shift(area, count, direction, this.sheet, true);
            }
            this.sheet.GetCommentCollection().Shift(area, count, direction, this.sheet, true);
            this.Workbook().GetNames().ShiftCells(this.sheet, area, count, direction);
            this.conditionalFormats.Shift(area, count, direction);
            this.sheet.GetListObjects().Shift(area, count, direction);
            this.sheet.GetDrawingAnchors().Shift(area, count, direction);
        }
        /// <summary>
        /// Removes the rectangle by moving cells left or up, or with None. MoveRight and MoveDown
        /// throw. rows.ShiftCells returns the shift count that other sheets' cells and the
        /// follow-up updates use.
        /// </summary>
        public void ShiftCellRange(int firstRow, int firstColumn, int lastRow, int lastColumn, ShiftDirection direction)
        {
            this.Workbook().GetEngine().EnsureEditable();
            if (direction == ShiftDirection.MoveRight || direction == ShiftDirection.MoveDown)
            {
                throw new FormulaException(ErrorCode2.InvalidData, "Invalid shift setting.");
            }
            StringHelper.CheckRange(firstRow, firstColumn, lastRow, lastColumn);
            CellArea2 area = default(CellArea2);
            area.StartRow = firstRow;
            area.StartColumn = firstColumn;
            area.EndRow = lastRow;
            area.EndColumn = lastColumn;
            int shiftCount = this.rows.ShiftCells(firstRow, firstColumn, lastRow, lastColumn, direction, this.sheet, true);
            // Other sheets' cells are notified only for a real direction; UpdateAfterShiftDefault
            // below runs in every case.
            if (direction != ShiftDirection.None)
            {
                for (int i = 0; i < this.Workbook().Count; i++)
                {
                    Worksheet4 otherSheet = this.Workbook().GetSheet(i);
                    if (this.sheet != otherSheet)
                    {
                        Worksheet3 otherCells = otherSheet.GetCells();
                        for (int j = 0; j < otherCells.rows.Count; j++)
                        {
                            Row2 row = otherCells.rows.GetRow(j);
                            for (int k = 0; k < row.CellCount(); k++)
                            {
                                Cell cell = row.GetCellByIndex(k);
                                cell.NotifyShiftedReferences(direction, area, shiftCount, this.sheet, false, 0, 0);
                            }
                        }
                    }
                }
            }
            this.UpdateAfterShiftDefault(area, shiftCount, direction);
        }
        /// <summary>
        /// Returns values in a rowCount by columnCount array. Absent cells stay null, date cells
        /// become DateTime, and others give their evaluated value. A zero count returns null
        /// instead of an empty array.
        /// </summary>
        public object[,] GetValues(int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            if (rowCount == 0 || columnCount == 0)
            {
                return null;
            }
            StringHelper.CheckRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
            object[,] result = new object[rowCount, columnCount];
            for (int i = 0; i < rowCount; i++)
            {
                Row2 row = this.rows.FindOrInsertRow(firstRow + i, true, false);
                if (row != null && row.CellCount() != 0)
                {
                    for (int j = 0; j < columnCount; j++)
                    {
                        Cell cell = row.FindCell(firstColumn + j);
                        if (cell != null)
                        {
                            if (cell.GetValueType() == CellValueType.DateTime)
                            {
                                result[i, j] = cell.GetDateTimeValue();
                            }
                            else
                            {
                                result[i, j] = cell.GetEvaluatedValue();
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Same shape as GetValues but holding value types; missing cells and rows are Null.
        /// </summary>
        public CellValueType[,] GetCellKinds(int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            if (rowCount == 0 || columnCount == 0)
            {
                return null;
            }
            StringHelper.CheckRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
            CellValueType[,] result = new CellValueType[rowCount, columnCount];
            for (int i = 0; i < rowCount; i++)
            {
                Row2 row = this.rows.FindOrInsertRow(firstRow + i, true, false);
                if (row != null && (int)row.CellCount() != 0)
                {
                    for (int j = 0; j < columnCount; j++)
                    {
                        Cell cell = row.FindCell(j + firstColumn);
                        if (cell != null)
                        {
                            result[i, j] = cell.GetValueType();
                        }
                        else
                        {
                            result[i, j] = CellValueType.Null;
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < columnCount; j++)
                    {
                        result[i, j] = CellValueType.Null;
                    }
                }
            }
            return result;
        }
        public void ApplyBorders(CellArea2 area, int lineStyle, DisplayMode3 mode, int[] colors)
        {
            // Outline only, replacing existing borders.
            this.ApplyBordersInternal(area, lineStyle, mode, colors, true, false, true);
        }
        public void ApplyBordersInternal(CellArea2 area, int lineStyle, DisplayMode3 mode, int[] colors, bool outline, bool inside, bool replace)
        {
            // Null colors means there is nothing to apply. Strict mode uses CompatBorderApplier
            // instead of BorderApplier.
            if (colors == null)
            {
                return;
            }
            if (this.Workbook().GetEngine().IsStrictMode())
            {
                CompatBorderApplier compatApplier = new CompatBorderApplier(this);
                compatApplier.Apply(area, lineStyle, mode, colors, outline, inside, replace);
                return;
            }
            BorderApplier applier = new BorderApplier(this);
            applier.Apply(area, lineStyle, mode, colors, outline, inside, replace);
        }
        /// <summary>
        /// Replaces every formula with its current evaluated value through SetObjectValue.
        /// </summary>
        public void ReformatAllCells()
        {
            for (int i = 0; i < this.Rows().Count; i++)
            {
                Row2 row = this.Rows().GetRow(i);
                // CellCount is read once per row before the loop.
                for (int count = row.CellCount(), k = 0; k < count; k++)
                {
                    Cell cell = row.GetCellByIndex(k);
                    if (cell.HasFormula())
                    {
                        cell.SetObjectValue(cell.GetEvaluatedValue());
                    }
                }
            }
        }
        /// <summary>
        /// Marks rows j &gt; i that match row i across firstColumn to lastColumn, then removes each
        /// run of marked rows by shifting the rectangle's cells up. lastRow is capped at the value
        /// GetColumnWidthDefault(0) returns. Two missing rows count as equal, and a Null cell
        /// equals a missing one.
        /// </summary>
        public void RemoveDuplicateRows(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            if (lastRow > this.GetColumnWidthDefault(0))
            {
                lastRow = this.GetColumnWidthDefault(0);
            }
            // -1 from the cap, or a reversed range, means there is nothing to compare.
            if (lastRow == -1 || lastRow < firstRow)
            {
                return;
            }
            bool[] duplicates = new bool[lastRow - firstRow + 1];
            for (int i = firstRow; i <= lastRow; i++)
            {
                // Rows already marked as duplicates are not used as references.
                if (!duplicates[i - firstRow])
                {
                    Row2 row = this.GetOrCreateRow(i);
                    for (int j = i + 1; j <= lastRow; j++)
                    {
                        if (!duplicates[j - firstRow])
                        {
                            bool same = true;
                            Row2 other = this.GetOrCreateRow(j);
                            if (row == null && other == null)
                            {
                                duplicates[j - firstRow] = true;
                            }
                            else
                            {
                                for (int k = firstColumn; k <= lastColumn; k++)
                                {
                                    Cell cell = (row == null) ? null : row.FindCell(k);
                                    Cell otherCell = (other == null) ? null : other.FindCell(k);
                                    if (cell != null)
                                    {
                                        if (cell.GetValueType() == CellValueType.Null)
                                        {
                                            if (otherCell != null && otherCell.GetValueType() != CellValueType.Null)
                                            {
                                                same = false;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (otherCell != null)
                                            {
                                                CellValueType valueType = cell.GetValueType();
                                                if (valueType != otherCell.GetValueType())
                                                {
                                                    same = false;
                                                    break;
                                                }
                                                // The boxed values are compared by reference first;
                                                // only when they differ does the typed comparison
                                                // below decide.
                                                if (cell.GetEvaluatedValue() != otherCell.GetEvaluatedValue())
                                                {
                                                    bool equal;
                                                    switch (valueType)
                                                    {
                                                        case CellValueType.Null:
                                                            equal = true;
                                                            break;
                                                        case CellValueType.Boolean:
                                                            equal = cell.GetBoolValue() == otherCell.GetBoolValue();
                                                            break;
                                                        case CellValueType.DateTime:
                                                            equal = cell.GetDateTimeValue() == otherCell.GetDateTimeValue();
                                                            break;
                                                        case CellValueType.Formula:
                                                            equal = cell.GetDisplayText() == otherCell.GetDisplayText();
                                                            break;
                                                        case CellValueType.Number:
                                                            equal = cell.GetDoubleValue() == otherCell.GetDoubleValue();
                                                            break;
                                                        case CellValueType.String:
                                                            equal = cell.GetDisplayText() == otherCell.GetDisplayText();
                                                            break;
                                                        default:
                                                            equal = false;
                                                            break;
                                                    }
                                                    if (!equal)
                                                    {
                                                        same = false;
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                same = false;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (otherCell != null && otherCell.GetValueType() != CellValueType.Null)
                                        {
                                            same = false;
                                            break;
                                        }
                                    }
                                }
                                if (same)
                                {
                                    duplicates[j - firstRow] = true;
                                }
                            }
                        }
                    }
                }
            }
            // removed counts rows already shifted up, so later runs are addressed at their new
            // position. Example: marks on rows 3, 4 and 7 with firstRow 0 → rows 3–4 shift up, and
            // row 7 is now at 5.
            int removed = 0;
            for (int i = 0; i < duplicates.Length; i++)
            {
                if (duplicates[i])
                {
                    int runLength = 1;
                    int runStart = i;
                    i++;
                    while (i < duplicates.Length)
                    {
                        if (!duplicates[i])
                        {
                            i--;
                            break;
                        }
                        runLength++;
                        i++;
                    }
                    int startRow = firstRow + runStart - removed;
                    int endRow = startRow + runLength - 1;
                    // Only the firstColumn to lastColumn block moves up; cells outside it stay in
                    // their rows.
                    this.ShiftCellRange(startRow, firstColumn, endRow, lastColumn, ShiftDirection.MoveUp);
                    removed += runLength;
                }
            }
        }
        /// <summary>
        /// Runs every non-empty string cell through SetTextValueNoFormat with parsing on, so its
        /// text is parsed again.
        /// </summary>
        public void ReparseStringCells()
        {
            for (int i = 0; i < this.Rows().Count; i++)
            {
                Row2 row = this.Rows().GetRow(i);
                for (int j = 0; j < (int)row.CellCount(); j++)
                {
                    Cell cell = row.GetCellByIndex(j);
                    if (cell.GetValueKindInternal() == CellKind.String)
                    {
                        string text = cell.GetDisplayText();
                        if (text != null && text != "")
                        {
                            cell.SetTextValueNoFormat(text, true);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds cells whose formulas reference (row, column) on this sheet. It first marks defined
        /// names whose target range contains the cell or whose tokens reference it. Then it tests
        /// each formula cell on this sheet, and on all sheets when allSheets is set, with
        /// CellUtil.ReferencesCell, passing the marked names so a formula using such a name counts.
        /// </summary>
        public Cell[] FindDependents(bool allSheets, int row, int column)
        {
            // Index of this sheet in the workbook's reference table, passed to every
            // ReferencesCell call.
            int referenceIndex = this.Workbook().GetReferenceTable().FindReferenceIndex(this.Workbook().GetBookIndex(), this.sheet.GetSheetId(), this.sheet.GetSheetId());
            Hashtable referencingNames = new Hashtable();
            for (int i = 0; i < this.Workbook().GetNames().Count; i++)
            {
                CellFormula2 definedName = this.Workbook().GetNames().GetAt(i);
                if (definedName.GetTokens() != null)
                {
                    CellRange2 range = definedName.GetTargetRange();
                    // A name whose target range on this sheet contains the cell is marked without
                    // parsing its tokens.
                    if (range != null && range.Workbook().GetSheetId() == this.sheet.GetSheetId() && range.FirstRow() <= row && range.FirstRow() + range.RowCount() - 1 >= row && range.FirstColumn() <= column && range.FirstColumn() + range.ColumnCount() - 1 >= column)
                    {
                        referencingNames[i] = true;
                    }
                    else
                    {
                        if (CellUtil.ReferencesCell(0, 0, definedName.GetTokens(), -1, -1, row, column, referenceIndex, this, false, referencingNames))
                        {
                            referencingNames[i] = true;
                        }
                    }
                }
            }
            ArrayList dependents = new ArrayList();
            Cell cell = null;
            for (int i = 0; i < this.Workbook().Count; i++)
            {
                Worksheet3 cells = this.Workbook().GetSheet(i).GetCells();
                bool isSameSheet;
                // isSameSheet tells ReferencesCell whether the formula lives on this sheet.
                if ((isSameSheet = (cells == this)) || allSheets)
                {
                    for (int j = 0; j < cells.Rows().Count; j++)
                    {
                        ArrayList rowCells = cells.Rows().GetRowAt(j).GetCells();
                        for (int k = 0; k < rowCells.Count; k++)
                        {
                            cell = (Cell)rowCells[k];
                            if (cell.HasFormula() && CellUtil.ReferencesCell(cell.GetRow(), cell.GetColumn(), cell.GetFormulaBytes(), -1, -1, row, column, referenceIndex, cells, isSameSheet, referencingNames))
                            {
                                dependents.Add(cell);
                            }
                        }
                    }
                }
            }
            // The list is copied into an array, one entry per dependent found.
            Cell[] result = new Cell[dependents.Count];
            for (int i = 0; i < dependents.Count; i++)
            {
                result[i] = (Cell)dependents[i];
            }
            dependents.Clear();
            dependents = null;
            return result;
        }
        /// <summary>
        /// Fills in missing borders of format from neighbours' facing borders. A side with no line
        /// style takes the adjacent cell's opposite side and its colour: Code4 from the cell
        /// above's Code8, Code8 from below's Code4, Code1 from the left's Code2, Code2 from the
        /// right's Code1. Above and below are consulted only when RowExists for that row is false.
        /// </summary>
        private void InheritNeighborBorders(CellFormat5 format, int row, int column)
        {
            if (format.GetBorders() == null || format.GetOrCreateBorders().GetBorder(PermissionFlags2.Code4).GetLineStyle() == 0)
            {
                if (!this.RowExists(row - 1))
                {
                    // The neighbour is looked up with the findOnly form, so a missing neighbour
                    // gives null and is skipped.
                    Cell above = this.GetOrCreateCell(row - 1, column);
                    if (above != null)
                    {
                        CellFormat5 aboveFormat = above.CreateStyleContext();
                        if (aboveFormat.GetBorders() != null && aboveFormat.GetOrCreateBorders().GetBorder(PermissionFlags2.Code8).GetLineStyle() != 0)
                        {
                            format.GetOrCreateBorders().GetBorder(PermissionFlags2.Code4).SetLineStyle(aboveFormat.GetOrCreateBorders().GetBorder(PermissionFlags2.Code8).GetLineStyle());
                            format.GetOrCreateBorders().GetBorder(PermissionFlags2.Code4).Color.CopyFrom(aboveFormat.GetOrCreateBorders().GetBorder(PermissionFlags2.Code8).Color);
                        }
                    }
                }
            }
            if (format.GetBorders() == null || format.GetOrCreateBorders().GetBorder(PermissionFlags2.Code8).GetLineStyle() == 0)
            {
                if (!this.RowExists(row + 1))
                {
                    Cell below = this.GetOrCreateCell(row + 1, column);
                    if (below != null)
                    {
                        CellFormat5 belowFormat = below.CreateStyleContext();
                        if (belowFormat.GetBorders() != null && belowFormat.GetOrCreateBorders().GetBorder(PermissionFlags2.Code4).GetLineStyle() != 0)
                        {
                            format.GetOrCreateBorders().GetBorder(PermissionFlags2.Code8).SetLineStyle(belowFormat.GetOrCreateBorders().GetBorder(PermissionFlags2.Code4).GetLineStyle());
                            format.GetOrCreateBorders().GetBorder(PermissionFlags2.Code8).Color.CopyFrom(belowFormat.GetOrCreateBorders().GetBorder(PermissionFlags2.Code4).Color);
                        }
                    }
                }
            }
            if (format.GetBorders() == null || format.GetOrCreateBorders().GetBorder(PermissionFlags2.Code1).GetLineStyle() == 0)
            {
                Cell left = this.GetOrCreateCell(row, column - 1);
                if (left != null)
                {
                    CellFormat5 leftFormat = left.CreateStyleContext();
                    if (leftFormat.GetBorders() != null && leftFormat.GetOrCreateBorders().GetBorder(PermissionFlags2.Code2).GetLineStyle() != 0)
                    {
                        format.GetOrCreateBorders().GetBorder(PermissionFlags2.Code1).SetLineStyle(leftFormat.GetOrCreateBorders().GetBorder(PermissionFlags2.Code2).GetLineStyle());
                        format.GetOrCreateBorders().GetBorder(PermissionFlags2.Code1).Color.CopyFrom(leftFormat.GetOrCreateBorders().GetBorder(PermissionFlags2.Code2).Color);
                    }
                }
            }
            if (format.GetBorders() == null || format.GetOrCreateBorders().GetBorder(PermissionFlags2.Code2).GetLineStyle() == 0)
            {
                Cell right = this.GetOrCreateCell(row, column + 1);
                if (right != null)
                {
                    CellFormat5 rightFormat = right.CreateStyleContext();
                    if (rightFormat.GetBorders() != null && rightFormat.GetOrCreateBorders().GetBorder(PermissionFlags2.Code1).GetLineStyle() != 0)
                    {
                        format.GetOrCreateBorders().GetBorder(PermissionFlags2.Code2).SetLineStyle(rightFormat.GetOrCreateBorders().GetBorder(PermissionFlags2.Code1).GetLineStyle());
                        format.GetOrCreateBorders().GetBorder(PermissionFlags2.Code2).Color.CopyFrom(rightFormat.GetOrCreateBorders().GetBorder(PermissionFlags2.Code1).Color);
                    }
                }
            }
        }
        /// <summary>
        /// Builds a CellFormat5 from the effective style index at a position, 15 when none, and
        /// completes it with neighbour borders. Nothing is stored back into the sheet.
        /// </summary>
        public CellFormat5 CreateStyledCell(int row, int column)
        {
            int styleIndex = this.GetCellStyleIndex(row, column);
            if (styleIndex == -1)
            {
                styleIndex = 15;
            }
            CellFormat5 format = new CellFormat5(this.Workbook());
            format.LoadFromIndex(this.Workbook(), styleIndex);
            this.InheritNeighborBorders(format, row, column);
            return format;
        }
        internal int GetCellStyleIndex(int row, int column)
        {
            Cell cell = this.rows.GetOrCreateCell(row, column, true, false, false);
            return this.GetCellStyleIndexFor(cell, row, column);
        }
        /// <summary>
        /// Resolves the effective style: the cell's own index first, then the row's style, then the
        /// column record's (or -1 when it has none), then the collection default for the column.
        /// </summary>
        internal int GetCellStyleIndexFor(Cell cell, int row, int column)
        {
            if (cell != null && cell.recordIndex != -1)
            {
                return (int)cell.recordIndex;
            }
            Row2 found = this.rows.FindOrInsertRow(row, true, false);
            if (found != null && found.HasStyle())
            {
                return found.GetStyleIndex();
            }
            int index = this.columns.IndexOf(column);
            if (index != -1)
            {
                ColumnInfo columnInfo = this.columns.GetAt(index);
                if (columnInfo.HasStyle())
                {
                    return (int)columnInfo.GetStyleIndex();
                }
                return -1;
            }
            else
            {
                return (int)this.columns.GetDefaultStyleIndex(column);
            }
        }
        /// <summary>
        /// Collects the areas of protected ranges and table ranges, returning null rather than an
        /// empty list when there are none.
        /// </summary>
        internal System.Collections.ArrayList GetHiddenRanges()
        {
            System.Collections.ArrayList result = new System.Collections.ArrayList();
            if (this.sheet.protectedRanges != null)
            {
                System.Collections.Hashtable items = this.sheet.protectedRanges.Items;
                if (items != null && items.Count > 0)
                {
                    System.Collections.IDictionaryEnumerator enumerator = items.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        ProtectedRange protectedRange = (ProtectedRange)enumerator.Value;
                        if (protectedRange != null)
                        {
                            // Each protected range's reference string is parsed into an area.
                            CellArea2 area = TextUtil.ParseArea(protectedRange.Reference);
                            result.Add(area);
                        }
                    }
                }
            }
            if (this.sheet.tableRanges != null)
            {
                System.Collections.ArrayList tableAreas = this.sheet.tableRanges.GetAreas();
                result.AddRange(tableAreas);
            }
            if (result.Count == 0)
            {
                return null;
            }
            return result;
        }
#endregion
}
