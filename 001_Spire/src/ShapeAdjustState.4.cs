using System;
using System.Collections;

internal partial class ShapeAdjustState {
	// Evaluate a formula, returns its constant value or a reference to it.
	internal static long EvaluateOperation(ArrayList formulas, ArithmeticOp op, long x, long y, long z) {
		// Arguments inside this range are treated as literals and folded into a constant. If any
		// argument lies outside it, such as a formula reference, folding is skipped and the call
		// goes on to the shortcuts and lookup below.
		if (x >= -27273042329600L && x <= 27273042316900L
			&& y >= -27273042329600L && y <= 27273042316900L
			&& z >= -27273042329600L && z <= 27273042316900L) {
			double first = x, second = y, third = z;
			double result = 0d;
			switch (op) {
			case ArithmeticOp.MultiplyDivide:
				result = first * second / third;
				break;
			case ArithmeticOp.AddSubtract:
				result = first + second - third;
				break;
			case ArithmeticOp.AddDivide:
				result = (first + second) / third;
				break;
			case ArithmeticOp.IfElse:
				return x > 0L ? y : z;
			case ArithmeticOp.Abs:
				return Math.Abs(x);
			case ArithmeticOp.ArcTan2:
				result = Math.Atan2(second, first) / 2.9088820866572157e-07;
				break;
			case ArithmeticOp.CosArcTan2:
				result = first * Math.Cos(Math.Atan2(third, second));
				break;
			case ArithmeticOp.Cos:
				result = first * Math.Cos(second * 2.9088820866572157e-07);
				break;
			case ArithmeticOp.Max:
				return Math.Max(x, y);
			case ArithmeticOp.Min:
				return Math.Min(x, y);
			case ArithmeticOp.Mod:
				result = Math.Sqrt(first * first + second * second + third * third);
				break;
			case ArithmeticOp.Pin:
				result = first > second ? first : (second > third ? third : second);
				break;
			case ArithmeticOp.SinArcTan2:
				result = first * Math.Sin(Math.Atan2(third, second));
				break;
			case ArithmeticOp.Sin:
				result = first * Math.Sin(second * 2.9088820866572157e-07);
				break;
			case ArithmeticOp.Sqrt:
				result = Math.Sqrt(first);
				break;
			case ArithmeticOp.Tan:
				result = first * Math.Tan(second * 2.9088820866572157e-07);
				break;
			case ArithmeticOp.Value:
				result = first;
				break;
			}
			// The folded value is kept only when it is within about one percent of a whole number,
			// relative to its size. For example, 100.3 rounds to 100, and |−0.3/200.3| ≈ 0.0015
			// passes. By contrast, 2.4 gives |−0.4/4.4| ≈ 0.09 and falls through to the formula
			// path.
			double rounded = Math.Round(result);
			if (Math.Abs((rounded - result) / (rounded + result)) < 0.01)
				return (long)rounded;
		}
		// These algebraic shortcuts avoid a new formula even when the arguments are references.
		// Both x*y/x and x+y-x reduce to y, and x*y/y and x+y-y reduce to x.
		switch (op) {
		case ArithmeticOp.MultiplyDivide:
		case ArithmeticOp.AddSubtract:
			if (x == z)
				return y;
			if (y == z)
				return x;
			// Only the product form collapses to zero; for AddSubtract a zero argument changes
			// nothing.
			if (op == ArithmeticOp.MultiplyDivide && (x == 0L || y == 0L))
				return 0L;
			break;
		case ArithmeticOp.AddDivide:
			// With a divisor of 1, (0+y)/1 is y and (x+0)/1 is x.
			if (z == 1L) {
				if (x == 0L)
					return y;
				if (y == 0L)
					return x;
			}
			break;
		// IfElse needs only the condition x to be a literal; y or z is returned unchanged even if
		// it is a reference.
		case ArithmeticOp.IfElse:
			if (x >= -27273042329600L && x <= 27273042316900L)
				return x > 0L ? y : z;
			break;
		}
		// An identical existing record is reused, so repeated sub-expressions share one index.
		// Null entries are skipped.
		for (int i = 0; i < formulas.Count; i++) {
			AdjustRecord lineformat = (AdjustRecord)formulas[i];
			if (lineformat != null && lineformat.Operation == op && lineformat.Arg1 == x
				&& lineformat.Arg2 == y && lineformat.Arg3 == z)
				return ToFormulaReference(i);
		}
		// ArrayList.Add returns the new index, so the new record is named by the position it is
		// stored at.
		return ToFormulaReference(formulas.Add(new AdjustRecord(string.Concat("", formulas.Count), op, x, y, z)));
	}

