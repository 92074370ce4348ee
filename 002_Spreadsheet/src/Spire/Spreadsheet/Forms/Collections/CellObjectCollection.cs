/*
 * Keeps the objects placed in a worksheet's cells in a Hashtable, keyed by one uint that
 * CellKey.Pack builds from the row and column. Lookups by index or by reference string go through
 * FindCell. Removals go through RemoveAt, which invalidates the owner's Parent when an entry is
 * dropped. Row and column operations first collect the affected objects, then change the table,
 * because a Hashtable cannot be modified while its keys are enumerated. Each object's own Row and
 * Column must match its key, since moves and removals rebuild keys from them.
 */
using System;
using System.Collections;

namespace Spire.Spreadsheet.Forms.Collections
{
	/// <summary>
	/// Represents a collection of objects in a worksheet's cells.
	/// </summary>
	public class CellObjectCollection
	{
		#region Instance variables

		/// <summary>
		/// Packed row/column key mapped to CellObjectBase; at most one object per cell.
		/// </summary>
		internal Hashtable cells = new Hashtable();

		/// <summary>
		/// Worksheet whose Parent is invalidated after a removal.
		/// </summary>
		internal Worksheet2 owner;

		internal Hashtable Entries { get { return cells; } }

		#endregion

		#region Instance indexer

		/// <summary>
		/// Get the object by its reference.
		/// </summary>
		public CellObjectBase this[int row, int col]
		{
			get
			{
				return (this.FindCell(row, col));
			}
		}

		/// <summary>
		/// Get the object by its name.
		/// </summary>
		public CellObjectBase this[string name]
		{
			get
			{
				int row, col;
				// The parsed row and column go to FindCell, so a negative result gives null.
				CellReferenceConverter.ParseCellReference(name, out row, out col);
				return (this.FindCell(row, col));
			}
		}

		#endregion

		#region Instance constructor

		internal CellObjectCollection(Worksheet2 owner)
		{
			this.owner = owner;
		}

		#endregion

		#region Instance methods

		internal CellObjectBase FindCell(int row, int col)
		{
			// Rejects negative indexes before packing, so they never reach CellKey.Pack.
			if (row < 0 || col < 0)
			{
				return (null);
			}

			uint key = CellKey.Pack(row, col);
			if (this.cells.Contains(key) == true)
			{
				return ((CellObjectBase)this.cells[key]);
			}
			return (null);
		}

		/// <summary>
		/// Remove a object out of the collection by its reference.
		/// </summary>
		public virtual void RemoveAt(int row, int col)
		{
			uint key = CellKey.Pack(row, col);
			if (this.cells.Contains(key) == true)
			{
				this.cells.Remove(key);
				// Only runs when something was removed, so removing an empty cell causes no
				// redraw.
				this.owner.Parent.Invalidate();
			}
		}

		/// <summary>
		/// Remove a object out of the collection by its name.
		/// </summary>
		public void Remove(string name)
		{
			int row, col;
			CellReferenceConverter.ParseCellReference(name, out row, out col);
			this.RemoveAt(row, col);
		}

		#endregion

		#region Operating

		internal void RemoveRow(int row)
		{
			ArrayList removeObjs;

			removeObjs = new ArrayList();
			foreach (uint k in this.cells.Keys)
			{
				if (CellKey.UnpackRow(k) == row)
				{
					// Collected first and removed afterwards; RemoveAt uses the object's Row and
					// Column, not k.
					removeObjs.Add(this.cells[k]);
				}
			}

			foreach (CellObjectBase o in removeObjs)
			{
				// Each removal calls RemoveAt separately, so the owner's Parent is invalidated
				// once per object.
				this.RemoveAt(o.Row, o.Column);
			}
		}

		internal void RemoveColumn(int col)
		{
			ArrayList removeObjs;

			removeObjs = new ArrayList();
			foreach (uint k in this.cells.Keys)
			{
				if (CellKey.UnpackColumn(k) == col)
				{
					removeObjs.Add(this.cells[k]);
				}
			}

			foreach (CellObjectBase o in removeObjs)
			{
				this.RemoveAt(o.Row, o.Column);
			}
		}

