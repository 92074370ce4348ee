/*
 * Computes values for coordinate pairs inside an inclusive rectangle bounded by ers..ert and
 * eru..erv, with markers at erx and ery, and copies such rectangles. The lookup method fetches a
 * base value, then passes it to ᜀ with a sprᠱ value for each position rule that matches. The two
 * copy methods clone another instance, moving it to a new origin along the first or the second
 * axis. The last method binds etn to an entry in a shared collection.
 */
using System;
using System.Collections;

internal partial class spr᪱
{
	internal bfo ᜁ(int A_0, int A_1)
	{
		// Bounds are inclusive, so A_0 == ert still passes; any coordinate outside gives null.
		if (A_0 < ers || A_0 > ert || A_1 < eru || A_1 > erv)
		{
			return null;
		}
		axl source = ᜤ();
		bfo result = null;
		// If no entry exists for sprᠱ zero, result stays null and the later ᜀ calls receive null.
		ajt entry = source.ᜂ().ᜀ((sprᠱ)0);
		if (entry != null)
		{
			result = entry.ᜂ();
		}
		// With ers 10 and ᜈ().ᜀ() of 2, this matches A_0 from 10 to 12.
		if (A_0 >= ers && A_0 <= ers + ᜈ().ᜀ())
		{
			ᜀ(result, sprᠱ.ᜌ);
		}
		if (A_1 >= eru && A_1 <= eru + ety().ᜀ())
		{
			ᜀ(result, sprᠱ.ᜁ);
		}
		if (A_0 == erx)
		{
			ᜀ(result, sprᠱ.ᜅ);
		}
		if (A_0 == erx + 1)
		{
			ᜀ(result, (sprᠱ)6);
		}
		if (A_1 == ery)
		{
			ᜀ(result, sprᠱ.ᜂ);
		}
		if (A_1 == ery + 1)
		{
			ᜀ(result, (sprᠱ)4);
		}
		// These tiers are not exclusive: a count of 4 also enters the blocks for 3 and 2, so the
		// same value can be passed to ᜀ more than once.
		if (ety().ᜀ() >= 4)
		{
			if (A_0 == erx && A_1 >= eru + 2)
			{
				ᜀ(result, (sprᠱ)21);
			}
			if (A_0 == erx + 1 && A_1 >= eru + 1)
			{
				ᜀ(result, (sprᠱ)20);
			}
			else if (A_0 == erx + 2)
			{
				ᜀ(result, sprᠱ.ᜈ);
			}
		}
		if (ety().ᜀ() >= 3)
		{
			if (A_0 == erx + 1 && A_1 >= eru + 1)
			{
				ᜀ(result, (sprᠱ)20);
			}
			if (A_0 == erx + 2)
			{
				ᜀ(result, sprᠱ.ᜈ);
			}
		}
		if (ety().ᜀ() >= 2 && A_0 == erx + 1 && A_1 >= eru + 1)
		{
			ᜀ(result, sprᠱ.ᜈ);
		}
		if (ᜈ().ᜀ() >= 4)
		{
			if (A_1 == ery && A_0 >= ers + 2)
			{
				ᜀ(result, (sprᠱ)17);
			}
			if (A_1 == ery + 1 && A_0 >= ers + 1)
			{
				ᜀ(result, (sprᠱ)16);
			}
			if (A_1 == ery + 2)
			{
				ᜀ(result, sprᠱ.ᜇ);
			}
		}
		if (ᜈ().ᜀ() >= 3)
		{
			if (A_1 == ery + 1 && A_0 >= ers + 1)
			{
				ᜀ(result, (sprᠱ)16);
			}
			if (A_1 == ery + 2)
			{
				ᜀ(result, sprᠱ.ᜇ);
			}
		}
		if (ᜈ().ᜀ() >= 2 && A_1 == ery + 1 && A_0 >= ers + 1)
		{
			ᜀ(result, sprᠱ.ᜇ);
		}
		if (A_1 == erv)
		{
			// One call per item whose second element is 13, so matching items repeat the call.
			ArrayList columnItems = err;
			for (int index = 0; index < columnItems.Count; index++)
			{
				int[] item = (int[])columnItems[index];
				if (item[1] == 13)
				{
					ᜀ(result, sprᠱ.ᜉ);
				}
			}
		}
		if (A_0 == ert)
		{
			ArrayList rowItems = erq;
			for (int index = 0; index < rowItems.Count; index++)
			{
				int[] item = (int[])rowItems[index];
				if (item[1] == 13)
				{
					ᜀ(result, sprᠱ.ᜊ);
				}
			}
		}
		// Only the corner cell at (ers, eru) matches.
		if (A_0 == ers && A_1 == eru)
		{
			ᜀ(result, sprᠱ.ᜄ);
		}
		return result;
	}

