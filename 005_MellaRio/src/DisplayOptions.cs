/// <summary>
/// Holds display settings: a style, a scale, four measurements stored as rounded thousandths, and a
/// 16-bit flag word whose bits 0x800, 0x400 and 0x200 back the hidden, locked and read-only
/// accessors.
/// </summary>
internal class DisplayOptions
{
	private ProtectionMode style;
	private double scale = 1.0;

	private int offset;

	private int extent;

	private int length;

	private int duration;

	/// <summary>
	/// 0xE00 sets bits 0x800, 0x400 and 0x200, so a new instance starts hidden, locked and
	/// read-only.
	/// </summary>
	private ushort flags = 0xE00;

	internal ushort revision = 19;

	internal ushort GetFlags()
	{
		return this.flags;
	}

	internal void SetFlags(ushort value)
	{
		this.flags = value;
	}

	public ProtectionMode GetStyle()
	{
		return this.style;
	}

	public void SetStyle(ProtectionMode value)
	{
		this.style = value;
	}

	public double GetScale()
	{
		return this.scale;
	}

	public void SetScale(double value)
	{
		this.scale = value;
	}

	public double GetOffset()
	{
		return (double)this.offset / 1000.0;
	}

	public void SetOffset(double value)
	{
		// Rounds to the nearest thousandth, so 1.2345 is stored as 1235 and reads back as 1.235.
		// Because the int cast truncates toward zero, negative halves round up: -1.2345 is stored
		// as -1234.
		this.offset = (int)(value * 1000.0 + 0.5);
	}

	public double GetExtent()
	{
		return (double)this.extent / 1000.0;
	}

	public void SetExtent(double value)
	{
		this.extent = (int)(value * 1000.0 + 0.5);
	}

	public double GetLength()
	{
		return (double)this.length / 1000.0;
	}

	public void SetLength(double value)
	{
		this.length = (int)(value * 1000.0 + 0.5);
	}

	public double GetDuration()
	{
		return (double)this.duration / 1000.0;
	}

	public void SetDuration(double value)
	{
		this.duration = (int)(value * 1000.0 + 0.5);
	}

	internal bool IsHidden()
	{
		return (this.GetFlags() & 0x800) != 0;
	}

	internal void SetHidden(bool value)
	{
		if (value)
		{
			this.SetFlags((ushort)(this.GetFlags() | 0x800));
		}
		else
		{
			// -2049 is the complement of 0x800, so this clears only that bit; the other setters
			// use the same pattern.
			this.SetFlags((ushort)(this.GetFlags() & -2049));
		}
	}

	internal bool IsLocked()
	{
		return (this.GetFlags() & 0x400) != 0;
	}

	internal void SetLocked(bool value)
	{
		if (value)
		{
			this.SetFlags((ushort)(this.GetFlags() | 0x400));
		}
		else
		{
			this.SetFlags((ushort)(this.GetFlags() & -1025));
		}
	}

	internal bool IsReadOnly()
	{
		return (this.GetFlags() & 0x200) != 0;
	}

	internal void SetReadOnly(bool value)
	{
		if (value)
		{
			this.SetFlags((ushort)(this.GetFlags() | 0x200));
		}
		else
		{
			this.SetFlags((ushort)(this.GetFlags() & -513));
		}
	}

	internal void CopyFrom(DisplayOptions a_s)
	{
		// Copies every field, including revision and the raw thousandth values, so no rounding is
		// reapplied.
		this.flags = a_s.flags;
		this.style = a_s.style;
		this.scale = a_s.scale;
		this.revision = a_s.revision;
		this.offset = a_s.offset;
		this.extent = a_s.extent;
		this.duration = a_s.duration;
		this.length = a_s.length;
	}
}
