/*
 * Reads cell data from row blocks and acts on the grid: it takes snapshots of cell kinds over a
 * rectangle, refreshes the status of formula cells, merges runs of rows that match earlier rows,
 * finds formula cells linked to one position, and fills missing borders on a new style from
 * neighbouring cells. Rows come as CellInfo4 blocks, from agow or agpo(), that hold CellValue8
 * cells. A missing row or cell counts as Blank wherever this code reads kinds. Drawing work goes
 * to a Renderer or a RecordRowWriter, chosen by a setting read through agqu().
 */
using System.Collections;

internal partial class CellGrid : IEnumerable
{
	/// <summary>
	/// A_0 and A_1 are the top-left row and column, and A_2 and A_3 are the row and column counts.
	/// A zero count returns null before the inclusive corner is checked, so A_0=3, A_2=2 checks
	/// rows 3 to 4.
	/// </summary>
	public CellKind5[,] ReadBlock(int A_0, int A_1, int A_2, int A_3)
	{
		if (A_2 == 0 || A_3 == 0)
		{
			return null;
		}
		NameValidator2.bbjf(A_0, A_1, A_0 + A_2 - 1, A_1 + A_3 - 1);
		CellKind5[,] array = new CellKind5[A_2, A_3];
		for (int i = 0; i < A_2; i++)
		{
			CellInfo4 block = agow.FindOrInsertBlock(A_0 + i, true, false);
			// A row that has no block, or a block with no cells, fills its whole row of the result
			// with Blank.
			if (block == null || block.akck() == 0)
			{
				for (int j = 0; j < A_3; j++)
				{
					array[i, j] = CellKind5.Blank;
				}
				continue;
			}
			for (int num = 0; num < A_3; num++)
			{
				// Columns in the result start at 0, so the block is read at column A_1 + num.
				CellValue8 cell = block.akct(num + A_1);
				if (cell == null)
				{
					array[i, num] = CellKind5.Blank;
				}
				else
				{
					array[i, num] = cell.ValueKind();
				}
			}
		}
		return array;
	}

	public void DrawLayer(CellRange4 A_0, int A_1, ColorIndex2 A_2, int[] A_3)
	{
		DrawLayerWithOptions(A_0, A_1, A_2, A_3, true, false, true);
	}

	public void DrawLayerWithOptions(CellRange4 A_0, int A_1, ColorIndex2 A_2, int[] A_3, bool A_4, bool A_5, bool A_6)
	{
		// A null A_3 draws nothing. Otherwise agqu().tcn().afow() picks one of two writers, and
		// both get all seven arguments unchanged.
		if (A_3 == null)
		{
			return;
		}
		if (!agqu().tcn().afow())
		{
			Renderer renderer = new Renderer(this);
			renderer.avfk(A_0, A_1, A_2, A_3, A_4, A_5, A_6);
		}
		else
		{
			RecordRowWriter writer = new RecordRowWriter(this);
			writer.WriteRange(A_0, A_1, A_2, A_3, A_4, A_5, A_6);
		}
	}

	public void UpdateStates()
	{
		for (int num = 0; num < agpo().Count; num++)
		{
			CellInfo4 block = agpo().GetBlock(num);
			int count = block.akck();
			for (int i = 0; i < count; i++)
			{
				CellValue8 cell = block.akco(i);
				// Only formula cells are touched, and each stores its current ReadValue as its
				// status.
				if (cell.HasFormula())
				{
					cell.SetStatus(cell.ReadValue());
				}
			}
		}
	}

