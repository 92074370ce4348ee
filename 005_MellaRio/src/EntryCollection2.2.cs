/*
 * Keeps a list of CellAddress entries, each a triple of ushort fields jup, juq and jur, where jup
 * groups entries and juq and jur behave as the two ends of a range. Most methods loop over the
 * whole list for one jup value, then search it, append to it, or shift or remap range ends in
 * place on the stored objects. A value of -1 passed to the lookups is stored as 65535.
 */
using System.Collections;

#region EXPORTED CLASS EntryCollection2

internal partial class EntryCollection2 : CollectionBase
{
	/// <summary>
	/// Moves every entry whose jup equals key to the front and keeps their relative order, along
	/// with that of the other entries. For example, jup values [A,B,A] with key A: index 2 is moved
	/// to slot 1, giving [A,A,B].
	/// </summary>
	internal void MoveKeyToFront( int key )
	{
		int insertAt = 0;
		for( int index = 0; index < Count; index++ )
		{
			CellAddress entry = (CellAddress) InnerList[index];
			if( entry.jup != key )
				continue;
			if( index > insertAt )
			{
				InnerList.RemoveAt( index );
				InnerList.Insert( insertAt, entry );
			}
			insertAt++;
		}
	}

	/// <summary>
	/// Flattens each entry into three boxed values in jup, juq, jur order, so values grows by three
	/// times Count.
	/// </summary>
	internal void AppendAllValues( ArrayList values )
	{
		for( int index = 0; index < Count; index++ )
		{
			CellAddress entry = (CellAddress) InnerList[index];
			values.Add( (object) entry.jup );
			values.Add( (object) entry.juq );
			values.Add( (object) entry.jur );
		}
	}

	public CellAddress this[ int index ]
	{
		get
		{
			// Any index at or past Count returns null; a negative index is passed to InnerList,
			// which throws.
			if( index >= InnerList.Count )
			{
				return null;
			}

			return (CellAddress) InnerList[index];
		}
	}

	internal void ReplaceAllFrom( EntryCollection2 source )
	{
		InnerList.Clear();
		// Each entry is copied because other methods change juq and jur on the stored objects, and
		// sharing them would change source too.
		for( int index = 0; index < source.Count; index++ )
		{
			CellAddress original = source[index];
			CellAddress copy = new CellAddress( original.jup, original.juq, original.jur );
			InnerList.Add( copy );
		}
	}

	internal int FindOrAddEntry( ushort first, ushort second, ushort third )
	{
		for( int index = 0; index < Count; index++ )
		{
			CellAddress entry = (CellAddress) InnerList[index];
			if( entry.jup == first && entry.juq == second && entry.jur == third )
				return index;
		}
		CellAddress added = new CellAddress( first, second, third );
		InnerList.Add( added );

		return InnerList.Count - 1;
	}

	internal int AddEntry( ushort first, ushort second, ushort third )
	{
		CellAddress added = new CellAddress( first, second, third );
		InnerList.Add( added );

		return Count - 1;
	}

	/// <summary>
	/// Example with row 5: (k,7,9) becomes (k,6,8); (k,3,6) contains row, so both ends become
	/// 65535; (k,3,4) is left as it is.
	/// </summary>
	internal void ShiftEntryRangeDown( ushort row, int key )
	{
		for( int index = 0; index < Count; index++ )
		{
			CellAddress entry = (CellAddress) InnerList[index];
			if( entry.jup != key )
				continue;
			if( row < entry.juq )
			{
				// Ends equal to 65534 or 65535 are never decremented.
				if( row < entry.jur && entry.juq < 65534 && entry.jur < 65534 )
				{
					entry.juq--;
					entry.jur--;
				}
			}
			else if( row <= entry.jur )
			{
				entry.juq = 65535;
				entry.jur = 65535;
			}
		}
	}

	internal void ExtendEntryRange( int key, int start, int end )
	{
		for( int index = 0; index < Count; index++ )
		{
			CellAddress entry = (CellAddress) InnerList[index];
			if( entry.jup != key )
				continue;
			// Ends in the half-open range [start,end) move up by one. With start 2 and end 5,
			// (k,2,4) becomes (k,3,5); the new (key,start,start) entry is then appended.
			if( entry.juq < end && entry.juq >= start )
				entry.juq++;
			if( entry.jur < end && entry.jur >= start )
				entry.jur++;
		}
		CellAddress added = new CellAddress( (ushort) key, (ushort) start, (ushort) start );
		InnerList.Add( added );
	}

