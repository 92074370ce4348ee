/*
 * Exposes numbered entries of a BlockWriter as typed properties. Values are read through azdo,
 * written through azdp and tested for presence through azdt, and the header and footer offsets and
 * the top and bottom margins sit at ids 320 to 323. Each ColorSpaceKind is cast to an id, and its
 * parity picks which margin span converts it, so changing a margin or offset changes later
 * conversions.
 */
using System.Collections;

internal class ColorSpaceSource
{
	private RecordBase owner;
	
	private BlockWriter propertySet;
	
	/// <summary>
	/// Created on first use by EnsureItems, so direct reads of this field can see null.
	/// </summary>
	internal ArrayList cachedItems;
	
	internal ArrayList EnsureItems
	{
		get
		{
			if(this.cachedItems == null)
			{
				this.cachedItems = new ArrayList();
			}
			return this.cachedItems;
		}
	}
	
	internal ColorSpaceSource(RecordBase owner, BlockWriter propertySet)
	{
		this.propertySet = propertySet;
		this.owner = owner;
	}
	
	internal BlockWriter PropertySet
	{
		get { return this.propertySet; }
	}
	
	internal int HeaderOffset
	{
		get { return this.PropertySet.azdo(320, 0); }
		set { this.PropertySet.azdp(320, 0, value); }
	}
	
	internal int FooterOffset
	{
		get { return this.PropertySet.azdo(321, 0); }
		set { this.PropertySet.azdp(321, 0, value); }
	}
	
	internal int TopMargin
	{
		// The getter passes 21600 as azdo's second argument while the setter passes 0 to azdp.
		get { return this.PropertySet.azdo(322, 21600); }
		set { this.PropertySet.azdp(322, 0, value); }
	}
	
	internal int BottomMargin
	{
		get { return this.PropertySet.azdo(323, 21600); }
		set { this.PropertySet.azdp(323, 0, value); }
	}
	
	internal int GetProperty(int id)
	{
		return this.PropertySet.azdo((ushort) id, 0);
	}
	
	internal int GetScaled(ColorSpaceKind kind)
	{
		return this.PropertySet.azdo((ushort) kind, 0);
	}
	
	internal void SetScaled(ColorSpaceKind kind, int value)
	{
		this.PropertySet.azdp((ushort) kind, 0, value);
	}
	
	internal int ComputeRatio(ColorSpaceKind kind)
	{
		int num = this.PropertySet.azdo((ushort) kind, 0);
		// Odd kinds divide by TopMargin minus HeaderOffset, even kinds by BottomMargin minus
		// FooterOffset, then scale by 100000 and subtract 50000; a stored 10800 over a span of
		// 21600 gives 50000 minus 50000, that is 0.
		if((int) kind % 2 == 1)
		{
			double num2 = (double)(num * 100000f / (float)(this.TopMargin - this.HeaderOffset));
			return (int)(num2 - 50000.0);
		}
		double num3 = (double)(num * 100000f / (float)(this.BottomMargin - this.FooterOffset));
		return (int)(num3 - 50000.0);
	}
	
	internal int ComputeScaledValue(ColorSpaceKind kind)
	{
		// With no entry, fixed results are returned: -8333 for odd kinds, 18750 for even ones.
		if(this.PropertySet.azdt((ushort) kind) == null)
		{
			if((int) kind % 2 != 0)
			{
				return -8333;
			}
			return 18750;
		}
		int num3 = this.PropertySet.azdo((ushort) kind, 0);
		// Spans pair with parity the other way round from ComputeRatio, and no 50000 shift is
		// applied.
		if((int) kind % 2 != 0)
		{
			double num5 = (double)(num3 * 100000f / (float)(this.BottomMargin - this.FooterOffset));
			return (int)num5;
		}
		double num4 = (double)(num3 * 100000f / (float)(this.TopMargin - this.HeaderOffset));
		return (int)num4;
	}
	
	internal void SetScaledValue(ColorSpaceKind kind, int value)
	{
		// Reverses ComputeRatio by adding 50000 back, scaling by the parity's span and adding 0.5
		// so truncation rounds; 0 over a span of 21600 stores 10800.
		int num = value + 50000;
		if((int) kind % 2 != 1)
		{
			num = (int)(num * (float)(this.BottomMargin - this.FooterOffset) / 100000f + 0.5);
		}
		else
		{
			num = (int)(num * (float)(this.TopMargin - this.HeaderOffset) / 100000f + 0.5);
		}
		this.PropertySet.azdp((ushort) kind, 0, num);
	}
	
	internal bool HasProperty(ColorSpaceKind kind)
	{
		return this.PropertySet.azdt((ushort) kind) != null;
	}
	
	internal bool HasProperty(int id)
	{
		return this.PropertySet.azdt((ushort) id) != null;
	}
	
	internal bool HasAnyProperty()
	{
		// Checks ids 320 to 335 plus 383, so the margins and offsets count.
		for(int i = 320; i < 336; i++)
		{
			if (this.PropertySet.azdt((ushort) i) != null)
			{
				return true;
			}
		}
		return this.PropertySet.azdt(383) != null;
	}
	
	internal int CountProperties()
	{
		int num = 0;
		// Counts only ids 327 to 335, nine in all.
		for (int i = 327; i < 336; i++)
		{
			if(this.PropertySet.azdt((ushort) i) != null)
			{
				num++;
			}
		}
		return num;
	}
}