	public void PaintRegion(int A_0, int A_1, int A_2, int A_3)
	{
		// A_2, the last row, is clipped to GetRow(0). A result of -1, or an end above A_0, leaves
		// nothing to process.
		if (A_2 > GetRow(0))
		{
			A_2 = GetRow(0);
		}
		if (A_2 == -1 || A_2 < A_0)
		{
			return;
		}
		// array[r] marks row A_0 + r as a copy of some earlier unmarked row across columns
		// A_1..A_3.
		bool[] array = new bool[A_2 - A_0 + 1];
		for (int i = A_0; i <= A_2; i++)
		{
			if (array[i - A_0])
			{
				continue;
			}
			CellInfo4 first = agpz(i);
			for (int j = i + 1; j <= A_2; j++)
			{
				if (array[j - A_0])
				{
					continue;
				}
				bool flag = true;
				CellInfo4 other = agpz(j);
				if (first == null && other == null)
				{
					array[j - A_0] = true;
					continue;
				}
				for (int k = A_1; k <= A_3; k++)
				{
					CellValue8 cell = (first != null) ? first.akct(k) : null;
					CellValue8 otherCell = (other != null) ? other.akct(k) : null;
					// A missing cell and a Blank cell count as equal. A non-blank cell only
					// matches a present cell of the same kind.
					if (cell == null || cell.ValueKind() == CellKind5.Blank)
					{
						if (otherCell == null || otherCell.ValueKind() == CellKind5.Blank)
						{
							continue;
						}
						flag = false;
						break;
					}
					if (otherCell == null)
					{
						flag = false;
						break;
					}
					CellKind5 kind = cell.ValueKind();
					if (kind != otherCell.ValueKind())
					{
						flag = false;
						break;
					}
					// When ReadValue already compares equal, the kind-specific check is skipped.
					if (cell.ReadValue() == otherCell.ReadValue())
					{
						continue;
					}
					bool equal;
					switch (kind)
					{
					case CellKind5.Number:
						equal = cell.ubc() == otherCell.ubc();
						break;
					case CellKind5.DateTime:
						equal = cell.uai() == otherCell.uai();
						break;
					case CellKind5.String:
					case CellKind5.Error:
						equal = cell.FormatText() == otherCell.FormatText();
						break;
					case CellKind5.Blank:
						equal = true;
						break;
					case CellKind5.Boolean:
						equal = cell.uba() == otherCell.uba();
						break;
					default:
						equal = false;
						break;
					}
					if (!equal)
					{
						flag = false;
						break;
					}
				}
				if (flag)
				{
					array[j - A_0] = true;
				}
			}
		}
		// num counts the marked rows already handled. Each later run's start is moved up by that
		// count, because the offset assumes that earlier runs shifted the rows beneath them
		// upward.
		int num = 0;
		int s = 0;
		while (s < array.Length)
		{
			if (array[s])
			{
				int num3 = 1;
				int num4 = s;
				s++;
				while (s < array.Length && array[s])
				{
					num3++;
					s++;
				}
				// This step back makes the loop's final increment land on the unmarked row that
				// ended the run.
				if (s < array.Length)
				{
					s--;
				}
				// Example: A_0=10 with indexes 1, 2 and 5 marked. The first run covers rows 11-12
				// and sets num to 2. The second run covers row 10+5-2=13.
				int num5 = A_0 + num4 - num;
				int num6 = num5 + num3 - 1;
				ApplyActionToArea(num5, A_1, num6, A_3, Align.Up);
				num += num3;
			}
			s++;
		}
	}

	public void FlushPending()
	{
		for (int i = 0; i < agpo().Count; i++)
		{
			CellInfo4 block = agpo().GetBlock(i);
			for (int j = 0; j < block.akck(); j++)
			{
				CellValue8 cell = block.akco(j);
				// Only Text-kind cells whose formatted text is neither empty nor null are passed
				// back to uab with true.
				if (cell.GetValueKind2() != CellKind4.Text)
				{
					continue;
				}
				string text = cell.FormatText();
				if (!(text == ""))
				{
					if (text != null)
					{
						cell.uab(text, true);
					}
				}
			}
		}
	}

