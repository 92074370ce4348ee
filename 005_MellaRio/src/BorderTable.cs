/*
 * Holds border definitions in a fixed 2-by-4 grid, indexed first by VisibilityMode and then by
 * AccessFlags2, so those enum values must stay within 0–1 and 0–3. Tables are filled slot by slot
 * with SetCell, combined with MergeFrom and flattened by ToArray.
 */
using System;

internal class BorderTable
{
	internal BorderTable()
	{
		this.cells = new BorderDefinition[2][];
		for (int i = 0; i < 2; i++)
		{
			this.cells[i] = new BorderDefinition[4];
		}
	}

	/// <summary>
	/// The rows are cloned, but Array.Clone is shallow, so the copy shares the same
	/// BorderDefinition objects.
	/// </summary>
	internal BorderTable Copy()
	{
		BorderTable copy = new BorderTable();
		for (int i = 0; i < this.cells.Length; i++)
		{
			copy.cells[i] = (BorderDefinition[])this.cells[i].Clone();
		}
		return copy;
	}

	internal void MergeFrom(BorderTable other)
	{
		for (int i = 0; i < 2; i++)
		{
			BorderDefinition[] array = other.cells[i];
			for (int j = 0; j < 4; j++)
			{
				BorderDefinition incoming = array[j];
				if (incoming != null)
				{
					BorderDefinition existing = this.cells[i][j];
					// A slot is filled only when it is null, or when it holds an empty border and
					// the incoming one is not empty; an existing non-empty border always wins.
					if (existing == null || (existing.IsEmpty() && !incoming.IsEmpty()))
					{
						this.cells[i][j] = incoming;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the live row, so writes to it change this table.
	/// </summary>
	internal BorderDefinition[] GetSide(VisibilityMode mode)
	{
		return this.cells[(int)mode];
	}

	internal BorderDefinition[] ToArray()
	{
		// Group 0 fills indices 0–3 and group 1 fills indices 4–7.
		BorderDefinition[] array = new BorderDefinition[8];
		BorderDefinition[] array2 = this.cells[0];
		BorderDefinition[] array3 = this.cells[1];
		if (array2 != null)
		{
			Array.Copy(array2, 0, array, 0, 4);
		}
		if (array3 != null)
		{
			Array.Copy(array3, 0, array, 4, 4);
		}
		return array;
	}

	internal BorderDefinition GetCell(VisibilityMode mode, AccessFlags2 flags)
	{
		return this.cells[(int)mode][(int)flags];
	}

	internal void SetCell(BorderDefinition border)
	{
		this.cells[(int)border.GetVisibilityMode()][(int)border.GetAccessFlags()] = border;
	}

	private readonly BorderDefinition[][] cells;

	private const int GroupCount = 2;

	private const int CellsPerGroup = 4;
}
