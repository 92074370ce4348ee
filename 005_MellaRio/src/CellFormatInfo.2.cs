internal partial class CellFormatInfo
{
	internal string FontName;

	internal string FormatCode;

	internal int Rotation;

	internal bool Wrapped;

	internal int Indent;

	internal bool Shrink;

	internal sprỢ Font;

	internal FillStyle Border;

	internal FillStyle Fill;

	internal CellFormatInfo()
	{
		FontName = null;
		FormatCode = null;
		Rotation = 0;
		Wrapped = false;
		Indent = 0;
		Shrink = false;
	}

	/// <summary>
	/// Compares every field except Indent, Border and Fill; the strings compare by value, and Font
	/// uses sprỢ's != operator.
	/// </summary>
	internal bool IsSameAs(CellFormatInfo A_0)
	{
		if (FontName != A_0.FontName)
		{
			return false;
		}
		if (FormatCode != A_0.FormatCode)
		{
			return false;
		}
		if (Rotation != A_0.Rotation)
		{
			return false;
		}
		if (Wrapped != A_0.Wrapped)
		{
			return false;
		}
		if (Shrink != A_0.Shrink)
		{
			return false;
		}
		if (Font != A_0.Font)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Writes values onto the series. Null strings and a zero Indent are skipped, while the flags,
	/// the rotation and Font are always written. A_1 chooses which of two setters receives Indent.
	/// </summary>
	internal void Apply(ChartSeries A_0, bool A_1)
	{
		if (FontName != null)
		{
			A_0.ᜁ(ValueConverter2.ᝡ(FontName));
		}
		if (FormatCode != null)
		{
			A_0.ᜀ(ValueConverter2.ᝠ(FormatCode));
		}
		if (Indent > 0)
		{
			if (A_1)
			{
				A_0.ᜇ(Indent);
			}
			else
			{
				A_0.ᜂ(Indent);
			}
		}
		A_0.ᜌ(Wrapped);
		A_0.ᜈ(Shrink);
		// Undoes the mapping in Read: Read turns -30 into 120, and here 120 becomes 90 - 120 =
		// -30. Values up to 90, and 255, pass through unchanged.
		if (Rotation != 255 && Rotation > 90)
		{
			A_0.ᜃ(90 - Rotation);
		}
		else
		{
			A_0.ᜃ(Rotation);
		}
		A_0.ᜀ(Font);
	}

	/// <summary>
	/// Returns null unless ᜊ is true on this series or, when ᜄ is between 1 and Count - 1, on the
	/// series at that index in the owner's collection.
	/// </summary>
	internal static CellFormatInfo Read(ChartSeries A_0)
	{
		bool flag = A_0.ᜊ();
		if (!flag && A_0.ᜄ() > 0 && A_0.ᜄ() < A_0.ᜫ().ᝃ().Count)
		{
			ChartSeries parent = A_0.ᜫ().ᝃ().ᜀ(A_0.ᜄ());
			flag = parent.ᜊ();
		}
		if (!flag)
		{
			return null;
		}
		CellFormatInfo info = new CellFormatInfo();
		// FontName and FormatCode stay null unless ᜀ reports flags 25 and 26.
		if (A_0.ᜀ((RecordFlag)25))
		{
			info.FontName = ValueConverter2.ᜄ(A_0.ᜟ());
		}
		if (A_0.ᜀ((RecordFlag)26))
		{
			info.FormatCode = ValueConverter2.ᜃ(A_0.ᜬ());
		}
		int num2 = A_0.sqb();
		if (num2 < 0)
		{
			info.Rotation = 90 - num2;
		}
		else
		{
			info.Rotation = num2;
		}
		info.Wrapped = A_0.sqc();
		info.Indent = A_0.ᜮ();
		info.Shrink = A_0.ᜡ();
		info.Font = A_0.sqh();
		info.Border = A_0.ᜟ();
		info.Fill = A_0.ᜬ();
		return info;
	}
}
