/*
 * Writes blocks of numbers and column captions into the cell grid, and converts row heights and
 * column widths between points, inches, pixels and stored units. The write methods check the start
 * coordinates, then trim the data so nothing lands past index 1048575 on the first axis or 16383
 * on the second, and write each value through agqe. Row heights live in CellInfo4 blocks held by
 * agow, and column widths in BlockInfo entries from blockPool. Each pixel conversion scales by a
 * factor that SheetContext() returns: tbq() for column widths, and tel() or tem() for row heights
 * and inches.
 */
using System;
using System.Collections;
using System.Data;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellGrid : IEnumerable
{
	// Methods
	public void WriteDoubleGrid(double[,] A_0, int A_1, int A_2)
	{
		// afnt() runs before the bounds checks, so it runs even when an argument is then rejected.
		this.SheetContext().tcn().afnt();
		if (A_1 < 0 || A_1 > 0xfffff)
		{
			string str1 = RecordTableEnumerator.b("dM\u00e9xG\u00bfcK\u00fcO\u00b7]\u00aa[鲡z\u00bdrǧu\u00e4\u00bf9\u00d4<鞌\u00faxo'}m\u00bd.\u00c0j\u00c3-\u00a7u\u00bfy\u00d7.", 5);
			throw new ArgumentException(str1);
		}
		if (A_2 < 0 || A_2 > 0x3fff)
		{
			string str2 = RecordTableEnumerator.b("dM\u00e5xG\u00bfcK\u00fcO\u00b7]\u00aa[鲡z\u00bdrǧu\u00e4\u00bf9㝔捽\u00debhJMe\u00ect\u00c3z\u00d38\u00da}艸\u00f0tӃo\u00d4$\u00a5x\u00ecK\u00ac=\u00ec\u00e0\u00f3\u00c6>\u00ef", 5);
			throw new ArgumentException(str2);
		}
		// GetUpperBound gives the last index, not the length, so the loops below use <=.
		int num1 = A_0.GetUpperBound(0);
		int num2 = A_0.GetUpperBound(1);
		// Trims the block at the grid edge instead of throwing. A 10-row array starting at 1048570
		// gives num1 = 9, and 1048579 > 1048575 sets num1 = 5, so only rows 1048570 through
		// 1048575 are written.
		if (1048575 < (A_1 + num1))
		{
			num1 = 0xfffff - A_1;
		}
		if (16383 < (A_2 + num2))
		{
			num2 = 0x3fff - A_2;
		}
		int num3 = 0;
		while (num3 <= num1)
		{
			int num4 = 0;
			while (num4 <= num2)
			{
				// The values are copied one at a time through agqe(..., false) and uac. The array
				// itself is not kept.
				this.agqe((A_1 + num3), (A_2 + num4), false).uac(A_0[num3, num4]);
				num4++;
			}
			num3++;
		}
	}

	public void WriteDoubleRow(double[] A_0, int A_1, int A_2, bool A_3)
	{
		this.SheetContext().tcn().afnt();
		if (A_1 < 0 || A_1 > 0xfffff)
		{
			string str1 = RecordTableEnumerator.b("dM\u00e9xG\u00bfcK\u00fcO\u00b7]\u00aa[鲡z\u00bdrǧu\u00e4\u00bf9\u00d4<鞌\u00faxo'}m\u00bd.\u00c0j\u00c3-\u00a7u\u00bfy\u00d7.", 9);
			throw new ArgumentException(str1);
		}
		if (A_2 < 0 || A_2 > 0x3fff)
		{
			string str2 = RecordTableEnumerator.b("dM\u00e5xG\u00bfcK\u00fcO\u00b7]\u00aa[鲡z\u00bdrǧu\u00e4\u00bf9㝔捽\u00debhJMe\u00ect\u00c3z\u00d38\u00da}艸\u00f0tӃo\u00d4$\u00a5x\u00ecK\u00ac=\u00ec\u00e0\u00f3\u00c6>\u00ef", 9);
			throw new ArgumentException(str2);
		}
		// A_3 chooses the direction. When it is false, values go along the second coordinate from
		// A_2; when it is true, they go along the first coordinate from A_1.
		int num1 = A_0.Length;
		if (!A_3)
		{
			// Trims to the cells left before 16383. For A_2 = 16380 and 10 values, 3 < 9, so num1
			// = 4 and only 16380 through 16383 are written.
			if ((16383 - A_2) < (num1 - 1))
			{
				num1 = 0x3fff - A_2 + 1;
			}
			int num2 = 0;
			while (num2 < num1)
			{
				this.agqe(A_1, (A_2 + num2), false).uac(A_0[num2]);
				num2++;
			}
		}
		else
		{
			if ((1048575 - A_1) < (num1 - 1))
			{
				num1 = 0xfffff - A_1 + 1;
			}
			int num3 = 0;
			while (num3 < num1)
			{
				this.agqe((A_1 + num3), A_2, false).uac(A_0[num3]);
				num3++;
			}
		}
	}

	private void WriteColumnCaptions(DataTable A_0, int A_1, int A_2, int A_3)
	{
		this.SheetContext().tcn().afnt();
		// A count larger than the table's column count is lowered to that count. A count of zero
		// or less writes nothing.
		if (A_0.Columns.Count < A_3)
		{
			A_3 = A_0.Columns.Count;
		}
		int num2 = 0;
		while (num2 < A_3)
		{
			// Captions are written with uab across consecutive cells of row A_1, starting at
			// column A_2.
			string str = A_0.Columns[num2].Caption;
			CellValue8 e = this.agqe(A_1, (A_2 + num2), false);
			e.uab(str);
			num2++;
		}
	}

	internal bool IsFlagSet()
	{
		return this.agor;
	}

	internal void SetFlag(bool A_0)
	{
		this.agor = A_0;
	}

	internal void SetRange(int A_0, int A_1, int A_2, int A_3)
	{
		this.agou.SetRange(this, A_0, A_1, A_2, A_3);
	}

	internal void UpdateRange(int A_0, int A_1, int A_2, int A_3, bool A_4)
	{
		this.agou.UpdateRange(this, A_0, A_1, A_2, A_3, true, A_4);
	}

	internal void UpdateRange(int A_0, int A_1, int A_2, int A_3, bool A_4, bool A_5)
	{
		this.agou.UpdateRange(this, A_0, A_1, A_2, A_3, A_4, A_5);
	}

	internal void RemoveArea(int A_0, int A_1, int A_2, int A_3)
	{
		this.agou.RemoveArea(A_0, A_1, A_2, A_3);
	}

	internal void HideRow(int A_0)
	{
		this.SetRowHeight(A_0, 0);
	}

	/// <summary>
	/// When A_1 is true, the stored height stays as it is. In both cases akcq(true) is set on the
	/// block that wcj returns.
	/// </summary>
	internal void HideRow(int A_0, bool A_1)
	{
		if (!A_1)
		{
			this.SetRowHeight(A_0, 0);
		}
		this.agow.wcj(A_0).akcq(true);
	}

	internal void ApplyRowHeight(int A_0, double A_1)
	{
		this.SetRowHeight(A_0, A_1);
	}

	public void SetRowHeightInPixels(int A_0, int A_1)
	{
		// The pixels are turned into points as pixels × 72 / tel(). With tel() = 96, 20 px becomes
		// 15 points.
		double num1 = A_1 * 72f / this.SheetContext().tel();
		this.SetRowHeight(A_0, num1);
	}

	public void SetRowHeightInInches(int A_0, double A_1)
	{
		this.SetRowHeight(A_0, A_1 * (double)72);
	}

	public void SetRowHeight(int A_0, double A_1)
	{
		// Heights outside 0 to 409.5 points throw before any block is created or changed.
		if ((A_1 < 0) || (A_1 > 409.5))
		{
			string str1 = RecordTableEnumerator.b("ټ3۝3ݏ6㑗⍛㉘璎痠瑮琲琴痴瑹发瑿琿琳璅琲琴曈牔痂瑬\u0557牘牚瘜瘞", 2);
			throw new RecordException(ErrorCode.OutOfRange, str1);
		}
		// Points are stored as rounded twentieths, so 15 becomes 300. The largest allowed height
		// gives 8190, which fits in a ushort.
		int num1 = (int)((A_1 * 20) + 0.5);
		ushort num2 = (ushort)num1;
		CellInfo4 e = this.agow.FindOrInsertBlock(A_0, false, true);
		e.akcn(num2);
		// akcv is false only for a height of exactly zero, so any nonzero height sets it to true.
		if (A_1 == 0)
		{
			e.akcv(false);
		}
		else
		{
			e.akcv(true);
		}
	}

	public double GetRowHeightInPoints(int A_0)
	{
		NameValidator2.bbje(A_0);
		// A row with no block falls back to 0 when IsExpanded() is true, and otherwise to
		// RoundedPoints().
		int num1 = this.agow.FindBlockIndex(A_0);
		if (num1 != -1)
		{
			CellInfo4 e = this.agow.GetBlock(num1);
			// A block whose akdb() is true reports 0, whatever height it stores.
			if (!e.akdb())
			{
				return (e.akcn() / ((double)20));
			}
			return (double)0;
		}
		if (this.IsExpanded())
		{
			return (double)0;
		}
		return this.RoundedPoints();
	}

	internal int GetRowPixelHeight(int A_0)
	{
		// Rows outside 0 to 1048575 are not looked up; they get the default height converted with
		// tem().
		if (A_0 < 0)
		{
			return (int)(((this.RoundedPoints() * this.SheetContext().tem()) / (double)72) + 0.5);
		}
		if (A_0 > 0xfffff)
		{
			return (int)(((this.RoundedPoints() * this.SheetContext().tem()) / (double)72) + 0.5);
		}
		int num1 = this.agow.FindBlockIndex(A_0);
		if (num1 != -1)
		{
			CellInfo4 e = this.agow.GetBlock(num1);
			// This converts twentieths to points and then to pixels with tem(), without checking
			// akdb().
			return (int)((e.akcn() / ((double)20)) * this.SheetContext().tem() / (double)72 + 0.5);
		}
		return (int)(this.RoundedPoints() * this.SheetContext().tem() / (double)72 + 0.5);
	}

	internal void HideColumn(int A_0)
	{
		this.SetColumnWidth(A_0, 0);
	}

	public int GetRowHeightInPixels(int A_0)
	{
		double num1 = this.GetRowHeightInPoints(A_0);
		return (int)(num1 * this.SheetContext().tel() / (double)72);
	}

	public double GetRowHeightInInches(int A_0)
	{
		double num1 = this.GetRowHeightInPoints(A_0);
		return (num1 / ((double)72));
	}

	public void SetColumnWidthInPixels(int A_0, int A_1)
	{
		int num1 = this.SheetContext().tbq();
		this.SheetContext().tco();
		int num3 = this.SheetContext().tej();
		// Widths smaller than tbq() + tej() pixels become a fraction of that sum. Larger widths
		// take off 5 pixels and divide by tbq(), rounded to hundredths: with tbq() = 7, 64 px
		// becomes 59 × 100 / 7 = 842.86, which rounds to 843, giving 8.43.
		if (A_1 < (num1 + num3))
		{
			double num2 = ((double)A_1) / ((num1 + num3));
			this.SetColumnWidth(A_0, num2);
		}
		else
		{
			double num4 = ((int)((((A_1 - 5) * ((double)100)) / ((double)num1)) + 0.5)) / ((double)100);
			this.SetColumnWidth(A_0, num4);
		}
	}

	internal void SetColumnWidthInPixelsCapped(int A_0, int A_1)
	{
		double num3;
		int num1 = this.SheetContext().tbq();
		this.SheetContext().tco();
		int num4 = this.SheetContext().tej();
		if (A_1 < (num1 + num4))
		{
			double num5 = ((double)A_1) / ((num1 + num4));
			this.SetColumnWidth(A_0, num5);
		}
		else
		{
			double num2 = (A_1 - 5);
			num3 = ((int)(((num2 * ((double)100)) / ((double)num1)) + 0.5)) / ((double)100);
			// Only the wide branch is capped at 255. The narrow branch passes its fraction through
			// unchanged.
			if (num3 > 255)
			{
				num3 = (double)255;
			}
			this.SetColumnWidth(A_0, num3);
		}
	}

	internal void SetColumnWidthInPixelsClamped(int A_0, int A_1)
	{
		double num3;
		double num5;
		int num1 = this.SheetContext().tbq();
		this.SheetContext().tco();
		int num6 = this.SheetContext().tej();
		if (A_1 < (num1 + num6))
		{
			num5 = ((double)A_1) / ((num1 + num6));
			// Both branches here are held to 255, so SetColumnWidth's upper range check never
			// throws.
			if (num5 > 255)
			{
				this.SetColumnWidth(A_0, 255);
			}
			else
			{
				this.SetColumnWidth(A_0, num5);
			}
		}
		else
		{
			double num2 = (A_1 - 5);
			num3 = ((int)(((num2 * ((double)100)) / ((double)num1)) + 0.5)) / ((double)100);
			if (num3 > 255)
			{
				this.SetColumnWidth(A_0, (double)255);
			}
			else
			{
				this.SetColumnWidth(A_0, num3);
			}
		}
	}

	public void SetColumnWidthInInches(int A_0, double A_1)
	{
		this.SetColumnWidthInPixels(A_0, (int)((this.SheetContext().tel() * A_1) + 0.5));
	}

	public void SetColumnWidth(int A_0, double A_1)
	{
		if (A_1 < 0)
		{
			string str1 = RecordTableEnumerator.b("˃饃衂语衆語眼诰讚脦詄眈错话衪語衦衻衊衙讎衳衾", 8);
			throw new RecordException(ErrorCode.OutOfRange, str1);
		}
		if (A_1 > 255)
		{
			string str2 = RecordTableEnumerator.b("˃饃衂语衆語眼诰讚脦詄眈错话衪語衦衻衊衙讎衳衾", 8);
			throw new RecordException(ErrorCode.OutOfRange, str2);
		}
		int num3;
		double num1 = 5;
		double num2 = this.SheetContext().tbq();
		// The width is snapped to a whole number of pixels and stored back in character units.
		// With tbq() = 7 and 8.43: num3 = (int)(9.43 × 7 + 5.5) = 71, then (71 − 5 − 7) × 100 / 7
		// + 0.5 rounds to 843, so 8.43 is stored.
		if (A_1 >= 1)
		{
			num3 = (int)(((A_1 + 1) * num2) + num1 + 0.5);
			A_1 = ((int)((((num3 - num1) - num2) * 100) / num2 + 0.5)) / ((double)100);
		}
		else
		{
			// Widths below 1 use tbq() + 5 per unit. With tbq() = 7, 0.5 gives 6 pixels, which is
			// stored as 0.5.
			num3 = (int)((A_1 * (num2 + num1)) + 0.5);
			A_1 = ((int)(((num3 * 100) / ((double)(num2 + num1))) + 0.5)) / ((double)100);
		}
		BlockInfo e = this.blockPool.arcy(A_0);
		e.xvc(A_1);
	}

	internal int GetColumnPixelWidth(int A_0)
	{
		NameValidator2.bbjf(A_0);
		// Cells().arcs gives the default width, which is used only when blockPool has no entry for
		// the column.
		double num1 = this.Cells().arcs(A_0, true);
		int num2 = this.blockPool.arda(A_0);
		if (num2 != -1)
		{
			BlockInfo e = this.blockPool.arcw(num2);
			num1 = e.xvb();
		}
		if (num1 > 1)
		{
			int num3 = (int)((num1 * this.SheetContext().tbq()) + 0.5);
			return num3 + 5;
		}
		return (int)((num1 * (this.SheetContext().tbq() + 5)) + 0.5);
	}

	public int GetScaledColumnWidth(int A_0)
	{
		NameValidator2.bbjf(A_0);
		double num1 = this.GetColumnCharWidth(A_0);
		bool flag1 = (this.agox.lqh() == CellType2.Legacy);
		// In Legacy mode the pixel width is enlarged by 5 percent after the usual rounding.
		double num2 = flag1 ? 1.05 : ((double)1);
		if (num1 > 1)
		{
			double num3 = (int)((this.SheetContext().tbq() * num1) + 0.5) + (double)5;
			return (int)(num3 * num2 + 0.5);
		}
		double num4 = (int)((num1 * (this.SheetContext().tbq() + 5)) + 0.5);
		return (int)(num4 * num2 + 0.5);
	}

	public double GetColumnWidthInInches(int A_0)
	{
		return (((double)this.GetColumnWidthInPixels(A_0)) / ((double)this.SheetContext().tel()));
	}

	public int GetColumnWidthInPixels(int A_0)
	{
		int num1 = this.ComputeColumnPixelWidth(A_0);
		return num1;
	}

	public int GetColumnPixels(int A_0)
	{
		return this.ComputeColumnPixelWidth(A_0);
	}

	public double GetColumnInches(int A_0)
	{
		double num1 = this.GetColumnPixels(A_0);
		return (num1 / ((double)this.SheetContext().tel()));
	}

	public int ComputeColumnPixelWidth(int A_0)
	{
		double num1;
		NameValidator2.bbjf(A_0);
		double num2 = this.GetColumnCharWidth(A_0);
		if (num2 > 1)
		{
			// Widths over 1 add 5 pixels of padding to the rounded character width. Widths of 1 or
			// less scale by tbq() + 5 with no separate padding.
			num1 = (int)((num2 * this.SheetContext().tbq()) + 0.5);
			return (int)(num1 + 5);
		}
		num1 = (int)((num2 * (this.SheetContext().tbq() + 5)) + 0.5);
		return (int)num1;
	}

	public double GetColumnCharWidth(int A_0)
	{
		NameValidator2.bbjf(A_0);
		int num1 = this.blockPool.arda(A_0);
		if (num1 != -1)
		{
			BlockInfo e = this.blockPool.arcw(num1);
			// A column entry whose xvh() is true reports 0, whatever width it stores.
			if (e.xvh())
			{
				return (double)0;
			}
			return e.xvb();
		}
		return this.Cells().arcs(A_0, false);
	}

	internal CellRangeList RangeList()
	{
		return this.agou;
	}

	internal SheetContext3 SheetContext()
	{
		return this.agox.lnj();
	}

	public int FirstRowIndex()
	{
		// Returns akce of the first block in agow order whose akcm() is false, or 0 if every block
		// has akcm() set.
		int num1 = 0;
		while (num1 < this.agow.Count)
		{
			CellInfo4 e = this.agow.GetBlock(num1);
			if (e.akcm())
			{
				num1++;
				continue;
			}
			return e.akce;
		}
		return 0;
	}

	public int FirstBlockStart()
	{
		return this.agow.FirstBlockStart();
	}

	public int MinColumn()
	{
		return this.agow.MinColumn();
	}

	public int FirstColumnIndex()
	{
		// -1 means no column has been found yet. The search keeps the smallest column of cell
		// akco(0) among the blocks where akcm() is true, and returns 0 when there are none.
		int num1 = -1;
		int num2 = 0;
		while (num2 < this.agow.Count)
		{
			CellInfo4 e = this.agow.GetBlock(num2);
			if (e.akcm())
			{
				CellValue8 d = e.akco(0);
				if ((d.Column() < num1) || (num1 < 0))
				{
					num1 = d.Column();
				}
			}
			num2++;
		}
		if (num1 < 0)
		{
			return 0;
		}
		return num1;
	}

	public int LookupCellValue(int A_0)
	{
		return this.FindCellValue(A_0);
	}
}
