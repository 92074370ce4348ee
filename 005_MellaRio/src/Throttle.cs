/// <summary>
/// Holds an integer starting at 25; the Value setter calls host.SetModified(false), but CopyFrom
/// copies without calling the host.
/// </summary>
internal class Throttle
{
	private ThrottleHost host;

	private int value = 25;

	internal Throttle(ThrottleHost host)
	{
		this.host = host;
	}

	internal void CopyFrom(Throttle source)
	{
		value = source.value;
	}

	internal int Value
	{
		get
		{
			return value;
		}
		set
		{
			this.value = value;
			host.SetModified(false);
		}
	}
}
