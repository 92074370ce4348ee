/// <summary>
/// Frame node accepted only inside an equation whose context is a flag element. Layout, rows,
/// columns, alignment, border, justification and padding sit in the shared property store, and each
/// setter passes a flag that is true only when the value differs from its zero or default value.
/// The format options are held in a separate field, which Clone handles on its own.
/// </summary>
internal class FrameElement : NodeScope
{
	/// <summary>
	/// Upper bound for SetColumns; larger values are stored as this value instead.
	/// </summary>
	private const int MaxColumns = 31680;

	/// <summary>
	/// Options() returns this same object rather than a copy.
	/// </summary>
	private FormatOptions options = new FormatOptions();

	internal override bool Accepts(Document document)
	{
		if (document.GetKind() == NodeKind2.Equation)
		{
			return ((EquationNode)document).Context().Kind() == ElementKind.Flag;
		}
		return false;
	}

	internal override ElementSnapshot Clone()
	{
		FrameElement obj = (FrameElement)base.Clone();
		// After the base clone is made, the clone's options are set to the result of
		// options.Clone().
		obj.options = options.Clone();
		return obj;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.Frame;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderStyle2 Layout()
	{
		return (BorderStyle2)GetProperty(15230);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLayout(BorderStyle2 style)
	{
		SetProperty(15230, style, style != BorderStyle2.Default);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Rows()
	{
		return (int)GetProperty(15500);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetRows(int value)
	{
		SetProperty(15500, value, value != 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SizeMode2 FrameAlignment()
	{
		return (SizeMode2)GetProperty(15490);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFrameAlignment(SizeMode2 mode)
	{
		SetProperty(15490, mode, mode != default(SizeMode2));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Columns()
	{
		return (int)GetProperty(15480);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetColumns(int value)
	{
		// This clamps only from above: SetColumns(40000) stores 31680, while zero and negative
		// values pass through unchanged.
		if (value > MaxColumns)
		{
			value = MaxColumns;
		}
		// The flag is tested after clamping, so 40000 stores 31680 with a true flag, and 0 gives a
		// false flag.
		SetProperty(15480, value, value != 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Bordered()
	{
		return (bool)GetProperty(15470);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBordered(bool value)
	{
		SetProperty(15470, value, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SizeMode2 Justify()
	{
		return (SizeMode2)GetProperty(15270);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetJustify(SizeMode2 mode)
	{
		SetProperty(15270, mode, mode != default(SizeMode2));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Padding()
	{
		return (int)GetProperty(15260);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPadding(int value)
	{
		SetProperty(15260, value, value != 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FormatOptions Options()
	{
		return options;
	}
}
