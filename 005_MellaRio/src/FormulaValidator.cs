/// <summary>
/// Static checks that classify a spr᪲ token by its PictureFormat kind and by the counts reported by
/// its ᜈ() and ᝎ() members, plus helpers that gather cell values into ArrayLists while counting
/// them.
/// </summary>
internal class FormulaValidator
{
	/// <summary>
	/// True for exactly the ten kinds ᜂ through ᜋ, the same set that IsFunctionCall requires and
	/// IsReferenceToken rejects.
	/// </summary>
	internal static bool IsOperandToken(spr᪲ token)
	{
		PictureFormat kind = token.ᜢ();
		switch (kind)
		{
		case PictureFormat.ᜂ:
		case PictureFormat.ᜃ:
		case PictureFormat.ᜄ:
		case PictureFormat.ᜅ:
		case PictureFormat.ᜆ:
		case PictureFormat.ᜇ:
		case PictureFormat.ᜈ:
		case PictureFormat.ᜉ:
		case PictureFormat.ᜊ:
		case PictureFormat.ᜋ:
			return true;
		default:
			return false;
		}
	}

	internal static bool IsFunctionCall(spr᪲ token)
	{
		switch (token.ᜢ())
		{
		case PictureFormat.ᜂ:
		case PictureFormat.ᜃ:
		case PictureFormat.ᜄ:
		case PictureFormat.ᜅ:
		case PictureFormat.ᜆ:
		case PictureFormat.ᜇ:
		case PictureFormat.ᜈ:
		case PictureFormat.ᜉ:
		case PictureFormat.ᜊ:
		case PictureFormat.ᜋ:
			break;
		default:
			return false;
		}
		// After the kind check, the result depends on the ᜈ() count: more than one always fails.
		if (token.ᜈ().ᜀ() > 1)
		{
			return false;
		}
		if (token.ᜈ().ᜀ() == 1)
		{
			// With exactly one ᜈ() item, ᝎ() must count above one and that item must be the
			// token's own esq() object.
			if (token.ᝎ().ᜀ() <= 1)
			{
				return false;
			}
			// The cast to object makes this a reference-identity test rather than a value
			// comparison.
			if ((object)token.ᜈ().ᜂ(0) != token.esq())
			{
				return false;
			}
			return true;
		}
		// With no ᜈ() items the roles flip: ᝎ() must count one or fewer.
		return token.ᝎ().ᜀ() <= 1;
	}

	internal static bool IsReferenceToken(spr᪲ token)
	{
		// Every accepted token has a ᝎ() count of exactly one.
		if (token.ᝎ().ᜀ() != 1)
		{
			return false;
		}
		// With an empty ᜈ(), only kind ᜁ qualifies, whatever the switch below would say.
		if (token.ᜈ().ᜀ() == 0)
		{
			return token.ᜢ() == PictureFormat.ᜁ;
		}
		PictureFormat kind = token.ᜢ();
		switch (kind)
		{
		case PictureFormat.ᜀ:
		case PictureFormat.ᜁ:
		case PictureFormat.ᜌ:
		case PictureFormat.ᜍ:
		case PictureFormat.ᜎ:
		case PictureFormat.ᜏ:
		case PictureFormat.ᜐ:
		case PictureFormat.ᜑ:
			return true;
		case PictureFormat.ᜂ:
		case PictureFormat.ᜃ:
		case PictureFormat.ᜄ:
		case PictureFormat.ᜅ:
		case PictureFormat.ᜆ:
		case PictureFormat.ᜇ:
		case PictureFormat.ᜈ:
		case PictureFormat.ᜉ:
		case PictureFormat.ᜊ:
		case PictureFormat.ᜋ:
			return false;
		default:
		{
			// Kinds without a named case pass only by numeric value, so code 19 returns true and
			// code 22 returns false.
			int code = (int)kind;
			return code >= 18 && code <= 21;
		}
		}
	}

