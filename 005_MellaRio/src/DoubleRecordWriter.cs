/*
 * Fills a 42-byte record with up to five doubles taken from the sink, at offsets 0, 8, 16, 24 and
 * 32, plus a flags byte at 40. A slot is written only when the sink reports it as set. DateTime
 * values become OLE Automation dates. Under the sink's log switch, values become base-10
 * logarithms before storage.
 */
using System;

internal class DoubleRecordWriter : PacketBase
{
	internal DoubleRecordWriter()
	{
		base.ᜁ(4127);
		ᜂ(42);
		epv = new byte[42];
		// Bits 0–4 start set (31 is 0x1F); each written slot clears its own bit, so a bit still
		// set marks a slot left at zero.
		epv[40] = 31;
		epv[41] = 1;
	}

	internal void WriteRecordValues(IRecordSink sink)
	{
		try
		{
			double minValue = 0.0;
			double maxValue = 0.0;
			double majorValue = 0.0;
			double minorValue = 0.0;
			double crossValue = 0.0;

			if (!sink.ᜎ())
			{
				if (sink.ᜨ() is double)
				{
					minValue = (double)sink.ᜨ();
				}
				else
				{
					DateTime minDate = (DateTime)sink.ᜨ();
					minValue = minDate.ToOADate();
				}
				// On a log scale the minimum snaps down to a whole power of ten: 50 gives log
				// 1.69, stored as 1.
				if (sink.ᜯ())
				{
					minValue = Math.Log10(minValue);
					minValue = RoundDown(minValue);
				}
				Array.Copy(BitConverter.GetBytes(minValue), epv, 8);
				epv[40] = (byte)(epv[40] & 0xFE);
			}

			if (!sink.ᜉ())
			{
				if (sink.ᜂ() is double)
				{
					maxValue = (double)sink.ᜂ();
				}
				else
				{
					DateTime maxDate = (DateTime)sink.ᜂ();
					maxValue = maxDate.ToOADate();
				}
				// The maximum snaps up instead: 500 gives log 2.69, stored as 3.
				if (sink.ᜯ())
				{
					maxValue = Math.Log10(maxValue);
					maxValue = RoundUp(maxValue);
				}
				Array.Copy(BitConverter.GetBytes(maxValue), 0, epv, 8, 8);
				epv[40] = (byte)(epv[40] & 0xFD);
			}

			if (!sink.ᜮ())
			{
				majorValue = sink.ᜌ();
				if (sink.ᜯ())
				{
					majorValue = Math.Log10(majorValue);
				}
				Array.Copy(BitConverter.GetBytes(majorValue), 0, epv, 16, 8);
				epv[40] = (byte)(epv[40] & 0xFB);
			}

			if (!sink.kbs())
			{
				minorValue = sink.ᜥ();
				if (sink.ᜯ())
				{
					minorValue = Math.Log10(minorValue);
				}
				Array.Copy(BitConverter.GetBytes(minorValue), 0, epv, 24, 8);
				epv[40] = (byte)(epv[40] & 0xF7);
			}

			// Only this case writes offset 32; the other case sets 0x80 and leaves bit 4 set.
			if (sink.kbw() == sprᾣ.ᜂ)
			{
				crossValue = sink.kbv();
				if (sink.ᜯ())
				{
					crossValue = Math.Log10(crossValue);
				}
				Array.Copy(BitConverter.GetBytes(crossValue), 0, epv, 32, 8);
				epv[40] = (byte)(epv[40] & 0xEF);
			}
			else if (sink.kbw() == sprᾣ.ᜁ)
			{
				epv[40] = (byte)(epv[40] | 0x80);
			}

			if (sink.ᜯ())
			{
				epv[40] = (byte)(epv[40] | 0x20);
			}

			if (sink.kbx())
			{
				epv[40] = (byte)(epv[40] | 0x40);
			}
		}
		catch (Exception innerException)
		{
			throw new Exception("", innerException);
		}
	}

	/// <summary>
	/// Ceiling within int range: 2.3 gives 3, and -2.5 truncates to -2.
	/// </summary>
	private double RoundUp(double value)
	{
		bool isPositive = true;
		if (value < 0.0)
		{
			isPositive = false;
		}
		value = Math.Abs(value);
		if (!isPositive)
		{
			double truncated = (int)Math.Floor(value);
			return 0.0 - truncated;
		}
		double result = (int)Math.Floor(value);
		if (result != value)
		{
			result++;
		}
		return result;
	}

	/// <summary>
	/// Floor within int range: 2.7 gives 2, and -2.3 gives -3.
	/// </summary>
	private static double RoundDown(double value)
	{
		bool isPositive = true;
		if (value < 0.0)
		{
			isPositive = false;
		}
		value = Math.Abs(value);
		if (isPositive)
		{
			double truncated = (int)Math.Floor(value);
			return truncated;
		}
		double result = (int)Math.Floor(value);
		if (result != value)
		{
			result++;
		}
		return 0.0 - result;
	}
}
