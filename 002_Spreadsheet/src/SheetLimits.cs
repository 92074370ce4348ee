/*
 * Constant limits for row indexes, nesting depth and numeric ranges, plus the last column label;
 * the class cannot be instantiated.
 */
using Spire.Spreadsheet.Forms;

internal class SheetLimits
     {
         internal const int MaxRowIndex = 0xfffff;
         internal const int MaxNestingDepth = 0x3ff;
         internal const int MaxUInt16Value = 0xffff;
         internal const int MaxByteValue = 0xff;
         private SheetLimits() { }
        internal const string LastColumnLabel = "XFD";
    }
