using System.Collections;

namespace Spire.Spreadsheet.Forms.Collections
{
    public class RowCollection : ICollection
    {
        private byte m_SheetType;

        private int[] m_reportSheetSourcePixel;

        private bool[] m_reportSheetDirectionLocation;

        private bool m_reportSheetDefaultOriginal;

        /// <summary>
        /// Collect the rows in the worksheet.
        /// </summary>
        private System.Collections.Hashtable m_rows = new System.Collections.Hashtable();

        /// <summary>
        /// Store parent worksheet
        /// </summary>
        private Worksheet2 m_parent;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="worksheet">the parent worksheet</param>
        internal RowCollection(Worksheet2 worksheet)
        {
            m_parent = worksheet;
        }

        /// <summary>
        /// Return parent worksheet
        /// </summary>
        /// <value>the parent worksheet</value>
        internal Worksheet2 Worksheet
        {
            get
            {
                return m_parent;
            }
        }

        /// <summary>
        /// Gets the row at the specified index, creating it when it does not exist yet;
        /// returns null for a negative index.
        /// </summary>
        /// <value>The row index.</value>
        public ISpreadRow this[int index]
        {
            get
            {
                if (index < 0)
                {
                    return null;
                }
                if (m_rows.Contains(index))
                {
                    return (WorksheetRow)m_rows[index];
                }
                WorksheetRow row = new WorksheetRow(m_parent, index);
                m_rows.Add(index, row);
                if (index > m_parent.GetRowCount() - 1)
                {
                    m_parent.EnsureRowCount(index + 1);
                }
                return row;
            }
        }

        /// <summary>
        /// Returns the existing row at the specified index, otherwise null.
        /// </summary>
        /// <param name="index">The row index</param>
        internal WorksheetRow TryGetRow(int index)
        {
            if (m_rows.Contains(index))
            {
                return (WorksheetRow)m_rows[index];
            }
            return null;
        }

        /// <summary>
        /// Removes the data in the row from the collection.
        /// </summary>
        /// <param name="index">The index of the row to be removed</param>
        internal void RemoveRow(int index)
        {
            if (m_rows.Contains(index))
            {
                WorksheetRow r = (WorksheetRow)m_rows[index];
                m_parent.GetSpreadsheet().RangeSelectionState.ReleaseStyle(r.GetStyleIndex());
                m_parent.GetSpreadsheet().CellSelectionState.ReleaseFont(r.GetFontIndex());
                m_rows.Remove(index);
            }
        }

        /// <summary>
        /// Deletes the datas in the rows from the self.
        /// </summary>
        internal void ClearRows()
        {
            var en = m_rows.Values.GetEnumerator();
            while (en.MoveNext())
            {
                WorksheetRow r = (WorksheetRow)en.Current;
                m_parent.GetSpreadsheet().RangeSelectionState.ReleaseStyle(r.GetStyleIndex());
                m_parent.GetSpreadsheet().CellSelectionState.ReleaseFont(r.GetFontIndex());
            }
            m_rows.Clear();
        }

        /// <summary>
        /// Increases the index based on insert range of rows, 
        /// rearange the row in the hashtable.
        /// </summary>
        /// <param name="index">the start row index</param>
        internal void InsertRowAt(int index)
        {
            System.Collections.ArrayList rows = new System.Collections.ArrayList();
            foreach (int i in m_rows.Keys)
            {
                if (i >= index)
                {
                    rows.Add(m_rows[i]);
                }
            }

            foreach (WorksheetRow r in rows)
            {
                m_rows.Remove(r.GetRowIndex());
            }

            foreach (WorksheetRow r in rows)
            {
                r.SetRowIndex(r.GetRowIndex() + 1);
                m_rows.Add(r.GetRowIndex(), r);
            }
        }

        /// <summary>
        /// Decreases the index of the rows after the specified row,
        /// rearange the row in the hashtable.
        /// </summary>
        /// <param name="index">the deleted row index</param>
        internal void DeleteRowAt(int index)
        {
            System.Collections.ArrayList rows = new System.Collections.ArrayList();
            foreach (int i in m_rows.Keys)
            {
                if (i > index)
                {
                    rows.Add(m_rows[i]);
                }
            }

            foreach (WorksheetRow r in rows)
            {
                m_rows.Remove(r.GetRowIndex());
            }

            foreach (WorksheetRow r in rows)
            {
                r.SetRowIndex(r.GetRowIndex() - 1);
                m_rows.Add(r.GetRowIndex(), r);
            }
        }

        /// <summary>
        /// Copies the elements of the current
        /// to an Array, starting at a particular Array index.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional Array that is the destination
        /// of the elements copied from the current collection
        /// </param>
        /// <param name="index">
        /// The zero-based index in the destination array at which 
        /// copying begins</param>
        public void CopyTo(System.Array array, int index)
        {
            m_rows.Values.CopyTo(array, index);
        }
        /// <summary>
        /// Gets the number of elements contained in the collection.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get { return m_rows.Values.Count; }
        }

        /// <summary>
        /// Returns an enumerator that can iterate through a collection.
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return m_rows.Values.GetEnumerator();
        }

        /// <summary>
        /// Gets a value indicating whether access to 
        /// the collection is synchronized(thread-safe).
        /// </summary>
        public bool IsSynchronized
        {
            get { return m_rows.IsSynchronized; }
        }
        /// <summary>
        /// Gets an object that can be used to synchronize
        /// access to the collection.
        /// </summary>
        public object SyncRoot
        {
            get { return m_rows.SyncRoot; }
        }
    }
}
