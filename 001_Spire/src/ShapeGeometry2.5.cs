internal partial class ShapeGeometry2
{
    /// <summary>
    /// Reduces one formula term to a literal when it can and otherwise returns a reference from
    /// EncodeNegative to a term kept in list, matching an equal term already present or appending a
    /// new one. Operands above MaxLiteral or below MinLiteral are not literals and force the term
    /// path.
    /// </summary>
    internal static long ComputeValue(System.Collections.ArrayList list, ShapeKind kind, long first, long second, long third)
    {
        const long MinLiteral = -27273042329600L;
        const long MaxLiteral = 27273042316900L;
        const double AngleUnit = 2.9088820866572157E-07;

        // The direct evaluation only runs when all three operands are literals inside the bounds,
        // including operands a given kind ignores.
        if (first >= MinLiteral && first <= MaxLiteral
            && second >= MinLiteral && second <= MaxLiteral
            && third >= MinLiteral && third <= MaxLiteral)
        {
            double a = first;
            double b = second;
            double c = third;
            double result = 0d;
            switch (kind)
            {
                case ShapeKind.ᜀ:
                    result = a * b / c;
                    break;
                case ShapeKind.ᜁ:
                    result = a + b - c;
                    break;
                case ShapeKind.ᜂ:
                    result = (a + b) / c;
                    break;
                case ShapeKind.ᜃ:
                    // Selection compares the long operand itself, so zero counts as not positive
                    // and third is returned.
                    return first > 0L ? second : third;
                case ShapeKind.ᜄ:
                    return System.Math.Abs(first);
                case ShapeKind.ᜅ:
                    // Angles are measured in multiples of AngleUnit, both here and where b is
                    // turned back into radians below.
                    result = System.Math.Atan2(b, a) / AngleUnit;
                    break;
                case ShapeKind.ᜆ:
                    result = a * System.Math.Cos(System.Math.Atan2(c, b));
                    break;
                case ShapeKind.ᜇ:
                    result = a * System.Math.Cos(b * AngleUnit);
                    break;
                case ShapeKind.ᜈ:
                    return System.Math.Max(first, second);
                case ShapeKind.ᜉ:
                    return System.Math.Min(first, second);
                case ShapeKind.ᜊ:
                    result = System.Math.Sqrt(a * a + b * b + c * c);
                    break;
                case ShapeKind.ᜋ:
                    result = a > b ? a : (b > c ? c : b);
                    break;
                case ShapeKind.ᜌ:
                    result = a * System.Math.Sin(System.Math.Atan2(c, b));
                    break;
                case ShapeKind.ᜍ:
                    result = a * System.Math.Sin(b * AngleUnit);
                    break;
                case ShapeKind.ᜎ:
                    result = System.Math.Sqrt(a);
                    break;
                case ShapeKind.ᜏ:
                    result = a * System.Math.Tan(b * AngleUnit);
                    break;
                case ShapeKind.ᜐ:
                    result = a;
                    break;
            }
            // The result is used only if it lies within one percent of its rounding. For example,
            // 150.4 gives |−0.4/300.4| ≈ 0.0013 and returns 150, while 2.4 gives |−0.4/4.4| ≈ 0.09
            // and falls through. A result of zero gives 0/0 and a division by c = 0 gives
            // infinity. Both produce NaN, so neither returns here.
            double rounded = System.Math.Round(result);
            if (System.Math.Abs((rounded - result) / (rounded + result)) < 0.01)
                return (long)rounded;
        }

        // When direct evaluation is not possible, these shortcuts can still avoid a term. For
        // a·b/c and a+b−c, an operand equal to c cancels and the other operand is returned. For
        // a·b/c, a zero operand gives zero.
        if (kind == ShapeKind.ᜁ || kind == ShapeKind.ᜀ)
        {
            if (first == third)
                return second;
            if (second == third)
                return first;
            if (kind == ShapeKind.ᜀ && (first == 0L || second == 0L))
                return 0L;
        }
        else if (kind == ShapeKind.ᜂ && third == 1L)
        {
            // With a divisor of 1, (a+b)/c reduces to whichever operand is not zero.
            if (first == 0L)
                return second;
            if (second == 0L)
                return first;
        }
        else if (kind == ShapeKind.ᜃ && first >= MinLiteral && first <= MaxLiteral)
        {
            // Selection needs only the condition to be a literal; the chosen operand may itself be
            // a reference.
            return first > 0L ? second : third;
        }

        // Linear search for an identical kind and operand triple, so repeated requests share one
        // term index instead of growing the list.
        for (int index = 0; index < list.Count; index++)
        {
            FormulaTerm entry = (FormulaTerm)list[index];
            if (entry != null && entry.ᜂ == kind && entry.ᜃ == first && entry.ᜄ == second && entry.ᜅ == third)
                return EncodeNegative(index);
        }
        // ArrayList.Add returns the new element's index, which is encoded as the reference.
        return EncodeNegative(list.Add(new FormulaTerm(13.ToString() + list.Count, kind, first, second, third)));
    }

    /// <summary>
    /// Computes a flag for every slot. Slots 0–10 are fixed; slot 11+i belongs to list[i]. As each
    /// term's operands resolve, operand flags are ORed into it, and the term's operands are then
    /// rewritten by Adjust. Finally each shape whose values touch the masked bits is handed list
    /// and flags.
    /// </summary>
    private static AdjustmentValue[] BuildSegments(ChildShape[] shapes, System.Collections.ArrayList list, long width, long height)
    {
        const long MinLiteral = -27273042329600L;

        // Slots 7 to 10 get one distinct bit each, so later terms record which of these slots they
        // depend on.
        AdjustmentValue[] flags = new AdjustmentValue[list.Count + 11];
        for (int i = 0; i < 11; i++)
            flags[i] = AdjustmentValue.ᜅ;
        flags[7] = (AdjustmentValue)((byte)flags[7] | 1);
        flags[8] = (AdjustmentValue)((byte)flags[8] | 4);
        flags[9] = (AdjustmentValue)((byte)flags[9] | 2);
        flags[10] = (AdjustmentValue)((byte)flags[10] | 8);

        int resolved = 10;
        int firstPending = 0;
        // Bit 16 marks a resolved slot. Each pass resumes at the earliest slot still pending.
        // Looping stops when a pass resolves nothing, which leaves terms in cycles or with
        // unresolvable operands unflagged, or when none remain pending. resolved starts at 10 only
        // so the first pass runs.
        while (resolved > 0 && firstPending < flags.Length)
        {
            int start = firstPending;
            firstPending = flags.Length;
            resolved = 0;
            for (int index = System.Math.Max(start, 11); index < flags.Length; index++)
            {
                if (((byte)flags[index] & 16) == 16)
                    continue;
                FormulaTerm entry = (FormulaTerm)list[index - 11];
                AdjustmentValue firstFlag = LookupSegment(flags, entry.ᜃ);
                AdjustmentValue secondFlag = LookupSegment(flags, entry.ᜄ);
                AdjustmentValue thirdFlag = LookupSegment(flags, entry.ᜅ);
                // A term resolves only when all three operands are resolved; its flag is the union
                // of theirs.
                if (((byte)firstFlag & 16) == 16 && ((byte)secondFlag & 16) == 16 && ((byte)thirdFlag & 16) == 16)
                {
                    flags[index] = (AdjustmentValue)((byte)firstFlag | (byte)secondFlag | (byte)thirdFlag);
                    resolved++;
                    // Operands are rewritten only after the term's flag is set, so rewriting
                    // cannot change the dependency result.
                    Adjust(list, ref entry.ᜃ, width, height);
                    Adjust(list, ref entry.ᜄ, width, height);
                    Adjust(list, ref entry.ᜅ, width, height);
                }
                else if (index < firstPending)
                {
                    firstPending = index;
                }
            }
        }

        AdjustmentValue mask = AdjustmentValue.ᜁ | AdjustmentValue.ᜂ | AdjustmentValue.ᜃ | AdjustmentValue.ᜄ;
        for (int s = 0; s < shapes.Length; s++)
        {
            long[] values = shapes[s].aczq;
            // A shape counts as dependent if ᜂ or ᜃ is a reference, or if any referenced slot in
            // aczq carries one of the masked bits.
            bool dependent = shapes[s].ᜂ < MinLiteral || shapes[s].ᜃ < MinLiteral;
            if (!dependent)
            {
                for (int v = 0; v < values.Length; v++)
                {
                    if (values[v] >= MinLiteral)
                        continue;
                    // Decodes a reference to its slot: value = MinLiteral − 1 − slot, so
                    // MinLiteral − 1 is slot 0.
                    int reference = (int)(MinLiteral - values[v] - 1L);
                    if (((byte)flags[reference] & (byte)mask) != 0)
                    {
                        dependent = true;
                        break;
                    }
                }
            }
            if (dependent)
                shapes[s].ᜀ(list, flags);
        }
        return flags;
    }

    /// <summary>
    /// Reorders Attributes so each term follows the terms it uses and records old→new slots in map,
    /// with slots 0–10 unchanged. Every stored reference is then rewritten through map.
    /// </summary>
    private void Rebuild()
    {
        AdjustmentValue[] flags = new AdjustmentValue[Attributes.Length + 11];
        int[] map = new int[Attributes.Length + 11];
        FormulaTerm[] ordered = new FormulaTerm[Attributes.Length];
        int count = 0;
        int firstPending = 0;

        for (int k = 0; k < 11; k++)
        {
            flags[k] = AdjustmentValue.ᜅ;
            map[k] = k;
        }

        int resolved = 10;
        int passes = 0;
        while (resolved > 0 && firstPending < flags.Length)
        {
            passes++;
            int start = firstPending;
            firstPending = flags.Length;
            resolved = 0;
            for (int index = System.Math.Max(start, 11); index < flags.Length; index++)
            {
                if (((byte)flags[index] & 16) == 16)
                    continue;
                FormulaTerm entry = Attributes[index - 11];
                AdjustmentValue firstFlag = LookupSegment(flags, entry.ᜃ);
                AdjustmentValue secondFlag = LookupSegment(flags, entry.ᜄ);
                AdjustmentValue thirdFlag = LookupSegment(flags, entry.ᜅ);
                if (((byte)firstFlag & 16) == 16 && ((byte)secondFlag & 16) == 16 && ((byte)thirdFlag & 16) == 16)
                {
                    flags[index] = (AdjustmentValue)((byte)firstFlag | (byte)secondFlag | (byte)thirdFlag);
                    map[index] = count + 11;
                    ordered[count++] = entry;
                    resolved++;
                }
                else if (index < firstPending)
                {
                    firstPending = index;
                }
            }
        }

        // Terms that never resolved are kept, appended after the ordered ones in their original
        // order.
        if (count < ordered.Length)
        {
            for (int index = 11; index < flags.Length; index++)
            {
                if (((byte)flags[index] & 16) == 16)
                    continue;
                map[index] = count + 11;
                ordered[count++] = Attributes[index - 11];
            }
        }

        // A single pass means either every term resolved in index order or none resolved. In both
        // cases map is the identity and nothing needs rewriting; an empty Attributes also ends
        // here.
        if (passes == 1)
            return;

        // Every reference must go through the same map as Attributes, or it would point at a
        // different term.
        Attributes = ordered;
        for (int n = 0; n < Attributes.Length; n++)
        {
            FormulaTerm entry = Attributes[n];
            entry.ᜃ = RemapIndex(map, entry.ᜃ);
            entry.ᜄ = RemapIndex(map, entry.ᜄ);
            entry.ᜅ = RemapIndex(map, entry.ᜅ);
        }

        for (int d = 0; d < Dimensions.Length; d++)
        {
            long[] values = Dimensions[d].aczq;
            for (int v = 0; v < values.Length; v++)
                values[v] = RemapIndex(map, values[v]);
        }

        // Connectors, EndHandles, Entries and Commands may be null and are skipped; Attributes and
        // Dimensions are used without a check.
        if (Connectors != null)
        {
            for (int n = 0; n < Connectors.Length; n++)
            {
                Connectors[n].ᜀ = RemapIndex(map, Connectors[n].ᜀ);
                Connectors[n].ᜁ = RemapIndex(map, Connectors[n].ᜁ);
            }
        }

        if (EndHandles != null)
        {
            for (int n = 0; n < EndHandles.Length; n++)
            {
                EndHandles[n].ᜀ = RemapIndex(map, EndHandles[n].ᜀ);
                EndHandles[n].ᜁ = RemapIndex(map, EndHandles[n].ᜁ);
            }
        }

        if (Entries != null)
        {
            for (int n = 0; n < Entries.Length; n++)
            {
                Entries[n].ᜀ.ᜀ = RemapIndex(map, Entries[n].ᜀ.ᜀ);
                Entries[n].ᜀ.ᜁ = RemapIndex(map, Entries[n].ᜀ.ᜁ);
                Entries[n].ᜁ = RemapIndex(map, Entries[n].ᜁ);
            }
        }

        if (Commands != null)
        {
            for (int n = 0; n < Commands.Length; n++)
            {
                Commands[n].ᜇ.ᜀ = RemapIndex(map, Commands[n].ᜇ.ᜀ);
                Commands[n].ᜇ.ᜁ = RemapIndex(map, Commands[n].ᜇ.ᜁ);
                Commands[n].ᜁ = RemapIndex(map, Commands[n].ᜁ);
                Commands[n].ᜄ = RemapIndex(map, Commands[n].ᜄ);
                Commands[n].ᜂ = RemapIndex(map, Commands[n].ᜂ);
                Commands[n].ᜅ = RemapIndex(map, Commands[n].ᜅ);
                Commands[n].ᜃ = RemapIndex(map, Commands[n].ᜃ);
                Commands[n].ᜆ = RemapIndex(map, Commands[n].ᜆ);
            }
        }
    }

    /// <summary>
    /// Values below −27273042329600 are slot references, and all other values pass through
    /// unchanged. For example, −27273042329612 decodes to slot 11, which is moved to map[11] and
    /// re-encoded.
    /// </summary>
    private static long RemapIndex(int[] map, long value)
    {
        if (value < -27273042329600L)
        {
            int index = (int)(-27273042329601L - value);
            index = map[index];
            return -27273042329601L - index;
        }
        return value;
    }

    /// <summary>
    /// Replaces references to fixed slots 7–10 in place and turns over-range values into terms.
    /// </summary>
    private static void Adjust(System.Collections.ArrayList list, ref long value, long width, long height)
    {
        // This range decodes to slots 10 down to 7: slot 10 becomes height, slot 9 becomes width,
        // and slots 8 and 7 become zero.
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
        // Values above MaxLiteral become the term value·21600/100000. Because such a value fails
        // the literal range check and matches none of the shortcuts, the result is a term
        // reference.
        if (value > 27273042316900L)
            value = ComputeValue(list, ShapeKind.ᜀ, value, 21600L, 100000L);
    }
}
