/*
 * Keeps the list boxes of one worksheet and ties each entry to two other stores: its data record
 * in the workbook's formula controls and its shape in the worksheet's shapes. Adding creates the
 * data record, wraps it in a new shape, adds the shape to the worksheet and then registers it
 * here. A handler on the base Removed event drops the record and the shape when an item leaves.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class ListBoxCollection : CollectionExtended<IListBox>, IListBoxes
    {
        XlsWorksheetBase _worksheet;

        internal ListBoxCollection(object parent) : base(parent)
        {
            _worksheet = parent as XlsWorksheetBase;
            // Only a worksheet parent is accepted, because every add and remove goes through its
            // workbook and shapes.
            if (_worksheet == null)
            {
                throw new ArgumentOutOfRangeException("parent");
            }
            base.Removed += RemoveFromContainer;
        }

        #region IListBoxes 成员

        public IListBox this[int index]
        {
            get
            {
                return List[index];
            }
        }

        public IListBox this[string name]
        {
            get
            {
                IListBox result = null;
                // A linear scan that returns the first list box with an exactly equal name, or
                // null when none matches.
                for (int i = 0, count = this.Count; i < count; i++)
                {
                    if (this[i].Name == name)
                    {
                        result = this[i];
                        break;
                    }
                }
                return result;
            }
        }

        internal void RegisterListBox(IListBox listbox)
        {
            if (listbox == null)
            {
                throw new ArgumentNullException("listbox");
            }
            base.Add(listbox);
        }

        /// <summary>
        /// 添加 ListBox
        /// </summary>
        /// <param name="row">ListBox 的左上行(基于1)</param>
        /// <param name="column">ListBox 的左上列(基于1)</param>
        /// <param name="height">ListBox 的高度</param>
        /// <param name="width">ListBox 的宽度</param>
        /// <returns>返回一个新的 ListBox 对象</returns>
        public IListBox AddListBox(int row, int column, int height, int width)
        {
            // Row and column are 1-based here and 0-based in the data record, so row 1, column 3
            // becomes 0 and 2.
            ListBoxData data = _worksheet.workbook.GetFormulaControls().AddListBoxData(row - 1, 0, column - 1, 0, height, width);
            XlsListBoxShape listbox = new XlsListBoxShape(_worksheet.InnerShapes);
            listbox.obj = data;
            _worksheet.InnerShapes.AddShape(listbox);

            RegisterListBox(listbox);
            return listbox;
        }

        public void AddCopy(IListBox source)
        {
            // The record starts at a fixed position and size of 100 by 100, and AssignValue then
            // fills it from the source's record.
            ListBoxData data = _worksheet.workbook.GetFormulaControls().AddListBoxData(1, 0, 1, 0, 100, 100);
            XlsListBoxShape listbox = new XlsListBoxShape(_worksheet.InnerShapes);
            listbox.obj = data;
            listbox.obj.AssignValue((source as XlsListBoxShape).obj, new CopyContext());
            _worksheet.InnerShapes.AddShape(listbox);

            RegisterListBox(listbox);
        }


        private void RemoveFromContainer(object sender, CollectionChangeEventArgs<IListBox> e)
        {
            XlsListBoxShape listbox = (XlsListBoxShape)e.Value;
            // Removes the data record first, then the shape, so neither store keeps an item that
            // this list no longer holds.
            _worksheet.workbook.GetFormulaControls().Remove(listbox.obj);
            ((WorksheetShapeCollection)_worksheet.Shapes).Remove(listbox);
        }

        #endregion

        public new void Clear()
        {
            // Removing from the end keeps the indices of the items not yet visited valid as the
            // list shrinks.
            for (int i = List.Count - 1; i >= 0; i--)
            {
                base.Remove(List[i]);
            }
        }
    }
}
