/// <summary>
/// Captures option values from a CellInfo, writes them back to another, and compares two captured
/// sets. FromElement reads values by attribute name, two optional child values, and an integer code
/// that sets isEnabled and isLocked. ApplyOptions writes each non-null value back under the
/// matching AttributeName, and AreEqual compares all fields.
/// </summary>
internal class SheetOptions2
{
	internal int version;

	internal XmlValue title;

	internal XmlValue label;

	internal XmlValue prefix;

	internal XmlValue suffix;

	internal XmlValue format;

	internal XmlValue range;

	internal XmlValue filter;

	internal bool isEnabled;

	internal bool isLocked;

	private void WriteValue(XmlValue value, sprắ target)
	{
		// The svp array is passed on only when it is non-empty, while value.ᜁ is passed to
		// target.xke in every case.
		if (value.svp != null && value.svp.Length > 0)
		{
			target.ᜁ(ValueConverter2.ᝢ(value.svp));
		}
		target.xke.ᜁ(value.ᜁ);
	}

	internal void ApplyOptions(CellInfo info)
	{
		if (title != null)
		{
			WriteValue(title, info.ᜑ().ᜀ(AttributeName.ᜅ));
		}
		if (prefix != null)
		{
			WriteValue(prefix, info.ᜑ().ᜀ(AttributeName.ᜀ));
		}
		if (label != null)
		{
			WriteValue(label, info.ᜑ().ᜀ(AttributeName.ᜃ));
		}
		if (suffix != null)
		{
			WriteValue(suffix, info.ᜑ().ᜀ(AttributeName.ᜄ));
		}
		if (range != null)
		{
			// Range and filter get a new sprắ attached to info.ᜑ() before writing, unlike the four
			// values above, which come from info.ᜑ().ᜀ.
			info.ᜑ().ᜁ(new sprắ(info.ᜑ(), AttributeName.ᜆ));
			WriteValue(range, info.ᜑ().ᜇ());
		}
		if (filter != null)
		{
			info.ᜑ().ᜀ(new sprắ(info.ᜑ(), AttributeName.ᜇ));
			WriteValue(filter, info.ᜑ().ᜃ());
		}
		if (format != null)
		{
			// When both flags are true (code 3), the same format value is written under two
			// attribute names, ᜁ and ᜂ.
			if (isEnabled)
			{
				WriteValue(format, info.ᜑ().ᜀ(AttributeName.ᜁ));
			}
			if (isLocked)
			{
				WriteValue(format, info.ᜑ().ᜀ(AttributeName.ᜂ));
			}
		}
	}

	internal static SheetOptions2 FromElement(CellInfo info)
	{
		SheetOptions2 options = new SheetOptions2();
		options.title = XmlValue.ᜀ(info, AttributeName.ᜅ);
		options.label = XmlValue.ᜀ(info, AttributeName.ᜃ);
		options.prefix = XmlValue.ᜀ(info, AttributeName.ᜀ);
		options.suffix = XmlValue.ᜀ(info, AttributeName.ᜄ);
		if (info.ᜑ().ᜇ() != null)
		{
			options.range = XmlValue.ᜀ(info.ᜑ().ᜇ());
		}
		if (info.ᜑ().ᜃ() != null)
		{
			options.filter = XmlValue.ᜀ(info.ᜑ().ᜃ());
		}
		// Code 1 sets isEnabled, 2 sets isLocked, and 3 sets both. Any other value, including 0,
		// leaves both false.
		switch (info.ᜑ().ᜂ())
		{
		case 1:
			options.isEnabled = true;
			options.isLocked = false;
			break;
		default:
			options.isEnabled = false;
			options.isLocked = false;
			break;
		case 3:
			options.isEnabled = true;
			options.isLocked = true;
			break;
		case 2:
			options.isEnabled = false;
			options.isLocked = true;
			break;
		}
		// Format comes from ᜁ when enabled, otherwise from ᜂ when only locked. With neither flag
		// it stays null, so ApplyOptions writes no format.
		if (options.isEnabled)
		{
			options.format = XmlValue.ᜀ(info, AttributeName.ᜁ);
		}
		else if (options.isLocked)
		{
			options.format = XmlValue.ᜀ(info, AttributeName.ᜂ);
		}
		return options;
	}

	/// <summary>
	/// Two nulls are equal and a single null is not. Otherwise fields are checked in turn, and the
	/// first difference returns false.
	/// </summary>
	internal static bool AreEqual(SheetOptions2 first, SheetOptions2 second)
	{
		if (first == null)
		{
			return second == null;
		}
		if (second == null)
		{
			return false;
		}
		if (!XmlValue.ᜀ(first.title, second.title))
		{
			return false;
		}
		if (!XmlValue.ᜀ(first.label, second.label))
		{
			return false;
		}
		if (!XmlValue.ᜀ(first.prefix, second.prefix))
		{
			return false;
		}
		if (!XmlValue.ᜀ(first.suffix, second.suffix))
		{
			return false;
		}
		if (!XmlValue.ᜀ(first.range, second.range))
		{
			return false;
		}
		if (!XmlValue.ᜀ(first.filter, second.filter))
		{
			return false;
		}
		if (first.isEnabled != second.isEnabled)
		{
			return false;
		}
		if (first.isLocked != second.isLocked)
		{
			return false;
		}
		if (!XmlValue.ᜀ(first.format, second.format))
		{
			return false;
		}
		return true;
	}
}
