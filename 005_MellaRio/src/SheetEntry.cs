/*
 * Pairs an ArrayData sheet with an integer Index, which the constructor leaves at 0 until it is
 * assigned.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.ModelSerialization;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Interface;
using MellaRio.Core.Convertors;
using MellaRio.Core.Spreadsheet.QueryTables;

internal class SheetEntry
{
	internal ArrayData Sheet;

	internal int Index;

	internal SheetEntry(ArrayData sheet)
	{
		Sheet = sheet;
	}
}
