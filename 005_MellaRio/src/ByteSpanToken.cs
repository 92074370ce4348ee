/*
 * Wraps a slice of a shared byte array as an extended formula token whose first byte is its token
 * code and whose second byte is a subtype. Resolve turns lead byte 24 with subtype 7 into a
 * one-column range built from a 16-bit row field and a column byte; any other subtype gives a
 * not-available error. AppendTo reads the same layout to write text, and IsSameAs compares two
 * tokens by length and then byte by byte.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// A formula token backed by a span of raw bytes.
/// </summary>
internal class ByteSpanToken : ReferenceBase
{
	#region Fields

	/// <summary>
	/// The array is stored by reference, not copied; offset and length mark this token's bytes
	/// inside it.
	/// </summary>
	private byte[] _data;
	private int _offset;
	private int _length;

	#endregion

	#region Ctor

	public ByteSpanToken(byte[] data, int offset, int length)
	{
		_data = data;
		_offset = offset;
		_length = length;
	}

	#endregion

	#region Properties

	public byte[] Data
	{
		get { return _data; }
	}

	public int Offset
	{
		get { return _offset; }
	}

	public override TokenKind TokenType
	{
		get { return TokenKind.Extended; }
	}

	public override object Value
	{
		get { return null; }
	}

	public override byte TokenCode
	{
		get { return _data[_offset]; }
	}

	#endregion

	#region Methods

	public override ArrayElement Resolve(ParseContext context)
	{
		// Only a span whose lead byte is 24 resolves; any other lead byte gives null rather than
		// an error value.
		if (_data[_offset] != 24)
		{
			return null;
		}
		byte subType = _data[_offset + 1];
		if (subType == 7)
		{
			// For subtype 7 the 16-bit field at offset+2 gives the first row plus one and the byte
			// at offset+4 gives the column; a field of 9 makes the range start at row 10 and end
			// at row 65535.
			int row = BitConverter.ToUInt16(_data, _offset + 2) + 1;
			int column = _data[_offset + 4] & 255;
			return new SheetReferenceFormatter(new CellCursor((CellAddress)null, row, column, 65535, column));
		}
		return new ErrorValues(ErrorCode.NotAvailable);
	}

	public override void AppendTo(StringBuilder builder, ParseContext context)
	{
		if (_data[_offset] != 24)
		{
			return;
		}
		byte subType = _data[_offset + 1];
		if (subType == 7)
		{
			Cell2 cell = context.gny.kui().afbi(BitConverter.ToUInt16(_data, _offset + 2), _data[_offset + 4] & 255);
			if (cell != null)
			{
				object value = cell.tdd();
				// Only a string value from the looked-up cell is written; any other outcome falls
				// through to the fallback text at the end.
				if (value is string)
				{
					builder.Append((string)value);
					return;
				}
			}
		}
		else if (subType == 29 && context != null && context.gnv == RecordFlags.Xlsb)
		{
			int nameIndex = BitConverter.ToInt32(_data, _offset + 2);
			if (context.gnz is spr2518)
			{
				((spr2518)context.gnz).aiqg(builder, nameIndex, context.gov());
				return;
			}
			if (context.gnz is Anchor)
			{
				((Anchor)context.gnz).akmg(builder, nameIndex);
				return;
			}
		}
		builder.Append(RecordTableEnumerator.b("", 3));
	}

	public override bool IsSameAs(ArrayElement other)
	{
		// The cast assumes any token that reports Extended is a ByteSpanToken; the same array and
		// offset return true without comparing bytes.
		if (other.TokenType != TokenKind.Extended)
		{
			return false;
		}
		ByteSpanToken token = (ByteSpanToken)other;
		if (_length != token._length)
		{
			return false;
		}
		if (_data == token._data && _offset == token._offset)
		{
			return true;
		}
		for (int i = 0; i < _length; i++)
		{
			if (_data[_offset + i] != token._data[token._offset + i])
			{
				return false;
			}
		}
		return true;
	}

	#endregion
}
