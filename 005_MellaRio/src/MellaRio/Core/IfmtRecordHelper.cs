/*
 * Turns binary formula tokens into formula text by reading byte fields at given offsets and
 * appending to or inserting into the shared builder jym. BuildArrayPTG reads from and moves the
 * shared cursor ᜆ, BuildString moves a cursor passed by ref, and BuildAttr returns the next offset
 * instead. The indexList argument holds the jym positions where each pending operand's text
 * starts. BuildArrayPTG adds to it, and BuildAttr, BuildVarFuncPTG and BuildFuncPtg use its last
 * entries to insert wrappers, commas and parentheses before earlier operands, then drop the
 * entries of consumed arguments. GetRef, GetRefN, GetTop and GetAreaN return cell or range text,
 * with '$' before each part whose flag bit is clear.
 */
using System;
using System.Text;
using MellaRio;
using System.Collections;

namespace MellaRio.Core
{
    internal partial class IfmtRecordHelper
    {

        #region Methods

        /// <summary>
        /// Reads the token kind from the byte after index and advances the caller's index (passed
        /// by ref): by 14 for kind 0x19, by 6 for kind 0x1d and by 1 otherwise. Kind 0x19 text
        /// comes from sprⰥ.ᜀ. Kind 0x1d reads a 32-bit id at index+2 and passes it to whichever of
        /// sprṆ or sprᨷ jyn.jui() returns. Any other kind, or a 0x1d with no matching object,
        /// yields an empty string.
        /// </summary>
        string BuildString(byte[] lpData, ref int index, int row, int column)
        {
            byte tokenType = lpData[index + 1];
            if (tokenType == 0x19)
            {
                string strExp = sprⰥ.ᜀ(jyn, ᜄ, lpData, index, row, column);

                index += 14;

                return strExp;
            }

            int ruleID = 0;
            if (tokenType == 0x1d)
            {
                ruleID = BitConverter.ToInt32(lpData, index + 2);

                index += 6;

                if (jyn.jui() != null)
                {
                    sprṆ formulaRecord = jyn.jui() as sprṆ;
                    if (formulaRecord != null)
                    {
                        return formulaRecord.ᜀ(ruleID, jyk);
                    }

                    sprᨷ nameRecord = jyn.jui() as sprᨷ;
                    if (nameRecord != null)
                    {
                        return nameRecord.ᜁ(ruleID);
                    }
                }
                return string.Empty;
            }
            else
            {
                index += 1;
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes an inline constant array as {a,b;c,d}, with ',' between columns and ';' between
        /// rows, reading from ᜆ and leaving it past the last element read. The array's start
        /// position in jym is pushed on indexList first, so a later function token can treat the
        /// whole array as one argument.
        /// </summary>
        void BuildArrayPTG(byte[] lpData, ArrayList indexList)
        {
            indexList.Add(jym.Length);
            jym.Append('{');

            //column count
            int columnCount = BitConverter.ToInt32(lpData, ᜆ);
            ᜆ += 4;

            //row count
            int rowCount = BitConverter.ToInt32(lpData, ᜆ);
            ᜆ += 4;

            // Each element takes at least one byte, so counts whose product exceeds the bytes left
            // cannot fit; the long product avoids int overflow. Example: 10 bytes left with 4
            // columns and 3 rows gives 12 > 10 and throws before any element is read.
            int remaining = lpData.Length - ᜆ;
            if (columnCount < 0 || rowCount < 0 || columnCount > remaining || rowCount > remaining
                || (long)columnCount * rowCount > remaining)
            {
                throw new ArgumentOutOfRangeException("lpData");
            }

            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    byte ArrayPtg = lpData[ᜆ];
                    switch (ArrayPtg)
                    {
                        // Number element: one type byte, then an 8-byte double.
                        case 0x00:
                            ᜆ += 1;
                            jym.Append(BitConverter.ToDouble(lpData, ᜆ));
                            ᜆ += 8;
                            break;

                        // String element: a type byte, a 16-bit character count, then UTF-16 text.
                        // Embedded quotes are doubled, so a"b is written as "a""b". A zero count
                        // skips only the count field and writes "".
                        case 0x01:
                            ᜆ += 1;
                            //strLength
                            int strLength = BitConverter.ToUInt16(lpData, ᜆ);
                            jym.Append("\"");
                            if (strLength == 0)
                            {
                                ᜆ += 2;
                            }
                            else
                            {
                                string resultOutput = Encoding.Unicode.GetString(lpData, ᜆ + 2, strLength * 2);
                                ᜆ += 2 + strLength * 2;
                                if (resultOutput != null && resultOutput != "")
                                {
                                    resultOutput = resultOutput.Replace("\"", "\"\"");
                                }
                                jym.Append(resultOutput);
                            }
                            jym.Append("\"");
                            break;

                        //Bool
                        case 0x02:
                            jym.Append(lpData[ᜆ + 1] == 1 ? Boolean.TrueString : Boolean.FalseString);
                            ᜆ += 2;
                            break;

                        case 0x03:
                            continue;

                        //Error
                        case 0x04:
                            jym.Append(ahd.ᜁ(lpData[ᜆ + 1]));
                            ᜆ += 5;
                            break;

                        default:
                            continue;
                    }
                    // No separator follows the last column of a row or the last row, so a 2 by 2
                    // array of 1, 2, 3, 4 reads {1,2;3,4}.
                    if (j != columnCount - 1)
                    {
                        jym.Append(',');
                    }
                }
                if (i != rowCount - 1)
                {
                    jym.Append(';');
                }
            }
            jym.Append('}');
        }

