/// <summary>
/// Holds a FunctionId2 kind, an interval and a timeout, both stored in milliseconds, plus a Point3D
/// profile that is created on first use. The seconds and minutes accessors convert on read and
/// truncate on write, so IntervalSeconds(1.5) stores 1500. A new instance starts with a 100000 ms
/// interval. CopyFrom copies the profile into a new Point3D only when the source has one; otherwise
/// the current profile is kept.
/// </summary>
internal class TimerSettings
{
	FunctionId2 kind;
	internal int IntervalMs;
	internal int TimeoutMs;
	internal Point3D ProfileStore;

	internal TimerSettings()
	{
		kind = FunctionId2.Default;
		IntervalMs = 100000;
	}

	internal void CopyFrom(TimerSettings other)
	{
		kind = other.kind;
		TimeoutMs = other.TimeoutMs;
		IntervalMs = other.IntervalMs;
		if (other.ProfileStore != null) {
			ProfileStore = new Point3D();
			ProfileStore.CopyFrom(other.ProfileStore);
		}
	}

	internal FunctionId2 Kind()
	{
		return kind;
	}

	internal void Kind(FunctionId2 value)
	{
		kind = value;
	}

	public double IntervalSeconds()
	{
		return IntervalMs / 1000f;
	}

	public void IntervalSeconds(double value)
	{
		IntervalMs = (int)(value * 1000);
	}

	public double TimeoutMinutes()
	{
		return TimeoutMs / 60000f;
	}

	public void TimeoutMinutes(double value)
	{
		TimeoutMs = (int)(value * 60000);
	}

	internal Point3D Profile()
	{
		if (ProfileStore == null) {
			ProfileStore = new Point3D();
		}
		return ProfileStore;
	}

	internal void Profile(Point3D value)
	{
		ProfileStore = value;
	}
}
