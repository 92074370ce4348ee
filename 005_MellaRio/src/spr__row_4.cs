internal partial class sprᮦ
{
    /// <summary>
    /// Evaluates one function node. The name returned by functionNode.ᜀ() is looked up in a static
    /// name-to-index table, and a found index picks a case in the switch below; most cases pass the
    /// same node and context to a handler. Any path that does not return inside the switch ends at
    /// the mpm callback, and the callback's raw result is normalised before it is returned: error
    /// strings become bfg values, ints become doubles, flat arrays are wrapped as one row, and lr
    /// references are resolved through the area overload of ᜀ.
    /// </summary>
    private object ទ(wt functionNode, abs context)
    {
        // The name is the key for the table lookup below. It can be null, and a null name skips
        // the table, including its first-time build.
        string functionName = functionNode.ᜀ();
        // This only matters when TryGetValue succeeds. On a miss the switch is never entered, so
        // the default value written by the out parameter is never read.
        int functionIndex;
        // A null name goes straight to the external path at the mpm check. No attempt is made to
        // build or consult the shared table for it.
        if (functionName != null)
        {
            // byi.ᡋ is a static table shared by every call and every instance of this class. It is
            // built once, on the first call that arrives with a non-null name, and later calls
            // only pay for one dictionary lookup.
            if (byi.ᡋ == null)
            {
                // The capacity of 348 matches the entries added below, indexes 0 through 347, so
                // the dictionary never has to grow while it is being filled. The dictionary is
                // created without a comparer, so the later lookup uses the default ordinal,
                // case-sensitive string comparison: a name that differs from a key only in letter
                // case misses the table and reaches the mpm path.
                System.Collections.Generic.Dictionary<string, int> indexes = new System.Collections.Generic.Dictionary<string, int>(348);
                // Each key comes from RecordTableEnumerator.b, and each value is the entry's
                // position in this list. That value is the label the switch branches on, so a
                // key's number and its case label must always be changed together.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 0);
                // Dictionary.Add throws ArgumentException when the key is already present. The
                // strings these calls return therefore have to be pairwise distinct, otherwise the
                // build stops at the first repeat and byi.ᡋ is never assigned.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 1);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 2);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 3);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 4);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 5);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 6);
                // Positions 7 and 8 share one case in the switch, so two different names reach the
                // same handler. The same holds for several other adjacent runs, such as 1–2, 16–17
                // and 18–19.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 7);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 8);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 9);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 10);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 11);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 12);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 13);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 14);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 15);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 16);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 17);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 18);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 19);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 20);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 21);
                // Position 22 begins the run 22 to 31. All ten of these names fall through to a
                // single ᜎ call in the switch.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 22);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 23);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 24);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 25);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 26);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 27);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 28);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 29);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 30);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 31);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 32);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 33);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 34);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 35);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 36);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 37);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 38);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 39);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 40);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 41);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 42);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 43);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 44);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 45);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 46);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 47);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 48);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 49);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 50);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 51);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 52);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 53);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 54);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 55);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 56);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 57);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 58);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 59);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 60);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 61);
                // Positions 62 to 69 form the second long run that falls through to ᜎ. Position 71
                // reaches ᜎ separately.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 62);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 63);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 64);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 65);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 66);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 67);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 68);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 69);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 70);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 71);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 72);
                // Positions 73 to 83 all reach ᜊ with false. Position 72 reaches ᜊ with true, and
                // position 6 reaches ᜊ with no flag at all.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 73);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 74);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 75);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 76);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 77);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 78);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 79);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 80);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 81);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 82);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 83);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 84);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 85);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 86);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 87);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 88);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 89);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 90);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 91);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 92);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 93);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 94);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 95);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 96);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 97);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 98);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 99);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 100);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 101);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 102);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 103);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 104);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 105);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 106);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 107);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 108);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 109);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 110);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 111);
                // The name at position 112 maps to a case that returns a boxed false directly. No
                // handler is called for it.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 112);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 113);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 114);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 115);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 116);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 117);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 118);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 119);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 120);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 121);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 122);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 123);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 124);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 125);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 126);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 127);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 128);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 129);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 130);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 131);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 132);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 133);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 134);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 135);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 136);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 137);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 138);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 139);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 140);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 141);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 142);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 143);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 144);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 145);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 146);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 147);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 148);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 149);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 150);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 151);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 152);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 153);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 154);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 155);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 156);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 157);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 158);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 159);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 160);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 161);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 162);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 163);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 164);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 165);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 166);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 167);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 168);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 169);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 170);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 171);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 172);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 173);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 174);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 175);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 176);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 177);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 178);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 179);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 180);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 181);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 182);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 183);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 184);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 185);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 186);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 187);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 188);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 189);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 190);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 191);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 192);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 193);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 194);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 195);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 196);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 197);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 198);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 199);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 200);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 201);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 202);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 203);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 204);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 205);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 206);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 207);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 208);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 209);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 210);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 211);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 212);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 213);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 214);
                // The name at position 215 maps to a case that returns bfg.ᜂ as it stands.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 215);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 216);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 217);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 218);
                // The name at position 219 maps to a case that returns DateTime.Now. It is read
                // fresh on every evaluation.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 219);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 220);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 221);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 222);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 223);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 224);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 225);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 226);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 227);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 228);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 229);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 230);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 231);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 232);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 233);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 234);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 235);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 236);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 237);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 238);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 239);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 240);
                // The name at position 241 maps to a case that returns the double
                // 3.141592653589793, the value of pi.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 241);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 242);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 243);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 244);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 245);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 246);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 247);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 248);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 249);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 250);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 251);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 252);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 253);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 254);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 255);
                // The name at position 256 maps to the only case with a block body. That case
                // creates a System.Random and returns one NextDouble value.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 256);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 257);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 258);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 259);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 260);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 261);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 262);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 263);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 264);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 265);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 266);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 267);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 268);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 269);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 270);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 271);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 272);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 273);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 274);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 275);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 276);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 277);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 278);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 279);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 280);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 281);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 282);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 283);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 284);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 285);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 286);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 287);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 288);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 289);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 290);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 291);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 292);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 293);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 294);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 295);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 296);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 297);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 298);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 299);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 300);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 301);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 302);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 303);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 304);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 305);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 306);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 307);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 308);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 309);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 310);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 311);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 312);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 313);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 314);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 315);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 316);
                // The name at position 317 maps to a case that returns a boxed true.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 317);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 318);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 319);
                // The name at position 320 maps to a case that returns DateTime.Today, which is
                // the current date with its time part at midnight.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 320);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 321);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 322);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 323);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 324);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 325);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 326);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 327);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 328);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 329);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 330);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 331);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 332);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 333);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 334);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 335);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 336);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 337);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 338);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 339);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 340);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 341);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 342);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 343);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 344);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 345);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 346);
                // 347 is the last index, which gives 348 entries and matches the constructor
                // capacity. A new entry would need index 348, a case 348 in the switch, and a
                // larger capacity to keep the no-resize property.
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 347);
                // The table is published only after every Add has succeeded. Through this method,
                // a non-null byi.ᡋ is therefore always the filled table, and if any Add throws,
                // byi.ᡋ stays null and the next call with a name tries the build again.
                byi.ᡋ = indexes;
            }
            // On a hit, the stored position selects a case below. For example, the name stored at
            // position 241 yields 241, and the switch returns pi without calling any handler. On a
            // miss, control leaves both if blocks and reaches the mpm check.
            if (byi.ᡋ.TryGetValue(functionName, out functionIndex))
            {
                // Stacked labels with no statement between them fall through to the one return
                // under the last label. Many handlers are overloaded, and the extra literal passed
                // after context (a bool, an int, a string or four bools) is what selects which
                // overload runs. Changing that literal's type, for example false to 0, silently
                // picks a different method.
                switch (functionIndex)
                {
                    // Index 0 uses the two-argument ᜁ. Indexes 156 and 157 use a three-argument ᜁ
                    // that takes 255, so both overloads are reached from this switch.
                    case 0: return ᜁ(functionNode, context);
                    // Indexes 1 and 2 have no statement of their own between their labels, so both
                    // reach ᜐ with identical arguments.
                    case 1:
                    case 2: return ᜐ(functionNode, context);
                    // This is the plain two-argument ᜀ. The name ᜀ also covers the four-bool,
                    // single-bool, int, string, five-argument and area overloads called elsewhere
                    // in this method; C# chooses among them by argument count and type.
                    case 3: return ᜀ(functionNode, context);
                    // Indexes 4, 5 and 10 each go to their own handler; none of these handlers is
                    // shared with another index.
                    case 4: return mrl(functionNode, context);
                    case 5: return mrp(functionNode, context);
                    case 6: return ᜊ(functionNode, context);
                    // Indexes 7 and 8 form the first of many groups that end in ᜎ.
                    case 7:
                    case 8: return ᜎ(functionNode, context);
                    case 9: return ᝠ(functionNode, context);
                    case 10: return mrq(functionNode, context);
                    case 11: return ᜋ(functionNode, context);
                    case 12: return ᜈ(functionNode, context);
                    case 13: return ᜇ(functionNode, context);
                    case 14: return ᜉ(functionNode, context);
                    // Index 15 passes all four flags as false. Other indexes use the patterns
                    // true,true,true,false (92, 133, 179, 213, 278, 297, 327, 329) and
                    // false,false,true,false (286, 288, 328, 330), so flag position matters when
                    // any of these is edited.
                    case 15: return ᜀ(functionNode, context, false, false, false, false);
                    // Indexes 16 and 17 share mrm.
                    case 16:
                    case 17: return mrm(functionNode, context);
                    // mrf is reached from 18, 19, 59 and 293, all with the same two arguments.
                    case 18:
                    case 19: return mrf(functionNode, context);
                    // Indexes 20 and 21 share mri.
                    case 20:
                    case 21: return mri(functionNode, context);
                    // Indexes 22 through 31 fall through to one ᜎ call. ᜎ is the most widely
                    // shared target in the switch and is also reached from dozens of separate
                    // labels further down.
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31: return ᜎ(functionNode, context);
                    // Indexes 32 to 39 each have a dedicated handler; none of these handlers is
                    // reused under another index.
                    case 32: return ក(functionNode, context);
                    case 33: return mpt(functionNode, context);
                    case 34: return គ(functionNode, context);
                    case 35: return ᜢ(functionNode, context);
                    case 36: return ᜟ(functionNode, context);
                    case 37: return ᜡ(functionNode, context);
                    case 38: return mpw(functionNode, context);
                    case 39: return mpx(functionNode, context);
                    // Index 40 passes 2 to ᜂ. ᜂ is also reached with 1 (199, 205), with 2 again
                    // (207), with false and true (262, 263), and with no extra argument (275).
                    case 40: return ᜂ(functionNode, context, 2);
                    case 41: return ᜠ(functionNode, context);
                    case 42: return ᝄ(functionNode, context);
                    case 43: return ᝅ(functionNode, context);
                    // Indexes 44–45 share ᜤ, and 46–47 share ᜥ.
                    case 44:
                    case 45: return ᜤ(functionNode, context);
                    case 46:
                    case 47: return ᜥ(functionNode, context);
                    // Indexes 48 and 51 are single labels that reach ᜎ, the same target as the
                    // grouped runs. Their separate labels have the same effect as stacking them.
                    case 48: return ᜎ(functionNode, context);
                    case 49: return mrx(functionNode, context);
                    case 50: return ᜦ(functionNode, context);
                    case 51: return ᜎ(functionNode, context);
                    case 52: return ᜑ(functionNode, context);
                    case 53: return mqw(functionNode, context);
                    case 54: return mrn(functionNode, context);
                    case 55: return mrs(functionNode, context);
                    case 56: return ᜩ(functionNode, context);
                    case 57: return ᜨ(functionNode, context);
                    case 58: return ᜧ(functionNode, context);
                    case 59: return mrf(functionNode, context);
                    // Indexes 60 and 61 share mrh.
                    case 60:
                    case 61: return mrh(functionNode, context);
                    // Indexes 62 to 69 form another fall-through run into ᜎ.
                    case 62:
                    case 63:
                    case 64:
                    case 65:
                    case 66:
                    case 67:
                    case 68:
                    case 69: return ᜎ(functionNode, context);
                    // Index 70 passes 2 to ᜅ. The same int 2 is used at 161, 280, 289 and 298–300;
                    // 1 is used at 206, 238, 315 and 347; false and true at 201 and 202; and no
                    // extra argument at 107.
                    case 70: return ᜅ(functionNode, context, 2);
                    case 71: return ᜎ(functionNode, context);
                    // Only index 72 passes true to ᜊ. The eleven indexes 73–83 pass false, and
                    // index 6 uses the overload without a flag.
                    case 72: return ᜊ(functionNode, context, true);
                    case 73:
                    case 74:
                    case 75:
                    case 76:
                    case 77:
                    case 78:
                    case 79:
                    case 80:
                    case 81:
                    case 82:
                    case 83: return ᜊ(functionNode, context, false);
                    case 84: return mqm(functionNode, context);
                    case 85: return mqo(functionNode, context);
                    case 86: return mqp(functionNode, context);
                    // Index 87 passes 0 to ᜄ. The int form is also reached with 1 (210), 2 (340),
                    // 3 (322), 4 (323) and 5 (324); the bool form with false and true (115, 116);
                    // and the two-argument form at 187.
                    case 87: return ᜄ(functionNode, context, 0);
                    case 88: return mqq(functionNode, context);
                    case 89: return mrw(functionNode, context);
                    case 90:
                    case 91: return ᜎ(functionNode, context);
                    // Index 92 is the first use of the true,true,true,false flag pattern.
                    case 92: return ᜀ(functionNode, context, true, true, true, false);
                    case 93: return វ(functionNode, context);
                    case 94: return ᜎ(functionNode, context);
                    case 95:
                    case 96: return mqr(functionNode, context);
                    case 97:
                    case 98: return ᜎ(functionNode, context);
                    case 99: return ᜎ(functionNode, context);
                    // Index 100 reads the node's name again and hands it to the string overload of
                    // ᜀ. Index 335 uses the same overload with a string from
                    // RecordTableEnumerator.b instead of the node's name.
                    case 100: return ᜀ(functionNode, context, functionNode.ᜀ());
                    case 101: return ᜎ(functionNode, context);
                    case 102: return ឤ(functionNode, context);
                    case 103:
                    case 104: return ᜎ(functionNode, context);
                    // mqj is reached from 105, 166–167, 172, 175, 178, 214 and 321. It is one of
                    // the most shared handlers after ᜎ.
                    case 105: return mqj(functionNode, context);
                    case 106: return ឣ(functionNode, context);
                    case 107: return ᜅ(functionNode, context);
                    case 108: return ខ(functionNode, context);
                    case 109: return ᜎ(functionNode, context);
                    case 110: return ᜎ(functionNode, context);
                    case 111: return ᜎ(functionNode, context);
                    // Index 112 returns a boxed false immediately. No handler runs, and this
                    // method evaluates none of the node's arguments.
                    case 112: return false;
                    case 113: return mpy(functionNode, context);
                    case 114: return mqz(functionNode, context);
                    // Indexes 115 and 116 differ only in the bool passed to ᜄ.
                    case 115: return ᜄ(functionNode, context, false);
                    case 116: return ᜄ(functionNode, context, true);
                    case 117: return mpz(functionNode, context);
                    case 118:
                    case 119: return ᜎ(functionNode, context);
                    case 120: return ជ(functionNode, context);
                    case 121: return ឆ(functionNode, context);
                    case 122: return mrb(functionNode, context);
                    case 123: return ច(functionNode, context);
                    case 124: return ឝ(functionNode, context);
                    case 125: return ង(functionNode, context);
                    case 126: return ឃ(functionNode, context);
                    // Indexes 127 and 128 are separate labels with identical calls to mqv. mqv is
                    // also reached from 181 and 211, so four names in total end in the same
                    // handler.
                    case 127: return mqv(functionNode, context);
                    case 128: return mqv(functionNode, context);
                    case 129: return ន(functionNode, context);
                    case 130: return mra(functionNode, context);
                    case 131: return ᜎ(functionNode, context);
                    case 132: return mqx(functionNode, context);
                    case 133: return ᜀ(functionNode, context, true, true, true, false);
                    case 134:
                    case 135:
                    // Indexes 134–136 pass the int 1 to ᜀ. So do 141–145 and 147–154, while 146
                    // and 155 pass 2; these two are the exceptions interleaved among the 1s.
                    case 136: return ᜀ(functionNode, context, 1);
                    // Index 137 passes this evaluator itself, together with the node and context,
                    // to wp.ᜀ. Index 332 follows the same pattern with afx.ᜀ.
                    case 137: return wp.ᜀ(this, functionNode, context);
                    case 138: return mqi(functionNode, context);
                    case 139: return ᜎ(functionNode, context);
                    case 140: return ᝫ(functionNode, context);
                    case 141:
                    case 142:
                    case 143:
                    case 144:
                    case 145: return ᜀ(functionNode, context, 1);
                    case 146: return ᜀ(functionNode, context, 2);
                    case 147:
                    case 148:
                    case 149:
                    case 150:
                    case 151:
                    case 152:
                    case 153:
                    case 154: return ᜀ(functionNode, context, 1);
                    case 155: return ᜀ(functionNode, context, 2);
                    case 156:
                    // Both 156 and 157 pass the constant 255 to the three-argument ᜁ.
                    case 157: return ᜁ(functionNode, context, 255);
                    case 158: return ᝪ(functionNode, context);
                    case 159: return ᝩ(functionNode, context);
                    case 160: return ᝨ(functionNode, context);
                    case 161: return ᜅ(functionNode, context, 2);
                    case 162: return ᜎ(functionNode, context);
                    case 163: return ᝧ(functionNode, context);
                    case 164: return ᝦ(functionNode, context);
                    case 165: return ᝣ(functionNode, context);
                    case 166:
                    case 167: return mqj(functionNode, context);
                    case 168: return ᝥ(functionNode, context);
                    case 169:
                    case 170: return ᝤ(functionNode, context);
                    case 171: return ᝢ(functionNode, context);
                    case 172: return mqj(functionNode, context);
                    case 173: return ᝡ(functionNode, context);
                    case 174: return mql(functionNode, context);
                    case 175: return mqj(functionNode, context);
                    case 176: return ᜎ(functionNode, context);
                    case 177: return mqk(functionNode, context);
                    case 178: return mqj(functionNode, context);
                    case 179: return ᜀ(functionNode, context, true, true, true, false);
                    // Index 180 uses the single-bool overload of ᜀ with false, and index 281 uses
                    // it with true.
                    case 180: return ᜀ(functionNode, context, false);
                    case 181: return mqv(functionNode, context);
                    // ᜇ takes false at 182 and true at 183, with the flagless form at 13. ᜈ
                    // follows the same layout at 184, 185 and 12.
                    case 182: return ᜇ(functionNode, context, false);
                    case 183: return ᜇ(functionNode, context, true);
                    case 184: return ᜈ(functionNode, context, false);
                    case 185: return ᜈ(functionNode, context, true);
                    case 186: return ᝂ(functionNode, context);
                    case 187: return ᜄ(functionNode, context);
                    case 188: return ᜎ(functionNode, context);
                    case 189: return ᜃ(functionNode, context);
                    case 190: return ᝈ(functionNode, context);
                    case 191:
                    case 192: return ᜎ(functionNode, context);
                    case 193: return ᝬ(functionNode, context);
                    // ᜉ is reached flagless at 14, with false at 194 and with true at 325.
                    case 194: return ᜉ(functionNode, context, false);
                    case 195: return ᝮ(functionNode, context);
                    case 196: return mqe(functionNode, context);
                    case 197: return mqg(functionNode, context);
                    case 198: return mqu(functionNode, context);
                    case 199: return ᜂ(functionNode, context, 1);
                    case 200: return ᜎ(functionNode, context);
                    case 201: return ᜅ(functionNode, context, false);
                    case 202: return ᜅ(functionNode, context, true);
                    case 203: return mqf(functionNode, context);
                    case 204: return mqh(functionNode, context);
                    case 205: return ᜂ(functionNode, context, 1);
                    case 206: return ᜅ(functionNode, context, 1);
                    case 207: return ᜂ(functionNode, context, 2);
                    case 208: return ᝰ(functionNode, context);
                    case 209: return ᝆ(functionNode, context);
                    case 210: return ᜄ(functionNode, context, 1);
                    case 211: return mqv(functionNode, context);
                    case 212: return ᝯ(functionNode, context);
                    case 213: return ᜀ(functionNode, context, true, true, true, false);
                    case 214: return mqj(functionNode, context);
                    // Index 215 returns bfg.ᜂ with no call. The fallback below returns bfg.ᜃ, a
                    // different member of the same type.
                    case 215: return bfg.ᜂ;
                    case 216: return ᜎ(functionNode, context);
                    case 217: return ញ(functionNode, context);
                    case 218: return mrj(functionNode, context);
                    // DateTime.Now is the local date and time at the moment of evaluation, so two
                    // evaluations of the same node can differ. It is returned boxed as a DateTime
                    // and is not converted to a number here.
                    case 219: return System.DateTime.Now;
                    case 220: return ᜎ(functionNode, context);
                    case 221: return mrk(functionNode, context);
                    case 222: return ᜮ(functionNode, context);
                    case 223: return ᜰ(functionNode, context);
                    case 224: return ᜯ(functionNode, context);
                    case 225: return ᜪ(functionNode, context);
                    case 226: return ᜭ(functionNode, context);
                    case 227:
                    case 228:
                    case 229:
                    case 230: return ᜎ(functionNode, context);
                    case 231:
                    case 232:
                    case 233:
                    case 234: return ᜎ(functionNode, context);
                    case 235: return mqc(functionNode, context);
                    case 236: return mqd(functionNode, context);
                    case 237: return ᝑ(functionNode, context);
                    case 238: return ᜅ(functionNode, context, 1);
                    case 239: return ᝐ(functionNode, context);
                    case 240: return ᜎ(functionNode, context);
                    // Index 241 returns the constant pi boxed as a double. No handler runs and no
                    // arguments are read.
                    case 241: return 3.141592653589793;
                    case 242: return ᜱ(functionNode, context);
                    case 243: return ឡ(functionNode, context);
                    case 244:
                    case 245:
                    case 246: return ᜎ(functionNode, context);
                    case 247: return ᝇ(functionNode, context);
                    case 248: return ᝎ(functionNode, context);
                    case 249: return mqa(functionNode, context);
                    case 250: return ᜫ(functionNode, context);
                    case 251: return ᝏ(functionNode, context);
                    case 252: return ᜬ(functionNode, context);
                    case 253: return ᜎ(functionNode, context);
                    case 254: return ᝌ(functionNode, context);
                    case 255: return ᜎ(functionNode, context);
                    // Index 256 creates a new System.Random on each evaluation and returns
                    // NextDouble, a double in the range [0, 1). The value is not stored anywhere
                    // by this method.
                    case 256:
                    {
                        System.Random random = new System.Random();
                        return random.NextDouble();
                    }
                    case 257: return ᜎ(functionNode, context);
                    case 258: return ᝋ(functionNode, context);
                    case 259: return ᝊ(functionNode, context);
                    case 260: return ᜎ(functionNode, context);
                    case 261: return ᝉ(functionNode, context);
                    // ᜂ's bool overload takes false here at 262 and true at 263.
                    case 262: return ᜂ(functionNode, context, false);
                    case 263: return ᜂ(functionNode, context, true);
                    case 264: return mqb(functionNode, context);
                    // ᜆ takes false at 265 and true at 266, and the flagless form is reached at
                    // 282.
                    case 265: return ᜆ(functionNode, context, false);
                    case 266: return ᜆ(functionNode, context, true);
                    case 267: return ᜎ(functionNode, context);
                    // ᜃ's int form is reached with 0, -1 and 1 at 268, 269 and 270. Its bool form
                    // is reached with false and true at 272 and 273, and its two-argument form at
                    // 189.
                    case 268: return ᜃ(functionNode, context, 0);
                    case 269: return ᜃ(functionNode, context, -1);
                    case 270: return ᜃ(functionNode, context, 1);
                    case 271: return ᝍ(functionNode, context);
                    case 272: return ᜃ(functionNode, context, false);
                    case 273: return ᜃ(functionNode, context, true);
                    case 274: return ឞ(functionNode, context);
                    case 275: return ᜂ(functionNode, context);
                    case 276: return mro(functionNode, context);
                    case 277: return mrr(functionNode, context);
                    case 278: return ᜀ(functionNode, context, true, true, true, false);
                    case 279: return ហ(functionNode, context);
                    case 280: return ᜅ(functionNode, context, 2);
                    case 281: return ᜀ(functionNode, context, true);
                    case 282: return ᜆ(functionNode, context);
                    case 283: return ᜎ(functionNode, context);
                    case 284: return ᜎ(functionNode, context);
                    case 285: return mrc(functionNode, context);
                    // Index 286 is the first use of the false,false,true,false pattern; indexes
                    // 288, 328 and 330 repeat it exactly.
                    case 286: return ᜀ(functionNode, context, false, false, true, false);
                    case 287: return mrd(functionNode, context);
                    case 288: return ᜀ(functionNode, context, false, false, true, false);
                    case 289: return ᜅ(functionNode, context, 2);
                    case 290: return mru(functionNode, context);
                    case 291: return mrt(functionNode, context);
                    case 292: return mre(functionNode, context);
                    case 293: return mrf(functionNode, context);
                    case 294:
                    case 295: return mrg(functionNode, context);
                    case 296: return mqy(functionNode, context);
                    case 297: return ᜀ(functionNode, context, true, true, true, false);
                    // Indexes 298, 299 and 300 fall through to ᜅ with 2, the same call made
                    // separately at 70, 161, 280 and 289.
                    case 298:
                    case 299:
                    case 300: return ᜅ(functionNode, context, 2);
                    case 301: return ស(functionNode, context);
                    case 302: return ᜏ(functionNode, context);
                    case 303:
                    case 304:
                    case 305: return ᜎ(functionNode, context);
                    case 306: return ᜍ(functionNode, context);
                    case 307: return ᜌ(functionNode, context);
                    case 308: return mpu(functionNode, context);
                    case 309: return ថ(functionNode, context);
                    case 310: return ភ(functionNode, context);
                    case 311: return mqn(functionNode, context);
                    case 312: return mpv(functionNode, context);
                    case 313: return ᝁ(functionNode, context);
                    case 314: return ផ(functionNode, context);
                    case 315: return ᜅ(functionNode, context, 1);
                    case 316: return ᝀ(functionNode, context);
                    // Index 317 returns a boxed true directly.
                    case 317: return true;
                    case 318: return ព(functionNode, context);
                    case 319: return ᝃ(functionNode, context);
                    // DateTime.Today is the current local date with the time set to 00:00. Like
                    // index 219, it changes between evaluations across midnight.
                    case 320: return System.DateTime.Today;
                    case 321: return mqj(functionNode, context);
                    // Indexes 322 to 324 pass the ints 3, 4 and 5 to ᜄ, continuing the int series
                    // started at 87 with 0.
                    case 322: return ᜄ(functionNode, context, 3);
                    case 323: return ᜄ(functionNode, context, 4);
                    case 324: return ᜄ(functionNode, context, 5);
                    case 325: return ᜉ(functionNode, context, true);
                    case 326: return ប(functionNode, context);
                    case 327: return ᜀ(functionNode, context, true, true, true, false);
                    case 328: return ᜀ(functionNode, context, false, false, true, false);
                    case 329: return ᜀ(functionNode, context, true, true, true, false);
                    case 330: return ᜀ(functionNode, context, false, false, true, false);
                    case 331: return mrv(functionNode, context);
                    case 332: return afx.ᜀ(this, functionNode, context);
                    case 333: return ឌ(functionNode, context);
                    case 334: return ឈ(functionNode, context);
                    // The string literal is produced by RecordTableEnumerator.b at each
                    // evaluation, not stored in the table.
                    case 335: return ᜀ(functionNode, context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                    case 336:
                    case 337: return ត(functionNode, context);
                    case 338:
                    case 339: return ណ(functionNode, context);
                    case 340: return ᜄ(functionNode, context, 2);
                    case 341:
                    case 342:
                    case 343: return ᜎ(functionNode, context);
                    case 344:
                    case 345: return ឍ(functionNode, context);
                    case 346: return ᜎ(functionNode, context);
                    // 347 is the last case, matching the last entry added to the table.
                    case 347: return ᜅ(functionNode, context, 1);
                }
            }
        }

        // This is reached when the name is null, is not in the table, or its case does not return.
        // With no mpm set there is no further way to evaluate the node, so the shared value bfg.ᜃ
        // is returned and no arguments are collected.
        if (mpm == null)
        {
            return bfg.ᜃ;
        }

        // values and argumentNodes are created empty and handed to the five-argument ᜀ below
        // before mpm reads them. A new pair is made per evaluation, so nothing carries over
        // between calls.
        System.Collections.ArrayList values = new System.Collections.ArrayList();
        System.Collections.ArrayList customData = new System.Collections.ArrayList();
        // customData positions are 0 mpo, 1 the result of context.kch().ous(), 2 context, 3
        // argumentNodes and 4 argumentInfo. Reordering these Add calls shifts what is found at
        // each position.
        customData.Add(mpo);
        // context is dereferenced here, on every path that reaches the mpm call.
        customData.Add(context.kch().ous());
        customData.Add(context);
        System.Collections.ArrayList argumentNodes = new System.Collections.ArrayList();
        aaq argumentInfo = new aaq();
        // This call runs before argumentNodes is added to customData. Because an ArrayList stores
        // a reference to another ArrayList, whatever this call puts into argumentNodes is visible
        // through customData as well.
        ᜀ(functionNode, context, values, argumentNodes, argumentInfo);
        customData.Add(argumentNodes);
        customData.Add(argumentInfo);
        // The name is read from the node again rather than reused from functionName. On this path
        // it may be null, since a null name also ends up here. The values list and customData go
        // to mpm.ᜀ, whose result is normalised below.
        object result = mpm.ᜀ(functionNode.ᜀ(), values, customData);

        // A null result is passed through unchanged rather than converted to a bfg value.
        if (result == null)
        {
            return result;
        }
        if (result is string)
        {
            // isError is set by ahm.ᜁ through its out parameter. The initial false only gives the
            // variable a value before the call.
            bool isError = false;
            // The string is checked by ahm.ᜁ. Only when isError comes back true is the returned
            // bfg value used; otherwise the original string is kept.
            bfg error = ahm.ᜁ((string)result, out isError);
            if (isError)
            {
                return error;
            }
            return result;
        }
        // Only a boxed int matches here. Other integer types such as long or short are not matched
        // and fall through to the final return unchanged.
        if (result is int)
        {
            // The value is unboxed and widened to double, so an int 7 is returned as the double
            // 7.0.
            return (double)(int)result;
        }
        // The jagged check sits inside this branch because array covariance makes an object[][]
        // also pass the object[] test. Without the inner test, a jagged result would be wrapped a
        // second time.
        if (result is object[])
        {
            if (result is object[][])
            {
                return result;
            }
            // A flat array becomes the only item of a new one-element object[]. For example, {1,
            // 2, 3} comes back as an array whose single element is {1, 2, 3}. The outer array is
            // typed object[], not object[][].
            object[] rows = new object[1];
            rows[0] = result;
            return rows;
        }
        if (result is lr)
        {
            // The reference is taken apart into its sheet and the four bounds of its aqd area.
            // These are what the area overload of ᜀ needs.
            lr reference = (lr)result;
            aqd area = reference.ᜆ();
            lm sheet = reference.ᜇ();
            // The four fields nwb, ᜁ, ᜂ and ᜃ are copied into locals in exactly the order they are
            // passed in the call below, so the order of the arguments there must follow this
            // mapping.
            int firstRow = area.nwb;
            int firstColumn = area.ᜁ;
            int lastRow = area.ᜂ;
            int lastColumn = area.ᜃ;
            // A null context gives false without calling kdb. Otherwise kdb's result is forwarded
            // as the eighth argument.
            bool contextFlag = context != null ? context.kdb() : false;
            // The value returned by the area overload replaces the reference. The final true
            // argument is fixed on this path.
            return ᜀ(functionNode, sheet, context, firstRow, firstColumn, lastRow, lastColumn, contextFlag, true);
        }
        // Any other type, such as double, bool, DateTime or long, is returned exactly as mpm
        // produced it.
        return result;
    }
}
