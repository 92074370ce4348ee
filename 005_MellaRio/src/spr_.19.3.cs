/*
 * Evaluates one function-call node of a formula tree by name and returns the computed value as an
 * object. Every child node is evaluated in order through ដ, and the results are gathered as
 * doubles; a child that yields a bfg stops the call and that bfg is returned unchanged. The call's
 * name from node.ᜀ() is then looked up in the shared table byi.ᡒ, which is filled with 74 names
 * mapped to ids 0 to 73 the first time it is null. A switch on the id passes the doubles, some
 * first converted by bpo.ᜀ with mpo.ᜧ().mcx() and some truncated to int or long, to helpers on
 * sprᦘ, sprᲢ, axw and bnz, or computes the value inline with Math. A null or unknown name yields
 * null.
 */
using System;

internal partial class sprᮦ
{
    /// <summary>
    /// Precondition: each child of node must evaluate to either a boxed double or a bfg, because
    /// any other result reaches the unboxing cast below and throws. The method does not check how
    /// many arguments a case needs, so a call with too few children makes the case index past the
    /// end of args and throw IndexOutOfRangeException.
    /// </summary>
    private object ᜎ(wt node, abs context)
    {
        // Holds each child's result only long enough to test it for bfg and unbox it into args.
        object result;

        int index = default;

        double[] args;

        // args has one slot per child and lines up with the children by position; a call with no
        // children gets an empty array.
        args = new double[node.ᜃ().Count];

        index = 0;

        // Children are evaluated left to right, so the first bfg met wins, and children after it
        // are never evaluated.
        while (true)
        {
            if (index >= node.ᜃ().Count)
            {
                break;
            }

            // ដ is given the same context for every argument, so all arguments of one call are
            // evaluated against one shared context.
            result = ដ((wt)node.ᜃ()[index], context);

            if (!(result is bfg))
            {
                // This is an unboxing cast, so the result must be a boxed double exactly; a boxed
                // int or a null result throws here instead of converting.
                args[index] = (double)result;
                index++;
                continue;
            }

            // The bfg is passed back as is, without wrapping, and the function name is never
            // looked up.
            return result;
        }
        // The name is read only after all arguments are evaluated, so a bfg from an argument takes
        // precedence over a null name.
        string name = node.ᜀ();
        if (name == null)
        {
            return null;
        }

