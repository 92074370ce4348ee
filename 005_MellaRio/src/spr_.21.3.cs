/*
 * Evaluates cells on demand using a per-cell byte state, which the code treats as 0 for pending, 1
 * for being evaluated and 2 for finished. ᜀ(abs) is the entry point. It may first evaluate a range
 * of matching cells through ᜀ(abs, abs). When it meets a cell already in state 1, it either
 * returns bfg.ᜇ or records the cell in mpq, and ᜀ() then resolves all recorded cells by repeated
 * passes. ᜂ drains the mpr list through ᜀ(abs) and resets its cells again after a bjd exception.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

internal partial class sprᮦ
{
	/// <summary>
	/// Evaluates the matching cells of the range from cell.ᜠ(), going backwards when abk.ᜀ returns
	/// true and forwards otherwise, until target is done. The range state is 1 while this runs, 0
	/// if it stopped at target and 2 if it ran out; a cell already in state 1 or 2 ends the scan of
	/// that row.
	/// </summary>
	internal void ᜀ(abs cell, abs target)
	{
		aqd aqd2 = cell.ᜠ().ᜂ();
		cell.ᜠ().ᜀ(1);
		bool flag = abk.ᜀ(cell.ᜠ().ᜁ(), -1, -1, cell.kci(), cell.ᜧ(), aqd2);
		if (flag)
		{
			for (int i = aqd2.ᜁ; i >= aqd2.nwb; i--)
			{
				sprᴞ row = cell.kch().ᜇ().ᜂ(i);
				if (row == null)
				{
					continue;
				}
				for (int j = aqd2.ᜃ; j >= aqd2.ᜂ; j--)
				{
					abs current = row.ᜄ(j);
					if (current == null || !current.kcj() || !sprᩚ.ᜀ(current.ᜇ(), cell.ᜇ()))
					{
						continue;
					}
					if (current.ᜋ() != 0)
					{
						break;
					}
					current.ᜀ(1);
					wt formula = this.mpo.oku().juv().ᜀ(current);
					if (formula == null)
					{
						current.ᜀ(2);
					}
					else
					{
						object obj = ឫ(formula, current);
						current.ᜀ(obj, 2);
					}
					// After target is finished the walk stops; the caller then sees target's
					// non-zero state and returns its stored value.
					if (object.ReferenceEquals(current, target))
					{
						cell.ᜠ().ᜀ(0);
						return;
					}
				}
			}
		}
		else
		{
			for (int k = aqd2.nwb; k <= aqd2.ᜁ; k++)
			{
				sprᴞ row2 = cell.kch().ᜇ().ᜂ(k);
				if (row2 == null)
				{
					continue;
				}
				for (int m = aqd2.ᜂ; m <= aqd2.ᜃ; m++)
				{
					abs current2 = row2.ᜄ(m);
					if (current2 == null || !current2.kcj() || !sprᩚ.ᜀ(current2.ᜇ(), cell.ᜇ()))
					{
						continue;
					}
					if (current2.ᜋ() != 0)
					{
						break;
					}
					current2.ᜀ(1);
					wt formula2 = this.mpo.oku().juv().ᜀ(current2);
					if (formula2 == null)
					{
						current2.ᜀ(2);
					}
					else
					{
						object obj2 = ឫ(formula2, current2);
						current2.ᜀ(obj2, 2);
					}
					if (object.ReferenceEquals(current2, target))
					{
						cell.ᜠ().ᜀ(0);
						return;
					}
				}
			}
		}
		cell.ᜠ().ᜀ(2);
	}

	/// <summary>
	/// Entries are placed by their insertion index ᜄ and re-evaluated every pass, for at most mdd()
	/// passes, ending early once sprᩈ.ᜂ returns true for each new value against the previous one.
	/// mpp stays true meanwhile, so nested hits return stored values instead of re-entering this
	/// loop.
	/// </summary>
	private void ᜀ()
	{
		this.mpp = true;
		sprᣀ[] array = new sprᣀ[this.mpq.Count];
		IEnumerator enumerator = this.mpq.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			sprᣀ entry = (sprᣀ)enumerator.Current;
			array[entry.ᜄ] = entry;
			entry.ᜅ.ᜀ(2);
		}
		for (int i = 0; i < this.mpo.ᜧ().mdd(); i++)
		{
			bool flag = true;
			for (int j = 0; j < array.Length; j++)
			{
				sprᣀ item = array[j];
				object value = ឫ(item.ᜀ, item.ᜅ);
				object obj = sprᩈ.ᜂ(value, item.ᜂ, 46.ToString(""), this.mpo.ᜧ().mcx());
				if (obj == null || !(obj is bool) || !(bool)obj)
				{
					flag = false;
				}
				item.ᜂ = value;
				item.ᜅ.ᜀ(value, 2);
			}
			if (flag)
			{
				break;
			}
		}
		for (int k = 0; k < array.Length; k++)
		{
			array[k].ᜅ.ᜀ(true);
		}
		this.mpq.Clear();
		this.mpp = false;
	}

	internal object ᜀ(abs cell)
	{
		if (!cell.kcj())
		{
			return cell.ᜎ();
		}
		byte b = cell.ᜋ();
		if (b == 0)
		{
			if (cell.ᜇ() != null && this.mpo.oku().juv().ᜀ(1, cell.ᜇ()))
			{
				abs abs = cell.ᜂ();
				if (abs != null && abs.ᜋ() == 0 && abs.ᜠ() != null && !abs.ᜠ().ᜃ() && abs.ᜠ().ᜀ() == 0)
				{
					this.ᜀ(abs, cell);
				}
			}
			// The range pass above may already have finished this cell.
			if (cell.ᜋ() != 0)
			{
				return cell.ᜎ();
			}
			cell.ᜀ(1);
			wt formula = this.mpo.oku().juv().ᜀ(cell);
			if (formula == null)
			{
				cell.ᜀ(2);
				return cell.kde();
			}
			object obj = ឫ(formula, cell);
			// When ᝅ() is set, the result is discarded and the flag is cleared.
			if (cell.ᝅ())
			{
				cell.ᜀ(false);
				cell.ᜀ(2);
				return cell.ᜎ();
			}
			if (cell.ᜡ())
			{
				mw.ᜀ(obj, cell);
			}
			else
			{
				cell.ᜀ(obj, 2);
			}
			// Null and array results are not returned; the cell's stored value is returned
			// instead.
			if (obj == null || obj is Array)
			{
				return cell.ᜎ();
			}
			return obj;
		}
		if (b == 1)
		{
			// A cell met while in state 1 is finished with bfg.ᜇ unless the ᜧ() setting allows
			// iteration.
			if (!this.mpo.ᜧ().ᜧ())
			{
				cell.ᜀ(2);
				return bfg.ᜇ;
			}
			// The key joins ous().ᜮ(), the string from 46.ToString("") and ᝀ(), giving one entry
			// per cell.
			string text = cell.kch().ous().ᜮ() + 46.ToString("") + cell.ᝀ();
			if (this.ᜁ()[text] == null)
			{
				// On the first hit the cell is recorded with kde() as its starting value and the
				// next insertion index, then evaluated once.
				sprᣀ value = new sprᣀ
				{
					ᜀ = this.mpo.oku().juv().ᜀ(cell),
					ᜁ = 1,
					ᜂ = cell.kde(),
					ᜃ = false,
					ᜄ = this.mpq.Count,
					ᜅ = cell
				};
				this.ᜁ()[text] = value;
				ឫ(value.ᜀ, cell);
				return cell.ᜎ();
			}
			sprᣀ sprᣀ2 = (sprᣀ)this.ᜁ()[text];
			if (!this.mpp)
			{
				this.ᜀ();
			}
			return sprᣀ2.ᜂ;
		}
		return cell.ᜎ();
	}

	[SpecialName]
	internal Hashtable ᜁ()
	{
		if (this.mpq == null)
		{
			this.mpq = new Hashtable();
		}
		return this.mpq;
	}

	internal void ᜂ()
	{
		bool flag = true;
		// mps grows by mdf() at the start and after every bjd, and is set back to mdf() once the
		// list is empty.
		this.mps += this.mpo.ᜧ().mdf();
		while (this.mpr.Count > 0)
		{
			if (flag)
			{
				// Finished cells are dropped and the rest are reset to 0 so they are evaluated
				// afresh; i-- keeps the index right after a removal.
				for (int i = 0; i < this.mpr.Count; i++)
				{
					abs abs = (abs)this.mpr[i];
					if (abs.ᜋ() == 2)
					{
						this.mpr.RemoveAt(i--);
					}
					else
					{
						abs.ᜀ(0);
					}
				}
				flag = false;
			}
			try
			{
				// Cells are taken from the end of mpr, so the last one added is evaluated first.
				abs abs2 = (abs)this.mpr[this.mpr.Count - 1];
				this.mpr.RemoveAt(this.mpr.Count - 1);
				this.ᜀ(abs2);
			}
			catch (bjd)
			{
				flag = true;
				this.mps += this.mpo.ᜧ().mdf();
			}
		}
		this.mps = this.mpo.ᜧ().mdf();
	}
}
