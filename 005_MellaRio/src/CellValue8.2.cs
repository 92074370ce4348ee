/*
 * Keeps one cell's position and stored-value classification in step with sheet edits: copies,
 * whole row or column shifts, and moves relative to a CellRange4. Each move first changes this
 * cell's own row or column. If DataSource is a CellBinding, the move then clears its agai field
 * and passes the old and new coordinates to MessageRouter. When agam() returns non-null, that
 * object is passed the coordinates as well. The range-based moves finish in Relocate, which picks
 * the MessageRouter call by Align direction. The remaining members classify DataSource as a
 * CellKind5, or as a number paired with a CellValueType.
 */
using System;
using System.Collections.Generic;

internal partial class CellValue8 {
    public int Column {
        get {
            return this.column;
        }
    }

    /// <summary>
    /// Seek(source) runs before anything else. The formula is written only when the source
    /// IsVisible. When the columns differ, agah is rewritten with the offset this.column minus
    /// source.column. For example, copying from column 3 into column 5 passes target 5, offset 2
    /// and origin 3, with zeros in the row slots.
    /// </summary>
    internal void CopyFrom(CellValue8 source) {
        this.Seek(source);
        if (source.HasFormula) {
            if (source.IsVisible) {
                this.WriteValue(source.Formula2);
            }
            if (source.column != this.column) {
                CellBinding binding = (CellBinding)this.DataSource;
                binding.agai = null;
                MessageRouter.WriteBlock(this.Workbook.agqu(), 0, 0, 0, (int)this.column, this.column - source.column, (int)source.column, binding.agah, -1, -1);
            }
        }
    }

    /// <summary>
    /// This is the row counterpart of CopyFrom. The zeros move to the column slots. For example,
    /// copying from row 4 into row 10 passes target 10, delta 6 and origin 4.
    /// </summary>
    internal void CopyRowFrom(CellValue8 source) {
        this.Seek(source);
        if (source.HasFormula) {
            if (source.IsVisible) {
                this.WriteValue(source.Formula2);
            }
            if (source.row != this.row) {
                CellBinding binding = (CellBinding)this.DataSource;
                binding.agai = null;
                MessageRouter.WriteBlock(this.Workbook.agqu(), this.row, this.row - source.row, source.row, 0, 0, 0, binding.agah, -1, -1);
            }
        }
    }

    /// <summary>
    /// The column changes only when shift is true and the cell is at or right of startColumn. For
    /// example, startColumn 2 and count 3 move column 4 to 7 and leave column 1 alone. A formula
    /// cell is still reported when shift is false, with equal old and new columns.
    /// </summary>
    internal void MoveColumn(int startColumn, int count, WorkbookContext context, bool shift) {
        // This is captured before the shift so that both the old and the new position reach the
        // binding and MessageRouter.
        int oldColumn = this.column;
        if (shift && (int)this.column >= startColumn) {
            this.column = (short)((int)this.column + count);
        }
        int newColumn = (int)this.column;
        if (this.HasFormula) {
            CellBinding binding = (CellBinding)this.DataSource;
            binding.agai = null;
            if (binding.agam() != null) {
                binding.agam().aeei(context, shift, oldColumn, newColumn, count, startColumn);
            }
            MessageRouter.WriteSessionChecked(context, shift, startColumn, count, oldColumn, newColumn, -1, -1, binding.agah);
        }
    }

    /// <summary>
    /// This mirrors MoveColumn for rows. With startRow 5 and count 2, row 5 becomes 7 and row 4
    /// stays. The row is an int, so no narrowing cast is needed here.
    /// </summary>
    internal void MoveRow(int startRow, int count, WorkbookContext context, bool shift) {
        int oldRow = this.row;
        if (shift && this.row >= startRow) {
            this.row += count;
        }
        int newRow = this.row;
        if (this.HasFormula) {
            CellBinding binding = (CellBinding)this.DataSource;
            binding.agai = null;
            if (binding.agam() != null) {
                binding.agam().aeeg(context, shift, oldRow, newRow, count, startRow);
            }
            MessageRouter.WriteSessionPayload(context, shift, startRow, count, oldRow, newRow, -1, -1, binding.agah);
        }
    }

