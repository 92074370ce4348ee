/*
 * Evaluates function-call nodes of an expression tree. Each method evaluates the node's children
 * through ឫ (or ដ) with the same context, converts the results to doubles, strings or a bool, and
 * hands them to a static helper on sprᲢ, sprᦘ, bnz or axw. A child result that is a bfg is
 * returned at once, so the first such value from the left wins and no helper is called. Where the
 * node's name chooses the helper, a null or unmatched name gives null. Children are read by
 * position from node.ᜃ(), so the positions a method indexes must exist.
 */
using System;
internal partial class sprᮦ
{
    /// <summary>
    /// Collects the children's values through bbc.ᜀ into one list, passing the four flags and the
    /// setting from this.mpo.ᜧ().mcx(). The node's name is then looked up in the byi.ᡐ table, and
    /// the index found there picks the helper that receives the values as a double array.
    /// </summary>
    private object ᜀ(wt node, abs context, bool firstFlag, bool secondFlag, bool thirdFlag, bool fourthFlag)
    {
        var list = new System.Collections.ArrayList();
        int index = 0;
        while (index < node.ᜃ().Count)
        {
            var test = ឫ((wt)node.ᜃ()[index], context);
            // bbc.ᜀ may add to the list and returns either the value or a bfg; a bfg stops
            // evaluation before any later child runs.
            test = bbc.ᜀ(list, test, context, firstFlag, secondFlag, thirdFlag, fourthFlag, this.mpo.ᜧ().mcx(), false);
            if (test is bfg) return test;
            index++;
        }

        var args = new double[list.Count];
        int j = 0;
        while (j < list.Count)
        {
            // This is an unboxing cast, so any list entry that is not a boxed double throws
            // InvalidCastException.
            args[j] = (double)list[j];
            j++;
        }

