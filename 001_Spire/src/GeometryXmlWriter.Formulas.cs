/*
 * Builds and reorders a table of shape formulas, where each formula has an operation code and
 * three operands. An operand inside the literal range is a plain number, and one below it is a
 * reference to slot -27273042329600 - value - 1. Slots 0 to 10 are fixed, and slot 11 onward holds
 * formula 0 onward. EvaluateRange folds a formula to a number or returns a shared reference to it.
 * BuildCodeTable and RelinkAll resolve formulas in repeated passes: the first tags which formulas
 * depend on the Left, Top, Right or Bottom slots, and the second renumbers formulas and every
 * stored reference into dependency order.
 */
using System;
using System.Collections;

internal partial class GeometryXmlWriter
{
	/// <summary>
	/// Returns either a number or a reference from ToReference, and may append a new formula to the
	/// list as a side effect.
	/// </summary>
	internal static long EvaluateRange(ArrayList formulas, ByteCode code, long first, long second, long third)
	{
		// Numeric folding is tried only when all three operands are literals, not references.
		if (first >= -27273042329600L && first <= 27273042316900L
			&& second >= -27273042329600L && second <= 27273042316900L
			&& third >= -27273042329600L && third <= 27273042316900L)
		{
			double a = first;
			double b = second;
			double c = third;
			// Any code without a case here leaves result at 0.
			double result = 0d;
			switch (code)
			{
				case ByteCode.MultiplyDivide:
					result = a * b / c;
					break;
				case ByteCode.AddSubtract:
					result = a + b - c;
					break;
				case ByteCode.AddDivide:
					result = (a + b) / c;
					break;
				case ByteCode.IfElse:
					// Branches that already produce whole numbers return directly and skip the
					// rounding check below.
					return first > 0L ? second : third;
				case ByteCode.Absolute:
					return Math.Abs(first);
				case ByteCode.ArcTan:
					result = Math.Atan2(b, a) / 2.9088820866572157e-07;
					break;
				case ByteCode.CosArcTan:
					result = a * Math.Cos(Math.Atan2(c, b));
					break;
				case ByteCode.Cosine:
					result = a * Math.Cos(b * 2.9088820866572157e-07);
					break;
				case ByteCode.Maximum:
					return Math.Max(first, second);
				case ByteCode.Minimum:
					return Math.Min(first, second);
				case ByteCode.Modulus:
					result = Math.Sqrt(a * a + b * b + c * c);
					break;
				case ByteCode.Pin:
					result = a > b ? a : (b > c ? c : b);
					break;
				case ByteCode.SinArcTan:
					result = a * Math.Sin(Math.Atan2(c, b));
					break;
				case ByteCode.Sine:
					result = a * Math.Sin(b * 2.9088820866572157e-07);
					break;
				case ByteCode.SquareRoot:
					result = Math.Sqrt(a);
					break;
				case ByteCode.Tangent:
					result = a * Math.Tan(b * 2.9088820866572157e-07);
					break;
				case ByteCode.Value:
					result = a;
					break;
			}
			// The folded value is used only if it rounds to within 1 percent in relative terms.
			// For example, 100.4 rounds to 100, and 0.4 / 200.4 is about 0.002, so 100 is
			// returned. For 10.4, 0.4 / 20.4 is about 0.02, so it falls through and the formula is
			// kept.
			double rounded = Math.Round(result);
			if (Math.Abs((rounded - result) / (rounded + result)) < 0.01)
			{
				return (long)rounded;
			}
		}

		// These identities also work on references, because equal operand values cancel: a*b/a
		// gives b, and a+b-a gives b.
		if (code == ByteCode.AddSubtract || code == ByteCode.MultiplyDivide)
		{
			if (first == third)
			{
				return second;
			}
			if (second == third)
			{
				return first;
			}
			if (code == ByteCode.MultiplyDivide && (first == 0L || second == 0L))
			{
				return 0L;
			}
		}
		else if (code == ByteCode.AddDivide)
		{
			// With a divisor of 1, (0 + x) / 1 reduces to x.
			if (third == 1L)
			{
				if (first == 0L)
				{
					return second;
				}
				if (second == 0L)
				{
					return first;
				}
			}
		}
		else if (code == ByteCode.IfElse && first >= -27273042329600L && first <= 27273042316900L)
		{
			return first > 0L ? second : third;
		}

		// An identical formula that already exists is reused, so the same expression is never
		// stored twice. Null entries are skipped.
		for (int index = 0; index < formulas.Count; index++)
		{
			PackedField field = (PackedField)formulas[index];
			if (field != null
				&& field.FieldKind == code
				&& field.StartOffset == first
				&& field.EndOffset == second
				&& field.ExtraOffset == third)
			{
				return ToReference(index);
			}
		}

		// ArrayList.Add returns the new item's index, which becomes the reference. The name is
		// made from a fixed prefix plus the position.
		return ToReference(formulas.Add(new PackedField(string.Concat(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), formulas.Count), code, first, second, third)));
	}

	private static GuideFlags[] BuildCodeTable(GeometryPath[] paths, ArrayList formulas, long width, long height)
	{
		// Slots 0 to 10 count as already known, and slots 7 to 10 carry the edge bits that spread
		// to every formula built on them.
		GuideFlags[] flags = new GuideFlags[formulas.Count + 11];
		int firstPending = 0;
		for (int index = 0; index < 11; index++)
		{
			flags[index] = GuideFlags.Constant;
		}
		flags[7] |= GuideFlags.Left;
		flags[8] |= GuideFlags.Top;
		flags[9] |= GuideFlags.Right;
		flags[10] |= GuideFlags.Bottom;

		// The starting value of 10 only forces the first pass. Passes stop once a pass resolves
		// nothing or nothing is pending.
		int resolved = 10;
		while (resolved > 0 && firstPending < flags.Length)
		{
			int start = firstPending;
			// Each pass records the lowest unresolved slot, so the next pass starts there.
			firstPending = flags.Length;
			resolved = 0;
			for (int index = Math.Max(start, 11); index < flags.Length; index++)
			{
				if ((flags[index] & GuideFlags.Constant) == GuideFlags.Constant)
				{
					continue;
				}
				PackedField field = (PackedField)formulas[index - 11];
				GuideFlags startFlags = GetFlagAt(flags, field.StartOffset);
				GuideFlags endFlags = GetFlagAt(flags, field.EndOffset);
				GuideFlags extraFlags = GetFlagAt(flags, field.ExtraOffset);
				if ((startFlags & GuideFlags.Constant) == GuideFlags.Constant
					&& (endFlags & GuideFlags.Constant) == GuideFlags.Constant
					&& (extraFlags & GuideFlags.Constant) == GuideFlags.Constant)
				{
					// The union of operand flags marks this slot as known and carries any edge
					// dependency forward. Slots resolved earlier in the same pass are visible at
					// once.
					flags[index] = startFlags | endFlags | extraFlags;
					resolved++;
					// Fixed-slot references and values above the literal range are rewritten only
					// after the operands are known to be resolved.
					AdjustValue(formulas, ref field.StartOffset, width, height);
					AdjustValue(formulas, ref field.EndOffset, width, height);
					AdjustValue(formulas, ref field.ExtraOffset, width, height);
				}
				else if (index < firstPending)
				{
					firstPending = index;
				}
			}
		}

		GuideFlags sizeMask = GuideFlags.Left | GuideFlags.Right | GuideFlags.Top | GuideFlags.Bottom;
		for (int pathIndex = 0; pathIndex < paths.Length; pathIndex++)
		{
			long[] values = paths[pathIndex].Values;
			// A path whose width or height is itself a reference is treated as dependent without
			// checking its values.
			bool dependent = paths[pathIndex].Width < -27273042329600L || paths[pathIndex].Height < -27273042329600L;
			if (!dependent)
			{
				for (int valueIndex = 0; valueIndex < values.Length; valueIndex++)
				{
					if (values[valueIndex] >= -27273042329600L)
					{
						continue;
					}
					int flagIndex = (int)(-27273042329600L - values[valueIndex] - 1L);
					if ((flags[flagIndex] & sizeMask) != 0)
					{
						dependent = true;
						break;
					}
				}
			}
			if (dependent)
			{
				paths[pathIndex].ApplyFormulas(formulas, flags);
			}
		}
		return flags;
	}

	/// <summary>
	/// Reorders Formulas so that each formula comes after the formulas it uses. Formulas that never
	/// resolve are appended in their original order.
	/// </summary>
	private void RelinkAll()
	{
		GuideFlags[] flags = new GuideFlags[Formulas.Length + 11];
		// Maps each old slot to its new slot. Fixed slots map to themselves.
		int[] map = new int[Formulas.Length + 11];
		PackedField[] ordered = new PackedField[Formulas.Length];
		int count = 0;
		int firstPending = 0;
		for (int index = 0; index < 11; index++)
		{
			flags[index] = GuideFlags.Constant;
			map[index] = index;
		}

		int resolved = 10;
		int passes = 0;
		while (resolved > 0 && firstPending < flags.Length)
		{
			passes++;
			int start = firstPending;
			firstPending = flags.Length;
			resolved = 0;
			for (int index = Math.Max(start, 11); index < flags.Length; index++)
			{
				if ((flags[index] & GuideFlags.Constant) == GuideFlags.Constant)
				{
					continue;
				}
				PackedField field = Formulas[index - 11];
				GuideFlags startFlags = GetFlagAt(flags, field.StartOffset);
				GuideFlags endFlags = GetFlagAt(flags, field.EndOffset);
				GuideFlags extraFlags = GetFlagAt(flags, field.ExtraOffset);
				if ((startFlags & GuideFlags.Constant) == GuideFlags.Constant
					&& (endFlags & GuideFlags.Constant) == GuideFlags.Constant
					&& (extraFlags & GuideFlags.Constant) == GuideFlags.Constant)
				{
					flags[index] = startFlags | endFlags | extraFlags;
					map[index] = count + 11;
					ordered[count++] = field;
					resolved++;
				}
				else if (index < firstPending)
				{
					firstPending = index;
				}
			}
		}

		// Whatever remains unresolved, for example a formula that refers to itself, is placed
		// after all resolved ones.
		if (count < ordered.Length)
		{
			for (int index = 11; index < flags.Length; index++)
			{
				if ((flags[index] & GuideFlags.Constant) == GuideFlags.Constant)
				{
					continue;
				}
				map[index] = count + 11;
				ordered[count++] = Formulas[index - 11];
			}
		}

		// A single pass means every formula resolved in its original order, or none resolved.
		// Either way the map is the identity, so nothing is rewritten.
		if (passes == 1)
		{
			return;
		}

		// References in formulas and in all stored geometry must be rewritten together. Otherwise
		// they would point at the old positions.
		Formulas = ordered;
		for (int index = 0; index < Formulas.Length; index++)
		{
			PackedField field = Formulas[index];
			field.StartOffset = MapIndex(map, field.StartOffset);
			field.EndOffset = MapIndex(map, field.EndOffset);
			field.ExtraOffset = MapIndex(map, field.ExtraOffset);
		}

		for (int index = 0; index < Pages.Length; index++)
		{
			long[] values = Pages[index].Values;
			for (int valueIndex = 0; valueIndex < values.Length; valueIndex++)
			{
				values[valueIndex] = MapIndex(map, values[valueIndex]);
			}
		}

		if (Arcs != null)
		{
			for (int index = 0; index < Arcs.Length; index++)
			{
				Arcs[index].X = MapIndex(map, Arcs[index].X);
				Arcs[index].Y = MapIndex(map, Arcs[index].Y);
			}
		}

		if (Extras != null)
		{
			for (int index = 0; index < Extras.Length; index++)
			{
				Extras[index].X = MapIndex(map, Extras[index].X);
				Extras[index].Y = MapIndex(map, Extras[index].Y);
			}
		}

		if (Frames != null)
		{
			for (int index = 0; index < Frames.Length; index++)
			{
				Frames[index].Position.X = MapIndex(map, Frames[index].Position.X);
				Frames[index].Position.Y = MapIndex(map, Frames[index].Position.Y);
				Frames[index].Angle = MapIndex(map, Frames[index].Angle);
			}
		}

		if (Cells != null)
		{
			for (int index = 0; index < Cells.Length; index++)
			{
				Cells[index].Position.X = MapIndex(map, Cells[index].Position.X);
				Cells[index].Position.Y = MapIndex(map, Cells[index].Position.Y);
				Cells[index].MinX = MapIndex(map, Cells[index].MinX);
				Cells[index].MaxX = MapIndex(map, Cells[index].MaxX);
				Cells[index].MinY = MapIndex(map, Cells[index].MinY);
				Cells[index].MaxY = MapIndex(map, Cells[index].MaxY);
				Cells[index].MinRadius = MapIndex(map, Cells[index].MinRadius);
				Cells[index].MaxRadius = MapIndex(map, Cells[index].MaxRadius);
			}
		}
	}

	private static long MapIndex(int[] map, long value)
	{
		// Literals pass through unchanged. A reference to slot i becomes a reference to slot
		// map[i].
		if (value < -27273042329600L)
		{
			int index = (int)(-27273042329601L - value);
			index = map[index];
			return -27273042329601L - index;
		}
		return value;
	}

	private static void AdjustValue(ArrayList formulas, ref long value, long width, long height)
	{
		// These four values are references to slots 10, 9, 8 and 7. They become the height, the
		// width, 0 and 0 respectively.
		if (value >= -27273042329611L && value <= -27273042329608L)
		{
			switch ((int)(value - -27273042329611L))
			{
				case 0:
					value = height;
					break;
				case 1:
					value = width;
					break;
				case 2:
				case 3:
					value = 0L;
					break;
			}
		}
		if (value > 27273042316900L)
		{
			// A value above the literal range is replaced by a shared formula that scales it by
			// 21600 / 100000.
			value = EvaluateRange(formulas, ByteCode.MultiplyDivide, value, 21600L, 100000L);
		}
	}

	private static GuideFlags GetFlagAt(GuideFlags[] flags, long value)
	{
		// Literals on either side of the range count as known. Only references read a slot's
		// flags.
		if (value > 27273042316900L)
		{
			return GuideFlags.Constant;
		}
		if (value >= -27273042329600L)
		{
			return GuideFlags.Constant;
		}
		int index = (int)(-27273042329600L - value - 1L);
		return flags[index];
	}
}
