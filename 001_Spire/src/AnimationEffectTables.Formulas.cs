/*
 * Evaluates and organises a table of formula terms whose operands are either plain numbers or
 * encoded references to other table slots. ComputeLayout folds a term to a number when all three
 * operands are plain, and otherwise reuses or appends a matching FormulaTerm in the shared list.
 * LayoutEffects reorders Extras so that each term follows the terms it references, then rewrites
 * every stored reference through RemapIndex. GetCell and RemapIndex share one encoding: a value v
 * below -27273042329600 names slot -27273042329601 - v, and slots 0 to 10 are fixed.
 */
using System;
using System.Collections;

internal partial class AnimationEffectTables
{
	#region Functions

	/// <summary>
	/// A term whose operands are all literals is folded to a number. Anything else, including a
	/// result that does not round cleanly, becomes a reference to a term kept in formulas, and
	/// identical terms are shared.
	/// </summary>
	internal static long ComputeLayout(System.Collections.ArrayList formulas, EffectKind type, long a, long b, long c)
	{
		double x3;
		double A;
		double B;
		double C;
		double x;
		int j;
		FormulaTerm formula;

		// The term is evaluated here only when all three operands are literals; doubles keep
		// products such as A * B from overflowing a long.
		if (a >= -27273042329600L && a <= 27273042316900L &&
			b >= -27273042329600L && b <= 27273042316900L &&
			c >= -27273042329600L && c <= 27273042316900L)
		{
			A = a;
			B = b;
			C = c;
			x3 = 0;
			switch (type)
			{
				case EffectKind.prod:
					x3 = A * B / C;
					break;
				case EffectKind.sumangle:
					x3 = A + B - C;
					break;
				case EffectKind.adddiv:
					x3 = (A + B) / C;
					break;
				case EffectKind.ifelse:
					// These kinds work on the longs directly and skip the rounding check below.
					return (a > 0 ? b : c);
				case EffectKind.abs:
					return System.Math.Abs(a);
				case EffectKind.atan:
					x3 = System.Math.Atan2(B, A) / 2.9088820866572157e-07;
					break;
				case EffectKind.cat:
					x3 = A * System.Math.Cos(System.Math.Atan2(C, B));
					break;
				case EffectKind.cos:
					x3 = A * System.Math.Cos(B * 2.9088820866572157e-07);
					break;
				case EffectKind.max:
					return System.Math.Max(a, b);
				case EffectKind.min:
					return System.Math.Min(a, b);
				case EffectKind.mod:
					x3 = System.Math.Sqrt(A * A + B * B + C * C);
					break;
				case EffectKind.pin:
					if (A > B)
						x3 = A;
					else if (B > C)
						x3 = C;
					else
						x3 = B;
					break;
				case EffectKind.sat:
					x3 = A * System.Math.Sin(System.Math.Atan2(C, B));
					break;
				case EffectKind.sin:
					x3 = A * System.Math.Sin(B * 2.9088820866572157e-07);
					break;
				case EffectKind.sqrt:
					x3 = System.Math.Sqrt(A);
					break;
				case EffectKind.tan:
					x3 = A * System.Math.Tan(B * 2.9088820866572157e-07);
					break;
				case EffectKind.val:
					x3 = A;
					break;
				default:
					x3 = 0;
					break;
			}

			// The result is kept only within 1% of its rounded value; for example 7.02 rounds to 7
			// and passes. A zero result makes the ratio NaN, so it falls through to the cases
			// below.
			x = System.Math.Round(x3);
			if (System.Math.Abs((x - x3) / (x + x3)) < 0.01)
			{
				return (long)x;
			}
		}

		// These identities return an operand without making a new term, even when some operands
		// are references; for example, prod with a equal to c reduces to b.
		if (type == EffectKind.sumangle || type == EffectKind.prod)
		{
			if (a == c)
				return b;
			if (b == c)
				return a;
			if (type == EffectKind.prod && (a == 0 || b == 0))
				return 0;
		}
		else if (type == EffectKind.adddiv && c == 1)
		{
			if (a == 0)
				return b;
			if (b == 0)
				return a;
		}
		else if (type == EffectKind.ifelse && a >= -27273042329600L && a <= 27273042316900L)
		{
			return (a > 0 ? b : c);
		}

		// The linear search keeps each distinct term in the list once; the result is derived from
		// that term's list index.
		for (j = 0; j < formulas.Count; j++)
		{
			formula = (FormulaTerm)formulas[j];
			if (formula == null || formula.Kind != type || formula.Origin != a ||
				formula.Extent != b || formula.Stride != c)
			{
				continue;
			}

			return DecodeOffset(j);
		}

		// ArrayList.Add returns the new element's index, so the result is derived from the
		// appended term.
		return DecodeOffset(formulas.Add(new FormulaTerm(spr5085.spr7554 + formulas.Count, type, a, b, c)));
	}

