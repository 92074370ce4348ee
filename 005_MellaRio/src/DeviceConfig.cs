/*
 * Presents a BitFlagHelper2 connection as integer settings and per-channel values, with
 * PageSetupKind channels and ids cast to ushort keys. Settings 320–323 supply the spans that
 * scaled channel reads and writes divide or multiply by, and channel parity picks the pair.
 * Presence checks test whether GetValue returns null.
 */
using System.Collections;

internal class DeviceConfig
{
	private DrawingShape shape;
	private BitFlagHelper2 connection;
	internal System.Collections.ArrayList ItemList;

	/// <summary>
	/// Creates the list on first call, but code that reads ItemList directly can still see null.
	/// </summary>
	internal System.Collections.ArrayList Items()
	{
		if (ItemList == null) {
			ItemList = new System.Collections.ArrayList();
		}
		return ItemList;
	}

	internal DeviceConfig(DrawingShape shape, BitFlagHelper2 connection)
	{
		this.connection = connection;
		this.shape = shape;
	}

	internal BitFlagHelper2 Connection() { return connection; }

	internal int CalibrationOffset() {
		return (Connection().GetIntValue(320, 0));
	}

	internal void CalibrationOffset(int value) {
		Connection().SetValue(320, default(PropertyKind), value);
	}

	internal int Gain() {
		return (Connection().GetIntValue(321, 0));
	}

	internal void Gain(int value) {
		Connection().SetValue(321, default(PropertyKind), value);
	}

	/// <summary>
	/// Unset ids 322 and 323 read as 21600, while unset 320 and 321 read as 0.
	/// </summary>
	internal int RefreshInterval() {
		return (Connection().GetIntValue(322, 21600));
	}

	internal void RefreshInterval(int value) {
		Connection().SetValue(322, default(PropertyKind), value);
	}

	internal int Timeout() {
		return (Connection().GetIntValue(323, 21600));
	}

	internal void Timeout(int value) {
		Connection().SetValue(323, default(PropertyKind), value);
	}

	internal int ReadRaw(int id) {
		return Connection().GetIntValue((ushort)id, 0);
	}

	internal int ReadChannel(PageSetupKind channel) { return (Connection().GetIntValue((ushort)channel, 0)); }

	internal void WriteChannel(PageSetupKind channel, int value) { Connection().SetValue((ushort)channel, default(PropertyKind), value); }

	/// <summary>
	/// Odd channels divide by RefreshInterval − CalibrationOffset and even channels by Timeout −
	/// Gain, then subtract 50000. With the default span of 21600, a stored 10800 gives
	/// 10800*100000/21600 − 50000 = 0. A zero span gives infinity or NaN before the int cast.
	/// </summary>
	internal int ReadScaledChannel(PageSetupKind channel)
	{
		int temp = Connection().GetIntValue((ushort)channel, 0);
		if ((int)channel % 2 == 1) {
			int limit = RefreshInterval() - CalibrationOffset();
			double ret = temp * 100000f / limit;
			return (int)(ret - 50000);
		} else {
			int limit = Timeout() - Gain();
			double ret = temp * 100000f / limit;
			return (int)(ret - 50000);
		}
	}

	/// <summary>
	/// Here odd channels scale by Timeout − Gain and even channels by RefreshInterval −
	/// CalibrationOffset, with no 50000 shift. An absent channel returns a fixed value without
	/// reading.
	/// </summary>
	internal int ReadChannelLevel(PageSetupKind channel)
	{
		int value = default(int);
		if (Connection().GetValue((ushort)channel) == null) {
			if ((int)channel % 2 != 0) {
				return -8333;
			}
			return 18750;
		}
		value = Connection().GetIntValue((ushort)channel, 0);
		if ((int)channel % 2 != 0) {
			int range = Timeout() - Gain();
			double scaled = value * 100000f / range;
			return (int)scaled;
		}
		int limit = RefreshInterval() - CalibrationOffset();
		double ret = value * 100000f / limit;
		return (int)ret;
	}

	internal void WriteScaledChannel(PageSetupKind channel, int value)
	{
		int limit;
		double temp;

		// Reverses ReadScaledChannel: it shifts the value back up, multiplies by the span and adds
		// 0.5 to round positive results. For example, value 0 with span 21600 stores 10800.
		value += 50000;
		if ((int)channel % 2 == 1) {
			limit = RefreshInterval() - CalibrationOffset();
			temp = (double)value * limit / 100000f + 0.5;
			value = (int)temp;
		} else {
			limit = Timeout() - Gain();
			temp = (double)value * limit / 100000f + 0.5;
			value = (int)temp;
		}
		Connection().SetValue((ushort)channel, default(PropertyKind), value);
	}

	internal bool HasChannel(PageSetupKind channel) {
		return Connection().GetValue((ushort)channel) != null;
	}

	internal bool HasRaw(int id) { return Connection().GetValue((ushort)id) != null; }

	internal bool HasExtendedFlag()
	{
		int to;
		for (to = 320; to < 336; ++to) {
			if (Connection().GetValue((ushort)to) != null) {
				return true;
			}
		}
		return Connection().GetValue(383) != null;
	}

	internal int CountActive()
	{
		int max = 0, rt;
		// Counts the ids from 327 to 335 that hold a value, so the result is 0 to 9.
		for (rt = 327; rt < 336; ++rt) {
			if (Connection().GetValue((ushort)rt) != null) {
				++max;
			}
		}
		return max;
	}
}
