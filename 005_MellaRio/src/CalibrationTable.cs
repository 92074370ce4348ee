/*
 * Reads and writes numbered slots on a DeviceChannel through azef and azeg, and converts raw slot
 * values to and from a 0 to 100000 scale using ranges built from slots 320 to 323. In
 * ComputeAdjusted and ApplyCorrection, odd slots use slot 322 minus slot 320 as their range and
 * even slots use 323 minus 321; ComputeLevel swaps that pairing. Presence checks treat a non-null
 * azek result as a present slot.
 */
using System.Collections;

internal class CalibrationTable
{
	private CellEntry cellEntry;

	private DeviceChannel device;

	internal ArrayList Entries;

	/// <summary>
	/// Creates the list on first call, so later calls return the same instance unless Entries is
	/// reassigned.
	/// </summary>
	internal ArrayList GetEntries()
	{
		if (Entries == null)
		{
			Entries = new ArrayList();
		}
		return Entries;
	}

	internal CalibrationTable(CellEntry entry, DeviceChannel channel)
	{
		device = channel;
		cellEntry = entry;
	}

	internal DeviceChannel GetDevice()
	{
		return device;
	}

	internal int ReadOffset()
	{
		return GetDevice().azef(320, 0);
	}

	internal void WriteOffset(int value)
	{
		GetDevice().azeg(320, AccessMode.Default, value);
	}

	internal int ReadScale()
	{
		return GetDevice().azef(321, 0);
	}

	internal void WriteScale(int value)
	{
		GetDevice().azeg(321, AccessMode.Default, value);
	}

	internal int ReadLimit()
	{
		return GetDevice().azef(322, 21600);
	}

	internal void WriteLimit(int value)
	{
		GetDevice().azeg(322, AccessMode.Default, value);
	}

	internal int ReadCeiling()
	{
		return GetDevice().azef(323, 21600);
	}

	internal void WriteCeiling(int value)
	{
		GetDevice().azeg(323, AccessMode.Default, value);
	}

	internal int ReadSlot(int slot)
	{
		return GetDevice().azef((ushort)slot, 0);
	}

	internal int ReadSlot(SlotId slot)
	{
		return GetDevice().azef((ushort)slot, 0);
	}

	internal void WriteSlot(SlotId slot, int value)
	{
		GetDevice().azeg((ushort)slot, AccessMode.Default, value);
	}

	/// <summary>
	/// Maps the raw value onto 0 to 100000 across its range, then recenters it on zero; with range
	/// 21600 and raw 10800, 10800*100000/21600 = 50000, which returns 0.
	/// </summary>
	internal int ComputeAdjusted(SlotId slot)
	{
		int num = GetDevice().azef((ushort)slot, 0);
		if ((int)slot % 2 == 1)
		{
			int num2 = ReadLimit() - ReadOffset();
			double num3 = (float)num * 100000f / (float)num2;
			return (int)(num3 - 50000.0);
		}
		int num4 = ReadCeiling() - ReadScale();
		double num5 = (float)num * 100000f / (float)num4;
		return (int)(num5 - 50000.0);
	}

	/// <summary>
	/// Unlike ComputeAdjusted, odd slots use the 323 minus 321 range and the result is not
	/// recentered; an absent slot returns a fixed value by parity without reading.
	/// </summary>
	internal int ComputeLevel(SlotId slot)
	{
		if (GetDevice().azek((ushort)slot) == null)
		{
			if ((int)slot % 2 != 0)
			{
				return -8333;
			}
			return 18750;
		}
		int num = GetDevice().azef((ushort)slot, 0);
		if ((int)slot % 2 != 0)
		{
			int num2 = ReadCeiling() - ReadScale();
			double num3 = (float)num * 100000f / (float)num2;
			return (int)num3;
		}
		int num4 = ReadLimit() - ReadOffset();
		double num5 = (float)num * 100000f / (float)num4;
		return (int)num5;
	}

	/// <summary>
	/// Undoes ComputeAdjusted: it shifts back by 50000, scales by the range and adds 0.5 before
	/// truncating, so 0 with range 21600 writes 10800.
	/// </summary>
	internal void ApplyCorrection(SlotId slot, int value)
	{
		value += 50000;
		if ((int)slot % 2 == 1)
		{
			int num = ReadLimit() - ReadOffset();
			value = (int)((float)value * (float)num / 100000f + 0.5);
		}
		else
		{
			int num2 = ReadCeiling() - ReadScale();
			value = (int)((float)value * (float)num2 / 100000f + 0.5);
		}
		GetDevice().azeg((ushort)slot, AccessMode.Default, value);
	}

	internal bool HasSlot(SlotId slot)
	{
		return GetDevice().azek((ushort)slot) != null;
	}

	internal bool HasSlot(int slot)
	{
		return GetDevice().azek((ushort)slot) != null;
	}

	/// <summary>
	/// Returns true as soon as any one of slots 320 to 335 or slot 383 is present, and false only
	/// when all of them are absent.
	/// </summary>
	internal bool HasAllSlots()
	{
		for (int i = 320; i < 336; i++)
		{
			if (GetDevice().azek((ushort)i) != null)
			{
				return true;
			}
		}
		return GetDevice().azek(383) != null;
	}

	/// <summary>
	/// Counts the present slots among 327 through 335, so the result lies between 0 and 9.
	/// </summary>
	internal int CountSlots()
	{
		int num = 0;
		for (int i = 327; i < 336; i++)
		{
			if (GetDevice().azek((ushort)i) != null)
			{
				num++;
			}
		}
		return num;
	}
}
