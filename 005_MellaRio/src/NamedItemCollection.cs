using System.Collections.Generic;
using System.Drawing.Imaging;

internal class NamedItemCollection : System.Collections.CollectionBase
{
    private Workbook2 workbookImpl;
    #region Constructors
    internal NamedItemCollection(Workbook2 workbookImpl)
    {
        this.workbookImpl = workbookImpl;
    }
    #endregion

    #region List properties
    public NamedItem this[int i]
    {
        get { return (NamedItem)InnerList[i]; }
    } 
    #endregion

    #region Methods
    /// <summary>
    /// Add new named item
    /// </summary>
    /// <param name="name">Item name</param>
    /// <param name="indexFirstColumn">First column index</param>
    /// <param name="indexFirstRow">First row index</param>
    /// <param name="indexLastColumn">Last column index</param>
    /// <param name="indexLastRow">Last row index</param>
    /// <returns>Returns index of new named item</returns>
    public int Add(string name, int indexFirstColumn, int indexFirstRow, int indexLastColumn, int indexLastRow)
    {
        if (name == null)
            throw new SpreadsheetException(ErrorCode.ArgumentNull, "name");

        TextHelper2.CheckRange(indexFirstColumn, indexFirstRow, indexLastColumn, indexLastRow);

        CellRange4 range = new CellRange4();
        range.FirstColumn = indexFirstColumn;
        range.FirstRow = indexFirstRow;
        range.LastColumn = indexLastColumn;
        range.LastRow = indexLastRow;
        NamedItem array = new NamedItem(this, name, range);
        InnerList.Add(array);

        return Count - 1;
    }

    /// <summary>
    /// Add new named item
    /// </summary>
    /// <param name="param">Named item</param>
    /// <returns>Returns index of new named item</returns>
    internal int Add(NamedItem param)
    {
        InnerList.Add(param);
        return Count - 1;
    }

    /// <summary>
    /// Add new named item
    /// </summary>
    /// <param name="name">Item name</param>
    /// <param name="range">Cell range</param>
    /// <returns>Returns index of new named item</returns>
    internal int Add(string name, CellRange4 range)
    {
        if (name == null)
            throw new SpreadsheetException(ErrorCode.ArgumentNull, "name");

        NamedItem array = new NamedItem(this, name, range);
        InnerList.Add(array);

        return Count - 1;
    }

    /// <summary>
    /// Add new named item
    /// </summary>
    /// <param name="name">Item name</param>
    /// <param name="tokens">Item tokens</param>
    /// <returns>Returns index of new named item</returns>
    internal int Add(string name, System.Collections.ArrayList tokens)
    {
        if (name == null)
            throw new SpreadsheetException(ErrorCode.ArgumentNull, "name");

        NamedItem array = new NamedItem(this, name, tokens);
        InnerList.Add(array);

        return Count - 1;
    }

    internal void CopyFrom(NamedItemCollection source)
    {
        InnerList.Clear();
        int i;
        for (i = 0; i < source.Count; ++i)
        {
            NamedItem sourceParams = source[i];
            NamedItem newParams = new NamedItem(this);
            newParams.CopyFrom(sourceParams);
        }
    } 
    #endregion 
}
