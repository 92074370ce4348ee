/*
 * Evaluates a named function-call node. Each child node is evaluated through ដ with the same
 * context, and the results are collected as doubles. The node's name is then looked up in a lazily
 * built static table, held in sprὍ.ᡒ, that maps 74 name strings to case numbers 0 to 73. Each case
 * checks some argument ranges, fills in defaulted trailing arguments and converts some arguments
 * through bpr.ᜀ with mrd.ᜧ().mem(). It then either calls a helper in sprᦙ, axy, sprᲡ or spr᱆ or
 * computes the result inline. A null or unknown name yields null, and a bfq result from any
 * argument becomes the whole result.
 */
using System;
using System.Collections.Generic;

internal partial class sprᮤ
{
    /// <summary>
    /// Each case reads the argument indices it needs without checking values.Length first. A call
    /// with fewer arguments than a case reads throws IndexOutOfRangeException, and only the
    /// trailing arguments guarded by a Length test are optional.
    /// </summary>
    private object ᜎ(wu node, abp context)
    {
        // The array is sized once from the child count, and each slot index matches the child's
        // position, so values[0] is always the first argument as written.
        double[] values = new double[node.ᜃ().Count];
        for (int index = 0; index < node.ᜃ().Count; index++)
        {
            // Children are evaluated left to right; an argument that evaluates to a bfq stops the
            // loop, so later children are never evaluated and their side effects do not happen.
            object result = ដ((wu)node.ᜃ()[index], context);
            if (result is bfq)
            {
                return result;
            }
            // Unboxing needs a boxed double exactly: a child that yields a boxed int, a string or
            // null throws here instead of being converted.
            values[index] = (double)result;
        }

        string name = node.ᜀ();
        // The name is checked only after every child has been evaluated, so all argument
        // evaluation still runs even when null is returned.
        if (name == null)
        {
            return null;
        }