	internal void AdjustEntryBounds( int key, int from, int to )
	{
		for( int index = 0; index < Count; index++ )
		{
			CellAddress entry = (CellAddress) InnerList[index];
			if( entry.jup != key )
				continue;
			// Example with from 3 and to 6 on (k,3,8): from matches juq but not jur, and to is
			// below jur, so the result is (k,6,8). With from 2 and to 5 on (k,4,8), the from < juq
			// branch gives (k,3,8).
			if( from == entry.juq )
			{
				if( from == entry.jur )
				{
					entry.juq = (ushort) to;
					entry.jur = (ushort) to;
				}
				else if( to < entry.jur )
				{
					entry.juq = (ushort) to;
				}
				else
				{
					entry.jur--;
				}
			}
			else if( from < entry.juq )
			{
				if( to >= entry.juq )
				{
					entry.juq--;
					if( to >= entry.jur )
						entry.jur--;
				}
			}
			else if( from < entry.jur )
			{
				if( to >= entry.jur )
					entry.jur--;
				else if( to <= entry.juq )
					entry.juq++;
			}
			else if( from == entry.jur )
			{
				if( to > entry.juq )
					entry.jur = (ushort) to;
				else
					entry.juq++;
			}
			else
			{
				if( to <= entry.jur )
				{
					entry.jur++;
					if( to <= entry.juq )
						entry.juq++;
				}
			}
		}
	}

	internal int FindOrAddEntry( int first, int second, int third )
	{
		for( int index = 0; index < Count; index++ )
		{
			CellAddress entry = (CellAddress) InnerList[index];
			if( entry.jup == first && entry.juq == second && entry.jur == third )
				return index;
		}
		// In the default unchecked context these casts keep only the low 16 bits, so 65536 becomes
		// 0.
		CellAddress added = new CellAddress( (ushort) first, (ushort) second, (ushort) third );
		InnerList.Add( added );

		return Count - 1;
	}

	internal int FindOrAddPair( bool addIfMissing, int key, int value )
	{
		int found = FindFirstIndex( key, value );
		// When value is -1, FindFirstIndex has already appended a (key,65535,65535) entry if none
		// existed, so this only appends for other values.
		if( !addIfMissing || found != -1 )
			return found;
		CellAddress added = new CellAddress( (ushort) key, (ushort) value, (ushort) value );
		InnerList.Add( added );
		return Count - 1;
	}

	internal int FindFirstIndex( int key, int value )
	{
		if( value == -1 )
			value = 65535;
		for( int index = 0; index < Count; index++ )
		{
			CellAddress entry = (CellAddress) InnerList[index];
			if( entry.jup == key && entry.juq == value && entry.jur == value )
				return index;
		}
		// Only the 65535 value is appended when missing; any other miss returns -1.
		if( value != 65535 )
			return -1;
		CellAddress added = new CellAddress( (ushort) key, (ushort) value, (ushort) value );
		InnerList.Add( added );
		return Count - 1;
	}

	internal int[] FindAllIndices( int key, int value )
	{
		if( value == -1 )
			value = 65535;
		ArrayList matches = new ArrayList();
		for( int index = 0; index < Count; index++ )
		{
			CellAddress entry = (CellAddress) InnerList[index];
			if( entry.jup == key && entry.juq == value && entry.jur == value )
				matches.Add( index );
		}
		if( matches.Count != 0 )
		{
			int[] result = new int[matches.Count];
			for( int i = 0; i < result.Length; i++ )
				result[i] = (int) matches[i];
			return result;
		}
		if( value != 65535 )
			return new int[] { -1 };
		CellAddress added = new CellAddress( (ushort) key, (ushort) value, (ushort) value );
		int[] single = new int[1];
		// ArrayList.Add returns the new index, which is the only element returned.
		single[0] = InnerList.Add( added );
		return single;
	}

	internal int IndexOfEntry( int first, int second, int third )
	{
		for( int index = 0; index < Count; index++ )
		{
			CellAddress entry = (CellAddress) InnerList[index];
			if( entry.jup == first && entry.juq == second && entry.jur == third )
				return index;
		}
		return -1;
	}

	internal int FindOrAddEntry( int first, int second, int third, bool addIfMissing )
	{
		for( int index = 0; index < Count; index++ )
		{
			CellAddress entry = (CellAddress) InnerList[index];
			if( entry.jup == first && entry.juq == second && entry.jur == third )
				return index;
		}
		if( !addIfMissing )
			return -1;
		return AddEntry( (ushort) first, (ushort) second, (ushort) third );
	}

	internal int GetFirstValueAt( int index )
	{
		return this[index].jup;
	}

	internal int GetSecondValueAt( int index )
	{
		return this[index].juq;
	}

	internal void ApplyValueMap( int key, Hashtable map )
	{
		for( int index = 0; index < Count; index++ )
		{
			CellAddress entry = (CellAddress) InnerList[index];
			if( entry.jup != key )
				continue;
			int first = entry.juq;
			int last = entry.jur;
			// Both lookups use the original ends read above. An end with no map entry stays
			// unchanged, and mapped values must be boxed ints or the cast throws.
			if( map[ (object) first ] != null )
				entry.juq = (ushort) (int) map[ (object) first ];
			if( map[ (object) last ] != null )
				entry.jur = (ushort) (int) map[ (object) last ];
		}
	}

	internal int FindSecondValueByKey( RowCollection rows, int index )
	{
		CellAddress entry = this[index];
		// Returns juq only when jup equals rows.ssc() and the entry spans a single value (juq
		// equals jur); otherwise it returns -1.
		if( rows.ssc() != entry.jup )
			return -1;
		if( entry.juq != entry.jur )
			return -1;
		return entry.juq;
	}
}

#endregion
