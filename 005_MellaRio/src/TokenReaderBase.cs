/*
 * Holds the shared cursor state for formula token readers: the Data buffer, Offset through the
 * token stream up to EndOffset, and ExtraOffset through trailing data. Subclasses set the cursors
 * in Initialize and decode values. This class skips codes of fixed or self-described size,
 * resolves name tokens against a workbook, and classifies the token at Offset without moving it.
 */
using System;

internal abstract class TokenReaderBase
{
	/// <summary>
	/// Index of the current token's code byte; each successful skip or read moves it past the whole
	/// token.
	/// </summary>
	protected int Offset;

	protected int EndOffset;

	protected int ExtraOffset;

	protected byte[] Data;

	public abstract void Initialize(byte[] data, int start, int end);

	public abstract CellArea ReadReference(EvaluationContext context);

	public abstract IGridRange[][] ReadArrayValues();

	public abstract string ReadString();

	public abstract ErrorNode ReadValue(EvaluationContext context);

	/// <summary>
	/// Position and ExtraPosition let callers save and restore either cursor independently.
	/// </summary>
	public int Position
	{
		get
		{
			return Offset;
		}
		set
		{
			Offset = value;
		}
	}

	public int ExtraPosition
	{
		get
		{
			return ExtraOffset;
		}
		set
		{
			ExtraOffset = value;
		}
	}

	/// <summary>
	/// Becomes false once a skip or read reaches EndOffset, including after an unknown code.
	/// </summary>
	public bool HasMoreTokens
	{
		get
		{
			return Offset < EndOffset;
		}
	}

	public virtual bool SkipToken()
	{
		switch (Data[Offset])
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
			Offset++;
			break;
		case 24:
			// Code 24 is 14 bytes long when its next byte is 25 and 6 bytes otherwise.
			if (Data[Offset + 1] == 25)
			{
				Offset += 14;
			}
			else
			{
				Offset += 6;
			}
			break;
		case 25:
			// With a sub-code of 4, a 16-bit count at +2 is followed by two bytes per entry: a
			// count of 3 takes 6 + 6 = 12 bytes.
			if (Data[Offset + 1] == 4)
			{
				int count = global::System.BitConverter.ToUInt16(Data, Offset + 2);
				Offset += count * 2 + 6;
			}
			else
			{
				Offset += 4;
			}
			break;
		case 28:
		case 29:
			Offset += 2;
			break;
		case 30:
			Offset += 3;
			break;
		case 31:
			Offset += 9;
			break;
		case 57:
		case 89:
		case 121:
			Offset += 7;
			break;
		case 33:
		case 65:
		case 97:
			Offset += 3;
			break;
		case 34:
		case 66:
		case 98:
			Offset += 4;
			break;
		case 35:
		case 67:
		case 99:
			Offset += 5;
			break;
		case 38:
		case 39:
		case 40:
		case 70:
		case 71:
		case 72:
		case 102:
		case 103:
		case 104:
			Offset += 7;
			break;
		case 41:
		case 73:
		case 105:
			Offset += 3;
			break;
		default:
			// After an unknown code the remaining lengths cannot be worked out, so the walk jumps
			// to EndOffset and reports false.
			DiagnosticLog.smethod_3("Unknown token type encounted: " + Data[Offset]);
			Offset = EndOffset;
			return false;
		case 46:
		case 47:
		case 78:
		case 79:
		case 110:
		case 111:
			Offset += 3;
			break;
		}
		return true;
	}

	public ParsedReference ReadNameReference(Workbook2 workbook)
	{
		switch (Data[Offset])
		{
		case 35:
		case 67:
		case 99:
		{
			// The stored name index is one-based and is turned into a list index here.
			int nameIndex = global::System.BitConverter.ToUInt16(Data, Offset + 1) - 1;
			CellFormula2 item = workbook.Sheets().method_13().method_9(nameIndex);
			Offset += 5;
			return new ParsedReference(item, -1);
		}
		case 57:
		case 89:
		case 121:
		{
			int externIndex = global::System.BitConverter.ToUInt16(Data, Offset + 1);
			int nameIndex = global::System.BitConverter.ToUInt16(Data, Offset + 3) - 1;
			Offset += 7;
			Workbook3 book = workbook.Sheets();
			// The name comes from an external book only when the mapped index falls inside the
			// method_88 list and that entry's method_15 is false. Otherwise the workbook's own
			// list is used.
			int bookIndex = book.method_45().method_15(externIndex);
			Cell3 externalBook = null;
			if (book.method_88() != null && bookIndex < book.method_88().Count)
			{
				externalBook = book.method_88().method_0(bookIndex);
				if (externalBook.method_15())
				{
					externalBook = null;
				}
			}
			if (externalBook == null)
			{
				return new ParsedReference(book.method_13().method_9(nameIndex), externIndex);
			}
			return new ParsedReference((CellFormula3)externalBook.method_2()[nameIndex], externIndex);
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// Like IsAreaToken and IsNameToken, this only reads the code at Offset and never moves it.
	/// </summary>
	public bool IsReferenceToken()
	{
		switch (Data[Offset])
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

	public bool IsAreaToken()
	{
		switch (Data[Offset])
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

	public bool IsNameToken()
	{
		switch (Data[Offset])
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
