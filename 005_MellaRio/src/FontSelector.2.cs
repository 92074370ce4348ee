/// <summary>
/// Keeps a base FontHolder roa built in the constructor, and a possible replacement rob. SetFont
/// only records the pending name, size and style and clears the loaded flag. RebuildFont then marks
/// the font loaded when no name is pending or when roa matches the name, style and size. It leaves
/// rob alone when rob already matches exactly. Otherwise it builds a new rob from roa's or rob's
/// ieh and calls rof. Scale stores the factor that the override returns.
/// </summary>
internal class FontSelector : FontSelectorBase
{
	internal FontSelector(string A_0, int A_1, System.Drawing.FontStyle A_2, bool A_3)
		: base(A_3)
	{
		alvf = true;
		roa = new FontHolder(A_0, A_1, A_2, true, (FontHolder)null);
		roe();
	}

	internal void SetFont(string A_0, int A_1, System.Drawing.FontStyle A_2)
	{
		alvg = true;
		alvf = false;
		alvh = A_0;
		alvi = A_1;
		alvj = A_2;
	}

	protected override bool IsLoaded()
	{
		return alvf;
	}

	protected override void OnReset()
	{
	}

	protected override void RebuildFont()
	{
		if (alvh == null)
		{
			alvf = true;
		}
		else if (!roa.iee(alvh, alvj))
		{
			rob = new FontHolder(alvh, alvi, alvj, roa.ieh());
			rof();
		}
		else if (roa.iee() == alvi)
		{
			alvf = true;
		}
		else if (rob != null && rob.iee(alvh, alvj))
		{
			if (rob.iee() == alvi)
			{
				return;
			}
			if (rob.ieh() == null)
			{
				rob = new FontHolder(alvh, alvi, alvj, roa.ieh());
			}
			else
			{
				rob = new FontHolder(alvh, alvi, alvj, rob.ieh());
			}
			rof();
		}
		else
		{
			rob = new FontHolder(alvh, alvi, alvj, roa.ieh());
			rof();
		}
	}

	public override double __n4e07408562bedb8b60ce05c1()
	{
		return alvk;
	}

	public void Scale(double A_0)
	{
		alvk = A_0;
	}
}