	/// <summary>
	/// Works out which formulas can be resolved and which of the offset, width and height slots
	/// each one depends on. It then replaces built-in references with concrete values and
	/// recalculates the paths that are affected. Slot i describes formula i-11, and slots 0 to 10
	/// are the built-in values.
	/// </summary>
	private static CellFlags[] BuildFlagTable(
		PathElementInfo[] paths, ArrayList formulas, long width, long height) {
		AdjustRecord lineformat;
		CellFlags formula1;
		CellFlags formula2;
		CellFlags formula3;

		CellFlags[] sortedFormula = new CellFlags[formulas.Count + 11];
		int f1 = 0, f2 = -1;

		// Built-ins are always resolved. Slots 7 to 10 also carry their own dependency flag, so
		// OR-ing a formula's argument flags passes that flag on.
		for (int i = 0; i < 11; i++) {
			sortedFormula[i] = CellFlags.Resolved;
		}
		sortedFormula[7] |= CellFlags.OffsetX;
		sortedFormula[8] |= CellFlags.OffsetY;
		sortedFormula[9] |= CellFlags.Width;
		sortedFormula[10] |= CellFlags.Height;

		// The value 10 only makes the loop run at least once. Passes repeat while they resolve
		// something, and f1 keeps the lowest unresolved slot so the next pass starts there. A
		// formula in a cycle, or one that depends on a cycle, never becomes Resolved.
		int resolved = 10;
		while (resolved > 0 && f1 < sortedFormula.Length) {
			f2 = f1;
			f1 = sortedFormula.Length;
			resolved = 0;
			for (int listindex = Math.Max(f2, 11); listindex < sortedFormula.Length; listindex++) {
				if ((sortedFormula[listindex] & CellFlags.Resolved) == CellFlags.Resolved)
					continue;
				lineformat = (AdjustRecord)formulas[listindex - 11];
				formula1 = GetFlagAt(sortedFormula, lineformat.Arg1);
				formula2 = GetFlagAt(sortedFormula, lineformat.Arg2);
				formula3 = GetFlagAt(sortedFormula, lineformat.Arg3);
				// A formula resolves once all three arguments have. Its flags are the union of
				// theirs, so a formula built on another formula that uses Width also carries
				// Width.
				if ((formula1 & CellFlags.Resolved) == CellFlags.Resolved
					&& (formula2 & CellFlags.Resolved) == CellFlags.Resolved
					&& (formula3 & CellFlags.Resolved) == CellFlags.Resolved) {
					sortedFormula[listindex] = formula1 | formula2 | formula3;
					resolved++;
					// Built-in references are replaced only after the flags have been taken from
					// them, so dependency tracking still sees the original slots.
					ResolveRange(formulas, ref lineformat.Arg1, width, height);
					ResolveRange(formulas, ref lineformat.Arg2, width, height);
					ResolveRange(formulas, ref lineformat.Arg3, width, height);
					continue;
				}
				if (listindex < f1)
					f1 = listindex;
			}
		}

		// A path is recalculated if its own Width or Height is a reference. It is also
		// recalculated if any of its values references a formula that depends on offset or size.
		CellFlags sizeFlags = CellFlags.OffsetX | CellFlags.Width | CellFlags.OffsetY | CellFlags.Height;
		for (int listindex = 0; listindex < paths.Length; listindex++) {
			long[] values = paths[listindex].Values;
			bool needsUpdate = paths[listindex].Width < -27273042329600L
				|| paths[listindex].Height < -27273042329600L;
			if (!needsUpdate) {
				for (int alterindex = 0; alterindex < values.Length; alterindex++) {
					if (values[alterindex] >= -27273042329600L)
						continue;
					// This decodes a reference into a table slot: -27273042329601 gives 0, and
					// -27273042329612 gives 11.
					int tempindex = (int)(-27273042329600L - values[alterindex] - 1L);
					if ((sortedFormula[tempindex] & sizeFlags) != 0) {
						needsUpdate = true;
						break;
					}
				}
			}
			if (needsUpdate)
				paths[listindex].Recalculate(formulas, sortedFormula);
		}
		return sortedFormula;
	}

