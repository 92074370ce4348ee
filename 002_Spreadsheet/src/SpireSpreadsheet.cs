/*
 * Compares loosely typed cell values across mixed types and recognises formula text. It also
 * carries sheet and cell-value event data and performs two cell commands. The commands are created
 * through static Create methods, which snapshot what they need up front, and then carried out
 * through Execute or Restore. In both command classes each Execute or Restore runs its change
 * between calls to the inherited ᜂ and ᜃ methods. The remaining types are plain field holders.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

/// <summary>
/// Pairs an index with a rectangle.
/// </summary>
internal class PlacementInfo
{
    public int Index;

    public Rectangle Bounds;
}

internal class ContextHolder
{
    public ContextHolder(Worksheet A_0)
    {
    }
}

internal class ValueComparer
{
    /// <summary>
    /// Returns a three-way result for two values of any type: numbers against numbers go through
    /// double, dates against numbers go through their OLE Automation number, and other mixes fall
    /// back to comparing ToString text. For example, Compare(3, 2.5) compares 3.0 with 2.5 and
    /// gives Greater, while Compare(null, -4) compares 0.0 with -4.0 and also gives Greater.
    /// </summary>
    public static ComparedResult Compare(object A_0, object A_1)
    {
        // A null argument is mapped to TypeCode.Empty so the switch can treat it as its own case;
        // DBNull has its own type code and so goes through the default branch.
        TypeCode typeCode = A_0 != null ? Type.GetTypeCode(A_0.GetType()) : TypeCode.Empty;
        TypeCode typeCode2 = A_1 != null ? Type.GetTypeCode(A_1.GetType()) : TypeCode.Empty;
        int result;
        switch (typeCode)
        {
        case TypeCode.Empty:
            if (IsNumber(typeCode2))
            {
                // Null against a number compares as zero, mirroring the numeric case.
                result = 0.0.CompareTo(((IConvertible)A_1).ToDouble(CultureInfo.InvariantCulture));
            }
            else if (typeCode2 != TypeCode.Empty)
            {
                // Null against any other value compares as an empty string against that value's
                // text, so null sorts before any non-empty text.
                result = string.Empty.CompareTo(A_1.ToString());
            }
            else
            {
                result = 0;
            }
            break;
        case TypeCode.Boolean:
            if (typeCode2 == TypeCode.Empty)
            {
                // A boolean always sorts after null.
                result = 1;
            }
            else if (typeCode2 == TypeCode.Boolean)
            {
                // Both are booleans here, and false sorts before true.
                result = ((bool)A_0).CompareTo(A_1);
            }
            else
            {
                // Mixed kinds compare as text, so true against 1 compares "True" with "1".
                result = A_0.ToString().CompareTo(A_1.ToString());
            }
            break;
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.UInt64:
        case TypeCode.Single:
        case TypeCode.Double:
        case TypeCode.Decimal:
            if (typeCode2 == TypeCode.Empty)
            {
                // Against null a number is compared with zero, so -4 gives Less and 0 gives Equal.
                double num = ((IConvertible)A_0).ToDouble(CultureInfo.InvariantCulture);
                result = num.CompareTo(0.0);
            }
            else if (IsNumber(typeCode2))
            {
                // Every numeric type, including Decimal and Int64, is widened to double so values
                // of different numeric types compare by magnitude.
                double num2 = ((IConvertible)A_0).ToDouble(CultureInfo.InvariantCulture);
                result = num2.CompareTo(((IConvertible)A_1).ToDouble(CultureInfo.InvariantCulture));
            }
            else
            {
                result = A_0.ToString().CompareTo(A_1.ToString());
            }
            break;
        case TypeCode.DateTime:
            if (typeCode2 == TypeCode.Empty)
            {
                result = 1;
            }
            else if (IsNumber(typeCode2))
            {
                DateTime dateTime = (DateTime)A_0;
                // The date becomes a day count with the time of day as a fraction, so it can be
                // ordered against plain numbers in the same way as a stored date serial.
                double num3 = dateTime.ToOADate();
                result = num3.CompareTo(((IConvertible)A_1).ToDouble(CultureInfo.InvariantCulture));
            }
            else if (typeCode2 == TypeCode.DateTime)
            {
                DateTime dateTime2 = (DateTime)A_0;
                result = dateTime2.CompareTo(A_1);
            }
            else
            {
                result = A_0.ToString().CompareTo(A_1.ToString());
            }
            break;
        default:
            // Strings, chars and any other type land here and compare by their text; against null
            // the text is compared with an empty string, so any non-empty text is Greater.
            if (typeCode2 != TypeCode.Empty)
            {
                result = A_0.ToString().CompareTo(A_1.ToString());
            }
            else
            {
                result = A_0.ToString().CompareTo(string.Empty);
            }
            break;
        }
        // Only the sign of the raw comparison matters; it is turned into the enum here.
        if (result == 0)
        {
            return ComparedResult.Equal;
        }
        if (result > 0)
        {
            return ComparedResult.Greater;
        }
        return ComparedResult.Less;
    }

    /// <summary>
    /// Char and Boolean are deliberately outside this set, so they never take the numeric paths.
    /// </summary>
    private static bool IsNumber(TypeCode A_0)
    {
        switch (A_0)
        {
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.UInt64:
        case TypeCode.Single:
        case TypeCode.Double:
        case TypeCode.Decimal:
            return true;
        default:
            return false;
        }
    }
}

internal class FormulaDetector
{
    /// <summary>
    /// Text counts as a formula only if it is longer than one character and starts with '='; "=A1"
    /// is true, while "=" alone, an empty string and null are false.
    /// </summary>
    internal static bool IsFormula(string A_0)
    {
        if (A_0 != null)
        {
            if (A_0.Length > 1)
            {
                if (A_0[0] == '=')
                {
                    return true;
                }
                return false;
            }
        }
        return false;
    }
}

internal class SheetEventArgs : EventArgs
{
    private WorksheetEvents events;

    private int index;

    private int[] indexes;

    internal SheetEventArgs(WorksheetEvents A_0, int A_1)
    {
        events = A_0;
        index = A_1;
    }

    /// <summary>
    /// The first element becomes the single Index, so an empty array throws
    /// IndexOutOfRangeException and a null array throws NullReferenceException.
    /// </summary>
    internal SheetEventArgs(WorksheetEvents A_0, int[] A_1)
    {
        events = A_0;
        index = A_1[0];
        indexes = A_1;
    }

    public int Index()
    {
        return index;
    }

    /// <summary>
    /// Null when the single-index constructor was used.
    /// </summary>
    public int[] Indexes()
    {
        return indexes;
    }

    public WorksheetEvents Events()
    {
        return events;
    }
}

/// <summary>
/// Every index starts at -1 until a caller assigns it.
/// </summary>
internal class IndexSet
{
    public int RowIndex = -1;

    public int ColumnIndex = -1;

    public int SheetIndex = -1;

    public int PageIndex = -1;

    public int ItemIndex = -1;
}

/// <summary>
/// Carries a cell's row and column with its text before and after a change.
/// </summary>
internal class CellValueEventArgs : EventArgs
{
    private int row;

    private int column;

    private string oldValue;

    private string newValue;

    internal CellValueEventArgs(int A_0, int A_1, string A_2, string A_3)
    {
        row = A_0;
        column = A_1;
        oldValue = A_2;
        newValue = A_3;
    }

    public int Row()
    {
        return row;
    }

    public int Column()
    {
        return column;
    }

    public string OldValue()
    {
        return oldValue;
    }

    public string NewValue()
    {
        return newValue;
    }
}

/// <summary>
/// Applies a row-level operation to a worksheet, keeping the records it was given together with
/// their values, styles and formats as they were at creation.
/// </summary>
internal class RowFormatCommand : CellCommand
{
    private Worksheet worksheet;

    private int rowIndex;

    private ArrayList records;

    private ArrayList recordValues;

    private ArrayList recordStyles;

    private ArrayList recordFormats;

    private CommandOptions options;

    private CellStyle cellStyle;

    private StyleSettings styleSettings;

    internal ArrayList Entries;

    private RowFormatCommand(Worksheet A_0, int A_1, ArrayList A_2, CommandOptions A_3)
    {
        worksheet = A_0;
        rowIndex = A_1;
        records = A_2;
        recordValues = new ArrayList();
        recordStyles = new ArrayList();
        recordFormats = new ArrayList();
        // A null record list is allowed and leaves the three snapshot lists empty.
        if (records != null)
        {
            foreach (CellRecord item in records)
            {
                recordValues.Add(item.ᜑ());
                recordStyles.Add(item.ᜈ());
                recordFormats.Add(item.ᜍ());
            }
        }
        options = A_3;
        // Without options the style and style settings stay null.
        if (A_3 != null)
        {
            cellStyle = A_3.ᜄ();
            styleSettings = A_3.ᜈ();
        }
        ᜀ(A_0.__nf1d07b80994e46a0992108fb(), A_0);
    }

    /// <summary>
    /// Returns null instead of throwing for a null worksheet or a negative row, so callers must
    /// check the result.
    /// </summary>
    internal static RowFormatCommand Create(Worksheet A_0, int A_1, ArrayList A_2, CommandOptions A_3)
    {
        if (A_0 == null)
        {
            return null;
        }
        if (A_1 >= 0)
        {
            return new RowFormatCommand(A_0, A_1, A_2, A_3);
        }
        return null;
    }

    internal override void Execute()
    {
        ᜂ();
        worksheet.ᜂ(rowIndex, false);
        ᜃ();
    }

    /// <summary>
    /// Reports a match only for this command's worksheet and only when both position arguments are
    /// -1, meaning a query about the sheet as a whole.
    /// </summary>
    internal override bool Affects(Worksheet A_0, int A_1, int A_2)
    {
        if (!object.ReferenceEquals(worksheet, A_0))
        {
            return false;
        }
        return A_1 == -1 && A_2 == -1;
    }
}

/// <summary>
/// Removes one cell item from its worksheet's collection, and Restore puts that same object back
/// under the same key.
/// </summary>
internal class CellItemRemoveCommand : CellCommand
{
    private sprẁ item;

    private CellItemRemoveCommand(sprẁ A_0)
    {
        item = A_0;
        ᜀ(A_0.td.__nf1d07b80994e46a0992108fb(), A_0.td);
    }

    internal static CellItemRemoveCommand Create(sprẁ A_0)
    {
        CellItemRemoveCommand result = new CellItemRemoveCommand(A_0);
        return result;
    }

    internal override void Execute()
    {
        ᜂ();
        // The key is rebuilt from the item's row and column on each call, so Execute and Restore
        // address the same entry.
        uint index = sprḄ.ᜀ(item.Row, item.Column);
        item.td.ᜊ().pl.Remove(index);
        // The active cell moves to the affected cell, so the user sees where the change happened.
        item.td.SetActiveCell(item.Row, item.Column);
        ᜃ();
    }

    internal override void Restore()
    {
        ᜂ();
        uint index = sprḄ.ᜀ(item.Row, item.Column);
        item.td.ᜊ().pl.Add(index, item);
        item.td.SetActiveCell(item.Row, item.Column);
        ᜃ();
    }

    /// <summary>
    /// Matches the item's own worksheet when one position argument is -1: (sheet, -1, -1) matches,
    /// (sheet, -1, 3) matches an item in column 3, and (sheet, 5, -1) matches an item in row 5, but
    /// (sheet, 5, 3) never matches, even for an item at that exact cell.
    /// </summary>
    internal override bool Affects(Worksheet A_0, int A_1, int A_2)
    {
        if (!object.ReferenceEquals(item.td, A_0))
        {
            return false;
        }
        if (A_1 == -1)
        {
            return A_2 == -1 || item.Column == A_2;
        }
        if (A_2 == -1)
        {
            return item.Row == A_1;
        }
        return false;
    }
}

/// <summary>
/// Pairs a sheet record with the rectangle it occupies.
/// </summary>
internal class SheetRegion
{
    public Record Sheet;

    public Rectangle Bounds;

    public SheetRegion(Record A_0, Rectangle A_1)
    {
        Sheet = A_0;
        Bounds = A_1;
    }
}
