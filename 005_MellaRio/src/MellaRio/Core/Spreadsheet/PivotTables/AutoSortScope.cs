/*
 * Wraps a PivotField as the parent of an auto-sort scope and exposes the scope's flags and byte
 * codes as properties that read and write straight through to SortRecord. The constructor only
 * checks and stores the parent. SortRecord must be assigned separately before any property other
 * than Parent is used, because every other accessor dereferences it.
 */
using System;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.PivotTables
{
    public class AutoSortScope
    {
        PivotField pivotField;
        internal AutoSortRecord SortRecord;

        /// <summary>
        /// A null parent, or one that is not a PivotField, throws ArgumentException, so Parent is
        /// never null once construction succeeds.
        /// </summary>
        internal AutoSortScope(object parent)
        {
            pivotField = parent as PivotField;
            if (pivotField == null)
            {
                throw new ArgumentException("parent type is error");
            }
        }

        public PivotField Parent { get { return pivotField; } }
        internal bool DataOnly { get { return SortRecord.method_0(); } set { SortRecord.method_1(value); } }
        internal bool LabelOnly { get { return SortRecord.method_2(); } set { SortRecord.method_3(value); } }
        internal bool GrandRw { get { return SortRecord.method_4(); } set { SortRecord.method_5(value); } }
        internal bool GrandCol { get { return SortRecord.method_6(); } set { SortRecord.method_7(value); } }
        internal bool CacheBased { get { return SortRecord.method_8(); } set { SortRecord.method_9(value); } }
        internal byte SxAxis { get { return SortRecord.method_10(); } set { SortRecord.method_11(value); } }
        internal byte SxrType { get { return SortRecord.method_12(); } set { SortRecord.method_13(value); } }
        internal bool LineMode { get { return SortRecord.method_14(); } set { SortRecord.method_15(value); } }
        internal bool Part { get { return SortRecord.method_16(); } set { SortRecord.method_17(value); } }
    }
}
