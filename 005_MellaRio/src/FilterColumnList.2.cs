using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.AutoFilter;
using MellaRio.Core.Spreadsheet.Collections;

[System.Reflection.DefaultMember("Item")]
internal partial class FilterColumnList : System.Collections.CollectionBase
{
    #region Varibales
    private XlsAutoFiltersCollection m_owner;
    #endregion
    #region Properties
    internal XlsAutoFiltersCollection Owner
    {
        get { return m_owner; }
    }

    #endregion
    #region Methods
    internal FilterColumnList(XlsAutoFiltersCollection owner)
    {
        this.m_owner = owner;
    }
    public void RemoveFilterColumnAt(int index)
    {
        InnerList.RemoveAt(index);
    }
    public FilterColumn GetFilterColumn(int Index)
    {
        return (FilterColumn)InnerList[Index];
    }
    public FilterColumn GetOrCreateColumn(int fieldIndex)
    {
        // Locate the index to insert / reuse.
        int num = 0;
        while (num < InnerList.Count)
        {
            FilterColumn autoFilter;
            autoFilter = (FilterColumn)InnerList[num];
            if (autoFilter.FieldIndex > fieldIndex)
                break;
            num++;
            if (autoFilter.FieldIndex == fieldIndex)
            {
                // Return existing AutoFilter element.
                return autoFilter;
                
            }
        }

        // Create new filter column block with the requested index.
        // Finally, insert the item ...
        FilterColumn block = new FilterColumn(this, fieldIndex);
        InnerList.Insert(num, block);
        return block;
    }
   

    /// <summary>
    /// Inserts the specified filter column inside the internal list.
    /// </summary>
    /// <param name="filterColumn">Filter column block to insert.</param>
    /// <returns>Insertion index.</returns>
    internal int InsertSorted(FilterColumn filterColumn)
    {            
        if (InnerList.Count == 0)
        {
            InnerList.Add(filterColumn);
            return 0;
        }

        // Special case for the last block in the list.
        int index = InnerList.Count - 1;
        if (index >= 0)
        {
            FilterColumn numeral = (FilterColumn)InnerList[index];
            if (numeral.FieldIndex < filterColumn.FieldIndex)
            {
                InnerList.Add((object)filterColumn);
                return index + 1;
            }
            else if (numeral.FieldIndex == filterColumn.FieldIndex)
            {
                // Order is enforced by the contract.
                InnerList[index] = filterColumn;
                return index;
            }
        }

        // Handle the other cases.
        // Locate and insert the item.
        for (index--; index >= 0; index--)
        {
            FilterColumn numeral;
            numeral = (FilterColumn)InnerList[index];
            if (numeral.FieldIndex < filterColumn.FieldIndex)
            {
                // Insert item found.
                InnerList.Insert(index + 1, filterColumn);
                return index + 1;
            }
            else if (numeral.FieldIndex == filterColumn.FieldIndex)
            {
                // Order is enforced by the contract.
                InnerList[index] = filterColumn;
                return index;
            }
        }

        // Insert at the beginning.
        InnerList.Insert(0, filterColumn);

        return 0;
    }

    /// <summary>
    /// Merges all the filter columns of the provided list into this list.
    /// </summary>
    /// <param name="source">List to take the filter columns from</param>
    internal void MergeColumns(FilterColumnList source)
    {
        if (source.InnerList == null) return;
        if (source.InnerList.Count == 0) return;
        foreach (FilterColumn filter in source.InnerList)
        {
            FilterColumn column = GetOrCreateColumn(filter.FieldIndex);
            column.bden(filter);
        }
    }
    public void Add(FilterColumn filter)
    {
        InnerList.Add(filter);
    }
    #endregion
}
