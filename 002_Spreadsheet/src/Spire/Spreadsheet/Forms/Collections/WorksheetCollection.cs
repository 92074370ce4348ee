using System;
using System.Collections;
using System.Collections.Generic;

namespace Spire.Spreadsheet.Forms.Collections
{
    public class WorksheetCollection : IEnumerable
    {
        private Spreadsheet spreadsheet;
        private long[] longData;
        private int[] intData;
        internal ArrayList sheets;

        internal Spreadsheet Spreadsheet
        {
            get { return spreadsheet; }
        }

        #region Constructors and Destructors

        internal WorksheetCollection(Spreadsheet spreadsheet)
        {
            this.spreadsheet = spreadsheet;
            sheets = new ArrayList();
        }
        #endregion Constructors and Destructors

        #region Internal Methods

        internal int FindIndexByName(string sheetname)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].SheetName.ToUpper().Equals(sheetname.ToUpper()))
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion Internal Methods

        /// <summary>
        /// Returns the sheet with the given index. The index is 0 based.
        /// </summary>
        /// <param name="index">The index of the worksheet.</param>
        /// <returns>A <see cref="Worksheet"/> object representing the worksheet at the specified index.</returns>
        public IWorksheet this[int index]
        {
            get
            {
                return (Worksheet2)sheets[index];
            }
        }

        /// <summary>
        /// Returns the sheet with the given name.
        /// </summary>
        /// <param name="name">The name of the worksheet.</param>
        /// <returns>A <see cref="Worksheet"/> object representing the worksheet with the specified name.</returns>
        public IWorksheet this[string name]
        {
            get { 
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].SheetName.ToUpper().Equals(name.ToUpper()))
                    {
                        return this[i];
                    }
                }
                return null;
            }
        }

        #region Properties

        /// <summary>
        /// Returns the number of sheets in the collection.
        /// </summary>
        /// <value>The number of sheets in the collection.</value>
        public int Count
        {
            get { return sheets.Count; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds a new worksheet to the end of the collection.
        /// </summary>
        /// <returns>The new worksheet.</returns>
        public IWorksheet Add()
        {
            string str = GenerateSheetName();
            return Add(str, 256, 32);
        }

        /// <summary>
        /// Adds a new worksheet with a specified for the new worksheet to the end of the collection.
        /// </summary>
        /// <param name="name">The name for the new worksheet.</param>
        /// <returns>The new worksheet.</returns>
        public IWorksheet Add(string name)
        {
            return Add(name, 256, 32);
        }

        /// <summary>
        /// Adds a new worksheet with specified name and max lines to the end of the collection.
        /// </summary>
        /// <param name="name">The name for the new worksheet.</param>
        /// <returns>The new worksheet.</returns>
        public IWorksheet Add(string name, int maxRow, int maxColumn)
        {
            if (!Spreadsheet.TryEndCellEdit())
                return null;
            if (!IsNameAvailable(name))
                return null;
            if (maxRow <= 0 || maxColumn <= 0)
                return null;
            Worksheet2 temp = new Worksheet2(this.Spreadsheet, name, maxRow, maxColumn);
            int index = sheets.Count - 1;
            if (IsEvalVersion && index > 0)
            {
                sheets.Insert(index, temp);
            }
            else
            {
                index = sheets.Add(temp);
            }
            Spreadsheet.ActiveSheetIndex = index;
            Spreadsheet.SwitchActiveSheet();
            return temp;
        }
        #endregion Methods


        #region Methods

        /// <summary>
        /// Inserts a new worksheet at the specified index.
        /// </summary>
        /// <param name="index">The index where to insert the new worksheet.</param>
        /// <returns>The new worksheet.</returns>
        public IWorksheet Insert(int index)
        {
            string strName = GenerateSheetName();
            return Insert(index, strName, 256, 32);
        }

        /// <summary>
        /// Inserts a new worksheet at the specified index. If index is greater than the 
        /// number of sheets in the collection, the new sheet will be
        /// added to the end of the collection.
        /// </summary>
        /// <param name="index">The index where to insert the new worksheet.</param>
        /// <param name="name">The name for the new worksheet.</param>
        /// <returns>The new worksheet.</returns>
        public IWorksheet Insert(int index, string name)
        {
            return Insert(index, name, 256, 32);
        }

        /// <summary>
        /// Inserts a new worksheet at the specified index with name and max lines. If index is greater than the 
        /// number of sheets in the collection, the new sheet will be
        /// added to the end of the collection.
        /// </summary>
        /// <param name="index">The index where to insert the new worksheet.</param>
        /// <param name="name">The name for the new worksheet.</param>
        /// <returns>The new worksheet.</returns>
        public IWorksheet Insert(int index, string name, int maxRow, int maxColumn)
        {
            if (index < sheets.Count)
            {
                if (!Spreadsheet.TryEndCellEdit())
                    return null;
                if (!IsNameAvailable(name))
                    return null;
                if (maxRow <= 0 || maxColumn <= 0)
                    return null;
                Worksheet2 temp = new Worksheet2(this.Spreadsheet, name, maxRow, maxColumn);
                sheets.Insert(index, temp);
                Spreadsheet.ActiveSheetIndex = index;
                Spreadsheet.SwitchActiveSheet();
                return temp;
            }
            else
            {
                return Add(name, maxRow, maxColumn);
            }
        }

        /// <summary>
        /// Deletes the worksheet.
        /// </summary>
        /// <param name="sheet">The worksheet.</param>
        public void Remove(IWorksheet sheet)
        {
            int index = IndexOf(sheet);
            if (IsEvalVersion && index == this.Count - 1)
            {
                return;
            }
            sheets.Remove(sheet);
            this.Spreadsheet.UndoManager.ClearSheetHistory(sheet as Worksheet2, -1, -1);
            if (IsEvalVersion ? sheets.Count == 1 : sheets.Count == 0)
            {
                Insert(0);
                return;
            }
            if (this.Spreadsheet.ActiveSheetIndex > sheets.Count - 1)
            {
                Spreadsheet.ActiveSheetIndex = sheets.Count - 1;
            }
            Spreadsheet.SwitchActiveSheet();
        }

        /// <summary>
        /// Deletes the worksheet at the specified index.
        /// </summary>
        /// <param name="index">The index of the worksheet.</param>
        public void Remove(int index)
        {
            Remove(this[index]);
        }

        /// <summary>
        /// Deletes the worksheet with the given name.
        /// </summary>
        /// <param name="name">The name of the worksheet.</param>
        public void Remove(string name)
        {
            Remove(this[name]);
        }

        /// <summary>
        /// Returns the index of the worksheetworksheet. The first worksheet in the collection has index 0.
        /// </summary>
        /// <param name="sheet">A <see cref="Worksheet"/> object representing the worksheet. </param>
        /// <returns>The index of the worksheetworksheet. The first worksheet in the collection has index 0.</returns>
        public int IndexOf(IWorksheet sheet)
        {
            return sheets.IndexOf(sheet);
        }
        #endregion Methods


        #region Internal Methods

        internal void ResetToDefault()
        {
            sheets.Clear();
            Add();
        }

        #endregion Internal Methods

        #region Private Properties

        internal bool IsEvalVersion
        {
            get
            {
                return true;
            }
        }

        #endregion Private Properties

        #region Private Methods

        private string GenerateSheetName()
        {
            string strORName;
            int nIndex = Count;

            do
            {
                ++nIndex;
                strORName = XCommonUICP.GetText(EnumOperateRange.SheetAdd) + nIndex;
            }
            while (!IsNameAvailable(strORName));

            return strORName;
        }

        internal string GenerateFallbackSheetName()
        {
            int lastinterprisingindex = Count;

            return XCommonUICP.GetText(EnumOperateRange.Interprising) + lastinterprisingindex;
        }

        private bool IsNameAvailable(string name)
        {
            if (this[name] != null)
            {
                return false;
            }
            return true;
        }
        #endregion Private Methods


        /// <summary>
        /// Returns an enumerator that can iterate through the collection.
        /// </summary>
        /// <returns>A new IEnumerator instance.</returns>
        public IEnumerator GetEnumerator()
        {
            return sheets.GetEnumerator();
        }
    }
}
