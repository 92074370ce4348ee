/*
 * Border line styles with fixed numeric codes; the codes skip 6 and 7, going from Thick 5 to
 * MediumDashed 8.
 */
namespace Spire.Spreadsheet.Forms.Utility
{
    public enum BorderLineType
    {
        None = 0,
        Thin = 1,
        Medium = 2,
        Dashed = 3,
        Dotted = 4,
        Thick = 5,
        MediumDashed = 8,
        ThinDashDotted = 9,
        MediumDashDotted = 10,
        ThinDashDotDotted = 11,
        MediumDashDotDotted = 12,
    }
}
