/*
 * Part of dralalorᮦ that evaluates the children of a wt node and passes the results to helper
 * routines. ᜅ evaluates a set number of arguments, looks up the node's operator string in a shared
 * table built on first use, and dispatches to sprᲢ, sprᦘ or bnz; some branches also read children
 * directly through ដ. វ evaluates four or five arguments, fills defaults for missing ones and
 * passes five doubles to sprᦘ.ᜀ. ល evaluates one or two operands by their node kind and combines a
 * pair through abl.ᜀ. In ᜅ and វ, a bfg value from any evaluation or conversion ends the work and
 * is returned unchanged.
 */
using System;
using System.Collections.Generic;

namespace dralalor
{
    internal partial class dralalorᮦ
    {
        /// <summary>
        /// Evaluates the first argCount children in order, each through ឫ and then bbc.ᜀ, and stops
        /// at the first bfg result, so later children are never evaluated. The node's name then
        /// selects a branch, and a null name or a name missing from the table yields null. argCount
        /// must not exceed the child count. Every branch casts objs[0] to double[], and the
        /// branches for kinds 0, 1 and 4 to 8 also cast objs[1], so those slots must hold arrays.
        /// </summary>
        private object ᜅ(wt node, abs context, int argCount)
        {
            int index;
            object[] objs;

            index = 0;
            // With argCount 0 the loop is skipped and the array stays empty, so any branch that
            // reads objs[0] cannot succeed.
            objs = new object[argCount];

            while (index < argCount)
            {
                wt argument = (wt)node.ᜃ()[index];

                object evaluated = ឫ(argument, context);
                evaluated = bbc.ᜀ(evaluated, context, mpo.ᜧ().mcx(), true);
                if (evaluated is bfg)
                {
                    return evaluated;
                }

                objs[index] = evaluated;

                index++;
            }

            string name = node.ᜀ();
            if (name == null)
            {
                return null;
            }

            // The table is shared through byi.ᡈ and filled only while it is still null, so later
            // calls reuse it; the capacity of 11 matches the eleven entries.
            if (byi.ᡈ == null)
            {
                Dictionary<string, int> map = new Dictionary<string, int>(11);

                map.Add("=", 0);
                map.Add("<>", 1);
                map.Add(">", 2);
                map.Add(">=", 3);
                map.Add("<", 4);
                map.Add("<=", 5);
                map.Add("|M", 6);
                map.Add("|L", 7);
                map.Add("|G", 8);
                map.Add("|E", 9);
                map.Add("|N", 10);

                byi.ᡈ = map;
            }

            // Each string maps to exactly one value from 0 to 10; for example ">=" gives 3 and
            // "|G" gives 8.
            int kind;
            if (!byi.ᡈ.TryGetValue(name, out kind))
            {
                return null;
            }

