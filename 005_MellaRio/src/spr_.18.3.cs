/*
 * Evaluates a named text function call. Each leading argument expression is evaluated and turned
 * into a string, and the function name is looked up in a shared table of 18 entries that is built
 * on the first call. The index found there selects which axw method receives the strings. A bfg
 * value from any argument or numeric conversion is returned as the result at once, and a null or
 * unknown name gives null.
 */
using System.Collections.Generic;

using MellaRio.Core.Spreadsheet.Collections;


internal partial class sprᮦ
{

    /// <summary>
    /// stackTop sets how many leading children of wt are evaluated into args, and the cases read
    /// args[0] or args[1], so the caller must pass a count at least that large.
    /// </summary>
    private object ᜀ(wt wt, abs ctx, int stackTop)
    {
        string[] args = new string[stackTop];

        for (int i = 0; i < stackTop; i++)
        {
            object obj = ឫ((wt)wt.ᜃ()[i], ctx);
            if (obj == null)
            {
                // A null argument becomes an empty string, so the string methods never receive
                // null.
                args[i] = "";
            }
            else if (obj is bfg)
            {
                // Returning here also skips evaluating any later arguments.
                return obj;
            }
            else
            {
                args[i] = obj.ToString();
            }
        }

        string name = wt.ᜀ();
        if (name == null)
            return null;

        // The table is stored on byi, so later calls reuse it. Its keys come from
        // RecordTableEnumerator.b, and each key maps to a case index from 0 to 17.
        if (byi.ᡑ == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(18);
            table.Add(RecordTableEnumerator.b("", 15), 0);
            table.Add(RecordTableEnumerator.b("", 15), 1);
            table.Add(RecordTableEnumerator.b("", 15), 2);
            table.Add(RecordTableEnumerator.b("", 15), 3);
            table.Add(RecordTableEnumerator.b("", 15), 4);
            table.Add(RecordTableEnumerator.b("", 15), 5);
            table.Add(RecordTableEnumerator.b("", 15), 6);
            table.Add(RecordTableEnumerator.b("", 15), 7);
            table.Add(RecordTableEnumerator.b("", 15), 8);
            table.Add(RecordTableEnumerator.b("", 15), 9);
            table.Add(RecordTableEnumerator.b("", 15), 10);
            table.Add(RecordTableEnumerator.b("", 15), 11);
            table.Add(RecordTableEnumerator.b("", 15), 12);
            table.Add(RecordTableEnumerator.b("", 15), 13);
            table.Add(RecordTableEnumerator.b("", 15), 14);
            table.Add(RecordTableEnumerator.b("", 15), 15);
            table.Add(RecordTableEnumerator.b("", 15), 16);
            table.Add(RecordTableEnumerator.b("", 15), 17);
            byi.ᡑ = table;
        }

        int index;
        if (!byi.ᡑ.TryGetValue(name, out index))
            return null;

        switch (index)
        {
            case 0:
                // The optional second argument is evaluated again as an object rather than taken
                // from args, so it can be converted to a number. With one child, the one-argument
                // overload is used.
                if (wt.ᜃ().Count > 1)
                {
                    object arg1 = ឫ((wt)wt.ᜃ()[1], ctx);
                    if (arg1 == null)
                    {
                        // A null second argument counts as 0.
                        arg1 = (object)0d;
                    }
                    else
                    {
                        arg1 = bbc.ᜁ(mpo, arg1, false);
                        if (arg1 is bfg)
                            return arg1;
                    }
                    // The converted value passes through hr.ᜃ and is cast to int before the call.
                    return axw.ᜂ(args[0], (int)hr.ᜃ(arg1));
                }
                return axw.ᜂ(args[0]);
            case 1:
                return axw.ᜁ(args[0]);
            case 2:
                if (wt.ᜃ().Count > 1)
                {
                    object arg1 = ឫ((wt)wt.ᜃ()[1], ctx);
                    if (arg1 == null)
                    {
                        arg1 = (object)0d;
                    }
                    else
                    {
                        arg1 = bbc.ᜁ(mpo, arg1, false);
                        if (arg1 is bfg)
                            return arg1;
                    }
                    return axw.ᜀ(args[0], (int)hr.ᜃ(arg1));
                }
                return axw.ᜀ(args[0]);
            case 3:
                return axw.ᜌ(args[0]);
            case 4:
                return axw.ᜍ(args[0]);
            case 5:
                return axw.ᜄ(args[0]);
            case 6:
                return axw.ᜃ(args[0]);
            case 7:
                return axw.ᜆ(args[0]);
            case 8:
                // Cases 8 and 17 pass two strings, so stackTop must be at least 2 for them.
                return axw.ᜀ(args[0], args[1]);
            case 9:
                return axw.ᜅ(args[0]);
            case 10:
                return axw.ᜋ(args[0]);
            case 11:
                return axw.ᜉ(args[0]);
            case 12:
                return axw.ᜊ(args[0]);
            case 13:
                {
                    // This reads the second child without checking the count, so the call needs at
                    // least two children.
                    object start_num = ឫ((wt)wt.ᜃ()[1], ctx);
                    if (start_num == null)
                    {
                        start_num = (object)0d;
                    }
                    else
                    {
                        start_num = bbc.ᜁ(mpo, start_num, false);
                        if (start_num is bfg)
                            return start_num;
                    }
                    // The direct (double) unboxing needs bbc.ᜁ to have returned a boxed double; a
                    // null argument has already become 0d.
                    return axw.ᜀ(args[0], (double)start_num);
                }
            case 14:
                return axw.ᜎ(args[0]);
            case 15:
                return axw.ᜇ(args[0]);
            case 16:
                return axw.ᜈ(args[0]);
            case 17:
                return axw.ᜁ(args[0], args[1]);
        }

        return null;
    }

}