	/// <summary>
	/// Appends at most one value per call and bumps count. Kind ᜀ adds 1.0 or 0.0 from kcx(), ᜅ
	/// counts without adding, ᜂ returns false with nothing changed, and unlisted kinds return true
	/// untouched.
	/// </summary>
	internal static bool CollectValues(System.Collections.ArrayList values, EvaluationContext context, ref int count)
	{
		switch (context.kcr())
		{
		case CellKind6.Text2:
		case CellKind6.ᜄ:
			values.Add(context.ᝆ());
			count++;
			break;
		case CellKind6.ᜀ:
		{
			System.Collections.ArrayList arrayList = values;
			double num = 0.0;
			if (context.kcx())
			{
				num = 1.0;
			}
			arrayList.Add(num);
			count++;
			break;
		}
		case CellKind6.ᜂ:
			return false;
		case CellKind6.ᜅ:
			count++;
			break;
		}
		return true;
	}

	/// <summary>
	/// Scans one column across all rows. Kind ᜁ counts non-null values and ᜆ counts only int or
	/// double, neither collecting anything. Other kinds collect doubles from ints, doubles and
	/// converted DateTimes, and any other type sets hasOtherValues.
	/// </summary>
	internal static System.Collections.ArrayList ReadRowValues(System.Collections.ArrayList rows, bool skipLoaded, CellRecord11 cell, bool[] mappedColumns, CellDataKind kind, ArrayConstant constants, int index, RangeOptions options, out int count, out bool hasOtherValues)
	{
		count = 0;
		hasOtherValues = false;
		int column = cell.ᜡ();
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		// An out-of-range column yields an empty list with count zero.
		if (column < 0 || column >= mappedColumns.Length)
		{
			return arrayList;
		}
		// An unmapped column holds values directly, and skipLoaded has effect only on the mapped
		// path below.
		if (!mappedColumns[column])
		{
			for (int i = 0; i < rows.Count; i++)
			{
				ArgumentBundle row = (ArgumentBundle)rows[i];
				object obj = row.Values[column];
				if (obj == null)
				{
					continue;
				}
				switch (kind)
				{
				case CellDataKind.ᜁ:
					count++;
					break;
				case CellDataKind.ᜆ:
					if (obj is int || obj is double)
					{
						count++;
					}
					break;
				default:
					if (obj is int)
					{
						arrayList.Add((double)(int)obj);
						count++;
					}
					else if (obj is double)
					{
						arrayList.Add(obj);
						count++;
					}
					else if (obj is System.DateTime)
					{
						arrayList.Add(DateConverter.ᜀ((System.DateTime)obj, false));
						count++;
					}
					else
					{
						hasOtherValues = true;
					}
					break;
				}
			}
			return arrayList;
		}
		// A mapped column stores an index into the column's entry list, and the value used is that
		// entry's ᜀ field.
		spr⃭ lookup = (spr⃭)constants.ᜍ[column];
		System.Collections.ArrayList entries = lookup.tcq;
		if (entries == null || entries.Count == 0)
		{
			count = 0;
			return arrayList;
		}
		for (int j = 0; j < rows.Count; j++)
		{
			ArgumentBundle row = (ArgumentBundle)rows[j];
			if (skipLoaded && row.IsLoaded)
			{
				continue;
			}
			if (row.Values[column] == null)
			{
				continue;
			}
			int entryIndex = (int)row.Values[column];
			// Indexes at or past the end are skipped; with 5 entries, index 5 is ignored.
			if (entryIndex >= entries.Count)
			{
				continue;
			}
			object obj2 = ((CellRecord8)entries[entryIndex]).ᜀ;
			if (obj2 == null)
			{
				continue;
			}
			switch (kind)
			{
			case CellDataKind.ᜁ:
				count++;
				break;
			case CellDataKind.ᜆ:
				if (obj2 is int || obj2 is double)
				{
					count++;
				}
				break;
			default:
				if (obj2 is int)
				{
					arrayList.Add((double)(int)obj2);
					count++;
				}
				else if (obj2 is double)
				{
					arrayList.Add(obj2);
					count++;
				}
				else if (obj2 is System.DateTime)
				{
					arrayList.Add(DateConverter.ᜀ((System.DateTime)obj2, false));
					count++;
				}
				else
				{
					hasOtherValues = true;
				}
				break;
			}
		}
		return arrayList;
	}
}
