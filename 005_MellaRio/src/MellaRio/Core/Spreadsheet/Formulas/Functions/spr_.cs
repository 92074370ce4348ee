/*
 * Evaluates a group of spreadsheet formula functions from the arguments of a call node. Each
 * method evaluates the node's arguments in order through ឫ (or ដ) and returns at once any bfq
 * value it meets. It turns the rest into doubles, strings or a bool with bbj helpers, then hands
 * them to a routine in sprᲡ, spr᱆, sprᦙ or axy. Where one method serves several function names,
 * the name from A_0.ᜀ() picks the routine, and a null or unmatched name gives null. The setting
 * from mrd.ᜧ().mem() feeds several conversions, and the name table in sprὍ.ᡐ is shared by all
 * calls.
 */
using System.Collections.Generic;
using System.Collections;

namespace MellaRio.Core.Spreadsheet.Formulas.Functions
{
    internal partial class sprᮤ
    {
        /// <summary>
        /// Flattens every argument into one list of numbers, then picks one of thirteen table
        /// entries by function name; each routine receives the whole array. The four flags A_2 to
        /// A_5 are passed unchanged to bbj.ᜀ for each argument.
        /// </summary>
        private object ᜀ(wu A_0, abp A_1, bool A_2, bool A_3, bool A_4, bool A_5)
        {
            object result = null;
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < A_0.ᜃ().Count; i++)
            {
                result = ឫ((wu)A_0.ᜃ()[i], A_1);
                // bbj.ᜀ appends converted values into arrayList. Its return value replaces result
                // only so a bfq can end the loop early; any other return is discarded.
                result = bbj.ᜀ(arrayList, result, A_1, A_2, A_3, A_4, A_5, this.mrd.ᜧ().mem(), false);
                if (result is bfq)
                {
                    return result;
                }
            }
            // Each entry is unboxed as double, so the list must hold only boxed doubles by this
            // point.
            double[] values = new double[arrayList.Count];
            for (int i = 0; i < arrayList.Count; i++)
            {
                values[i] = (double)arrayList[i];
            }
            string name = A_0.ᜀ();
            if (name == null)
            {
                return null;
            }
            // The table is built on the first call and reused by later calls. It maps each name to
            // a case number in the switch below.
            if (sprὍ.ᡐ == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 0);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 1);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 2);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 3);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 4);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 5);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 6);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 7);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 8);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 9);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 10);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 11);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 12);
                sprὍ.ᡐ = dictionary;
            }
            int index;
            // A name missing from the table returns null, just as a null name does above.
            if (!sprὍ.ᡐ.TryGetValue(name, out index))
            {
                return null;
            }
            switch (index)
            {
                case 0:
                    return sprᲡ.ᜂ(values);
                case 1:
                    return sprᲡ.ᜁ(values);
                case 2:
                    return sprᲡ.ᜀ(values);
                case 3:
                    return sprᲡ.ᜄ(values);
                case 4:
                    {
                        // The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
                        int[] intValues = new int[values.Length];
                        for (int j = 0; j < values.Length; j++)
                        {
                            intValues[j] = (int)values[j];
                        }
                        return spr᱆.ᜀ(intValues);
                    }
                case 5:
                    return sprᲡ.ᜃ(values);
                case 6:
                    return sprᲡ.ᜉ(values);
                case 7:
                    return sprᲡ.ᜇ(values);
                case 8:
                    return spr᱆.ᜂ(values);
                case 9:
                // Cases 9 and 10 share one routine, as do cases 11 and 12, so two names give the
                // same computation.
                case 10:
                    return sprᲡ.ᜈ(values);
                case 11:
                case 12:
                    return sprᲡ.ᜆ(values);
            }
            return null;
        }

        /// <summary>
        /// Reads exactly five leading numeric arguments, so the node must have at least five; an
        /// argument that evaluates to null counts as 0. An optional sixth argument (default 2.0)
        /// and an optional seventh boolean (default false) follow.
        /// </summary>
        private object mtl(wu A_0, abp A_1)
        {
            double[] array = new double[5];
            for (int i = 0; i < 5; i++)
            {
                object obj = ឫ((wu)A_0.ᜃ()[i], A_1);
                if (obj == null)
                {
                    array[i] = 0.0;
                    continue;
                }
                if (obj is bfq)
                {
                    return obj;
                }
                object converted = bbj.ᜁ(this.mrd, obj, false);
                if (converted is bfq)
                {
                    return converted;
                }
                array[i] = (double)converted;
            }
            double factor = 2.0;
            if (A_0.ᜃ().Count > 5)
            {
                // The sixth argument goes through ដ rather than ឫ, and its non-bfq result is cast
                // straight to double.
                object factorValue = ដ((wu)A_0.ᜃ()[5], A_1);
                if (factorValue is bfq)
                {
                    return factorValue;
                }
                factor = (double)factorValue;
            }
            bool flag = false;
            if (A_0.ᜃ().Count > 6)
            {
                object flagValue = ឫ((wu)A_0.ᜃ()[6], A_1);
                // bbj.ᜃ converts the seventh argument to a bool using the mem() setting, or gives
                // a bfq that ends evaluation.
                flagValue = bbj.ᜃ(flagValue, this.mrd.ᜧ().mem());
                if (flagValue is bfq)
                {
                    return flagValue;
                }
                flag = (bool)flagValue;
            }
            return sprᦙ.ᜀ(array[0], array[1], array[2], array[3], array[4], factor, flag);
        }

        /// <summary>
        /// Accepts any number of arguments but reads the first four directly, so it needs at least
        /// four. A null argument becomes 0, except in the fifth position, where it becomes 12.
        /// </summary>
        private object mtm(wu A_0, abp A_1)
        {
            double[] array = new double[A_0.ᜃ().Count];
            for (int i = 0; i < A_0.ᜃ().Count; i++)
            {
                object obj = ឫ((wu)A_0.ᜃ()[i], A_1);
                if (obj == null)
                {
                    array[i] = 0.0;
                    if (i == 4)
                    {
                        array[i] = 12.0;
                    }
                    continue;
                }
                if (obj is bfq)
                {
                    return obj;
                }
                object converted = bbj.ᜁ(this.mrd, obj, false);
                if (converted is bfq)
                {
                    return converted;
                }
                array[i] = (double)converted;
            }
            double num = array[0];
            double num2 = array[1];
            double num3 = array[2];
            double num4 = array[3];
            // With only four arguments the fifth value is also 12. For example, (a, b, c, d) and
            // (a, b, c, d, empty) both pass 12.
            double num5 = (array.Length <= 4) ? 12.0 : array[4];
            return sprᦙ.ᜁ(num, num2, num3, num4, num5);
        }

        /// <summary>
        /// The first two arguments are numeric, with null read as 0. The third is optional text.
        /// </summary>
        private object mtn(wu A_0, abp A_1)
        {
            double[] array = new double[2];
            for (int i = 0; i < 2; i++)
            {
                object obj = ឫ((wu)A_0.ᜃ()[i], A_1);
                if (obj == null)
                {
                    array[i] = 0.0;
                    continue;
                }
                if (obj is bfq)
                {
                    return obj;
                }
                object converted = bbj.ᜁ(this.mrd, obj, false);
                if (converted is bfq)
                {
                    return converted;
                }
                array[i] = (double)converted;
            }
            // Default text, used when the third argument is absent or evaluates to null.
            string suffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            if (A_0.ᜃ().Count > 2)
            {
                object suffixValue = ឫ((wu)A_0.ᜃ()[2], A_1);
                if (suffixValue != null)
                {
                    if (suffixValue is bfq)
                    {
                        return suffixValue;
                    }
                    // Any non-bfq value is taken as text through ToString, so a number passes its
                    // string form.
                    suffix = suffixValue.ToString();
                }
            }
            return axy.ᜀ(array[0], array[1], suffix);
        }

        /// <summary>
        /// Needs three arguments: the first is converted to a number, and the second and third are
        /// passed as their ToString text.
        /// </summary>
        private object ᜑ(wu A_0, abp A_1)
        {
            object obj = ឫ((wu)A_0.ᜃ()[0], A_1);
            obj = bbj.ᜁ(this.mrd, obj, false);
            if (obj is bfq)
            {
                return obj;
            }
            double c = (double)obj;
            obj = ឫ((wu)A_0.ᜃ()[1], A_1);
            if (obj is bfq)
            {
                return obj;
            }
            string second = obj.ToString();
            obj = ឫ((wu)A_0.ᜃ()[2], A_1);
            if (obj is bfq)
            {
                return obj;
            }
            return axy.ᜀ(c, second, obj.ToString());
        }

        /// <summary>
        /// Serves two function names that share the numeric loop. The name decides which positions
        /// default to 1000 when left empty and which routine is called.
        /// </summary>
        private object ᜐ(wu A_0, abp A_1)
        {
            double[] array = new double[A_0.ᜃ().Count];
            for (int i = 0; i < A_0.ᜃ().Count; i++)
            {
                object obj = ឫ((wu)A_0.ᜃ()[i], A_1);
                if (obj == null)
                {
                    array[i] = 0.0;
                    string name = A_0.ᜀ();
                    if (name != null)
                    {
                        // For the first name, an empty fifth argument means 1000. For the second,
                        // an empty fourth argument does. Every other empty argument stays 0.
                        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                        {
                            if (i == 4)
                            {
                                array[i] = 1000.0;
                            }
                        }
                        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                        {
                            if (i == 3)
                            {
                                array[i] = 1000.0;
                            }
                        }
                    }
                    continue;
                }
                if (obj is bfq)
                {
                    return obj;
                }
                object obj2 = bbj.ᜁ(this.mrd, obj, false);
                if (obj2 is bfq)
                {
                    return obj2;
                }
                array[i] = (double)obj2;
            }
            string functionName = A_0.ᜀ();
            if (functionName == null)
            {
                return null;
            }
            if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
            {
                // The first three values pass through bpr.ᜀ with the mem() setting before the
                // call. The sixth value is read directly, so this name needs at least six
                // arguments; a missing seventh becomes 0, and both are truncated to int.
                return sprᦙ.ᜀ(bpr.ᜀ(array[0], this.mrd.ᜧ().mem()), bpr.ᜀ(array[1], this.mrd.ᜧ().mem()), bpr.ᜀ(array[2], this.mrd.ᜧ().mem()), array[3], array[4], (int)array[5], (int)((array.Length <= 6) ? 0.0 : array[6]));
            }
            if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
            {
                // Here only the first two values pass through bpr.ᜀ, and at least three arguments
                // are needed. A missing fourth becomes 1000 and a missing fifth becomes 0, for
                // example (a, b, c) passes 1000 and 0.
                return sprᦙ.ᜅ(bpr.ᜀ(array[0], mrd.ᜧ().mem()), bpr.ᜀ(array[1], mrd.ᜧ().mem()), array[2], (array.Length <= 3) ? 1000.0 : array[3], (array.Length <= 4) ? 0 : ((int)array[4]));
            }
            return null;
        }

        /// <summary>
        /// Looks at no more than A_2 arguments, or fewer if the node has fewer. Null results are
        /// skipped rather than kept as placeholders, so the string array can be shorter than the
        /// argument count.
        /// </summary>
        private object ᜁ(wu A_0, abp A_1, int A_2)
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < A_2 && i < A_0.ᜃ().Count; i++)
            {
                object obj = ឫ((wu)A_0.ᜃ()[i], A_1);
                if (obj == null)
                {
                    continue;
                }
                if (obj is bfq)
                {
                    return obj;
                }
                // bbj.ᜁ adds the value to the list; each entry is later cast to string, so it must
                // have stored strings.
                bbj.ᜁ(arrayList, obj);
            }
            string[] array = new string[arrayList.Count];
            for (int j = 0; j < array.Length; j++)
            {
                array[j] = (string)arrayList[j];
            }
            string name = A_0.ᜀ();
            if (name == null)
            {
                return null;
            }
            // The function name chooses between two axy routines; an unmatched name returns null.
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
            {
                return axy.ᜀ(array);
            }
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
            {
                return axy.ᜁ(array);
            }
            return null;
        }

        /// <summary>
        /// Passes the first argument through only when it is a bfq or a string. Null or any other
        /// type, such as the number 5, gives an empty string.
        /// </summary>
        private object ᜏ(wu A_0, abp A_1)
        {
            object obj = ឫ((wu)A_0.ᜃ()[0], A_1);
            if (obj != null)
            {
                if (obj is bfq)
                {
                    return obj;
                }
                if (obj is string)
                {
                    return obj;
                }
            }
            return "";
        }
    }
}
