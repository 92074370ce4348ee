using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet {
    internal partial class RecordTableEnumerator {
        /// <summary>
        /// Copies the formula of one record into another record.
        /// </summary>
        /// <param name="value">The source record.</param>
        /// <param name="array">The target record.</param>
        internal void GetNextCellRecord(FormulaRecord value, FormulaRecord array) {
            if (mqv != TableRecordMode.None) {
                return;
            }

            array.CopyFormula(value);
        }

        /// <summary>
        /// Resolves the table cell that a table formula refers to.
        /// </summary>
        /// <param name="r1">The table cell record holding the formula.</param>
        /// <param name="cell">The cell.</param>
        /// <param name="dataSpan">The formula record.</param>
        /// <param name="sheetIndex">The sheet index.</param>
        /// <returns>The cell value, or an empty value when the reference cannot be resolved.</returns>
        private object GetNextCellValueRecord(TableCellRecord r1, CellRecord cell, FormulaRecord dataSpan, int sheetIndex) {
            string formula = null;
            int row = 0, column = 0;
            Byte[] rowIdData;
            Int32 columnId, rowId;
            int commonColumn;
            if (!mrd.IsLoaded()) {
                return NullCellValue.Instance;
            }

            formula = r1.GetFormula();
            formula = formula.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QOX", 17), "");

            if (!A1ReferenceParser.TryParse(formula, out row, out column)) {
                return NullCellValue.Instance;
            }

            mrd.GetColumns().GetIndexMap().AddColumn(sheetIndex);
            commonColumn = mrd.GetColumns().GetIndexMap().GetColumnArray(sheetIndex);
            if (commonColumn >= mrd.GetColumns().Count || commonColumn < 0) {
                return NullCellValue.Instance;
            }

            if (dataSpan.IsShared()) {
                rowIdData = dataSpan.GetFormulaData();
                rowId = BitConverter.ToUInt16(rowIdData, 3);
                columnId = rowIdData[5];
                if (r1.GetFormula().IndexOf('$') != 0) {
                    row += dataSpan.GetRow() - rowId;
                }
                if (r1.GetFormula().LastIndexOf('$') != 0) {
                    column += dataSpan.GetColumn() - columnId;
                }
            }

            return GetNextCellValueRecord(cell, mrd.GetColumns().GetColumn(commonColumn), dataSpan, row, column);
        }
    }
}
