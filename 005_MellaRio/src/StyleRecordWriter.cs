/*
 * Turns a StyleSheet into a byte record: attribute strings converted by XmlHelper.alpm supply a
 * 32-bit value at offset 4 and flag bits in bytes 0–1, and an optional string follows at offset 8.
 */
using System;

internal class StyleRecordWriter : MessageBase
{
	internal StyleRecordWriter()
	{
		hjc = 153;
	}

	internal void WriteStyleRecord(StyleSheet styleSheet)
	{
		int value = 0;
		int flag1 = 0;
		int flag2 = 0;
		int mode = 0;
		int flag3 = 0;
		// 124226 is the fallback whenever adyk or okx is missing.
		if (styleSheet.adyk == null)
		{
			value = 124226;
		}
		else
		{
			SheetInfo info = styleSheet.adyk.hlo;
			if (info.okx != null)
			{
				value = XmlHelper.alpm(info.okx);
			}
			else
			{
				value = 124226;
			}
			if (info.oky != null)
			{
				flag1 = XmlHelper.alpm(info.oky);
			}
			if (info.okz != null)
			{
				flag2 = XmlHelper.alpm(info.okz);
			}
			if (info.ola != null && BoundsValidator.azjv(info.ola))
			{
				mode = XmlHelper.alpm(info.ola);
			}
			if (info.olb != null)
			{
				flag3 = XmlHelper.alpm(info.olb);
			}
		}
		// Eight fixed bytes plus a string block of 4 bytes and 2 per character, still 4 bytes when
		// the string is null; for example, "ab" gives 16.
		int length = 8;
		if (styleSheet.adzh().sfb() != null)
		{
			length += 4 + styleSheet.adzh().sfb().Length * 2;
		}
		else
		{
			length += 4;
		}
		hjb = new byte[length];
		hjb[0] = 32;
		if (styleSheet.adyz().yhg())
		{
			hjb[0] |= 1;
		}
		if (flag1 == 1)
		{
			hjb[0] |= 8;
		}
		if (flag2 == 1)
		{
			hjb[1] |= 4;
		}
		if (flag3 == 1)
		{
			hjb[1] |= 8;
		}
		if (mode == 2)
		{
			hjb[1] |= 1;
		}
		else if (mode == 1)
		{
			hjb[0] |= 128;
		}
		hjb[2] = 1;
		Array.Copy(BitConverter.GetBytes(value), 0, hjb, 4, 4);
		if (styleSheet.adzh().sfb() != null)
		{
			int offset = 8;
			BinaryHelper.atjh(hjb, ref offset, styleSheet.adzh().sfb());
		}
	}
}
