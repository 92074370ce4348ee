/*
 * Holds an ordered list of Slot criteria, each pairing a CellStyle4 operator with a criterion
 * value, and tests a plain value or a cell against them. Matches and MatchesRow walk the list in
 * order and use the matchAll flag to choose between requiring every criterion (AND) and accepting
 * the first passing one (OR). Each delegates to a Compare overload. For LessThan, LessOrEqual,
 * GreaterThan and GreaterOrEqual, Compare calls ValueComparer.audu and treats any non-bool result
 * as no match. For Equal and NotEqual, it builds a case-insensitive regex from the criterion text.
 */
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

[DefaultMember("Item")]
internal class CriteriaCollection : CollectionBase
{
	/// <summary>
	/// When true, every criterion must pass; when false, one passing criterion is enough. Both
	/// Matches methods read it through MatchAll().
	/// </summary>
	private bool matchAll;

	/// <summary>
	/// Appends after any criteria already held rather than replacing them, and builds a new Slot
	/// per entry so each collection owns its own Slot instances.
	/// </summary>
	internal void CopyFrom(CriteriaCollection source)
	{
		matchAll = source.matchAll;
		for (int i = 0; i < source.Count; i++)
		{
			Slot criterion = source.GetCriterion(i);
			Slot copy = new Slot();
			copy.CopyFrom(criterion);
			base.InnerList.Add(copy);
		}
	}

	public bool MatchAll()
	{
		return matchAll;
	}

	public void MatchAll(bool value)
	{
		matchAll = value;
	}

	internal void AddCriterion(Slot criterion)
	{
		base.InnerList.Add(criterion);
	}

	public Slot GetCriterion(int index)
	{
		return (Slot)base.InnerList[index];
	}

	/// <summary>
	/// Trace: with matchAll false and criteria [fail, pass], the first is skipped and the second
	/// returns true; with matchAll true, the first returns false at once. When no criterion decides
	/// early the loop returns matchAll, so an empty collection matches in AND mode and fails in OR
	/// mode.
	/// </summary>
	internal bool Matches(object value, bool flag)
	{
		for (int i = 0; i < base.Count; i++)
		{
			Slot criterion = GetCriterion(i);
			if (!Compare(value, criterion.Primary(), criterion.Extra(), flag))
			{
				if (MatchAll())
				{
					return false;
				}
				continue;
			}
			if (!MatchAll())
			{
				return true;
			}
		}
		return MatchAll();
	}

