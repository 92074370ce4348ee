/*
 * Bit flags run from 1 to 0x20, so an empty zero mask has no name.
 */
using System;

namespace MellaRio;

[Flags]
public enum FindType
{
	Text = 1,
	Formula = 2,
	FormulaStringValue = 4,
	Error = 8,
	Number = 0x10,
	FormulaValue = 0x20
}
