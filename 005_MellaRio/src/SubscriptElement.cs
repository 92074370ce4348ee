/// <summary>
/// Subscript node, accepted where the base type accepts it or inside an equation whose context is a
/// script base.
/// </summary>
internal class SubscriptElement : NodeScope
{
	internal override bool Accepts(Document document)
	{
		if (base.Accepts(document))
		{
			return true;
		}
		if (document.GetKind() == NodeKind2.Equation)
		{
			return ((EquationNode)document).Context().Kind() == ElementKind.ScriptBase;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.Subscript;
	}
}
