/*
 * Expands one header or footer code at the start of a format string, where the character at index
 * 1 selects what to append to the sender's ResultString, and then cuts the consumed characters off
 * the string through the ref parameter. Parse handles the fixed codes itself and passes page codes
 * to WritePageNumber, which also reads an optional signed offset. Both methods report through
 * Sender.Status and the returned SortDirection, so a caller can loop over the string until Status
 * stops being success.
 */
using System;
using System.Globalization;
using System.IO;

internal class HeaderFooterCodeParser : CellHandler
{
    public HeaderFooterCodeParser(CellStringWriter sender)
    {
        Sender = sender;
    }

    public override SortDirection Parse(ref string format)
    {
        // Index 0 is never examined; a string shorter than two characters cannot hold a code, so
        // nothing is appended and WriteFailed is returned.
        if (format.Length < 2)
        {
            return SortDirection.WriteFailed;
        }

        char code = format[1];
        switch (code)
        {
            case ' ':
                Sender.Status = Sender.success;
                break;
            case '&':
                Sender.ResultString += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
                Sender.Status = Sender.success;
                break;
            case 'A':
                Sender.ResultString += Sender.Sheet.GetSheetName();
                Sender.Status = Sender.success;
                break;
            case 'D':
                DateTime now = DateTime.Now;
                // The current time is formatted through the workbook's number-format table using
                // format id 14.
                Sender.ResultString += Sender.Sheet.GetWorkbook().GetInnerBook().GetNumberFormats().ApplyFormat(14, (object)now).GetDisplayText();
                Sender.Status = Sender.success;
                break;
            case 'F':
                // A missing or invalid file name throws here; the empty catch still lets the code
                // count as handled, appending nothing.
                try
                {
                    Sender.ResultString += Path.GetFileName(Sender.Sheet.GetWorkbook().GetFullFileName());
                }
                catch
                {
                }
                Sender.Status = Sender.success;
                break;
            case 'G':
                // Abort and unknown codes return without trimming format, so the caller sees the
                // code still in place.
                Sender.Status = Sender.abort;
                return SortDirection.WriteSucceed;
            case 'N':
            case 'P':
                return WritePageNumber(ref format, code);
            case 'T':
                Sender.ResultString += DateTime.Now.ToShortTimeString();
                Sender.Status = Sender.success;
                break;
            case 'Z':
                try
                {
                    Sender.ResultString += Path.GetDirectoryName(Sender.Sheet.GetWorkbook().GetFullFileName());
                }
                catch
                {
                }
                Sender.Status = Sender.success;
                break;
            default:
                Sender.Status = Sender.fail;
                return SortDirection.WriteSucceed;
        }

        // Only the two code characters are consumed; the page path trims its own length instead.
        format = format.Substring(2);
        return SortDirection.WriteSucceed;
    }

    private SortDirection WritePageNumber(ref string format, char code)
    {
        int offset = 0;
        int value = 0;
        int index = 2;

        if (code == 'N')
        {
            value = Sender.TotalPages;
        }
        if (code == 'P')
        {
            value = Sender.PageNumber;
        }

        // A doubled sign such as "&P++" appends the plain number followed by that sign character
        // and consumes four characters.
        if (format.Length > 3
            && ((format[index] == '+' && format[index + 1] == '+')
                || (format[index] == '-' && format[index + 1] == '-')))
        {
            Sender.ResultString += value + offset;
            Sender.ResultString += format[index];
            Sender.Status = Sender.success;
            format = format.Substring(index + 2);
            return SortDirection.WriteSucceed;
        }

        // A single sign followed by digits becomes the offset, e.g. "&P+12x" on page 3 scans
        // digits to index 5, parses "12", appends 15 and leaves "x". A digit run too long for int
        // makes int.Parse throw OverflowException.
        if (format.Length > 2 && (format[index] == '+' || format[index] == '-'))
        {
            index++;
            while (index < format.Length && char.IsDigit(format[index]))
            {
                index++;
            }
            // With a sign but no digits, index stays 3, so the sign is dropped with an offset of
            // 0.
            if (index > 3)
            {
                offset = int.Parse(format.Substring(3, index - 3), NumberStyles.Integer);
                if (format[2] == '-')
                {
                    offset = -offset;
                }
            }
        }

        Sender.ResultString += value + offset;
        Sender.Status = Sender.success;
        format = format.Substring(index);
        return SortDirection.WriteSucceed;
    }
}
