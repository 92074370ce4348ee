/*
 * Fills a 16-byte buffer from a table. Two 16-bit range fields go at offsets 0 and 2, two range
 * bytes at 4 and 5, and table.ᜄ() at 6. From offset 8 come 16-bit values chosen by two tests, and
 * unused bytes stay zero.
 */
using System;

internal class TableRecord : bz
{
	internal TableRecord( sprὼ table ) : base()
	{
		const short tableRecordId = 0x236;
		ᜁ( tableRecordId );
		ere = new byte [ 16 ];
		ᜂ( 16 );
		aqb range = table.hyr;
		System.Array.Copy( BitConverter.GetBytes( (UInt16)range.nxq ), 0, ere, 0, 2 );
		System.Array.Copy( BitConverter.GetBytes( (UInt16)range.ᜁ ), 0, ere, 2, 2 );
		ere[ 4 ] = (byte)range.ᜂ;
		ere[ 5 ] = (byte)range.ᜃ;
		ere[ 6 ] = table.ᜄ();
		// If ᜂ() holds, all four values go to offsets 8 through 14. Otherwise ᜃ() picks hys and
		// hyt, or else hyu and hyv take offsets 8 and 10. The UInt16 casts keep only the low 16
		// bits, so 70000 is stored as 4464.
		if( table.ᜂ() )
		{
			System.Array.Copy( BitConverter.GetBytes( (UInt16)table.hys ), 0, ere, 8, 2 );
			System.Array.Copy( BitConverter.GetBytes( (UInt16)table.hyt ), 0, ere, 10, 2 );
			System.Array.Copy( BitConverter.GetBytes( (UInt16)table.hyu ), 0, ere, 12, 2 );
			System.Array.Copy( BitConverter.GetBytes( (UInt16)table.hyv ), 0, ere, 14, 2 );
		}
		else if( table.ᜃ() )
		{
			System.Array.Copy( BitConverter.GetBytes( (UInt16)table.hys ), 0, ere, 8, 2 );
			System.Array.Copy( BitConverter.GetBytes( (UInt16)table.hyt ), 0, ere, 10, 2 );
		}
		else
		{
			System.Array.Copy( BitConverter.GetBytes( (UInt16)table.hyu ), 0, ere, 8, 2 );
			System.Array.Copy( BitConverter.GetBytes( (UInt16)table.hyv ), 0, ere, 10, 2 );
		}
	}
}
