/*
 * Exposes integer settings kept in a ChunkWriter under ushort keys: azdw reads them with a
 * fallback, azdx writes them with CommandKind.None, and a non-null azeb result marks a key as set.
 * Keys 320 to 323 hold Left, Top, Right and Bottom, and their differences let other ids convert
 * between stored units and a 100000-based scale, with the id's parity choosing the axis.
 */
using System.Collections;

class ChannelSettings
{
	private const ushort LeftKey = 320;
	private const ushort TopKey = 321;
	private const ushort RightKey = 322;
	private const ushort BottomKey = 323;
	private const int DefaultExtent = 21600;

	private BinaryDocument document;
	private ChunkWriter writer;


	internal ArrayList Entries;

	/// <summary>
	/// Creates the list on first access, so this property never returns null even though the
	/// Entries field can be.
	/// </summary>
	internal ArrayList EntryList
	{
		get
		{
			if (Entries == null)
			{
				Entries = new ArrayList();
			}
			return Entries;
		}
	}

	/// <summary>
	/// Initialize a new instance of the class.
	/// </summary>
	/// <param name="document"></param>
	/// <param name="writer"></param>
	internal ChannelSettings(BinaryDocument document, ChunkWriter writer)
	{

		this.writer = writer;
		this.document = document;

	}

	internal ChunkWriter Writer
	{
		get
		{
			return writer;
		}
	}

	internal int Left
	{
		get
		{
			return Writer.azdw(LeftKey, 0);
		}
		set
		{
			Writer.azdx(LeftKey, CommandKind.None, value);
		}
	}

	internal int Top
	{
		get
		{
			return Writer.azdw(TopKey, 0);
		}
		set
		{
			Writer.azdx(TopKey, CommandKind.None, value);
		}
	}

	internal int Right
	{
		get
		{
			// Right and Bottom fall back to 21600 rather than 0, so an empty writer yields a 21600
			// by 21600 extent.
			return Writer.azdw(RightKey, DefaultExtent);
		}
		set
		{
			Writer.azdx(RightKey, CommandKind.None, value);
		}
	}

	internal int Bottom
	{
		get
		{
			return Writer.azdw(BottomKey, DefaultExtent);
		}
		set
		{
			Writer.azdx(BottomKey, CommandKind.None, value);
		}
	}


	internal int GetValue(int id)
	{

		return Writer.azdw((ushort)id, 0);
	}

	internal int GetValue(ChannelId id)
	{

		return Writer.azdw((ushort)id, 0);
	}

	internal void SetValue(ChannelId id, int value)
	{

		Writer.azdx((ushort)id, CommandKind.None, value);
	}



	internal int GetRelativeValue(ChannelId id)
	{

		int num = Writer.azdw((ushort)id, 0);
		int num2;
		double num3;

		// Odd ids scale by width and even ids by height; with Left 0 and Right 21600, a stored
		// 10800 gives 50000 minus 50000, which is 0.
		if ((int)id % 2 == 1)
		{
			num2 = Right - Left;
			num3 = num * 100000f / num2;
			return (int)(num3 - 50000d);
		}
		else
		{
			int num4 = Bottom - Top;
			double num5 = num * 100000f / num4;
			return (int)(num5 - 50000d);
		}

	}

	internal int GetFraction(ChannelId id)
	{
		int valueInt32;

		// Unset ids return fixed values by parity; unlike GetRelativeValue, odd ids here scale by
		// height, so 5400 over a height of 21600 gives 25000.
		if (Writer.azeb((ushort)id) == null)
		{
			if ((int)id % 2 != 0)
			{
				return -8333;
			}
			return 18750;
		}
		valueInt32 = Writer.azdw((ushort)id, 0);
		if ((int)id % 2 != 0)
		{
			int num3 = Bottom - Top;
			double num4 = valueInt32 * 100000f / num3;
			return (int)num4;
		}

		int num = Right - Left;
		double num2 = valueInt32 * 100000f / num;
		return (int)num2;
	}

	internal void SetRelativeValue(ChannelId id, int value)
	{

		int num;

		// Inverts GetRelativeValue: 0 becomes 50000, times a width of 21600 over 100000 gives
		// 10800, and the added 0.5 rounds non-negative results to nearest.
		value += 50000;

		if ((int)id % 2 == 1)
		{
			num = Right - Left;
			value = (int)((double)value * num / 100000f + 0.5);
		}
		else
		{
			num = Bottom - Top;
			value = (int)((double)value * num / 100000f + 0.5);
		}

		Writer.azdx((ushort)id, CommandKind.None, value);
	}



	internal bool HasValue(ChannelId id)
	{

		return (Writer.azeb((ushort)id) != null);
	}

	internal bool HasValue(int id)
	{

		return (Writer.azeb((ushort)id) != null);
	}

	internal bool HasAnyValue
	{
		get
		{
			// Checks keys 320 through 335, then key 383.
			for (int num = 320; num <= 335; num++)
			{
				if (Writer.azeb((ushort)num) != null)
				{
					return true;
				}

			}
			return (Writer.azeb((ushort)383) != null);
		}
	}


	internal int ValueCount
	{
		get
		{

			int num = 0;

			// Counts only keys 327 through 335, so the result lies between 0 and 9.
			for (int i = 327; i <= 335; i++)
			{
				if (Writer.azeb((ushort)i) != null)
				{
					num++;
				}
			}

			return num;
		}
	}
}
