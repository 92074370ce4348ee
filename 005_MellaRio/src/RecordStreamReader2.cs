/*
 * Walks a byte buffer token by token: position indexes the current byte and end is the exclusive
 * limit of readable bytes. AdvanceRecord skips the current token by a width chosen from its
 * leading byte. The Is... properties classify that same byte without moving position.
 * ReadReference consumes reference tokens by the same widths AdvanceRecord uses, so callers can
 * mix stepping and parsing.
 */
using System;

internal abstract class RecordStreamReader2
{
	protected int position;
	protected int end;
	protected int marker;
	protected byte[] Buffer;

	protected RecordStreamReader2()
	{
	}

	public int Position
	{
		get
		{
			return this.position;
		}
		set
		{
			this.position = value;
		}
	}

	public int Marker
	{
		get
		{
			return this.marker;
		}
		set
		{
			this.marker = value;
		}
	}

	public bool HasRemaining
	{
		get
		{
			// Once position reaches end, further reads of Buffer at position are not meaningful,
			// so callers check this first.
			return this.position < this.end;
		}
	}

	public bool IsDelimiter
	{
		get
		{
			// Indexes Buffer at position directly, so it relies on HasRemaining being true.
			switch (this.Buffer[this.position])
			{
				case 36:
				case 44:
				case 58:
				case 60:
				case 68:
				case 76:
				case 90:
				case 92:
				case 100:
				case 108:
				case 122:
				case 124:
					return true;
				default:
					return false;
			}
		}
	}

	public bool IsTerminator
	{
		get
		{
			// Each value here is one above a value in IsDelimiter's set.
			switch (this.Buffer[this.position])
			{
				case 37:
				case 45:
				case 59:
				case 61:
				case 69:
				case 77:
				case 91:
				case 93:
				case 101:
				case 109:
				case 123:
				case 125:
					return true;
				default:
					return false;
			}
		}
	}

	public bool IsReferenceStart
	{
		get
		{
			// These six values are exactly the ones ReadReference accepts; any other byte makes it
			// return null.
			switch (this.Buffer[this.position])
			{
				case 35:
				case 57:
				case 67:
				case 89:
				case 99:
				case 121:
					return true;
				default:
					return false;
			}
		}
	}

	public abstract void Initialize(byte[] data, int start, int count);

	public abstract CellRange6 Evaluate(EvalContext3 context);

	public abstract Cell[][] GetCells();

	public abstract string DescribeRecord();

	/// <summary>
	/// Steps past one token and returns true. The width comes from the leading byte and, for 24 and
	/// 25, also from the byte after it.
	/// </summary>
	public virtual bool AdvanceRecord()
	{
		byte token = this.Buffer[this.position];
		switch (token)
		{
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 22:
				this.position++;
				return true;
			case 24:
				// A following 25 selects the 14-byte form; any other byte gives 6.
				if (this.Buffer[this.position + 1] == 25)
				{
					this.position += 14;
				}
				else
				{
					this.position += 6;
				}
				return true;
			case 25:
				if (this.Buffer[this.position + 1] == 4)
				{
					// The 16-bit count at offset 2 sizes a tail of two bytes per item after a
					// 6-byte head: a count of 3 advances 12.
					int count = BitConverter.ToUInt16(this.Buffer, this.position + 2);
					this.position += count * 2 + 6;
				}
				else
				{
					this.position += 4;
				}
				return true;
			case 28:
			case 29:
				this.position += 2;
				return true;
			case 30:
			case 33:
			case 41:
			case 46:
			case 47:
			case 65:
			case 73:
			case 78:
			case 79:
			case 97:
			case 105:
			case 110:
			case 111:
				this.position += 3;
				return true;
			case 34:
			case 66:
			case 98:
				this.position += 4;
				return true;
			case 35:
			case 67:
			case 99:
				this.position += 5;
				return true;
			case 31:
				this.position += 9;
				return true;
			case 38:
			case 39:
			case 40:
			case 57:
			case 70:
			case 71:
			case 72:
			case 89:
			case 102:
			case 103:
			case 104:
			case 121:
				this.position += 7;
				return true;
			default:
				// An unknown byte is reported, then position jumps to end so HasRemaining turns
				// false and scanning stops.
				Diagnostics2.aknb(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + this.Buffer[this.position]);
				this.position = this.end;
				return false;
		}
	}

	/// <summary>
	/// Parses a reference token and advances past it. For any other byte it returns null and leaves
	/// position unchanged.
	/// </summary>
	public ParsedReference ReadReference(Workbook3 workbook)
	{
		byte token = this.Buffer[this.position];
		switch (token)
		{
			case 35:
			case 67:
			case 99:
			{
				// The stored index is one-based, so a stored 1 resolves to entry 0.
				int nameIndex = BitConverter.ToUInt16(this.Buffer, this.position + 1) - 1;
				AreaReference area = workbook.afnh().tbi().qoz(nameIndex);
				this.position += 5;
				return new ParsedReference(area, -1);
			}
			case 57:
			case 89:
			case 121:
			{
				int sheetReference = BitConverter.ToUInt16(this.Buffer, this.position + 1);
				int nameIndex = BitConverter.ToUInt16(this.Buffer, this.position + 3) - 1;
				this.position += 7;
				SheetContext3 context = workbook.afnh();
				int sheetIndex = context.tci().mdq(sheetReference);
				SheetEntry sheet = null;
				// A sheet is used only when it is in range and aoin is false. Otherwise the name
				// is looked up in the workbook-level table, still tagged with sheetReference.
				if (context.tdb() != null && sheetIndex < context.tdb().Count)
				{
					sheet = context.tdb().ajxj(sheetIndex);
					if (sheet.aoin())
					{
						sheet = null;
					}
				}
				if (sheet != null)
				{
					CellFormat6 name = (CellFormat6)sheet.aoii()[nameIndex];
					return new ParsedReference(name, sheetReference);
				}
				AreaReference globalArea = context.tbi().qoz(nameIndex);
				return new ParsedReference(globalArea, sheetReference);
			}
			default:
				return null;
		}
	}
}