	/// <summary>
	/// Copies A_0 with the first axis starting at A_1; ert, erx and erw move by A_1 - A_0.ers, so
	/// ers 5, ert 9 and A_1 20 give ert 24.
	/// </summary>
	internal void ᜁ(spr᪱ A_0, int A_1)
	{
		// When the source holds etb, only those byte arrays are deep-copied and every other field
		// is left unchanged.
		if (A_0.etb != null)
		{
			etb = new ArrayList();
			foreach (byte[] data in A_0.etb)
			{
				byte[] copy = new byte[data.Length];
				Array.Copy(data, copy, copy.Length);
				etb.Add(copy);
			}
			return;
		}
		ers = A_1;
		eru = A_0.eru;
		ert = A_0.ert + A_1 - A_0.ers;
		erv = A_0.erv;
		ery = A_0.ery;
		erx = A_0.erx + A_1 - A_0.ers;
		erw = A_0.erw + A_1 - A_0.ers;
		esa = A_0.esa;
		// erq and err are copied only when esa is set; otherwise they keep their current values.
		if (esa)
		{
			if (A_0.erq != null)
			{
				erq = new ArrayList(A_0.erq.Count);
				foreach (int[] item in A_0.erq)
				{
					int[] copy = new int[item.Length];
					Array.Copy(item, copy, copy.Length);
					erq.Add(copy);
				}
			}
			if (A_0.err != null)
			{
				err = new ArrayList(A_0.err.Count);
				foreach (int[] item in A_0.err)
				{
					int[] copy = new int[item.Length];
					Array.Copy(item, copy, copy.Length);
					err.Add(copy);
				}
			}
		}
		ero = new baj(this);
		ero.ᜀ(A_0.ero);
		lp owner = erj.jyj;
		erm = owner.ᜯ().ᜪ().ᜀ(A_0.erm, owner);
		erk = new sprῩ(this, A_0.ᜮ());
		erk.ᜀ(A_0.erk);
		erl = new sprᴐ(this);
		erl.ᜀ(A_0.erl);
		etc = new sprᴨ();
		etc.ᜀ(A_0.etc);
		ete.ᜀ(A_0.ete);
	}

	/// <summary>
	/// Same as the copy above, but the second axis moves: erv and ery shift by A_1 - A_0.eru.
	/// </summary>
	internal void ᜀ(spr᪱ A_0, int A_1)
	{
		if (A_0.etb != null)
		{
			etb = new ArrayList();
			foreach (byte[] data in A_0.etb)
			{
				byte[] copy = new byte[data.Length];
				Array.Copy(data, copy, copy.Length);
				etb.Add(copy);
			}
			return;
		}
		ers = A_0.ers;
		eru = A_1;
		ert = A_0.ert;
		erv = A_0.erv + A_1 - A_0.eru;
		ery = A_0.ery + A_1 - A_0.eru;
		erx = A_0.erx;
		erw = A_0.erw;
		esa = A_0.esa;
		if (esa)
		{
			if (A_0.erq != null)
			{
				erq = new ArrayList(A_0.erq.Count);
				foreach (int[] item in A_0.erq)
				{
					int[] copy = new int[item.Length];
					Array.Copy(item, copy, copy.Length);
					erq.Add(copy);
				}
			}
			if (A_0.err != null)
			{
				err = new ArrayList(A_0.err.Count);
				foreach (int[] item in A_0.err)
				{
					int[] copy = new int[item.Length];
					Array.Copy(item, copy, copy.Length);
					err.Add(copy);
				}
			}
		}
		ero = new baj(this);
		ero.ᜀ(A_0.ero);
		lp owner = erj.jyj;
		erm = owner.ᜯ().ᜪ().ᜀ(A_0.erm, owner);
		erk = new sprῩ(this, A_0.ᜮ());
		erk.ᜀ(A_0.erk);
		erl = new sprᴐ(this);
		erl.ᜀ(A_0.erl);
		etc = new sprᴨ();
		etc.ᜀ(A_0.etc);
		ete.ᜀ(A_0.ete);
	}

	public void ᜀ(spr᪱ A_0)
	{
		aae collection = erj.jyj.ᜧ().omn();
		// Returns with nothing changed when A_0 has eti items but no etn.
		if (A_0.eti.Count != 0 && A_0.etn == null)
		{
			return;
		}
		// Looks up the entry by the key taken from A_0's object, then passes that object to the
		// entry before storing it in etn.
		int index = collection.jxb().ᜁ(A_0.ᜤ().ᜄ());
		axl entry = collection.jxb().ᜀ(index);
		entry.ᜀ(A_0.ᜤ());
		ᜋ(entry.ᜄ());
		etn = entry;
	}
}