        var name = node.ᜀ();
        if (name != null)
        {
            int functionIndex;
            // The table is built only on first use and kept in a static field, so later calls
            // reuse the same instance.
            if (byi.ᡐ == null)
            {
                byi.ᡐ = new System.Collections.Generic.Dictionary<string, int>(13)
                {
                    {
                        "",
                        0
                    },
                    {
                        "",
                        1
                    },
                    {
                        "",
                        2
                    },
                    {
                        "",
                        3
                    },
                    {
                        "",
                        4
                    },
                    {
                        "",
                        5
                    },
                    {
                        "",
                        6
                    },
                    {
                        "",
                        7
                    },
                    {
                        "",
                        8
                    },
                    {
                        "",
                        9
                    },
                    {
                        "",
                        10
                    },
                    {
                        "",
                        11
                    },
                    {
                        "",
                        12
                    }
                };
            }
            // A name that is not in the table falls through to the null result.
            if (byi.ᡐ.TryGetValue(name, out functionIndex))
            {
                switch (functionIndex)
                {
                    case 0:
                        return sprᲢ.ᜂ(args);
                    case 1:
                        return sprᲢ.ᜁ(args);
                    case 2:
                        return sprᲢ.ᜀ(args);
                    case 3:
                        return sprᲢ.ᜄ(args);
                    case 4:
                        {
                            // This helper takes integers. Each double is truncated toward zero by
                            // the cast: 2.9 becomes 2 and -2.9 becomes -2.
                            var array = new int[args.Length];
                            for (int i = 0; i < args.Length; i++)
                            {
                                array[i] = (int)args[i];
                            }
                            return bnz.ᜀ(array);
                        }
                    case 5:
                        return sprᲢ.ᜃ(args);
                    case 6:
                        return sprᲢ.ᜉ(args);
                    case 7:
                        return sprᲢ.ᜇ(args);
                    case 8:
                        return bnz.ᜂ(args);
                    // Indices 9 and 10 share one helper, and so do 11 and 12.
                    case 9:
                    case 10:
                        return sprᲢ.ᜈ(args);
                    case 11:
                    case 12:
                        return sprᲢ.ᜆ(args);
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Needs at least five children. Positions 0 to 4 become doubles, with a null result counting
    /// as 0.0. Position 5, if present, is evaluated with ដ and defaults to 2.0. Position 6, if
    /// present, is converted to bool by bbc.ᜃ and defaults to false. All seven values go to sprᦘ.ᜀ.
    /// </summary>
    private object mrv(wt node, abs context)
    {
        var array = new double[5];
        for (int index = 0; index < 5; index++)
        {
            var test = ឫ((wt)node.ᜃ()[index], context);
            if (test == null)
            {
                array[index] = 0.0;
                continue;
            }
            if (test is bfg)
            {
                return test;
            }
            // bbc.ᜁ returns either a boxed double, which is unboxed below, or a bfg, which is
            // passed back unchanged.
            var number = bbc.ᜁ(this.mpo, test, false);
            if (number is bfg)
            {
                return number;
            }
            array[index] = (double)number;
        }
        double sixthValue = 2.0;
        if (node.ᜃ().Count > 5)
        {
            var num2 = ដ((wt)node.ᜃ()[5], context);
            if (num2 is bfg)
            {
                return num2;
            }
            sixthValue = (double)num2;
        }
        bool seventhValue = false;
        if (node.ᜃ().Count > 6)
        {
            var test2 = ឫ((wt)node.ᜃ()[6], context);
            test2 = bbc.ᜃ(test2, this.mpo.ᜧ().mcx());
            if (test2 is bfg)
            {
                return test2;
            }
            seventhValue = (bool)test2;
        }
        return sprᦘ.ᜀ(array[0], array[1], array[2], array[3], array[4], sixthValue, seventhValue);
    }
    /// <summary>
    /// Converts each child to a double as mrv does, but a null at position 4 becomes 12.0 rather
    /// than 0.0. With only four children, position 4 also defaults to 12.0. At least four children
    /// are required, since array[3] is read unconditionally. Children past the fifth are evaluated
    /// but not passed on.
    /// </summary>
    private object mrw(wt node, abs context)
    {
        var array = new double[node.ᜃ().Count];
        for (int index = 0; index < node.ᜃ().Count; index++)
        {
            var test = ឫ((wt)node.ᜃ()[index], context);
            if (test == null)
            {
                array[index] = 0.0;
                if (index == 4)
                {
                    array[index] = 12.0;
                }
                continue;
            }
            if (test is bfg)
            {
                return test;
            }
            var number = bbc.ᜁ(this.mpo, test, false);
            if (!(number is bfg))
            {
                array[index] = (double)number;
            }
            else
            {
                return number;
            }
        }
        double first = array[0];
        double second = array[1];
        double third = array[2];
        double fourth = array[3];
        if (array.Length > 4)
        {
            return sprᦘ.ᜁ(first, second, third, fourth, array[4]);
        }
        return sprᦘ.ᜁ(first, second, third, fourth, 12.0);
    }
    /// <summary>
    /// Reads two numeric children, where a null counts as 0.0, and an optional third child whose
    /// ToString() becomes the text argument. A missing or null third child leaves the text at its
    /// initial literal.
    /// </summary>
    private object mrx(wt node, abs context)
    {
        var array = new double[2];
        for (int index = 0; index < 2; index++)
        {
            var test = ឫ((wt)node.ᜃ()[index], context);
            if (test == null)
            {
                array[index] = 0.0;
                continue;
            }
            if (test is bfg)
            {
                return test;
            }
            var number = bbc.ᜁ(this.mpo, test, false);
            if (!(number is bfg))
            {
                array[index] = (double)number;
            }
            else
            {
                return number;
            }
        }
        var text = "";
        if (node.ᜃ().Count <= 2)
        {
            return axw.ᜀ(array[0], array[1], text);
        }
        var str = ឫ((wt)node.ᜃ()[2], context);
        if (str == null)
        {
            return axw.ᜀ(array[0], array[1], text);
        }
        if (str is bfg)
        {
            return str;
        }
        return axw.ᜀ(array[0], array[1], str.ToString());
    }
    /// <summary>
    /// Needs three children. The first is converted to a double, and the second and third are
    /// turned into strings with ToString(). A null in the second or third position is not checked,
    /// and calling ToString() on it throws NullReferenceException.
    /// </summary>
    private object ᜑ(wt node, abs context)
    {
        var obj = ឫ((wt)node.ᜃ()[0], context);
        obj = bbc.ᜁ(this.mpo, obj, false);
        if (obj is bfg)
        {
            return obj;
        }
        double number = (double)obj;
        obj = ឫ((wt)node.ᜃ()[1], context);
        if (obj is bfg)
        {
            return obj;
        }
        var text = obj.ToString();
        obj = ឫ((wt)node.ᜃ()[2], context);
        if (obj is bfg)
        {
            return obj;
        }
        var text2 = obj.ToString();
        return axw.ᜀ(number, text, text2);
    }
    /// <summary>
    /// Converts each child to a double, with a null counting as 0.0 except at one position per
    /// name. For the first name checked, a null at index 4 counts as 1000.0; for the second, a null
    /// at index 3 does. The name then selects sprᦘ.ᜀ or sprᦘ.ᜅ. The leading values are first passed
    /// through bpo.ᜀ with this.mpo.ᜧ().mcx().
    /// </summary>
    private object ᜐ(wt node, abs context)
    {
        var array = new double[node.ᜃ().Count];
        for (int index = 0; index < node.ᜃ().Count; index++)
        {
            var test = ឫ((wt)node.ᜃ()[index], context);
            if (test == null)
            {
                array[index] = 0.0;
                var currentName = node.ᜀ();
                if (currentName != null)
                {
                    if (currentName == "")
                    {
                        if (index == 4)
                        {
                            array[index] = 1000.0;
                        }
                    }
                    else if (currentName == "")
                    {
                        if (index == 3)
                        {
                            array[index] = 1000.0;
                        }
                    }
                }
                continue;
            }
            if (test is bfg)
            {
                return test;
            }
            var number = bbc.ᜁ(this.mpo, test, false);
            if (number is bfg)
            {
                return number;
            }
            array[index] = (double)number;
        }
        var name = node.ᜀ();
        if (name != null)
        {
            if (name == "")
            {
                // array[5] is read without a length check, so this branch needs at least six
                // children. array[6] defaults to 0 when it is absent. The values at positions 5
                // and 6 are truncated to int.
                return sprᦘ.ᜀ(bpo.ᜀ(array[0], this.mpo.ᜧ().mcx()), bpo.ᜀ(array[1], this.mpo.ᜧ().mcx()), bpo.ᜀ(array[2], this.mpo.ᜧ().mcx()), array[3], array[4], (int)array[5], (int)((array.Length > 6) ? array[6] : 0.0));
            }
            if (name == "")
            {
                // Positions 3 and 4 are optional here and default to 1000.0 and 0. Position 4 is
                // truncated to int.
                return sprᦘ.ᜅ(bpo.ᜀ(array[0], this.mpo.ᜧ().mcx()), bpo.ᜀ(array[1], this.mpo.ᜧ().mcx()), array[2], (array.Length > 3) ? array[3] : 1000.0, (array.Length > 4) ? ((int)array[4]) : 0);
            }
        }
        return null;
    }
    /// <summary>
    /// Evaluates at most maxCount children, skipping null results, and lets bbc.ᜁ add each value to
    /// the list. The entries are then cast to string, so the list must hold only strings. For
    /// example, with maxCount 3 and five children, only the first three children are evaluated.
    /// </summary>
    private object ᜁ(wt node, abs context, int maxCount)
    {
        var list = new System.Collections.ArrayList();
        for (int index = 0; index < maxCount && index < node.ᜃ().Count; index++)
        {
            var test = ឫ((wt)node.ᜃ()[index], context);
            if (test == null)
            {
                continue;
            }
            if (test is bfg)
            {
                return test;
            }
            bbc.ᜁ(list, test);
        }
        var args = new string[list.Count];
        int i = 0;
        while (i < list.Count)
        {
            args[i] = (string)list[i];
            i++;
        }
        var name = node.ᜀ();
        if (name != null)
        {
            if (name == "")
            {
                return axw.ᜀ(args);
            }
            if (name == "")
            {
                return axw.ᜁ(args);
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the first child's value only when it is a string. A bfg is passed back, and null or
    /// any other type yields the fallback literal instead.
    /// </summary>
    private object ᜏ(wt node, abs context)
    {
        var test = ឫ((wt)node.ᜃ()[0], context);
        if (test is bfg)
        {
            return test;
        }
        if (test == null || !(test is string))
        {
            return "";
        }
        return (string)test;
    }
}
