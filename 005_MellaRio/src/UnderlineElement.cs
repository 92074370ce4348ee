/// <summary>
/// Underline node accepted where the base type accepts it, or inside an equation whose context is
/// an argument or a limit. Its highlighted setting is a boolean stored in the property store under
/// id 15550.
/// </summary>
internal class UnderlineElement : NodeScope
{
	internal override bool Accepts(Document document)
	{
		if (!base.Accepts(document))
		{
			if (document.GetKind() != NodeKind2.Equation)
			{
				return false;
			}
			ElementKind kind = ((EquationNode)document).Context().Kind();
			if (kind != ElementKind.Argument)
			{
				return kind == ElementKind.Limit;
			}
			return true;
		}
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.Underline;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Highlighted()
	{
		return (bool)GetProperty(15550);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHighlighted(bool value)
	{
		SetProperty(15550, value, value);
	}
}
