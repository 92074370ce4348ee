using System.Collections;

/// <summary>
/// Keeps the most recent operations, up to a maximum count.
/// </summary>
internal class CappedStack
{
	/// <summary>
	/// Operation list.
	/// </summary>
	private ArrayList _list;

	/// <summary>
	/// Maximum number of kept operations; 300 until SetCapacity changes it.
	/// </summary>
	private int _maxCount = 300;

	/// <summary>
	/// Initializes new instance of CappedStack.
	/// </summary>
	internal CappedStack()
	{
		// Only the initial capacity of the list; it does not cap the count.
		_list = new ArrayList( _maxCount );
	}

	/// <summary>
	/// Adds an operation to the undo stack.
	/// </summary>
	/// <param name="op">Operation.</param>
	internal void Push( SheetActionBase op )
	{
		// Trimming runs before the insert, so right after a push the list can hold one entry more
		// than the limit.
		this.TrimToLimit();

		// Index 0 is always the most recent operation; Pop and Peek read from there.
		this._list.Insert( 0, op );
	}

	/// <summary>
	/// Removes the most recent operation from the undo stack and returns it.
	/// </summary>
	/// <returns>Undo operation.</returns>
	internal SheetActionBase Pop()
	{
		// An empty stack gives null rather than throwing.
		if (_list.Count > 0)
		{
			SheetActionBase op = (SheetActionBase)_list[0];
			this._list.RemoveAt( 0 );
			return op;
		}
		return null;
	}

	/// <summary>
	/// Returns the most recent operation from the undo stack without removing it.
	/// </summary>
	/// <returns>Undo operation.</returns>
	internal SheetActionBase Peek()
	{
		if (this._list.Count > 0)
		{
			SheetActionBase op = (SheetActionBase)this._list[0];
			return op;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Clear the undo manager.
	/// </summary>
	internal void Clear()
	{
		this._list.Clear();
	}


	/// <summary>
	/// Gets count of operations in undo stack.
	/// </summary>
	internal int Count()
	{
		return this._list.Count;
	}

	/// <summary>
	/// Gets maximum count of operations in undo stack.
	/// </summary>
	internal int Capacity()
	{
		return _maxCount;
	}

	/// <summary>
	/// Sets maximum count of operations in undo stack.
	/// </summary>
	internal void SetCapacity( int value )
	{
		// Negative values are ignored and the old limit is kept; zero is accepted.
		if (value < 0)
		{
			return;
		}
		this._maxCount = value;
	}

	/// <summary>
	/// Remove operations that don't fit limit.
	/// </summary>
	private void TrimToLimit()
	{
		int _maxCount = this._maxCount;
		int _count = this._list.Count;
		if (_count <= _maxCount)
		{
			return;
		}
		// Number of oldest entries past the limit, e.g. 305 entries with limit 300 drops the 5 at
		// indexes 300 to 304.
		int _idx = _count - _maxCount;
		this._list.RemoveRange(_maxCount, _idx);
	}

	/// <summary>
	/// Removes operations from the undo manager.
	/// </summary>
	/// <param name="worksheet">Worksheet.</param>
	/// <param name="startRow">Start row.</param>
	/// <param name="endRow">End row.</param>
	internal void RemoveCellsIn
	(
		Worksheet2 worksheet,
		int startRow,
		int endRow
	)
	{   
		SheetActionBase lActionBase;
		int _usCount;

		// Matches are collected first and removed afterwards, so the list is not changed while it
		// is being indexed.
		ArrayList _listToRemove = new ArrayList();

		_usCount = this._list.Count;

		//Select actions to be removed
		for (int i = 0; i < _usCount; i++)
		{
			lActionBase = (SheetActionBase)(this._list[i]);
			if (lActionBase.AffectsCell(worksheet, startRow, endRow))
			{
				_listToRemove.Add(lActionBase);
			}
		}

		//Remove the selected actions 
		_usCount = _listToRemove.Count;
		for (int lIndex = 0; lIndex < _usCount; lIndex++)
		{
			object obj = (_listToRemove[lIndex]);
			// Removes the first occurrence of this action, found by object equality.
			this._list.Remove(obj);
		}
	}
}
