internal partial class ShapeGeometry3
{
    /// <summary>
    /// Returns either a plain number or a formula reference for kind applied to the three
    /// arguments. If all arguments are within the plain-number range, the result is computed
    /// directly. Otherwise it tries shortcuts that reduce the formula to one of its arguments or to
    /// zero. Failing those, it reuses an identical entry in formulas or appends a new one.
    /// </summary>
    internal static long EvaluateFormula(System.Collections.ArrayList formulas, EffectKind kind, long first, long second, long third)
    {
        // The same inclusive range is checked for each argument. Values below it are formula
        // references (decoded as in ResolveIndex), so a term with any such argument cannot be
        // folded numerically.
        if (first >= -27273042329600L && first <= 27273042316900L &&
            second >= -27273042329600L && second <= 27273042316900L &&
            third >= -27273042329600L && third <= 27273042316900L)
        {
            double a = first,
                b = second,
                c = third,
                result = 0d;

            switch (kind)
            {
                case EffectKind.MultiplyDivide:
                    result = a * b / c;
                break;

                case EffectKind.AddSubtract:
                    result = a + b - c;
                break;

                case EffectKind.AddDivide:
                    result = (a + b) / c;
                break;

                case EffectKind.IfElse:
                    if (first > 0L)
                        return second;
                    return third;

                case EffectKind.Absolute:
                    return System.Math.Abs(first);

                case EffectKind.ArcTan:
                    // The angle from Atan2 is divided by the same fixed scale factor that Cosine,
                    // Sine and Tangent multiply by before calling the trigonometric functions, so
                    // ArcTan's output is in the unit those cases take.
                    result = System.Math.Atan2(b, a) / 2.9088820866572157E-07;
                break;

                case EffectKind.CosArcTan:
                    result = a * System.Math.Cos(System.Math.Atan2(c, b));
                break;

                case EffectKind.Cosine:
                    result = a * System.Math.Cos(b * 2.9088820866572157E-07);
                break;

                case EffectKind.Maximum:
                    return System.Math.Max(first, second);

                case EffectKind.Minimum:
                    return System.Math.Min(first, second);

                case EffectKind.Modulus:
                    result = System.Math.Sqrt(a * a + b * b + c * c);
                break;

                // Uses the cascade as written: a wins when a > b; otherwise c when b > c;
                // otherwise b. For example, with a=5, b=3, c=8 the result is 5, and with a=1, b=9,
                // c=4 the result is 4.
                case EffectKind.Pin:
                    if (a > b)
                        result = a;
                    else if (b > c)
                        result = c;
                    else
                        result = b;
                break;

                case EffectKind.SinArcTan:
                    result = a * System.Math.Sin(System.Math.Atan2(c, b));
                break;

                case EffectKind.Sine:
                    result = a * System.Math.Sin(b * 2.9088820866572157E-07);
                break;

                case EffectKind.SquareRoot:
                    result = System.Math.Sqrt(a);
                break;

                case EffectKind.Tangent:
                    result = a * System.Math.Tan(b * 2.9088820866572157E-07);
                break;

                case EffectKind.Value:
                    result = a;
                break;
            }

            // The rounded value is used only when its difference from the raw result is under 1%
            // of their sum. A result of exactly 0 makes this 0/0, which is NaN and fails the test,
            // so zero results continue to the symbolic rules below.
            double rounded = System.Math.Round(result);
            if (System.Math.Abs((rounded - result) / (rounded + result)) < 0.01)
                return (long)rounded;
        }

        // Reached when an argument is out of range or the rounding test failed. For a + b - c or a
        // * b / c, an argument that equals c cancels it, leaving the other argument. A zero factor
        // makes a product 0.
        if (kind == EffectKind.AddSubtract || kind == EffectKind.MultiplyDivide)
        {
            if (first == third)
                return second;
            if (second == third)
                return first;
            if (kind == EffectKind.MultiplyDivide && (first == 0L || second == 0L))
                return 0L;
        }
        else if (kind == EffectKind.AddDivide && third == 1L)
        {
            // With a divisor of 1, (a + b) / c reduces to whichever argument is left when the
            // other is 0.
            if (first == 0L)
                return second;
            if (second == 0L)
                return first;
        }
        else if (kind == EffectKind.IfElse && first >= -27273042329600L && first <= 27273042316900L)
        {
            // IfElse needs only the condition to be a plain number; the chosen branch is returned
            // as it stands, even when it is a reference.
            if (first > 0L)
                return second;
            return third;
        }

        // Matching on kind and all three arguments lets identical terms share one entry. The
        // returned reference is built from the matching entry's position in formulas.
        for (int index = 0; index < formulas.Count; index++)
        {
            FormulaTerm formula = (FormulaTerm)formulas[index];
            if (formula != null)
            {
                if (
                    formula.Kind == kind &&
                    formula.Argument1 == first &&
                    formula.Argument2 == second &&
                    formula.Argument3 == third
                )
                    return FormulaReference(index);
            }
        }

        // ArrayList.Add returns the new entry's index, so the reference points at the term just
        // appended. The term's name ends with its position.
        return FormulaReference(formulas.Add(new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16) + formulas.Count, kind, first, second, third)));
    }

    /// <summary>
    /// Computes, for each formula, which of the built-in slots 7 to 10 it depends on, and lets
    /// paths that use such formulas or formula-valued sizes record their dependencies. The flags
    /// array has 11 built-in slots followed by one slot per formula.
    /// </summary>
    private static GuideValue[] BuildSegmentFlags(GeometryPath[] paths, System.Collections.ArrayList formulas, long width, long height)
    {
        GuideValue[] flags = new GuideValue[formulas.Count + 11];

        for (int index = 0; index < 11; index++)
            flags[index] = GuideValue.Option5;

        // Each of slots 7 to 10 gets its own distinct bit. AdjustValue maps slot 10 to height,
        // slot 9 to width and slots 8 and 7 to 0.
        flags[7] |= GuideValue.Option1;
        flags[8] |= GuideValue.Option3;
        flags[9] |= GuideValue.Option2;
        flags[10] |= GuideValue.Option4;

        // Starting at 10 only forces the first pass. Each pass restarts at the lowest formula that
        // was still pending, and the loop ends when a pass resolves nothing or nothing is pending.
        int resolvedCount = 10;
        int firstPending = 0;

        while (resolvedCount > 0 && firstPending < flags.Length)
        {
            int start = System.Math.Max(firstPending, 11);
            firstPending = flags.Length;
            resolvedCount = 0;

            for (int index = start; index < flags.Length; index++)
            {
                if ((flags[index] & GuideValue.Option5) == GuideValue.Option5)
                    continue;

                FormulaTerm formula = (FormulaTerm)formulas[index - 11];
                GuideValue firstFlags = FindSegment(flags, formula.Argument1);
                GuideValue secondFlags = FindSegment(flags, formula.Argument2);
                GuideValue thirdFlags = FindSegment(flags, formula.Argument3);

                // A formula resolves once all three argument lookups carry Option5. Its flags
                // become the union of theirs, so dependency bits pass down chains of formulas.
                if ((firstFlags & GuideValue.Option5) == GuideValue.Option5 &&
                    (secondFlags & GuideValue.Option5) == GuideValue.Option5 &&
                    (thirdFlags & GuideValue.Option5) == GuideValue.Option5)
                {
                    flags[index] = firstFlags | secondFlags | thirdFlags;
                    resolvedCount++;
                    // Arguments are rewritten only after the formula is resolved. AdjustValue may
                    // turn an argument into a new formula reference.
                    AdjustValue(formulas, ref formula.Argument1, width, height);
                    AdjustValue(formulas, ref formula.Argument2, width, height);
                    AdjustValue(formulas, ref formula.Argument3, width, height);
                }
                else if (index < firstPending)
                {
                    firstPending = index;
                }
            }
        }

        GuideValue dependencyMask = GuideValue.Option1 | GuideValue.Option2 | GuideValue.Option3 | GuideValue.Option4;
        for (int pathIndex = 0; pathIndex < paths.Length; pathIndex++)
        {
            long[] commands = paths[pathIndex].Commands;
            // A width or height below the plain-number range is a formula reference, which makes
            // the path dependent without checking its commands.
            bool dependent = paths[pathIndex].Width < -27273042329600L || paths[pathIndex].Height < -27273042329600L;

            if (!dependent)
            {
                for (int index = 0; index < commands.Length; index++)
                {
                    if (commands[index] >= -27273042329600L)
                        continue;
                    // This decodes the command's reference into its flags slot, as ResolveIndex
                    // does.
                    int formulaIndex = (int)(-27273042329600L - commands[index] - 1L);
                    if ((flags[formulaIndex] & dependencyMask) == 0)
                        continue;
                    dependent = true;
                    break;
                }
            }

            if (dependent)
                paths[pathIndex].MarkDependencies(formulas, flags);
        }

        return flags;
    }

    /// <summary>
    /// Reorders Attributes so each formula comes after the formulas it references. It then rewrites
    /// every stored reference to use the new positions.
    /// </summary>
    private void ResolvePaths()
    {
        GuideValue[] flags = new GuideValue[Attributes.Length + 11];
        // indexMap maps an old slot to a new one. Slots 0 to 10 map to themselves.
        int[] indexMap = new int[Attributes.Length + 11];
        FormulaTerm[] ordered = new FormulaTerm[Attributes.Length];
        int count = 0;

        for (int index = 0; index < 11; index++)
        {
            flags[index] = GuideValue.Option5;
            indexMap[index] = index;
        }

        int resolvedCount = 10;
        int firstPending = 0;
        int passes = 0;

        while (resolvedCount > 0 && firstPending < flags.Length)
        {
            passes++;
            int start = System.Math.Max(firstPending, 11);
            firstPending = flags.Length;
            resolvedCount = 0;

            for (int index = start; index < flags.Length; index++)
            {
                if ((flags[index] & GuideValue.Option5) == GuideValue.Option5)
                    continue;

                FormulaTerm formula = Attributes[index - 11];
                GuideValue firstFlags = FindSegment(flags, formula.Argument1);
                GuideValue secondFlags = FindSegment(flags, formula.Argument2);
                GuideValue thirdFlags = FindSegment(flags, formula.Argument3);

                if ((firstFlags & GuideValue.Option5) == GuideValue.Option5 &&
                    (secondFlags & GuideValue.Option5) == GuideValue.Option5 &&
                    (thirdFlags & GuideValue.Option5) == GuideValue.Option5)
                {
                    flags[index] = firstFlags | secondFlags | thirdFlags;
                    // Formulas are placed in the order they resolve, so a formula's arguments
                    // always take earlier positions than the formula itself.
                    indexMap[index] = count + 11;
                    ordered[count++] = formula;
                    resolvedCount++;
                }
                else if (index < firstPending)
                {
                    firstPending = index;
                }
            }
        }

        // Formulas that never resolved keep their original relative order and are placed after all
        // resolved ones.
        if (count < ordered.Length)
        {
            for (int index = 11; index < flags.Length; index++)
            {
                if ((flags[index] & GuideValue.Option5) == GuideValue.Option5)
                    continue;
                indexMap[index] = count + 11;
                ordered[count++] = Attributes[index - 11];
            }
        }

        // One pass means either everything resolved in the first pass, in ascending order, or
        // nothing did and all were appended in order. Either way indexMap is the identity, so
        // nothing needs rewriting.
        if (passes == 1)
            return;

        Attributes = ordered;

        for (int index = 0; index < Attributes.Length; index++)
        {
            FormulaTerm formula = Attributes[index];
            formula.Argument1 = ResolveIndex(indexMap, formula.Argument1);
            formula.Argument2 = ResolveIndex(indexMap, formula.Argument2);
            formula.Argument3 = ResolveIndex(indexMap, formula.Argument3);
        }

        // Every place that can hold a formula reference must be remapped. A reference left
        // unmapped would point at the wrong formula after the reorder.
        for (int pathIndex = 0; pathIndex < paths.Length; pathIndex++)
        {
            long[] commands = paths[pathIndex].Commands;
            for (int index = 0; index < commands.Length; index++)
                commands[index] = ResolveIndex(indexMap, commands[index]);
        }

        if (HorizontalPairs != null)
        {
            for (int index = 0; index < HorizontalPairs.Length; index++)
            {
                HorizontalPairs[index].First = ResolveIndex(indexMap, HorizontalPairs[index].First);
                HorizontalPairs[index].Second = ResolveIndex(indexMap, HorizontalPairs[index].Second);
            }
        }

        if (Columns != null)
        {
            for (int index = 0; index < Columns.Length; index++)
            {
                Columns[index].First = ResolveIndex(indexMap, Columns[index].First);
                Columns[index].Second = ResolveIndex(indexMap, Columns[index].Second);
            }
        }

        if (Guides != null)
        {
            for (int index = 0; index < Guides.Length; index++)
            {
                Guides[index].Range.First = ResolveIndex(indexMap, Guides[index].Range.First);
                Guides[index].Range.Second = ResolveIndex(indexMap, Guides[index].Range.Second);
                Guides[index].Offset = ResolveIndex(indexMap, Guides[index].Offset);
            }
        }

        if (Edges != null)
        {
            for (int index = 0; index < Edges.Length; index++)
            {
                Edges[index].Extent.First = ResolveIndex(indexMap, Edges[index].Extent.First);
                Edges[index].Extent.Second = ResolveIndex(indexMap, Edges[index].Extent.Second);
                Edges[index].Left = ResolveIndex(indexMap, Edges[index].Left);
                Edges[index].Bottom = ResolveIndex(indexMap, Edges[index].Bottom);
                Edges[index].Top = ResolveIndex(indexMap, Edges[index].Top);
                Edges[index].Start = ResolveIndex(indexMap, Edges[index].Start);
                Edges[index].Right = ResolveIndex(indexMap, Edges[index].Right);
                Edges[index].End = ResolveIndex(indexMap, Edges[index].End);
            }
        }
    }

    /// <summary>
    /// Plain values pass through unchanged. A reference is decoded to its slot, mapped through
    /// indexMap and re-encoded. For example, a value that decodes to slot 11, with indexMap[11] =
    /// 14, comes back encoded as slot 14.
    /// </summary>
    private static long ResolveIndex(int[] indexMap, long value)
    {
        if (value < -27273042329600L)
        {
            int index = (int)(-27273042329601L - value);
            index = indexMap[index];
            return -27273042329601L - index;
        }

        return value;
    }


    /// <summary>
    /// Replaces references to built-in slots 10 down to 7 with height, width, 0 and 0 respectively.
    /// A value above the plain-number range is replaced by the reference that EvaluateFormula
    /// returns for value * 21600 / 100000.
    /// </summary>
    private static void AdjustValue(System.Collections.ArrayList formulas, ref long value, long width, long height)
    {
        if (value >= -27273042329611L && value <= -27273042329608L)
        {
            switch (value - -27273042329611L)
            {
                case 0L:
                    value = height;
                break;

                case 1L:
                    value = width;
                break;

                default:
                    value = 0L;
                break;
            }
        }

        // Since value is out of range, EvaluateFormula skips numeric folding. Unless value equals
        // 100000, no shortcut applies, so this yields a shared or newly appended MultiplyDivide
        // formula reference.
        if (value > 27273042316900L)
            value = EvaluateFormula(formulas, EffectKind.MultiplyDivide, value, 21600L, 100000L);
    }
}
