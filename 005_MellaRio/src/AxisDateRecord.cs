/*
 * Builds an 18-byte axis payload from an axis object's settings, with record id 4194 and length 18
 * set through the base class. The constructor starts from default bytes and a default flag byte at
 * offset 16. For each setting the axis does not leave automatic, it clears one flag bit and writes
 * a value into a fixed slot. Minimum and maximum first pass through ToAxisValue. ToAxisValue
 * either keeps serial date numbers or turns them into whole month or year counts through the
 * ToUnits overloads.
 */
using System;

internal class AxisDateRecord : PacketBase
{
	internal AxisDateRecord(sprᳯ axis)
	{
		ᜁ((short)4194);
		ᜂ(18);
		epv = new byte[18];
		epv[4] = 1;
		epv[8] = 1;
		// 239 is 0xEF, every flag bit except 0x10; the blocks below clear single bits with masks
		// such as 223 (0x20) or 251 (0x04).
		epv[16] = 239;
		bool date1904 = axis.ᜍ().ᜫ().ᝄ().ᜧ().mdd();
		bool convertDates = false;
		if (axis.kcc() == de.ᜂ)
		{
			epv[16] |= 16;
			if (!axis.ᜆ())
			{
				epv[16] &= 223;
				// Unit conversion is needed only when ᜆ() is false and the unit ᜢ() is something
				// other than apo.ᜀ.
				convertDates = !(axis.ᜢ() == apo.ᜀ);
			}
			switch (axis.ᜢ())
			{
			case apo.ᜁ:
				epv[12] = 1;
				break;
			case apo.ᜂ:
				epv[12] = 2;
				break;
			}
		}
		if (!axis.ᜮ())
		{
			epv[16] &= 251;
			if (axis.kcc() == de.ᜂ || axis.kcc() == de.ᜀ)
			{
				switch (axis.ᜠ())
				{
				case apo.ᜁ:
					epv[6] = 1;
					break;
				case apo.ᜂ:
					epv[6] = 2;
					break;
				}
			}
			// BitConverter writes in host byte order, and the value is cast to ushort before its
			// two bytes are copied.
			Array.Copy(BitConverter.GetBytes((ushort)axis.ᜌ()), 0, epv, 4, 2);
		}
		if (!axis.kbs())
		{
			epv[16] &= 247;
			if (axis.kcc() == de.ᜂ || axis.kcc() == de.ᜀ)
			{
				switch (axis.kcd())
				{
				case apo.ᜁ:
					epv[10] = 1;
					break;
				case apo.ᜂ:
					epv[10] = 2;
					break;
				}
			}
			Array.Copy(BitConverter.GetBytes((ushort)axis.ᜥ()), 0, epv, 8, 2);
		}
		if (!axis.ᜎ())
		{
			epv[16] &= 254;
			double minimum = ToAxisValue(axis.ᜨ(), convertDates, axis.ᜢ(), date1904);
			// The double is cast to ushort, so any fraction is dropped before the two bytes are
			// stored.
			Array.Copy(BitConverter.GetBytes((ushort)minimum), 0, epv, 0, 2);
		}
		if (!axis.ᜉ())
		{
			epv[16] &= 253;
			double maximum = ToAxisValue(axis.ᜂ(), convertDates, axis.ᜢ(), date1904);
			Array.Copy(BitConverter.GetBytes((ushort)maximum), 0, epv, 2, 2);
		}
		if (axis.kcc() != de.ᜀ)
		{
			epv[16] &= 127;
		}
		if (axis.kbw() == sprᾣ.ᜂ)
		{
			epv[16] &= 191;
			Array.Copy(BitConverter.GetBytes((ushort)axis.kbv()), 0, epv, 14, 2);
		}
		// This comes after the 0x40 clear above, so a true kam sets the bit again whatever kbw()
		// gave.
		if (axis.kam)
		{
			epv[16] |= 64;
		}
	}

	internal double ToAxisValue(object value, bool convertDates, apo unit, bool date1904)
	{
		if (!convertDates)
		{
			if (!(value is double))
			{
				return bpk.ᜀ((DateTime)value, date1904);
			}
			return (double)value;
		}
		if (!(value is double))
		{
			return ToUnits((DateTime)value, unit, date1904);
		}
		return ToUnits((double)value, unit, date1904);
	}

	internal double ToUnits(DateTime date, apo unit, bool date1904)
	{
		switch (unit)
		{
		case apo.ᜁ:
			// Months since January of the base year, e.g. March 1905 with base 1900 gives 5*12+3-1
			// = 62.
			return (date.Year - (date1904 ? 1904 : 1900)) * 12 + date.Month - 1;
		case apo.ᜂ:
			// Whole years since the base year, e.g. 1905 gives 5 with base 1900, or 1 with base
			// 1904.
			return date.Year - (date1904 ? 1904 : 1900);
		default:
			return bpk.ᜀ(date, date1904);
		}
	}

	internal double ToUnits(double value, apo unit, bool date1904)
	{
		switch (unit)
		{
		case apo.ᜁ:
		{
			// The double is read as a date serial and turned into a DateTime, so it is counted the
			// same way as the DateTime overload.
			DateTime date = bpk.ᜀ(value, date1904);
			return (date.Year - (date1904 ? 1904 : 1900)) * 12 + date.Month - 1;
		}
		case apo.ᜂ:
		{
			DateTime date = bpk.ᜀ(value, date1904);
			return date.Year - (date1904 ? 1904 : 1900);
		}
		default:
			return value;
		}
	}
}
