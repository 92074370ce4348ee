/// <summary>
/// Inline reference node, accepted where the base type accepts it or inside an equation whose
/// context is an inline target.
/// </summary>
internal class InlineReferenceElement : NodeScope
{
	internal override bool Accepts(Document document)
	{
		if (base.Accepts(document))
		{
			return true;
		}
		if (document.GetKind() == NodeKind2.Equation)
		{
			return ((EquationNode)document).Context().Kind() == ElementKind.InlineTarget;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.InlineReference;
	}
}
