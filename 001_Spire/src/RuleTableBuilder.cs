/*
 * Fills a caller-supplied dictionary with six fixed entries. Each key is a short string returned
 * by TextLineFormatCollection.b, and each value is a new DateFormatter2 wrapping exactly one new
 * CalendarData. Every string literal goes through b with the same second argument 9 before it is
 * stored, except two bare "" items in the last entry, so the dictionary holds b's results rather
 * than the literals as written. The file does nothing beyond the six IDictionary.Add calls in edp;
 * it keeps no state and reads nothing back, and the class cannot be instantiated, so edp is
 * reached through the type name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Has no fields and only one static method, so an edp call depends only on its argument and on
/// what b and the constructors return. No instance state can carry over between calls.
/// </summary>
internal class RuleTableBuilder {
    /// <summary>
    /// Adds six entries in a fixed sequence, one Add per entry, and builds new DateFormatter2 and
    /// CalendarData objects on every call, so two calls never share value objects. Under the
    /// IDictionary contract, Add throws ArgumentException if the key is already present. Calling
    /// edp twice on one dictionary, or passing one that already holds any of these keys, therefore
    /// stops at the first clash. Entries added before that point stay in place, and later ones are
    /// never added. A null A_0 throws NullReferenceException at the first Add.
    /// </summary>
    public static void edp(IDictionary A_0) {
        A_0.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("\u3819\u4af4", 9), new DateFormatter2(Spire.Presentation.Collections.TextLineFormatCollection.b("\u001c48\ubfe0\udb01\ubf29\udf3b\uc33f\ubd71\u3539\u4968\u520a\ub1d7\uceec", 9), new CalendarData[] {
                new CalendarData(
                    Spire.Presentation.Collections.TextLineFormatCollection.b("\u0819\ucf33\udeef\ue615\uc722\ua70e\u980a\ub111\ue0db\uc2b0\u879c\u1d32\u1d63\u1a7a", 9),
                    new String[] {
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u4b0c\uef23\uf723\ue671\ua407\ub74d", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u7f7e\uf17d\uf462\udc48\u9239\ub930\ub760", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\re51\ufd98\udee3\ue862\ua0a7\ub1f5", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("&f67\ud0ae\ud01e\udf0c\uac69\uc5e6", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("&417\ueac3\udfbf\ue3d4\uad6e\ub940", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\tce4\ufbe2\ufa3f\uf314\ube2f\u9e4c", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u5d2b\uff5c\uf50a\udd69\ubdfb\ub425", 9)
                    },
                    null,
                    null,
                    null,
                    null,
                    null,
                    new String[] {
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u3874\ueae6\ufd4e\uf071\ubbdc\ud9fa", 9)
                    })
            }, null, new string[] {
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u47ee\ud422\uff9b\uc43d\ub158\u8724\ua83e", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u70dd\udba6\u8464\u8eb3\u9672\u8608\u8c31", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u773b\ue5d8\u865b\uaed3\u9266\u861a\ubf1b", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u0a34\ue8f5\u3568\ub11a\u80b5\u8c31\u91d6", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u02da1\ue993\u3324\uabcb\u85da\u0868\u90df", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u0736c\ued5e\u3541\uab41\u8520\u085a\u902c", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u44e8\ue918\u34a6\ubbd8\u8473\u08c4\u9122", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u3126\u68c0\u52c1\u8501\u3548\u6ef7\u52c8", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u5427\u9506\u7614\u9fce\u53ec\u8258\u7b00", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u550c\u9407\u54dc\u9f61\u7311\u85cb\ue017", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ud93b\udc91\ud923\udcf2\ud8de\u8756\ub65c", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ud9a0\udc9c\ud9ea\u8841\ud8de\udd21\ue763", 9)
            }));
        // Second entry. Unlike the first, its CalendarData ends in six nulls, so the final slot
        // that held a two-element array in the first entry is null here. Only the last of its
        // seven array items is a non-empty literal; the other six are b("", 9). In the 13-item
        // DateFormatter2 array, the first seven items are non-empty literals and the last six are
        // b("", 9). The first DateFormatter2 argument is a one-character literal, while the first
        // entry's is far longer.
        A_0.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("\uc7e3\u0dc8", 9), new DateFormatter2(Spire.Presentation.Collections.TextLineFormatCollection.b("\uc7e2", 9), new CalendarData[] {
                new CalendarData(
                    Spire.Presentation.Collections.TextLineFormatCollection.b("\u2dd3\u52b6\u3bc1\u7ef6\u701d\u4d0e\u7005\u40c4\u55b3\u4f35\u5f01\u410c\u4269\u5038", 9),
                    new String[] {
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\uc8ab1\uf5dd\uf2ad\uff6f\u8942\u9141", 9)
                    },
                    null,
                    null,
                    null,
                    null,
                    null,
                    null)
            }, null, new string[] {
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub47b\uff9b\ua184\uae39\uc6b0\ucef8\uc720", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ubf46\u8724\uae71\uad05\u9824\ub769\u8c31", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ubeac\u8464\ub9e5\ube96\uc1a8\ub12d\ubf1b", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ubba8\u8c31\ub9fe\uae87\ub7ec\u097b\u91e0", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ubc9a\uc627\uaead\ubc62\ub6ef\u08f4\u90d5", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ubbca\ub697\ub8e2\ubcb2\ub881\ub68f\u9040", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub6f2\ub6b7\ub713\ub60f\ub66e\ue17a\u6b10", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9)
            }));
        // Third entry. It has the same positional shape as the second, with six trailing nulls in
        // CalendarData and null as the third DateFormatter2 argument. Here all seven items of the
        // CalendarData array are non-empty literals. In the 13-item array, the first five literals
        // are one or two characters long, the sixth and seventh are six characters long, and items
        // eight to thirteen are b("", 9). Because every item is positional, inserting or removing
        // an element shifts every later meaning, so any edit must keep each array at its current
        // length.
        A_0.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("\uf22d\uec40", 9), new DateFormatter2(Spire.Presentation.Collections.TextLineFormatCollection.b("\u1e6a\u33ca\u6174\u7674\u7860\u42ae\u6474\u46fe\u34ce\u6b96\u5ea0\u4bcc\u747c\u326d", 9), new CalendarData[] {
                new CalendarData(
                    Spire.Presentation.Collections.TextLineFormatCollection.b("\u1e5c\u33f5\u6167\u7277\u7840\u42b5\u673f\u46eb\u34de\u6b2d\u5ef8\u4bd3\u7470\u32c0", 9),
                    new String[] {
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u7660\u9edc\u9993\u9b91\u999d\u97f0\u9f01", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u9ca0\u9fa8\u9c8c\u9e92\u96e7\u9bf3\u9e1b", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u9d7f\u9b8f\u9f3e\u915c\u938d\u98e4\u9a1a", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u9d0b\u9db9\u99a5\u9cc0\u94ce\u99fb\u9d39", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u9d02\u9de0\u9ebd\u94f5\u91d5\u9d72\u926e", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u9cbe\u9853\u9990\u9c15\u9825\u9f33\u92f2", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u9c3c\u9a81\u99e0\u9be3\u914f\u968b\u91d1", 9)
                    },
                    null,
                    null,
                    null,
                    null,
                    null,
                    null)
            }, null, new string[] {
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub39d", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub3ed\ub39f", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub2e5\ub1b8", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub589\u1ef5", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub1ef\ud45a", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub4df\ub454\ub98f\ub437\ub75d\ue400", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub280\ub1b0\ub4d6\ub110\ub62c\ue28b", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9)
            }));
        // Fourth entry. It is the only one whose third DateFormatter2 argument is RuleOption.bbpk
        // instead of null. It is also the only entry whose 13-item array has a non-empty literal
        // in all thirteen places, where the others leave items eight to thirteen as b("", 9), and
        // the first entry leaves item eight that way. Its CalendarData follows the first entry's
        // layout: a string, a seven-item array, five nulls, then a two-item array in the eighth
        // position.
        A_0.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("\uf231\uec00", 9), new DateFormatter2(Spire.Presentation.Collections.TextLineFormatCollection.b("\u2ace\u5174\u3814\u6318\u3d1a\u4522\u3c88\u4771\u411c\u461a\u3a2c\u5337\u3f32\u45e5\u38db\u2a90\u5037", 9), new CalendarData[] {
                new CalendarData(
                    Spire.Presentation.Collections.TextLineFormatCollection.b("\u1223\u47da\u3bcd\u5570\u40ca\u421c\u3dd2\u4629\u41d9\u4c55\u3537", 9),
                    new String[] {
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\ubc1b\u9b34", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\ubc0b\u9c7c\ud9a3", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\ubb0c\u9a2c\ud991", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\uba6c\u9ef2\uda97", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\ubbbb\u9c27\ud8ba", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\ub8a9\udf5c\ue8e4\ub6e5\udd35\ue72e\ud5c0", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\ub7a2\udce4\ue8eb\ub4cd\udd12\ue624\ud4b9", 9)
                    },
                    null,
                    null,
                    null,
                    null,
                    null,
                    new String[] {
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\ub372\udc9e", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\ub3b1\udc35\uccbc", 9)
                    })
            }, RuleOption.bbpk, new string[] {
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub387", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub3d7\ud9b7", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub0b5\ua0f2", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub47c\u20dc", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u71d3\ueb85", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u00ad\ufddb\u0096\ufdbb\u00bf\uffb1", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u2a4f\ued3a\u1809\u000b\u35db\u01f1", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub3a3\ue42b\ub80c\ue408\ub55e\ue54f", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub1fa\uec60\ub0ab\uf33f\ub3ce\ue8c1", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ud651\u180a\u48c2\u69ae\u655d\u69c2", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u59b8\u1b5e\u3920\u6ed2\u4dfa\u78b5", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u4526\u031d\u507a\u15d5\u5e23\u2223", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u39d1\u0747\u53bf\u1011\u33f6\u0843", 9)
            }));
        // Fifth entry. Every item of its seven-element CalendarData array is b("", 9), so no
        // position in that array comes from a non-empty literal, unlike all the other entries. Its
        // final two-item CalendarData array is filled, as in the first and fourth entries. Its
        // 13-item DateFormatter2 array has the common pattern of seven non-empty literals followed
        // by six b("", 9) items, and its first DateFormatter2 argument, like the second entry's,
        // is a single-character literal.
        A_0.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("\u3847\u0ea9", 9), new DateFormatter2(Spire.Presentation.Collections.TextLineFormatCollection.b("\u356a", 9), new CalendarData[] {
                new CalendarData(
                    Spire.Presentation.Collections.TextLineFormatCollection.b("\u1e4c\u33f3\u612d\u72d7\u7862\u42a3\u6759\u46c9\u34cc\u6b0b\u5eca\u4bf1\u7452\u32a6", 9),
                    new String[] {
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9)
                    },
                    null,
                    null,
                    null,
                    null,
                    null,
                    new String[] {
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u3316\ufec2", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u4c38\uff29\ud819", 9)
                    })
            }, null, new string[] {
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u7bb4\u29a9\u1e0c", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ud958\ud800", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ud9f5\ud872", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ud9c8\ud873", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ud902\ud874", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ud910\ud873", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ud977", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9)
            }));
        // Sixth entry, and the only one that fills CalendarData positions four and five, each with
        // a 13-item array. The eight CalendarData positions are: a one-character string, a
        // seven-item array of non-empty literals, null, two 13-item arrays, two nulls, and a
        // two-item array. In both 13-item arrays the first twelve items are b("", 9), but the
        // thirteenth is a bare "" literal that is not passed through b. This is the only place in
        // the file where a string skips b. Its 13-item DateFormatter2 array holds seven long
        // literals followed by six b("", 9) items.
        A_0.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("\uf222\ueca8", 9), new DateFormatter2(Spire.Presentation.Collections.TextLineFormatCollection.b("\ue6a3\u0f5f", 9), new CalendarData[] {
                new CalendarData(
                    Spire.Presentation.Collections.TextLineFormatCollection.b("\u127f", 9),
                    new String[] {
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u001c40\udf06\udd30\udc55\udfd9\ube49\ube24", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\u7943\u9a7a\u98b6\u9827\u9026\u98e7", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\ud967\ue741\ue6e7\ue9d1\ub446\udff1\ud648", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\ud9b6\ue64c\ue63f\ue913\ua5cd\ue908\ubbc7", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\ud94b\ue535\ue6bc\ue8f6\ub5b9\ue8a5\uacd7", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\ud9a2\ud4cc\udfe5\ue614\uc668\ue48d\ub1e9", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("\ud998\ud5c0\udeef\ue425\ub11e\ue4ab\ua9a7", 9)
                    },
                    null,
                    new String[] {
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        ""
                    },
                    new String[] {
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        ""
                    },
                    null,
                    null,
                    new String[] {
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                        Spire.Presentation.Collections.TextLineFormatCollection.b("", 9)
                    })
            }, null, new string[] {
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u01a8\u0281\u03b4\u028f\u01ee\u0288\u03b5\u0298\u01de\u0299\u03a2\u029a\u01f6\u0298\u0293\u0296", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\ub954\u1ffb\ub95e\u1eed\ub8e9\u2044\ub111\u1e60\ub901\u1ea3\uaa32\u2044\ubfab\u1e6d\uae71\u1ef5\u9f78\u1e9e", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u2576\u1e7e\u24ce\u1eb8\u2c42\u1e77\u24dd\u1e9c\u2c7e\u1e6b\u25e7\u1eea\u2d5e\u1e44\u25ee\u1edb\u2650\u1eb7", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u25a5\u1ebc\u254a\u1eef\u2cfe\u1e76\u2584\u1e9d\u2d34\u1e52\u2504\u1ead\u2cd3\u1e40\u2509\u1edc\u2cd6\u1e76\u254b\u1ea9", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u02c3\u1e92\u02c1\u1eec\u2de2\u1e6c\u02dd\u1e9c\u2d94\u1e53\u02bc\u1ea4\u2dae\u1e50\u02c4\u1e8d\u2d91\u1e7f\u02e7\u1e9f", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u02e7\u1e92\u02cb\u1ea0\u2b16\u1ea5\u02da\u1e8e\u2b2d\u1ea9\u02d4\u1ea0\u2b1a\u1ea0\u02e6\u1e9c\u2b31\u1e9b\u02c7\u1e8a", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("\u21af\u1eb2\u21e3\u1eed\uc106\u1e52\u21d3\u1e98\uc1b6\u1e7d\u21e3\u1e95\uc1f8\u1e6a\u21f4\u1eba", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9),
                Spire.Presentation.Collections.TextLineFormatCollection.b("", 9)
            }));
    }
    /// <summary>
    /// Private and parameterless, so no code outside this class can create a RuleTableBuilder or
    /// derive from it. That leaves the static edp as the class's only usable member.
    /// </summary>
    private RuleTableBuilder() {}
}