	// Initialize formulas operation.
	private void RebuildTables() {
		CellFlags formula1;
		CellFlags formula2;
		CellFlags formula3;
		AdjustRecord omLinstEl;

		// Reorders Adjustments2 so that every formula follows the formulas it references, using
		// the same pass scheme as BuildFlagTable. It then rewrites each stored reference to the
		// new position. sortedAllFormula maps each old slot to its new slot, and the built-ins map
		// to themselves.
		CellFlags[] sortedFormula = new CellFlags[Adjustments2.Length + 11];
		int[] sortedAllFormula = new int[Adjustments2.Length + 11];
		AdjustRecord[] sortedSortedLine = new AdjustRecord[Adjustments2.Length];
		int y = 0, passes = 0, f1 = 0;

		for (int listindex = 0; listindex < 11; listindex++) {
			sortedFormula[listindex] = CellFlags.Resolved;
			sortedAllFormula[listindex] = listindex;
		}

		int resolved = 10;
		while (resolved > 0 && f1 < sortedFormula.Length) {
			passes++;
			int start = f1;
			f1 = sortedFormula.Length;
			resolved = 0;
			for (int alindex = Math.Max(start, 11); alindex < sortedFormula.Length; alindex++) {
				if ((sortedFormula[alindex] & CellFlags.Resolved) == CellFlags.Resolved)
					continue;
				omLinstEl = Adjustments2[alindex - 11];
				formula1 = GetFlagAt(sortedFormula, omLinstEl.Arg1);
				formula2 = GetFlagAt(sortedFormula, omLinstEl.Arg2);
				formula3 = GetFlagAt(sortedFormula, omLinstEl.Arg3);
				if ((formula1 & CellFlags.Resolved) == CellFlags.Resolved
					&& (formula2 & CellFlags.Resolved) == CellFlags.Resolved
					&& (formula3 & CellFlags.Resolved) == CellFlags.Resolved) {
					sortedFormula[alindex] = formula1 | formula2 | formula3;
					// Each resolved formula takes the next free position in resolution order, so
					// its dependencies always end up in lower slots.
					sortedAllFormula[alindex] = y + 11;
					sortedSortedLine[y++] = omLinstEl;
					resolved++;
					continue;
				}
				if (alindex < f1)
					f1 = alindex;
			}
		}

		// Formulas that never resolved keep their relative order and are placed after all the
		// resolved ones.
		if (y < sortedSortedLine.Length) {
			for (int OMIndex = 11; OMIndex < sortedFormula.Length; OMIndex++) {
				if ((sortedFormula[OMIndex] & CellFlags.Resolved) == CellFlags.Resolved)
					continue;
				omLinstEl = Adjustments2[OMIndex - 11];
				sortedAllFormula[OMIndex] = y + 11;
				sortedSortedLine[y++] = omLinstEl;
			}
		}
		// A single pass means either every formula resolved in index order, or none resolved. In
		// both cases each formula keeps its slot and the map is the identity, so nothing is
		// rewritten. An empty Adjustments2 also returns here.
		if (passes == 1)
			return;

		// From here, every field that can hold a formula reference is remapped through the
		// old-to-new map. A holder that is skipped would keep pointing at old positions.
		Adjustments2 = sortedSortedLine;
		for (int OMindex = 0; OMindex < Adjustments2.Length; OMindex++) {
			omLinstEl = Adjustments2[OMindex];
			omLinstEl.Arg1 = RemapIndex(sortedAllFormula, omLinstEl.Arg1);
			omLinstEl.Arg2 = RemapIndex(sortedAllFormula, omLinstEl.Arg2);
			omLinstEl.Arg3 = RemapIndex(sortedAllFormula, omLinstEl.Arg3);
		}

		for (int alindex = 0; alindex < PathElements.Length; alindex++) {
			long[] values = PathElements[alindex].Values;
			for (int alterindex = 0; alterindex < values.Length; alterindex++) {
				values[alterindex] = RemapIndex(sortedAllFormula, values[alterindex]);
			}
		}

		if (Labels != null) {
			for (int ttalindex = 0; ttalindex < Labels.Length; ttalindex++) {
				Labels[ttalindex].X = RemapIndex(sortedAllFormula, Labels[ttalindex].X);
				Labels[ttalindex].Y = RemapIndex(sortedAllFormula, Labels[ttalindex].Y);
			}
		}
		if (Captions != null) {
			for (int omindex = 0; omindex < Captions.Length; omindex++) {
				Captions[omindex].X = RemapIndex(sortedAllFormula, Captions[omindex].X);
				Captions[omindex].Y = RemapIndex(sortedAllFormula, Captions[omindex].Y);
			}
		}
		if (ColorEntries != null) {
			for (int ttindex = 0; ttindex < ColorEntries.Length; ttindex++) {
				ColorEntries[ttindex].Position.X = RemapIndex(sortedAllFormula, ColorEntries[ttindex].Position.X);
				ColorEntries[ttindex].Position.Y = RemapIndex(sortedAllFormula, ColorEntries[ttindex].Position.Y);
				ColorEntries[ttindex].Angle = RemapIndex(sortedAllFormula, ColorEntries[ttindex].Angle);
			}
		}
		if (Columns != null) {
			for (int ttindex = 0; ttindex < Columns.Length; ttindex++) {
				Columns[ttindex].Position.X = RemapIndex(sortedAllFormula, Columns[ttindex].Position.X);
				Columns[ttindex].Position.Y = RemapIndex(sortedAllFormula, Columns[ttindex].Position.Y);
				Columns[ttindex].RefX = RemapIndex(sortedAllFormula, Columns[ttindex].RefX);
				Columns[ttindex].RefY = RemapIndex(sortedAllFormula, Columns[ttindex].RefY);
				Columns[ttindex].MinX = RemapIndex(sortedAllFormula, Columns[ttindex].MinX);
				Columns[ttindex].MinY = RemapIndex(sortedAllFormula, Columns[ttindex].MinY);
				Columns[ttindex].MaxX = RemapIndex(sortedAllFormula, Columns[ttindex].MaxX);
				Columns[ttindex].MaxY = RemapIndex(sortedAllFormula, Columns[ttindex].MaxY);
			}
		}
	}

