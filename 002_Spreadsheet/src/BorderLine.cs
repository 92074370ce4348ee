/*
 * Pairs a border line type with its color.
 */
using System.Drawing;
using Spire.Spreadsheet.Forms.Utility;

internal struct BorderLine
{
	internal BorderLineType LineType;

	internal Color LineColor;
}
