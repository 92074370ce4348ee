/*
 * Keeps a set of cells as packed CellKey values in an ArrayList, so add, remove and membership
 * checks each scan the list linearly.
 */
using System;
using System.Collections.Generic;
using System.Collections;

class CellSet
{
    private ArrayList keys = new ArrayList();

    internal void Add(int row, int column)
    {
        uint key = CellKey.Pack(row, column);

        // Duplicates are ignored, so each packed key appears at most once and Count equals the
        // number of distinct cells.
        if (keys.Contains(key))
            return;

        keys.Add(key);
    }

    internal void Remove(int row, int column)
    {
        uint key = CellKey.Pack(row, column);
        // Removing a cell that is not in the set leaves the list unchanged.
        keys.Remove(key);
    }

    internal bool IsEmpty()
    {
        if (keys.Count == 0)
            return true;

        return false;
    }

    internal int Count()
    {
        return keys.Count;
    }

    internal bool Contains(int row, int column)
    {
        uint key = CellKey.Pack(row, column);
        return keys.Contains(key);
    }
}
