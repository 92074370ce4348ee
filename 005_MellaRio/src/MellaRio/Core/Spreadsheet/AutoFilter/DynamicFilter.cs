/*
 * Wraps a column's ConstantInstruction record as a dynamic auto-filter with a mode, a value and a
 * maximum value. The constructor reuses the column's record when it has that type, otherwise
 * creates a new one, then registers itself as the column's filter. ApplyRange passes the
 * workbook's tables and three date numbers to the record. MatchesValue and MatchesCell hand a
 * value, or a range's first cell, to the record.
 */
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.AutoFilter
{
    public class DynamicFilter 
    {
        internal ConstantInstruction dynamicCore;
        FilterColumn parentColumn;
        public DynamicFilter(FilterColumn parentcloumn)
        {
            this.parentColumn = parentcloumn;
            this.dynamicCore = parentcloumn.column.GetFilterRecord() as ConstantInstruction;
            if (dynamicCore == null)
            {
                this.dynamicCore = new ConstantInstruction();
            }
            this.parentColumn.Filter = this;
        }

        internal void CopyFrom(DynamicFilter dynamicFilter)
        {
            this.dynamicCore.CopyFrom(dynamicFilter.dynamicCore);
        }

        public DynamicFilterType DynamicFilterType
        {
            set 
            {

                // The public enum is converted to the record's own mode type through
                // AutoFilterEnumMapper, and converted back in the getter.
                this.dynamicCore.SetDynamicMode(AutoFilterEnumMapper.ToDynamicFilterMode(value)); 
            }
            get 
            {
                return AutoFilterEnumMapper.ToDynamicFilterType(this.dynamicCore.GetDynamicMode());
            }
        }

        public object Value
        {
            set
            {
                this.dynamicCore.SetValue(value);
            }
            get { return this.dynamicCore.GetValue(); }
        }

        public object MaxValue
        {
            set
            {
                this.dynamicCore.SetMaxValue(value);
            }
            get
            {
                return this.dynamicCore.GetMaxValue();
            }
        }

        internal void ApplyRange(CellRange cell, int firstDateTime, int lastdateTime, int lastmaxDateTime)
        {
            this.dynamicCore.SetDateTime(cell.Worksheet.innerBook.GetTables(), firstDateTime, lastdateTime, lastmaxDateTime);
        }

        internal bool MatchesValue(object obj, bool isCalCulate)
        {
            return this.dynamicCore.Matches(obj, isCalCulate);
        }

        /// <summary>
        /// Only the first cell of the range is evaluated.
        /// </summary>
        internal bool MatchesCell(CellRange cell, bool isCalCulate)
        {
            return this.dynamicCore.MatchesRecord(cell.FirstCell, isCalCulate);
        }
    }
}
