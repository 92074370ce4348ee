internal partial class sprᮦ
{
	/// <summary>
	/// Needs at least two child nodes, otherwise it throws xl. The first argument is the text to
	/// search for and the second is the text searched in. A third argument gives the start offset.
	/// The match is returned as a 1-based position stored in a double; failures return bfg.ᜈ.
	/// </summary>
	private object FindText(wt node, abs cell, bool variant)
	{
		if ((node.ᜃ() != null) && (node.ᜃ().Count >= 2))
		{
			object obj = ឫ((wt)node.ᜃ()[0], cell);
			// A missing or empty search text returns the boxed int 1 rather than a double. A bfg
			// value in the first argument is passed through unchanged.
			if (obj == null)
			{
				return 1;
			}
			if (!(obj is bfg))
			{
				string text = obj.ToString();
				if (Equals(text, ""))
				{
					return 1;
				}
				object obj2 = ឫ((wt)node.ᜃ()[1], cell);
				if (obj2 == null)
				{
					return bfg.ᜈ;
				}
				// An array is accepted only if it holds a single element at both nesting levels.
				// That lone cell is then unwrapped to a scalar; any larger range gives bfg.ᜈ.
				if (obj2 is System.Array)
				{
					System.Array array = (System.Array)obj2;
					if (array.Length > 1)
					{
						return bfg.ᜈ;
					}
					array = (System.Array)array.GetValue(0);
					if (array.Length > 1)
					{
						return bfg.ᜈ;
					}
					obj2 = array.GetValue(0);
					if (obj2 == null)
					{
						return bfg.ᜈ;
					}
				}
				if (obj2 is bfg)
				{
					return obj2;
				}
				string text2 = obj2.ToString();
				if (Equals(text2, ""))
				{
					return bfg.ᜈ;
				}
				if (node.ᜃ().Count == 2)
				{
					if (variant)
					{
						return bbc.ᜁ(bbd.ᜀ(text, text2), false);
					}
					// IndexOf is zero-based, so the increment makes the result 1-based. For
					// example, searching for "b" in "abc" gives 1, which is returned as 2.0.
					int index = text2.IndexOf(text);
					if (index == -1)
					{
						return bfg.ᜈ;
					}
					index++;
					return (double)index;
				}
				object obj3 = ឫ((wt)node.ᜃ()[2], cell);
				if (obj3 == null)
				{
					return bfg.ᜈ;
				}
				// The value from bbc.ᜀ is used directly as a zero-based IndexOf offset. The
				// variant path passes start + 1 to bbd.ᜀ instead.
				int start = bbc.ᜀ(mpo, obj3, true);
				if (start < 0)
				{
					return bfg.ᜈ;
				}
				if (variant)
				{
					return bbd.ᜀ(text, text2, start + 1);
				}
				// An offset at or past the end gives bfg.ᜈ before IndexOf is called.
				if (start >= text2.Length)
				{
					return bfg.ᜈ;
				}
				int position = text2.IndexOf(text, start);
				if (position == -1)
				{
					return bfg.ᜈ;
				}
				position++;
				return (double)position;
			}
			return obj;
		}
		throw new xl(bse.ᜅ, "\u0005\u0005\u0002\u0011\u0011" + cell.kch().ous().ᜮ() + "\u0005\u0005\u0002\u0011\u0011" + cell.ᝀ());
	}

	/// <summary>
	/// Needs at least two child nodes. Both arguments are upper-cased before the search. If the
	/// first argument is an object[][], the jagged array itself is passed to bbd.ᜀ instead of its
	/// text. The optional third argument is forwarded as-is, or as null when it is absent.
	/// </summary>
	private object LookupValue(wt node, abs cell, bool variant)
	{
		if ((node.ᜃ() != null) && (node.ᜃ().Count >= 2))
		{
			object obj = ឫ((wt)node.ᜃ()[0], cell);
			if (obj == null)
			{
				return 1;
			}
			if (!(obj is bfg))
			{
				string text = obj.ToString().ToUpper();
				object obj2 = ឫ((wt)node.ᜃ()[1], cell);
				if (obj2 != null)
				{
					if (!(obj2 is bfg))
					{
						if (obj2 is System.Array)
						{
							System.Array array = (System.Array)obj2;
							if (array.Length > 1)
							{
								return bfg.ᜈ;
							}
							array = (System.Array)array.GetValue(0);
							if (array.Length > 1)
							{
								return bfg.ᜈ;
							}
							obj2 = array.GetValue(0);
							if (obj2 == null)
							{
								return bfg.ᜈ;
							}
						}
						string text2 = obj2.ToString().ToUpper();
						if (!Equals(text2, ""))
						{
							object obj3 = null;
							if (node.ᜃ().Count > 2)
							{
								obj3 = ឫ((wt)node.ᜃ()[2], cell);
								if (obj3 == null)
								{
									return bfg.ᜈ;
								}
							}
							if (obj is object[][])
							{
								return bbd.ᜀ((object[][])obj, text2, obj3, variant, mpo.ᜧ());
							}
							return bbd.ᜀ(text, text2, obj3, variant, mpo.ᜧ());
						}
						return bfg.ᜈ;
					}
					return obj2;
				}
				return bfg.ᜈ;
			}
			return obj;
		}
		throw new xl(bse.ᜅ, "\u0005\u0005\u0002\u0011\u001b" + cell.kch().ous().ᜮ() + "\u0005\u0005\u0002\u0011\u001b" + cell.ᝀ());
	}

	/// <summary>
	/// Needs exactly four child nodes: the text, a start offset, a count and the replacement text.
	/// </summary>
	private object ReplaceText(wt node, abs cell, bool variant)
	{
		if ((node.ᜃ() != null) && (node.ᜃ().Count == 4))
		{
			object obj = ឫ((wt)node.ᜃ()[0], cell);
			obj = bbc.ᜀ(obj);
			if (!(obj is bfg))
			{
				string text = (string)obj;
				object obj2 = ឫ((wt)node.ᜃ()[1], cell);
				if (obj2 == null)
				{
					return bfg.ᜈ;
				}
				int start = bbc.ᜀ(mpo, obj2, true);
				if (start < 0)
				{
					return bfg.ᜈ;
				}
				object obj3 = ឫ((wt)node.ᜃ()[2], cell);
				if (obj3 == null)
				{
					return bfg.ᜈ;
				}
				// The last argument to bbc.ᜀ is false here, while the start offset above uses
				// true.
				int count = bbc.ᜀ(mpo, obj3, false);
				if (count < 0)
				{
					return bfg.ᜈ;
				}
				object obj4 = ឫ((wt)node.ᜃ()[3], cell);
				obj4 = bbc.ᜀ(obj4);
				string text2 = (string)obj4;
				if (variant)
				{
					return bbd.ᜀ(text, start + 1, count, text2);
				}
				if (Equals(text, ""))
				{
					return text2;
				}
				// A start past the end appends the replacement. For example, "abc" with start 5
				// gives "abc" followed by the replacement.
				if (start >= text.Length)
				{
					return text + text2;
				}
				// For example, "abcdef" with start 2, count 3 and "X" gives "ab" + "X" + "f" =
				// "abXf". When start + count runs past the end, everything after start is dropped.
				if (start + count <= text.Length)
				{
					return text.Substring(0, start) + text2 + text.Substring(start + count);
				}
				return text.Substring(0, start) + text2;
			}
			return obj;
		}
		throw new xl(bse.ᜅ, "\u0005\u0005\u0002\u0011\u001c" + cell.kch().ous().ᜮ() + "\u0005\u0005\u0002\u0011\u001c" + cell.ᝀ());
	}

	/// <summary>
	/// Reads child 0 without checking that the list exists. If a second child is present and
	/// evaluates to non-null, its text replaces the first; a bfg from either is returned at once.
	/// </summary>
	private object GetTextArgument(wt node, abs cell)
	{
		object obj = ឫ((wt)node.ᜃ()[0], cell);
		if (obj == null)
		{
			return null;
		}
		obj = bbc.ᜀ(obj);
		if (obj is bfg)
		{
			return obj;
		}
		string text = (string)obj;
		if (node.ᜃ().Count > 1)
		{
			obj = ឫ((wt)node.ᜃ()[1], cell);
			if (obj != null)
			{
				obj = bbc.ᜀ(obj);
				if (obj is bfg)
				{
					return obj;
				}
				text = (string)obj;
			}
		}
		return text;
	}

	private object LookupVector(wt node, abs cell)
	{
		if ((node.ᜃ() != null) && (node.ᜃ().Count >= 2))
		{
			object obj = ឫ((wt)node.ᜃ()[0], cell);
			object obj2 = ឫ((wt)node.ᜃ()[1], cell);
			// With two arguments the whole job is handed to sprⅸ.ᜀ.
			if (node.ᜃ().Count == 2)
			{
				return sprⅸ.ᜀ(obj, obj2, mpo.ᜧ().mcx());
			}
			object obj3 = ឫ((wt)node.ᜃ()[2], cell);
			if (obj == null)
			{
				return bfg.ᜂ;
			}
			if (obj3 is sprᵗ)
			{
				sprᵗ reference = (sprᵗ)obj3;
				// A sprᵗ result whose nwb differs from ᜁ and whose ᜂ differs from ᜃ is rejected
				// with bfg.ᜂ.
				if ((reference.ᜃ.nwb != reference.ᜃ.ᜁ) && (reference.ᜃ.ᜂ != reference.ᜃ.ᜃ))
				{
					return bfg.ᜂ;
				}
			}
			if (obj is System.Array)
			{
				return bfg.ᜈ;
			}
			if (!(obj2 is System.Array))
			{
				return bfg.ᜂ;
			}
			System.Array array = (System.Array)obj2;
			// A single-row second argument is scanned across its columns from last to first. The
			// result comes from the rightmost non-null item whose sprᩈ.ᜀ result is non-negative. A
			// bfg from the comparison is returned at once.
			if (array.Length == 1)
			{
				System.Array array2 = (System.Array)array.GetValue(0);
				for (int column = array2.Length - 1; column >= 0; column--)
				{
					object item = array2.GetValue(column);
					if (item != null)
					{
						object comparison = sprᩈ.ᜀ(obj, item, mpo.ᜧ().mcx(), true);
						if (comparison is bfg)
						{
							return comparison;
						}
						if ((double)comparison >= 0.0)
						{
							return GetItemAt(obj3, 0, column);
						}
					}
				}
				return bfg.ᜂ;
			}
			// Otherwise only the first column is scanned, from the bottom row up, skipping null
			// and bfg items. The matching row index is used to pick from the third argument at
			// column 0.
			for (int row = array.Length - 1; row >= 0; row--)
			{
				System.Array array3 = (System.Array)array.GetValue(row);
				object item2 = array3.GetValue(0);
				if ((item2 != null) && !(item2 is bfg))
				{
					object comparison2 = sprᩈ.ᜀ(obj, item2, mpo.ᜧ().mcx(), true);
					if (comparison2 is bfg)
					{
						return comparison2;
					}
					if ((double)comparison2 >= 0.0)
					{
						return GetItemAt(obj3, row, 0);
					}
				}
			}
			return bfg.ᜂ;
		}
		throw new xl(bse.ᜅ, "\u0005\u0005\u0002\u0011\u0007" + cell.kch().ous().ᜮ() + "\u0005\u0005\u0002\u0011\u0007" + cell.ᝀ());
	}

	/// <summary>
	/// Returns null for any position outside the source. A row that is not itself an array is
	/// reached only at column 0, and a scalar source only at (0, 0).
	/// </summary>
	private object GetItemAt(object source, int row, int column)
	{
		if (source == null)
		{
			return source;
		}
		if (source is System.Array)
		{
			System.Array array = (System.Array)source;
			if (row >= array.Length)
			{
				return null;
			}
			object value = array.GetValue(row);
			if (!(value is System.Array))
			{
				if (column != 0)
				{
					return null;
				}
				return value;
			}
			System.Array array2 = (System.Array)value;
			if (column >= array2.Length)
			{
				return null;
			}
			return array2.GetValue(column);
		}
		if (!(source is sprᵗ))
		{
			if (row != 0)
			{
				return null;
			}
			if (column != 0)
			{
				return null;
			}
			return source;
		}
		sprᵗ reference = (sprᵗ)source;
		// The offsets are added to the reference's nwb and ᜂ. For example, nwb 4, ᜂ 2, row 1 and
		// column 0 give cell (5, 2), which is then fetched and passed through ᜀ.
		int targetRow = reference.ᜃ.nwb + row;
		int targetColumn = reference.ᜃ.ᜂ + column;
		abs target = mpo.oku().ᜊ(reference.ᜁ).gvp().ᜄ(targetRow, targetColumn, false);
		return ᜀ(target);
	}
}
