/*
 * Encodes a cell record's two values into byte blocks and stores them back on the record.
 * WriteCell first scans the record's CellRange entries to set the row and column limits that later
 * parse calls read through MaxRowIndex and MaxColumnIndex. It then builds the first block and, for
 * some kinds, the second. Text starting with '=' goes to the sheet context's parser. Other text
 * goes through EncodeValue, which picks a decimal, list or date/time encoder by the record's
 * ViewKind, and numeric results are packed by EncodeNumber.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRecordWriter
	{

        #region Fields

        /// <summary>
        /// Shared by WriteCell and every encoder. Reset to 1048575 and 16383 by each WriteCell that
        /// goes on past its first check, then taken from the CellRange with the smallest nwh and
        /// passed to every parse call.
        /// </summary>
        private int maxRow;
        private int maxColumn;
        private SheetContext3 sheetContext;
        /// <summary>
        /// Fetched once in the constructor and used as the message of the FormulaException thrown
        /// for values that fail to parse or validate.
        /// </summary>
        private string invalidValueMessage;

        #endregion

        #region Constructors

        internal CellRecordWriter(SheetContext3 context) {
            int num = 4;
            maxRow = 1048575;
            maxColumn = 16383;
            invalidValueMessage = RecordTableEnumerator.b("", num);
            sheetContext = context;
        }

        #endregion

        #region Internal Methods

        internal int MaxRowIndex() {
            return maxRow;
        }

        internal int MaxColumnIndex() {
            return maxColumn;
        }

        internal void WriteCell(CellRecord6 record) {
            // When ᜀ() is true nothing is written, and the limits from the previous call stay as
            // they were.
            if (record.ᜀ())
            {
                return;
            }

            // The reset keeps limits from an earlier record from carrying over. Example: ranges
            // with nwh 8 and then 3 leave maxRow at 3 and maxColumn at the second range's ᜂ.
            maxRow = 1048575;
            maxColumn = 16383;
            int rangeCount = 0;
            for (int index = 0; index < record.ᜄ().Count; index++)
            {
                CellRange range = record.ᜄ()[index] as CellRange;
                if (range == null)
                {
                    continue;
                }

                // Only a strict decrease replaces the pair, so when two ranges have equal nwh the
                // first one's ᜂ is kept. Entries that aren't CellRange are neither used nor
                // counted.
                if (range.nwh < maxRow)
                {
                    maxRow = range.nwh;
                    maxColumn = range.ᜂ;
                }

                rangeCount++;
            }

            // A record with no CellRange entry gets neither block.
            if (rangeCount == 0)
            {
                return;
            }

            byte[] firstFormula = null;
            // The empty-string test also guards the gic()[0] read below.
            if (record.ᜅ() != default(ViewKind)
                && ((record.gic() != null && record.gic() != "") || record.ᜎ() != null))
            {
                // Precomputed bytes from ᜎ() take priority over the text.
                if (record.ᜎ() != null)
                {
                    firstFormula = record.ᜎ();
                }
                else if (record.ᜅ() == ViewKind.ᜃ || record.gic()[0] != '=')
                {
                    // ViewKind.ᜃ values and text without a leading '=' go through the typed
                    // encoders. Only the remaining '=' text is parsed directly.
                    firstFormula = EncodeValue(record, 1);
                }
                else
                {
                    firstFormula = sheetContext.ᜯ().jvb().ᜀ(record.gic(), MaxRowIndex(), MaxColumnIndex(), ParseOptions.ᜀ, TokenKind6.ᜀ, true, false);
                }

                record.ᜁ(firstFormula);
            }

            byte[] secondFormula = null;
            // The first block is already stored here. A second one is built only when ghy() is
            // default or ᜇ and ᜅ() is not ᜃ, ᜇ or default.
            if (record.ghy() != default(CellKind) && record.ghy() != CellKind.ᜇ)
            {
                return;
            }

            if (record.ᜅ() == ViewKind.ᜃ || record.ᜅ() == ViewKind.ᜇ || record.ᜅ() == default(ViewKind))
            {
                return;
            }

            // ᜋ() bytes take priority over ᜈ() text. With neither present, null is stored.
            if (record.ᜋ() != null)
            {
                secondFormula = record.ᜋ();
            }
            else if (record.ᜈ() != null)
            {
                if (record.ᜈ()[0] == '=')
                {
                    secondFormula = sheetContext.ᜯ().jvb().ᜀ(record.ᜈ(), MaxRowIndex(), MaxColumnIndex(), ParseOptions.ᜀ, TokenKind6.ᜁ, true, false);
                }
                else
                {
                    secondFormula = EncodeValue(record, 2);
                }
            }

            record.ᜀ(secondFormula);
        }

        #endregion

        #region Private Methods

        private byte[] EncodeValue(CellRecord6 record, int formulaIndex) {
            int num = 13;
            // A formulaIndex of 1 reads gic(), and any other value reads ᜈ().
            string value = formulaIndex == 1 ? record.gic() : record.ᜈ();
            // Null text, or text equal to the string returned by RecordTableEnumerator.b, becomes
            // a fixed 9-byte block: 43 followed by eight zero bytes.
            if (value == null || value == RecordTableEnumerator.b("", num))
            {
                byte[] missing = new byte[9];
                missing[0] = 43;
                return missing;
            }

            // Any other empty text throws, so the encoders below can safely read value[0].
            if (value == "")
            {
                throw new FormulaException(ErrorCode2.ᜂ, RecordTableEnumerator.b("", num));
            }

            // ViewKinds not listed return null, and WriteCell stores that null unchanged.
            switch (record.ᜅ())
            {
                case ViewKind.ᜁ:
                case ViewKind.ᜂ:
                case ViewKind.ᜆ:
                    return EncodeDecimal(value);
                case ViewKind.ᜃ:
                    return EncodeList(value);
                case ViewKind.ᜄ:
                    return EncodeDateTime(value, false);
                case ViewKind.ᜅ:
                    return EncodeDateTime(value, true);
                default:
                    return null;
            }
        }

        private byte[] EncodeList(string value) {
            if (value[0] == '=')
            {
                return sheetContext.ᜯ().jvb().ᜀ(value, MaxRowIndex(), MaxColumnIndex(), ParseOptions.ᜀ, TokenKind6.ᜀ, true, false);
            }

            // Commas become NUL separators, and the text is written as UTF-16 after a 3-byte
            // header of 23, the character count, then 1. Example: "a,b" gives [23, 3, 1, 97, 0, 0,
            // 0, 98, 0].
            value = value.Replace(',', '\0');
            byte[] text = Encoding.Unicode.GetBytes(value);
            byte[] result = new byte[3 + text.Length];
            result[0] = 23;
            result[1] = (byte)value.Length;
            result[2] = 1;
            Array.Copy(text, 0, result, 3, text.Length);
            return result;
        }

        private byte[] EncodeDateTime(string value, bool timeOnly) {
            if (value == null || value.Length == 0)
            {
                return null;
            }

            if (value[0] == '=')
            {
                return sheetContext.ᜯ().jvb().ᜀ(value, MaxRowIndex(), MaxColumnIndex(), ParseOptions.ᜀ, TokenKind6.ᜀ, true, false);
            }

            try
            {
                // DateTime.Parse reads the text with the current culture.
                DateTime date = DateTime.Parse(value);
                double number;
                if (timeOnly)
                {
                    // Keeps only the fraction of a day, dropping the date and milliseconds. For
                    // example, 18:00:00 gives 64800 / 86400 = 0.75.
                    number = (date.Hour * 3600 + date.Minute * 60 + date.Second) / 86400d;
                }
                else
                {
                    // Full dates are converted by DateConverter using a setting read from the
                    // workbook context.
                    number = DateConverter.ᜀ(date, sheetContext.ᜯ().ᝄ().ᜧ().mdd());
                }

                return EncodeNumber(number);
            }
            catch
            {
                // Any exception in the try block, whether from parsing, conversion or encoding,
                // surfaces as a FormulaException with ErrorCode2.ᜆ.
                throw new FormulaException(ErrorCode2.ᜆ, invalidValueMessage);
            }
        }

        private byte[] EncodeDecimal(string value) {
            if (value[0] == '=')
            {
                return sheetContext.ᜯ().jvb().ᜀ(value, MaxRowIndex(), MaxColumnIndex(), ParseOptions.ᜀ, TokenKind6.ᜁ, true, false);
            }

            // Non-formula text must pass NameValidator.ᜈ before it is parsed as a number.
            if (!NameValidator.ᜈ(value))
            {
                throw new FormulaException(ErrorCode2.ᜂ, invalidValueMessage);
            }

            // InvariantCulture makes "1.5" read as one and a half under any locale.
            return EncodeNumber(double.Parse(value, CultureInfo.InvariantCulture));
        }

        private static byte[] EncodeNumber(double number) {
            byte[] result;
            // Whole numbers from 0 to 65535 take the short 3-byte form: 30, then the ushort bytes
            // from BitConverter. On a little-endian machine, 5 gives [30, 5, 0].
            if (Math.Abs(number - (int)number) < double.Epsilon)
            {
                int integer = (int)number;
                if (integer >= 0 && integer <= 65535)
                {
                    result = new byte[3];
                    result[0] = 30;
                    Array.Copy(BitConverter.GetBytes((ushort)integer), 0, result, 1, 2);
                    return result;
                }
            }

            // Everything else, such as 2.5, -1 or 70000, takes 9 bytes: 31 followed by the 8-byte
            // double.
            result = new byte[9];
            result[0] = 31;
            Array.Copy(BitConverter.GetBytes(number), 0, result, 1, 8);
            return result;
        }

        #endregion
    }