        /// <summary>
        /// Handles one attribute token at index and returns the offset after it, leaving ᜆ alone.
        /// Type 0x04 skips 3 bytes plus the 16-bit length read there, so a length of 8 moves index
        /// from 10 to 21. Type 0x10 wraps the last recorded operand in MIN( and ). Every other type
        /// moves 3 bytes.
        /// </summary>
        int BuildAttr(byte[] lpData, int index, ArrayList indexList)
        {
            byte attrType = lpData[index];
            if (attrType == 0x04)
            {
                index += 3;
                int skipLength = BitConverter.ToUInt16(lpData, index);
                index += skipLength;
            }
            else if (attrType == 0x10)
            {
                // Inserting at the last recorded start shifts only text after it, so earlier
                // entries stay valid, and this entry now marks where MIN( begins.
                int insertAt = (int)indexList[indexList.Count - 1];
                jym.Insert(insertAt, "MIN" + "(");
                jym.Append(")");
                index += 3;
            }
            else
            {
                index += 3;
            }
            return index;
        }

        /// <summary>
        /// Builds range text from an absolute area: 32-bit first and last rows at index and
        /// index+4, and columns read by bew.ᜁ at index+8 and index+10. The flag bytes at index+9
        /// and index+11 lie inside those column fields. In each, bit 0x40 clear puts '$' before the
        /// column and bit 0x80 clear puts '$' before the row. Rows are shown one-based.
        /// </summary>
        string GetTop(byte[] LPData, int index)
        {
            int firstRow = BitConverter.ToInt32(LPData, index);
            int lastRow = BitConverter.ToInt32(LPData, index + 4);
            int firstCol = bew.ᜁ(LPData, index + 8);
            int lastCol = bew.ᜁ(LPData, index + 10);
            byte grBit = 0;
            StringBuilder _currSringBuilder = new StringBuilder();

            // A row span of 0 to 1048575 is written as columns only. It is tested before the
            // column span, so a range covering both still prints in column form.
            if (firstRow == 0 && lastRow == 1048575)
            {
                //whole columns
                grBit = LPData[index + 9];
                if ((grBit & 0x40) == 0)
                {
                    _currSringBuilder.Append('$');
                }
                _currSringBuilder.Append(bpk.ᜁ(firstCol));
                _currSringBuilder.Append(':');

                grBit = LPData[index + 11];
                if ((grBit & 0x40) == 0)
                {
                    _currSringBuilder.Append('$');
                }
                _currSringBuilder.Append(bpk.ᜁ(lastCol));
                return _currSringBuilder.ToString();
            }

            // A column span of 0 to 16383 is written as rows only; with row bits clear, rows 2 to
            // 4 give $3:$5.
            if (firstCol == 0 && lastCol == 16383)
            {
                //whole rows
                grBit = LPData[index + 9];
                if ((grBit & 0x80) == 0)
                {
                    _currSringBuilder.Append('$');
                }
                _currSringBuilder.Append(firstRow + 1);
                _currSringBuilder.Append(':');

                grBit = LPData[index + 11];
                if ((grBit & 0x80) == 0)
                {
                    _currSringBuilder.Append('$');
                }
                _currSringBuilder.Append(lastRow + 1);
                return _currSringBuilder.ToString();
            }

            // Otherwise both corners are written column then row, each with '$' when its bit is
            // clear; all-clear flags with rows 0 to 4 give $col$1:$col$5, where col is the text
            // from bpk.ᜁ.
            grBit = LPData[index + 9];
            if ((grBit & 0x40) == 0)
            {
                _currSringBuilder.Append('$');
            }
            _currSringBuilder.Append(bpk.ᜁ(firstCol));
            if ((grBit & 0x80) == 0)
            {
                _currSringBuilder.Append('$');
            }
            _currSringBuilder.Append(firstRow + 1);
            _currSringBuilder.Append(':');

            grBit = LPData[index + 11];
            if ((grBit & 0x40) == 0)
            {
                _currSringBuilder.Append('$');
            }
            _currSringBuilder.Append(bpk.ᜁ(lastCol));
            if ((grBit & 0x80) == 0)
            {
                _currSringBuilder.Append('$');
            }
            _currSringBuilder.Append(lastRow + 1);
            return _currSringBuilder.ToString();
        }

