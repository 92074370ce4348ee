/*
 * Workbook file formats numbered 1 and 2; zero matches no member.
 */
namespace Spire.Spreadsheet.Forms
{
    public enum FileFormatType
    {
        Excel97to2003 = 1,
        Excel2007to2013 = 2
    }
}
