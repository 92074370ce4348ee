/*
 * Builds the payload of a record with type code 48 for a defined name. The payload holds a 4-byte
 * value from kqp, a flags byte, a category byte, a suffix byte and then the full name text.
 */
using System;

internal class KeyHeaderEncoder : TaggedPayload {
		#region Construction
		internal KeyHeaderEncoder() 
		{
			typeCode = 48;
		}
		#endregion

		#region methods
		internal void WriteKeyHeader( DefinedName2 property )
		{
            string categName = null;
  			int categ = 0;
			int flags = 0;
			int suffix = 0;

            string rangeName = property.kqo;
			// Twelve fixed bytes plus two per character of the name; the text is written from
			// offset 8.
			payload = new byte[12 + rangeName.Length * 2]; 

			int pos = rangeName.LastIndexOf('_');
                      
            // Example: "Sales_3" gives pos 5 and the tail "3". If that tail passes bbjk and has no
            // '.', suffix becomes 3 and "Sales" is used for the category lookup. An underscore in
            // first place is not treated as a separator.
            if ( pos != -1 && pos != 0 )
			{
                categName = rangeName.Substring( pos + 1 );
				if ( NameValidator2.bbjk( categName ) == true && categName.IndexOf( '.' ) == -1 )
				{
					suffix = int.Parse( categName );
					rangeName = rangeName.Substring( 0, pos );
				}
			}

			categ = Checksum.bblf( rangeName );

            Array.Copy( BitConverter.GetBytes( property.kqp ), 0, payload, 0, 4 );

			flags = 0;

			if ( categ != -1 )
				flags |= 1;

			// Bit 0 is set only when a category was found; byte 5 always stays zero.
			payload[ 4 ] = (byte)flags;

			if ( categ != -1 )
				payload[ 6 ] = (byte)categ;

			// Only the low byte of suffix is kept, so 300 becomes 44.
			payload[ 7 ] = (byte)suffix;

			int offset = 8;
			// Writes the unstripped kqo, so the suffix stays in the stored text even when it was
			// split off above.
			PacketSerializer.WriteString( payload, ref offset, property.kqo );
		}
		#endregion
    }
