/// <summary>
/// Operator node accepted where the base type accepts it, or inside an equation whose context is an
/// argument or a limit. Any other document kind is rejected.
/// </summary>
internal class OperatorElement : NodeScope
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
		return ElementKind.Operator;
	}
}
