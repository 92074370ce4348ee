internal partial class FontKey
{
	private readonly bool useFontHandle;

	private readonly string familyName;

	private readonly int emSize;

	private readonly System.Drawing.FontStyle style;

	/// <summary>
	/// Holds a font handle that depends only on family and style, because the size is passed
	/// separately to each measurement. Keys that differ only in size can therefore share it.
	/// </summary>
	private FontHandle cachedFont;

	internal FontKey(string familyName, int emSize, System.Drawing.FontStyle style, bool useFontHandle, FontKey previous)
	{
		this.familyName = familyName;
		this.emSize = emSize;
		this.style = style;
		this.useFontHandle = useFontHandle;
		// Reuses the previous key's handle only when family and style both match, which is the
		// case that MatchesStyle tests.
		if (previous != null && familyName == previous.familyName && style == previous.style)
		{
			cachedFont = previous.cachedFont;
		}
	}

	/// <summary>
	/// Sets useFontHandle to false, but a non-null font still makes GetHeight and MeasureCharacter
	/// measure through the handle supplied here.
	/// </summary>
	internal FontKey(string familyName, int emSize, System.Drawing.FontStyle style, FontHandle font)
	{
		this.familyName = familyName;
		this.emSize = emSize;
		this.style = style;
		useFontHandle = false;
		cachedFont = font;
	}

	/// <summary>
	/// Checks reference identity first, then size and style, and compares the name string last. A
	/// null argument throws NullReferenceException at other.emSize.
	/// </summary>
	internal bool Equals(FontKey other)
	{
		if (this == other)
		{
			return true;
		}
		if (emSize != other.emSize || style != other.style)
		{
			return false;
		}
		return familyName == other.familyName;
	}

	internal bool Matches(string name, int size, System.Drawing.FontStyle fontStyle)
	{
		if (fontStyle == style && size == emSize)
		{
			return name == familyName;
		}
		return false;
	}

	internal bool MatchesStyle(string name, System.Drawing.FontStyle fontStyle)
	{
		if (fontStyle == style)
		{
			return name == familyName;
		}
		return false;
	}

	/// <summary>
	/// In handle mode the handle is created from family and style on first use and kept. Otherwise
	/// an existing handle is used, and without one the text is measured by family, size and style
	/// on every call.
	/// </summary>
	internal int GetHeight(string text)
	{
		if (useFontHandle)
		{
			if (cachedFont == null)
			{
				cachedFont = PathConverter.actr(familyName, style);
			}
			return PathConverter.actr(text, cachedFont, emSize);
		}
		if (cachedFont != null)
		{
			return PathConverter.actr(text, cachedFont, emSize);
		}
		return PathConverter.actr(text, familyName, emSize, style);
	}

	internal float MeasureCharacter(char character)
	{
		if (useFontHandle)
		{
			if (cachedFont == null)
			{
				cachedFont = PathConverter.actr(familyName, style);
			}
			return PathConverter.actr(character, cachedFont, emSize);
		}
		if (cachedFont != null)
		{
			return PathConverter.actr(character, cachedFont, emSize);
		}
		return PathConverter.actr(character, familyName, emSize, style);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string get_FamilyName()
	{
		return familyName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int get_EmSize()
	{
		return emSize;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Drawing.FontStyle get_Style()
	{
		return style;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FontHandle get_CachedFont()
	{
		return cachedFont;
	}
}
