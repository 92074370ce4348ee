/*
 * Builds the content bytes of a record with code 176 from a SheetTables instance, once, at
 * construction. The constructor stores the tables and calls BuildBuffer. BuildBuffer sizes the
 * buffer as 44 fixed bytes plus the bbix results for two strings. It then writes 16-bit fields
 * taken from the workbook context and the tables' collections, and ends with the two strings.
 * WriteEntry packs one CellRange4 into the first 8 bytes.
 */
using System;

internal class PageSerializer : RecordBase
{
	#region Class Data
	#region Private
	private SheetTables m_sheets;
	#endregion
	#endregion

	#region Class Implementation
	#region Internal
	/// <summary>
	/// Constructors
	/// </summary>
	internal PageSerializer( SheetTables sheets )
	{
		fxp( ( short )176 );
		m_sheets = sheets;
		// BuildBuffer reads everything through m_sheets, so it has to run after the field is set.
		BuildBuffer();
	}

	#region WriteEntry
	internal int WriteEntry( byte [] dest , int ptr , CellRange4 data )
	{
		Array.Copy(BitConverter.GetBytes((UInt16)data.FirstColumn), 0, dest, ptr, 2);
		Array.Copy(BitConverter.GetBytes((UInt16)data.aedg), 0, dest, ptr + 2, 2);
		Array.Copy(BitConverter.GetBytes((UInt16)data.FirstRow), 0, dest, ptr + 4, 2);
		// aedi values above 255 are clamped, so 300 is written as 255.
		if ( data.aedi <= 255 )
		{
			Array.Copy(BitConverter.GetBytes((UInt16)data.aedi), 0, dest, ptr + 6, 2);
		}
		else
		{
			Array.Copy(BitConverter.GetBytes((UInt16)255), 0, dest, ptr + 6, 2);
		}
		// Always 8 bytes. BuildBuffer ignores this value and advances its own pointer by 0x8.
		return 8;
	}
	#endregion

	#region BuildBuffer
	internal void BuildBuffer( )
	{
		//  1) Calculate length
		int DataLen = TextHelper2.bbix( m_sheets.lul );
		DataLen += TextHelper2.bbix( m_sheets.lum );
		// The 44 fixed bytes are 8+6+4+4+2+8+4+2+2+2+2, matching the field groups written below.
		fxl( ( short )( 44 + DataLen ) );
		//  2) Initialize Buffer for record content
		fxh = new byte[ ( int )fxk() ];
		//  3) Create Packed data
		int ptr = 0;
		WorkbookContext context = m_sheets.luf;
		//  4) Update Buffer
		WriteEntry( fxh , ptr , context.gbp() );
		ptr += 0x8;
		//  5) Writes-down Record content
		CellRange4 range = context.gbm();
		// The stored row is one past aedg, so an aedg of 4 writes 5.
		int dataRow = range.aedg + 1;
		Array.Copy( BitConverter.GetBytes( ( UInt16 )context.fyp ), 0, fxh, ptr, 2 );
		Array.Copy( BitConverter.GetBytes( ( UInt16 )dataRow ), 0, fxh, ptr + 2, 2 );
		Array.Copy( BitConverter.GetBytes( ( UInt16 )range.FirstRow ), 0, fxh, ptr + 4, 2 );
		ptr += 6;
		// When fyf is null, these two bytes keep the zero they got when the array was created.
		if ( context.fyf != null )
		{
			Array.Copy( BitConverter.GetBytes( ( short )context.fyf.amdv() ), 0, fxh, ptr, 2 );
		}
		Array.Copy( BitConverter.GetBytes( ( short )0 ), 0, fxh, ptr + 2, 2 );
		ptr += 4;
		// With fewer than two entries in luh, the pair is 1 followed by the 65535 marker.
		if ( m_sheets.luh.aqsf() < 2 )
		{
			Array.Copy( BitConverter.GetBytes( ( short )1 ), 0, fxh, ptr, 2 );
			Array.Copy( BitConverter.GetBytes( ( UInt16 )65535 ), 0, fxh, ptr + 2, 2 );
		}
		else
		{
			BlockNode node = context.gbh();
			int index = node.qmx();
			LayoutMode mode = node.qls;
			switch ( mode )
			{
				case LayoutMode.Row:
					Array.Copy( BitConverter.GetBytes( ( short )1 ), 0, fxh, ptr, 2 );
					// The last index in the row collection is turned into the 65535 marker. For
					// any mode other than Row or Column, the kind field stays zero.
					if ( index == context.gbe().aqsf() - 1 )
						index = -1;
					break;
				case LayoutMode.Column:
					Array.Copy( BitConverter.GetBytes( ( short )2 ), 0, fxh, ptr, 2 );
					if ( index == context.gbd().aqsf() - 1 )
						index = -1;
					break;
			}
			if ( index != -1 )
				Array.Copy( BitConverter.GetBytes( ( UInt16 )index ), 0, fxh, ptr + 2, 2 );
			else
				Array.Copy( BitConverter.GetBytes( ( UInt16 )65535 ), 0, fxh, ptr + 2, 2 );
		}
		ptr += 4;
		int count = m_sheets.lug.aqsf();
		Array.Copy( BitConverter.GetBytes( ( short )count ), 0, fxh, ptr, 2 );
		ptr = ptr + 2;
		// The next four counts go to ptr through ptr+6, and ptr is advanced by 8 only after all of
		// them.
		count = m_sheets.lui.aqsf();
		Array.Copy( BitConverter.GetBytes( ( short )count ), 0, fxh, ptr, 2 );
		count = m_sheets.luj.aqsf();
		Array.Copy( BitConverter.GetBytes( ( short )count ), 0, fxh, ptr + 2, 2 );
		count = m_sheets.luk.aqsf();
		Array.Copy( BitConverter.GetBytes( ( short )count ), 0, fxh, ptr + 4, 2 );
		count = m_sheets.luh.aqsf();
		Array.Copy( BitConverter.GetBytes( ( short )count ), 0, fxh, ptr + 6, 2 );
		ptr += 8;
		int[] sizes = new int[2];
		sizes[0] = context.gbk();
		sizes[1] = context.gbl();
		// A zero size is written as 1.
		if ( sizes[0] == 0 )
			sizes[0] = 1;
		if ( sizes[1] == 0 )
			sizes[1] = 1;
		Array.Copy( BitConverter.GetBytes( ( short )sizes[0] ), 0, fxh, ptr, 2 );
		Array.Copy( BitConverter.GetBytes( ( short )sizes[1] ), 0, fxh, ptr + 2, 2 );
		ptr += 4;
		Array.Copy( BitConverter.GetBytes( m_sheets.lun ), 0, fxh, ptr , 2);
		ptr = ptr + 2;
		Array.Copy( BitConverter.GetBytes( m_sheets.luo ), 0, fxh, ptr, 2);
		ptr = ptr + 2;
		// These are the Length values, not the bbix results that were used for sizing.
		short Datos = ( short )m_sheets.lul.Length;
		Array.Copy( BitConverter.GetBytes( Datos), 0, fxh, ptr, 2);
		ptr = ptr + 2;
		Datos = ( short )m_sheets.lum.Length;
		Array.Copy( BitConverter.GetBytes( Datos), 0, fxh, ptr, 2);
		ptr = ptr + 2;

		// alfe returns the number of bytes it wrote, which moves ptr on to the second string.
		ptr += StringEncoder.alfe( fxh, ptr, m_sheets.lul );
		ptr += StringEncoder.alfe( fxh, ptr, m_sheets.lum );
	}
	#endregion
	#endregion
	#endregion
} // class PageSerializer
