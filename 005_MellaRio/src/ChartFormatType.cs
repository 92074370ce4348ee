/*
 * Bit flags for chart text formatting. Values combine with bitwise OR, for example Bold|Italic is
 * 3.
 */
using System;

[Flags]
internal enum ChartFormatType
{
	Bold = (1 << 0),
	Italic = (1 << 1),
	Underline = (1 << 2),
	Strike = (1 << 3),
	Shadow = (1 << 4),
	Outline = (1 << 5),
	Superscript = (1 << 6),
	Subscript = (1 << 7),
	Condensed = (1 << 8),
	Extended = (1 << 9),
}