	/// <summary>
	/// Sorts Extras so each resolvable term comes after the terms it references, then appends
	/// unresolved terms in their original order.
	/// </summary>
	private void LayoutEffects()
	{
		CellFlags[] vtype;
		FormulaTerm formula;
		int[] positions;
		FormulaTerm[] array;
		int first, previous, resolved, passes;
		int i, j, u;
		CellFlags flags1;
		CellFlags flags2, flags3;

		vtype = new CellFlags[Extras.Length + 11];
		positions = new int[Extras.Length + 11];
		array = new FormulaTerm[Extras.Length];
		i = 0;
		first = 0;

		for (j = 0; j < 11; j++)
		{
			vtype[j] = CellFlags.fixedPos;
			positions[j] = j;
		}

		resolved = 10;
		passes = 0;
		// Each pass resumes at the earliest slot left unresolved by the previous pass, and a term
		// resolved earlier in the same pass already counts as fixed. The loop stops when a pass
		// resolves nothing or none remain.
		while (resolved > 0 && first < vtype.Length)
		{
			passes++;
			previous = first;
			first = vtype.Length;
			resolved = 0;
			for (j = Math.Max(previous, 11); j < vtype.Length; j++)
			{
				if ((vtype[j] & CellFlags.fixedPos) == CellFlags.fixedPos) continue;

				formula = Extras[j - 11];
				flags1 = GetCell(vtype, formula.Origin);
				flags2 = GetCell(vtype, formula.Extent);
				flags3 = GetCell(vtype, formula.Stride);
				if ((flags1 & CellFlags.fixedPos) == CellFlags.fixedPos &&
					(flags2 & CellFlags.fixedPos) == CellFlags.fixedPos &&
					(flags3 & CellFlags.fixedPos) == CellFlags.fixedPos)
				{
					// The combined flags include fixedPos, and positions records the slot's new
					// index.
					vtype[j] = flags1 | flags2 | flags3;
					positions[j] = i + 11;
					array[i++] = formula;
					resolved++;
				}
				else if (j < first)
				{
					first = j;
				}
			}
		}

		if (i < array.Length)
		{
			for (j = 11; j < vtype.Length; j++)
			{
				if ((vtype[j] & CellFlags.fixedPos) == CellFlags.fixedPos) continue;

				positions[j] = i + 11;
				array[i++] = Extras[j - 11];
			}
		}

		// A single pass means either every term resolved in original order or none did, so the
		// order is unchanged and no reference needs rewriting.
		if (passes == 1)
		{
			return;
		}

		// Every stored reference is rewritten to the new slot numbers; a field skipped here would
		// point at the wrong term.
		Extras = array;
		for (j = 0; j < Extras.Length; j++)
		{
			formula = Extras[j];
			formula.Origin = RemapIndex(positions, formula.Origin);
			formula.Extent = RemapIndex(positions, formula.Extent);
			formula.Stride = RemapIndex(positions, formula.Stride);
		}

		for (j = 0; j < Subpaths.Length; j++)
		{
			long[] point = Subpaths[j].fre;
			for (u = 0; u < point.Length; u++)
			{
				point[u] = RemapIndex(positions, point[u]);
			}
		}

		if (LeftEdges != null)
		{
			for (j = 0; j < LeftEdges.Length; j++)
			{
				LeftEdges[j].Start = RemapIndex(positions, LeftEdges[j].Start);
				LeftEdges[j].End = RemapIndex(positions, LeftEdges[j].End);
			}
		}

		if (ColumnRanges != null)
		{
			for (j = 0; j < ColumnRanges.Length; j++)
			{
				ColumnRanges[j].Start = RemapIndex(positions, ColumnRanges[j].Start);
				ColumnRanges[j].End = RemapIndex(positions, ColumnRanges[j].End);
			}
		}

		if (Guides != null)
		{
			for (j = 0; j < Guides.Length; j++)
			{
				Guides[j].Span.Start = RemapIndex(positions, Guides[j].Span.Start);
				Guides[j].Span.End = RemapIndex(positions, Guides[j].Span.End);
				Guides[j].Count = RemapIndex(positions, Guides[j].Count);
			}
		}

		if (Paths != null)
		{
			for (j = 0; j < Paths.Length; j++)
			{
				Paths[j].Range.Start = RemapIndex(positions, Paths[j].Range.Start);
				Paths[j].Range.End = RemapIndex(positions, Paths[j].Range.End);
				Paths[j].Width = RemapIndex(positions, Paths[j].Width);
				Paths[j].Y = RemapIndex(positions, Paths[j].Y);
				Paths[j].Height = RemapIndex(positions, Paths[j].Height);
				Paths[j].Depth = RemapIndex(positions, Paths[j].Depth);
				Paths[j].X = RemapIndex(positions, Paths[j].X);
				Paths[j].Length = RemapIndex(positions, Paths[j].Length);
			}
		}
	}

	/// <summary>
	/// For example, -27273042329613 names slot 12 and becomes -27273042329601 - positions[12];
	/// literals pass through unchanged.
	/// </summary>
	private static long RemapIndex(int[] positions, long index)
	{
		if (index < -27273042329600L)
		{
			int i = (int)(-27273042329601L - index);

			i = positions[i];
			return -27273042329601L - i;
		}

		return index;
	}

	/// <summary>
	/// Four reserved references become plain values: -27273042329611 (slot 10) becomes height,
	/// -27273042329610 (slot 9) becomes width, and slots 8 and 7 become 0.
	/// </summary>
	private static void ClampValue(System.Collections.ArrayList formulas, ref long position, long width, long height)
	{
		if (position >= -27273042329611L && position <= -27273042329608L)
		{
			switch ((int)(position - -27273042329611L))
			{
				case 0:
					position = height;
					break;
				case 1:
					position = width;
					break;
				case 2:
				case 3:
					position = 0;
					break;
				default:
					break;
			}
		}

		// A value above the literal range goes into a prod term with 21600 and 100000, which
		// always reaches the term lookup instead of being computed.
		if (position > 27273042316900L)
		{
			position = ComputeLayout(formulas, EffectKind.prod, position, 21600, 100000);
		}
	}

	/// <summary>
	/// This uses the same slot encoding as RemapIndex, so a literal operand always reports
	/// fixedPos.
	/// </summary>
	private static CellFlags GetCell(CellFlags[] vtype, long a)
	{
		if (a < -27273042329600L)
		{
			return vtype[(int)(-27273042329600L - a - 1)];
		}

		return CellFlags.fixedPos;
	}

	#endregion
}
