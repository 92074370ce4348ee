using System;


using System.Text.RegularExpressions;

using Spire.Spreadsheet.Forms;


/// <summary>
/// Cell address utility.
/// </summary>
internal partial class CellReferenceConverter
{
    /// <summary>
    /// Returns cell address string based on row and column. If cell location is not valid, an exception is thrown.
    /// </summary>
    /// <param name="rowNumber">Row number</param>
    /// <param name="colNumber">Column number</param>
    /// <returns>result address</returns>
    public static string ToA1Reference(int rowNumber, int colNumber)
    {
        if (rowNumber < 0 || rowNumber > 1048575)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (colNumber < 0 || colNumber > 1023)
        {
            throw new ArgumentOutOfRangeException();
        }
        rowNumber += 1;
        return ColumnNumberToLetters(colNumber) + rowNumber;
    }

    /// <summary>
    /// Get Row/Column by cell string address.
    /// </summary>
    /// <param name="address"></param>
    /// <param name="rowNumber"></param>
    /// <param name="colNumber"></param>
    public static void ParseCellReference(string address, out int rowNumber, out int colNumber)
    {
        int indexR = -1;
        int indexC = -1;
        if (address == null)
        {
            throw new Exception(ResourceServer.GetString("CellAddressInvalid"));
        }
        if (char.IsLetter(address, 0))
        {
            address = address.ToUpper();
            indexR = address.IndexOf('R');
            indexC = address.IndexOf('C');
        }
        else
        {
            throw new Exception(ResourceServer.GetString("CellAddressInvalid"));
        }
        if (indexR >= 0 && indexC >= 0 && indexC - indexR > 1)
        {
            ParseRowColumnReference(address, out rowNumber, out colNumber);
            return;
        }
        ParseA1Reference(address, out rowNumber, out colNumber);
    }

    /// <summary>
    /// Get row/column by A1 address.
    /// </summary>
    /// <param name="address"></param>
    /// <param name="rowNumber"></param>
    /// <param name="colNumber"></param>
    public static void ParseA1Reference(string address, out int rowNumber, out int colNumber)
    {
        if (address == null)
        {
            throw new Exception(ResourceServer.GetString("CellAddressInvalid"));
        }
        if (!char.IsLetter(address, 0))
        {
            throw new Exception(ResourceServer.GetString("CellAddressInvalid"));
        }
        if (!char.IsDigit(address, address.Length - 1))
        {
            throw new Exception(ResourceServer.GetString("CellAddressInvalid"));
        }
        address = address.ToUpper();
        colNumber = 0;
        int i = 0;
        for (; i < address.Length; i++)
        {
            if (char.IsLetter(address[i]))
            {
                colNumber = (colNumber * 26) + address[i] - 'A' + 1;
            }
            else
            {
                break;
            }
        }
        if (colNumber > 0)
        {
            colNumber = colNumber - 1;
        }
        try
        {
            rowNumber = int.Parse(address.Substring(i));
            if (rowNumber > 0)
            {
                rowNumber = rowNumber - 1;
            }
        }
        catch (Exception)
        {
            throw new Exception(ResourceServer.GetString("CellAddressInvalid"));
        }
        if (rowNumber > 1048575)
        {
            throw new Exception(ResourceServer.GetString("CellAddressInvalid"));
        }
        if (colNumber > 1023)
        {
            throw new Exception(ResourceServer.GetString("CellAddressInvalid"));
        }
    }

    /// <summary>
    /// Returns the zero-based column number for the specified column letters.
    /// </summary>
    /// <param name="address">address</param>
    /// <returns></returns>
    public static int ColumnLettersToNumber(string address)
    {
        int colNumber = 0;
        for (int i = 0; i < address.Length; i++)
        {
            if (char.IsLetter(address[i]))
            {
                colNumber = (colNumber * 26) + address[i] - 'A' + 1;
            }
            else
            {
                throw new Exception(ResourceServer.GetString("CellAddressInvalid"));
            }
        }
        if (colNumber > 0)
        {
            colNumber = colNumber - 1;
        }
        if (colNumber > 1023)
        {
            throw new Exception(ResourceServer.GetString("CellAddressInvalid"));
        }
        return colNumber;
    }

    /// <summary>
    /// Returns column label for specified column number. If the column number is out of range (0-1023), an exception is thrown.
    /// </summary>
    /// <param name="colNumber">colNumber</param>
    /// <returns>Column label</returns>
    public static string ColumnNumberToLetters(int colNumber)
    {
        if (colNumber < 0 || colNumber > 1023)
        {
            throw new ArgumentOutOfRangeException();
        }
        char ch = (char)((colNumber % 26) + 'A');

        string colLabel = ch.ToString();

        if (colNumber >= 26)
        {
            colNumber = colNumber / 26;
            while (colNumber > 0)
            {
                int r = (colNumber - 1) % 26;
                colNumber = (colNumber - 1) / 26;
                ch = (char)(r + 'A');

                colLabel = ch + colLabel;
            }
        }

        return colLabel;
    }

    /// <summary>
    /// Get row/column by R1C1 address.
    /// </summary>
    /// <param name="address"></param>
    /// <param name="rowNumber"></param>
    /// <param name="colNumber"></param>
    public static void ParseRowColumnReference(string address, out int rowNumber, out int colNumber)
    {
        string strRegex = @"(?<Row>[$]?\d+)(?<range>[:])?(?<Col>[$]?\d+)";
        Regex re = new Regex(strRegex, RegexOptions.IgnoreCase);
        Match match = re.Match(address);
        if (!match.Success)
        {
            throw new Exception(ResourceServer.GetString("CellAddressInvalid"));
        }
        re = new Regex(@"\d+");
        MatchCollection matches = re.Matches(address);
        //row
        rowNumber = int.Parse(matches[0].Value);
        //column
        colNumber = int.Parse(matches[1].Value);
        rowNumber = rowNumber - 1;
        colNumber = colNumber - 1;
        if (rowNumber > 1048575)
        {
            throw new Exception(ResourceServer.GetString("CellAddressInvalid"));
        }
        if (colNumber > 1023)
        {
            throw new Exception(ResourceServer.GetString("CellAddressInvalid"));
        }
    }

    /// <summary>
    /// Returns R1C1 address string based on row and column. If cell location is not valid, an exception is thrown.
    /// </summary>
    /// <param name="rowNumber">Row number</param>
    /// <param name="colNumber">Column number</param>
    /// <returns>result address</returns>
    public static string ToRowColumnReference(int rowNumber, int colNumber)
    {
        if (rowNumber < 0 || rowNumber > 1048575)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (colNumber < 0 || colNumber > 1023)
        {
            throw new ArgumentOutOfRangeException();
        }
        rowNumber += 1;
        colNumber += 1;
        return "" + rowNumber.ToString() + "" + colNumber.ToString();
    }

}