        // The table is built on the first call and reused on all later calls through the static
        // field, so its contents are fixed for the life of the process.
        if (sprὍ.ᡒ == null)
        {
            // The capacity of 74 matches the number of entries. Dictionary.Add throws
            // ArgumentException on a duplicate key, so a new name needs its own string and the
            // next unused number, plus a matching case below. Lookup uses the default comparer,
            // which is case-sensitive.
            Dictionary<string, int> table = new Dictionary<string, int>(74);
            table.Add("ID.VERSION_DATE", 0);
            table.Add("ID.VERSION_MAJ", 1);
            table.Add("ID.VERSION_MIN", 2);
            table.Add("ID.VERSION_BUILD", 3);
            table.Add("ID.CREATION_DATE", 4);
            table.Add("ID.CHECKSUM.PART1", 5);
            table.Add("ID.CHECKSUM.PART2", 6);
            table.Add("DOCINFO.TITLE", 7);
            table.Add("DOCINFO.CATEGORY", 8);
            table.Add("DOCINFO.PRESENTATION", 9);
            table.Add("DOCINFO.BYTES", 10);
            table.Add("DOCINFO.LINES", 11);
            table.Add("DOCINFO.PARAS", 12);
            table.Add("DOCINFO.SLIDES", 13);
            table.Add("DOCINFO.NOTES", 14);
            table.Add("DOCINFO.HIDDENS", 15);
            table.Add("DOCINFO.MMCLIPS", 16);
            table.Add("DOCINFO.SCALE", 17);
            table.Add("DOCINFO.HLINKS", 18);
            table.Add("DOCINFO.HLINKSCHANGED", 19);
            table.Add("DOCINFO.COMPANY", 20);
            table.Add("DOCINFO.MANAGER", 21);
            table.Add("DOCINFO.SHAREDDOC", 22);
            table.Add("DOCINFO.LINKBASE", 23);
            table.Add("DOCINFO.HEADINGPR", 24);
            table.Add("DOCINFO.VERSION.LO", 25);
            table.Add("DOCINFO.VERSION.HI", 26);
            table.Add("DOCINFO.DIGSIG", 27);
            table.Add("DOCINFO.CONTENTTYPE", 28);
            table.Add("DOCINFO.CONTENTSTATUS", 29);
            table.Add("DOCINFO.LANGUAGE", 30);
            table.Add("DOCINFO.DOCVERSION", 31);
            table.Add("DOCINFO.VERSION", 32);
            table.Add("DOCINFO.DIRTY", 33);
            table.Add("DOCINFO.VBADEBUG", 34);
            table.Add("DOCINFO.VBAPROTECT", 35);
            table.Add("DOCINFO.EXCEL4SHEETS", 36);
            table.Add("DOCINFO.EXCEL4VBA", 37);
            table.Add("DOCINFO.FORMS", 38);
            table.Add("DOCINFO.MULTIMEDIA", 39);
            table.Add("DOCINFO.CHANGEDAUTO", 40);
            table.Add("DOCINFO.SUMMARY.PT0", 41);
            table.Add("DOCINFO.SUMMARY.PT1", 42);
            table.Add("DOCINFO.SUMMARY.PT2", 43);
            table.Add("DOCINFO.SUMMARY.PT3", 44);
            table.Add("DOCINFO.CHANGEDHIDDEN", 45);
            table.Add("DOCINFO.MODIFYPASSWORD", 46);
            table.Add("DOCINFO.ENVELOPE.CONTENT", 47);
            table.Add("DOCINFO.APPNAME", 48);
            table.Add("DOCINFO.INFOSTR", 49);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.NUMFORMATS", 50);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.NUMFONT", 51);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.COLOR", 52);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.SHEETINFO", 53);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.DEFWIDTH", 54);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.COLGROUP", 55);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.COLUMNWIDTH", 56);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.ROWINFO", 57);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.PAGEBREAK", 58);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.MERGECELL", 59);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.TEXTCELL", 60);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.TEXTPROP", 61);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.PANGESETUP", 62);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.SELECTEDAREA", 63);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.WINDOW2", 64);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.PALETTE", 65);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.ROWHEIGHT", 66);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.TABID", 67);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.SCL", 68);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.CODEPAGE", 69);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.SHEETEXTLST", 70);
            table.Add("DOCINFO.OTHERDOCINFO.EXCEL.SHEETPROTECTION", 71);
            table.Add("DOCINFO.OTHERDOCINFO.POWERPOINT", 72);
            table.Add("DOCINFO.OTHERDOCINFO.OTHER", 73);
            sprὍ.ᡒ = table;
        }

        int key;
        // An unknown name returns null, the same result as a null name, so a caller cannot tell
        // the two apart.
        if (!sprὍ.ᡒ.TryGetValue(name, out key))
        {
            return null;
        }

        switch (key)
        {
            // Cases 0 and 1 need six arguments; the seventh is optional, defaults to 0 and is
            // truncated toward zero by the int cast.
            case 0:
                return sprᦙ.ᜁ(values[0], bpr.ᜀ(values[1], mrd.ᜧ().mem()), bpr.ᜀ(values[2], mrd.ᜧ().mem()), values[3], values[4], values[5], values.Length > 6 ? (int)values[6] : 0);
            case 1:
                return sprᦙ.ᜀ(values[0], bpr.ᜀ(values[1], mrd.ᜧ().mem()), bpr.ᜀ(values[2], mrd.ᜧ().mem()), values[3], values[4], values[5], values.Length > 6 ? (int)values[6] : 0);
            case 2:
                return axy.ᜃ(values[0], (int)values[1]);
            case 3:
                return axy.ᜇ(values[0], (int)values[1]);
            case 4:
                return axy.ᜁ(values[0], (int)values[1]);
            case 5:
                return axy.ᜅ(values[0], (int)values[1]);
            case 6:
                return axy.ᜈ((long)values[0]);
            // With one argument the single-parameter overload is used, and any second argument
            // selects the two-parameter one. Zero arguments still reach values[0] and throw. The
            // long cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
            case 7:
                if (values.Length <= 1)
                {
                    return axy.ᜆ((long)values[0]);
                }
                return axy.ᜅ((long)values[0], (int)values[1]);
            case 8:
                if (values.Length <= 1)
                {
                    return axy.ᜇ((long)values[0]);
                }
                return axy.ᜆ((long)values[0], (int)values[1]);
            case 9:
                if (values.Length <= 1)
                {
                    return axy.ᜅ((long)values[0]);
                }
                return axy.ᜄ((long)values[0], (int)values[1]);
            case 10:
                if (values.Length <= 1)
                {
                    return axy.ᜃ((long)values[0]);
                }
                return axy.ᜂ((long)values[0], (int)values[1]);
            case 11:
                if (values.Length <= 1)
                {
                    return axy.ᜄ((long)values[0]);
                }
                return axy.ᜃ((long)values[0], (int)values[1]);
            case 12:
                return spr᱆.ᜀ(values[0], values[1]);
            case 13:
                return sprᲡ.ᜀ(values[0], values[1], (int)values[2]);
            case 14:
                // The first two arguments go through bpr.ᜀ before the call, while the third stays
                // a number truncated to int; a fourth argument is optional and defaults to 0.
                return sprᦙ.ᜅ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
            case 15:
                return sprᦙ.ᜄ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
            case 16:
                return sprᦙ.ᜃ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
            case 17:
                return sprᦙ.ᜁ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
            case 18:
                return sprᦙ.ᜀ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
            case 19:
                return sprᦙ.ᜂ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
            case 20:
                // All three leading arguments must be positive, and the fourth and fifth must be
                // at least 1 with the fourth not above the fifth. For example, fourth 2 and fifth
                // 1 returns bfq.ᜅ before sprᦙ.ᜁ is called.
                if (values[0] <= 0d || values[1] <= 0d || values[2] <= 0d)
                {
                    return bfq.ᜅ;
                }
                if (values[3] < 1d || values[4] < 1d || values[3] > values[4])
                {
                    return bfq.ᜅ;
                }
                return sprᦙ.ᜁ(values[0], values[1], values[2], values[3], values[4], values[5]);
            case 21:
                return sprᦙ.ᜀ(values[0], values[1], values[2], values[3], values[4], values[5]);
            case 22:
                return sprᲡ.ᜀ((int)values[0], values[1], values[2]);
            case 23:
                // Multiplies by 180 over pi, so an argument of 3.141592653589793 gives 180.
                return values[0] * 180d / 3.141592653589793;
            case 24:
                if (values.Length <= 1)
                {
                    return axy.ᜄ(values[0]);
                }
                return axy.ᜂ(values[0], values[1]);
            case 25:
                return sprᦙ.ᜂ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
            case 26:
                return sprᦙ.ᜁ(values[0], values[1]);
            case 27:
                return sprᦙ.ᜀ(values[0], values[1]);
            case 28:
                return sprᦙ.ᜁ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), values[2], values[3], (int)values[4], values.Length > 5 ? (int)values[5] : 0);
            case 29:
                return spr᱆.ᜁ(values[0]);
            case 30:
                return sprᦙ.ᜁ(values[0], (int)values[1]);
            case 31:
                if (values.Length <= 1)
                {
                    return axy.ᜂ(values[0]);
                }
                return axy.ᜀ(values[0], values[1]);
            case 32:
                return axy.ᜁ(values[0]);
            case 33:
                // The sign test runs on the raw double before truncation, so -0.5 is rejected
                // while 0.9 passes and becomes 0.
                if (values[0] < 0d)
                {
                    return bfq.ᜅ;
                }
                return spr᱆.ᜀ((int)values[0]);
            case 34:
                if (values[0] < 0d)
                {
                    return bfq.ᜅ;
                }
                return spr᱆.ᜁ((int)values[0]);
            case 35:
                return sprᲡ.ᜂ(values[0]);
            case 36:
                return sprᲡ.ᜁ(values[0]);
            case 37:
                return sprᲡ.ᜀ(values[0]);
            case 38:
                if (values.Length <= 1)
                {
                    return axy.ᜃ(values[0]);
                }
                return axy.ᜁ(values[0], values[1]);
            case 39:
                return sprᲡ.ᜀ(values[0], values[1], values[2], values[3]);
            case 40:
                return sprᦙ.ᜁ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
            case 41:
                return sprᦙ.ᜀ(values[0], values[1], values[2], values[3]);
            case 42:
                // Only negative inputs are rejected, so an argument of 0 reaches Math.Log, which
                // returns negative infinity. A base of 1 is not rejected either, and Math.Log
                // returns NaN for it.
                if (values[0] < 0d || (values.Length >= 2 && values[1] < 0d))
                {
                    return bfq.ᜅ;
                }
                // With one argument the base is 10, so 100 gives 2; with two, the second argument
                // is the base, so (8, 2) gives about 3.
                if (values.Length < 2)
                {
                    return Math.Log(values[0], 10d);
                }
                return Math.Log(values[0], values[1]);
            case 43:
                return sprᲡ.ᜂ(values[0], values[1], values[2]);
            case 44:
                return sprᲡ.ᜁ(values[0], values[1], values[2]);
            case 45:
                return sprᦙ.ᜀ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), values[2], values[3], (int)values[4], values.Length > 5 ? (int)values[5] : 0);
            case 46:
                return sprᲡ.ᜀ(values[0], values[1], values[2]);
            case 47:
                return sprᦙ.ᜀ(values[0], (int)values[1]);
            case 48:
                if (values.Length <= 1)
                {
                    return axy.ᜂ((long)values[0]);
                }
                return axy.ᜁ((long)values[0], (int)values[1]);
            case 49:
                return axy.ᜁ((long)values[0]);
            case 50:
                if (values.Length <= 1)
                {
                    return axy.ᜀ((long)values[0]);
                }
                return axy.ᜀ((long)values[0], (int)values[1]);
            case 51:
                return spr᱆.ᜀ(values[0]);
            case 52:
                // Nine parameters in all: the first four are converted through bpr.ᜀ, the fifth
                // and sixth stay doubles, the seventh and eighth are truncated to int, and only
                // the ninth is optional.
                return sprᦙ.ᜀ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), bpr.ᜀ(values[2], mrd.ᜧ().mem()), bpr.ᜀ(values[3], mrd.ᜧ().mem()), values[4], values[5], (int)values[6], (int)values[7], values.Length > 8 ? (int)values[8] : 0);
            case 53:
                return sprᦙ.ᜁ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), bpr.ᜀ(values[2], mrd.ᜧ().mem()), bpr.ᜀ(values[3], mrd.ᜧ().mem()), values[4], values[5], (int)values[6], (int)values[7], values.Length > 8 ? (int)values[8] : 0);
            case 54:
                return sprᦙ.ᜁ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), bpr.ᜀ(values[2], mrd.ᜧ().mem()), values[3], values[4], (int)values[5], (int)values[6], values.Length > 7 ? (int)values[7] : 0);
            case 55:
                return sprᦙ.ᜀ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), bpr.ᜀ(values[2], mrd.ᜧ().mem()), values[3], values[4], (int)values[5], (int)values[6], values.Length > 7 ? (int)values[7] : 0);
            case 56:
                return sprᲡ.ᜀ(values[0], values[1]);
            case 57:
                return sprᦙ.ᜀ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), values[2], values[3], (int)values[4], (int)values[5], values.Length > 6 ? (int)values[6] : 0);
            case 58:
                return sprᦙ.ᜄ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
            case 59:
                return sprᦙ.ᜁ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), bpr.ᜀ(values[2], mrd.ᜧ().mem()), values[3], values[4], values.Length > 5 ? (int)values[5] : 0);
            case 60:
                // The division is done in double and then truncated toward zero, so (7, 2) gives 3
                // and (-7, 2) gives -3. The result is a boxed int, not a double.
                return (int)(values[0] / values[1]);
            case 61:
                // The inverse of case 23: multiplies by pi over 180, so 180 gives
                // 3.141592653589793.
                return values[0] * 3.141592653589793 / 180d;
            case 62:
                {
                    // A new Random is created on every evaluation, so each call draws from a
                    // freshly seeded generator.
                    Random random = new Random();
                    // The order test runs on the raw doubles. Truncation never reverses their
                    // order, so Random.Next never receives a minimum above its maximum and does
                    // not throw.
                    if (values[0] > values[1])
                    {
                        return bfq.ᜅ;
                    }
                    // Random.Next excludes its upper bound, so (1, 6) yields 1 to 5. Equal bounds
                    // such as (3, 3) always yield 3, and so does (3.2, 3.9) after truncation. The
                    // value is returned as a double.
                    return (double)random.Next((int)values[0], (int)values[1]);
                }
            case 63:
                return sprᦙ.ᜀ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
            case 64:
                {
                    // The number is truncated before the range test, so 3999.7 becomes 3999 and
                    // passes. The second argument is optional and defaults to 0.
                    int number = (int)values[0];
                    int form = 0;
                    if (values.Length > 1)
                    {
                        form = (int)values[1];
                    }
                    // Values outside 0 to 3999 return bfq.ᜈ, a different value from the bfq.ᜅ that
                    // the earlier range checks return.
                    if (number < 0 || number > 3999)
                    {
                        return bfq.ᜈ;
                    }
                    return spr᱆.ᜂ(number, form);
                }
            case 65:
                // A negative argument returns bfq.ᜈ; otherwise the result is the square root of
                // the argument times pi, so 1 gives about 1.7725 and 0 gives 0.
                if (values[0] < 0d)
                {
                    return bfq.ᜈ;
                }
                return Math.Sqrt(values[0] * 3.141592653589793);
            case 66:
                return sprᲡ.ᜃ(values[0], values[1], values[2]);
            case 67:
                return sprᦙ.ᜂ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), values[2]);
            case 68:
                return sprᦙ.ᜁ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), values[2]);
            case 69:
                return sprᦙ.ᜀ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), values[2]);
            case 70:
                // The fourth argument is passed as a bool: any nonzero value, including 0.5 or -1,
                // counts as true, and only exactly 0 counts as false.
                return sprᲡ.ᜀ(values[0], values[1], values[2], values[3] != 0d);
            case 71:
                return sprᦙ.ᜀ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), values[2], values[3], values[4], (int)values[5], values.Length > 6 ? (int)values[6] : 0);
            case 72:
                return sprᦙ.ᜃ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
            case 73:
                return sprᦙ.ᜀ(bpr.ᜀ(values[0], mrd.ᜧ().mem()), bpr.ᜀ(values[1], mrd.ᜧ().mem()), bpr.ᜀ(values[2], mrd.ᜧ().mem()), values[3], values[4], values.Length > 5 ? (int)values[5] : 0);
        }
        return null;
    }
}