        // The table is built once and reused on later calls; only the null check guards the build,
        // so any non-null value already in byi.ᡒ is used as it stands.
        if (byi.ᡒ == null)
        {
            // Every name in the table is built by passing its literal and this same key to
            // RecordTableEnumerator.b.
            int key = 16;
            // The initial capacity of 74 equals the number of entries added below, so filling the
            // table needs no resize.
            System.Collections.Generic.Dictionary<string, int> dictionary =
                new System.Collections.Generic.Dictionary<string, int>(74);
            // Dictionary.Add throws ArgumentException on a repeated key, so every name produced by
            // RecordTableEnumerator.b must be distinct or the build fails before byi.ᡒ is set.
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("X9ZPY\u001AXy_9\t\u0013", key), 0);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("U9]PXX", key), 1);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("]9OV\n\u0015\\xRP\t9ZP\t", key), 2);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" sT]9U", key), 3);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("_\rU_US9{[w{Z9\u0013[\u001BW\u001A", key), 4);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("choX|9]R_X", key), 5);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ʡɻX}\t`_o", key), 6);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0012\t_\u0015}\u000f", key), 7);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("'*9]9VV\u001AS\n\u0015", key), 8);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0212\u0247ͯʥȬ̮Ͻ", key), 9);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ǴѧɥưƮǶаѧ", key), 10);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("=\u001CQ]\\X`zptz<X\\", key), 11);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("˔͚’Ս͖Ι΋Ͼɸ", key), 12);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("5`]\f@C_\u001AX", key), 13);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ռ϶Ьȿǹͼȳðɱ", key), 14);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("¤ƦŦƭܱ״", key), 15);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u001A\\Qq\\ECt{M\u001B\u001A]R_", key), 16);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("did}klO", key), 17);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ѡϡҮէөҺҧҤҮ", key), 18);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ԥϣҲ̳ϴʲκ", key), 19);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u050eриФЮҾЬѭ", key), 20);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("d`\\TS\u0018~}<\u001AX[", key), 21);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("_Z\\]R", key), 22);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("£££Ḫ̪Ȫġ", key), 23);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(">== {\u001EC", key), 24);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ߦ׸ݠߪ۪ۤ߈י", key), 25);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(";?GR]}m}\u0016CC", key), 26);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ҤнѤѬФҢѲ", key), 27);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("čӊؚљˌӓÑӝԂҎ", key), 28);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("+\tWZWV[QTS", key), 29);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("οխΩŭƭʵëð", key), 30);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ĤǨ¤{}³sǸƾ", key), 31);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ɡʥɽ¢©Ѽ٤շԢѱѽۼӼ", key), 32);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ν͡Γ»ìĵΛЭձӡ", key), 33);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ţǧ£™˱ïƴʦݘ", key), 34);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("έͯ͟±µɷ˟ͬòýͽ", key), 35);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("]cbqps{", key), 36);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ϮЇΩʧ̩эΤҳυ", key), 37);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ġ¡ĝžǯĢºñį", key), 38);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ȤŤȦƪƴ©ӤЫѤЧрѾѪԸװ", key), 39);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0J\\G;3s\u007fm7\u001FNN", key), 40);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ơǡİ®ƵȮưß¿®¯", key), 41);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("n}\u0015w{~j{", key), 42);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("omnfi`的ְԤѪ֬դέۯޥګޫ\u07b1ܣܡݢ٥", key), 43);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("m:mʩɨȮگɮԲݲܸܸްܵڮ࣢ۦܥޯܰ׾߹ݦٲ", key), 44);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u065e\u0619ӥִظգءئدҨ", key), 45);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("WOQ_X][ȤţЩͧ\u05ecѩݩְѳҩخ̶ֻڬȱᄭ", key), 46);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̓Ο͑½íýʙɛϽս", key), 47);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u001696\u0019զ٬׬", key), 48);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("bdcchzԤѪ֬դέۯޥګޫ\u07b1ܣܡݢ٥", key), 49);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ƛƹǝwxȩqȾŹȩ", key), 50);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("HWIIJLx~nrMz", key), 51);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("6<44796L<", key), 52);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u007fyutuvw쟐ȠɢȤǯɢ̫̣̣ȪΤշԢѱѽۼӼ", key), 53);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u007f%/0#\"(!侼轸㽯m#*/\u0012", key), 54);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ϫΫ]\\Ъ]Ʃ±ċ±īĸ§ت׮׮ܦڤԣݩ۱ٱѯ", key), 55);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ef`ekb{,^l", key), 56);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("½ǿÆÀÌÐÀ", key), 57);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ÞĀ¿ÅÅÉÇÜô", key), 58);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("qpssvrr\u0081", key), 59);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u007f+\u001f1.066=5", key), 60);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("oeg\fh\u0019ad", key), 61);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("édçir", key), 62);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(";+r8z9<v+", key), 63);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("½ÍîùÛìçØ", key), 64);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("%óä÷ÙæéÝ", key), 65);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0005şŐùýø ÷ï", key), 66);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("|hjïmmqx", key), 67);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0019iyӒԒ", key), 68);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u052cԦհԤ԰ܺ", key), 69);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("VUhWhZ", key), 70);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ĢĠ¢Ī¦", key), 71);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("TFFIIL", key), 72);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ȗ˛ȏȑʚʾ˘", key), 73);
            // The table is published only after all 74 entries are added, so a failure during the
            // build leaves byi.ᡒ null and the build is tried again on the next call.
            byi.ᡒ = dictionary;
        }

        // Matching uses the dictionary's default string comparer, which is ordinal and
        // case-sensitive, so a name that differs only in letter case is not found and the method
        // falls through to return null.
        if (byi.ᡒ.TryGetValue(name, out int functionId))
        {
            // Every case from 0 to 73 returns, and there is no default branch; only a name missing
            // from the table ends at the final return null.
            switch (functionId)
            {
                case 0:
                    // Arguments 1 and 2 go through bpo.ᜀ with mpo.ᜧ().mcx() before the call, while
                    // the rest pass as raw doubles; the seventh argument is optional, truncated to
                    // int when given and 0 otherwise.
                    return sprᦘ.ᜁ(args[0], bpo.ᜀ(args[1], mpo.ᜧ().mcx()), bpo.ᜀ(args[2], mpo.ᜧ().mcx()), args[3], args[4], args[5],
                        (args.Length > 6) ? ((int)args[6]) : 0);
                case 1:
                    return sprᦘ.ᜀ(args[0], bpo.ᜀ(args[1], mpo.ᜧ().mcx()), bpo.ᜀ(args[2], mpo.ᜧ().mcx()), args[3], args[4], args[5],
                        (args.Length > 6) ? ((int)args[6]) : 0);
                case 2:
                    // The cast to int truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
                    return axw.ᜃ(args[0], (int)args[1]);
                case 3:
                    return axw.ᜇ(args[0], (int)args[1]);
                case 4:
                    return axw.ᜁ(args[0], (int)args[1]);
                case 5:
                    return axw.ᜅ(args[0], (int)args[1]);
                case 6:
                    // Casting to long also truncates toward zero; a value outside the long range
                    // gives an unspecified result rather than an exception in the default
                    // unchecked context.
                    return axw.ᜈ((long)args[0]);
                case 7:
                    // Cases 7 to 11 choose an axw overload by argument count: a second argument
                    // selects the two-parameter overload, taking that argument as an int, and one
                    // argument selects the single-parameter overload.
                    if (args.Length > 1)
                    {
                        return axw.ᜅ((long)args[0], (int)args[1]);
                    }

                    return axw.ᜆ((long)args[0]);
                case 8:
                    if (args.Length > 1)
                    {
                        return axw.ᜆ((long)args[0], (int)args[1]);
                    }

                    return axw.ᜇ((long)args[0]);
                case 9:
                    if (args.Length > 1)
                    {
                        return axw.ᜄ((long)args[0], (int)args[1]);
                    }

                    return axw.ᜅ((long)args[0]);
                case 10:
                    if (args.Length > 1)
                    {
                        return axw.ᜂ((long)args[0], (int)args[1]);
                    }

                    return axw.ᜃ((long)args[0]);
                case 11:
                    if (args.Length > 1)
                    {
                        return axw.ᜃ((long)args[0], (int)args[1]);
                    }

                    return axw.ᜄ((long)args[0]);
                case 12:
                    return bnz.ᜀ(args[0], args[1]);
                case 13:
                    return sprᲢ.ᜀ(args[0], args[1], (int)args[2]);
                case 14:
                    // Cases 14 to 19 share one shape: two arguments converted by bpo.ᜀ, a required
                    // int third argument, and an optional int fourth that defaults to 0.
                    return sprᦘ.ᜅ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), (int)args[2],
                        (args.Length > 3) ? ((int)args[3]) : 0);
                case 15:
                    return sprᦘ.ᜄ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), (int)args[2],
                        (args.Length > 3) ? ((int)args[3]) : 0);
                case 16:
                    return sprᦘ.ᜃ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), (int)args[2],
                        (args.Length > 3) ? ((int)args[3]) : 0);
                case 17:
                    return sprᦘ.ᜁ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), (int)args[2],
                        (args.Length > 3) ? ((int)args[3]) : 0);
                case 18:
                    return sprᦘ.ᜀ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), (int)args[2],
                        (args.Length > 3) ? ((int)args[3]) : 0);
                case 19:
                    return sprᦘ.ᜂ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), (int)args[2],
                        (args.Length > 3) ? ((int)args[3]) : 0);
                case 20:
                    // The checks run on the raw doubles before forwarding: the first three must be
                    // above zero, and the fourth and fifth must each be at least 1 with the fourth
                    // no larger than the fifth. For example, 0.1, 5, 100, 3, 2 returns bfg.ᜅ
                    // because 3 is greater than 2.
                    if (args[0] <= 0.0 || args[1] <= 0.0 || args[2] <= 0.0 || args[3] < 1.0 || args[4] < 1.0 || args[3] > args[4])
                    {
                        return bfg.ᜅ;
                    }

                    return sprᦘ.ᜁ(args[0], args[1], args[2], args[3], args[4], args[5]);
                case 21:
                    return sprᦘ.ᜀ(args[0], args[1], args[2], args[3], args[4], args[5]);
                case 22:
                    return sprᲢ.ᜀ((int)args[0], args[1], args[2]);
                case 23:
                    // Converts radians to degrees: Math.PI gives 180.
                    return args[0] * 180.0 / Math.PI;
                case 24:
                    // With two arguments the two-parameter axw.ᜂ is used; with one, axw.ᜄ is used
                    // on that argument alone.
                    if (args.Length > 1)
                    {
                        return axw.ᜂ(args[0], args[1]);
                    }

                    return axw.ᜄ(args[0]);
                case 25:
                    return sprᦘ.ᜂ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), args[2], args[3],
                        (args.Length > 4) ? ((int)args[4]) : 0);
                case 26:
                    return sprᦘ.ᜁ(args[0], args[1]);
                case 27:
                    return sprᦘ.ᜀ(args[0], args[1]);
                case 28:
                    return sprᦘ.ᜁ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), args[2], args[3], (int)args[4],
                        (args.Length > 5) ? ((int)args[5]) : 0);
                case 29:
                    return bnz.ᜁ(args[0]);
                case 30:
                    return sprᦘ.ᜁ(args[0], (int)args[1]);
                case 31:
                    if (args.Length > 1)
                    {
                        return axw.ᜀ(args[0], args[1]);
                    }

                    return axw.ᜂ(args[0]);
                case 32:
                    return axw.ᜁ(args[0]);
                case 33:
                    // Cases 33 and 34 reject only negative input; a value such as 4.7 passes and
                    // is truncated to 4 before bnz is called.
                    if (args[0] < 0.0)
                    {
                        return bfg.ᜅ;
                    }

                    // The truncation happens after the sign check, so -0.5 is rejected here even
                    // though it would truncate to 0.
                    return bnz.ᜀ((int)args[0]);
                case 34:
                    if (args[0] < 0.0)
                    {
                        return bfg.ᜅ;
                    }

                    return bnz.ᜁ((int)args[0]);
                case 35:
                    return sprᲢ.ᜂ(args[0]);
                case 36:
                    return sprᲢ.ᜁ(args[0]);
                case 37:
                    return sprᲢ.ᜀ(args[0]);
                case 38:
                    if (args.Length > 1)
                    {
                        return axw.ᜁ(args[0], args[1]);
                    }

                    return axw.ᜃ(args[0]);
                case 39:
                    return sprᲢ.ᜀ(args[0], args[1], args[2], args[3]);
                case 40:
                    return sprᦘ.ᜁ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), args[2], args[3],
                        (args.Length > 4) ? ((int)args[4]) : 0);
                case 41:
                    return sprᦘ.ᜀ(args[0], args[1], args[2], args[3]);
                case 42:
                    if (args[0] < 0.0)
                    {
                        return bfg.ᜅ;
                    }

                    // With one argument the logarithm is taken in base 10, so 100 gives 2; a
                    // second argument is used as the base.
                    if (args.Length < 2)
                    {
                        return Math.Log(args[0], 10.0);
                    }

                    // The base is checked only for being negative; it is passed to Math.Log as
                    // given otherwise.
                    if (args[1] < 0.0)
                    {
                        return bfg.ᜅ;
                    }

                    return Math.Log(args[0], args[1]);
                case 43:
                    return sprᲢ.ᜂ(args[0], args[1], args[2]);
                case 44:
                    return sprᲢ.ᜁ(args[0], args[1], args[2]);
                case 45:
                    return sprᦘ.ᜀ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), args[2], args[3], (int)args[4],
                        (args.Length > 5) ? ((int)args[5]) : 0);
                case 46:
                    return sprᲢ.ᜀ(args[0], args[1], args[2]);
                case 47:
                    return sprᦘ.ᜀ(args[0], (int)args[1]);
                case 48:
                    if (args.Length > 1)
                    {
                        return axw.ᜁ((long)args[0], (int)args[1]);
                    }

                    return axw.ᜂ((long)args[0]);
                case 49:
                    return axw.ᜁ((long)args[0]);
                case 50:
                    if (args.Length > 1)
                    {
                        return axw.ᜀ((long)args[0], (int)args[1]);
                    }

                    return axw.ᜀ((long)args[0]);
                case 51:
                    return bnz.ᜀ(args[0]);
                case 52:
                    return sprᦘ.ᜀ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), bpo.ᜀ(args[2], mpo.ᜧ().mcx()),
                        bpo.ᜀ(args[3], mpo.ᜧ().mcx()), args[4], args[5], (int)args[6], (int)args[7],
                        (args.Length > 8) ? ((int)args[8]) : 0);
                case 53:
                    return sprᦘ.ᜁ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), bpo.ᜀ(args[2], mpo.ᜧ().mcx()),
                        bpo.ᜀ(args[3], mpo.ᜧ().mcx()), args[4], args[5], (int)args[6], (int)args[7],
                        (args.Length > 8) ? ((int)args[8]) : 0);
                case 54:
                    return sprᦘ.ᜁ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), bpo.ᜀ(args[2], mpo.ᜧ().mcx()),
                        args[3], args[4], (int)args[5], (int)args[6],
                        (args.Length > 7) ? ((int)args[7]) : 0);
                case 55:
                    return sprᦘ.ᜀ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), bpo.ᜀ(args[2], mpo.ᜧ().mcx()),
                        args[3], args[4], (int)args[5], (int)args[6],
                        (args.Length > 7) ? ((int)args[7]) : 0);
                case 56:
                    return sprᲢ.ᜀ(args[0], args[1]);
                case 57:
                    return sprᦘ.ᜀ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), args[2], args[3], (int)args[4], (int)args[5],
                        (args.Length > 6) ? ((int)args[6]) : 0);
                case 58:
                    return sprᦘ.ᜄ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), args[2], args[3],
                        (args.Length > 4) ? ((int)args[4]) : 0);
                case 59:
                    return sprᦘ.ᜁ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), bpo.ᜀ(args[2], mpo.ᜧ().mcx()),
                        args[3], args[4], (args.Length > 5) ? ((int)args[5]) : 0);
                case 60:
                    // Both operands stay doubles for the division, and the quotient is then
                    // truncated toward zero and returned as a boxed int, not a double: 7 and 2
                    // give 3, and -7 and 2 give -3.
                    return (int)(args[0] / args[1]);
                case 61:
                    // Converts degrees to radians: 180 gives Math.PI.
                    return args[0] * Math.PI / 180.0;
                case 62:
                    // The order check uses the raw doubles, which matters because Random.Next
                    // throws ArgumentOutOfRangeException when its lower bound exceeds its upper
                    // bound.
                    if (args[0] > args[1])
                    {
                        return bfg.ᜅ;
                    }

                    // Random.Next excludes its upper bound, so arguments 1 and 6 yield a whole
                    // number from 1 to 5. Equal bounds return that bound, and 2.2 with 2.9 both
                    // truncate to 2 and return 2.
                    Random random = new Random();
                    return (double)random.Next((int)args[0], (int)args[1]);
                case 63:
                    return sprᦘ.ᜀ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), args[2], args[3],
                        (args.Length > 4) ? ((int)args[4]) : 0);
                case 64:
                {
                    // The number is truncated before the range test, so 3999.5 becomes 3999 and
                    // passes, and -0.5 becomes 0 and passes.
                    int number = (int)args[0];
                    int form = 0;
                    // The optional second argument is truncated to int and defaults to 0 when
                    // absent.
                    if (args.Length > 1)
                    {
                        form = (int)args[1];
                    }

                    // Out-of-range numbers return bfg.ᜈ, while the other argument checks in this
                    // method return bfg.ᜅ.
                    if (number < 0 || number > 3999)
                    {
                        return bfg.ᜈ;
                    }

                    return bnz.ᜂ(number, form);
                }
                case 65:
                    // Negative input returns bfg.ᜈ; otherwise the result is the square root of the
                    // argument times pi, so 4 gives about 3.545.
                    if (args[0] < 0.0)
                    {
                        return bfg.ᜈ;
                    }

                    return Math.Sqrt(args[0] * Math.PI);
                case 66:
                    return sprᲢ.ᜃ(args[0], args[1], args[2]);
                case 67:
                    return sprᦘ.ᜂ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), args[2]);
                case 68:
                    return sprᦘ.ᜁ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), args[2]);
                case 69:
                    return sprᦘ.ᜀ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), args[2]);
                case 70:
                    // The fourth argument becomes a bool by comparing it with zero: 0.0 gives
                    // false, and any other value, including NaN, gives true.
                    return sprᲢ.ᜀ(args[0], args[1], args[2], args[3] != 0.0);
                case 71:
                    return sprᦘ.ᜀ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), args[2], args[3], args[4], (int)args[5],
                        (args.Length > 6) ? ((int)args[6]) : 0);
                case 72:
                    return sprᦘ.ᜃ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), args[2], args[3],
                        (args.Length > 4) ? ((int)args[4]) : 0);
                case 73:
                    return sprᦘ.ᜀ(bpo.ᜀ(args[0], mpo.ᜧ().mcx()), bpo.ᜀ(args[1], mpo.ᜧ().mcx()), bpo.ᜀ(args[2], mpo.ᜧ().mcx()),
                        args[3], args[4], (args.Length > 5) ? ((int)args[5]) : 0);
            }
        }

        // Reached only when the name is not in the table, since every matched id returns from
        // inside the switch.
        return null;
    }
}
