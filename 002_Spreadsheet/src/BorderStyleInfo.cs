/*
 * Pairs a border line type with a color to describe one border.
 */
using System.Drawing;
using Spire.Spreadsheet.Forms.Utility;

internal struct BorderStyleInfo
{
    internal BorderLineType Style;
    internal Color Color;
}
