/*
 * Reads a stream of tagged records into a PathValue document. ReadRecords loops reading a record
 * id with _reader.upj and sends known ids to handlers. It skips any other record by reading a size
 * with upk and passing it to upm, and it stops at id 588. The defined-name and entry handlers run
 * their own nested loops until their closing id (587 or 364), then call upm(1L) before returning.
 * Every payload comes from _recordsReader.ReadByteArray into the shared _record field, so
 * ReadRecords must run first to set _reader and _styles for the handlers.
 */
using System;
using System.Collections;

internal partial class SheetRecordReader2
{
	#region Fields

	private PathValue _document;
	private RecordStream3 _reader;
	private PackageLoader _recordsReader;
	
	/// <summary>
	/// Most recent record id; the outer loop and the nested loops all overwrite it.
	/// </summary>
	private int _next;
	private int _size;

	/// <summary>
	/// Overwritten by every handler, so a payload is only valid until the next read.
	/// </summary>
	private byte[] _record;
	private Hashtable _styles;
	
	#endregion 

	#region .ctor

	internal SheetRecordReader2(PackageLoader recordsReader, PathValue document)
	{
		_recordsReader = recordsReader;
		_document = document;
	}

	#endregion

	#region Parsing

	internal void ReadRecords(RecordStream3 reader, Hashtable styles)
	{
		_reader = reader; 
		
		_styles = styles;
		
		for (;;)
		{
			_next = _reader.upj();

			switch (_next)
			{
				case 359:
					ReadSegments();
					break;
				case 360:
					ReadPathValue();
					break;
				case 363:
					ReadEntries();
					break;
				case 577:
					ReadDefinedName();
					break;
				case 588:
					return;
				default:
					// Unrecognised records are skipped whole, so new record ids do not break
					// parsing.
					_size = _reader.upk();
					_reader.upm(_size);
					break;
			}
		}
	}

	private void ReadDefinedName()
	{
		_record = _recordsReader.ReadByteArray(_reader);

		DefinedName definedName = new DefinedName(_document);

		definedName.axty(PacketSerializer.ReadPrefixedString(_record, 0));

		_document.Entries().Add(definedName);

		for (;;)
		{
			_next = _reader.upj();

			switch (_next)
			{
				case 585:
					{
						_record = _recordsReader.ReadByteArray(_reader);

						// Only payloads longer than 4 bytes replace the value set from the
						// header's prefixed string; shorter ones leave it as it was.
						if (_record.Length > 4)
						{
							int length = _record.Length;

							definedName.axty(new byte[length]);

							Array.Copy(_record, 0, definedName.axuf(), 0, length);
						}
					}
					break;
				case 586:
					{
						_record = _recordsReader.ReadByteArray(_reader);

						// Needs at least 6 bytes: a UInt16 at offset 0 followed by an Int32 at
						// offset 2, otherwise BitConverter throws.
						definedName.axty(BitConverter.ToUInt16(_record, 0));

						definedName.axua(BitConverter.ToInt32(_record, 2));
					}
					break;
				case 587:
					_reader.upm(1L);
					return;
				default:
					_size = _reader.upk();
					_reader.upm(_size);
					break;
			}
		}
	}

	private void ReadEntries()
	{
		_record = _recordsReader.ReadByteArray(_reader);

		// Layout is a 4-byte node index, then a flag byte whose bit 0 marks the node hidden.
		int nodeIndex = BitConverter.ToInt32(_record, 0);

		bool hidden = (_record[4] & 1) != 0;

		EntryCollection2 entries = _document.EnsureNode(nodeIndex);

		if (hidden)
		{
			entries.Root().ayph(PartKind.Hidden, "");
		}

		// Value records attach to the row chosen by the most recent 366 record, which replaces
		// this variable each time.
		ValueRow row = null;

		for (;;)
		{
			_next = _reader.upj();

			switch (_next)
			{
				case 364:
					_reader.upm(1L);
					return;
				case 366:
					{
						_record = _recordsReader.ReadByteArray(_reader);

						int entryIndex = BitConverter.ToInt32(_record, 0);

						row = entries.GetOrAddEntry(entryIndex);
					}
					break;
				case 367:
					ReadEmptyValue(row);
					break;
				case 368:
					ReadNumberValue(row);
					break;
				case 369:
					ReadBooleanValue(row);
					break;
				case 370:
					ReadErrorValue(row);
					break;
				case 371:
					ReadStringValue(row);
					break;
				default:
					_size = _reader.upk();
					_reader.upm(_size);
					break;
			}
		}
	}

