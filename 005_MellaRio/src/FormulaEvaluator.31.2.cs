/*
 * Evaluates a function-call node by first turning each operand into a string, then dispatching on
 * the node's text through a lazily built static table of eighteen entries to a FunctionLibrary
 * method. The loop over operands runs before any lookup, so an ErrorValue in an operand wins over
 * an unknown or null name. Some cases evaluate the second operand again as a number rather than
 * using its string form. The table is shared through a static field and is built once, on the
 * first call that gets past the name check.
 */
using System.Collections.Generic;

internal partial class FormulaEvaluator
{
    private object EvaluateFunction(FormulaNode node, EvaluationContext context, int argumentCount)
    {
        // One slot per operand, filled in order; cases index this by position, so argumentCount
        // must cover the highest slot a case reads.
        string[] array = new string[argumentCount];
        for (int num = 0; num < argumentCount; num++)
        {
            object obj5 = this.EvaluateOperand2((FormulaNode)node.ᜃ()[num], context);
            // A null operand becomes an empty string rather than stopping evaluation.
            if (obj5 == null)
            {
                array[num] = "";
            }
            else if (obj5 is ErrorValue)
            {
                // The first ErrorValue short-circuits: with three operands where the second
                // evaluates to an error, the third is never evaluated and that error is the
                // result.
                return obj5;
            }
            else
            {
                array[num] = obj5.ToString();
            }
        }

        string text = node.ᜀ();
        // A node with no text yields null instead of an error value.
        if (text == null)
        {
            return null;
        }

        // The table is created only while the static field is null and is then reused by every
        // later call.
        if (spr៝.xxi == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(18)
            {
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 0 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 1 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 2 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 3 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 4 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 5 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 6 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 7 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 8 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 9 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 10 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 11 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 12 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 13 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 14 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 15 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 16 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 17 }
            };
            spr៝.xxi = dictionary;
        }

        int value;
        // A name that is not in the table gives null, the same as the default branch.
        if (!spr៝.xxi.TryGetValue(text, out value))
        {
            return null;
        }

        switch (value)
        {
            case 0:
                {
                    // Case 0 takes an optional second operand; with only one operand, the
                    // one-argument overload is used.
                    if (node.ᜃ().Count <= 1)
                    {
                        return FunctionLibrary.ᜂ(array[0]);
                    }
                    // The second operand is evaluated again here because the loop kept only its
                    // string form.
                    object obj = this.EvaluateOperand2((FormulaNode)node.ᜃ()[1], context);
                    if (obj == null)
                    {
                        // A missing numeric operand counts as zero.
                        obj = 0d;
                    }
                    else
                    {
                        obj = ValueConverter.ᜁ(this.Engine, obj, false);
                        if (obj is ErrorValue)
                        {
                            // Any ErrorValue from the conversion is returned unchanged, without
                            // calling the library.
                            return obj;
                        }
                    }
                    // The numeric argument is cast to int before the call.
                    return FunctionLibrary.ᜂ(array[0], (int)NumberConverter2.ᜃ(obj));
                }
            case 1:
                return FunctionLibrary.ᜁ(array[0]);
            case 2:
                {
                    // Case 2 follows the same optional-operand pattern as case 0, with the other
                    // overload pair.
                    if (node.ᜃ().Count <= 1)
                    {
                        return FunctionLibrary.ᜀ(array[0]);
                    }
                    object obj2 = this.EvaluateOperand2((FormulaNode)node.ᜃ()[1], context);
                    if (obj2 == null)
                    {
                        obj2 = 0d;
                    }
                    else
                    {
                        obj2 = ValueConverter.ᜁ(this.Engine, obj2, false);
                        if (obj2 is ErrorValue)
                        {
                            return obj2;
                        }
                    }
                    return FunctionLibrary.ᜀ(array[0], (int)NumberConverter2.ᜃ(obj2));
                }
            case 3:
                return FunctionLibrary.ᜌ(array[0]);
            case 4:
                return FunctionLibrary.ᜍ(array[0]);
            case 5:
                return FunctionLibrary.ᜄ(array[0]);
            case 6:
                return FunctionLibrary.ᜃ(array[0]);
            case 7:
                return FunctionLibrary.ᜆ(array[0]);
            case 8:
                // Cases 8 and 17 read the second string slot directly, so the formula must pass at
                // least two operands.
                return FunctionLibrary.ᜀ(array[0], array[1]);
            case 9:
                return FunctionLibrary.ᜅ(array[0]);
            case 10:
                return FunctionLibrary.ᜋ(array[0]);
            case 11:
                return FunctionLibrary.ᜉ(array[0]);
            case 12:
                return FunctionLibrary.ᜊ(array[0]);
            case 13:
                {
                    // Case 13 reads the second operand with no count check and unboxes it as a
                    // double, so it must be present and must convert to a boxed double; null
                    // becomes 0d.
                    object obj3 = this.EvaluateOperand2((FormulaNode)node.ᜃ()[1], context);
                    if (obj3 == null)
                    {
                        obj3 = 0d;
                    }
                    else
                    {
                        obj3 = ValueConverter.ᜁ(this.Engine, obj3, false);
                        if (obj3 is ErrorValue)
                        {
                            return obj3;
                        }
                    }
                    return FunctionLibrary.ᜀ(array[0], (double)obj3);
                }
            case 14:
                return FunctionLibrary.ᜎ(array[0]);
            case 15:
                return FunctionLibrary.ᜇ(array[0]);
            case 16:
                return FunctionLibrary.ᜈ(array[0]);
            case 17:
                return FunctionLibrary.ᜁ(array[0], array[1]);
            // Unreachable for values taken from the table, which are 0 to 17.
            default:
                return null;
        }
    }
}
