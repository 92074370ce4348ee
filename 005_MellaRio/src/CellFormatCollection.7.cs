using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Contains the cell formats of a workbook. Equal formats are shared, so that
/// the same format is not stored twice.
/// </summary>
internal class CellFormatCollection : CollectionExtended<CellFormat>,
    ICloneParent
{
    #region Fields

    /// <summary>
    /// Stores set of formats to reduce count of compare action for duplicate formats
    /// </summary>
    private Dictionary<CellFormat, CellFormat> sharedFormats;

    #endregion Fields

    #region Properties

    /// <summary>
    /// Get a format by its index
    /// </summary>
    public new CellFormat this[int iIndex]
    {
        get
        {
            if (iIndex < 0 || iIndex >= Count)
                throw new ArgumentOutOfRangeException();

            return InnerList[iIndex];
        }
    }

    /// <summary>
    /// Workbook of the first format in the collection
    /// </summary>
    internal XlsWorkbook Workbook
    {
        get { return this[0].Workbook; }
    }

    #endregion Properties

    #region Constructors

    internal CellFormatCollection(ApplicationCore application, object parent)
        : base(application, parent)
    {
        sharedFormats = new Dictionary<CellFormat, CellFormat>();
    }

    #endregion Constructors

    #region Methods for writing

    /// <summary>
    /// Adds format to collection unless an equal format is already stored.
    /// </summary>
    /// <param name="format"></param>
    /// <returns>Stored format</returns>
    public CellFormat Intern(CellFormat format)
    {
        if (format == null)
            throw new ArgumentNullException("format");

        bool bAdd = true;

        if (sharedFormats.ContainsKey(format))
        {
            CellFormat original = format;
            format = sharedFormats[format];

            if (Workbook.Version == OfficeVersion.Excel97To2003 &&
                format.Index != 0 && format.Index < 15)
            {
                format = original;
            }
            else
            {
                bAdd = false;
            }
        }
        else
        {
            XlsWorkbook book = Count > 0 ? Workbook : format.Workbook;

            if (Count >= book.MaxXFCount)
                throw new ApplicationException();

            sharedFormats.Add(format, format);
        }

        if (bAdd)
        {
            format.Index = (ushort)List.Count;
            base.Add(format);
        }

        return format;
    }

    /// <summary>
    /// Adds format to collection. Doesn't search this format in collection
    /// </summary>
    /// <param name="format"></param>
    /// <returns>Added format</returns>
    public CellFormat AddUnique(CellFormat format)
    {
        if (format == null)
            throw new ArgumentNullException("format");

        if (!sharedFormats.ContainsKey(format))
            sharedFormats.Add(format, format);

        format.Index = (ushort)List.Count;
        base.Add(format);

        return format;
    }

    /// <summary>
    /// Gets the index of a format in this collection. A format from another
    /// collection is copied, its parent index is updated and it is added.
    /// </summary>
    /// <param name="format">Format to look for</param>
    /// <param name="hashParents">Old and new parent indexes</param>
    /// <returns>Index of the format in this collection</returns>
    public int ResolveIndex(CellFormat format, Dictionary<int, int> hashParents)
    {
        if (format == null)
            throw new ArgumentNullException("format");
        if (hashParents == null)
            throw new ArgumentNullException("hashParents");

        int index = format.Index;

        if (Count > index && ReferenceEquals(this[index], format))
            return index;

        CellFormat clone = format.Clone(this);
        int parentIndex = clone.ParentIndex;

        if (hashParents.ContainsKey(parentIndex))
            parentIndex = hashParents[parentIndex];

        clone.ParentIndex = parentIndex;
        clone = Intern(clone);

        return clone.Index;
    }

    /// <summary>
    /// Adds formats of another workbook together with their fonts and number formats
    /// </summary>
    /// <param name="arrFormats">Formats to add</param>
    /// <param name="hashFont">Old and new font indexes</param>
    /// <returns>Old and new format indexes</returns>
    public Dictionary<int, int> MergeStyles(IList<CellFormat> arrFormats,
        out Dictionary<int, int> hashFont)
    {
        if (arrFormats == null)
            throw new ArgumentNullException("arrFormats");

        hashFont = null;

        if (ReferenceEquals(arrFormats, this))
            return null;
        if (arrFormats.Count == 0)
            return null;

        XlsWorkbook book1 = arrFormats[0].Workbook;
        XlsWorkbook book2 = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        if (book2 == null)
            throw new ArgumentNullException();

        XlsFontsCollection fonts = book2.InnerFonts;
        NumberFormatCollection formats = book2.InnerFormats;

        hashFont = fonts.AddRange(book1.InnerFonts);
        Dictionary<int, int> hashFormat = formats.AddRange(book1.InnerFormats);

        return MergeFormats(arrFormats, hashFont, hashFormat);
    }

    /// <summary>
    /// Adds formats of another workbook with only the fonts and number formats they use
    /// </summary>
    /// <param name="arrFormats">Formats to add</param>
    /// <returns>Old and new format indexes</returns>
    public Dictionary<int, int> MergeAll(IList<CellFormat> arrFormats)
    {
        if (arrFormats == null)
            throw new ArgumentNullException("arrFormats");

        Dictionary<int, int> hashFont = MergeFonts(arrFormats);
        Dictionary<int, int> hashFormat = MergeNumberFormats(arrFormats);

        return MergeFormats(arrFormats, hashFont, hashFormat);
    }

    /// <summary>
    /// Collects a format and all its parent formats
    /// </summary>
    /// <param name="added">Indexes that were already collected</param>
    /// <param name="qproceed">List to add formats to</param>
    /// <param name="formatIndex">Index of the format to collect</param>
    public void CollectDependencies(Dictionary<int, object> added, IList<CellFormat> qproceed,
        int formatIndex)
    {
        if (added == null)
            throw new ArgumentNullException("added");
        if (qproceed == null)
            throw new ArgumentNullException("qproceed");

        if (added.ContainsKey(formatIndex))
            return;
        added.Add(formatIndex, null);

        CellFormat format = this[formatIndex];
        qproceed.Add(format);

        if (format.HasParent)
            CollectDependencies(added, qproceed, format.ParentIndex);
    }

    /// <summary>
    /// Creates a copy of a format that takes its right and bottom borders from another format
    /// </summary>
    /// <param name="iFormatIndex">Index of the format to copy</param>
    /// <param name="iBorderIndex">Index of the format to take borders from</param>
    /// <returns>New format</returns>
    public CellFormat CopyBorders(int iFormatIndex, int iBorderIndex)
    {
        if (iFormatIndex >= Count || iFormatIndex < 0)
            throw new ArgumentOutOfRangeException("iFormatIndex");
        if (iBorderIndex < 0 || iBorderIndex >= Count)
            throw new ArgumentOutOfRangeException("iBorderIndex");

        if (iFormatIndex == iBorderIndex)
            return (CellFormat)this[iFormatIndex].Clone();

        CellFormat fmtStart = this[iFormatIndex];
        CellFormat fmtEnd = this[iBorderIndex];
        CellFormat result = (CellFormat)fmtStart.Clone();

        IBorder borderRight;
        IBorder borderBottom;

        if (fmtEnd.IncludeBorder)
        {
            borderRight = fmtEnd.Borders[BordersLineType.EdgeRight];
            borderBottom = fmtEnd.Borders[BordersLineType.EdgeBottom];
        }
        else
        {
            CellFormat parent = this[fmtEnd.ParentIndex];
            borderRight = parent.Borders[BordersLineType.EdgeRight];
            borderBottom = parent.Borders[BordersLineType.EdgeBottom];
        }

        IBorder border = result.Borders[BordersLineType.EdgeRight];
        border.OColor.SetColor(borderRight.OColor, true);
        border.LineStyle = borderRight.LineStyle;

        border = result.Borders[BordersLineType.EdgeBottom];
        border.OColor.SetColor(borderBottom.OColor, true);
        border.LineStyle = borderBottom.LineStyle;

        return result;
    }

    /// <summary>
    /// Removes a format from the collection. Formats based on it are reset,
    /// indexes of the remaining formats are updated.
    /// </summary>
    /// <param name="iIndex">Index of a format to remove</param>
    /// <returns>Old and new format indexes</returns>
    public Dictionary<int, int> RemoveUnused(int iIndex)
    {
        int count = Count;

        if (iIndex < 0 || iIndex > count)
            return null;

        SortedList<int, CellFormat> sorted = new SortedList<int, CellFormat>();
        CellFormat format = this[iIndex];
        sharedFormats.Remove(format);
        Dictionary<int, int> hash = new Dictionary<int, int>();
        InnerList[iIndex] = null;
        hash[iIndex] = 0;

        // Reset formats that are based on the removed one.
        for (int i = 0; i < count; i++)
        {
            format = this[i];

            if (format == null || format.ParentIndex != iIndex)
                continue;

            sharedFormats.Remove(format);
            format.ParentIndex = 0;
            format.Clear();
            sorted.Add(i, null);
        }

        int sortedCount = sorted.Count;
        IList<int> keys = sorted.Keys;

        // Replace reset formats by equal formats that are already stored.
        for (int k = 0; k < sortedCount; k++)
        {
            int index = keys[k];
            format = this[index];

            if (format == null)
                continue;

            CellFormat extant = sharedFormats[format];

            if (sharedFormats.TryGetValue(format, out extant))
            {
                sorted[index] = extant;
                InnerList[index] = null;
            }
            else
            {
                sharedFormats.Add(format, format);
                sorted[index] = format;
            }
        }

        count = Count;
        int countRemoved = 0;

        // Shift indexes of the remaining formats.
        for (int i = 0; i < count; i++)
        {
            format = this[i];

            if (format == null)
            {
                countRemoved++;
                continue;
            }

            int newIndex = i - countRemoved;
            hash.Add(i, newIndex);
            format.Index = (ushort)newIndex;
        }

        keys = sorted.Keys;

        for (int k = 0; k < sortedCount; k++)
        {
            int index = keys[k];
            format = sorted[index];
            hash[index] = format.Index;
        }

        // Update parent indexes.
        for (int i = 0; i < count; i++)
        {
            format = this[i];

            if (format == null)
                continue;

            int parentIndex = format.ParentIndex;

            if (parentIndex == 4095 || !hash.ContainsKey(i))
                continue;

            format.ParentIndex = (ushort)hash[parentIndex];
        }

        // Remove empty places.
        for (int i = 0; i < count; i++)
        {
            format = this[i];

            if (format == null)
            {
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }

        return hash;
    }

    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        CellFormatCollection formats = (CellFormatCollection)base.Clone(parent);

        List<CellFormat> list = formats.InnerList;
        for (int i = 0, l = list.Count; i < l; i++)
        {
            CellFormat format = list[i];

            if (!sharedFormats.ContainsKey(format))
                sharedFormats.Add(format, format);

            format.Index = i;
        }
        return formats;
    }

    /// <summary>
    /// Cuts the collection to the given count and updates indexes that
    /// pointed to the maximal format count.
    /// </summary>
    /// <param name="iCount">New count of formats</param>
    public void ReindexFrom(int iCount)
    {
        if (Count <= 0)
            return;

        XlsWorkbook book = this[0].Workbook;
        int maxCount = book.MaxXFCount;
        List<CellFormat> list = InnerList;
        int count = list.Count;

        if (count >= iCount)
            list.RemoveRange(iCount - 1, count - iCount);

        for (int i = 0, l = Count; i < l; i++)
        {
            CellFormat format = list[i];

            if (format.ParentIndex == maxCount)
                format.ParentIndex = iCount;
        }

        book.UpdateXFIndexes(iCount);
    }

    /// <summary>
    /// Replaces a format at the given index
    /// </summary>
    /// <param name="iIndex">Index of the format to replace</param>
    /// <param name="format">New format</param>
    internal void ReplaceAt(int iIndex, CellFormat format)
    {
        if (iIndex >= Count)
            throw new ArgumentOutOfRangeException("iIndex");
        if (format == null)
            throw new ArgumentNullException("format");

        CellFormat old = this[iIndex];
        sharedFormats.Remove(old);
        InnerList[iIndex] = format;
        sharedFormats.Add(format, format);
    }

    private Dictionary<int, int> MergeFormats(IList<CellFormat> arrFormats,
        Dictionary<int, int> hashFont, Dictionary<int, int> hashFormat)
    {
        if (arrFormats == null)
            throw new ArgumentNullException("arrFormats");
        if (hashFont == null)
            throw new ArgumentNullException("hashFont");
        if (hashFormat == null)
            throw new ArgumentNullException("hashFormat");

        int count = arrFormats.Count;
        Dictionary<int, int> hashResult = new Dictionary<int, int>(count);

        for (int i = 0; i < count; i++)
        {
            CellFormat format = arrFormats[i];
            int index = format.Index;

            if (!hashResult.ContainsKey(index))
                MergeFormat(format, hashResult, hashFont, hashFormat);
        }

        return hashResult;
    }

    private void MergeFormat(CellFormat format, Dictionary<int, int> hashResult,
        Dictionary<int, int> hashFont, Dictionary<int, int> hashFormat)
    {
        if (format == null)
            throw new ArgumentNullException("format");
        if (hashResult == null)
            throw new ArgumentNullException("hashResult");

        CellFormatCollection parentFormats = format.ParentCollection;
        int parentIndex = format.ParentIndex;

        if (format.HasParent)
        {
            if (!hashResult.ContainsKey(parentIndex))
                MergeFormat(parentFormats[parentIndex], hashResult, hashFont, hashFormat);

            parentIndex = hashResult[parentIndex];
        }

        int index = format.Index;
        CellFormat result = format.Clone(this);
        int numberFormatIndex = format.Record.FormatIndex;
        int fontIndex = format.Record.FontIndex;

        if (format.HasParent)
            result.ParentIndex = parentIndex;

        result.Record.FontIndex = (ushort)hashFont[fontIndex];

        if (hashFormat != null && hashFormat.ContainsKey(numberFormatIndex))
        {
            numberFormatIndex = hashFormat[numberFormatIndex];
            result.Record.FormatIndex = (ushort)numberFormatIndex;
        }

        result = Intern(result);
        hashResult.Add(index, result.Index);
    }

    private Dictionary<int, int> MergeFonts(IList<CellFormat> arrFormats)
    {
        if (arrFormats == null)
            throw new ArgumentNullException("arrFormats");

        Dictionary<int, object> hashUsed = new Dictionary<int, object>();

        for (int i = 0, l = arrFormats.Count; i < l; i++)
        {
            CellFormat format = arrFormats[i];
            hashUsed[format.FontIndex] = -1;
        }

        XlsWorkbook book1 = arrFormats[0].Workbook;
        XlsWorkbook book2 = (XlsWorkbook)FindParent(typeof(XlsWorkbook));

        XlsFontsCollection fonts = book2.InnerFonts;

        return fonts.AddRange(hashUsed.Keys, book1.InnerFonts);
    }

    private Dictionary<int, int> MergeNumberFormats(IList<CellFormat> arrFormats)
    {
        if (arrFormats == null)
            throw new ArgumentNullException("arrFormats");

        int count = arrFormats.Count;
        Dictionary<int, int> hashUsed = new Dictionary<int, int>();

        if (count == 0)
            return hashUsed;

        for (int i = 0, l = arrFormats.Count; i < l; i++)
        {
            CellFormat format = arrFormats[i];
            hashUsed[format.NumberFormatIndex] = -1;
        }

        XlsWorkbook book1 = arrFormats[0].Workbook;
        XlsWorkbook book2 = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        NumberFormatCollection formats = book2.InnerFormats;

        return formats.AddRange((IDictionary)hashUsed, book1.InnerFormats);
    }

    #endregion Methods for writing

    protected override void OnClearComplete()
    {
        sharedFormats.Clear();
    }
}
