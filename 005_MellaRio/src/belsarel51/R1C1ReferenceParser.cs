/*
 * Parses a reference string made of a styles part, an optional R1C1-style cell part and an
 * optional trailing skip part, stores the offsets and flags on this instance, and later turns them
 * into a target cell. The string overload resets and fills the fields through TryParseReference
 * and returns Clone(), so the worksheet overload relies on an instance that has already been
 * parsed. That overload resolves the location through ResolveLocation and, when the skip flag is
 * set, calls CellRecords.CopyStyle from the incoming cell to the resolved one. A 0 in a resolved
 * row or column marks a position outside the workbook's limits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System.Text.RegularExpressions;


namespace belsarel51
{
    internal class R1C1ReferenceParser : ReferenceBase
    {
        protected const string RowKey = "row";
        protected const string ColumnKey = "column";
        protected const string StylesTypeName = "Styles";
        private const string SkipKeyword = "skip";
        protected const string StylesKeyword = "styles";

        protected const int RowGroupIndex = 1;
        protected const int ColumnGroupIndex = 2;

        protected const int ColumnGroupCount = 2;
        /// <summary>
        /// Groups 1 and 2 are the optional opening brackets, and the (?(1)\]) and (?(2)\])
        /// conditionals require a closing bracket only when one was opened. The named groups hold
        /// an optional minus sign and the digits, with at most three column digits, so R[-3]C[2],
        /// R5C3 and even RC all match.
        /// </summary>
        protected const string ReferencePattern =
            @"r(\[)?(?<row>[\-]?[\0-9]{0,5})(?(1)\])c(\[)?(?<column>[\-]?[0-9]{0,3})(?(2)\])";
        private static readonly Regex ReferenceRegex;

        /// <summary>
        /// Each call of the string overload resets these and then sets them through
        /// TryParseReference, and ResolveLocation reads them. A true flag means the offset is added
        /// to the base location. A false flag means the offset is used as the row or column itself.
        /// </summary>
        protected int RowOffset;
        protected int ColumnOffset;
        protected bool IsRowAbsolute;
        protected bool IsColumnAbsolute;
        /// <summary>
        /// Set when the reference ends with a :skip part; the worksheet overload only calls
        /// CopyStyle when this is true.
        /// </summary>
        protected bool HasSheetName;

        public R1C1ReferenceParser()
        {
        }

        public R1C1ReferenceParser(int rowOffsetFrom, int colOffsetFrom, bool uriIsAbsRow, bool uriIsAbsCol)
        {
            RowOffset = rowOffsetFrom;
            ColumnOffset = colOffsetFrom;
            IsRowAbsolute = uriIsAbsRow;
            IsColumnAbsolute = uriIsAbsCol;
        }


        public override ReferenceBase __n5feceb66ffc86f38d952786c(string uri)
        {
            string[] uriParts; 
            int i;
            int colon;

            if (uri == null)
            {
                return null;
            }

            if (uri.Length == 0)
            {
                return null;
            }

            // Example: styles:R[1]C[-2]:skip splits into three parts. The trailing skip sets
            // HasSheetName and lowers i to 2, so colon is 1 and R[1]C[-2] is parsed.
            uriParts = uri.Split(':');
            i = uriParts.Length;

            // The first part must be styles in any letter case; anything else is rejected.
            if (uriParts[0].ToLower() != StylesKeyword)
            {
                return null;
            }

            // Reset first so values from an earlier call never carry into this result.
            RowOffset = ColumnOffset = 0;
            IsRowAbsolute = IsColumnAbsolute = HasSheetName = false;

            if (i > 1)
            {
                HasSheetName = uriParts[i - 1].ToLower() == "skip";

                if (HasSheetName)
                {
                    i--;
                }
            }

            colon = i - 1;

            // Only the styles part remains, as in styles or styles:skip. The offsets stay 0 with
            // both flags false, which ResolveLocation turns into row 0 and column 0.
            if (colon <= 0)
            {
                return (ReferenceBase)Clone();
            }

            // The out arguments write straight into the fields; on failure they are left at 0 and
            // false and null is returned.
            if (!TryParseReference(uriParts[colon], out RowOffset, out ColumnOffset, out IsRowAbsolute, out IsColumnAbsolute))
            {
                return null;
            }

            return (ReferenceBase)Clone();
        }

        public override void __n5feceb66ffc86f38d952786c(IWorksheet worksheet,
                                                           Point location, ref int row, ref int column,
                                                           IList<long> subtotals,
                                                           CopyOptions2 options)
        {
            // The incoming row and column are kept as the style source before the ref parameters
            // are overwritten with the resolved target.
            int srcRow = row;
            int srcCol = column;
            Point point = ResolveLocation(location, options.avco());

            row = point.X;
            column = point.Y;

            // row and column are already updated when this returns. A 0 means the target fell
            // outside the workbook, and without the skip flag no style is touched.
            if (!HasSheetName || column == 0 || row == 0)
            {
                return;
            }

            // worksheet may be null when no style copy happens, because this check comes after the
            // early return.
            if (worksheet == null)
            {
                throw new ArgumentNullException("None");
            }

            // The cast throws InvalidCastException for any other IWorksheet implementation.
            XlsWorksheet xlsWorksheet = (XlsWorksheet)worksheet;

            xlsWorksheet.CellRecords.CopyStyle(srcRow, srcCol, row, column);
        }

        protected Point ResolveLocation(Point baseLocation, IWorkbook workbook)
        {
            return ResolveLocation(baseLocation, RowOffset, ColumnOffset, IsRowAbsolute, IsColumnAbsolute, workbook);
        }

        /// <summary>
        /// An empty part means no digits were given and counts as 0. Parsing through double with
        /// NumberStyles.Integer accepts a sign and surrounding white space. A magnitude above
        /// int.MaxValue is rejected rather than wrapped.
        /// </summary>
        private static bool TryParseNumber(string part, out int i)
        {
            if (part.Length == 0)
            {
                i = 0;
                return true;
            }

            double dub;

            i = 0;

            if (!double.TryParse(part, System.Globalization.NumberStyles.Integer, null, out dub))
            {
                return false;
            }
            else if (Math.Abs(dub) > (double)int.MaxValue)
            {
                return false;
            }

            i = (int)dub;
            return true;
        }

        protected static bool TryParseReference(string part,
                                                               out int offset,
                                                               out int offsetCell,
                                                               out bool isRowOffset,
                                                               out bool isColOffset)
        {  
            bool success;

            offsetCell = offset = 0;
            isColOffset = isRowOffset = false;

            if (part == null)
            {
                return false;
            }

            if (part.Length == 0)
            {
                return false;
            }

            // Matching runs on the lower-cased text, so R and C are accepted in either case.
            Match m = ReferenceRegex.Match(part.ToLower());

            if (!m.Success)
            {
                return false;
            }

            // Match can succeed on a substring, so the lengths must be equal for the whole part to
            // count as the reference; xR1C1 fails here.
            if (part.Length != m.Length)
            {
                return false;
            }

            // A captured opening bracket marks that the offset is added to the base location.
            isRowOffset = m.Groups[1].Value.Length > 0;
            isColOffset = m.Groups[2].Value.Length > 0;
            string region = m.Groups["row"].Value;

            success = TryParseNumber(region, out offset);

            if (!success)
            {
                return false;
            }

            // A missing or zero offset is also treated as relative, so RC or R0C0 resolves to the
            // base cell itself.
            if (offset == 0)
            {
                isRowOffset = true;
            }

            region = m.Groups["column"].Value;

            success = TryParseNumber(region, out offsetCell);

            if (!success)
            {
                return false;
            }

            if (offsetCell == 0)
            {
                isColOffset = true;
            }

            return true;
        }

        /// <summary>
        /// X of the base is the row and Y is the column. Example: base (10, 4) with row offset -12
        /// relative and column 3 not relative gives row -2, which becomes 0, and column 3. Any
        /// result below 1 or above MaxRowCount or MaxColumnCount is replaced by 0.
        /// </summary>
        protected static Point ResolveLocation(Point baseLocation, int rowOffset,
            int columnOffset, bool isRowAbsolute, bool isColumnAbsolute,
            IWorkbook workbook)
        {
            int col;
            int row;

            if (isColumnAbsolute)
            {
                col = baseLocation.Y + columnOffset;
            }
            else
            {
                col = columnOffset;
            }

            if (isRowAbsolute)
            {
                row = baseLocation.X + rowOffset;
            }
            else
            {
                row = rowOffset;
            }

            if (col < 1)
            {
                col = 0;
            }

            if (col > workbook.MaxColumnCount)
            {
                col = 0;
            }

            if (row < 1)
            {
                row = 0;
            }

            if (row > workbook.MaxRowCount)
            {
                row = 0;
            }

            return new Point(row, col);
        }

        public override int __n5feceb66ffc86f38d952786c()
        {
            return 2;
        }

        public override bool SupportsStyleCopy()
        {
            return true;
        }

        /// <summary>
        /// Builds the compiled regex once, and every instance shares it.
        /// </summary>
        static R1C1ReferenceParser()
        {
            ReferenceRegex = new Regex(ReferencePattern, RegexOptions.Compiled);
        }
    }
}
