/*
 * Keeps a sparse, index-keyed cache of column objects for one worksheet. The public indexer
 * creates a column on first access and grows the worksheet's column count to cover it, while the
 * internal lookups only return columns already cached. Removing or clearing columns first releases
 * each column's style and font entries from the spreadsheet's shared tables. The shift methods
 * re-key cached columns when columns are inserted or deleted, so that each column's own index
 * keeps matching its hashtable key.
 */
namespace Spire.Spreadsheet.Forms.Collections
{
    using System;
    using System.Collections;

    public class ColumnCollection : ICollection
    {
        /// <summary>
        /// Keys are int column indexes and values are SpreadColumn objects; only columns that have
        /// been accessed through the indexer are present.
        /// </summary>
        private Hashtable columns = new Hashtable();
        private Worksheet2 worksheet;

        internal ColumnCollection(Worksheet2 worksheet)
        {
            this.worksheet = worksheet;
        }

        internal Worksheet2 Worksheet
        {
            get
            {
                return this.worksheet;
            }
        }

        public Spire.Spreadsheet.Forms.ISpreadColumn this[int index]
        {
            get
            {
                // A negative index yields null instead of throwing.
                if (index < 0)
                {
                    return null;
                }
                if (this.columns.Contains(index))
                {
                    return (SpreadColumn) this.columns[index];
                }
                SpreadColumn column = new SpreadColumn(this.worksheet, index);
                this.columns.Add(index, column);
                // Example: with a column count of 5, index 7 is greater than 4, so the count
                // becomes 8.
                if (index > (this.worksheet.GetColumnCount() - 1))
                {
                    this.worksheet.SetColumnCount(index + 1);
                }
                return column;
            }
        }

        /// <summary>
        /// Unlike the indexer, this never creates a column and never changes the column count.
        /// </summary>
        internal SpreadColumn GetCachedColumn(int index)
        {
            if (this.columns.Contains(index))
            {
                return (SpreadColumn) this.columns[index];
            }
            return null;
        }

        internal void RemoveColumnAt(int index)
        {
            if (this.columns.Contains(index))
            {
                SpreadColumn column = (SpreadColumn) this.columns[index];
                // The column's style and font entries are released before the column leaves the
                // cache, so the shared tables stop counting it.
                this.worksheet.GetSpreadsheet().Styles.Release(column.GetStyleIndex());
                this.worksheet.GetSpreadsheet().Fonts.Release(column.GetFontIndex());
                this.columns.Remove(index);
            }
        }

        internal void ClearColumns()
        {
            foreach (SpreadColumn column in this.columns.Values)
            {
                this.worksheet.GetSpreadsheet().Styles.Release(column.GetStyleIndex());
                this.worksheet.GetSpreadsheet().Fonts.Release(column.GetFontIndex());
            }
            this.columns.Clear();
        }

        internal void ShiftColumnsRight(int index)
        {
            // Matches are collected first because a Hashtable cannot be changed while its keys are
            // being enumerated.
            ArrayList list = new ArrayList();
            foreach (int key in this.columns.Keys)
            {
                if (key >= index)
                {
                    list.Add(this.columns[key]);
                }
            }
            // Every affected entry is removed before any is re-added; moving key 3 to 4 while key
            // 4 was still present would make Add throw on a duplicate key.
            foreach (SpreadColumn column in list)
            {
                this.columns.Remove(column.GetColumnIndex());
            }
            foreach (SpreadColumn column in list)
            {
                column.SetColumnIndex(column.GetColumnIndex() + 1);
                this.columns.Add(column.GetColumnIndex(), column);
            }
        }

        internal void ShiftColumnsLeft(int index)
        {
            // Only keys strictly greater than index move down; for example, index 2 with cached
            // keys 3 and 5 re-keys them to 2 and 4.
            ArrayList list = new ArrayList();
            foreach (int key in this.columns.Keys)
            {
                if (key > index)
                {
                    list.Add(this.columns[key]);
                }
            }
            foreach (SpreadColumn column in list)
            {
                this.columns.Remove(column.GetColumnIndex());
            }
            foreach (SpreadColumn column in list)
            {
                column.SetColumnIndex(column.GetColumnIndex() - 1);
                this.columns.Add(column.GetColumnIndex(), column);
            }
        }

        public void CopyTo(Array array, int index)
        {
            this.columns.Values.CopyTo(array, index);
        }

        /// <summary>
        /// Counts cached column objects, not the worksheet's column count.
        /// </summary>
        public int Count
        {
            get
            {
                return this.columns.Values.Count;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this.columns.Values.GetEnumerator();
        }

        public bool IsSynchronized
        {
            get
            {
                return this.columns.IsSynchronized;
            }
        }

        public object SyncRoot
        {
            get
            {
                return this.columns.SyncRoot;
            }
        }
    
        /// <summary>
        /// These three aliases all return GetCachedColumn's result and never create columns.
        /// </summary>
        internal SpreadColumn Find(int index) { return GetCachedColumn(index); }
        internal SpreadColumn FindColumn(int index) { return GetCachedColumn(index); }
        internal SpreadColumn GetColumn(int index) { return GetCachedColumn(index); }
}
}
