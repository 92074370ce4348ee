/*
 * Pairs a border's line type with its color.
 */
using Spire.Spreadsheet.Forms.Utility;
using System.Drawing;

internal struct BorderStyle
{
    internal BorderLineType LineType;
    internal Color Color;
}
