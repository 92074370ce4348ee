/// <summary>
/// Fraction node accepted only inside an equation whose context is a leaf, without consulting the
/// base check. Its column alignment is stored as property 15010.
/// </summary>
internal class FractionElement : NodeScope
{
	internal override bool Accepts(Document document)
	{
		if (document.GetKind() == NodeKind2.Equation)
		{
			return ((EquationNode)document).Context().Kind() == ElementKind.Leaf;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.Fraction;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ColumnAlign2 ColumnAlign()
	{
		return (ColumnAlign2)GetProperty(15010);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetColumnAlign(ColumnAlign2 align)
	{
		// The flag is false for Center and true for any other alignment.
		SetProperty(15010, align, align != ColumnAlign2.Center);
	}
}
