/*
 * Represents an area reference inside a shared formula, where the relative parts hold offsets
 * instead of absolute positions. ConvertSharedToken resolves those offsets against a given cell
 * and returns a plain AreaPtg with absolute coordinates and a matching token code. ToByteArray
 * works the other way for the 97-2003 format: it writes positions as offsets from the anchor cell
 * that the full constructor stores.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
namespace MellaRio.Core.Parser.Biff_Records.Formula
{
    [FormulaTokenAttribute(FormulaToken.tAreaN1)]
    [FormulaTokenAttribute(FormulaToken.tAreaN3)]
    [System.CLSCompliant(false)]
    [FormulaTokenAttribute(FormulaToken.tAreaN2)]
    internal class AreaNPtg : AreaPtg
    {
        #region Fields

        /// <summary>
        /// Anchor cell for offset encoding. Only the eight-argument constructor sets these;
        /// otherwise they stay 0, so ToByteArray writes coordinates unchanged.
        /// </summary>
        private int cellRow = 0;
        private int cellColumn = 0;

        #endregion

        #region Implementation

        /// <summary>
        /// Default area 
        /// </summary>
        public AreaNPtg()
        {
        }

        public AreaNPtg(string value, IWorkbook book)
            : base(value, book)
        {
        }

        /// <summary>
        /// SetArea builds the area first, then the anchor cell is recorded for later encoding.
        /// </summary>
        public AreaNPtg(int row, int column, string firstColumn, string lastColumn, string firstColumnR, string lastColumnR, bool isr1c1, IWorkbook book)
        {
            SetArea(row, column, firstColumn, lastColumn, firstColumnR, lastColumnR, isr1c1, book);
            
            cellRow = row;
            cellColumn = column;
        }

        public AreaNPtg(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
            : base(provider, offset, version)
        {
        }

        #region Properties

        /// <summary>
        /// Reads the stored int as a signed 16-bit offset: 65535 becomes ushort 65535, then short
        /// -1, so a column left of the cell is negative. The setter reverses this, storing -1 as
        /// 65535.
        /// </summary>
        public new short FirstColumn
        {
            get { return (short)(ushort)base.FirstColumn; }
            set { base.FirstColumn = (int)(ushort)value; }
        }

        public new short LastColumn
        {
            get { return (short)(ushort)base.LastColumn; }
            set { base.LastColumn = (int)(ushort)value; }
        }
        #endregion
        /// <summary>
        /// A whole-row area keeps its columns fixed, and a whole-column area keeps its rows fixed;
        /// only relative parts on the other axis are shifted. Example: a relative FirstColumn of -1
        /// at column 5 gives 4.
        /// </summary>
        public override Ptg ConvertSharedToken(IWorkbook book, int row, int column)
        {
            bool bWholeRows = IsWholeRows(book);
            bool bWholeColumns = IsWholeColumns(book);

            // Shift the relative parts of the area to the given cell
            int iFirstColumn = (IsFirstColumnRelative && !bWholeRows) ? column + FirstColumn : FirstColumn;
            int iFirstRow = (IsFirstRowRelative && !bWholeColumns) ? row + FirstRow : FirstRow;
            int iLastColumn = (IsLastColumnRelative && !bWholeRows) ? column + LastColumn : LastColumn;
            int iLastRow = (IsLastRowRelative && !bWholeColumns) ? row + LastRow : LastRow;

            // The 97-2003 limits wrap the results: column 2 plus offset -3 gives -1, which becomes
            // byte 255.
            if (book.Version == ExcelVersion.Version97to2003)
            {
                iFirstColumn = (byte)iFirstColumn;
                iLastColumn = (byte)iLastColumn;
                iFirstRow = (ushort)iFirstRow;
                iLastRow = (ushort)iLastRow;
            }

            // The flags are kept, and the tAreaN index (1 to 3) is passed to AreaPtg's mapping so
            // the new token keeps the same variant.
            AreaPtg areaPtg = new AreaPtg(iFirstRow, iFirstColumn, iLastRow, iLastColumn, FirstFlags, LastFlags);
            int iIndex = ToAreaIndex(TokenCode);
            areaPtg.TokenCode = AreaPtg.FromAreaIndex(iIndex);
            return areaPtg;
        }
        #endregion
        /// <summary>
        /// Only the three tAreaN codes map to 1 to 3; any other token throws.
        /// </summary>
        public static int ToAreaIndex(FormulaToken TokenCodeParameter)
        {
            switch (TokenCodeParameter)
            {
                case FormulaToken.tAreaN2:
                    return 2;
                case FormulaToken.tAreaN1:
                    return 1;
                case FormulaToken.tAreaN3:
                    return 3;
                default:
                    throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 16));
            }
        }
        public static FormulaToken FromAreaIndex(int value)
        {
            switch (value)
            {
                case 2:
                    return FormulaToken.tAreaN2;
                case 1:
                    return FormulaToken.tAreaN1;
                case 3:
                    return FormulaToken.tAreaN3;
                default:
                    throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
            }
        }

        /// <summary>
        /// In 97-2003, the bytes after the token byte are rewritten as offsets from the anchor
        /// cell: a two-byte first row, a two-byte last row, then the first column, first flags,
        /// last column and last flags. Other versions return the base encoding.
        /// </summary>
        public override byte[] ToByteArray(MellaRio.ExcelVersion version)
        {
            if (version == MellaRio.ExcelVersion.Version97to2003)
            {
                byte[] arResultData = base.ToByteArray(version);
                int iP = 1;

                int R = FirstRow - cellRow;
                int F = LastRow - cellRow;
                int T = FirstColumn - cellColumn;
                int L = LastColumn - cellColumn;

                // Too-large offsets replace the token byte with the error token, but the offsets
                // are still written. Negative offsets pass this check and wrap through the casts
                // below.
                if (R > 65535 || F > 65535 || T > 255 || L > 255)
                {
                    FormulaToken errorToken = GetErrorToken();
                    arResultData[0] = (byte)errorToken;
                }

                BitConverter.GetBytes((ushort)R).CopyTo(arResultData, iP);
                iP += 2;
                BitConverter.GetBytes((ushort)F).CopyTo(arResultData, iP);
                iP += 2;

                arResultData[iP++] = (byte)T;
                arResultData[iP++] = firstFlags;
                arResultData[iP++] = (byte)L;
                arResultData[iP] = lastFlags;

                return arResultData;
            }

            return base.ToByteArray(version);
        }
    }
}
