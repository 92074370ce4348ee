/*
 * Carries the data for a click on a row or column header: the row and column indexes, a Handled
 * flag that handlers may set, and the previous and current item lists exactly as passed in.
 */
using System;

namespace Spire.Spreadsheet.Forms
{
	class HeaderClickEventArgs : EventArgs
	{
		int _Row;
		int _Column;
		bool _Handled;
		System.Collections.ArrayList _PreviousItems;
		System.Collections.ArrayList _CurrentItems;

		internal HeaderClickEventArgs(int rowIndex, int columnIndex,
			 System.Collections.ArrayList previousItems, System.Collections.ArrayList currentItems)
		{
			_Row = rowIndex;
			_Column = columnIndex;
			_Handled = false;
			_PreviousItems = previousItems;
			_CurrentItems = currentItems;
		}


		public int Row
		{
			get { return _Row; }
		}

		public int Column
		{
			get { return _Column; }
		}

		/// <summary>
		/// Starts false and is the only member a handler can change.
		/// </summary>
		public bool Handled
		{
			get { return _Handled; }
			set { _Handled = value; }
		}

		public System.Collections.ArrayList PreviousItems
		{
			get { return _PreviousItems; }
		}

		public System.Collections.ArrayList CurrentItems
		{
			get { return _CurrentItems; }
		}
	}
}
