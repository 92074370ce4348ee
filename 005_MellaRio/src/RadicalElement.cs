/// <summary>
/// Radical node, accepted where the base type accepts it or inside an equation whose context is an
/// argument.
/// </summary>
internal class RadicalElement : NodeScope
{
	internal override bool Accepts(Document document)
	{
		if (base.Accepts(document))
		{
			return true;
		}
		if (document.GetKind() == NodeKind2.Equation)
		{
			return ((EquationNode)document).Context().Kind() == ElementKind.Argument;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.Radical;
	}
}
