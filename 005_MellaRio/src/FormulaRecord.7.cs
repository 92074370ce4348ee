/*
 * Decodes a 14-byte segment of a shared byte array into a cell-range reference, or into
 * ParseError.ria when any lookup or check fails. Parse and AppendTo repeat the same steps: the
 * 16-bit index at offset 2 is resolved through obj.qva(), the sheet list from the context. Then a
 * record is looked up by the 32-bit key at offset 6, and the 16-bit flags at offset 4 choose the
 * row span. Shift and ToPart both parse first and delegate to the resulting expression.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaRecord : ByteSegment
{
	public FormulaRecord(byte[] A_0, int A_1) : base(A_0, A_1, 14)
	{
	}

	public override EvalMode GetOperandType(EvalContext A_0)
	{
		return default(EvalMode);
	}

	public override Expression Parse(EvalContext A_0)
	{
		// Segment layout from Offset(): index at +2, flags at +4, record key at +6, first and last
		// column indexes at +10 and +12.
		byte[] array = Data();
		int num = Offset();
		SheetList obj = A_0.ffb();
		int num2 = BitConverter.ToUInt16(array, num + 2);
		int num3 = obj.qva().kbt(num2);
		int num4 = obj.qva().kbs(num2);
		// Both lookups of the same index must agree with the list: kbt must match qvg(), and kbs
		// must lie between 0 and Count inclusive.
		if (num3 != obj.qvg())
		{
			return ParseError.ria;
		}
		if (num4 < 0)
		{
			return ParseError.ria;
		}
		if (num4 <= obj.Count)
		{
			ushort num5 = BitConverter.ToUInt16(array, num + 4);
			int num6 = BitConverter.ToInt32(array, num + 6);
			CellRecord val = obj.quv(num4).jmc().rdp(num6);
			if (val == null)
			{
				return ParseError.ria;
			}
			// Any set bit of 0x30 in byte +5, the high byte of the flags, rejects the segment.
			if ((array[num + 5] & 0x30) != 0)
			{
				return ParseError.ria;
			}
			int num7 = BitConverter.ToUInt16(array, num + 10);
			int num8 = BitConverter.ToUInt16(array, num + 12);
			// Only the first column index is bounds-checked against omc().Count; the second is
			// taken as stored.
			if (num7 >= val.omc().Count)
			{
				return ParseError.ria;
			}
			// Column indexes are stored relative to olx(), so stored 2 with olx() 5 becomes
			// absolute column 7.
			num7 = val.olx() + num7;
			num8 = val.olx() + num8;
			int num9 = val.olw();
			int num10 = val.olz();
			// Flags split into a two-bit field and a five-bit selector: flags 0x21 give num11 1
			// and selector 8.
			int num11 = num5 & 3;
			int num12 = (num5 >> 2) & 0x1F;
			// Selector 8 needs omt() true and collapses the rows to olz(); selector 16 uses the
			// context row feq.
			if (num12 == 8)
			{
				if (!val.omt())
				{
					return ParseError.ria;
				}
				num9 = num10 = val.olz();
			}
			else if (num12 == 16)
			{
				num9 = num10 = A_0.feq;
			}
			else
			{
				// Otherwise the row span starts one lower when omd() holds and ends one higher
				// when oma() holds.
				if (val.omd())
				{
					num9++;
				}
				if (val.oma())
				{
					num10--;
				}
				// A zero num11 replaces the stored columns with the record's full span olx() to
				// omb().
				if (num11 == 0)
				{
					num7 = val.olx();
					num8 = val.omb();
				}
			}
			return new ReferenceToken(new CellReference(obj.qva().kbr(num2), num9, num7, num10, num8));
		}
		return ParseError.ria;
	}

	public override Expression Shift(int A_0, int A_1, EvalContext A_2)
	{
		// Shifting works on a freshly parsed expression, so the segment bytes are left unchanged.
		return Parse(A_2).Shift(A_0, A_1, A_2);
	}

	public virtual ExpressionPart ToPart(EvalContext A_0, EvalMode A_1)
	{
		return Parse(A_0).ToPart(A_0, A_1);
	}

	public override void AppendTo(StringBuilder A_0, EvalContext A_1)
	{
		int stringKey = 17;
		byte[] array = Data();
		int num = Offset();
		SheetList obj = A_1.ffb();
		int num2 = BitConverter.ToUInt16(array, num + 2);
		int num3 = obj.qva().kbt(num2);
		int num4 = obj.qva().kbs(num2);
		if (num3 != obj.qvg())
		{
			A_0.Append(RecordTableEnumerator.b("", stringKey));
			return;
		}
		if (num4 < 0 || num4 > obj.Count)
		{
			A_0.Append(RecordTableEnumerator.b("", stringKey));
			return;
		}
		ushort num5 = BitConverter.ToUInt16(array, num + 4);
		int num6 = BitConverter.ToInt32(array, num + 6);
		CellRecord val = obj.quv(num4).jmc().rdp(num6);
		if (val == null || (array[num + 5] & 0x30) != 0)
		{
			A_0.Append(RecordTableEnumerator.b("", stringKey));
			return;
		}
		int num7 = BitConverter.ToUInt16(array, num + 10);
		int num8 = BitConverter.ToUInt16(array, num + 12);
		if (num7 >= val.omc().Count)
		{
			A_0.Append(RecordTableEnumerator.b("", stringKey));
		}
		// An out-of-range last column is treated as equal to the first.
		if (num8 >= val.omc().Count)
		{
			num8 = num7;
		}
		int num9 = num5 & 3;
		int num10 = (num5 >> 2) & 0x1F;
		// Selectors 8 and 16 produce the same text, naming the record and its column or columns.
		if (num10 == 8)
		{
			A_0.Append(val.onk());
			A_0.Append('[');
			A_0.Append('[');
			A_0.Append(RecordTableEnumerator.b("", stringKey));
			A_0.Append(RecordTableEnumerator.b("", stringKey));
			A_0.Append(FormatHelper.iah(val.omc().aqjo(num7).xow()));
			A_0.Append(RecordTableEnumerator.b("", stringKey));
			if (num8 != num7)
			{
				A_0.Append(RecordTableEnumerator.b("", stringKey));
				A_0.Append(FormatHelper.iah(val.omc().aqjo(num8).xow()));
				A_0.Append(RecordTableEnumerator.b("", stringKey));
			}
			A_0.Append(RecordTableEnumerator.b("", stringKey));
			return;
		}
		if (num10 == 16)
		{
			A_0.Append(val.onk());
			A_0.Append('[');
			A_0.Append('[');
			A_0.Append(RecordTableEnumerator.b("", stringKey));
			A_0.Append(RecordTableEnumerator.b("", stringKey));
			A_0.Append(FormatHelper.iah(val.omc().aqjo(num7).xow()));
			A_0.Append(RecordTableEnumerator.b("", stringKey));
			if (num8 != num7)
			{
				A_0.Append(RecordTableEnumerator.b("", stringKey));
				A_0.Append(FormatHelper.iah(val.omc().aqjo(num8).xow()));
				A_0.Append(RecordTableEnumerator.b("", stringKey));
			}
			A_0.Append(RecordTableEnumerator.b("", stringKey));
			return;
		}
		// A zero num11 writes only the record name and one suffix string.
		if (num9 == 0)
		{
			A_0.Append(val.onk());
			A_0.Append(RecordTableEnumerator.b("", stringKey));
			return;
		}
		// The record name prefix is dropped only when the context's feu equals num4 and the feq,
		// fer position lies within the record's bounds.
		bool flag = A_1.feu == num4;
		if (!flag || A_1.feq < val.olw() || A_1.feq > val.olz() || A_1.fer < val.olx() || A_1.fer > val.omb())
		{
			A_0.Append(val.onk());
		}
		// One column gives "[name]"; a range gives "[[first" separator "last]]".
		A_0.Append('[');
		if (num7 != num8)
		{
			A_0.Append('[');
			A_0.Append(FormatHelper.iah(val.omc().aqjo(num7).xow()));
			A_0.Append(RecordTableEnumerator.b("", stringKey));
			A_0.Append(FormatHelper.iah(val.omc().aqjo(num8).xow()));
			A_0.Append(']');
		}
		else
		{
			A_0.Append(FormatHelper.iah(val.omc().aqjo(num7).xow()));
		}
		A_0.Append(']');
	}
}
