/// <summary>
/// Formats numbers with a scientific format section, turning its characters into a .NET format
/// string in xij. While parsing, ᜂ ends as the count of characters before the decimal point, or
/// before the 'E' when there is none. Above 1, a second format ᜄ is built from the part after the
/// '.' or 'E' and is used for values whose exponent magnitude is at most ᜂ.
/// </summary>
internal class ScientificFormatSection : sprា
{
	internal ScientificFormatSection(sprᢓ owner, string format)
		: base(owner, format)
	{
		ApplyFormatInfo(eve.ᜁ());
	}

	protected override void ᜀ(char[] chars, int start, int end)
	{
		ᜂ = -1;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(end - start + 1);
		ᜄ(chars, start, end, stringBuilder);
		xij = stringBuilder.ToString();
		if (ᜂ <= 1)
		{
			return;
		}
		if (ghk.ᜂ() <= -1)
		{
			ᜄ = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + xij.Substring(xij.IndexOf('E'));
		}
		else
		{
			ᜄ = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + xij.Substring(xij.IndexOf('.'));
		}
	}

	protected override int ᜀ(char[] chars, int index, int end, System.Text.StringBuilder builder)
	{
		char c = chars[index];
		if (c == '.')
		{
			if (ᜂ == -1)
			{
				// A point stores -length-2 so it stays below the -1 sentinel; a later 'E' turns it
				// back: a point at length 3 gives -5, then 3.
				ᜂ = -builder.Length - 2;
			}
			return base.ᜀ(chars, index, end, builder);
		}
		if (c != 'E' && c != 'e')
		{
			return base.ᜀ(chars, index, end, builder);
		}
		if (ᜂ >= 0)
		{
			return base.ᜀ(chars, index, end, builder);
		}
		if (ᜂ == -1)
		{
			ᜂ = builder.Length;
		}
		else
		{
			ᜂ = -ᜂ - 2;
		}
		builder.Append('E');
		index++;
		return index;
	}

	protected override double ᜀ(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		return sprᵒ.ᜀ(value, ghk.ᜆ());
	}

	internal override void ᜀ(bfa cell, double value, ast output)
	{
		string text = null;
		if (ᜂ > 1 && value != 0.0)
		{
			// With ᜂ 3, 500 has exponent 2 and uses ᜄ; 12345 has exponent 4 and keeps xij.
			int exponent = (int)System.Math.Log10(System.Math.Abs(value));
			if (System.Math.Abs(exponent) <= ᜂ)
			{
				text = value.ToString(ᜄ, xii);
			}
		}
		if (text == null)
		{
			text = value.ToString(xij, xii);
		}
		// When ᜃ is missing it is inserted before the 'E' or, with no recorded position, appended.
		if (ghk.ᜂ() > -1 && text.IndexOf(ᜃ) < 0)
		{
			if (ᜂ <= -1)
			{
				text += ᜃ;
			}
			else
			{
				int exponentIndex = text.IndexOf('E');
				text = text.Substring(0, exponentIndex) + ᜃ + text.Substring(exponentIndex);
			}
		}
		output.ᜀ(bwp.ᜂ, text);
	}

	private void ApplyFormatInfo(sa culture)
	{
		xii = culture.ᜃ();
		ᜃ = culture.ᜊ().ᜈ();
	}

	public override void ᜎ(sa culture)
	{
		ApplyFormatInfo(culture);
	}
}