            switch (kind)
            {
                case 0:
                    return sprᲢ.ᜀ((double[])(objs[0]), (double[])(objs[1]));
                case 1:
                    return sprᲢ.ᜁ((double[])(objs[0]), (double[])(objs[1]));
                case 2:
                    {
                        // This branch reads children 1 and 2 again through ដ instead of taking
                        // them from objs, and it casts both results to double as scalars.
                        object second = ដ((wt)node.ᜃ()[1], context);
                        if (second is bfg)
                        {
                            return second;
                        }

                        object third = ដ((wt)node.ᜃ()[2], context);
                        if (third is bfg)
                        {
                            return third;
                        }

                        return sprᦘ.ᜀ((double[])(objs[0]), (double)second, (double)third);
                    }
                case 3:
                    {
                        object second = ដ((wt)node.ᜃ()[1], context);
                        if (second is bfg)
                        {
                            return second;
                        }

                        // With only two children, the two-argument overload of sprᲢ.ᜁ is used; a
                        // third child selects the three-argument form.
                        if (node.ᜃ().Count < 3)
                        {
                            return sprᲢ.ᜁ((double[])(objs[0]), (double)second);
                        }

                        object third = ដ((wt)node.ᜃ()[2], context);
                        if (third is bfg)
                        {
                            return third;
                        }

                        return sprᲢ.ᜁ((double[])(objs[0]), (double)second, (double)third);
                    }
                case 4:
                    return sprᲢ.ᜃ((double[])(objs[0]), (double[])(objs[1]));
                case 5:
                    return sprᲢ.ᜂ((double[])(objs[0]), (double[])(objs[1]));
                case 6:
                    {
                        double[] arr6 = (double[])(objs[0]);
                        double[] arrb6 = (double[])(objs[1]);
                        // The bnz routines only receive arrays of equal length; a mismatch, such
                        // as 3 items against 4, returns bfg.ᜂ without calling them.
                        if (arr6.Length != arrb6.Length)
                        {
                            return bfg.ᜂ;
                        }
                        return bnz.ᜂ(arr6, arrb6);
                    }
                case 7:
                    {
                        double[] arr7 = (double[])(objs[0]);
                        double[] arrb7 = (double[])(objs[1]);
                        if (arr7.Length != arrb7.Length)
                        {
                            return bfg.ᜂ;
                        }
                        return bnz.ᜁ(arr7, arrb7);
                    }
                case 8:
                    {
                        double[] arr8 = (double[])(objs[0]);
                        double[] arrb8 = (double[])(objs[1]);
                        if (arr8.Length != arrb8.Length)
                        {
                            return bfg.ᜂ;
                        }
                        return bnz.ᜀ(arr8, arrb8);
                    }
                case 9:
                    {
                        // Only one extra child is read here, so a third child, if present, is
                        // ignored.
                        object second = ដ((wt)node.ᜃ()[1], context);
                        if (second is bfg)
                        {
                            return second;
                        }

                        return sprᲢ.ᜂ((double[])(objs[0]), (double)second);
                    }
                case 10:
                    {
                        object second = ដ((wt)node.ᜃ()[1], context);
                        if (second is bfg)
                        {
                            return second;
                        }

                        // The same rule as kind 3: with two children the two-argument sprᲢ.ᜀ is
                        // used, otherwise the third child is evaluated and passed too.
                        if (node.ᜃ().Count < 3)
                        {
                            return sprᲢ.ᜀ((double[])(objs[0]), (double)second);
                        }

                        object third = ដ((wt)node.ᜃ()[2], context);
                        if (third is bfg)
                        {
                            return third;
                        }

                        return sprᲢ.ᜀ((double[])(objs[0]), (double)second, (double)third);
                    }
            }

            // The table only yields 0 to 10, and each of those values is handled above, so this
            // line covers any other value.
            return null;
        }

        /// <summary>
        /// Needs at least four children, and all four are evaluated through ឫ before any is
        /// converted. Null first, second and fourth values default to 0. A null third value returns
        /// bfg.ᜀ, and so does a third value that converts to 0. Each value goes through bbc.ᜁ, and
        /// the first bfg ends the work. The fifth child is optional: if it is absent the mode is 2,
        /// if it converts to null the mode is 0, and otherwise the mode is its double.
        /// </summary>
        private object វ(wt node, abs context)
        {
            wt firstArg = (wt)node.ᜃ()[0];
            wt secondArg = (wt)node.ᜃ()[1];
            wt thirdArg = (wt)node.ᜃ()[2];
            wt fourthArg = (wt)node.ᜃ()[3];

            object first = ឫ(firstArg, context);
            object second = ឫ(secondArg, context);
            object third = ឫ(thirdArg, context);
            object fourth = ឫ(fourthArg, context);

            if (first == null)
            {
                first = 0d;
            }

            if (second == null)
            {
                second = 0d;
            }

            if (third == null)
            {
                return bfg.ᜀ;
            }

            if (fourth == null)
            {
                fourth = 0d;
            }

            first = bbc.ᜁ(first, mpo.ᜧ().mcx());
            if (first is bfg)
            {
                return first;
            }

            second = bbc.ᜁ(second, mpo.ᜧ().mcx());
            if (second is bfg)
            {
                return second;
            }

