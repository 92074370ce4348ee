/*
 * Represents one number format as an index plus a format string. Scientific notation, thousands
 * separators and decimal places are all derived by scanning that string. Date/time detection
 * instead reads a flag on the attached formatInfo record, which the constructor does not set.
 * Cloning gives the clone its own NameRecord2, filled from the original through method_15.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class NumberFormat3 : XlsObject, MellaRio.Core.IExcelApplication, MellaRio.Core.ICloneParent, MellaRio.Core.INumberFormat
{
    private int index;
    private string formatString;
    internal NameRecord2 formatInfo;

    internal NumberFormat3(object parent, int index, string formatString) : base(parent)
    {
        this.index = index;
        this.formatString = formatString;
    }

    int MellaRio.Core.INumberFormat.Index
    {
        get
        {
            return this.index;
        }
    }
    string MellaRio.Core.INumberFormat.FormatString
    {
        get
        {
            return this.formatString;
        }
    }
    MellaRio.CellFormatType MellaRio.Core.INumberFormat.FormatType
    {
        get
        {
            // formatInfo must be assigned before this is read, because the constructor leaves it
            // null.
            if (formatInfo.bool_0)
                return CellFormatType.DateTime;
            return CellFormatType.Number;
        }
    }

    /// <summary>
    /// The match is case-sensitive, so "0.00e+00" is not treated as scientific.
    /// </summary>
    bool MellaRio.Core.INumberFormat.IsScientific
    {
        get
        {
            // The substrings "E-" and "E+" count as scientific notation, so "0.00E+00" is
            // matched.
            return this.formatString.Contains("E-") || this.formatString.Contains("E+");
        }
    }

    bool MellaRio.Core.INumberFormat.IsThousandSeparator
    {
        get
        {
            bool res = false;
            // Requires both a '.' and a ','. Starting at the first comma, the result is true when
            // the character four places on is '.' or when the comma sits exactly four places from
            // the end. Traces: in "#,##0.00" the comma is at 1 and index 5 is '.', so true; in
            // "0.0,000" the comma is at 3 of length 7 and 3+3 equals 6, so true.
            if (this.formatString.IndexOf('.') >= 0 && this.formatString.IndexOf(',') >= 0)
            {
                char[] arCurCode = this.formatString.ToCharArray();
                for (int i = this.formatString.IndexOf(','); i < this.formatString.Length - 1; i++)
                {
                    if (i + 4 >= this.formatString.Length)
                    {
                        if (i + 3 == this.formatString.Length - 1)
                            res = true;
                        break;
                    }
                    else
                    {
                        if (arCurCode[i + 4].ToString() == ".")
                        {
                            res = true;
                            break;
                        }
                    }
                }
            }
            return res;
        }
    }

    int MellaRio.Core.INumberFormat.DecimalPlaces
    {
        get
        {
            int retValue = 0;

            // Counts consecutive digit characters right after the first '.', stopping at the first
            // non-digit. For example, "0.00" gives 2, "0.00%" gives 2, "0.##" gives 0, and a
            // string without '.' gives 0.
            if (this.formatString.IndexOf('.') >= 0)
            {
                char[] arCurCode = this.formatString.ToCharArray();
                for (int i = this.formatString.IndexOf('.'); i < this.formatString.Length - 1; i++)
                {
                    int res = 0;
                    if (!int.TryParse(arCurCode[i + 1].ToString(), out res))
                        break;
                    retValue++;
                }
            }

            return retValue;
        }
    }

    #region ICloneParent Members

    object MellaRio.Core.ICloneParent.Clone(object parent)
    {
        NumberFormat3 item = (NumberFormat3)this.MemberwiseClone();
        // The clone gets a fresh NameRecord2 filled from the original by method_15 instead of
        // sharing formatInfo.
        NameRecord2 info = new NameRecord2();
        info.method_15(this.formatInfo);
        item.formatInfo = info;
        return item;
    }

    #endregion
}
