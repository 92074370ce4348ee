internal partial class FontSelection : FontControlBase
{
	internal FontSelection(string A_0, int A_1, System.Drawing.FontStyle A_2, bool A_3) : base(A_3)
	{
		anmk = true;
		tde = new FontHandle(A_0, A_1, A_2, true, (FontHandle)null);
		__n4b227777d4dd1fc61c6f884f();
	}

	/// <summary>
	/// Stores the requested name, size and style and clears the ready flag, so IsReady returns
	/// false until ApplyPendingFont marks it ready.
	/// </summary>
	internal void SetFont(string A_0, int A_1, System.Drawing.FontStyle A_2)
	{
		anml = true;
		anmk = false;
		anmm = A_0;
		anmn = A_1;
		anmo = A_2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override bool IsReady()
	{
		return anmk;
	}

	protected override void ResetState()
	{
	}

	protected override void ApplyPendingFont()
	{
		// With no pending name, nothing is built and the control is marked ready.
		if (anmm == null)
		{
			anmk = true;
		}
		else if (!tde.jqx(anmm, anmo))
		{
			tdf = new FontHandle(anmm, anmn, anmo, tde.jra());
			tdi();
		}
		else if (tde.jqx() == anmn)
		{
			anmk = true;
		}
		else
		{
			// When tdf already matches the pending name and style, an equal size returns without
			// rebuilding.
			if (tdf != null && tdf.jqx(anmm, anmo))
			{
				if (tdf.jqx() == anmn)
				{
					return;
				}
				if (tdf.jra() != null)
				{
					tdf = new FontHandle(anmm, anmn, anmo, tdf.jra());
					tdi();
					return;
				}
			}
			tdf = new FontHandle(anmm, anmn, anmo, tde.jra());
			tdi();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override double __n4e07408562bedb8b60ce05c1()
	{
		return anmp;
	}

	/// <summary>
	/// Sets the value that the override above returns.
	/// </summary>
	public void SetScale(double A_0)
	{
		anmp = A_0;
	}
}
