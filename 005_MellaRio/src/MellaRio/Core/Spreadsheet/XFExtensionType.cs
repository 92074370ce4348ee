/*
 * Kinds of extended cell-format property, each given an explicit number from 0 to 15. Reserved1,
 * Reserved2 and Reserved3 hold 2, 3 and 12, so the other members keep their numbers.
 */
namespace MellaRio.Core.Spreadsheet
{
    internal enum XFExtensionType
    {
        RGBForeColor = 0,
        RGBBackColor = 1,
        Reserved1 = 2,
        Reserved2 = 3,

        ForeColor = 4,
        BackColor = 5,
        GradientTint = 6,

        BorderColorTop = 7,
        BorderColorBottom = 8,
        BorderColorLeft = 9,
        BorderColorRight = 10,
        BorderColorDiag = 11,
        Reserved3 = 12,

        TextColor = 13,
        FontScheme = 14,
        /// <summary>
        /// Indent alignment
        /// </summary>
        Indent = 15
    }
}
