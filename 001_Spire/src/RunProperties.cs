internal partial class RunProperties
{
	private RunProperties()
	{
	}

	/// <summary>
	/// Every accessor below reads and writes through this slide's animation, so the owner must be
	/// set; the private constructor leaves it unset.
	/// </summary>
	internal RunProperties(Slide2 owner)
	{
		slide = owner;
	}

	/// <summary>
	/// Builds a record carrying the animation effect's Id and inserts it at position 1 of the
	/// effect's records rather than at the end; the setters call it only when Fill() finds no
	/// record, so getters never create one.
	/// </summary>
	internal FillRecord AppendEntry()
	{
		AnimationEffect3 effect = slide.Animation;
		FillRecord record = new FillRecord();
		record.Id = effect.Id;
		effect.Records.Insert(1, (object)record);
		return record;
	}

	/// <summary>
	/// The code is packed as major * 100 + minor, so major 3 and minor 7 give 307; with no record
	/// the default code is returned.
	/// </summary>
	public CommandId GetCode()
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			return CommandId.Default;
		}
		return (CommandId)(record.GetMajor() * 100 + record.GetMinor());
	}

	/// <summary>
	/// Splits the value the inverse way: 307 becomes major 3 (307 / 100) and minor 7 (307 % 100).
	/// </summary>
	public void SetCode(CommandId value)
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			record = AppendEntry();
		}
		record.SetMajor((byte)((int)value / 100));
		record.SetMinor((byte)((int)value % 100));
	}

	public ItemKind2 GetKind()
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			return ItemKind2.None;
		}
		return (ItemKind2)record.GetKind();
	}

	public void SetKind(ItemKind2 value)
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			record = AppendEntry();
		}
		record.SetKind((byte)(int)value);
	}

	/// <summary>
	/// Stored as whole milliseconds: 2.5 seconds is written as 2500 and read back as 2.5; the
	/// setter's int cast drops any fraction of a millisecond.
	/// </summary>
	public double GetSeconds()
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			return 0.0;
		}
		return (double)record.GetMilliseconds() / 1000.0;
	}

	public void SetSeconds(double value)
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			record = AppendEntry();
		}
		record.SetMilliseconds((int)(value * 1000.0));
	}

	/// <summary>
	/// Bit 0 of the flags; unlike the other flags, a missing record reports true here.
	/// </summary>
	public bool IsHidden()
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			return true;
		}
		return !((record.GetFlags() & 1) == 0);
	}

	/// <summary>
	/// Each flag setter sets its bit with OR or clears it with AND against the 16-bit complement,
	/// e.g. 0xFFFE for bit 0, leaving every other bit intact.
	/// </summary>
	public void SetHidden(bool value)
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			record = AppendEntry();
		}
		if (value)
		{
			record.SetFlags((short)((ushort)record.GetFlags() | 1u));
			return;
		}
		record.SetFlags((short)((ushort)record.GetFlags() & 0xFFFEu));
	}

	public bool IsLocked()
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			return false;
		}
		return !((record.GetFlags() & 0x400) == 0);
	}

	public void SetLocked(bool value)
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			record = AppendEntry();
		}
		if (value)
		{
			record.SetFlags((short)((ushort)record.GetFlags() | 0x400u));
			return;
		}
		record.SetFlags((short)((ushort)record.GetFlags() & 0xFBFFu));
	}

	public bool IsBold()
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			return false;
		}
		return !((record.GetFlags() & 4) == 0);
	}

	public void SetBold(bool value)
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			record = AppendEntry();
		}
		if (value)
		{
			record.SetFlags((short)((ushort)record.GetFlags() | 4u));
			return;
		}
		record.SetFlags((short)((ushort)record.GetFlags() & 0xFFFBu));
	}

	public bool IsItalic()
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			return false;
		}
		return !((record.GetFlags() & 0x10) == 0);
	}

	public bool IsUnderlined()
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			return false;
		}
		return !((record.GetFlags() & 0x40) == 0);
	}

	public void SetUnderlined(bool value)
	{
		FillRecord record = slide.Animation.Fill();
		if (record == null)
		{
			record = AppendEntry();
		}
		if (value)
		{
			record.SetFlags((short)((ushort)record.GetFlags() | 0x40u));
			return;
		}
		record.SetFlags((short)((ushort)record.GetFlags() & 0xFFBFu));
	}
}
