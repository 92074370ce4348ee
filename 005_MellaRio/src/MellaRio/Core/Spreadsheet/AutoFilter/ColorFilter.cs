/*
 * Wraps a column's BooleanCellValue filter record so a color filter can be read and set through
 * plain properties. Both constructors reuse the column's existing record when it is a
 * BooleanCellValue and otherwise create one, then register this object as the column's Filter. The
 * public constructor also adds the filter to the column with a pair of color styles and reads the
 * resulting DxfId back. Value resolves the stored color against the workbook core on each read, as
 * BindWorksheet does for a given sheet.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;

namespace MellaRio.Core.Spreadsheet.AutoFilter
{
    public class ColorFilter 
    {
        internal BooleanCellValue filterCore;
        FilterColumn parentColumn;
        internal ColorFilter(FilterColumn filterColumn)
        {
            this.parentColumn = filterColumn;
            // The "as" cast yields null when the column has no record or holds a different kind of
            // filter record, and that null triggers the fallback below.
            this.filterCore = filterColumn.column.GetFilterRecord() as BooleanCellValue;
            if (filterCore == null)
            {
                this.filterCore = new BooleanCellValue(filterColumn.column);
            }
            this.parentColumn.Filter = this;
        }

        public ColorFilter(FilterColumn filter,Color color)
        {
            this.parentColumn = filter;
            this.filterCore = parentColumn.column.GetFilterRecord() as BooleanCellValue;
            if (filterCore == null)
            {
                this.filterCore = new BooleanCellValue(filter.column);
            }
            // Two styles from the same workbook style collection: the first carries the requested
            // color, the second is fixed to black, and both go to AddFilter.
            ColorStyleCore dparam = new ColorStyleCore(parentColumn.FilterColumns.GetAutoFilter().Worksheet.innerBook.GetStyles());
            dparam.SetColor(color);
            ColorStyleCore dparam1 = new ColorStyleCore(parentColumn.FilterColumns.GetAutoFilter().Worksheet.innerBook.GetStyles());
            dparam1.SetColor(Color.Black);
            parentColumn.column.AddFilter(MenuCommand.Code1, dparam, dparam1);
            // Read only after AddFilter, from the record the column holds at that point, then
            // written into filterCore through the DxfId setter.
            this.DxfId = (parentColumn.column.GetFilterRecord() as BooleanCellValue).GetDxfId();
            this.parentColumn.Filter = this;

        }

        internal void CopyFrom(ColorFilter colorFilter,bool isclone)
        {
            this.filterCore.CopyFrom(colorFilter.filterCore,isclone);
        }

        public bool FilterByFillColor
        {
            set
            {
                this.filterCore.SetFilterByFillColor(value);
            }
            get { return this.filterCore.GetFilterByFillColor(); }
        }

        internal int DxfId
        {
            set
            {
                this.filterCore.SetDxfId(value);
            }
            get { return this.filterCore.GetDxfId(); }
        }

        public Color Value
        {
            get 
            {
                this.filterCore.SetParamColor(this.parentColumn.column.GetColumns().GetAutoFilter().GetBook().GetBookCore());
                return this.filterCore.GetParamColor(this.parentColumn.column.GetColumns().GetAutoFilter().GetBook().GetBookCore());
            }

            set
            {
                    this.filterCore.GetFormat().SetStruct(ThicknessLevel.Code2, value.ToArgb());
            }
        }

        internal void BindWorksheet(XlsWorksheet sheet)
        {
            Workbook3 tdxf = sheet.innerBook.GetBookCore();
            this.filterCore.SetParamColor(tdxf);
        }
    }
}
