using System;
using System.Collections;

namespace Spire.Spreadsheet.Forms.Collections
{
    /// <summary>
    /// Represents a collection of <see cref="T:MellaRio.Forms.IOleControl"/> object.
    /// </summary>
    public class OleControlCollection : CellObjectCollection
    {
        internal OleControlCollection(Worksheet2 sheet) : base(sheet)
        {
        }

        /// <summary>
        /// Gets the <see cref="T:MellaRio.Forms.IOleControl"/> object with
        /// the specified cell column and row index.
        /// </summary>
        /// <param name="row">The row index of the cell one based.</param>
        /// <param name="col">The column index of the cell one based.</param>
        /// <returns><see cref="T:MellaRio.Forms.IOleControl"/></returns>
        public IOleControl this[int row, int col]
        {
            get
            {
                EmbeddedControlBase control = (EmbeddedControlBase)FindCell(row, col);
                if(control != null)
                    return control;
                if(owner.GetColumns().FindColumn(col) == null)
                    return null;
                if((owner.GetColumns()[col] as SpreadColumn).ContainsCellIndex(row))
                    return null;
                control = owner.GetColumns()[col].OleControl as EmbeddedControlBase;
                if(control != null)
                {
                    control.Row = row;
                    control.Column = col;
                }
                return control;
            }
        }

        /// <summary>
        /// Gets the <see cref="T:MellaRio.Forms.IOleControl"/> object with
        /// the specified cell range name.
        /// </summary>
        /// <param name="rangeName">The cell range name.</param>
        /// <returns><see cref="T:MellaRio.Forms.IOleControl"/></returns>
        public IOleControl this[string rangeName]
        {
            get
            {
                int row;
                int col;
                CellReferenceConverter.ParseCellReference(rangeName, out row, out col);
                return this[row, col];
            }
        }
        
       private void RegisterControl(int row, int col, EmbeddedControlBase control)
        {
            if(control != null)
            {
                control.IsActive = false;
                uint key = CellKey.Pack(row, col);
                cells[key] = control;
                owner.RefreshFormulaCalculationSync().Invalidate();
            }
        }

        /// <summary>
        /// Add a <see cref="T:MellaRio.Forms.ButtonControl"/> object into the collection.
        /// </summary>
        /// <param name="row">The row index of the cell one based.</param>
        /// <param name="col">The column index of the cell one based.</param>
        /// <param name="width">The width of the button control in pixel.</param>
        /// <param name="height">The height of the button control in pixel.</param>
        /// <param name="caption">The caption of the button control.</param>
        /// <returns>Interface object of type <see cref="T:MellaRio.Forms.ButtonControl"/>.</returns>
        public IButtonControl AddButtonControl(int row, int col, int width, int height, string caption)
        {
            ButtonCell control = new ButtonCell(owner, row, col, width, height, caption);
            RegisterControl(row,col,control);
            return control;
        }

        /// <summary>
        /// Add a <see cref="T:MellaRio.Forms.ButtonControl"/> object and specified cell range name into the collection.
        /// </summary>
        /// <param name="rangeName">The cell range name.</param>
        /// <param name="width">The width of the button control in pixel.</param>
        /// <param name="height">The height of the button control in pixel.</param>
        /// <param name="caption">The caption of the button control.</param>
        /// <returns>Interface object of type <see cref="T:MellaRio.Forms.ButtonControl"/>.</returns>
        public IButtonControl AddButtonControl(string rangeName, int width, int height, string caption)
        {
            int row;
            int col;
            CellReferenceConverter.ParseCellReference(rangeName, out row, out col);
            return AddButtonControl(row,col,width,height,caption);
        }

        /// <summary>
        /// Add a <see cref="T:MellaRio.Forms.CheckBoxControl"/> object into the collection.
        /// </summary>
        /// <param name="row">The row index of the cell one based.</param>
        /// <param name="col">The column index of the cell one based.</param>
        /// <param name="isChecked"><value>True</value> indicates the checkbox control is checked, otherwise <value>False</value></param>
        /// <returns>Interface object of type <see cref="T:MellaRio.Forms.CheckBoxControl"/>.</returns>
        public ICheckBoxControl AddCheckBoxControl(int row, int col, bool isChecked)
        {
            CheckBoxObject check = new CheckBoxObject(owner, row, col, isChecked);
            RegisterControl(row, col, check);
            return check;
        }

        /// <summary>
        /// Add a <see cref="T:MellaRio.Forms.CheckBoxControl"/> object and specified cell range name into the collection.
        /// </summary>
        /// <param name="cellName">The cell range name.</param>
        /// <param name="IsChecked"><value>True</value> indicates the checkbox control is checked, otherwise <value>False</value></param>
        /// <returns>Interface object of type <see cref="T:MellaRio.Forms.CheckBoxControl"/>.</returns>
        public ICheckBoxControl AddCheckBox(string cellName, bool IsChecked)
        {
            int row;
            int col;
            CellReferenceConverter.ParseCellReference(cellName, out row, out col);
            return AddCheckBoxControl(row, col, IsChecked);
        }

        /// <summary>
        /// Add a <see cref="T:MellaRio.Forms.ComboBoxControl"/> object into the collection.
        /// </summary>
        /// <param name="row">The row index of the cell one based.</param>
        /// <param name="col">The column index of the cell one based.</param>
        /// <param name="items">A collection of display items in comboboxa.</param>
        /// <returns>Interface object of type <see cref="T:MellaRio.Forms.ComboBoxControl"/>.</returns>
        public IComboBoxControl AddComboBoxControl(int row, int col, IList items)
        {
            if(items == null)
                throw new Exception("Combo box list cannot be empty");
            ComboBoxCell box = new ComboBoxCell(owner, row, col, items, null);
            RegisterControl(row, col, box);
            return box;
        }

        internal ComboBoxCell CreateComboBoxControl(int row, int col, IList items, ICollection values)
        {
            if(items == null)
                throw new Exception("Combo box list cannot be empty");
            if(values == null)
                throw new Exception("Combo box list cannot be empty");
            if(items.Count != values.Count && items.Count != 0 && values.Count != 0)
                throw new Exception("Display and non display list don't have the same number of items");

            ComboBoxCell control = new ComboBoxCell(owner, row, col, items, values);
            RegisterControl(row,col,control);
            return control;
        }

        /// <summary>
        /// Add a <see cref="T:MellaRio.Forms.ComboBoxControl"/> object and specified cell range name into the collection.
        /// </summary>
        /// <param name="cellName">The cell range name.</param>
        /// <param name="items">A collection of display items in comboboxa.</param>
        /// <returns>Interface object of type <see cref="T:MellaRio.Forms.ComboBoxControl"/>.</returns>
        public IComboBoxControl AddComboBoxControl(string cellName, IList items)
        {
            int row;
            int col;
            CellReferenceConverter.ParseCellReference(cellName, out row, out col);
            return AddComboBoxControl(row, col, items);
        }

        internal ComboBoxCell CreateComboBoxControlByName(string cellName, IList items, ICollection values)
        {
            int row;
            int col;
            CellReferenceConverter.ParseCellReference(cellName, out row, out col);
            return CreateComboBoxControl(row, col, items, values);
        }
    }
}
