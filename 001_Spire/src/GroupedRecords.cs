/*
 * Wraps a record of kind 61759 and groups its child records, read through dyb(), into GroupEntry
 * triples: a CellRecord followed by an optional ColumnRecord and an optional ValueRecord2. Items
 * builds this list on its first call and then caches it, so children changed afterwards are not
 * reflected.
 */
using System.Collections.Generic;

internal class GroupedRecords : RecordBase2 {

	internal const int Code = 61759;

	
	public GroupedRecords() {
		
		dxk().ᜀ( Code );
		ᜄ( 15 );
		
	}
	
	internal GroupedRecords( object owner, int recordType, int instance, int length, byte[] data ) : base( owner,recordType,instance,length,data ) {
		
		ᜄ( 15 );
		
	}
	
	private List<GroupEntry> items;
	public List<GroupEntry> Items() {
		if( items==null) {
			
			items = BuildItems();
			
		}
		return items;
	}
	
	internal override int GetKind() {
		
		return Code;
		
	}
	
	private List<GroupEntry> BuildItems() {
		
		List<GroupEntry> entries = new List<GroupEntry>();
		int index = 0;
		// Example: the children Cell, Column (ᜠ 0), Value (ᜠ 1), Cell give two entries, and the
		// second has a null column and value. A child that is not a CellRecord at the start of a
		// group ends the scan.
		while( index<dyb().Count ) {
			
			CellRecord cell = dyb()[index] as CellRecord;
			if( cell==null ) {
				
				break;
				
			}
			index++;
			ColumnRecord column = null;
			if( index<dyb().Count ) {
				
				column = dyb()[index] as ColumnRecord;
				if( column!=null && column.ᜠ()==0 ) {
					
					index++;
					
				}
				
			}
			ValueRecord2 value = null;
			if( index<dyb().Count ) {
				
				value = dyb()[index] as ValueRecord2;
				if( value!=null && value.ᜠ()==1 ) {
					
					index++;
					
				}
				
			}
			entries.Add( new GroupEntry( cell,column,value ) );
			
		}
		return entries;
		
	}

}
