/*
 * Keeps an ordered list of BorderInfo entries, filled by copying another collection or by
 * appending, with each add returning the new entry's index.
 */
using System;
using System.Collections;


internal class CellEntryCollection : System.Collections.CollectionBase {
	
	internal CellEntryCollection(){
	}
	
	internal void CopyFrom(CellEntryCollection source){
		for( int num1 = 0; num1 < source.Count; num1++ )
		{
			BorderInfo entry = new BorderInfo();
			// Each entry is a new BorderInfo filled from the source entry, so the two collections
			// hold separate objects.
			entry.CopyFrom( source[ num1 ] );
			InnerList.Add( entry );
		}
	}
	
	public BorderInfo this[int index]{
		get {
			if (index < InnerList.Count)
			{
				return (BorderInfo)InnerList[index];
			}
			throw new System.ArgumentException("" + index);
		}
	}
	
	public int AddEntry(PaletteIndex paletteIndex, int value){
		InnerList.Add( new BorderInfo(paletteIndex, value) );
		// Adding to an empty collection returns 0.
		return Count - 1;
	}
	
	public int AddEntry(BorderInfo entry){
		InnerList.Add( entry );
		return Count - 1;
	}
}
