/*
 * Evaluates formula cells on demand, using a per-cell state byte: 0 means not evaluated, 1 means
 * evaluation is under way and 2 means finished. The single-cell evaluator may first sweep a
 * related range, stopping once the requested cell is done. A cell met again while in state 1 is a
 * cycle. It either yields a fixed error value or is recorded in a hashtable and later iterated
 * until its values settle. The pending-list drain evaluates queued cells and resets unfinished
 * ones after a caught exception.
 */
using System;
using System.Collections;

internal partial class sprᮤ
{
  /// <summary>
  /// Walks the range in reverse or forward order, as abh.ᜀ decides, and evaluates eligible cells
  /// that are still in state 0. The owning object is in state 1 during the walk, 2 after a full
  /// pass, and is reset to 0 if the walk ends at stopAt.
  /// </summary>
  internal void ᜀ(abp source, abp stopAt)
  {
    aqb range = source.ᜠ().ᜂ();
    source.ᜠ().ᜀ((byte) 1);
    bool reverse = abh.ᜀ(source.ᜠ().ᜁ(), -1, -1, source.kdy(), source.ᜧ(), range);
    if (reverse)
    {
      for (int row = range.ᜁ; row >= range.nxq; --row)
      {
        sprᴟ line = source.kdx().ᜇ().ᜂ(row);
        if (line == null)
          continue;
        for (int column = range.ᜃ; column >= range.ᜂ; --column)
        {
          abp cell = line.ᜄ(column);
          if (cell == null || !cell.kdz() || !sprᩚ.ᜀ(cell.ᜇ(), source.ᜇ()))
            continue;
          // This break leaves only the column loop, so scanning resumes on the next row.
          if (cell.ᜋ() != (byte) 0)
            break;
          cell.ᜀ((byte) 1);
          wu formula = mrd.omn().jwl().ᜀ(cell);
          if (formula == null)
          {
            cell.ᜀ((byte) 2);
          }
          else
          {
            object value = ឫ(formula, cell);
            cell.ᜀ(value, (byte) 2);
          }
          if ((object) cell == (object) stopAt)
          {
            // Resetting to 0 lets a later request continue the sweep.
            source.ᜠ().ᜀ((byte) 0);
            return;
          }
        }
      }
    }
    else
    {
      for (int row = range.nxq; row <= range.ᜁ; ++row)
      {
        sprᴟ line = source.kdx().ᜇ().ᜂ(row);
        if (line == null)
          continue;
        for (int column = range.ᜂ; column <= range.ᜃ; ++column)
        {
          abp cell = line.ᜄ(column);
          if (cell == null || !cell.kdz() || !sprᩚ.ᜀ(cell.ᜇ(), source.ᜇ()))
            continue;
          if (cell.ᜋ() != (byte) 0)
            break;
          cell.ᜀ((byte) 1);
          wu formula = mrd.omn().jwl().ᜀ(cell);
          if (formula == null)
          {
            cell.ᜀ((byte) 2);
          }
          else
          {
            object value = ឫ(formula, cell);
            cell.ᜀ(value, (byte) 2);
          }
          if ((object) cell == (object) stopAt)
          {
            source.ᜠ().ᜀ((byte) 0);
            return;
          }
        }
      }
    }
    source.ᜠ().ᜀ((byte) 2);
  }

  /// <summary>
  /// Places each recorded cycle entry at its stored index ᜄ. It then re-evaluates all entries each
  /// pass until every new value compares equal to the previous one or the pass limit from mes() is
  /// reached.
  /// </summary>
  private void ᜀ()
  {
    // While this is set, a nested cycle hit returns the stored value instead of starting another
    // iteration.
    mre = true;
    sprᣁ[] entries = new sprᣁ[mrf.Count];
    IEnumerator enumerator = mrf.Values.GetEnumerator();
    while (enumerator.MoveNext())
    {
      sprᣁ entry = (sprᣁ) enumerator.Current;
      entries[entry.ᜄ] = entry;
      entry.ᜅ.ᜀ((byte) 2);
    }
    for (int pass = 0; pass < mrd.ᜧ().mes(); ++pass)
    {
      bool settled = true;
      for (int index = 0; index < entries.Length; ++index)
      {
        sprᣁ entry = entries[index];
        object value = ឫ(entry.ᜀ, entry.ᜅ);
        // Any result other than boolean true marks the pass as unsettled.
        object same = sprᩈ.ᜂ(value, entry.ᜂ, "$", mrd.ᜧ().mem());
        if (same == null || !(same is bool) || !(bool) same)
          settled = false;
        entry.ᜂ = value;
        entry.ᜅ.ᜀ(value, (byte) 2);
      }
      if (settled)
        break;
    }
    for (int index = 0; index < entries.Length; ++index)
      entries[index].ᜅ.ᜀ(true);
    // Clearing the table lets the next cycle start a fresh set of entries.
    mrf.Clear();
    mre = false;
  }