	private void ReadSegments()
	{
		_record = _recordsReader.ReadByteArray(_reader);

		int count = BitConverter.ToInt32(_record, 0);

		int offset = 4;

		// Rejects negative counts and counts above the bytes after the header; for example, a
		// 10-byte record allows at most 6 strings.
		if (count < 0 || count > _record.Length - offset)
		{
			throw new FormatException();
		}

		string[] segments = new string[count];

		for (int i = 0; i < count; i++)
		{
			segments[i] = PacketSerializer.ReadString(_record, ref offset);
		}

		_document.Segments(segments);
	}

	private void ReadPathValue()
	{
		_record = _recordsReader.ReadByteArray(_reader);

		// Byte 0 selects the kind below and byte 1 is not read, so the strings start at offset 2.
		int offset = 2;

		string first = PacketSerializer.ReadString(_record, ref offset);

		string second = PacketSerializer.ReadString(_record, ref offset);

		// An unknown kind returns after reading both strings and leaves the document unchanged.
		switch (_record[0])
		{
			case 1:
				_document.Kind(ReferenceKind3.External);
				_document.SetValueWithPrefix(second, first);
				return;
			case 0:
				_document.Kind(ReferenceKind3.Local);
				// Local and cell kinds replace the first string with the absa field of its _styles
				// entry before storing it.
				first = ((CellInfo3)_styles[first]).absa;
				_document.Primary(PathValue.EncodePath(first, EntryFlags.None));
				return;
			case 2:
				_document.Kind(ReferenceKind3.ExternalCell);
				first = ((CellInfo3)_styles[first]).absa;
				_document.SetValueWithPrefix(second, first);
				return;
			default:
				return;
		}
	}

	#endregion

	#region Helper Methods

	private void ReadEmptyValue(ValueRow row)
	{
		_record = _recordsReader.ReadByteArray(_reader);

		// Every value record starts with a 4-byte column index, and its typed value, if any,
		// follows at offset 4.
		int column = BitConverter.ToInt32(_record, 0);

		row.tsb(column, null);
	}

	private void ReadNumberValue(ValueRow row)
	{
		_record = _recordsReader.ReadByteArray(_reader);

		int column = BitConverter.ToInt32(_record, 0);

		double value = BitConverter.ToDouble(_record, 4);

		row.tsb(column, value);
	}

	private void ReadBooleanValue(ValueRow row)
	{
		_record = _recordsReader.ReadByteArray(_reader);

		int column = BitConverter.ToInt32(_record, 0);

		// Only a byte of exactly 1 gives true; any other value, including 2, gives false.
		bool value = _record[4] == 1;

		row.tsb(column, value);
	}

	private void ReadErrorValue(ValueRow row)
	{
		_record = _recordsReader.ReadByteArray(_reader);

		int column = BitConverter.ToInt32(_record, 0);

		byte code = _record[4];

		ErrorValue value = ToValueKind(code);

		row.tsb(column, value);
	}

	private void ReadStringValue(ValueRow row)
	{
		_record = _recordsReader.ReadByteArray(_reader);

		int column = BitConverter.ToInt32(_record, 0);

		string value = PacketSerializer.ReadPrefixedString(_record, 4);

		row.tsb(column, value);
	}

	internal static ErrorValue ToValueKind(byte code)
	{
		switch (code)
		{
			case 0:
				return ErrorValue.Null;
			case 7:
				return ErrorValue.Div0;
			case 15:
				return ErrorValue.Value;
			case 23:
				return ErrorValue.Ref;
			case 29:
				return ErrorValue.Name;
			case 36:
				return ErrorValue.Num;
			case 42:
				return ErrorValue.NA;
			default:
				// Any code not listed above, such as 1, maps to GettingData.
				return ErrorValue.GettingData;
		}
	}

	#endregion
}
