/*
 * Evaluates a call node by turning its arguments into strings and then running one of eighteen
 * numbered operations on axy, chosen by the node's name. Each argument is evaluated through ឫ in
 * the given context, and a bfq result is passed straight back without evaluating later arguments.
 * The name-to-number table lives in the shared static sprὍ.ᡑ, which is filled on the first call
 * and reused on later ones. A null or unlisted name yields null.
 */
using System;
using System.Collections.Generic;

internal partial class sprᮤ {

    private object ᜀ(wu node, abp context, int argCount) {
        // The array is sized from argCount, but the cases read args[0] and sometimes args[1] with
        // no check, so argCount must cover them.
        string[] args = new string[argCount];

        for (int index = 0; index < argCount; index++) {
            object value = ឫ(node.ᜃ()[index] as wu, context);
            // A null result becomes an empty string, so every slot holds a string before dispatch.
            if (value == null) {
                args[index] = "";
            } else if (value is bfq) {
                // Returning the bfq here stops evaluation, so later arguments are never evaluated.
                return value;
            } else {
                args[index] = value.ToString();
            }
        }

        string name = node.ᜀ();
        if (name == null) {
            return null;
        }

        // The table is built only when the static is still null. Every later call uses the stored
        // dictionary.
        if (sprὍ.ᡑ == null) {
            System.Collections.Generic.Dictionary<string, int> r = new System.Collections.Generic.Dictionary<string, int>(18);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 0);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 1);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 2);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 3);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 4);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 5);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 6);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 7);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 8);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 9);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 10);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 11);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 12);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 13);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 14);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 15);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 16);
            r.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 17);
            sprὍ.ᡑ = r;
        }

        int function;
        // A name missing from the table returns null, just as a null name does.
        if (!sprὍ.ᡑ.TryGetValue(name, out function)) {
            return null;
        }

        switch (function) {
        case 0: {
            // With at most one argument, the one-argument overload is used. Otherwise the second
            // argument is evaluated again as a raw object, not taken from its string form in args.
            if (node.ᜃ().Count <= 1) {
                return axy.ᜂ(args[0]);
            }
            object count = ឫ(node.ᜃ()[1] as wu, context);
            // A missing count counts as 0. For example, a null second argument calls the
            // two-argument overload with 0.
            if (count == null) {
                count = 0d;
            } else {
                // The conversion may itself give a bfq, which is returned in place of a result.
                count = bbj.ᜁ(mrd, count, false);
                if (count is bfq) {
                    return count;
                }
            }
            return axy.ᜂ(args[0], (int)hs.ᜃ(count));
        }
        case 1:
            return axy.ᜁ(args[0]);
        case 2: {
            if (node.ᜃ().Count <= 1) {
                return axy.ᜀ(args[0]);
            }
            object count = ឫ(node.ᜃ()[1] as wu, context);
            if (count == null) {
                count = 0d;
            } else {
                count = bbj.ᜁ(mrd, count, false);
                if (count is bfq) {
                    return count;
                }
            }
            // As in case 0, the count comes from hs.ᜃ cast to int.
            return axy.ᜀ(args[0], (int)hs.ᜃ(count));
        }
        case 3:
            return axy.ᜌ(args[0]);
        case 4:
            return axy.ᜍ(args[0]);
        case 5:
            return axy.ᜄ(args[0]);
        case 6:
            return axy.ᜃ(args[0]);
        case 7:
            return axy.ᜆ(args[0]);
        case 8:
            return axy.ᜀ(args[0], args[1]);
        case 9:
            return axy.ᜅ(args[0]);
        case 10:
            return axy.ᜋ(args[0]);
        case 11:
            return axy.ᜉ(args[0]);
        case 12:
            return axy.ᜊ(args[0]);
        case 13: {
            // Unlike cases 0 and 2, this case reads the second argument without checking the
            // count, so it needs at least two.
            object number = ឫ(node.ᜃ()[1] as wu, context);
            if (number == null) {
                number = 0d;
            } else {
                number = bbj.ᜁ(mrd, number, false);
                if (number is bfq) {
                    return number;
                }
            }
            // The cast assumes the converted value is a boxed double.
            return axy.ᜀ(args[0], (double)number);
        }
        case 14:
            return axy.ᜎ(args[0]);
        case 15:
            return axy.ᜇ(args[0]);
        case 16:
            return axy.ᜈ(args[0]);
        case 17:
            return axy.ᜁ(args[0], args[1]);
        default:
            return null;
        }
    }

}
