/*
 * Evaluates nodes whose child list from node.ᜃ() must hold a fixed number of arguments. Each
 * method first checks that list for null and for the exact count, and throws with bsc.ᜅ and a
 * message built from context if either check fails. It then passes each child, with the same
 * context, to ឫ. The numeric methods convert each result through bbc.ᜁ and compute the answer with
 * spr⃐. The text methods convert through bbc.ᜀ and build strings with a StringBuilder.
 */
using System.Linq;
using System.Resources;
using System.Text;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮧ
{
    /// <summary>
    /// Both children are converted with mpu.ᜧ().mdd() and the two doubles go to spr⃐.ᜂ; the three
    /// pair methods differ only in which spr⃐ member makes the final result.
    /// </summary>
    private object EvaluateNumberPairA(wn node, abl context)
    {
        int count = node.ᜃ().Count;
        if (node.ᜃ() == null)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        if (count != 2)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        // A non-double result is returned as it stands, so the second child is never passed to ឫ
        // when the first one fails.
        object first = bbc.ᜁ(ឫ((wn)node.ᜃ()[0], context), mpu.ᜧ().mdd());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;

        double secondValue = 0.0;
        object second = bbc.ᜁ(ឫ((wn)node.ᜃ()[1], context), mpu.ᜧ().mdd());
        if (!(second is double))
        {
            return second;
        }
        secondValue = (double)second;

        return spr⃐.ᜂ(firstValue, secondValue);
    }

    /// <summary>
    /// Same checks and short-circuit as EvaluateNumberPairA, but the result comes from the
    /// two-argument spr⃐.ᜁ.
    /// </summary>
    private object EvaluateNumberPairB(wn node, abl context)
    {
        if (node.ᜃ() == null)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        if (node.ᜃ().Count != 2)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        object first = bbc.ᜁ(ឫ((wn)node.ᜃ()[0], context), mpu.ᜧ().mdd());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;

        double secondValue = 0.0;
        object second = bbc.ᜁ(ឫ((wn)node.ᜃ()[1], context), mpu.ᜧ().mdd());
        if (!(second is double))
        {
            return second;
        }
        secondValue = (double)second;

        return spr⃐.ᜁ(firstValue, secondValue);
    }

    /// <summary>
    /// Same as the other pair methods, with the result taken from the two-argument spr⃐.ᜀ.
    /// </summary>
    private object EvaluateNumberPairC(wn node, abl context)
    {
        if (node.ᜃ() == null)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        if (node.ᜃ().Count != 2)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        object first = bbc.ᜁ(ឫ((wn)node.ᜃ()[0], context), mpu.ᜧ().mdd());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;

        double secondValue = 0.0;
        object second = bbc.ᜁ(ឫ((wn)node.ᜃ()[1], context), mpu.ᜧ().mdd());
        if (!(second is double))
        {
            return second;
        }
        secondValue = (double)second;

        return spr⃐.ᜀ(firstValue, secondValue);
    }

    /// <summary>
    /// Children are handled in order, and the first non-double among the three is returned; later
    /// children are then never passed to ឫ.
    /// </summary>
    private object EvaluateNumberTripleA(wn node, abl context)
    {
        if (node.ᜃ() == null)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        if (node.ᜃ().Count != 3)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        object first = bbc.ᜁ(ឫ((wn)node.ᜃ()[0], context), mpu.ᜧ().mdd());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;

        double secondValue = 0.0;
        object second = bbc.ᜁ(ឫ((wn)node.ᜃ()[1], context), mpu.ᜧ().mdd());
        if (!(second is double))
        {
            return second;
        }
        secondValue = (double)second;

        double thirdValue = 0.0;
        object third = bbc.ᜁ(ឫ((wn)node.ᜃ()[2], context), mpu.ᜧ().mdd());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;

        return spr⃐.ᜁ(firstValue, secondValue, thirdValue);
    }

    /// <summary>
    /// Same as EvaluateNumberTripleA, but the result comes from the three-argument spr⃐.ᜀ overload.
    /// </summary>
    private object EvaluateNumberTripleB(wn node, abl context)
    {
        if (node.ᜃ() == null)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        if (node.ᜃ().Count != 3)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        object first = bbc.ᜁ(ឫ((wn)node.ᜃ()[0], context), mpu.ᜧ().mdd());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;

        double secondValue = 0.0;
        object second = bbc.ᜁ(ឫ((wn)node.ᜃ()[1], context), mpu.ᜧ().mdd());
        if (!(second is double))
        {
            return second;
        }
        secondValue = (double)second;

        double thirdValue = 0.0;
        object third = bbc.ᜁ(ឫ((wn)node.ᜃ()[2], context), mpu.ᜧ().mdd());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;

        return spr⃐.ᜀ(firstValue, secondValue, thirdValue);
    }

    /// <summary>
    /// Both children are passed to ឫ before any type check, and mode selects the operation for
    /// either the array path or the scalar path.
    /// </summary>
    private object EvaluateArrayOperation(wn node, abl context, int mode)
    {
        if (node.ᜃ() == null)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        if (node.ᜃ().Count != 2)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        wn argument = (wn)node.ᜃ()[0];
        object left = ឫ(argument, context);
        argument = (wn)node.ᜃ()[1];
        object right = ឫ(argument, context);

        // Only the left value is tested for a jagged array, which sends it to sprᩜ.ᜀ with mode. A
        // jagged array on the right alone still takes the switch below.
        if (left != null && left is object[][])
        {
            return sprᩜ.ᜀ((object[][])left, right, mpu, mode);
        }

        // Mode -1 maps to abe.ᜂ, 0 to abe.ᜁ and 1 to abe.ᜀ; any other mode returns null.
        switch (mode)
        {
            case -1:
                return abe.ᜂ(left, right, mpu);
            case 0:
                return abe.ᜁ(left, right, mpu);
            case 1:
                return abe.ᜀ(left, right, mpu);
        }
        return null;
    }

    private object EvaluateProper(wn node, abl context)
    {
        if (node.ᜃ() == null)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        if (node.ᜃ().Count != 1)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        wn argument = (wn)node.ᜃ()[0];
        object value = ឫ(argument, context);
        // A bfh result is passed back unchanged; any other result is cast to string, so the
        // conversion must yield a string here.
        value = bbc.ᜀ(value);
        if (value is bfh)
        {
            return value;
        }

        string text = (string)value;
        StringBuilder stringBuilder = new StringBuilder();
        bool inWord = false;

        // A word starts at an ASCII letter that follows a non-letter, and that letter is
        // uppercased while the rest are lowercased. For example, "hELLO wORLD" becomes "Hello
        // World".
        for (int index = 0; index < text.Length; index++)
        {
            char c = text[index];
            if (c >= 'A' && c <= 'Z')
            {
                if (!inWord)
                {
                    stringBuilder.Append(c);
                    inWord = true;
                }
                else
                {
                    // Adding 32 turns an ASCII uppercase letter into its lowercase form, since 'a'
                    // - 'A' is 32; subtracting 32 below does the reverse.
                    stringBuilder.Append((char)(c + 32));
                }
            }
            else if (c >= 'a' && c <= 'z')
            {
                if (inWord)
                {
                    stringBuilder.Append(c);
                }
                else
                {
                    stringBuilder.Append((char)(c - 32));
                    inWord = true;
                }
            }
            else
            {
                // Any other character, including digits, apostrophes and non-ASCII letters, is
                // copied unchanged and ends the word. So "x1y" gives "X1Y", "it's" gives "It'S",
                // and "élan" gives "éLan".
                stringBuilder.Append(c);
                inWord = false;
            }
        }
        return stringBuilder.ToString();
    }

    private object EvaluateRepeat(wn node, abl context)
    {
        if (node.ᜃ() == null)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        if (node.ᜃ().Count != 2)
        {
            throw new xf(bsc.ᜅ, "" + context.kco().ouz().ᜮ() + "" + context.ᝀ());
        }

        wn argument = (wn)node.ᜃ()[0];
        object text = ឫ(argument, context);
        // The text is converted and checked for bfh before the second child is passed to ឫ, so an
        // error in the text comes back first.
        text = bbc.ᜀ(text);
        if (text is bfh)
        {
            return text;
        }

        argument = (wn)node.ᜃ()[1];
        object times = ឫ(argument, context);
        // Null text or a null count returns null. These checks run after both children have been
        // passed to ឫ.
        if (text == null)
        {
            return null;
        }
        if (times == null)
        {
            return null;
        }

        times = bbc.ᜁ(times, mpu.ᜧ().mdd());
        if (times is bfh)
        {
            return times;
        }

        int count = (int)hp.ᜃ(times);
        // A zero count gives an empty string even when the text is not empty, and a negative count
        // returns bfh.ᜈ.
        if (count == 0)
        {
            return "";
        }
        if (count < 0)
        {
            return bfh.ᜈ;
        }
        // The cast to long keeps the product from overflowing int. For example, a 10-character
        // text repeated 4000 times gives 40000, which exceeds 32767 and returns bfh.ᜈ.
        if ((long)((string)text).Length * count > 32767)
        {
            return bfh.ᜈ;
        }

        StringBuilder stringBuilder = new StringBuilder();
        for (int index = 0; index < count; index++)
        {
            stringBuilder.Append((string)text);
        }
        return stringBuilder.ToString();
    }
}
