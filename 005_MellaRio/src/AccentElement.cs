/// <summary>
/// Accent node in the equation tree: it is accepted wherever the base type accepts it, and also
/// inside an equation whose context is an accent base. Its one setting is stored as property 15540.
/// </summary>
internal class AccentElement : NodeScope
{
	internal override bool Accepts(Document document)
	{
		if (base.Accepts(document))
		{
			return true;
		}
		if (document.GetKind() == NodeKind2.Equation)
		{
			return ((EquationNode)document).Context().Kind() == ElementKind.AccentBase;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.Accent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Emphasized()
	{
		return (bool)GetProperty(15540);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetEmphasized(bool value)
	{
		// The flag passed to SetProperty is the value itself, so it is true only when emphasis is
		// turned on.
		SetProperty(15540, value, value);
	}
}
