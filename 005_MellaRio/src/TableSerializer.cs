/*
 * Serializes records with type code 19. WriteStringHeader writes only a name. WriteTable writes a
 * name, a pair count and one pair per 4-byte entry of the cache buffer. Each pair's second value
 * is replaced by its position in the view's field list, found by FindFieldIndex.
 */
using System;

internal class TableSerializer : TaggedPayload 
	{
		#region Construction
		internal TableSerializer()
		{
			typeCode = 19;
		}
		#endregion
		#region Methods
		internal void WriteStringHeader( string tableName )
		{
			int offset;
            // Byte 0 is left as zero here, while WriteTable sets it to 1.
            payload = new byte[5 + tableName.Length * 2];
			offset = 1;
            PacketSerializer.WriteString( payload, ref offset, tableName);
		}
        internal void WriteTable( ChartObject pivotCache, EvaluationContext pivotView )
        {
            byte[] buf = pivotCache.aonp();
            int len = buf.Length;

            // Each 4-byte input entry becomes 4 output bytes, so the buffer length plus the name,
            // the count and 5 fixed bytes fills the array exactly.
            payload = new byte[5 + pivotCache.akdo.Length * 2 + 4 + len];
            payload[0] = 1;
            int offset = 1;
            PacketSerializer.WriteString( payload, ref offset, pivotCache.akdo );

            // The count is the number of 4-byte entries: a 12-byte buffer gives 3.
            Array.Copy( BitConverter.GetBytes( buf.Length / 4), 0, payload, offset, 4 );
            offset += 4;

            for ( int position = 0; position < len; position += 4 )
            {
                int fieldIndex = ValueFormatter.angb( buf, position );
                int fieldsPosition = ValueFormatter.angb( buf, position + 2 );
                // A position with no matching field gives -1; its low two bytes, FF FF, are what
                // gets written.
                int dataFieldDisplayed = FindFieldIndex( fieldsPosition, pivotView.afnx() );
                Array.Copy( BitConverter.GetBytes( fieldIndex ), 0, payload, offset, 2 );
                offset += 2;
                Array.Copy( BitConverter.GetBytes( dataFieldDisplayed ), 0, payload, offset, 2 );
                offset += 2;
            }
        }

        /// <summary>
        /// A linear search that returns the index of the first field whose xpr() equals
        /// fieldsPosition, or -1 when none does or the list is empty.
        /// </summary>
        private int FindFieldIndex( int fieldsPosition, SheetContext3 pivotFields )
        {
            CellData3 pivotField;
            for ( int indexAt = 0; indexAt < pivotFields.tbm().Count; ++indexAt )
            {
                pivotField = (CellData3)pivotFields.tbm()[indexAt];
                if ( fieldsPosition == pivotField.xpr() )
                    return indexAt;
            }
            return -1;
        }
		#endregion
	}