	// Remap a formula index, if any.
	private static long RemapIndex(int[] map, long value) {
		// For example, if map[11] is 13, then -27273042329612 (slot 11) becomes -27273042329614
		// (slot 13). Values that are not references pass through unchanged.
		if (value < -27273042329600) {
			int num = (int)(-27273042329601 - value);
			num = map[num];
			return -27273042329601 - num;
		}
		return value;
	}

	// Replace references to the built-in values.
	private static void ResolveRange(ArrayList formulas, ref long value, long width, long height) {
		// These four values decode to slots 10, 9, 8 and 7, which carry the Height, Width, OffsetY
		// and OffsetX flags. So -27273042329611 becomes height, -27273042329610 becomes width, and
		// -27273042329609 and -27273042329608 both become 0.
		if (value >= -27273042329611L && value <= -27273042329608L) {
			switch (value - -27273042329611L) {
			case 0L:
				value = height;
				break;
			case 1L:
				value = width;
				break;
			case 2L:
			case 3L:
				value = 0L;
				break;
			}
		}
		// Values above the literal range are scaled by 21600/100000 through EvaluateOperation.
		// That call may fold them into a constant or yield a formula reference.
		if (value > 27273042316900L)
			value = EvaluateOperation(formulas, ArithmeticOp.MultiplyDivide, value, 21600L, 100000L);
	}

	/// <summary>
	/// A value that is not a reference counts as resolved and carries no dependency flags.
	/// </summary>
	private static CellFlags GetFlagAt(CellFlags[] flags, long value) {
		if (value < -27273042329600L) {
			int num = (int)(-27273042329600L - value - 1L);
			return flags[num];
		}
		return CellFlags.Resolved;
	}
}
