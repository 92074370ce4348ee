/*
 * Renders a CellFormula3 token as reference text beginning with '='. It reads one token code from
 * the bytes of formula.method_10(), takes sheet names by index from formula.method_0().method_6(),
 * and builds the column text with DateConverter.smethod_7. Codes other than 58 and 59 give
 * "#REF!".
 */
using System;
using System.Text;

internal class FormulaRenderer
{
	internal FormulaRenderer()
	{
	}

	/// <summary>
	/// Returns string.Empty, not "=", when the bytes are null or too short to hold a token code at
	/// the offset.
	/// </summary>
	internal string ToReferenceText(CellFormula3 formula, bool isShared)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append('=');
		byte[] array = formula.method_10();
		string[] array2 = formula.method_0().method_6();
		// isShared moves the token code to offset 2, and every later field is read relative to
		// that offset.
		int num = 4;
		if (isShared)
		{
			num = 2;
		}
		if (array != null && array.Length > num)
		{
			switch (array[num])
			{
			default:
				return "#REF!";
			// Single cell: a clear 0x40 flag bit adds '$' before the column and a clear 0x80 bit
			// adds '$' before the row, for example row field 4 with both bits clear gives "$", the
			// column text, "$5".
			case 58:
			{
				int num16 = BitConverter.ToUInt16(array, num + 1);
				int num17 = BitConverter.ToUInt16(array, num + 3);
				// Sheet indexes 65535 and 65534 are not looked up and render as "#REF!".
				if (num16 == 65535 || num16 == 65534)
				{
					return "#REF!";
				}
				stringBuilder.Append(array2[num16]);
				if (num16 != num17)
				{
					stringBuilder.Append(':');
					stringBuilder.Append(array2[num17]);
				}
				stringBuilder.Append('!');
				int num18 = BitConverter.ToUInt16(array, num + 5);
				int col = array[num + 7];
				byte b = array[num + 8];
				if ((b & 0x40) == 0)
				{
					stringBuilder.Append('$');
				}
				stringBuilder.Append(DateConverter.smethod_7(col));
				if ((b & 0x80) == 0)
				{
					stringBuilder.Append('$');
				}
				stringBuilder.Append(num18 + 1);
				return stringBuilder.ToString();
			}
			case 59:
			{
				int num5 = BitConverter.ToUInt16(array, num + 1);
				int num6 = BitConverter.ToUInt16(array, num + 3);
				if (num5 != 65535 && num5 != 65534)
				{
					stringBuilder.Append(array2[num5]);
					if (num5 != num6)
					{
						stringBuilder.Append(':');
						stringBuilder.Append(array2[num6]);
					}
					stringBuilder.Append('!');
					int num7 = BitConverter.ToUInt16(array, num + 5);
					int num8 = BitConverter.ToUInt16(array, num + 7);
					int col2 = array[num + 9];
					int col3 = array[num + 11];
					// A row span of 0 through 65535 gives a whole-column form such as "$A:$C",
					// using only the 0x40 bits.
					if (num7 == 0 && num8 == 65535)
					{
						if ((array[num + 10] & 0x40) == 0)
						{
							stringBuilder.Append('$');
						}
						stringBuilder.Append(DateConverter.smethod_7(col2));
						stringBuilder.Append(':');
						if ((array[num + 12] & 0x40) == 0)
						{
							stringBuilder.Append('$');
						}
						stringBuilder.Append(DateConverter.smethod_7(col3));
					}
					else if (col2 == 0 && col3 == 255)
					{
						// A column span of 0 through 255 gives a whole-row form, using only the
						// 0x80 bits.
						if ((array[num + 10] & 0x80) == 0)
						{
							stringBuilder.Append('$');
						}
						stringBuilder.Append(num7 + 1);
						stringBuilder.Append(':');
						if ((array[num + 12] & 0x80) == 0)
						{
							stringBuilder.Append('$');
						}
						stringBuilder.Append(num8 + 1);
					}
					else
					{
						byte b2 = array[num + 10];
						if ((b2 & 0x40) == 0)
						{
							stringBuilder.Append('$');
						}
						stringBuilder.Append(DateConverter.smethod_7(col2));
						if ((b2 & 0x80) == 0)
						{
							stringBuilder.Append('$');
						}
						stringBuilder.Append(num7 + 1);
						stringBuilder.Append(':');
						byte b3 = array[num + 12];
						if ((b3 & 0x40) == 0)
						{
							stringBuilder.Append('$');
						}
						stringBuilder.Append(DateConverter.smethod_7(col3));
						if ((b3 & 0x80) == 0)
						{
							stringBuilder.Append('$');
						}
						stringBuilder.Append(num8 + 1);
					}
					return stringBuilder.ToString();
				}
				return "#REF!";
			}
			// Codes 60 and 61 always give "#REF!".
			case 60:
			case 61:
				return "#REF!";
			}
		}
		return string.Empty;
	}
}