  internal object ᜀ(abp cell)
  {
    if (!cell.kdz())
      return cell.ᜎ();
    byte state = cell.ᜋ();
    switch (state)
    {
      case 0:
        // The related range is swept first, with this cell as the stop point, but only when the
        // owner is unevaluated and its ᜠ() object is in state 0 with ᜃ() false.
        if (cell.ᜇ() != null && mrd.omn().jwl().ᜀ((byte) 1, cell.ᜇ()))
        {
          abp owner = cell.ᜂ();
          if (owner != null && owner.ᜋ() == (byte) 0 && owner.ᜠ() != null && !owner.ᜠ().ᜃ() && owner.ᜠ().ᜀ() == 0)
            ᜀ(owner, cell);
        }
        // The sweep may already have evaluated this cell, so its stored value is returned.
        if (cell.ᜋ() != (byte) 0)
          return cell.ᜎ();
        cell.ᜀ((byte) 1);
        wu formula = mrd.omn().jwl().ᜀ(cell);
        if (formula == null)
        {
          cell.ᜀ((byte) 2);
          return cell.keu();
        }
        object value = ឫ(formula, cell);
        // When ᝅ() is set, the computed value is discarded, the flag is cleared and the stored
        // value is returned.
        if (cell.ᝅ())
        {
          cell.ᜀ(false);
          cell.ᜀ((byte) 2);
          return cell.ᜎ();
        }
        if (cell.ᜡ())
          mz.ᜀ(value, cell);
        else
          cell.ᜀ(value, (byte) 2);
        // Non-null scalars are returned directly, while arrays and null fall back to the stored
        // value.
        if (value != null && !(value is System.Array))
          return value;
        return cell.ᜎ();
      case 1:
        // Re-entry without iteration enabled marks the cell finished and returns bfq.ᜇ.
        if (!mrd.ᜧ().ᜧ())
        {
          cell.ᜀ((byte) 2);
          return bfq.ᜇ;
        }
        string key = cell.kdx().owl().ᜮ() + "$" + cell.ᝀ();
        // A cycle already recorded under this key runs the iteration, unless one is already
        // running, and then returns the entry's last value.
        if (ᜁ()[(object) key] != null)
        {
          sprᣁ pending = (sprᣁ) ᜁ()[(object) key];
          if (!mre)
            ᜀ();
          return pending.ᜂ;
        }
        sprᣁ entry = new sprᣁ();
        wu circularFormula = mrd.omn().jwl().ᜀ(cell);
        entry.ᜀ = circularFormula;
        entry.ᜁ = (byte) 1;
        entry.ᜂ = cell.keu();
        entry.ᜃ = false;
        // The first recorded cell gets index 0 and the second gets 1, matching the array slots
        // used in ᜀ().
        entry.ᜄ = mrf.Count;
        entry.ᜅ = cell;
        ᜁ()[(object) key] = (object) entry;
        ឫ(circularFormula, cell);
        return cell.ᜎ();
      default:
        return cell.ᜎ();
    }
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal System.Collections.Hashtable ᜁ()
  {
    if (mrf == null)
      mrf = new System.Collections.Hashtable();
    return mrf;
  }

  /// <summary>
  /// Drains mrg from its end. mrh grows by meu() at the start and after each caught bjk, and is set
  /// back to meu() when the list is empty.
  /// </summary>
  internal void ᜂ()
  {
    bool reset = true;
    mrh += mrd.ᜧ().meu();
    while (mrg.Count > 0)
    {
      if (reset)
      {
        // After a failure, finished cells are dropped and all others are reset to 0. The index--
        // after RemoveAt stops the loop from skipping the next element.
        for (int index = 0; index < mrg.Count; ++index)
        {
          abp pending = (abp) mrg[index];
          if (pending.ᜋ() == (byte) 2)
            mrg.RemoveAt(index--);
          else
            pending.ᜀ((byte) 0);
        }
        reset = false;
      }
      try
      {
        abp last = (abp) mrg[mrg.Count - 1];
        mrg.RemoveAt(mrg.Count - 1);
        ᜀ(last);
      }
      catch (bjk)
      {
        reset = true;
        mrh += mrd.ᜧ().meu();
      }
    }
    mrh = mrd.ᜧ().meu();
  }
}
