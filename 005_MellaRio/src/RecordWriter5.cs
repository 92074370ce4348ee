/*
 * Serializes one rule from a CellRecord11 into a kind-463 record. WriteRecord sizes the whole
 * buffer first, then fills a 42-byte fixed header. The header holds type codes at bytes 0 and 4,
 * the format index and priority at 8 and 12, a rule-specific value from byte 16, and flags at 28.
 * After the header it writes the text, or a four-byte 0xFF marker when there is none, followed by
 * both formula arrays in full.
 */
using System;
using System.Text;

internal class RecordWriter5 : SerializableRecord
{
    # region Methods

	internal RecordWriter5() 
	{
		base.Kind = 463;
	}

	internal void WriteRecord(CellRecord11 A_0)
	{
		byte[] firstFormula = A_0.FirstFormula();
		byte[] secondFormula = A_0.SecondFormula();
		string text = A_0.Text();

		// The size is 42 header bytes, plus each formula's length, plus the text area: 4 bytes and
		// two per character, or 4 for the marker. For a 10-byte first formula, no second formula
		// and the text "abc", that gives 42+10+6+4 = 62.
		int size = 42;
		if (firstFormula != null)
		{
			size += firstFormula.Length;
		}
		if (secondFormula != null)
		{
			size += secondFormula.Length;
		}
		if (text != null)
		{
			size += 4 + text.Length * 2;
		}
		else
		{
			size += 4;
		}

		base.Payload = new byte[size];
		// Format index and priority each take four bytes, in BitConverter's machine byte order.
		Array.Copy(
		BitConverter.GetBytes(A_0.FormatIndex())
		,0
		,base.Payload
		,8
		,4
		);

		Array.Copy(
		BitConverter.GetBytes(A_0.Priority())
		,0
		,base.Payload
		,12
		,4
		);

		byte b = 0;

		// Byte 0 takes a broad rule class and byte 4 a subtype; several rule types share class
		// 0x02. A rule type with no case here leaves both bytes zero.
		switch(A_0.RuleType())
		{
			case ScriptArea.CellValue:
				base.Payload[0] = 0x01;
				base.Payload[4] = 0x00;
				base.Payload[16] = (byte)NumericHelper.ToCode(A_0.Operator());
				break;
			case ScriptArea.Expression:
				base.Payload[0] = 0x02;
				base.Payload[4] = 0x01;
				break;
			case ScriptArea.ColorScale:
				base.Payload[0] = 0x03;
				base.Payload[4] = 0x02;
				break;
			case ScriptArea.DataBar:
				base.Payload[0] = 0x04;
				base.Payload[4] = 0x03;
				break;
			case ScriptArea.IconSet:
				base.Payload[0] = 0x06;
				base.Payload[4] = 0x04;
				break;
			case ScriptArea.TopBottom:
				base.Payload[0] = 0x05;
				base.Payload[4] = 0x05;
				// Requires TopBottom() to be non-null for this rule type. In the default unchecked
				// context, the cast keeps only the low byte, so a rank of 300 is stored as 44.
				base.Payload[16] = (byte)A_0.TopBottom().Rank();
				break;
			case ScriptArea.UniqueValues:
				base.Payload[0] = 0x02;
				base.Payload[4] = 0x07;
				break;
			case ScriptArea.DuplicateValues:
				base.Payload[0] = 0x02;
				base.Payload[4] = 0x1B;
				break;
			case ScriptArea.ContainsText:
				base.Payload[0] = 0x02;
				base.Payload[4] = 0x08;
				base.Payload[16] = 0x00;
				break;
			case ScriptArea.NotContainsText:
				base.Payload[0] = 0x02;
				base.Payload[4] = 0x08;
				base.Payload[16] = 0x01;
				break;
			case ScriptArea.BeginsWith:
				base.Payload[0] = 0x02;
				base.Payload[4] = 0x08;
				base.Payload[16] = 0x02;
				break;
			case ScriptArea.EndsWith:
				base.Payload[0] = 0x02;
				base.Payload[4] = 0x08;
				base.Payload[16] = 0x03;
				break;
			case ScriptArea.ContainsBlanks:
				base.Payload[0] = 0x02;
				base.Payload[4] = 0x09;
				break;
			case ScriptArea.NotContainsBlanks:
				base.Payload[0] = 0x02;
				base.Payload[4] = 0x0A;
				break;
			case ScriptArea.ContainsErrors:
				base.Payload[0] = 0x02;
				base.Payload[4] = 0x0B;
				break;
			case ScriptArea.NotContainsErrors:
				base.Payload[0] = 0x02;
				base.Payload[4] = 0x0C;
				break;
			case ScriptArea.TimePeriod:
				{
					CellOption a = A_0.TimePeriod();
					switch (a)
					{
						case CellOption.Today:
							base.Payload[0] = 0x02;
							base.Payload[4] = 0x0F;
							break;
						case CellOption.Yesterday:
							base.Payload[0] = 0x02;
							base.Payload[4] = 0x11;
							break;
						case CellOption.Tomorrow:
							base.Payload[0] = 0x02;
							base.Payload[4] = 0x10;
							break;
						case CellOption.Last7Days:
							base.Payload[0] = 0x02;
							base.Payload[4] = 0x12;
							break;
						case CellOption.ThisMonth:
							base.Payload[0] = 0x02;
							base.Payload[4] = 0x18;
							break;
						case CellOption.LastMonth:
							base.Payload[0] = 0x02;
							base.Payload[4] = 0x13;
							break;
						case CellOption.NextMonth:
							base.Payload[0] = 0x02;
							base.Payload[4] = 0x14;
							break;
						case CellOption.ThisWeek:
							base.Payload[0] = 0x02;
							base.Payload[4] = 0x15;
							break;
						case CellOption.LastWeek:
							base.Payload[0] = 0x02;
							base.Payload[4] = 0x17;
							break;
						case CellOption.NextWeek:
							base.Payload[0] = 0x02;
							base.Payload[4] = 0x16;
							break;
						// Any other period is written the same as Today.
						default:
							base.Payload[0] = 0x02;
							base.Payload[4] = 0x0F;
							break;
					}
				}
				break;
			case ScriptArea.AboveAverage:
				{
					LayerState average = A_0.Average();
					Array.Copy(
					BitConverter.GetBytes(average.Level())
					,0
					,base.Payload
					,16
					,4
					);

					base.Payload[0] = 0x02;
					// Average's level fills bytes 16 to 19. The subtype comes from two conditions:
					// Visible with Locked gives 0x1D, Visible alone 0x19, Locked alone 0x1E, and
					// neither 0x1A.
					if (average.Visible())
					{
						if (average.Locked())
						{
							base.Payload[4] = 0x1D;
						}
						else
						{
							base.Payload[4] = 0x19;
						}
					}
					else
					{
						if (average.Locked())
						{
							base.Payload[4] = 0x1E;
						}
						else
						{
							base.Payload[4] = 0x1A;
						}
					}
				}
				break;
		}

		if (A_0.StopIfTrue())
		{
			b |= 0x02;
		}

		// The bottom (0x08) and percent (0x10) flags are set whenever TopBottom() is non-null,
		// whatever the rule type.
		if (A_0.TopBottom() != null)
		{
			if (A_0.TopBottom().Bottom())
			{
				b |= 0x08;
			}

			if (A_0.TopBottom().Percent())
			{
				b |= 0x10;
			}
		}

		base.Payload[28] = b;

		if (firstFormula != null)
		{
			// Each formula must hold at least four bytes, or Array.Copy throws; its first four
			// bytes are also kept in the header.
			Array.Copy(firstFormula, 0, base.Payload, 30, 4);
		}

		if (secondFormula != null)
		{
			Array.Copy(secondFormula, 0, base.Payload, 34, 4);
		}

		int offset = 42;

		if (text != null)
		{
			BinarySerializer.WriteString(base.Payload, ref offset, text);
		}
		else
		{
			// With no text, four 0xFF bytes fill the area the size calculation reserved.
			byte[] noText = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };
			Array.Copy(noText, 0, base.Payload, offset, 4);
			offset += 4;
		}

		// The formulas follow the text in order, first then second, so their positions depend on
		// the text length.
		if (firstFormula != null)
		{
			Array.Copy(firstFormula, 0, base.Payload, offset, firstFormula.Length);
			offset += firstFormula.Length;
		}

		if (secondFormula != null)
		{
			Array.Copy(secondFormula, 0, base.Payload, offset, secondFormula.Length);
			offset += secondFormula.Length;
		}
	}
	
    # endregion
}
