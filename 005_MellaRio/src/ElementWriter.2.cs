/*
 * Serializes a rule block into a byte record whose length is worked out before the buffer is
 * allocated. WriteElements sums a 6-byte header, a middle block of 6 bytes (the reader's bytes
 * when present), and one or two payloads, each with its first 2 bytes dropped. It then fills the
 * buffer in that same order. ToCode turns the value kind into the byte stored in the header.
 */
using System;
using System.Text;

internal class ElementWriter : PacketBase
{

	internal ElementWriter()
	{

		fyz((short)(0x1B1));
	}

	internal void WriteElements(ConditionalRuleBlock A_0)
	{

		CellRecord11 record = A_0.aphe;
		int num = 0x0C;
		int num2 = 0;
		int num3 = 0;
		byte[] Df = null;
		// The base of 12 is the 6-byte header plus 6 reserved bytes. A reader replaces those 6
		// bytes with its own fyu() bytes.
		if (A_0.reader != null)
		{

			num = A_0.reader.fyu() + 6;
		}

		ScriptArea area = record.xua;
		ValueKind kind = record.xtz;
		if (A_0.rawData != null)
		{

			area = (ScriptArea)1;
			Df = A_0.rawData;
		}
		else
		{

			record.xuv();
			Df = record.xuq();
		}

		// Area 1 forces kind 6, so the second payload is never added for it.
		if ((int)area == 1)
		{

			kind = (ValueKind)(0x06);
		}

		// For example, with no reader and a payload of 10 bytes, num is 12 + 8 = 20.
		num += Df.Length - 2;
		num2 = Df.Length - 2;
		if ((int)area == 0 && record.xuu() != null)
		{

			if ((int)kind == 0 || kind == (ValueKind)7)
			{

				num += record.xuu().Length - 2;
				num3 = record.xuu().Length - 2;
			}

		}

		fyv((short)num);
		fyr = new byte[fyu()];
		int num4 = 0;
		// Byte 0 is 1 for area 0 and 2 for area 1.
		switch (area)
		{

			case (ScriptArea)0 :
			{

				fyr[num4] = 1;
				break;
			}

			case (ScriptArea)1 :
			{

				fyr[num4] = 2;
				break;
			}

		}

		fyr[num4 + 1] = ToCode(kind);
		num4 += 2;
		System.Array.Copy(BitConverter.GetBytes((short)num2), 0, fyr, num4, 2);
		System.Array.Copy(BitConverter.GetBytes((short)num3), 0, fyr, num4 + 2, 2);
		num4 += 4;
		if (A_0.reader != null)
		{

			System.Array.Copy((System.Array)A_0.reader.fyx(), 0, (System.Array)fyr, num4, A_0.reader.fyu());
			num4 += A_0.reader.fyu();
		}
		else
		{

			// Without a reader these 6 bytes stay zero.
			num4 += 6;
		}

		System.Array.Copy((System.Array)Df, 2, (System.Array)fyr, num4, Df.Length - 2);
		num4 += Df.Length - 2;
		// This test must match the one used for sizing, or the copy will not fit the buffer.
		if ((int)kind == 0 || kind == (ValueKind)7)
		{

			Df = record.xuu();
			System.Array.Copy((System.Array)Df, 2, (System.Array)fyr, num4, Df.Length - 2);
			num4 += Df.Length - 2;
		}

	}

	/// <summary>
	/// Kinds that are not listed also map to 0.
	/// </summary>
	internal static byte ToCode(ValueKind code)
	{

		switch (code)
		{

			case (ValueKind)0:
			{

				return 1;
			}

			case (ValueKind)1:
			{

				return 3;
			}

			case (ValueKind)2:
			{

				return 5;
			}

			case (ValueKind)3:
			{

				return 7;
			}

			case (ValueKind)4:
			{

				return 6;
			}

			case (ValueKind)5:
			{

				return 8;
			}

			case (ValueKind)6:
			{

				return 0;
			}

			case (ValueKind)7:
			{

				return 2;
			}

			case (ValueKind)8:
			{

				return 4;
			}

		}

		return 0;
	}

}