    /// <summary>
    /// The row moves down by count when the column lies within aedx..aedy and the row is at or
    /// after aedv. No upper row bound is tested. For example, with columns 2..4, aedv 10 and count
    /// 3, a cell at row 12, column 3 goes to row 15, while column 5 is untouched. Relocate gets the
    /// pre-move coordinates.
    /// </summary>
    internal void MoveColumnWithin(CellRange4 range, int count, WorkbookContext context, bool shift) {
        int oldRow = this.row;
        int oldColumn = (int)this.column;
        if ((int)this.column >= range.aedx) {
            if ((int)this.column <= range.aedy) {
                if (this.row >= range.aedv) {
                    this.row += count;
                }
            }
        }
        this.Relocate(Align.ShiftDown, range, count, context, shift, oldRow, oldColumn);
    }

    /// <summary>
    /// This returns 2 for a cell inside rows aedv..aedw and columns aedx..aedy, and then it neither
    /// moves nor calls Relocate. It returns 1 for a cell below the range in those columns, after
    /// lifting it by count. It returns 0 otherwise. For example, with aedv 5, aedw 7 and count 3,
    /// row 6 returns 2, and row 9 becomes row 6 and returns 1.
    /// </summary>
    internal int MoveWithinRange(CellRange4 range, int count, WorkbookContext context, bool shift) {
        int result = 0;
        int oldRow = this.row;
        int oldColumn = (int)this.column;
        if ((int)this.column >= range.aedx) {
            if ((int)this.column <= range.aedy) {
                if (this.row >= range.aedv) {
                    if (this.row <= range.aedw) {
                        return 2;
                    }
                    this.row -= count;
                    result = 1;
                }
            }
        }
        this.Relocate(Align.ShiftUp, range, count, context, shift, oldRow, oldColumn);
        return result;
    }

    /// <summary>
    /// Within rows aedv..aedw, columns at or right of aedx move right by count. Unlike the row
    /// moves, the coordinates handed to Relocate are the updated ones. The ShiftRight branch does
    /// not read them.
    /// </summary>
    internal void ExtendColumn(CellRange4 range, int count, WorkbookContext context, bool shift) {
        if (this.row >= range.aedv) {
            if (this.row <= range.aedw) {
                if (this.column >= range.aedx) {
                    this.column = (short)((int)this.column + count);
                }
            }
        }
        this.Relocate(Align.ShiftRight, range, count, context, shift, this.row, (int)this.column);
    }

    /// <summary>
    /// This only acts within rows aedv..aedw. Columns right of aedy move left by count and return
    /// false after Relocate. Columns inside aedx..aedy return true at once, unmoved and unreported.
    /// For example, with aedx 2, aedy 4 and count 3, column 6 becomes 3, while column 3 returns
    /// true.
    /// </summary>
    internal bool TryMoveLeft(CellRange4 range, int count, WorkbookContext context, bool shift) {
        if (this.row >= range.aedv) {
            if (this.row <= range.aedw) {
                if ((int)this.column > range.aedy) {
                    this.column = (short)((int)this.column - count);
                }
                else if ((int)this.column >= range.aedx) {
                    return true;
                }
            }
        }
        this.Relocate(Align.ShiftLeft, range, count, context, shift, this.row, (int)this.column);
        return false;
    }

