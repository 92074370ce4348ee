/// <summary>
/// Reference node accepted only inside an equation whose context is a reference start or end,
/// without the base check. Its role is stored as property 15460.
/// </summary>
internal class ReferenceElement : NodeScope
{
	internal override bool Accepts(Document document)
	{
		if (document.GetKind() == NodeKind2.Equation)
		{
			NodeScope scope = ((EquationNode)document).Context();
			// Context() is called once, and its result is reused for both kind comparisons.
			return scope.Kind() == ElementKind.ReferenceEnd || scope.Kind() == ElementKind.ReferenceStart;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.Reference;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ElementRole Role()
	{
		return (ElementRole)GetProperty(15460);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetRole(ElementRole role)
	{
		// The flag is false only for the enum's default role.
		SetProperty(15460, role, role != default(ElementRole));
	}
}
