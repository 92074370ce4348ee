/*
 * Keeps an ordered list of villis elements and answers lookups over it by kind, owner, target,
 * used flag and hidden flag. New elements come in through mmibAwp, which numbers each one by the
 * current count, or through deadIyih, which appends a ready-made element as it is. The queries
 * that report a position (fuifGluk, itemAt, soonTech) first sort a copy with a Lovelace comparer,
 * so their positions follow that comparer's order, not insertion order. The constructor creates
 * several lists and two Hologram objects, which are only stored and handed out through get and set
 * pairs, and each IrmmIm member just forwards to its public counterpart.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UrgPresentation
{
/// <summary>
/// Items are stored in the CollectionBase inner list and read back by casting to Bloww or villis,
/// so anything added must be a villis or those casts fail.
/// </summary>
[DefaultMember("Item")]
internal class ohhdir : CollectionBase, IrmmIm
{
	/// <summary>
	/// This is the TartanDrum given to every villis that mmibAwp builds.
	/// </summary>
	private TartanDrum anogBoy;

	/// <summary>
	/// Returned by thafRik and, through it, by IrmmIm.botaBaf; it is made in the constructor and
	/// nothing here replaces it.
	/// </summary>
	private Hologram kaahGoo;

	/// <summary>
	/// Returned by dwairNeu and IrmmIm.hadsClos; like kaahGoo, it is made once in the constructor.
	/// </summary>
	private Hologram izihIgth;

	private ArrayList idoeEwg;

	private ArrayList glirDid;

	internal bool salwDrath;

	internal bool athlKuc;

	/// <summary>
	/// Unlike the other lists, kuauSath and awsmJrum start as null, so thuajhad and nitpNuaf return
	/// null until keaceldd or thiufips has run.
	/// </summary>
	private ArrayList[] kuauSath;

	private ArrayList[] awsmJrum;

	/// <summary>
	/// haacCukl has a getter but no setter, so every caller of edunBoos gets the same list
	/// instance.
	/// </summary>
	private ArrayList haacCukl;

	internal ohhdir(TartanDrum roodPaag)
	{
		anogBoy = roodPaag;
		kaahGoo = new Hologram(null);
		izihIgth = new Hologram(null);
		idoeEwg = new ArrayList();
		glirDid = new ArrayList();
		haacCukl = new ArrayList();
	}

	[SpecialName]
	public Weirold thafRik()
	{
		return kaahGoo;
	}

	Weirold IrmmIm.botaBaf()
	{
		return thafRik();
	}

	[SpecialName]
	public Weirold dwairNeu()
	{
		return izihIgth;
	}

	Weirold IrmmIm.hadsClos()
	{
		return dwairNeu();
	}

	[SpecialName]
	internal ArrayList keutLoic()
	{
		return idoeEwg;
	}

	[SpecialName]
	internal void quutoots(ArrayList oldsEkk)
	{
		// The reference is stored as is, so later changes the caller makes to that list show
		// through keutLoic.
		idoeEwg = oldsEkk;
	}

	[SpecialName]
	internal ArrayList swuxEef()
	{
		return glirDid;
	}

	[SpecialName]
	internal void lirjirt(ArrayList juxzOls)
	{
		glirDid = juxzOls;
	}

	[SpecialName]
	internal ArrayList[] thuajhad()
	{
		return kuauSath;
	}

	[SpecialName]
	internal void keaceldd(ArrayList[] trikOsk)
	{
		kuauSath = trikOsk;
	}

	[SpecialName]
	internal ArrayList edunBoos()
	{
		return haacCukl;
	}

	[SpecialName]
	internal ArrayList[] nitpNuaf()
	{
		return awsmJrum;
	}

	[SpecialName]
	internal void thiufips(ArrayList[] ywirNaal)
	{
		awsmJrum = ywirNaal;
	}

	[SpecialName]
	public Bloww googMelv(int ttarZacx)
	{
		return (Bloww)InnerList[ttarZacx];
	}

	internal villis tunnBof(int weelGniz)
	{
		return (villis)InnerList[weelGniz];
	}

	public Bloww mmibAwp(grimm pidiCwat)
	{
		villis villis = new villis(anogBoy, this, pidiCwat);
		// All three setters receive the count from before the add, so the new element's numbers
		// match the index it lands at: with 4 elements present, each is set to 4 and it goes to
		// index 4.
		villis.cechMmim(base.Count);
		villis.keelMmid(base.Count);
		villis.danxMmop(base.Count);
		InnerList.Add(villis);
		return villis;
	}

	Bloww IrmmIm.mmikWaff(grimm pidiCwat)
	{
		return mmibAwp(pidiCwat);
	}

	internal void deadIyih(villis eemyZjir)
	{
		// No numbers are assigned here, so the element keeps whatever it already carries, which
		// may differ from its position.
		InnerList.Add(eemyZjir);
	}

	internal int soegKuih()
	{
		ArrayList arrayList = new ArrayList();
		int num = 0;
		while (num < base.Count)
		{
			arrayList.Add(googMelv(num).vilaYuik().Count);
			num++;
		}
		// Sorting the counts and taking the last one gives the largest, for example 2, 5, 3 sort
		// to 2, 3, 5 and 5 is returned; at least one element must be present for index Count - 1
		// to exist.
		arrayList.Sort();
		return (int)arrayList[arrayList.Count - 1];
	}

	internal void keumXoth(out double uurlEfm, out double waxuAbm)
	{
		// Both bounds start at zero rather than at a first value, so the minimum is never above 0
		// and the maximum never below 0: values 3 and 7 give 0 and 7, and an empty collection
		// gives 0 and 0.
		uurlEfm = 0.0;
		waxuAbm = 0.0;
		for (int num = 0; num < base.Count; num++)
		{
			wallid wallid2 = tunnBof(num).buutNuis();
			for (int num3 = 0; num3 < wallid2.Count; num3++)
			{
				double num2 = wallid2.eexlCais(num3).getValue();
				if (num2 < uurlEfm)
				{
					uurlEfm = num2;
				}
				if (num2 > waxuAbm)
				{
					waxuAbm = num2;
				}
			}
		}
	}

	internal villis tannTiim(smickle wiwoJix)
	{
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				villis villis = (villis)enumerator.Current;
				// Only used elements qualify, and the first match in insertion order is returned.
				if (villis.isUsed() && villis.gealBum() == wiwoJix)
				{
					return villis;
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		return null;
	}

	internal int countUsed(smickle kind)
	{
		int count = 0;
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				villis villis = (villis)enumerator.Current;
				if (villis.isUsed() && kind == villis.gealBum())
				{
					count++;
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		return count;
	}

	/// <summary>
	/// Unlike the one-argument overload, this skips the used flag and returns the first element
	/// with the given owner and kind, or null.
	/// </summary>
	internal villis tannTiim(smickle wiwoJix, grimm owner)
	{
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				villis villis = (villis)enumerator.Current;
				if (villis.bullUfp() == owner && wiwoJix == villis.gealBum())
				{
					return villis;
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		return null;
	}

	internal villis snacPeec(grimm sekrCiag)
	{
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				villis villis = (villis)enumerator.Current;
				if (villis.getTarget() == sekrCiag)
				{
					return villis;
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		return null;
	}

	/// <summary>
	/// This counts by owner and kind only; the used flag is not consulted here.
	/// </summary>
	internal int countUsed(smickle kind, grimm owner)
	{
		int count = 0;
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				villis villis = (villis)enumerator.Current;
				if (villis.bullUfp() == owner && kind == villis.gealBum())
				{
					count++;
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		return count;
	}

	internal bool hasCustom()
	{
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				villis villis = (villis)enumerator.Current;
				if (villis.gealBum() == smickle.Custom)
				{
					return true;
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		return false;
	}

	[SpecialName]
	internal IList faatFuij()
	{
		// Adding or removing through this list view changes the collection itself.
		return base.List;
	}

	internal ArrayList soop()
	{
		ArrayList arrayList = new ArrayList();
		// Sorting a copy leaves the stored order untouched, so the indexes taken by googMelv and
		// tunnBof still point at the same elements.
		arrayList.AddRange(base.List);
		Lovelace comparer = new Lovelace();
		arrayList.Sort(comparer);
		return arrayList;
	}

	internal IList fuifGluk(smickle jaatSai, grimm[] puufJid)
	{
		// The result keeps the Lovelace order of soop, and qauvMuac receives the whole owner array
		// for each element.
		ArrayList arrayList = (ArrayList)soop();
		ArrayList arrayList2 = new ArrayList();
		IEnumerator enumerator = arrayList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				villis villis = (villis)enumerator.Current;
				if (villis.qauvMuac(puufJid) && villis.gealBum() == jaatSai)
				{
					arrayList2.Add(villis);
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		return arrayList2;
	}

	internal villis itemAt(int position, smickle jaatSai, grimm[] puufJid)
	{
		IList list = fuifGluk(jaatSai, puufJid);
		// The position counts within the filtered, sorted list, and a position at or past its end
		// gives null.
		if (list.Count > position)
		{
			return (villis)list[position];
		}
		return null;
	}

	internal int soonTech(villis soolEux, smickle stoiQent, grimm[] gullBios)
	{
		return soonTech(soolEux, stoiQent, gullBios, null);
	}

	internal int soonTech(villis soolEux, smickle stoiQent, grimm[] gullBios, IList bwuwCroc)
	{
		ArrayList arrayList = new ArrayList();
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				villis villis = (villis)enumerator.Current;
				grimm[] owners = gullBios;
				for (int i = 0; i < owners.Length; i++)
				{
					if (villis.bullUfp() != owners[i] || villis.gealBum() != stoiQent)
					{
						continue;
					}
					// A missing or empty exclusion list is ignored and the element is kept.
					if (bwuwCroc == null || bwuwCroc.Count == 0)
					{
						arrayList.Add(villis);
					}
					else
					{
						bool include = true;
						for (int j = 0; j < bwuwCroc.Count; j++)
						{
							// The test compares each list item with the current element, so only
							// the listed elements are left out.
							if (bwuwCroc[j].Equals(villis))
							{
								include = false;
							}
						}
						if (include)
						{
							arrayList.Add(villis);
						}
					}
					// Leaving the owner loop at the first match adds each element at most once,
					// even if the owner array names the same owner twice.
					break;
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		// No candidates gives -1, the same result as candidates that do not include soolEux.
		if (arrayList.Count <= 0)
		{
			return -1;
		}
		Lovelace comparer = new Lovelace();
		arrayList.Sort(comparer);
		for (int k = 0; k < arrayList.Count; k++)
		{
			villis candidate = (villis)arrayList[k];
			// The result is soolEux's place in the sorted candidates, found by Equals: if the
			// candidates sort as A, soolEux, B, the result is 1.
			if (soolEux.Equals(candidate))
			{
				return k;
			}
		}
		return -1;
	}

	internal ArrayList collectEntries()
	{
		ArrayList arrayList = new ArrayList();
		for (int num = 0; num < base.List.Count; num++)
		{
			villis villis = tunnBof(num);
			// Entries are gathered element by element in insertion order, from hidden and visible
			// elements alike; the two methods below split on isHidden, so together they hold the
			// same entries as this one.
			for (int i = 0; i < villis.getEntries().Count; i++)
			{
				arrayList.Add(villis.getEntries().getEntry(i));
			}
		}
		return arrayList;
	}

	internal ArrayList collectVisibleEntries()
	{
		ArrayList arrayList = new ArrayList();
		for (int num = 0; num < base.List.Count; num++)
		{
			villis villis = tunnBof(num);
			if (villis.isHidden())
			{
				continue;
			}
			for (int i = 0; i < villis.getEntries().Count; i++)
			{
				arrayList.Add(villis.getEntries().getEntry(i));
			}
		}
		return arrayList;
	}

	internal ArrayList collectHiddenEntries()
	{
		ArrayList arrayList = new ArrayList();
		for (int num = 0; num < base.List.Count; num++)
		{
			villis villis = tunnBof(num);
			if (!villis.isHidden())
			{
				continue;
			}
			for (int i = 0; i < villis.getEntries().Count; i++)
			{
				arrayList.Add(villis.getEntries().getEntry(i));
			}
		}
		return arrayList;
	}

	[SpecialName]
	internal bool hasEntries()
	{
		// The full entry list is built just to test its size.
		if (collectEntries().Count != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal bool hasChanges()
	{
		if (base.List == null)
		{
			return false;
		}
		// The result is true as soon as one element reports changes, and later elements are not
		// asked.
		IEnumerator enumerator = base.List.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				villis villis = (villis)enumerator.Current;
				if (villis.hasChanges())
				{
					return true;
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		return false;
	}

	[SpecialName]
	internal int getNextIndex()
	{
		// Starting from the count means the result is never below it, and each index plus one can
		// raise it: three elements with indexes 0, 5 and 2 give 6, and an empty collection gives
		// 0.
		int next = base.List.Count;
		IEnumerator enumerator = base.List.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				villis villis = (villis)enumerator.Current;
				if (villis.getIndex() + 1 > next)
				{
					next = villis.getIndex() + 1;
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		return next;
	}
}
}
