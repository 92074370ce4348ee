/*
 * Evaluates four formula functions of sprᮦ, each given the call node A_0 and the current cell A_1,
 * with every argument evaluated through ឫ. ᜢ turns an info-type text into a detail of a cell, its
 * sheet or the file, and builds two static lookup tables the first time it runs. ᜡ turns a value
 * into a one-character string, ᜟ rounds a number up to a multiple of a second number, and ᜠ
 * returns the argument picked by a leading index. A wrong argument count throws xl, while a bad
 * value returns an error object from bfg.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮦ
{
    /// <summary>
    /// Filled on first use by ᜢ and shared by all instances; maps the upper-cased info-type text to
    /// the case numbers 0 to 11 of its outer switch.
    /// </summary>
    private static Dictionary<string, int> cellInfoTypes;

    /// <summary>
    /// Filled on first use by ᜢ for info cases 4 to 11; the same upper-cased info type is looked up
    /// again to choose which ako accessor reads the cell.
    /// </summary>
    private static Dictionary<string, int> cellAttributeTypes;

    /// <summary>
    /// Returns a detail chosen by the info-type text in the first argument: a column, a row, a
    /// file-and-sheet name, an address, or an attribute read through ako, for the current cell or
    /// for the cell an optional second argument refers to.
    /// </summary>
    private object ᜢ(wt A_0, abs A_1)
    {
        // Key passed to RecordTableEnumerator.b for every message and table key in this method.
        int stringKey = 7;
        if (A_1 != null)
        {
            this.mpo.okc.ᜀ(A_1);
        }
        int argumentCount = A_0.ᜃ().Count;
        if (argumentCount != 1 && argumentCount != 2)
        {
            throw new xl(bse.ᜅ, string.Concat(RecordTableEnumerator.b("", stringKey), A_1.kch().ous().ᜮ(), RecordTableEnumerator.b("", stringKey), A_1.ᝀ()));
        }
        object infoValue = this.ឫ((wt)A_0.ᜃ()[0], A_1);
        // An info type that is not text gives the error bfg.ᜈ, while text missing from the table
        // gives an empty string.
        if (!(infoValue is string))
        {
            return bfg.ᜈ;
        }
        // The argument is upper-cased before either table is searched.
        string infoType = ((string)infoValue).ToUpper();
        if (sprᮦ.cellInfoTypes == null)
        {
            Dictionary<string, int> infoTypes = new Dictionary<string, int>(12);
            infoTypes.Add(RecordTableEnumerator.b("", stringKey), 0);
            infoTypes.Add(RecordTableEnumerator.b("", stringKey), 1);
            infoTypes.Add(RecordTableEnumerator.b("", stringKey), 2);
            infoTypes.Add(RecordTableEnumerator.b("", stringKey), 3);
            infoTypes.Add(RecordTableEnumerator.b("", stringKey), 4);
            infoTypes.Add(RecordTableEnumerator.b("", stringKey), 5);
            infoTypes.Add(RecordTableEnumerator.b("", stringKey), 6);
            infoTypes.Add(RecordTableEnumerator.b("", stringKey), 7);
            infoTypes.Add(RecordTableEnumerator.b("", stringKey), 8);
            infoTypes.Add(RecordTableEnumerator.b("", stringKey), 9);
            infoTypes.Add(RecordTableEnumerator.b("", stringKey), 10);
            infoTypes.Add(RecordTableEnumerator.b("", stringKey), 11);
            sprᮦ.cellInfoTypes = infoTypes;
        }
        int infoIndex;
        if (!sprᮦ.cellInfoTypes.TryGetValue(infoType, out infoIndex))
        {
            return "";
        }
        switch (infoIndex)
        {
            case 0:
            {
                // With one argument the current cell is used; indices from ᜧ, kci and ᜣ are
                // zero-based, so 1 is added, e.g. column index 2 returns 3.
                if (argumentCount == 1)
                {
                    return A_1.ᜧ() + 1;
                }
                // ᜣ resolves the reference into an int array: [0] row, [1] column, [2] compared
                // with oku().juo(), [3] sheet index; null gives an empty string.
                int[] columnReference = this.ᜣ((wt)A_0.ᜃ()[1], A_1);
                if (columnReference == null)
                {
                    return "";
                }
                return columnReference[1] + 1;
            }
            case 1:
            {
                if (argumentCount == 1)
                {
                    return A_1.kci() + 1;
                }
                int[] rowReference = this.ᜣ((wt)A_0.ᜃ()[1], A_1);
                if (rowReference == null)
                {
                    return "";
                }
                return rowReference[0] + 1;
            }
            case 2:
            {
                string fileName = this.mpo.ᜐ();
                // A null or empty file name gives an empty string, so no sheet name is produced
                // either.
                if (fileName == null || fileName == "")
                {
                    return "";
                }
                // The part after the last backslash is bracketed, e.g. C:\dir\book.xls becomes
                // C:\dir\[book.xls]; with no backslash LastIndexOf gives -1 and the whole name is
                // bracketed.
                int separatorIndex = fileName.LastIndexOf('\\');
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(fileName.Substring(0, separatorIndex + 1));
                stringBuilder.Append('[');
                stringBuilder.Append(fileName.Substring(separatorIndex + 1));
                stringBuilder.Append(']');
                // If the second argument evaluates to sprᵗ, the ᜮ() text of the sheet at its ᜁ
                // index is appended; in any other case the current cell's sheet text is used.
                if (A_0.ᜃ().Count != 1)
                {
                    object reference = this.ឫ((wt)A_0.ᜃ()[1], A_1);
                    if (reference is sprᵗ)
                    {
                        stringBuilder.Append(this.mpo.oku().ᜊ(((sprᵗ)reference).ᜁ).ᜮ());
                        return stringBuilder.ToString();
                    }
                }
                stringBuilder.Append(A_1.kch().ous().ᜮ());
                return stringBuilder.ToString();
            }
            case 3:
            {
                if (argumentCount == 1)
                {
                    int currentRow = A_1.kci() + 1;
                    // Joins two table strings with the column text from bpo.ᜁ and the one-based
                    // row.
                    return string.Concat(RecordTableEnumerator.b("", stringKey), bpo.ᜁ(A_1.ᜧ()), RecordTableEnumerator.b("", stringKey), currentRow.ToString());
                }
                int[] addressReference = this.ᜣ((wt)A_0.ᜃ()[1], A_1);
                if (addressReference == null)
                {
                    return "";
                }
                int referenceRow = addressReference[0] + 1;
                return string.Concat(RecordTableEnumerator.b("", stringKey), bpo.ᜁ(addressReference[1]), RecordTableEnumerator.b("", stringKey), referenceRow.ToString());
            }
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            {
                abs cell = null;
                if (argumentCount == 1)
                {
                    cell = A_1;
                }
                else
                {
                    int[] cellReference = this.ᜣ((wt)A_0.ᜃ()[1], A_1);
                    // A reference is read only if [2] equals oku().juo() and [3] is a valid sheet
                    // index; otherwise cell stays null and null reaches the ako accessor.
                    if (cellReference != null && cellReference[2] == this.mpo.oku().juo() && cellReference[3] >= 0 && cellReference[3] < this.mpo.oku().Count)
                    {
                        int sheetIndex = cellReference[3];
                        // One info type is answered at once from gvp().ᜈ for the column, rounded
                        // half up to a whole number and returned as a double, e.g. 8.43 gives 8.0.
                        if (infoType == RecordTableEnumerator.b("", stringKey))
                        {
                            return (double)(int)(this.mpo.oku().ᜊ(sheetIndex).gvp().ᜈ(cellReference[1]) + 0.5);
                        }
                        cell = this.mpo.oku().ᜊ(sheetIndex).gvp().ᜄ(cellReference[0], cellReference[1]);
                    }
                }
                if (sprᮦ.cellAttributeTypes == null)
                {
                    Dictionary<string, int> attributeTypes = new Dictionary<string, int>(8);
                    attributeTypes.Add(RecordTableEnumerator.b("", stringKey), 0);
                    attributeTypes.Add(RecordTableEnumerator.b("", stringKey), 1);
                    attributeTypes.Add(RecordTableEnumerator.b("", stringKey), 2);
                    attributeTypes.Add(RecordTableEnumerator.b("", stringKey), 3);
                    attributeTypes.Add(RecordTableEnumerator.b("", stringKey), 4);
                    attributeTypes.Add(RecordTableEnumerator.b("", stringKey), 5);
                    attributeTypes.Add(RecordTableEnumerator.b("", stringKey), 6);
                    attributeTypes.Add(RecordTableEnumerator.b("", stringKey), 7);
                    sprᮦ.cellAttributeTypes = attributeTypes;
                }
                int attributeIndex;
                // Info types present in the first table but not in this one give bfg.ᜈ.
                if (!sprᮦ.cellAttributeTypes.TryGetValue(infoType, out attributeIndex))
                {
                    return bfg.ᜈ;
                }
                switch (attributeIndex)
                {
                    case 0:
                        return ako.ᜀ(cell);
                    case 1:
                        return ako.ᜂ(cell);
                    case 2:
                        return ako.ᜃ(cell);
                    case 3:
                        return ako.ᜁ(cell);
                    case 4:
                        return ako.ᜄ(cell);
                    case 5:
                        return ako.ᜅ(cell);
                    case 6:
                        return ako.ᜆ(cell);
                    case 7:
                        return ako.ᜇ(cell);
                    default:
                        return bfg.ᜈ;
                }
            }
            default:
                return "";
        }
    }

    /// <summary>
    /// Converts its single argument to a character code and returns that character as a
    /// one-character string.
    /// </summary>
    private object ᜡ(wt A_0, abs A_1)
    {
        object value = this.ឫ((wt)A_0.ᜃ()[0], A_1);
        if (value == null)
        {
            return bfg.ᜈ;
        }
        // Error values from the argument are passed on unchanged.
        if (value is bfg)
        {
            return value;
        }
        int code = 0;
        // true becomes code 1 and false the error; numbers go through hr.ᜃ and dates through bpo.ᜀ
        // with the workbook setting mcx, each truncated to int.
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                if (!(bool)value)
                {
                    return bfg.ᜈ;
                }
                code = 1;
                break;
            case TypeCode.Double:
                code = (int)hr.ᜃ(value);
                break;
            case TypeCode.DateTime:
                code = (int)bpo.ᜀ((DateTime)value, this.mpo.ᜧ().mcx());
                break;
            case TypeCode.String:
            {
                string text = (string)value;
                // Text is parsed only if bxg.ᜇ accepts it; double.Parse follows the current
                // culture, a parse failure becomes bfg.ᜈ, and the cast truncates, e.g. "65.9"
                // gives 65.
                if (!bxg.ᜇ(text))
                {
                    return bfg.ᜈ;
                }
                try
                {
                    code = (int)double.Parse(text);
                }
                catch
                {
                    return bfg.ᜈ;
                }
                break;
            }
            default:
                return bfg.ᜈ;
        }
        // Only codes 1 to 255 are turned into a character, e.g. 65 returns "A"; 0, 256 or a
        // negative code gives bfg.ᜈ.
        if (code <= 0 || code > 255)
        {
            return bfg.ᜈ;
        }
        return ((char)code).ToString();
    }

    /// <summary>
    /// Rounds the first argument up to a multiple of the second, which must be given as exactly two
    /// arguments.
    /// </summary>
    private object ᜟ(wt A_0, abs A_1)
    {
        int stringKey = 12;
        if (A_0.ᜃ().Count != 2)
        {
            throw new xl(bse.ᜅ, RecordTableEnumerator.b("", stringKey) + A_1.kch().ous().ᜮ() + RecordTableEnumerator.b("", stringKey) + A_1.ᝀ());
        }
        object numberValue = this.ឫ((wt)A_0.ᜃ()[0], A_1);
        // An empty argument counts as 0 and ends the call with 0.0 before the other argument is
        // checked.
        if (numberValue == null)
        {
            return 0.0;
        }
        // bbc.ᜁ turns the value into a number using the workbook setting mcx; an error it returns
        // is passed on.
        numberValue = bbc.ᜁ(numberValue, this.mpo.ᜧ().mcx());
        if (numberValue is bfg)
        {
            return numberValue;
        }
        double number = (double)numberValue;
        object significanceValue = this.ឫ((wt)A_0.ᜃ()[1], A_1);
        if (significanceValue == null)
        {
            return 0.0;
        }
        significanceValue = bbc.ᜁ(significanceValue, this.mpo.ᜧ().mcx());
        if (significanceValue is bfg)
        {
            return significanceValue;
        }
        double significance = (double)significanceValue;
        // A zero number or a zero significance returns 0.0, which also avoids dividing by zero.
        if (number == 0.0 || significance == 0.0)
        {
            return 0.0;
        }
        // E.g. 7 and 3 give Ceiling(2.33) = 3 and return 9; -7 and 3 or 7 and -3 give -2 and
        // return bfg.ᜅ; -1 and 3 give Ceiling(-0.33), which is zero rather than negative, so zero
        // is returned.
        double multiples = Math.Ceiling(number / significance);
        if (multiples < 0.0)
        {
            return bfg.ᜅ;
        }
        return multiples * significance;
    }

    /// <summary>
    /// Returns the argument selected by the index in the first argument, counting the arguments
    /// that follow it from 1.
    /// </summary>
    private object ᜠ(wt A_0, abs A_1)
    {
        int stringKey = 2;
        // Needs the index plus 1 to 29 choices, so 2 to 30 arguments in all; a null argument list
        // also throws.
        if (A_0.ᜃ() == null || A_0.ᜃ().Count < 2 || A_0.ᜃ().Count > 30)
        {
            throw new xl(bse.ᜅ, RecordTableEnumerator.b("", stringKey) + A_1.kch().ous().ᜮ() + RecordTableEnumerator.b("", stringKey) + A_1.ᝀ());
        }
        object indexValue = this.ឫ((wt)A_0.ᜃ()[0], A_1);
        if (indexValue == null)
        {
            return bfg.ᜈ;
        }
        indexValue = bbc.ᜁ(indexValue, this.mpo.ᜧ().mcx());
        if (indexValue is bfg)
        {
            return indexValue;
        }
        // Text still left after bbc.ᜁ gives bfg.ᜈ instead of being used as an index.
        if (indexValue is string)
        {
            return bfg.ᜈ;
        }
        // hr.ᜃ gives a number that is truncated, e.g. 2.9 selects A_0.ᜃ()[2], the second choice.
        int index = (int)hr.ᜃ(indexValue);
        // An index of 0 or below, or past the last choice, gives bfg.ᜈ; only the chosen argument
        // is evaluated.
        if (index > 0 && index < A_0.ᜃ().Count)
        {
            return this.ឫ((wt)A_0.ᜃ()[index], A_1);
        }
        return bfg.ᜈ;
    }
}
