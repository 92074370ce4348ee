internal partial class FontHolder : ComponentBase
{
	internal FontHolder(string name, int size, System.Drawing.FontStyle style, bool state)
		: base(state)
	{
		fontReady = true;
		tck = new FontSpec(name, size, style, true, null);
		__n4b227777d4dd1fc61c6f884f();
	}

	/// <summary>
	/// Only stores the request; IsDirty then reports true until fontReady is set again.
	/// </summary>
	internal void SetFont(string name, int size, System.Drawing.FontStyle style)
	{
		fontRequested = true;
		fontReady = false;
		pendingName = name;
		pendingSize = size;
		pendingStyle = style;
	}

	protected override bool IsDirty => !fontReady;

	protected override void OnFontChanged()
	{
	}

	/// <summary>
	/// tck is never replaced here; tcl is rebuilt and tco() called unless tck or tcl already
	/// matches the pending name, style and size, and a rebuilt tcl reuses tcl.jqk() when set, else
	/// tck.jqk().
	/// </summary>
	protected override void ApplyFont()
	{
		if (pendingName == null)
		{
			fontReady = true;
			return;
		}
		if (tck.jqh(pendingName, pendingStyle) && tck.jqh() == pendingSize)
		{
			fontReady = true;
			return;
		}
		if (tcl != null && tcl.jqh(pendingName, pendingStyle))
		{
			if (tcl.jqh() == pendingSize)
			{
				return;
			}
			if (tcl.jqk() != null)
			{
				tcl = new FontSpec(pendingName, pendingSize, pendingStyle, tcl.jqk());
				tco();
				return;
			}
		}
		tcl = new FontSpec(pendingName, pendingSize, pendingStyle, tck.jqk());
		tco();
	}

	public override double Size => fontSize;

	/// <summary>
	/// fontSize is kept apart from the pending size that ApplyFont uses.
	/// </summary>
	public void SetSize(double size)
	{
		fontSize = size;
	}
}
