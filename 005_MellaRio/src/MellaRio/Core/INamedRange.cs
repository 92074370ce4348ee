using System;

namespace MellaRio.Core
{
	/// <summary>A defined name of a workbook or a worksheet. Written from the members its callers use (the name collections, formula tokens and the XML writers and readers); Worksheet is left out while IWorksheet is internal.</summary>
	public partial interface INamedRange
	{
		/// <summary>Zero-based position of the name in the workbook's name list.</summary>
		int Index { get; }

		string Name { get; }

		/// <summary>True for a name that belongs to one worksheet.</summary>
		bool IsLocal { get; }

		bool Visible { get; }

		/// <summary>The formula the name refers to, with R1C1 references.</summary>
		string ValueR1C1 { get; }

		IXLSRange RefersToRange { get; set; }
	}
}