    /// <summary>
    /// Every branch does nothing for a cell without a CellBinding. ShiftDown and ShiftUp forward
    /// the old and new coordinates to agam().aeeg. ShiftRight instead sends agam().aeej() through
    /// the same WriteSessionFull call used for agah. ShiftLeft updates agah alone. Each branch
    /// clears agai.
    /// </summary>
    internal void Relocate(Align direction, CellRange4 range, int count, WorkbookContext context, bool shift, int oldRow, int oldColumn) {
        CellBinding binding;
        switch (direction) {
            case Align.ShiftDown:
                if (this.HasFormula) {
                    binding = (CellBinding)this.DataSource;
                    MessageRouter.WriteSessionSegment(range, count, context, shift, binding.agah, -1, -1);
                    binding.agai = null;
                    if (binding.agam() != null) {
                        binding.agam().aeeg(context, shift, range, count, Align.ShiftDown, oldRow, oldColumn, this.row, (int)this.column);
                    }
                }
                break;
            case Align.ShiftLeft:
                if (this.HasFormula) {
                    binding = (CellBinding)this.DataSource;
                    MessageRouter.WriteSessionBasic(range, count, context, shift, binding.agah, -1, -1);
                    binding.agai = null;
                }
                break;
            case Align.ShiftRight:
                if (this.HasFormula) {
                    binding = (CellBinding)this.DataSource;
                    MessageRouter.WriteSessionFull(range, count, context, shift, binding.agah, -1, -1, 0, 0, 0, 0);
                    binding.agai = null;
                    if (binding.agam() != null) {
                        MessageRouter.WriteSessionFull(range, count, context, shift, binding.agam().aeej(), -1, -1, 0, 0, 0, 0);
                    }
                }
                break;
            case Align.ShiftUp:
                if (this.HasFormula) {
                    binding = (CellBinding)this.DataSource;
                    MessageRouter.WriteSessionSegmentRef(range, count, context, shift, binding.agah, -1, -1);
                    binding.agai = null;
                    if (binding.agam() != null) {
                        binding.agam().aeeg(context, shift, range, count, Align.ShiftUp, oldRow, oldColumn, this.row, (int)this.column);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The is test already yields false for null, so the null check only short-circuits.
    /// </summary>
    public bool HasFormula {
        get {
            return this.DataSource != null && this.DataSource is CellBinding;
        }
    }

    /// <summary>
    /// With null, the result is HasMarker on agam().aeej() when agam() exists, otherwise on agah.
    /// It is false when agah is null or DataSource is not a CellBinding. With a non-null argument,
    /// the result is the argument's own null-form check and does not consult this cell.
    /// </summary>
    internal bool IsEquivalentTo(CellValue8 other) {
        CellBinding binding = default(CellBinding);
        if (other == null) {
            if (this.DataSource is CellBinding) {
                binding = (CellBinding)this.DataSource;
                if (binding.agam() != null) {
                    return MessageRouter.HasMarker(this.Workbook.agqu(), binding.agam().aeej(), -1);
                }
                if (binding.agah == null) {
                    return false;
                }
                return MessageRouter.HasMarker(this.Workbook.agqu(), binding.agah, -1);
            }
            return false;
        }
        return other.IsEquivalentTo(null);
    }

    internal CellBinding Formula {
        get {
            return this.DataSource as CellBinding;
        }
    }

    /// <summary>
    /// For a CellBinding, the stored agaj value is classified instead of the binding, and a null
    /// agaj counts as Blank. Int32 and Double both map to Number, and a string recognised by
    /// RecordCodeLookup.IsKnownRecordName maps to Error.
    /// </summary>
    internal CellKind5 GetValueKind() {
        if (this.DataSource == null) {
            return CellKind5.Blank;
        }
        object value = this.DataSource;
        if (value is CellBinding) {
            value = ((CellBinding)this.DataSource).agaj;
            if (value == null) {
                return CellKind5.Blank;
            }
        }
        switch (Type.GetTypeCode(value.GetType())) {
            case TypeCode.Boolean:
                return CellKind5.Boolean;
            case TypeCode.Int32:
            case TypeCode.Double:
                return CellKind5.Number;
            case TypeCode.DateTime:
                return CellKind5.DateTime;
            case TypeCode.String:
                if (RecordCodeLookup.IsKnownRecordName((string)value)) {
                    return CellKind5.Error;
                }
                return CellKind5.String;
        }
        // This is reached only by types whose TypeCode is not listed above, so a BinaryRecord3
        // still reports String.
        if (value is BinaryRecord3) {
            return CellKind5.String;
        }
        return CellKind5.Other;
    }

    /// <summary>
    /// This matches GetValueKind except for Int32 and Double. For those, the first loaded cell's
    /// apcx() decides between Number and DateTime.
    /// </summary>
    public CellKind5 ValueKind {
        get {
            if (this.DataSource == null) {
                return CellKind5.Blank;
            }
            object value = this.DataSource;
            if (value is CellBinding) {
                value = ((CellBinding)this.DataSource).agaj;
                if (value == null) {
                    return CellKind5.Blank;
                }
            }
            switch (Type.GetTypeCode(value.GetType())) {
                case TypeCode.Boolean:
                    return CellKind5.Boolean;
                case TypeCode.Int32:
                case TypeCode.Double:
                    if (!this.LoadFirstCell().apcx()) {
                        return CellKind5.Number;
                    }
                    return CellKind5.DateTime;
                case TypeCode.DateTime:
                    return CellKind5.DateTime;
                case TypeCode.String:
                    if (RecordCodeLookup.IsKnownRecordName((string)value)) {
                        return CellKind5.Error;
                    }
                    return CellKind5.String;
            }
            if (value is BinaryRecord3) {
                return CellKind5.String;
            }
            return CellKind5.Other;
        }
    }

    /// <summary>
    /// Unlike the kind methods, this reads DataSource directly. A CellBinding therefore has no
    /// listed TypeCode and falls through to Formula with value 0. Booleans become 1 or 0.
    /// </summary>
    internal CellValueType ConvertToNumber(out double value) {
        value = 0.0;
        if (this.DataSource == null) {
            return CellValueType.Blank;
        }
        switch (Type.GetTypeCode(this.DataSource.GetType())) {
            case TypeCode.Boolean: {
                value = (bool)this.DataSource ? 1 : 0;
                return CellValueType.Boolean;
            }
            case TypeCode.Int32: {
                int intValue = (int)this.DataSource;
                value = intValue;
                // Integers that IsWithinSafeIntRange reports RkNumber; larger magnitudes report
                // Number. In both cases value holds the integer.
                if (!PackedNumberCodec.IsWithinSafeIntRange(intValue)) {
                    return CellValueType.Number;
                }
                return CellValueType.RkNumber;
            }
            case TypeCode.Double: {
                value = (double)this.DataSource;
                if (!PackedNumberCodec.CanPackDouble(value)) {
                    return CellValueType.Number;
                }
                return CellValueType.RkNumber;
            }
            case TypeCode.DateTime: {
                // The DateTime is turned into a double through DateConverter.avft, using a setting
                // read from the workbook. It then goes through the same packing test as a Double.
                value = DateConverter.avft((DateTime)this.DataSource, this.Workbook.agqu().tcn().afnp().zqe());
                if (!PackedNumberCodec.CanPackDouble(value)) {
                    return CellValueType.Number;
                }
                return CellValueType.RkNumber;
            }
            case TypeCode.String: {
                string text = (string)this.DataSource;
                // The lookup is built on the first string conversion and kept in the shared
                // LookupTables2.bcfp for later calls. Each of the seven keys maps to an index from
                // 0 to 6.
                if (LookupTables2.bcfp == null) {
                    int stringKey = 1;
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
                    LookupTables2.bcfp = dictionary;
                }
                int index;
                // Text found in the table reports Error, with a fixed numeric code chosen by its
                // index. Any other text falls out to value -1 and String.
                if (LookupTables2.bcfp.TryGetValue(text, out index)) {
                    switch (index) {
                        case 0:
                            value = 7.0;
                            return CellValueType.Error;
                        case 1:
                            value = 42.0;
                            return CellValueType.Error;
                        case 2:
                            value = 29.0;
                            return CellValueType.Error;
                        case 3:
                            value = 0.0;
                            return CellValueType.Error;
                        case 4:
                            value = 36.0;
                            return CellValueType.Error;
                        case 5:
                            value = 23.0;
                            return CellValueType.Error;
                        case 6:
                            value = 15.0;
                            return CellValueType.Error;
                    }
                }
                value = -1.0;
                return CellValueType.String;
            }
        }
        // For a BinaryRecord3, value is its akdq field.
        if (this.DataSource is BinaryRecord3) {
            value = ((BinaryRecord3)this.DataSource).akdq;
            return CellValueType.String;
        }
        if (this.DataSource is CellBinding) {
            return CellValueType.Formula;
        }
        // Any other type reports Blank and leaves value at 0.
        return CellValueType.Blank;
    }
}
