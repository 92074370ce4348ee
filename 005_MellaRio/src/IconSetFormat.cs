/// <summary>
/// Holds icon-set settings: type, show-value, reverse-order and percent flags, a criteria list and
/// an optional icon list. Setting a type drops the icons and rebuilds default criteria when the
/// count differs from bdb.ᜀ(type). Icons() lazily makes one hz per criterion. Once icons exist,
/// IconSetType() reports bfs.Custom.
/// </summary>
internal class IconSetFormat
{
	private bool reverseOrder;
	internal sprⱮ icons;
	private boi criteria;
	private sprₖ owner;
	public sprⱮ Icons()
	{
		if (icons == null)
		{
			int count = criteria.Count;
			// Creating icons here makes HasIcons() true, so IconSetType() returns bfs.Custom from
			// then on.
			CreateIcons(count);
		}
		return icons;
	}

	private bfs iconSetType = bfs.ᜆ;
	private bool showValue = true;
	private bool isPercent = true;
	internal IconSetFormat(sprₖ owner)
	{
		this.owner = owner;
		criteria = new boi(owner);
		criteria.ᜁ = true;
	}

	private void CreateIcons(int count)
	{
		icons = new sprⱮ();
		for (int i = 0; i < count; i++)
		{
			hz value = new hz(iconSetType, i);
			icons.ᜀ(value);
		}
	}

	internal void CopyFrom(IconSetFormat source, anb context, int rowOffset, int columnOffset)
	{
		showValue = source.showValue;
		isPercent = source.isPercent;
		reverseOrder = source.reverseOrder;
		iconSetType = source.iconSetType;
		criteria.ᜀ(source.criteria, context, rowOffset, columnOffset);
		// When the source has no icons, this object's existing icon list is left untouched.
		if (source.icons != null && source.icons.Count > 0)
		{
			icons = new sprⱮ();
			icons.ᜀ(source.icons);
		}
	}

	internal static IconSetFormat Create(sprₖ owner)
	{
		IconSetFormat format = new IconSetFormat(owner);
		format.IconSetType(bfs.ᜆ);
		return format;
	}

	/// <summary>
	/// Even percentile splits starting at 0; for 4 icons that gives 0, 25, 50, 75. Any other count
	/// adds nothing, which leaves the list empty.
	/// </summary>
	private void AddDefaultCriteria(int count)
	{
		switch (count)
		{
		case 3:
			criteria.ᜀ(new sprᢙ(owner, bbr.ᜄ, (object)0));
			criteria.ᜀ(new sprᢙ(owner, bbr.ᜄ, (object)33));
			criteria.ᜀ(new sprᢙ(owner, bbr.ᜄ, (object)67));
			break;
		case 4:
			criteria.ᜀ(new sprᢙ(owner, bbr.ᜄ, (object)0));
			criteria.ᜀ(new sprᢙ(owner, bbr.ᜄ, (object)25));
			criteria.ᜀ(new sprᢙ(owner, bbr.ᜄ, (object)50));
			criteria.ᜀ(new sprᢙ(owner, bbr.ᜄ, (object)75));
			break;
		case 5:
			criteria.ᜀ(new sprᢙ(owner, bbr.ᜄ, (object)0));
			criteria.ᜀ(new sprᢙ(owner, bbr.ᜄ, (object)20));
			criteria.ᜀ(new sprᢙ(owner, bbr.ᜄ, (object)40));
			criteria.ᜀ(new sprᢙ(owner, bbr.ᜄ, (object)60));
			criteria.ᜀ(new sprᢙ(owner, bbr.ᜄ, (object)80));
			break;
		}
	}

	public boi Criteria()
	{
		return criteria;
	}

	public bfs IconSetType()
	{
		// Custom icons take precedence over the stored type.
		if (HasIcons())
		{
			return bfs.Custom;
		}
		return iconSetType;
	}

	public void IconSetType(bfs value)
	{
		iconSetType = value;
		icons = null;
		int expected = bdb.ᜀ(iconSetType);
		int count = criteria.Count;
		try
		{
			// Matching counts keep the existing criteria and their thresholds.
			if (count != expected)
			{
				criteria.Clear();
				AddDefaultCriteria(expected);
			}
		}
		catch
		{
		}
	}

	public bool HasIcons()
	{
		bool result;
		if (icons == null)
		{
			result = false;
		}
		else
		{
			result = (icons.Count != 0);
		}
		return result;
	}

	/// <summary>
	/// Unlike the public setter, this keeps the icons and criteria as they are.
	/// </summary>
	internal void SetIconSetTypeOnly(bfs value)
	{
		iconSetType = value;
	}

	public bool ShowValue()
	{
		return showValue;
	}

	public void ShowValue(bool value)
	{
		showValue = value;
	}

	public bool ReverseOrder()
	{
		return reverseOrder;
	}

	public void ReverseOrder(bool value)
	{
		reverseOrder = value;
	}

	internal bool IsPercent()
	{
		return isPercent;
	}

	internal void IsPercent(bool value)
	{
		isPercent = value;
	}
}