	/// <summary>
	/// For a null value, only Equal with a null criterion or NotEqual with a non-null criterion
	/// match. Operators not listed in the switch fall through to true.
	/// </summary>
	private bool Compare(object value, CellStyle4 op, object criterion, bool flag)
	{
		int num = 17;
		if (value == null)
		{
			switch (op)
			{
			case CellStyle4.Equal:
				return criterion == null;
			case CellStyle4.NotEqual:
				return criterion != null;
			default:
				return false;
			}
		}
		switch (op)
		{
		case CellStyle4.LessThan:
			{
				// Any result that is not a bool counts as no match rather than throwing.
				object result = ValueComparer.audu(value, criterion, RecordTableEnumerator.b("", num), flag);
				if (!(result is bool))
				{
					return false;
				}
				return (bool)result;
			}
		case CellStyle4.LessOrEqual:
			{
				object result = ValueComparer.audu(value, criterion, RecordTableEnumerator.b("", num), flag);
				if (!(result is bool))
				{
					return false;
				}
				return (bool)result;
			}
		case CellStyle4.Equal:
			{
				// Since value is non-null here, a null criterion under Equal always yields false.
				if (criterion == null)
				{
					return value == null;
				}
				// Both sides are lowercased for a case-insensitive test. The criterion text goes
				// through two replacements and is wrapped in a prefix and suffix before it is
				// compiled as a regex.
				string pattern = criterion.ToString().ToLower();
				pattern = pattern.Replace(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
				pattern = pattern.Replace(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
				Regex regex = new Regex(RecordTableEnumerator.b("", num) + pattern + RecordTableEnumerator.b("", num));
				if (!regex.IsMatch(value.ToString().ToLower()))
				{
					return false;
				}
				return true;
			}
		case CellStyle4.GreaterThan:
			{
				object result = ValueComparer.audu(value, criterion, RecordTableEnumerator.b("", num), flag);
				if (!(result is bool))
				{
					return false;
				}
				return (bool)result;
			}
		case CellStyle4.NotEqual:
			{
				if (criterion == null)
				{
					return !(value == null);
				}
				string pattern = criterion.ToString().ToLower();
				pattern = pattern.Replace(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
				pattern = pattern.Replace(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
				Regex regex = new Regex(RecordTableEnumerator.b("", num) + pattern + RecordTableEnumerator.b("", num));
				// NotEqual is the exact inverse of the Equal pattern test.
				if (regex.IsMatch(value.ToString().ToLower()))
				{
					return false;
				}
				return true;
			}
		case CellStyle4.GreaterOrEqual:
			{
				object result = ValueComparer.audu(value, criterion, RecordTableEnumerator.b("", num), flag);
				if (!(result is bool))
				{
					return false;
				}
				return (bool)result;
			}
		}
		return true;
	}

	/// <summary>
	/// Same AND/OR loop as Matches, but each criterion is tested against the cell through the cell
	/// overload of Compare.
	/// </summary>
	internal bool MatchesRow(CellValue8 cell, bool flag)
	{
		for (int i = 0; i < base.Count; i++)
		{
			Slot criterion = GetCriterion(i);
			if (!Compare(cell, criterion.Primary(), criterion.Extra(), flag))
			{
				if (MatchAll())
				{
					return false;
				}
				continue;
			}
			if (!MatchAll())
			{
				return true;
			}
		}
		return MatchAll();
	}

	/// <summary>
	/// A null cell and a cell whose ReadValue() is null are handled like a null value. The ordering
	/// operators compare the raw ReadValue(), while the pattern operators match against
	/// FormatText(), so Equal tests the formatted text and not the stored value.
	/// </summary>
	private bool Compare(CellValue8 cell, CellStyle4 op, object criterion, bool flag)
	{
		int num = 4;
		if (cell == null || cell.ReadValue() == null)
		{
			switch (op)
			{
			case CellStyle4.Equal:
				return criterion == null;
			case CellStyle4.NotEqual:
				return criterion != null;
			default:
				return false;
			}
		}
		switch (op)
		{
		case CellStyle4.LessThan:
			{
				object result = ValueComparer.audu(cell.ReadValue(), criterion, RecordTableEnumerator.b("", num), flag);
				if (!(result is bool))
				{
					return false;
				}
				return (bool)result;
			}
		case CellStyle4.LessOrEqual:
			{
				object result = ValueComparer.audu(cell.ReadValue(), criterion, RecordTableEnumerator.b("", num), flag);
				if (!(result is bool))
				{
					return false;
				}
				return (bool)result;
			}
		case CellStyle4.Equal:
			{
				if (criterion == null)
				{
					// ReadValue() is known non-null at this point, so this returns false.
					return cell.ReadValue() == null;
				}
				string pattern = criterion.ToString().ToLower();
				pattern = pattern.Replace(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
				pattern = pattern.Replace(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
				Regex regex = new Regex(RecordTableEnumerator.b("", num) + pattern + RecordTableEnumerator.b("", num));
				if (!regex.IsMatch(cell.FormatText().ToLower()))
				{
					return false;
				}
				return true;
			}
		case CellStyle4.GreaterThan:
			{
				object result = ValueComparer.audu(cell.ReadValue(), criterion, RecordTableEnumerator.b("", num), flag);
				if (!(result is bool))
				{
					return false;
				}
				return (bool)result;
			}
		case CellStyle4.NotEqual:
			{
				if (criterion == null)
				{
					return !(cell.ReadValue() == null);
				}
				string pattern = criterion.ToString().ToLower();
				pattern = pattern.Replace(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
				pattern = pattern.Replace(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
				Regex regex = new Regex(RecordTableEnumerator.b("", num) + pattern + RecordTableEnumerator.b("", num));
				if (regex.IsMatch(cell.FormatText().ToLower()))
				{
					return false;
				}
				return true;
			}
		case CellStyle4.GreaterOrEqual:
			{
				object result = ValueComparer.audu(cell.ReadValue(), criterion, RecordTableEnumerator.b("", num), flag);
				if (!(result is bool))
				{
					return false;
				}
				return (bool)result;
			}
		}
		return true;
	}
}
