/*
 * Holds per-cell option fields and a list of CellRecord4 items, owned by a ChartTheme, whose
 * references come from parsed range text. CellRowList.Rebuild parses text with a SpanBuilder and
 * checks it against a target CellRange4. It then creates one record per position, has
 * AssignReferences give each record a sheet-qualified two-part reference string, and has ApplySpan
 * give each record a position from the target range. AddRowFromText reruns only the reference
 * step, so the list must already hold the matching number of records. The two Remove methods drop
 * records that a predicate accepts.
 */
using System;
using System.Collections.Generic;
using System.Text;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Interface;
using MellaRio.Core.Spreadsheet.Collections;


	    /// <summary>
	    /// Plain field holder; Label is its only property and reads and writes the label field
	    /// directly.
	    /// </summary>
	    internal class CellOptions 
	    {
	        internal bool  IsVisible ;
	internal bool  IsLocked ;
	internal int  Level ;
	internal string  label ;
	internal bool  IsEnabled ;
	internal bool  IsReadOnly ;
	internal string  Formula ;
	internal string  Comment ;
	internal bool  IsDirty ;

	internal SheetInfo2  Info ;

	public string  Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}
	}


	    internal class CellRowList :System.Collections.CollectionBase
	    {
	        /// <summary>
	        /// Schema and Styles are reached through host, so it must be set before Rebuild or
	        /// AddRowFromText run.
	        /// </summary>
	        private ChartTheme host;

	    	internal CellRowList (ChartTheme  A_0 , string  A_1 , bool  A_2 , CellRange4  A_3 )
	{
		host = A_0;
		Rebuild(A_1, A_2, A_3);
	}

	    	internal CellRowList (ChartTheme  A_0 )
	{
		host = A_0;
	}

	    	/// <summary>
	    	/// The range must match the record count. If adda differs from LastColumn, adcy must
	    	/// equal LastRow, and record i gets adcy and adda + i; otherwise record i gets adcy + i
	    	/// and adda. Example: adcy 5, adda 2, LastColumn 4 and three records give (5,2), (5,3),
	    	/// (5,4).
	    	/// </summary>
	    	internal void  ApplySpan (CellRange4  A_0 )
	{
		int  count = GetLength(A_0);
		if (count != InnerList.Count)
		{
			throw new FormulaException(ErrorCode3.InvalidRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("龎魲龊魞", 14));
		}
		if (A_0 .   adda != A_0 .  LastColumn)
		{
			if (A_0 .   adcy != A_0 .  LastRow)
			{
				throw new FormulaException(ErrorCode3.InvalidRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("龎魲龊魞", 14));
			}
			for (int  i = 0; i < count; i++)
			{
				CellRecord4  row = (CellRecord4 )InnerList[i];
				row.  aivi(A_0 .  adcy);
				row.  aivj(A_0 .  adda + i);
			}
			return;
		}
		for (int  i = 0; i < count; i++)
		{
			CellRecord4  row = (CellRecord4 )InnerList[i];
			row.  aivi(A_0 .  adcy + i);
			row.  aivj(A_0 .  adda);
		}
	}

	    	/// <summary>
	    	/// Every check runs before InnerList is cleared, so a rejected input throws and leaves
	    	/// the existing records unchanged.
	    	/// </summary>
	    	internal void  Rebuild (string  A_0 , bool  A_1 , CellRange4  A_2 )
	{
		SpanBuilder  rar = new SpanBuilder(Schema);
		rar .   pwi(A_0);
		rar .   pwi();
		// A_1 selects which pair of parsed values must be equal, and the same flag later selects
		// which span bounds give the length.
		if (A_1)
		{
			if (rar .   pwe != rar .  pwf)
			{
				throw new FormulaException(ErrorCode3.InvalidRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("龅魚龄魚", 10));
			}
		}
		else if (rar .   pwc != rar .  pwd)
		{
			throw new FormulaException(ErrorCode3.InvalidRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("龅魚龄魚", 10));
		}
		int  count = GetLength(rar, A_1);
		if (count != GetLength(A_2))
		{
			throw new FormulaException(ErrorCode3.InvalidRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("龅魚龄魚", 10));
		}
		InnerList.Clear();
		for (int  i = 0; i < count; i++)
		{
			// Records are created empty with this list as owner; the next two calls fill them in.
			CellRecord4  row = new CellRecord4(this);
			InnerList.Add(row);
		}
		AssignReferences(rar, A_1);
		ApplySpan(A_2);
	}

	    	internal  ChartTheme  Host
	{
		get
		{
			return host;
		}
	}

	    	public  CellRecord4  this [int  A_0 ]
	{
		get
		{
			return (CellRecord4 )InnerList[A_0];
		}
	}

	    	internal void  AddRow (CellRecord4  A_0 )
	{
		InnerList.Add(A_0);
	}

	    	internal void  RemoveRow (object  A_0 )
	{
		InnerList.Remove(A_0);
	}

	    	internal  WorksheetRecord  Schema
	{
		get
		{
			return host.  yxq().  suk();
		}
	}

	    	internal  RowCollection  Styles
	{
		get
		{
			return host.  yxq().  suk().  GetDocumentFormat().  aemy();
		}
	}

	    	/// <summary>
	    	/// The span length is inclusive. With A_1, pvz 2 and pwb 4 give 3.
	    	/// </summary>
	    	private int  GetLength (SpanBuilder  A_0 , bool  A_1 )
	{
		if (A_1)
		{
			return A_0 .  pwb - A_0 .  pvz + 1;
		}
		return A_0 .  pwa - A_0 .  pvy + 1;
	}

	    	/// <summary>
	    	/// A range that spans more than one in both directions throws. Example: adda 1 and
	    	/// LastColumn 3 with adcy equal to LastRow give 3.
	    	/// </summary>
	    	private int  GetLength (CellRange4  A_0 )
	{
		if (A_0 .   adda != A_0 .  LastColumn)
		{
			if (A_0 .   adcy != A_0 .  LastRow)
			{
				throw new FormulaException(ErrorCode3.InvalidRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("龅魚龄魚", 11));
			}
			return A_0 .  LastColumn - A_0 .  adda + 1;
		}
		return A_0 .  LastRow - A_0 .  adcy + 1;
	}

	    	/// <summary>
	    	/// No records are added here. It only rewrites references on existing records and
	    	/// throws unless the parsed span length equals the current Count.
	    	/// </summary>
	    	internal void  AddRowFromText (string  A_0 , bool  A_1 )
	{
		SpanBuilder  rar = new SpanBuilder(Schema);
		rar.  pwi(A_0);
		rar.  pwi();
		AssignReferences(rar, A_1);
	}

	    	private void  AssignReferences (SpanBuilder  A_0 , bool  A_1 )
	{
		int  count = GetLength(A_0, A_1);
		if (count != InnerList.Count)
		{
			throw new FormulaException(ErrorCode3.InvalidRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("龅魚龄魚", 3));
		}
		if (A_1)
		{
			for (int  i = 0; i < count; i++)
			{
				// With A_1 the index offsets the third BuildReference argument (pvz) of both ends;
				// the other branch offsets the first argument (pvy) instead.
				string  first = BuildReference(A_0.  pvy, A_0.  pwc, i + A_0.  pvz, A_0.  pwe);
				string  last = BuildReference(A_0.  pwa, A_0.  pwd, i + A_0.  pvz, A_0.  pwe);
				CellRecord4  row = (CellRecord4 )InnerList[i];
				row.  aivi(string.Concat(new string[] {
					QuoteSheetName(A_0.  pvx),
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
					first,
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
					last }));
			}
			return;
		}
		for (int  i = 0; i < count; i++)
		{
			string  first = BuildReference(i + A_0.  pvy, A_0.  pwc, A_0.  pvz, A_0.  pwe);
			string  last = BuildReference(i + A_0.  pvy, A_0.  pwc, A_0.  pwb, A_0.  pwf);
			CellRecord4  row = (CellRecord4 )InnerList[i];
			row.  aivi(string.Concat(new string[] {
				QuoteSheetName(A_0.  pvx),
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
				first,
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
				last }));
		}
	}

	    /// <summary>
	    /// Names that SpreadsheetMetrics flags get the same marker string on both sides; other
	    /// names pass through unchanged.
	    /// </summary>
	    private string  QuoteSheetName (string  A_0 )
	{
		if (SpreadsheetMetrics .  NeedsQuoting(A_0))
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("射尟", 5) + A_0 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("射尟", 5);
		}
		return A_0;
	}

	    private string  BuildReference (int  A_0 , bool  A_1 , int  A_2 , bool  A_3 )
	{
		// Validation runs on the zero-based A_0, before the increment.
		SpreadsheetMetrics .  ValidateRowRange(A_0, A_2);
		// The row number is printed one-based, so 0 becomes 1. A_3 and A_1 each add a marker
		// before the column part or the row part.
		A_0++;
		System.Text.StringBuilder  rar = new System.Text.StringBuilder();
		if (A_3)
		{
			rar.  Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		rar.  Append(DateConverter3 .  atxu(A_2));
		if (A_1)
		{
			rar.  Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		rar.  Append(A_0.ToString());
		return rar.  ToString();
	}

	    	internal int  RemoveMatchingCells (Workbook2  A_0 , int  A_1 , int  A_2 , bool  A_3 )
	{
		int  i = 0;
		// The index only moves forward when nothing was removed, because removal shifts the next
		// record into slot i. The method returns the number of records left.
		while (i < InnerList.Count)
		{
			CellRecord4  rar = (CellRecord4 )InnerList[i];
			if (rar.  aivj(A_0, A_1, A_2, A_3))
			{
				RemoveRow(rar);
				continue;
			}
			i++;
		}
		return Count;
	}

	    	internal int  RemoveMatchingRefs (Workbook2  A_0 , int  A_1 , int  A_2 , bool  A_3 )
	{
		int  i = 0;
		while (i < InnerList.Count)
		{
			CellRecord4  rar = (CellRecord4 )InnerList[i];
			// Same filtering as RemoveMatchingCells, but it uses the four-argument aivi overload
			// as the predicate.
			if (rar.  aivi(A_0, A_1, A_2, A_3))
			{
				RemoveRow(rar);
				continue;
			}
			i++;
		}
		return Count;
	}
	}