            third = bbc.ᜁ(third, mpo.ᜧ().mcx());
            if (third is bfg)
            {
                return third;
            }

            fourth = bbc.ᜁ(fourth, mpo.ᜧ().mcx());
            if (fourth is bfg)
            {
                return fourth;
            }

            double firstValue = (double)first;
            double secondValue = (double)second;
            double thirdValue = (double)third;

            // For example, arguments (1, 2, 0, 0) return bfg.ᜀ here, so sprᦘ.ᜀ is never reached.
            if (thirdValue == 0d)
            {
                return bfg.ᜀ;
            }

            double fourthValue = (double)fourth;
            double mode = 2d;

            if (node.ᜃ().Count > 4)
            {
                wt fifthArg = (wt)node.ᜃ()[4];
                object fifth = ឫ(fifthArg, context);
                // The conversion runs before the null test, so it is a null after conversion that
                // selects mode 0.
                fifth = bbc.ᜁ(fifth, mpo.ᜧ().mcx());

                if (fifth == null)
                {
                    mode = 0d;
                }
                else
                {
                    if (fifth is bfg)
                    {
                        return fifth;
                    }

                    mode = (double)fifth;
                }
            }

            return sprᦘ.ᜀ(firstValue, secondValue, thirdValue, fourthValue, mode);
        }

        /// <summary>
        /// node.ᜁ()[0] selects the form. Any value other than 3 takes the single-child path, and 3
        /// takes the two-child path. Each child is evaluated by its kind through ធ, ឪ or ទ, and any
        /// other kind gives null.
        /// </summary>
        private object ល(wt node, abs context)
        {
            if (node.ᜁ()[0] != 3)
            {
                wt operand = (wt)node.ᜃ()[0];

                switch (operand.ᜄ())
                {
                    case dralalorᫀ.ᜁ:
                        object result = ធ(operand, context);
                        // On the single-child path, only the ធ result is passed through bbc.ᜁ; the
                        // results of ឪ and ទ are returned as produced.
                        result = bbc.ᜁ(result, mpo.ᜧ().mcx());
                        return result;
                    case dralalorᫀ.ᜂ:
                        return ឪ(operand, context);
                    case dralalorᫀ.ᜃ:
                        return ទ(operand, context);
                    default:
                        return null;
                }
            }

            wt left = (wt)node.ᜃ()[0];
            wt right = (wt)node.ᜃ()[1];

            object leftValue;
            switch (left.ᜄ())
            {
                case dralalorᫀ.ᜁ:
                    leftValue = ធ(left, context);
                    break;
                case dralalorᫀ.ᜂ:
                    leftValue = ឪ(left, context);
                    break;
                case dralalorᫀ.ᜃ:
                    leftValue = ទ(left, context);
                    break;
                default:
                    leftValue = null;
                    break;
            }

            // The right operand is evaluated after the left one, and neither is converted on this
            // path.
            object rightValue;
            switch (right.ᜄ())
            {
                case dralalorᫀ.ᜁ:
                    rightValue = ធ(right, context);
                    break;
                case dralalorᫀ.ᜂ:
                    rightValue = ឪ(right, context);
                    break;
                case dralalorᫀ.ᜃ:
                    rightValue = ទ(right, context);
                    break;
                default:
                    rightValue = null;
                    break;
            }

            // When context is non-null and its kch().ous().ᜌ() flag is set, string operands become
            // 0 before they are combined; for example, a string left operand and a right operand
            // of 5 reach abl.ᜀ as 0 and 5. A null context skips this step.
            if (context != null && context.kch().ous().ᜌ())
            {
                if (leftValue is string)
                {
                    leftValue = 0d;
                }

                if (rightValue is string)
                {
                    rightValue = 0d;
                }
            }

            // Both values, including nulls from unknown kinds, are passed to abl.ᜀ together with
            // mpo.
            return abl.ᜀ(mpo, leftValue, rightValue, true);
        }
    }
}
