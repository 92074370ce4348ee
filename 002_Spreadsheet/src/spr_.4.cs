/*
 * Keeps a set of cell positions as packed uint keys in an ArrayList, repacking row and column for
 * every lookup.
 */
using System;
using System.Collections;

internal class sprḃ
{
	internal void Add(int row, int column)
	{
		uint key = sprḄ.Pack(row, column);
		// The membership check keeps each key once, so one Remove clears a position.
		if (!this.cells.Contains(key))
		{
			this.cells.Add(key);
		}
	}
	internal void Remove(int row, int column)
	{
		uint key = sprḄ.Pack(row, column);
		this.cells.Remove(key);
	}
	internal bool IsEmpty()
	{
		return this.cells.Count == 0;
	}
	internal int Count()
	{
		return this.cells.Count;
	}
	internal bool Contains(int row, int column)
	{
		uint key = sprḄ.Pack(row, column);
		return this.cells.Contains(key);
	}
	private ArrayList cells = new ArrayList();
}
