using System;

namespace MellaRio.Core
{
	/// <summary>A table (list object) of a worksheet. Written from the members its implementations (ListObject, WorksheetListObject, WorksheetTable) declare; the members naming types not built or not public yet (IWorksheet, AutoFiltersCollection) are left out.</summary>
	public partial interface IListObject
	{
		string Name { get; set; }

		IXLSRange Location { get; set; }

		System.Collections.Generic.IList<IListObjectColumn> Columns { get; }

		int Index { get; }

		MellaRio.TableBuiltInStyles BuiltInTableStyle { get; set; }

		string DisplayName { get; set; }

		int TotalsRowCount { get; }

		bool ShowTableStyleRowStripes { get; set; }

		bool ShowTableStyleColumnStripes { get; set; }

		bool DisplayFirstColumn { get; set; }

		bool DisplayLastColumn { get; set; }

		bool DisplayHeaderRow { get; set; }

		bool DisplayTotalRow { get; set; }
	}
}
