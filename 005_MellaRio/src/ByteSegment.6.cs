/*
 * Wraps a slice of a shared byte array as a constant whose meaning is read from its bytes on
 * demand. Only a slice starting with byte 24 is interpreted, and its second byte picks a case.
 * ParseRecord turns the slice into a token, AppendTo writes text for it through the context, and
 * MatchesRecord compares two slices by content.
 */
using System;
using System.Text;

internal class ByteSegment : Constant {
	private readonly byte[] data;
	private readonly int offset;
	private readonly int length;

	public ByteSegment(byte[] data, int offset, int length) {
		this.data = data;
		this.offset = offset;
		this.length = length;
	}

	public byte[] GetData() {
		return this.data;
	}

	public int GetOffset() {
		return this.offset;
	}

	public override ErrorValue __n4e07408562bedb8b60ce05c1() {
		return (ErrorValue)11;
	}

	public override object GetValue() {
		return null;
	}

	public override byte __nef2d127de37b942baad06145() {
		return this.data[this.offset];
	}

	public override EvalResult2 ParseRecord(EvalContext context) {
		if (this.data[this.offset] != 24) {
			return null;
		}
		byte kind = this.data[this.offset + 1];
		if (kind == 7) {
			// Bytes 2–3 hold a zero-based row and byte 4 the column. For example, bytes 04 00 and
			// 03 on a little-endian host give row 5, column 3.
			int firstRow = BitConverter.ToUInt16(this.data, this.offset + 2) + 1;
			int column = this.data[this.offset + 4] & 255;
			return new AreaReferenceToken(new AreaRange((CellAddress)null, firstRow, column, 65535, column));
		}
		if (kind == 29 && context != null && context.fma == (EvalFlag)7) {
			BitConverter.ToInt32(this.data, this.offset + 2);
			context.fmq().rcq();
		}
		return new ConstantOperand((ConstantKind)6);
	}

	public override void AppendTo(StringBuilder builder, EvalContext context) {
		if (this.data[this.offset] != 24) {
			return;
		}
		byte kind = this.data[this.offset + 1];
		if (kind == 7) {
			Expression expression = context.fmd.jte().adyx((int)BitConverter.ToUInt16(this.data, this.offset + 2), this.data[this.offset + 4] & 255);
			if (expression != null) {
				object value = expression.sdj();
				if (value is string) {
					builder.Append((string)value);
					return;
				}
			}
		}
		else if (kind == 29 && context != null && context.fma == (EvalFlag)7) {
			// The count is read from bytes 2–5 and handed to whichever record type the context
			// holds. Any other case falls through to the default text at the end.
			int count = BitConverter.ToInt32(this.data, this.offset + 2);
			if (context.fme is NumericRecord) {
				((NumericRecord)context.fme).ahop(builder, count, context.fna());
				return;
			}
			if (context.fme is TextRecord) {
				((TextRecord)context.fme).ajko(builder, count);
				return;
			}
		}
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
	}

	public override bool MatchesRecord(EvalResult2 other) {
		if (other.__nf5ca38f748a1d6eaf726b8a4() != (ErrorValue)11) {
			return false;
		}
		// The cast assumes that any result reporting error value 11 is a ByteSegment.
		ByteSegment segment = (ByteSegment)other;
		if (this.length != segment.length) {
			return false;
		}
		// A slice at the same array and offset matches at once; otherwise every byte is compared.
		if (this.data == segment.data && this.offset == segment.offset) {
			return true;
		}
		for (int i = 0; i < this.length; i++) {
			if (this.data[this.offset + i] != segment.data[segment.offset + i]) {
				return false;
			}
		}
		return true;
	}
}
