/*
 * Keeps a fixed-size array of doubles in sorted order, so that once it is full it holds only the
 * best values seen. Add finds the slot for a value with a binary search, and Insert shifts the
 * later values right to make room. When the list is full, Insert drops the last value.
 */
using System;

partial class SortedDoubleList
{
    /// <summary>
    /// Set once by the constructor, and Values is never resized, so Count never goes above it.
    /// </summary>
    internal int Capacity;
    internal double[] Values;
    internal int Count;
    /// <summary>
    /// Sets the sort direction: true keeps Values descending and the largest values, false keeps
    /// them ascending and the smallest. Equal values are stored in both modes.
    /// </summary>
    internal bool AllowDuplicates;

public SortedDoubleList(int nInitialCapacity, bool bAllowDuplicates)
{
    Capacity = nInitialCapacity;
    AllowDuplicates = bAllowDuplicates;
    Values = new double[ nInitialCapacity ];
}

[System.Runtime.CompilerServices.IndexerName("Item")]
public double this[int Index]
{
  get
  {
    return Values[ Index ];
  }
}

public void Add(double fValue)
{
  int i, j, k;

  if ( Count == 0 )
  {
    Values[ 0 ] = fValue;
    Count = 1;
    return;
  }

  if ( AllowDuplicates == true )
  {
    // With one slot, the list just keeps the largest value seen so far.
    if ( Capacity == 1 )
    {
      if ( Values[ 0 ] < fValue )
      {
        Values[ 0 ] = fValue;
      }

      return;
    }

    if ( Values[ 0 ] <= fValue )
    {
      Insert( 0, fValue );
      return;
    }

    // A value that belongs at the tail is appended only while there is room; otherwise it is
    // dropped.
    if ( Values[ Count-1 ] >= fValue )
    {
      if ( Count != Capacity )
      {
        Values[ Count++ ] = fValue;
      }

      return;
    }

    if ( Count == 2 )
    {
      Insert( 1, fValue );
      return;
    }

    // Searches indices 1 to Count-2 only, because both ends were checked above.
    for ( i = 1, j = Count-2, k = 0 ; i <= j; )
    {
      k = ( i + j) / 2;

      if ( Values[ k ] == fValue )
      {
        Insert( k, fValue );
        return;
      }

      if ( Values[ k ] > fValue )
      {
        i = k + 1;
      }
      else
      {
        j = k - 1;
      }
    }

    if ( Values[ k ] > fValue )
    {
      k++;
    }

    Insert( k, fValue );

    return;
  }

  // With one slot, the list keeps the smallest value seen so far.
  if ( Capacity == 1 )
  {
    if ( Values[ 0 ] > fValue )
    {
      Values[ 0 ] = fValue;
    }

    return;
  }

  if ( Values[ 0 ] >= fValue )
  {
    Insert( 0, fValue );
    return;
  }

  if ( Values[ Count-1 ] <= fValue )
  {
    if ( Count != Capacity )
    {
      Values[ Count++ ] = fValue;
    }

    return;
  }

  if ( Count == 2 )
  {
    Insert( 1, fValue );
    return;
  }

  for ( i = 1, j = Count-2, k = 0 ; i <= j; )
  {
    k = ( i + j) / 2;

    if ( Values[ k ] == fValue )
    {
      Insert( k, fValue );
      return;
    }

    if ( Values[ k ] > fValue )
    {
      j = k - 1;
    }
    else
    {
      i = k + 1;
    }
  }

  // For example, full [1,3,5] plus 2: k ends at 1, Values[1]=3 is not less than 2, so Insert(1)
  // gives [1,2,3].
  if ( Values[ k ] < fValue )
  {
    k++;
  }

  Insert( k, fValue );
}

private void Insert( int Position, double fValue )
{
  if ( Count == Capacity )
  {
    // The list is full, so moving one fewer value overwrites the last one, which is lost.
    System.Array.Copy( Values, Position, Values, Position + 1, Count - Position - 1 );
  }
  else
  {
    System.Array.Copy( Values, Position, Values, Position + 1, Count - Position );
    Count++;
  }

  Values[ Position ] = fValue;
}

}
