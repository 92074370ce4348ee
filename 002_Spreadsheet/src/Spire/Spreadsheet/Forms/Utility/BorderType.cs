/*
 * Cell border sides and both diagonals, numbered 0 to 5.
 */
namespace Spire.Spreadsheet.Forms.Utility
{
    public enum BorderType
    {
        Left = 0,
        Right = 1,
        Top = 2,
        Bottom = 3,
        DiagonalDown = 4,
        DiagonalUp = 5
    }
}
