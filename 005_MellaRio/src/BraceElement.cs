/// <summary>
/// Brace node whose symbol, placement and spacing live in the shared property store under ids
/// 15280, 15290 and 15300. Each setter passes a flag that is true only when the value differs from
/// the constant BraceChar, from PositionKind.Bottom or from the enum's default value.
/// </summary>
internal class BraceElement : NodeScope
{
	internal const char BraceChar = '⏟';

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.Brace;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal char Symbol()
	{
		return (char)GetProperty(15280);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSymbol(char value)
	{
		// SetSymbol('⏟') passes a false flag, while any other character, such as '⏞', passes true.
		SetProperty(15280, value, value != '⏟');
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PositionKind Placement()
	{
		return (PositionKind)GetProperty(15290);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPlacement(PositionKind position)
	{
		SetProperty(15290, position, position != PositionKind.Bottom);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Direction Spacing()
	{
		return (Direction)GetProperty(15300);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSpacing(Direction direction)
	{
		SetProperty(15300, direction, direction != default(Direction));
	}
}
