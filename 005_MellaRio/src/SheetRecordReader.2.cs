/*
 * Reads a binary record stream in which each record starts with a 16-bit ID and is either parsed
 * or skipped by its 16-bit length, and turns collected cell values into gap-filled value lists
 * stored on cells or borders. The methods share reader state: recordStream's position, agms (the
 * last ID read), and recordData, which LoadChunk or LoadChunkAt fill before any offset is read
 * from it. ReadSheetRecords follows nesting depth through begin and end records, while
 * ReadRecordBlock and ProcessRecordSequence consume runs of related IDs and rewind two bytes so
 * the caller re-reads the first ID that is not theirs.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

internal partial class SheetRecordReader
{
	#region Methods
	private void CollectCellRecords( ArrayList[] rgCellLists, byte targetKind )
	{
		CellValue7 cellValue = null;
		int prevIndex = 0;

		for( int i = 0; i < rgCellLists.Length; i++ ) {
			if( rgCellLists[i] == null || rgCellLists[i].Count == 0 ) {
				continue;
			}

			CellEntry2 entry = ( CellEntry2 )agnd[i];
			BinaryStream stream = FormulaFactory.CreateStream( styleTable, builder );
			CellType cellType = CellType.Number;
			prevIndex = 0;
			// After sorting, missing indices are padded. Indices 1, 2, 5 give [v1, v2, 0, 0, v5]:
			// prevIndex goes 0→1→2, then the while loop adds two fillers before v5. A repeated
			// index adds both values with no filler.
			rgCellLists[i].Sort( new CellValueComparer() );
			ArrayList values = new ArrayList();

			// A single non-empty, non-numeric value makes the whole list String, so gaps are
			// padded with "" instead of 0d.
			for( int j = 0; j < rgCellLists[i].Count; j++ ) {
				cellValue = ( CellValue7 )rgCellLists[i][j];
				if( !cellValue.IsEmpty && !cellValue.IsNumeric ) {
					cellType = CellType.String;
					break;
				}
			}

			for( int j = 0; j < rgCellLists[i].Count; j++ ) {
				cellValue = ( CellValue7 )rgCellLists[i][j];
				while( prevIndex < cellValue.Index - 1 ) {
					if( cellType != CellType.String ) {
						values.Add( 0d );
					} else {
						values.Add( "" );
					}
					prevIndex++;
				}
				values.Add( cellValue.Value );
				prevIndex = cellValue.Index;
			}

			stream.Write( values );
			stream.Write( cellType );

			// Existing data gets the values appended through Write; otherwise the new stream is
			// attached. Other Kind values, or targetKind outside 1–3, leave the built stream
			// unattached.
			if( entry.Kind == 0 ) {
				RangeCell cell = ( RangeCell )entry.Target;
				switch( targetKind ) {
					case 1:
						if( cell.GetFormula() != null ) {
							cell.GetFormula().Write( values );
						} else {
							cell.SetFormula( stream );
						}
						break;
					case 2:
						if( cell.GetCommentValue() != null ) {
							cell.GetCommentValue().Write( values );
						} else {
							cell.SetComment( stream );
						}
						break;
					case 3:
						if( cell.GetErrorMessageValue() != null ) {
							cell.GetErrorMessageValue().Write( values );
						} else {
							cell.SetValue( stream );
						}
						break;
				}
			} else if( entry.Kind == 2 ) {
				BorderStyle7 border = ( BorderStyle7 )entry.Target;
				if( !entry.IsSecondary ) {
					if( border.GetFirstData() != null ) {
						border.GetFirstData().Write( values );
					} else {
						border.SetFirstData( stream );
					}
				} else {
					if( border.GetSecondData() != null ) {
						border.GetSecondData().Write( values );
					} else {
						border.SetSecondData( stream );
					}
				}
			}
		}
	}

	private double ReadDoubleCell( out ushort param1, out ushort param2 )
	{
		// Layout: two ushorts at offsets 0 and 2, then the double at offset 6; bytes 4–5 are not
		// read, so at least 14 bytes are needed.
		LoadChunk();
		param1 = BitConverter.ToUInt16( recordData, 0 );
		param2 = BitConverter.ToUInt16( recordData, 2 );
		return BitConverter.ToDouble( recordData, 6 );
	}

	private string ReadTextCell( out ushort param1, out ushort param2 )
	{
		LoadChunk();
		param1 = BitConverter.ToUInt16( recordData, 0 );
		param2 = BitConverter.ToUInt16( recordData, 2 );
		// The byte at offset 6 selects the branch; the two ushorts are read the same way as in
		// ReadDoubleCell.
		byte errorCode = recordData[ 6 ];
		switch( errorCode ) {
			case 0:
				return "";
			case 7:
				return "";
			case 15:
				return "";
			case 23:
				return "";
			case 29:
				return "";
			case 36:
				return "";
			case 42:
				return "";
			default:
				return "";
		}
	}

	private string ReadUnicodeText( out ushort param1, out ushort param2 )
	{
		LoadChunk();
		param1 = BitConverter.ToUInt16( recordData, 0 );
		param2 = BitConverter.ToUInt16( recordData, 2 );
		int cchName = BitConverter.ToUInt16( recordData, 6 );
		if( cchName == 0 ) {
			return "";
		}
		// A nonzero flag byte at offset 8 means two bytes per character, so cchName 3 reads bytes
		// 9–14 as UTF-16; otherwise cchName bytes are read as ASCII.
		if( recordData[ 8 ] != 0 ) {
			return Encoding.Unicode.GetString( recordData, 9, 2 * cchName );
		}
		return Encoding.ASCII.GetString( recordData, 9, cchName );
	}

	private void ReadSheetRecords()
	{
		agmo.SetLoading( true );
		ApplyOptionFlags();
		int depth = 0;
		DrawingPart drawing = agmo.GetDrawingPart();
		BinaryRecord record = new BinaryRecord( styleTable, agmo );

		// The loop ends only when an end record brings depth back to 0; IDs 10 and 574 abort with
		// an IOException, and any unknown ID is skipped by its length.
		while( true ) {
			agms = recordStream.ReadUInt16( recordBuffer );
			ushort recordID = agms;
			switch( recordID ) {
				case 10:
				case 574:
					throw new IOException( "" );
				case 4133:
					ParseRecord( record, false );
					break;
				case 4146:
					ReadFrame( record );
					break;
				case 4147:
					depth++;
					WriteRecordTrailer();
					break;
				case 4148:
					WriteRecordFooter();
					depth--;
					if( depth == 0 ) {
						record.Attach( drawing );
						return;
					}
					break;
				default:
					recordLength = recordStream.ReadUInt16( recordBuffer );
					recordStream.Skip( recordLength );
					break;
			}
		}
	}

	private void ApplyOptionFlags()
	{
		LoadChunk();
		// The low four bits of the first byte map to the four flags: 0x05 sets manual series
		// allocation and not-size-with-window, and clears the other two.
		agmo.GetDrawingPart().SetManualSeriesAllocation( ( recordData[0] & 1 ) != 0 );
		agmo.GetDrawingPart().SetPlotVisibleOnly( ( recordData[0] & 2 ) != 0 );
		agmo.GetDrawingPart().SetNotSizeWithWindow( ( recordData[0] & 4 ) != 0 );
		agmo.GetDrawingPart().SetManualPlotArea( ( recordData[0] & 8 ) != 0 );
	}

	private void ReadRecordBlock()
	{
		// The record whose ID the caller already read into agms is stored first, followed by each
		// following record with ID 2129, 2132 or 2133.
		LoadChunkAt( agms );
		ArrayList blocks = new ArrayList();
		agmo.ExtraRecords = blocks;
		blocks.Add( recordData );

		while( true ) {
			agms = recordStream.ReadUInt16( recordBuffer );
			switch( agms ) {
				case 2129:
				case 2132:
				case 2133:
					LoadChunkAt( agms );
					blocks.Add( recordData );
					break;
				default:
					// Rewinds over the unmatched ID so the caller reads it next.
					recordStream.Skip( -2 );
					return;
			}
		}
	}

	private void ProcessRecordSequence()
	{
		// Rewinds over the ID the caller just read so the loop handles it too.
		recordStream.Skip( -2 );
		int wrapperLength = 0;

		while( true ) {
			agms = recordStream.ReadUInt16( recordBuffer );
			ushort recordID = agms;
			switch( recordID ) {
				case 2129:
					wrapperLength = recordStream.ReadUInt16( recordBuffer );
					recordStream.Skip( 4 );
					agms = recordStream.ReadUInt16( recordBuffer );
					ushort innerID = agms;
					if( innerID == 10 || innerID == 574 ) {
						throw new IOException( "" );
					}
					if( innerID == 4192 ) {
						AppendRecord( agna );
					} else {
						// Four bytes were skipped and two read as the inner ID, so 6 is subtracted
						// from the wrapper length.
						recordStream.Skip( wrapperLength - 6 );
					}
					break;
				case 2130:
				case 2131:
				case 2132:
				case 2133:
					recordLength = recordStream.ReadUInt16( recordBuffer );
					recordStream.Skip( recordLength );
					break;
				default:
					recordStream.Skip( -2 );
					return;
			}
		}
	}

	private void AppendRecord( ArrayList list )
	{
		// Five consecutive ushorts at offsets 0–8 fill the entry, which is then appended to the
		// given list.
		LoadChunk();
		NameEntry entry = new NameEntry( agmo, 0, false );
		entry.Width = BitConverter.ToUInt16( recordData, 0 );
		entry.Height = BitConverter.ToUInt16( recordData, 2 );
		entry.FontHeight = BitConverter.ToUInt16( recordData, 4 );
		entry.Scale = BitConverter.ToUInt16( recordData, 6 );
		entry.FontIndex = BitConverter.ToUInt16( recordData, 8 );
		list.Add( entry );
	}

	private int ReadRecordCount()
	{
		LoadChunk();
		int count = BitConverter.ToUInt16( recordData, 0 );
		// 65535 is treated as a count of zero.
		if( count == 65535 ) {
			count = 0;
		}
		return count;
	}
	#endregion
}
