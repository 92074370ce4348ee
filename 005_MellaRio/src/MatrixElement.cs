/// <summary>
/// Matrix node whose fence, rule, centering and compact settings are booleans kept in the shared
/// property store under ids 15310, 15320, 15330, 15340 and 15450. Apart from its kind, it overrides
/// nothing else.
/// </summary>
internal class MatrixElement : NodeScope
{
	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.Matrix;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasLeftFence()
	{
		return (bool)GetProperty(15310);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHasLeftFence(bool value)
	{
		SetProperty(15310, value, !value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasRightFence()
	{
		return (bool)GetProperty(15320);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHasRightFence(bool value)
	{
		// The flag equals the value, so SetHasRightFence(true) passes true and
		// SetHasRightFence(false) passes false.
		SetProperty(15320, value, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool ShowRules()
	{
		return (bool)GetProperty(15330);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetShowRules(bool value)
	{
		SetProperty(15330, value, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Centered()
	{
		return (bool)GetProperty(15340);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCentered(bool value)
	{
		SetProperty(15340, value, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Compact()
	{
		return (bool)GetProperty(15450);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCompact(bool value)
	{
		// Compact is stored under 15450, separate from the 15310 to 15340 run used by the other
		// four settings.
		SetProperty(15450, value, value);
	}
}
