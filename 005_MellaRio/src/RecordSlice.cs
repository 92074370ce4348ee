/*
 * Wraps a window of a shared byte array (start offset and length) as a record-kind cell. Decode
 * and AppendTo act only when the first byte is 24 and branch on the second byte: 7 reads a 16-bit
 * value at offset+2 and a byte at offset+4, while 29 reads a 32-bit value at offset+2 and needs a
 * table-typed context. IsSameAs compares windows by length, then by array identity and offset,
 * then byte by byte.
 */
using System;
using System.Text;

internal partial class RecordSlice : BaseRecord
{
	public RecordSlice(byte[] A_0, int A_1, int A_2)
	{
		this.data = A_0;
		this.offset = A_1;
		this.length = A_2;
	}

	public byte[] Bytes()
	{
		return this.data;
	}

	public int Offset()
	{
		return this.offset;
	}

	public override ValueKind Kind()
	{
		return ValueKind.Record;
	}

	public override object Content()
	{
		return null;
	}

	public override byte Code()
	{
		return this.data[this.offset];
	}

	public override Cell Decode(EvalContext3 A_0)
	{
		if (this.data[this.offset] != 24)
		{
			return null;
		}

		switch (this.data[this.offset + 1])
		{
			case 7:
			{
				// The stored 16-bit value is raised by one, so bytes 0x04, 0x00 give 5.
				int a_ = BitConverter.ToUInt16(this.data, this.offset + 2) + 1;
				int num2 = this.data[this.offset + 4] & 255;
				return new FormulaReference(new CellRange6((CellAddress)null, a_, num2, 65535, num2));
			}

			case 29:
			{
				if (A_0 != null && A_0.gwt == DataType.Table)
				{
					BitConverter.ToInt32(this.data, this.offset + 2);
					A_0.gxj().tbc();
				}

				break;
			}
		}

		// Reached for any second byte other than 7, including 29 after the context call.
		return new CommonErrors(FormulaToken2.Reference);
	}

	public override void AppendTo(StringBuilder A_0, EvalContext3 A_1)
	{
		if (this.data[this.offset] != 24)
		{
			return;
		}

		byte b = this.data[this.offset + 1];
		if (b == 7)
		{
			// Unlike Decode, the 16-bit value is passed here without adding one.
			Cell5 cell = A_1.gww.lmx().agpi(BitConverter.ToUInt16(this.data, this.offset + 2), this.data[this.offset + 4] & 255);
			if (cell != null)
			{
				object value = cell.tzq();
				if (value is string)
				{
					A_0.Append((string)value);
					return;
				}
			}
		}
		else if (b == 29 && A_1 != null && A_1.gwt == DataType.Table)
		{
			int num = BitConverter.ToInt32(this.data, this.offset + 2);
			if (A_1.gwx is CellReferenceToken)
			{
				((CellReferenceToken)A_1.gwx).akgz(A_0, num, A_1.gxt());
				return;
			}

			if (A_1.gwx is ColumnTable)
			{
				((ColumnTable)A_1.gwx).AppendColumnName(A_0, num);
				return;
			}
		}

		// Fallback text for a non-string cell value, a non-table context, or a gwx of neither
		// handled type.
		A_0.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
	}

	public override bool IsSameAs(Cell A_0)
	{
		if (A_0.Kind() != ValueKind.Record)
		{
			return false;
		}

		RecordSlice obj = (RecordSlice)A_0;
		if (this.length != obj.length)
		{
			return false;
		}

		if (this.data == obj.data && this.offset == obj.offset)
		{
			return true;
		}

		// Reached for windows of equal length in different arrays or at different offsets.
		for (int i = 0; i < this.length; i++)
		{
			if (this.data[this.offset + i] != obj.data[obj.offset + i])
			{
				return false;
			}
		}

		return true;
	}
}
