/// <summary>
/// Integral node that takes the base acceptance test and widens it to equations whose context is an
/// argument or a limit. Its sign, limits display, style, inline and stretch settings are kept in
/// the property store. The sign setter's flag is false only for the constant IntegralSign, and the
/// style setter's flag is false only for IntegralKind.Default.
/// </summary>
internal class IntegralElement : NodeScope
{
	internal const char IntegralSign = '∫';

	internal override bool Accepts(Document document)
	{
		if (!base.Accepts(document))
		{
			if (document.GetKind() == NodeKind2.Equation)
			{
				ElementKind kind = ((EquationNode)document).Context().Kind();
				// Argument returns true at once; any other kind is true only if it is Limit, so a
				// Leaf context gives false.
				if (kind != ElementKind.Argument)
				{
					return kind == ElementKind.Limit;
				}
				return true;
			}
			return false;
		}
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.Integral;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal char Sign()
	{
		return (char)GetProperty(15045);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSign(char value)
	{
		// SetSign('∫') passes a false flag; a different sign character such as '∮' passes true.
		SetProperty(15045, value, value != '∫');
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool ShowLimits()
	{
		return (bool)GetProperty(15210);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetShowLimits(bool value)
	{
		// For the boolean settings the flag equals the value, so it is true only when the setting
		// is turned on.
		SetProperty(15210, value, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal IntegralKind Style()
	{
		return (IntegralKind)GetProperty(15510);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetStyle(IntegralKind kind)
	{
		SetProperty(15510, kind, kind != IntegralKind.Default);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Inline()
	{
		return (bool)GetProperty(15520);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetInline(bool value)
	{
		SetProperty(15520, value, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Stretch()
	{
		return (bool)GetProperty(15530);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetStretch(bool value)
	{
		SetProperty(15530, value, value);
	}
}