	public CellValue8[] CollectItems(bool A_0, int A_1, int A_2)
	{
		// A_1 is tested against the range's Left and Width, and A_2 against its Top and Height.
		int num = agqu().tcx().mee(agqu().tdb(), agox.lpx(), agox.lpx());
		Hashtable hashtable = new Hashtable();
		for (int num2 = 0; num2 < agqu().tbx().Count; num2++)
		{
			Formula3 formula = agqu().tbx().qpo(num2);
			if (formula.aaeb() == null)
			{
				continue;
			}
			CellRange3 range = formula.aaet();
			// First pass: an entry of tbx() is marked when its range on this sheet covers (A_1,
			// A_2), or when ProcessFrameTable reports a match for its aaeb() data. The marks are
			// passed to every later call.
			if (range != null && range.Sheet.lpx() == agox.lpx() && range.Left <= A_1 && range.Left + range.Width - 1 >= A_1 && range.Top <= A_2 && range.Top + range.Height - 1 >= A_2)
			{
				hashtable[num2] = true;
			}
			else if (MessageRouter.ProcessFrameTable(0, 0, formula.aaeb(), -1, -1, A_1, A_2, num, this, false, hashtable))
			{
				hashtable[num2] = true;
			}
		}
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < agqu().Count; i++)
		{
			CellGrid grid = agqu().tco(i).lnm();
			bool flag = grid == this;
			// Other grids are scanned only when A_0 is true. flag tells ProcessFrameTable whether
			// the grid is this one.
			if (!flag && !A_0)
			{
				continue;
			}
			for (int num3 = 0; num3 < grid.agpo().Count; num3++)
			{
				CellInfo4 block = grid.agpo().FetchBlock(num3);
				ArrayList arrayList2 = block.akcl();
				for (int num5 = 0; num5 < arrayList2.Count; num5++)
				{
					CellValue8 cell = (CellValue8)arrayList2[num5];
					if (!cell.HasFormula())
					{
						continue;
					}
					if (MessageRouter.ProcessFrameTable(cell.uac(), cell.Column(), cell.GetRawBytes(), -1, -1, A_1, A_2, num, grid, flag, hashtable))
					{
						arrayList.Add(cell);
					}
				}
			}
		}
		CellValue8[] array = new CellValue8[arrayList.Count];
		for (int j = 0; j < arrayList.Count; j++)
		{
			array[j] = (CellValue8)arrayList[j];
		}
		arrayList.Clear();
		return array;
	}

	private void ConnectNodes(CellStyle5 A_0, int A_1, int A_2)
	{
		// Each side with no border takes the facing border of the neighbour, if that border is
		// set. For example, a missing top border at (5,2) copies the bottom border of (4,2). Row
		// neighbours are skipped when agpq of that row is true.
		if (A_0.apbp() == null || A_0.apbq().aazn(BorderSide2.Top).bbbj() == 0)
		{
			if (!agpq(A_1 - 1))
			{
				CellValue8 above = agpy(A_1 - 1, A_2);
				if (above != null)
				{
					CellStyle5 aboveStyle = above.ube();
					if (aboveStyle.apbp() != null && aboveStyle.apbq().aazn(BorderSide2.Bottom).bbbj() != 0)
					{
						A_0.apbq().aazn(BorderSide2.Top).bbbk(aboveStyle.apbq().aazn(BorderSide2.Bottom).bbbj());
						A_0.apbq().aazn(BorderSide2.Top).bbbf.gzm(aboveStyle.apbq().aazn(BorderSide2.Bottom).bbbf);
					}
				}
			}
		}
		if (A_0.apbp() == null || A_0.apbq().aazn(BorderSide2.Bottom).bbbj() == 0)
		{
			if (!agpq(A_1 + 1))
			{
				CellValue8 below = agpy(A_1 + 1, A_2);
				if (below != null)
				{
					CellStyle5 belowStyle = below.ube();
					if (belowStyle.apbp() != null && belowStyle.apbq().aazn(BorderSide2.Top).bbbj() != 0)
					{
						A_0.apbq().aazn(BorderSide2.Bottom).bbbk(belowStyle.apbq().aazn(BorderSide2.Top).bbbj());
						A_0.apbq().aazn(BorderSide2.Bottom).bbbf.gzm(belowStyle.apbq().aazn(BorderSide2.Top).bbbf);
					}
				}
			}
		}
		if (A_0.apbp() == null || A_0.apbq().aazn(BorderSide2.Left).bbbj() == 0)
		{
			CellValue8 left = agpy(A_1, A_2 - 1);
			if (left != null)
			{
				CellStyle5 leftStyle = left.ube();
				if (leftStyle.apbp() != null && leftStyle.apbq().aazn(BorderSide2.Right).bbbj() != 0)
				{
					A_0.apbq().aazn(BorderSide2.Left).bbbk(leftStyle.apbq().aazn(BorderSide2.Right).bbbj());
					A_0.apbq().aazn(BorderSide2.Left).bbbf.gzm(leftStyle.apbq().aazn(BorderSide2.Right).bbbf);
				}
			}
		}
		if (A_0.apbp() == null || A_0.apbq().aazn(BorderSide2.Right).bbbj() == 0)
		{
			CellValue8 right = agpy(A_1, A_2 + 1);
			if (right != null)
			{
				CellStyle5 rightStyle = right.ube();
				if (rightStyle.apbp() != null && rightStyle.apbq().aazn(BorderSide2.Left).bbbj() != 0)
				{
					A_0.apbq().aazn(BorderSide2.Right).bbbk(rightStyle.apbq().aazn(BorderSide2.Left).bbbj());
					A_0.apbq().aazn(BorderSide2.Right).bbbf.gzm(rightStyle.apbq().aazn(BorderSide2.Left).bbbf);
				}
			}
		}
	}

	public CellStyle5 CreateNode(int A_0, int A_1)
	{
		int num = FindSlot(A_0, A_1);
		if (num == -1)
		{
			// When FindSlot returns -1, the style is built from slot 15 instead.
			num = 15;
		}
		CellStyle5 style = new CellStyle5(agqu());
		style.apbj(agqu(), num);
		ConnectNodes(style, A_0, A_1);
		return style;
	}

	internal int FindSlot(int A_0, int A_1)
	{
		// The cell is looked up, or created, before IndexOf2 turns it into the slot number.
		CellValue8 cell = agow.FindOrCreateCell(A_0, A_1, true, false, false);
		return IndexOf2(cell, A_0, A_1);
	}
}
