/*
 * Event data for a cell value change. It carries the cell's row and column, a handled flag that
 * starts false, and two lists supplied by the creator.
 */
using System;

namespace Spire.Spreadsheet.Forms
{
	internal class ValueChangedEventArgs : System.EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the ValueChangedEventArgs class. 
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <param name="undoList"></param>
		/// <param name="redoList"></param>
		internal ValueChangedEventArgs(int row, int column, System.Collections.ArrayList undoList, System.Collections.ArrayList redoList)
		{
			_row = row;
			_column = column;
			_handled = false;

			// The lists are stored by reference, so any change a handler makes reaches the
			// creator's own list objects.
			_undoList = undoList;
			_redoList = redoList;
		}

		private int _row;
		private int _column;
		private bool _handled;
		
		private System.Collections.ArrayList _undoList;
		private System.Collections.ArrayList _redoList;

		public int GetRow()
		{
			return _row;
		}

		public int GetColumn()
		{
			return _column;
		}

		public bool IsHandled()
		{
			return _handled;
		}

		/// <summary>
		/// Stores the flag that IsHandled reports; this class does not act on it.
		/// </summary>
		public void SetHandled(bool handled)
		{
			_handled = handled;
		}

		/// <summary>
		/// Returns the list passed in as undoList.
		/// </summary>
		public System.Collections.ArrayList GetCells()
		{
			return _undoList;
		}

		/// <summary>
		/// Returns the list passed in as redoList.
		/// </summary>
		public System.Collections.ArrayList GetRanges()
		{
			return _redoList;
		}
	}
}
