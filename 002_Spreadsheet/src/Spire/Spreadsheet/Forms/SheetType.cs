/*
 * Sheet kinds, with VB at 0 and Other at 4.
 */
namespace Spire.Spreadsheet.Forms
{
    public enum SheetType
    {
        VB,
        Worksheet,
        Chart,
        BIFF4Macro,
        Other
    }
}
