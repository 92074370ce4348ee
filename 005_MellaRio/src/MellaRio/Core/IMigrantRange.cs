using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.MigrantRanges;

namespace MellaRio.Core
{
	/// <summary>
	/// IMigrantRange interface.
	/// </summary>
    [CLSCompliant(false)]
    public interface IMigrantRange : IXLSRange, IExcelApplication, IEnumerable
	{
		/// <summary>
		/// Resets row and column indexes.
		/// </summary>
		/// <param name="iRow">New row.</param>
		/// <param name="iColumn">New column.</param>
		void ResetRowColumn(int iRow, int iColumn);
	}
}