		internal void ShiftRowsDown(int row, int col)
		{
			ArrayList movedObjs;
			uint key;

			#region Column following objects

			// A negative row selects the column shift; if both arguments are negative, both shifts
			// run.
			if (row < 0)
			{
				movedObjs = new ArrayList();
				foreach (uint k in this.cells.Keys)
				{
					// Objects at column col or to its right move; e.g. with col 2, columns 2 and 5
					// become 3 and 6.
					if (CellKey.UnpackColumn(k) < col)
					{
						continue;
					}
					movedObjs.Add(this.cells[k]);
				}

				// Every old key is removed before any new one is added, so Hashtable.Add never
				// meets a key that is still waiting to move.
				foreach (CellObjectBase o in movedObjs)
				{
					key = CellKey.Pack(o.Row, o.Column);
					this.cells.Remove(key);
				}

				foreach (CellObjectBase o in movedObjs)
				{
					o.Column += 1;
					key = CellKey.Pack(o.Row, o.Column);
					this.cells.Add(key, o);
				}
			}

			#endregion
			#region Row following objects

			if (col < 0)
			{
				movedObjs = new ArrayList();
				foreach (uint k in this.cells.Keys)
				{
					if (CellKey.UnpackRow(k) < row)
					{
						continue;
					}
					movedObjs.Add(this.cells[k]);
				}

				foreach (CellObjectBase o in movedObjs)
				{
					key = CellKey.Pack(o.Row, o.Column);
					this.cells.Remove(key);
				}

				foreach (CellObjectBase o in movedObjs)
				{
					o.Row += 1;
					key = CellKey.Pack(o.Row, o.Column);
					this.cells.Add(key, o);
				}
			}

			#endregion
		}

		internal void ShiftRowsUp(int row, int col)
		{
			ArrayList movedObjs;
			uint key;

			#region Column following objects

			if (row < 0)
			{
				movedObjs = new ArrayList();
				foreach (uint k in this.cells.Keys)
				{
					// Unlike ShiftRowsDown, the object at col itself stays; e.g. with col 3,
					// column 5 becomes 4 and column 3 is unchanged.
					if (CellKey.UnpackColumn(k) <= col)
					{
						continue;
					}
					movedObjs.Add(this.cells[k]);
				}

				foreach (CellObjectBase o in movedObjs)
				{
					key = CellKey.Pack(o.Row, o.Column);
					this.cells.Remove(key);
				}

				foreach (CellObjectBase o in movedObjs)
				{
					o.Column -= 1;
					key = CellKey.Pack(o.Row, o.Column);
					this.cells.Add(key, o);
				}
			}

			#endregion
			#region Row following objects

			if (col < 0)
			{
				movedObjs = new ArrayList();
				foreach (uint k in this.cells.Keys)
				{
					// Only rows strictly below row move up by one; the object at row keeps its
					// place.
					if (CellKey.UnpackRow(k) <= row)
					{
						continue;
					}
					movedObjs.Add(this.cells[k]);
				}

				foreach (CellObjectBase o in movedObjs)
				{
					key = CellKey.Pack(o.Row, o.Column);
					this.cells.Remove(key);
				}

				foreach (CellObjectBase o in movedObjs)
				{
					o.Row -= 1;
					key = CellKey.Pack(o.Row, o.Column);
					this.cells.Add(key, o);
				}
			}

			#endregion
		}

		internal void SwapCells(int beforeRow,
			int beforeCol, int newRow, int newCol)
		{
			CellObjectBase beforeObj, newObj;
			uint key;

			beforeObj = this.FindCell(beforeRow, beforeCol);
			newObj = this.FindCell(newRow, newCol);

			if (beforeObj != null)
			{
				// Clones are taken before RemoveAt drops the originals from the table; the clones
				// are the objects stored again.
				beforeObj = beforeObj.Clone();
			}

			if (newObj != null)
			{
				newObj = newObj.Clone();
			}

			// Both cells are cleared before the clones are added, so each target key is free for
			// Add.
			this.RemoveAt(beforeRow, beforeCol);
			this.RemoveAt(newRow, newCol);

			// If only one cell held an object, it moves and the other cell stays empty.
			if (beforeObj != null)
			{
				beforeObj.Row = newRow;
				beforeObj.Column = newCol;
				key = CellKey.Pack(newRow, newCol);
				this.cells.Add(key, beforeObj);
			}

			if (newObj != null)
			{
				newObj.Row = beforeRow;
				newObj.Column = beforeCol;
				key = CellKey.Pack(beforeRow, beforeCol);
				this.cells.Add(key, newObj);
			}
		}

		#endregion
	
		/// <summary>
		/// Returns the same table as Entries.
		/// </summary>
		internal Hashtable Items { get { return cells; } }
}
}
