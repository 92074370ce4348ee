/*
 * Rebuilds a function call's text inside the baza buffer from formula bytes, using a stack of
 * boxed int positions that mark where each pending operand's text starts. ParseTokens reads an
 * argument count byte and a two-byte function id, puts commas between the topmost operands,
 * inserts the function's prefix before the first one and merges their stack entries into one. Id
 * 255 goes to WriteRuns instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Converts biff8 formulas binary data into string
/// </summary>
internal partial class ByteRunWriter
{
    /// <summary>
    /// Prefixes for function ids that need no lookup; ids missing from this table are resolved
    /// through FormulaToken4.akor.
    /// </summary>
    private static readonly Dictionary<ushort, string> FunctionNames = new Dictionary<ushort, string>
    {
        { 0, "'" },
        { 1, "'" },
        { 4, "'" },
        { 5, "'" },
        { 6, "'" },
        { 7, "'" },
        { 8, "'" },
        { 9, "'" },
        { 11, "'" },
        { 12, "'" },
        { 13, "'" },
        { 14, "'" },
        { 28, "'" },
        { 29, "'" },
        { 36, "'" },
        { 37, "'" },
        { 46, "'" },
        { 49, "'" },
        { 50, "'" },
        { 51, "'" },
        { 52, "'" },
        { 56, "'" },
        { 57, "'" },
        { 59, "'" },
        { 62, "'" },
        { 64, "'" },
        { 70, "'" },
        { 78, "'" },
        { 82, "'" },
        { 100, "'" },
        { 101, "'" },
        { 102, "'" },
        { 109, "'" },
        { 115, "'" },
        { 116, "'" },
        { 120, "'" },
        { 124, "'" },
        { 125, "'" },
        { 144, "'" },
        { 148, "'" },
        { 169, "'" },
        { 183, "'" },
        { 193, "'" },
        { 194, "'" },
        { 197, "'" },
        { 204, "'" },
        { 216, "'" },
        { 219, "'" },
        { 220, "'" },
        { 227, "'" },
        { 228, "'" },
        { 269, "'" },
        { 270, "'" },
        { 272, "'" },
        { 317, "'" },
        { 318, "'" },
        { 319, "'" },
        { 320, "'" },
        { 321, "'" },
        { 322, "'" },
        { 323, "'" },
        { 324, "'" },
        { 329, "'" },
        { 330, "'" },
        { 336, "'" },
        { 344, "'" },
        { 345, "'" },
        { 354, "'" },
        { 358, "'" },
        { 359, "'" },
        { 361, "'" },
        { 363, "'" },
        { 364, "'" },
        { 366, "'" },
        { 367, "'" },
    };

    /// <summary>
    /// Expects offset at the argument count byte, with the id in the next two bytes, and expects
    /// the stack to hold at least argumentCount positions.
    /// </summary>
    private void ParseTokens(byte[] formula, int offset, ArrayList stack)
    {
        ushort functionId = BitConverter.ToUInt16(formula, offset + 1);
        if (functionId == 255)
        {
            WriteRuns(formula, offset, stack);
            return;
        }

        int argumentCount = formula[offset];
        // Commas go in from the last operand backwards, so each insertion falls after the
        // positions still to be used and does not shift them. For example, with three arguments
        // and a stack ending 2, 5, 9, commas go in at 9, then at 5.
        for (int count = 1; count < argumentCount; count++)
        {
            int position = (int)stack[stack.Count - count];
            baza.Insert(position, ',');
        }

        int insertAt;
        int first = stack.Count - argumentCount;
        // This is only true when argumentCount is zero; the call then starts at the buffer's end
        // and gets a new stack entry.
        if (first >= stack.Count)
        {
            insertAt = baza.Length;
            stack.Add((object)insertAt);
        }
        else
        {
            // Otherwise the call's text begins where its first operand begins, which is position 2
            // in the example.
            insertAt = (int)stack[first];
        }

        string name;
        if (FunctionNames.TryGetValue(functionId, out name))
        {
            baza.Insert(insertAt, name);
        }
        else
        {
            FormulaToken4 token = FormulaToken4.akor((int)functionId);
            if (token == null)
            {
                // An id with no token keeps the inserted commas but gets no name, and its operand
                // entries stay on the stack.
                return;
            }
            baza.Insert(insertAt, token.aknw + "!");
        }

        // Drops every entry but the first operand's, so a stack ending 2, 5, 9 ends in 2, which
        // now marks the whole call.
        if (argumentCount - 1 > 0)
        {
            stack.RemoveRange(stack.Count - argumentCount + 1, argumentCount - 1);
        }
        baza.Append("");
    }
}
