/*
 * Wraps a slice of a byte array as a formula token whose meaning depends on its first two bytes,
 * and acts only when the first byte is 24. Parse turns kind 7 into a whole-column range result and
 * returns an empty reference cell for every other kind. AppendTo writes kind 7 as the text of a
 * looked-up cell and kind 29 through the context's formula object, and falls back to a string from
 * RecordTableEnumerator.b otherwise. Matches compares tokens by length and byte content.
 */
using System;
using System.Text;

internal partial class ByteRecord : RecordBase2
{
	/// <summary>
	/// The array is stored as given, not copied; offset marks the token's first byte and length is
	/// how many bytes Matches compares.
	/// </summary>
	public ByteRecord(byte[] data, int offset, int length)
	{
		this.admd = data;
		this.adme = offset;
		this.admf = length;
	}

	public byte[] Data()
	{
		return this.admd;
	}

	public int Offset()
	{
		return this.adme;
	}

	public override ValueKind3 __n4e07408562bedb8b60ce05c1()
	{
		return ValueKind3.Bytes;
	}

	public override object Payload()
	{
		return null;
	}

	public override byte __nef2d127de37b942baad06145()
	{
		return this.admd[this.adme];
	}

	public override Operand Parse(FormulaContext context)
	{
		byte tokenType = this.admd[this.adme];
		if (tokenType != 24)
		{
			return null;
		}
		byte kind = this.admd[this.adme + 1];
		if (kind == 7)
		{
			// The column is stored zero-based in two bytes at offset+2, so a stored 4 yields
			// column 5.
			int column = (int)BitConverter.ToUInt16(this.admd, this.adme + 2) + 1;
			int sheet = this.admd[this.adme + 4] & 255;
			return new ResultRecord(new CellRange((CellPosition)null, column, sheet, 65535, sheet));
		}
		if (kind == 29 && context != null && context.fnu == ChartType.Sheet)
		{
			BitConverter.ToInt32(this.admd, this.adme + 2);
			context.fok().rfh();
		}
		// Every token starting with 24 other than kind 7 ends here, including kind 29.
		return new EmptyCell(AlignmentKind.Reference);
	}

	public override void AppendTo(StringBuilder builder, FormulaContext context)
	{
		byte tokenType = this.admd[this.adme];
		if (tokenType != 24)
		{
			return;
		}
		byte kind = this.admd[this.adme + 1];
		if (kind == 7)
		{
			if (context != null)
			{
				CellRecord2 cell = context.fnx.jvc().aecj((int)BitConverter.ToUInt16(this.admd, this.adme + 2), this.admd[this.adme + 4] & 255);
				if (cell != null)
				{
					object value = cell.sga();
					if (value is string)
					{
						builder.Append((string)value);
						return;
					}
				}
			}
		}
		else if (kind == 29 && context != null && context.fnu == ChartType.Sheet)
		{
			int index = BitConverter.ToInt32(this.admd, this.adme + 2);
			if (context.fny is FormulaValue2)
			{
				((FormulaValue2)context.fny).ahsb(builder, index, context.fov());
				return;
			}
			if (context.fny is PartKey)
			{
				((PartKey)context.fny).ajnz(builder, index);
				return;
			}
		}
		// Reached when the cell is missing or not a string, the context is null, or no branch
		// handled the kind.
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	}

	public override bool Matches(Operand other)
	{
		// The other operand is dereferenced without a null check.
		if (other.__n2c624232cdd221771294dfbb() != ValueKind3.Bytes)
		{
			return false;
		}
		ByteRecord record = (ByteRecord)(object)other;
		if (this.admf != record.admf)
		{
			return false;
		}
		// The same array and offset mean identical bytes, so the loop is skipped.
		if (this.admd == record.admd && this.adme == record.adme)
		{
			return true;
		}
		for (int j = 0; j < this.admf; j++)
		{
			if (this.admd[this.adme + j] != record.admd[record.adme + j])
			{
				return false;
			}
		}
		return true;
	}
}