        /// <summary>
        /// Gives the same output shapes as GetTop, but each row and column is resolved by bew.ᜁ or
        /// bew.ᜀ from the stored field, the passed row or column, and that corner's flag byte. The
        /// whole-row and whole-column tests therefore apply to the resolved values.
        /// </summary>
        string GetAreaN(byte[] LPData, int index, int row, int column)
        {
            // The flags are read first because the bew calls take them as input; flagOne governs
            // the first corner and flagTwo the second.
            byte flagOne = LPData[index + 9];
            byte flagTwo = LPData[index + 11];
            int rowIndexTop = bew.ᜁ(LPData, index, row, flagOne);
            int rowIndexBottom = bew.ᜁ(LPData, index + 4, row, flagTwo);
            int firstColumn = bew.ᜀ(LPData, index + 8, column, flagOne);
            int lastColumn = bew.ᜀ(LPData, index + 10, column, flagTwo);
            byte grBit = 0;
            StringBuilder _sbArea = new StringBuilder();

            if (rowIndexTop == 0 && rowIndexBottom == 1048575)
            {
                //whole columns
                grBit = LPData[index + 9];
                if ((grBit & 0x40) == 0)
                {
                    _sbArea.Append('$');
                }
                _sbArea.Append(bpk.ᜁ(firstColumn));
                _sbArea.Append(':');

                grBit = LPData[index + 11];
                if ((grBit & 0x40) == 0)
                {
                    _sbArea.Append('$');
                }
                _sbArea.Append(bpk.ᜁ(lastColumn));
                return _sbArea.ToString();
            }

            if (firstColumn == 0 && lastColumn == 16383)
            {
                //whole rows
                grBit = LPData[index + 9];
                if ((grBit & 0x80) == 0)
                {
                    _sbArea.Append('$');
                }
                _sbArea.Append(rowIndexTop + 1);
                _sbArea.Append(':');

                grBit = LPData[index + 11];
                if ((grBit & 0x80) == 0)
                {
                    _sbArea.Append('$');
                }
                _sbArea.Append(rowIndexBottom + 1);
                return _sbArea.ToString();
            }

            grBit = LPData[index + 9];
            if ((grBit & 0x40) == 0)
            {
                _sbArea.Append('$');
            }
            _sbArea.Append(bpk.ᜁ(firstColumn));
            if ((grBit & 0x80) == 0)
            {
                _sbArea.Append('$');
            }
            _sbArea.Append(rowIndexTop + 1);
            _sbArea.Append(':');

            grBit = LPData[index + 11];
            if ((grBit & 0x40) == 0)
            {
                _sbArea.Append('$');
            }
            _sbArea.Append(bpk.ᜁ(lastColumn));
            if ((grBit & 0x80) == 0)
            {
                _sbArea.Append('$');
            }
            _sbArea.Append(rowIndexBottom + 1);
            return _sbArea.ToString();
        }

