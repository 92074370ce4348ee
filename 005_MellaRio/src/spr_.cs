/*
 * Holds the state of one entry kept in a spreadsheet collection, mostly as paired getters and
 * setters over its own fields and over the objects in eqb, eqc and eqd. Some accessors pack values
 * into bit fields of eqc.ᜅ. Others store a shifted index in eqz. The string-array setter can give
 * this entry its own copy of eqd when another entry in the workbook shares it, and then resolves
 * each value into that copy's reference slots. Further work is passed to a fresh bmz per call.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class spr᪲
{
	public bool ᜉ()
	{
		return erl;
	}

	public void etl(bool value)
	{
		erl = value;
	}

	public string etm()
	{
		return ern;
	}

	public void ᜇ(string value)
	{
		ern = value;
	}

	public string etn()
	{
		return ero;
	}

	public void ᜈ(string value)
	{
		ero = value;
	}

	public string ᜮ()
	{
		return eqb.ᜆ;
	}

	public void ᜍ(string value)
	{
		eqb.ᜆ = value;
	}

	public string ᝋ()
	{
		return esh;
	}

	public void ᜌ(string value)
	{
		esh = value;
	}

	/// <summary>
	/// The stored value 127 reads as 0; any other stored value reads one higher, so stored 4
	/// returns 5.
	/// </summary>
	public int ᜥ()
	{
		if (eqz != 127)
		{
			return eqz + 1;
		}
		return 0;
	}

	/// <summary>
	/// Reverses the getter: 0 stores 127 and 5 stores 4. Passing 128 also stores 127, so it reads
	/// back as 0.
	/// </summary>
	public void ᜁ(int value)
	{
		if (value == 0)
		{
			eqz = 127;
		}
		else
		{
			eqz = value - 1;
		}
	}

	public string ᜐ()
	{
		return esi;
	}

	public void ᜅ(string value)
	{
		esi = value;
	}

	public bool eto()
	{
		return erb;
	}

	public void ᜆ(bool value)
	{
		erb = value;
	}

	public bool ᜌ()
	{
		return erc;
	}

	public void ᜎ(bool value)
	{
		erc = value;
	}

	private string GetFirstText()
	{
		return eqc.ᜇ;
	}

	private void SetFirstText(string value)
	{
		eqc.ᜇ = value;
	}

	private string GetSecondText()
	{
		return eqc.ᜈ;
	}

	private void SetSecondText(string value)
	{
		eqc.ᜈ = value;
	}

	private string GetThirdText()
	{
		return eqc.ᜉ;
	}

	private void SetThirdText(string value)
	{
		eqc.ᜉ = value;
	}

	/// <summary>
	/// Built on first call and cached in esc, so later calls return the same instance.
	/// </summary>
	public bip etj()
	{
		if (esc == null)
		{
			esc = new bip(this, eqa.jxa);
		}
		return esc;
	}

	public bvo ᝀ()
	{
		if ((eqc.ᜅ & 1) != 0)
		{
			return bvo.ᜁ;
		}
		return bvo.ᜀ;
	}

	/// <summary>
	/// 65534 clears bit 0 and leaves the other fifteen bits of eqc.ᜅ as they were.
	/// </summary>
	public void ᜀ(bvo value)
	{
		switch (value)
		{
		case bvo.ᜀ:
			eqc.ᜅ &= 65534;
			break;
		case bvo.ᜁ:
			eqc.ᜅ |= 1;
			break;
		}
	}

	/// <summary>
	/// Reads bits 1 to 4 of eqc.ᜅ as a number from 0 to 15.
	/// </summary>
	public int etp()
	{
		return (eqc.ᜅ & 0x1E) >> 1;
	}

	/// <summary>
	/// 65505 clears bits 1 to 4 before the new value is ORed in, so 3 becomes 0x06. The value is
	/// not masked, so only 0 to 15 read back unchanged.
	/// </summary>
	public void ᜄ(int value)
	{
		eqc.ᜅ &= 65505;
		eqc.ᜅ |= (ushort)(value << 1);
	}

	public string ᜇ()
	{
		return eqc.ᜃ;
	}

	public void ᜆ(string value)
	{
		eqc.ᜃ = value;
	}

	public bool etq()
	{
		return eqd.ᜀ(1);
	}

	public void esz(bool value)
	{
		eqd.ᜀ(value, 1);
	}

	public bool ᝁ()
	{
		if (eqd != null)
		{
			return eqd.ᜇ();
		}
		return false;
	}

	public void etq(bool value)
	{
		eqd?.ᜀ(value);
	}

	public bool ᜡ()
	{
		return eqq;
	}

	public void esm(bool value)
	{
		eqq = value;
	}

	public string[] ᜏ()
	{
		return esy();
	}

	public void ᜁ(string[] value)
	{
		ᜀ(value);
	}

	/// <summary>
	/// Nothing changes for a null target, or when no sheet matches the name prefix. Otherwise the
	/// resolved reference is written to qru and ᜃ, and its ᜇ() result to qrt.
	/// </summary>
	private void ResolveReference(axf target, string reference)
	{
		if (target == null)
		{
			return;
		}
		if (reference.IndexOf(RecordTableEnumerator.b("ᝁ", 5)) != -1 && reference.IndexOf(RecordTableEnumerator.b("ᝁ", 5)) == -1)
		{
			if (target.qru != null)
			{
				target.qru = eqa.jxa.ᜧ().ola().ᝐ().ᜀ(reference.Substring(1)).mkb();
			}
			target.ᜄ = reference.Substring(1);
			target.ᜃ = target.qru;
			target.qrt = target.qru.ᜇ();
			return;
		}
		// The name prefix stays empty when the marker is absent.
		string text = "";
		int num = reference.IndexOf(RecordTableEnumerator.b("ᝁ", 5));
		int num2 = reference.IndexOf(RecordTableEnumerator.b("ᝁ", 5));
		if (num != -1)
		{
			if (num2 == -1)
			{
				text = reference.Substring(0, num);
			}
			else
			{
				text = reference.Substring(1, num - 1);
			}
		}
		ln ln = eqa.jxa.ᜧ().ola().ᜈ(text);
		if (ln == null)
		{
			return;
		}
		lt resolved = ln.gvx().ᜀ(reference);
		target.qru = resolved;
		target.ᜃ = resolved;
		target.qrt = resolved.ᜇ();
	}

	public void ᜀ(string[] values)
	{
		// Once set, the flag stays set for the remaining values.
		bool flag = false;
		for (int num = 0; num < values.Length; num++)
		{
			string text = values[num];
			if (text == null)
			{
				continue;
			}
			zz zz2 = eqa.jxa.ᜧ().ola();
			for (int num2 = 0; num2 < zz2.Count; num2++)
			{
				ln ln = zz2.ᜊ(num2);
				for (int j = 0; j < ln.ᜠ().Count; j++)
				{
					spr᪲ spr᪲2 = ln.ᜠ().ᜀ(j);
					// Compares references, not values. The copy below happens only when eqd is
					// also held by another entry.
					if ((object)spr᪲2 != (object)this && (object)spr᪲2.eqd == (object)eqd)
					{
						flag = true;
						break;
					}
				}
			}
			if (flag)
			{
				// Raises the owner's counter to give the copy an id, then registers the copy with
				// the owner.
				eqd.rnj.nqe++;
				sprᨷ copy = new sprᨷ(eqd.rnj, eqd.rnj.nqe, eqa.jxa);
				copy.ᜀ(eqd);
				eqd = copy;
				eqd.rnj.ᜁ(copy);
			}
			if (eqd.rnl != null)
			{
				// Values past the end of rnl are ignored.
				if (num < eqd.rnl.Length)
				{
					ResolveReference(eqd.rnl[num], text);
				}
			}
			else if (text.IndexOf(RecordTableEnumerator.b("ᝁ", 14)) != -1 && text.IndexOf(RecordTableEnumerator.b("ᝁ", 14)) == -1)
			{
				eqd.roa = text.Substring(1);
			}
		}
	}

	/// <summary>
	/// Returns null unless eqd exists, has kind ᜀ or ᜂ, and has a non-null rnl.
	/// </summary>
	public string[] esy()
	{
		if (eqd != null && (eqd.rnk == vr.ᜀ || eqd.rnk == vr.ᜂ))
		{
			if (eqd.rnl == null)
			{
				return null;
			}
			return eqd.ᜀ();
		}
		return null;
	}

	public void etl()
	{
		// Only eqd of kind ᜀ is accepted; anything else throws.
		if (eqd == null || eqd.rnk != vr.ᜀ)
		{
			throw new xf(bsc.ᜈ, RecordTableEnumerator.b("ᝁ", 19));
		}
		if (eqd.rnl == null)
		{
			return;
		}
		for (int i = 0; i < eqd.rnl.Length; i++)
		{
			lt previous = eqd.rnl[i].ᜃ;
			eqd.ᜀ(eqd.rnl[i].ᜁ());
			ArrayList arrayList = new ArrayList();
			if (eqd.ᜍ != null)
			{
				eqd.ᜀ(arrayList);
			}
			// A missing previous target counts as unchanged. A change in the reference or in the
			// item count reapplies the reference.
			bool unchanged = previous == null || eqd.rnl[i].qru.ᜆ().Equals((object)previous.ᜆ());
			if (!unchanged || ᝐ().ᜀ() != eqd.rnp + arrayList.Count)
			{
				ᜀ(eqd.rnl[i].qru.ᜆ());
			}
		}
		esm();
		int count = erz.Count;
		ArrayList arrayList2 = new ArrayList();
		for (int k = 0; k < count; k++)
		{
			asg group = erz.ᜀ(k);
			for (int l = 0; l < group.ᜃ.sjz.Count; l++)
			{
				hc entry = (hc)group.ᜃ.sjz[l];
				if (entry == null)
				{
					continue;
				}
				ushort num2 = entry.ᜂ();
				if (num2 == 65534 || entry.gen.Count <= 0)
				{
					continue;
				}
				if (ᝐ().ᜂ((int)num2).irc == null || ᝐ().ᜂ((int)num2).irc.tcq.Count <= 1)
				{
					continue;
				}
				// Groups are collected first and removed after the loop, so removing them does not
				// shift the indexes still being read.
				arrayList2.Add(erz.ᜀ(k));
				break;
			}
		}
		foreach (asg item in arrayList2)
		{
			erz.ᜀ(item);
		}
	}

	public void ᜪ()
	{
		new bmz(this).ᜪ();
	}

	internal void ᜀ(xd A_0, string A_1)
	{
		new bmz(this).ᜀ(A_0, A_1);
	}

	public void ᜊ()
	{
		new bmz(this).ᜫ();
	}

	public void ᜀ(bff A_0)
	{
		new bmz(this).une(A_0);
	}

	public void ᜀ(int A_0, int A_1, bff A_2)
	{
		new bmz(this).ᜀ(A_0, A_1, A_2);
	}

	/// <summary>
	/// Returns true when a negative A_1 covers the whole eqj to eqk span: with eqj 5 and eqk 8, A_0
	/// 3 and A_1 -7 reach 9. A start inside the span throws. A start past eqk returns false and
	/// changes nothing. A start at or before eqj shifts all four bounds by A_1, so eqj 5 with A_1 3
	/// becomes 8.
	/// </summary>
	internal bool ᜂ(int A_0, int A_1)
	{
		if (A_1 < 0 && A_0 <= eqj && A_0 - A_1 - 1 >= eqk)
		{
			return true;
		}
		if (A_0 > eqj)
		{
			if (A_0 > eqk)
			{
				return false;
			}
			throw new ArgumentException(RecordTableEnumerator.b("ᝁ", 14));
		}
		eqj += A_1;
		eqn += A_1;
		eqo += A_1;
		eqk += A_1;
		return false;
	}
}
