/*
 * Holds a reference formula as bytes plus the bounds of a one-row or one-column cell range, and
 * reads that range's cells into SparklinePoint values. ParseReference must run first, because
 * formulaBytes comes only from it. GetCellRanges then calls Evaluate, which passes this object and
 * the bytes to FormulaEvaluator3.aoxy. Afterwards it reads sheetName and the row and column
 * fields, so those must hold the target range once Evaluate returns.
 */
using System;

internal class CellRangeFormula
{
	#region Fileds
	internal byte[] formulaBytes;
	internal string formulaText;
	internal string sheetName;
	internal int firstRow;
	internal int firstColumn;
	internal int lastRow;
	internal int lastColumn;
	internal bool flagOne;
	internal bool flagTwo;
	internal bool flagThree;
	internal bool flagFour;
	internal WorkbookContext owner;
	#endregion

	#region Constructor
	internal CellRangeFormula(WorkbookContext owner)
	{
		this.owner = owner;
	}
	#endregion

	#region Methods
	internal string GetFormulaText()
	{
		return this.owner.lnj().tbt().aoyo(-1, -1, this.formulaBytes, 0, 0, false);
	}

	internal void ParseReference(string value)
	{
		// The leading '=' is dropped here because one is always added back before parsing, so
		// "=A1:A5" does not become "==A1:A5".
		if (value.StartsWith("="))
		{
			value = value.Substring(1);
		}
		// Only a range with a colon and no '!' sheet qualifier gets the result of owner.lns()
		// placed in front; for example "A1:A5" becomes lns() + "A1:A5".
		if (value.IndexOf(':') != -1 && value.IndexOf('!') == -1)
		{
			value = "" + this.owner.lns() + "" + value;
		}
		this.formulaBytes = this.owner.lnj().tds().mcq("=" + value, 0, 0, ParseOptions2.None, ElementDescriptor.None, false, true);
	}

	internal SparklinePoint[] GetCellRanges()
	{
		this.Evaluate();
		CellGrid grid = this.owner.lnj().tby(this.sheetName).lnm();
		SparklinePoint[] points;

		// A single row is walked across its columns, so firstColumn 2 and lastColumn 5 give 4
		// points. Any other shape is walked down firstColumn only, and lastColumn is ignored.
		if (this.firstRow == this.lastRow)
		{
			points = new SparklinePoint[this.lastColumn - this.firstColumn + 1];
			for (int i = 0; i < points.Length; i++)
			{
				CellValue8 cell = grid.agpy(this.firstRow, i + this.firstColumn);
				SparklinePoint point = new SparklinePoint();
				points[i] = point;
				// A missing cell still gets a point, marked Blank, and its ajyj is left at its
				// default.
				if (cell == null)
				{
					point.ajyk = CellKind5.Blank;
				}
				else
				{
					point.ajyk = cell.ValueKind();
					point.ajyj = cell.ReadValue();
				}
			}
		}
		else
		{
			points = new SparklinePoint[this.lastRow - this.firstRow + 1];
			for (int i = 0; i < points.Length; i++)
			{
				CellValue8 cell = grid.agpy(this.firstRow + i, this.firstColumn);
				SparklinePoint point = new SparklinePoint();
				points[i] = point;
				if (cell == null)
				{
					point.ajyk = CellKind5.Blank;
				}
				else
				{
					point.ajyk = cell.ValueKind();
					point.ajyj = cell.ReadValue();
				}
			}
		}

		return points;
	}

	internal void Evaluate()
	{
		FormulaEvaluator3.aoxy(this.owner.lnj(), this, this.formulaBytes, -1);
	}
	#endregion
}