        /// <summary>
        /// Single-cell form of GetAreaN: one flag byte at index+5, inside the column field at
        /// index+4, is both passed to bew for resolving and used for the '$' prefixes.
        /// </summary>
        string GetRefN(byte[] LPData, int index, int row, int column)
        {
            byte grBit = LPData[index + 5];
            int rowIndex = bew.ᜁ(LPData, index, row, grBit);
            int columnIndex = bew.ᜀ(LPData, index + 4, column, grBit);
            StringBuilder _sbRef = new StringBuilder();

            if ((grBit & 0x40) == 0)
            {
                _sbRef.Append('$');
            }
            _sbRef.Append(bpk.ᜁ(columnIndex));

            if ((grBit & 0x80) == 0)
            {
                _sbRef.Append('$');
            }
            _sbRef.Append(rowIndex + 1);
            return _sbRef.ToString();
        }

        /// <summary>
        /// Writes a single absolute cell from a 32-bit row at index and a column at index+4, with
        /// the flag byte at index+5 taken from that column field. Example: row 4 with bits 0x40 and
        /// 0x80 both clear gives '$', the column text, '$', then 5.
        /// </summary>
        string GetRef(byte[] LPData, int index)
        {
            byte grBit = 0;
            bool colRelFirst = false;
            bool rowRelFirst = false;
            int rowIndex = BitConverter.ToInt32(LPData, index);
            int firstColumn = bew.ᜁ(LPData, index + 4);

            grBit = LPData[index + 5];
            // Bit 6 set means the column prints without '$'; bit 7 does the same for the row.
            colRelFirst = ((grBit >> 6) & 0x01) == 0x01;
            rowRelFirst = ((grBit >> 7) & 0x01) == 0x01;

            StringBuilder _sbRef = new StringBuilder();

            if (!colRelFirst)
            {
                _sbRef.Append('$');
            }

            _sbRef.Append(bpk.ᜁ(firstColumn));

            if (!rowRelFirst)
            {
                _sbRef.Append('$');
            }

            _sbRef.Append(rowIndex + 1);
            return _sbRef.ToString();
        }

        /// <summary>
        /// Wraps the last lpData[index]-1 recorded operands in parentheses, separated by commas; no
        /// name is written here. Example: jym A1B2 with indexList [0,2] and a byte of 3 gives
        /// (A1,B2) and an empty list.
        /// </summary>
        void BuildVarFuncPTG(byte[] lpData, int index, ArrayList indexList)
        {
            int argCount = lpData[index] - 1;

            // Commas go in from the last operand backwards, so each insert shifts only text after
            // positions already used. The entries left stale are the ones removed below.
            for (int i = 1; i < argCount; i++)
            {
                int commaIndex = (int)indexList[indexList.Count - i];
                jym.Insert(commaIndex, ',');
            }

            int firstArgument = indexList.Count - argCount;
            int insertIndex;
            // With no arguments (a byte of 0 or 1), firstArgument is not a list position, so '('
            // goes at the end of jym.
            if (firstArgument >= indexList.Count)
            {
                insertIndex = jym.Length;
            }
            else
            {
                insertIndex = (int)indexList[firstArgument];
            }
            jym.Insert(insertIndex, "(");

            // The removal count uses the byte directly, so a byte of 0 or 1 removes nothing.
            if (lpData[index] - 1 > 0)
            {
                indexList.RemoveRange(indexList.Count - lpData[index] + 1, lpData[index] - 1);
            }
            jym.Append(")");
        }

        /// <summary>
        /// Places commas and '(' as BuildVarFuncPTG does, but puts the name before '(' and takes
        /// argCount from the caller; no ')' is appended here. The first argument's entry is kept,
        /// so it now marks the start of the whole call. Example: SUM with argCount 2, jym A1B2 and
        /// list [0,2] gives SUM(A1,B2 and list [0].
        /// </summary>
        void BuildFuncPtg(string functionName, int argCount, ArrayList indexList)
        {
            for (int i = 1; i < argCount; i++)
            {
                int commaIndex = (int)indexList[indexList.Count - i];
                jym.Insert(commaIndex, ',');
            }

            int firstArgument = indexList.Count - argCount;
            int insertIndex;
            // With no arguments the call starts at the end of jym, and that position is recorded
            // so the call itself counts as one operand for later tokens.
            if (firstArgument >= indexList.Count)
            {
                insertIndex = jym.Length;
                indexList.Add(insertIndex);
            }
            else
            {
                insertIndex = (int)indexList[firstArgument];
            }
            jym.Insert(insertIndex, functionName + "(");

            if (argCount - 1 > 0)
            {
                indexList.RemoveRange(indexList.Count - argCount + 1, argCount - 1);
            }
        }

        #endregion

    }
}
