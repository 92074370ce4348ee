/// <summary>
/// Delimiter group whose opening and closing characters, separator, spacing and alignment live in
/// the shared property store. The three character constants give the values for which each
/// character setter passes a false flag. For example, SetOpenDelimiter('[') passes true and
/// SetOpenDelimiter('(') passes false.
/// </summary>
internal class TextDelimiters : NodeScope
{
	internal const char OpenDelimiterChar = '(';

	internal const char CloseDelimiterChar = ')';

	internal const char SeparatorChar = '│';

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.Delimiters;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal char OpenDelimiter()
	{
		return (char)GetProperty(15180);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOpenDelimiter(char value)
	{
		SetProperty(15180, value, value != '(');
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal char CloseDelimiter()
	{
		return (char)GetProperty(15190);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCloseDelimiter(char value)
	{
		SetProperty(15190, value, value != ')');
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal char Separator()
	{
		return (char)GetProperty(15200);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSeparator(char value)
	{
		// The flag is false only for the separator '│'; a plain '|' passes true.
		SetProperty(15200, value, value != '│');
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool UseSpacing()
	{
		return (bool)GetProperty(15210);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetUseSpacing(bool value)
	{
		// The flag equals the value, so it is true only when spacing is turned on.
		SetProperty(15210, value, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Alignment Alignment()
	{
		return (Alignment)GetProperty(15220);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetAlignment(Alignment alignment)
	{
		// The flag is false only for the enum's default alignment.
		SetProperty(15220, alignment, alignment != default(Alignment));
	}
}
