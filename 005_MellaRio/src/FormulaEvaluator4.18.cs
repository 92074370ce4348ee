internal partial class FormulaEvaluator4
{
	/// <summary>
	/// Finds the text from the first argument inside the text from the second and returns its
	/// 1-based position as a double. With A_2 set, the search goes to TextByteHelper instead of
	/// String.IndexOf. Fewer than two arguments throws a FormulaException with WrongArgumentCount,
	/// tagged with the sheet name and the cell position.
	/// </summary>
	private object EvaluateFind(RecordNode A_0, Cell4 A_1, bool A_2)
	{
		object a = default(object);
		string b = default(string);
		object c = default(object);
		System.Array d = default(System.Array);
		string e = default(string);
		int g = default(int);
		object i = default(object);
		int l = default(int), n = default(int);
		int r = 8;
		if (A_0.Children != null && A_0.Children.Count >= 2)
		{
			a = this.EvaluateArgument((RecordNode)A_0.Children[0], A_1);
			// A null or empty search text returns the boxed int 1 before the second argument is
			// evaluated. So searching "" in any text gives 1.
			if (a == null)
			{
				return 1;
			}
			if (a is ErrorValue)
			{
				return a;
			}
			b = a.ToString();
			if (b == "")
			{
				return 1;
			}
			c = this.EvaluateArgument((RecordNode)A_0.Children[1], A_1);
			if (c == null)
			{
				return ErrorValue.Value;
			}
			// An array argument is accepted only as a 1x1 jagged array. If the outer or inner
			// length is above 1, the result is a value error. The single element replaces the
			// array and is then checked like a plain value.
			if (c is System.Array)
			{
				d = (System.Array)c;
				if (d.Length > 1)
				{
					return ErrorValue.Value;
				}
				d = (System.Array)d.GetValue(0);
				if (d.Length > 1)
				{
					return ErrorValue.Value;
				}
				c = d.GetValue(0);
				if (c == null)
				{
					return ErrorValue.Value;
				}
			}
			if (c is ErrorValue)
			{
				return c;
			}
			e = c.ToString();
			if (e == "")
			{
				return ErrorValue.Value;
			}
			if (A_0.Children.Count == 2)
			{
				if (A_2)
				{
					return ValueConverter.ToNumber(TextByteHelper.IndexOfExactFirst(b, e), false);
				}
				// String.IndexOf is zero-based, so the position is incremented. Example: "lo" in
				// "hello" gives index 3, which returns 4.0.
				g = e.IndexOf(b);
				if (g != -1)
				{
					g++;
					return (double)g;
				}
				return ErrorValue.Value;
			}
			i = this.EvaluateArgument((RecordNode)A_0.Children[2], A_1);
			if (i == null)
			{
				return ErrorValue.Value;
			}
			// The third argument is used directly as a zero-based start offset, and the byte-mode
			// helper receives l + 1. Example: "a" in "abcabc" with l = 2 gives IndexOf 3, which
			// returns 4.0.
			l = ValueConverter.ToInteger(this.Context, i, true);
			if (l < 0)
			{
				return ErrorValue.Value;
			}
			if (A_2)
			{
				return TextByteHelper.IndexOfExact(b, e, l + 1);
			}
			// A start at or past the end is a value error, not -1. For example, l = 6 on a
			// six-character text.
			if (l < e.Length)
			{
				n = e.IndexOf(b, l);
				if (n != -1)
				{
					n++;
					return (double)n;
				}
			}
			return ErrorValue.Value;
		}
		throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", r) + A_1.GetOwner().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", r) + A_1.FormatPosition());
	}

	/// <summary>
	/// Prepares the arguments for a case-insensitive text match by upper-casing both texts with
	/// ToUpper in the current culture. Unlike EvaluateFind, an empty first text is not
	/// short-circuited. The actual matching is done by TextByteHelper.
	/// </summary>
	private object EvaluateLookup(RecordNode A_0, Cell4 A_1, bool A_2)
	{
		object a = default(object);
		string b = default(string);
		object c = default(object);
		System.Array d = default(System.Array);
		string e = default(string);
		object g = default(object);
		int l = 11;
		if (A_0.Children != null && A_0.Children.Count >= 2)
		{
			a = this.EvaluateArgument((RecordNode)A_0.Children[0], A_1);
			if (a == null)
			{
				return 1;
			}
			if (a is ErrorValue)
			{
				return a;
			}
			b = a.ToString().ToUpper();
			c = this.EvaluateArgument((RecordNode)A_0.Children[1], A_1);
			if (c == null)
			{
				return ErrorValue.Value;
			}
			if (c is ErrorValue)
			{
				return c;
			}
			if (c is System.Array)
			{
				d = (System.Array)c;
				if (d.Length > 1)
				{
					return ErrorValue.Value;
				}
				d = (System.Array)d.GetValue(0);
				if (d.Length > 1)
				{
					return ErrorValue.Value;
				}
				c = d.GetValue(0);
				if (c == null)
				{
					return ErrorValue.Value;
				}
			}
			e = c.ToString().ToUpper();
			if (e == "")
			{
				return ErrorValue.Value;
			}
			// The optional third argument stays null when absent. When present but evaluated to
			// null, it is a value error.
			g = null;
			if (A_0.Children.Count > 2)
			{
				g = this.EvaluateArgument((RecordNode)A_0.Children[2], A_1);
				if (g == null)
				{
					return ErrorValue.Value;
				}
			}
			// The branch checks the raw first argument. If it is a jagged object array, the array
			// itself is matched element by element. Otherwise its upper-cased text is used.
			return (!(a is object[][])) ? TextByteHelper.EvaluateOperand(b, e, g, A_2, this.Context.GetSettings()) : TextByteHelper.ResolveArrayValues((object[][])a, e, g, A_2, this.Context.GetSettings());
		}
		throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", l) + A_1.GetOwner().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", l) + A_1.FormatPosition());
	}

	/// <summary>
	/// Requires exactly four arguments: text, start, length and replacement. Start and length are
	/// converted with different ToInteger flags, and either one being negative gives a value error.
	/// </summary>
	private object EvaluateReplace(RecordNode A_0, Cell4 A_1, bool A_2)
	{
		object a = default(object);
		string b = default(string);
		object c = default(object);
		int d = default(int);
		object e = default(object);
		int g = default(int);
		object i = default(object);
		string l = default(string);
		int o = 16;
		if (A_0.Children != null && A_0.Children.Count == 4)
		{
			a = this.EvaluateArgument((RecordNode)A_0.Children[0], A_1);
			a = ValueConverter.ToText(a);
			if (!(a is ErrorValue))
			{
				b = (string)a;
				c = this.EvaluateArgument((RecordNode)A_0.Children[1], A_1);
				if (c != null)
				{
					d = ValueConverter.ToInteger(this.Context, c, true);
					if (d >= 0)
					{
						e = this.EvaluateArgument((RecordNode)A_0.Children[2], A_1);
						if (e == null)
						{
							return ErrorValue.Value;
						}
						g = ValueConverter.ToInteger(this.Context, e, false);
						if (g < 0)
						{
							return ErrorValue.Value;
						}
						i = this.EvaluateArgument((RecordNode)A_0.Children[3], A_1);
						i = ValueConverter.ToText(i);
						if (i is ErrorValue)
						{
							return i;
						}
						l = (string)i;
						// The byte-mode helper gets a 1-based start (d + 1). The string path below
						// treats d as a zero-based index.
						if (A_2)
						{
							return TextByteHelper.ReplaceSubstringByBytes(b, d + 1, g, l);
						}
						if (b == "")
						{
							return l;
						}
						// Example with b = "abcdef" and l = "X". d = 2 and g = 3 gives "ab" + "X"
						// + "f" = "abXf". d = 4 and g = 5 overruns, so the tail is dropped:
						// "abcdX". d = 6 is past the end, so l is appended: "abcdefX".
						if (d < b.Length)
						{
							if (d + g > b.Length)
							{
								return b.Substring(0, d) + l;
							}
							return b.Substring(0, d) + l + b.Substring(d + g);
						}
						return b + l;
					}
					return ErrorValue.Value;
				}
				return ErrorValue.Value;
			}
			// a is the ErrorValue produced by ToText on the first argument.
			return a;
		}
		throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", o) + A_1.GetOwner().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", o) + A_1.FormatPosition());
	}

	/// <summary>
	/// Returns the first argument as text. If a second argument exists and evaluates to non-null,
	/// its text is returned instead, so ("a", "b") gives "b". The argument count is not checked,
	/// and at least one child is assumed.
	/// </summary>
	private object EvaluateText(RecordNode A_0, Cell4 A_1)
	{
		object a = default(object);
		string b = default(string);
		string c = default(string);
		a = this.EvaluateArgument((RecordNode)A_0.Children[0], A_1);
		if (a == null)
		{
			return null;
		}
		a = ValueConverter.ToText(a);
		if (a is ErrorValue)
		{
			return a;
		}
		b = (string)a;
		c = b;
		if (A_0.Children.Count > 1)
		{
			a = this.EvaluateArgument((RecordNode)A_0.Children[1], A_1);
			if (a != null)
			{
				a = ValueConverter.ToText(a);
				if (a is ErrorValue)
				{
					return a;
				}
				c = (string)a;
			}
		}
		return c;
	}

	/// <summary>
	/// With two arguments, element lookup is delegated to JaggedArrayAccessor. With three, the
	/// first is the lookup value, the second the jagged lookup vector, and the third the source
	/// that ResolveValue reads at the matching offset. The search runs backwards and stops at the
	/// first element the comparer scores as non-negative against the lookup value.
	/// </summary>
	private object EvaluateArrayOperation(RecordNode A_0, Cell4 A_1)
	{
		object a = default(object), b = default(object), c = default(object);
		RangeReference d = default(RangeReference);
		System.Array e = default(System.Array), g = default(System.Array);
		int i = default(int);
		object l = default(object), n = default(object);
		double o = default(double);
		int r = default(int);
		System.Array s = default(System.Array);
		object t = default(object), w = default(object);
		double x = default(double);
		int @as = 8;
		if (A_0.Children != null && A_0.Children.Count >= 2)
		{
			a = this.EvaluateArgument((RecordNode)A_0.Children[0], A_1);
			b = this.EvaluateArgument((RecordNode)A_0.Children[1], A_1);
			if (A_0.Children.Count == 2)
			{
				return JaggedArrayAccessor.GetJaggedElement(a, b, this.Context.GetSettings().GetCompareFlag());
			}
			c = this.EvaluateArgument((RecordNode)A_0.Children[2], A_1);
			if (a == null)
			{
				return ErrorValue.NotAvailable;
			}
			if (a is System.Array)
			{
				return ErrorValue.Value;
			}
			// A range result spanning more than one row and more than one column is rejected. Only
			// a single row or column is allowed.
			if (c is RangeReference)
			{
				d = (RangeReference)c;
				if (d.Area.FirstRow != d.Area.LastRow && d.Area.FirstColumn != d.Area.LastColumn)
				{
					return ErrorValue.NotAvailable;
				}
			}
			if (!(b is System.Array))
			{
				return ErrorValue.NotAvailable;
			}
			e = (System.Array)b;
			// A single outer element means a row vector. It is scanned from the last cell to the
			// first, skipping nulls. A match at column i reads the result at (0, i).
			if (e.Length == 1)
			{
				g = (System.Array)e.GetValue(0);
				i = g.Length - 1;
				while (i >= 0)
				{
					l = g.GetValue(i);
					if (l != null)
					{
						// Any ErrorValue from the comparer ends the search and is returned as is.
						n = CellValueComparer.CompareObjectValues(a, l, this.Context.GetSettings().GetCompareFlag(), true);
						if (n is ErrorValue)
						{
							return n;
						}
						o = (double)n;
						if (o >= 0.0)
						{
							return this.ResolveValue(c, 0, i);
						}
					}
					i--;
				}
				return ErrorValue.NotAvailable;
			}
			// Several outer elements mean a column vector. The first cell of each row is compared,
			// bottom to top, skipping null rows and null or error cells. A match at row r reads
			// the result at (r, 0).
			r = e.Length - 1;
			while (r >= 0)
			{
				s = (System.Array)e.GetValue(r);
				if (s != null)
				{
					t = s.GetValue(0);
					if (t != null && !(t is ErrorValue))
					{
						w = CellValueComparer.CompareObjectValues(a, t, this.Context.GetSettings().GetCompareFlag(), true);
						if (w is ErrorValue)
						{
							return w;
						}
						x = (double)w;
						if (x >= 0.0)
						{
							return this.ResolveValue(c, r, 0);
						}
					}
				}
				r--;
			}
			return ErrorValue.NotAvailable;
		}
		throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", @as) + A_1.GetOwner().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", @as) + A_1.FormatPosition());
	}

	/// <summary>
	/// Reads the element at row A_1 and column A_2 of an array, range or scalar. Out-of-bounds
	/// array offsets return null. A scalar answers only at (0, 0).
	/// </summary>
	private object ResolveValue(object A_0, int A_1, int A_2)
	{
		System.Array a = default(System.Array);
		object b = default(object);
		System.Array c = default(System.Array);
		RangeReference d;
		int e, g;
		Cell4 i;
		if (A_0 == null)
		{
			return A_0;
		}
		if (A_0 is System.Array)
		{
			a = (System.Array)A_0;
			if (A_1 >= a.Length)
			{
				return null;
			}
			b = a.GetValue(A_1);
			if (b is System.Array)
			{
				c = (System.Array)b;
				if (A_2 >= c.Length)
				{
					return null;
				}
				return c.GetValue(A_2);
			}
			// A flat row element has only column 0.
			if (A_2 != 0)
			{
				return null;
			}
			return b;
		}
		if (A_0 is RangeReference)
		{
			d = (RangeReference)A_0;
			// For a range, the offsets are added to the area's top-left corner. The cell is
			// fetched from the workbook with GetCell(..., false) and passed to ResolveCellValue.
			e = d.Area.FirstRow + A_1;
			g = d.Area.FirstColumn + A_2;
			i = this.Context.GetWorkbook().GetWorksheet(d.Sheet).GetCells().GetCell(e, g, false);
			return this.ResolveCellValue(i);
		}
		if (A_1 != 0)
		{
			return null;
		}
		if (A_2 != 0)
		{
			return null;
		}
		return A_0;
	}
}
