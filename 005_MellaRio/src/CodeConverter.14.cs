internal partial class CodeConverter
{
    /// <summary>
    /// Maps a name string to an opaque System.Drawing.Color in two stages. First it looks the name
    /// up in a cached dictionary that yields an integer position from 0 to 139. Then a switch turns
    /// that position into fixed red, green and blue values. Every failure path gives black, with no
    /// exception: a null argument, a name that is not a key, or a position with no matching case.
    /// Callers therefore cannot tell a real black result from a miss.
    /// </summary>
    internal static System.Drawing.Color GetColorByName(string A_0)
    {
        // Copy of A_0, assigned inside the null test below. Every later step reads this local
        // rather than the parameter, so the value checked for null is the one used as the lookup
        // key.
        string name;
        // Receives the position found by TryGetValue. It is only read when TryGetValue returns
        // true, so the zero it holds after a failed lookup never reaches the switch.
        int index;

        // The null test has to come before the dictionary lookup.
        // Dictionary<string,int>.TryGetValue throws ArgumentNullException for a null key, so
        // without this early return a null name would throw instead of producing the black
        // fallback.
        if ((name = A_0) == null)
        {
            // The three-argument FromArgb sets alpha to 255, so this fallback is opaque black, not
            // a transparent or empty color. It matches the unknown-name fallback, the position 7
            // result and the fallback after the switch.
            return System.Drawing.Color.FromArgb(0, 0, 0);
        }

        // The name-to-position table is built on the first call that gets past the null check,
        // then kept in the static field LookupTables.bbgo. Later calls skip this block and go
        // straight to the lookup, so the 140 key computations run once, not on every call.
        if (LookupTables.bbgo == null)
        {
            // The initial capacity of 140 equals the number of Add calls below, positions 0
            // through 139. The dictionary is sized once and does not have to grow while it is
            // filled; any change to the entry count should change this number too.
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(140);
            // Each key is the string returned by RecordTableEnumerator.b for one spr7164 field
            // with the argument 13. The stored integer is the case label in the switch below. The
            // order of these Add calls therefore fixes which key gets which RGB value, and
            // reordering them without reordering the cases would swap colors.
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r36, 13), 0);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r37, 13), 1);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r38, 13), 2);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r39, 13), 3);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r40, 13), 4);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r41, 13), 5);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r42, 13), 6);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r43, 13), 7);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r44, 13), 8);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r45, 13), 9);
            // Dictionary.Add throws ArgumentException if a key is already present. If any two
            // computed keys were equal, the build would fail on the second one. The exception
            // would leave the method before the assignment to LookupTables.bbgo, so the field
            // would stay null and the next call would try the build again.
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r46, 13), 10);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r47, 13), 11);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r48, 13), 12);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r49, 13), 13);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r50, 13), 14);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r51, 13), 15);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r52, 13), 16);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r53, 13), 17);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r54, 13), 18);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r55, 13), 19);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r56, 13), 20);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r57, 13), 21);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r58, 13), 22);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r59, 13), 23);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r60, 13), 24);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r61, 13), 25);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r62, 13), 26);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r63, 13), 27);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r64, 13), 28);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r65, 13), 29);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r66, 13), 30);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r67, 13), 31);
            // The pattern is regular: field spr7164.rN is always stored with the value N minus 36.
            // For example, r68 gives 68 - 36 = 32 here, and case 32 below returns (255, 140, 0).
            // Keeping this offset when adding or moving entries keeps the keys and cases lined up.
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r68, 13), 32);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r69, 13), 33);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r70, 13), 34);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r71, 13), 35);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r72, 13), 36);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r73, 13), 37);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r74, 13), 38);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r75, 13), 39);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r76, 13), 40);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r77, 13), 41);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r78, 13), 42);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r79, 13), 43);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r80, 13), 44);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r81, 13), 45);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r82, 13), 46);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r83, 13), 47);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r84, 13), 48);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r85, 13), 49);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r86, 13), 50);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r87, 13), 51);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r88, 13), 52);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r89, 13), 53);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r90, 13), 54);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r91, 13), 55);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r92, 13), 56);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r93, 13), 57);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r94, 13), 58);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r95, 13), 59);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r96, 13), 60);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r97, 13), 61);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r98, 13), 62);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r99, 13), 63);
            // Another check of the offset rule: r100 maps to 100 - 36 = 64, and case 64 returns
            // (50, 205, 50). Each stored value appears exactly once across the Add calls, so
            // positions 0 to 139 are all used and none is repeated.
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r100, 13), 64);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r101, 13), 65);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r102, 13), 66);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r103, 13), 67);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r104, 13), 68);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r105, 13), 69);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r106, 13), 70);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r107, 13), 71);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r108, 13), 72);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r109, 13), 73);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r110, 13), 74);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r111, 13), 75);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r112, 13), 76);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r113, 13), 77);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r114, 13), 78);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r115, 13), 79);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r116, 13), 80);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r117, 13), 81);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r118, 13), 82);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r119, 13), 83);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r120, 13), 84);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r121, 13), 85);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r122, 13), 86);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r123, 13), 87);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r124, 13), 88);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r125, 13), 89);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r126, 13), 90);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r127, 13), 91);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r128, 13), 92);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r129, 13), 93);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r130, 13), 94);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r131, 13), 95);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r132, 13), 96);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r133, 13), 97);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r134, 13), 98);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r135, 13), 99);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r136, 13), 100);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r137, 13), 101);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r138, 13), 102);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r139, 13), 103);
            // r140 maps to 104, and case 104 returns (175, 238, 238). An entry added with a value
            // that has no case label would still be found by TryGetValue. The switch would then
            // fall through to the final black return, not fail.
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r140, 13), 104);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r141, 13), 105);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r142, 13), 106);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r143, 13), 107);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r144, 13), 108);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r145, 13), 109);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r146, 13), 110);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r147, 13), 111);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r148, 13), 112);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r149, 13), 113);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r150, 13), 114);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r151, 13), 115);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r152, 13), 116);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r153, 13), 117);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r154, 13), 118);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r155, 13), 119);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r156, 13), 120);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r157, 13), 121);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r158, 13), 122);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r159, 13), 123);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r160, 13), 124);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r161, 13), 125);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r162, 13), 126);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r163, 13), 127);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r164, 13), 128);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r165, 13), 129);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r166, 13), 130);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r167, 13), 131);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r168, 13), 132);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r169, 13), 133);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r170, 13), 134);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r171, 13), 135);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r172, 13), 136);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r173, 13), 137);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r174, 13), 138);
            // This last entry, r175 mapping to 139, completes the 140 entries (r36 through r175 is
            // 175 - 36 + 1 = 140 fields). It also matches the highest case label in the switch.
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr7164.r175, 13), 139);
            // The field is assigned only after every Add has succeeded, so in a single-threaded
            // run it is either null or refers to the complete table. From here on every call
            // reuses this dictionary instance.
            LookupTables.bbgo = dictionary;
        }

        // The dictionary was created without a comparer, so it uses the default string equality:
        // ordinal and case-sensitive. A name that differs from a key only in letter case, or has
        // extra spaces, is not found and falls to the black return below. Callers that need looser
        // matching must normalize the name before calling.
        if (!LookupTables.bbgo.TryGetValue(name, out index))
        {
            // Unknown names return opaque black, just like a null argument. An empty string is
            // handled the same way as any other name: it gets a color only if it happens to equal
            // one of the computed keys.
            return System.Drawing.Color.FromArgb(0, 0, 0);
        }

        // Turns the position into RGB values; FromArgb(r, g, b) takes red, then green, then blue.
        // Each case returns at once, so no case falls through. Every constant is between 0 and
        // 255, inside the range FromArgb accepts, so none of these returns can throw.
        switch (index)
        {
            case 0:
                // Worked trace: a name stored with value 0 (field r36) passes the null test.
                // TryGetValue sets index to 0, and this case returns red 240, green 248, blue 255
                // with alpha 255.
                return System.Drawing.Color.FromArgb(240, 248, 255);
            case 1:
                return System.Drawing.Color.FromArgb(250, 235, 215);
            case 2:
                return System.Drawing.Color.FromArgb(0, 255, 255);
            case 3:
                return System.Drawing.Color.FromArgb(127, 255, 212);
            case 4:
                return System.Drawing.Color.FromArgb(240, 255, 255);
            case 5:
                return System.Drawing.Color.FromArgb(245, 245, 220);
            case 6:
                return System.Drawing.Color.FromArgb(255, 228, 196);
            case 7:
                // Position 7 produces (0, 0, 0), the same value as every fallback path. Comparing
                // the result with black cannot tell whether the name matched this entry or was
                // rejected.
                return System.Drawing.Color.FromArgb(0, 0, 0);
            case 8:
                return System.Drawing.Color.FromArgb(255, 235, 205);
            case 9:
                // Example of the channel order: (0, 0, 255) has only the blue channel set. A name
                // stored with value 9 (field r45) therefore gives pure opaque blue.
                return System.Drawing.Color.FromArgb(0, 0, 255);
            case 10:
                return System.Drawing.Color.FromArgb(138, 43, 226);
            case 11:
                return System.Drawing.Color.FromArgb(165, 42, 42);
            case 12:
                return System.Drawing.Color.FromArgb(222, 184, 135);
            case 13:
                return System.Drawing.Color.FromArgb(95, 158, 160);
            case 14:
                return System.Drawing.Color.FromArgb(127, 255, 0);
            case 15:
                return System.Drawing.Color.FromArgb(210, 105, 30);
            case 16:
                return System.Drawing.Color.FromArgb(255, 127, 80);
            case 17:
                return System.Drawing.Color.FromArgb(100, 149, 237);
            case 18:
                return System.Drawing.Color.FromArgb(255, 248, 220);
            case 19:
                return System.Drawing.Color.FromArgb(220, 20, 60);
            case 20:
                // Position 20 returns (0, 255, 255), the same RGB as position 2. Two different
                // keys give equal Color values, so code that maps colors back to names cannot undo
                // this mapping one-to-one.
                return System.Drawing.Color.FromArgb(0, 255, 255);
            case 21:
                return System.Drawing.Color.FromArgb(255, 20, 147);
            case 22:
                return System.Drawing.Color.FromArgb(0, 191, 255);
            case 23:
                return System.Drawing.Color.FromArgb(105, 105, 105);
            case 24:
                // (0, 0, 139) is blue only at about 55 percent of full strength (139 of 255). Red
                // and green are both zero.
                return System.Drawing.Color.FromArgb(0, 0, 139);
            case 25:
                return System.Drawing.Color.FromArgb(0, 139, 139);
            case 26:
                return System.Drawing.Color.FromArgb(184, 134, 11);
            case 27:
                return System.Drawing.Color.FromArgb(169, 169, 169);
            case 28:
                return System.Drawing.Color.FromArgb(0, 100, 0);
            case 29:
                return System.Drawing.Color.FromArgb(189, 183, 107);
            case 30:
                return System.Drawing.Color.FromArgb(139, 0, 139);
            case 31:
                return System.Drawing.Color.FromArgb(85, 107, 47);
            case 32:
                return System.Drawing.Color.FromArgb(255, 140, 0);
            case 33:
                return System.Drawing.Color.FromArgb(153, 50, 204);
            case 34:
                return System.Drawing.Color.FromArgb(139, 0, 0);
            case 35:
                return System.Drawing.Color.FromArgb(233, 150, 122);
            case 36:
                return System.Drawing.Color.FromArgb(143, 188, 139);
            case 37:
                return System.Drawing.Color.FromArgb(72, 61, 139);
            case 38:
                return System.Drawing.Color.FromArgb(47, 79, 79);
            case 39:
                return System.Drawing.Color.FromArgb(0, 206, 209);
            case 40:
                return System.Drawing.Color.FromArgb(148, 0, 211);
            case 41:
                return System.Drawing.Color.FromArgb(30, 144, 255);
            case 42:
                return System.Drawing.Color.FromArgb(178, 34, 34);
            case 43:
                return System.Drawing.Color.FromArgb(255, 250, 240);
            case 44:
                return System.Drawing.Color.FromArgb(34, 139, 34);
            case 45:
                // Position 45 returns (255, 0, 255), the same as position 79 below. This is a
                // second pair of keys that share one result.
                return System.Drawing.Color.FromArgb(255, 0, 255);
            case 46:
                return System.Drawing.Color.FromArgb(220, 220, 220);
            case 47:
                return System.Drawing.Color.FromArgb(248, 248, 255);
            case 48:
                return System.Drawing.Color.FromArgb(255, 215, 0);
            case 49:
                return System.Drawing.Color.FromArgb(218, 165, 32);
            case 50:
                // (128, 128, 128) has equal channels, so it is a neutral grey. Other grey results
                // also have three equal channels, such as positions 23, 27, 46, 70, 122 and 137.
                return System.Drawing.Color.FromArgb(128, 128, 128);
            case 51:
                return System.Drawing.Color.FromArgb(0, 128, 0);
            case 52:
                return System.Drawing.Color.FromArgb(173, 255, 47);
            case 53:
                return System.Drawing.Color.FromArgb(240, 255, 240);
            case 54:
                return System.Drawing.Color.FromArgb(255, 105, 180);
            case 55:
                return System.Drawing.Color.FromArgb(205, 92, 92);
            case 56:
                return System.Drawing.Color.FromArgb(75, 0, 130);
            case 57:
                return System.Drawing.Color.FromArgb(255, 255, 240);
            case 58:
                return System.Drawing.Color.FromArgb(240, 230, 140);
            case 59:
                return System.Drawing.Color.FromArgb(230, 230, 250);
            case 60:
                return System.Drawing.Color.FromArgb(255, 240, 245);
            case 61:
                return System.Drawing.Color.FromArgb(124, 252, 0);
            case 62:
                return System.Drawing.Color.FromArgb(255, 250, 205);
            case 63:
                return System.Drawing.Color.FromArgb(0, 255, 0);
            case 64:
                return System.Drawing.Color.FromArgb(50, 205, 50);
            case 65:
                return System.Drawing.Color.FromArgb(250, 240, 230);
            case 66:
                return System.Drawing.Color.FromArgb(173, 216, 230);
            case 67:
                return System.Drawing.Color.FromArgb(240, 128, 128);
            case 68:
                return System.Drawing.Color.FromArgb(224, 255, 255);
            case 69:
                return System.Drawing.Color.FromArgb(250, 250, 120);
            case 70:
                return System.Drawing.Color.FromArgb(211, 211, 211);
            case 71:
                return System.Drawing.Color.FromArgb(144, 238, 144);
            case 72:
                return System.Drawing.Color.FromArgb(255, 182, 193);
            case 73:
                return System.Drawing.Color.FromArgb(255, 160, 122);
            case 74:
                return System.Drawing.Color.FromArgb(32, 178, 170);
            case 75:
                return System.Drawing.Color.FromArgb(135, 206, 250);
            case 76:
                return System.Drawing.Color.FromArgb(119, 136, 153);
            case 77:
                return System.Drawing.Color.FromArgb(176, 196, 222);
            case 78:
                return System.Drawing.Color.FromArgb(255, 255, 224);
            case 79:
                // Same RGB as position 45, so the keys stored as 45 and 79 both end up as (255, 0,
                // 255).
                return System.Drawing.Color.FromArgb(255, 0, 255);
            case 80:
                return System.Drawing.Color.FromArgb(128, 0, 0);
            case 81:
                return System.Drawing.Color.FromArgb(102, 205, 170);
            case 82:
                return System.Drawing.Color.FromArgb(0, 0, 205);
            case 83:
                return System.Drawing.Color.FromArgb(186, 85, 211);
            case 84:
                return System.Drawing.Color.FromArgb(147, 112, 219);
            case 85:
                return System.Drawing.Color.FromArgb(60, 179, 113);
            case 86:
                return System.Drawing.Color.FromArgb(123, 104, 238);
            case 87:
                return System.Drawing.Color.FromArgb(0, 250, 154);
            case 88:
                return System.Drawing.Color.FromArgb(72, 209, 204);
            case 89:
                return System.Drawing.Color.FromArgb(199, 21, 133);
            case 90:
                return System.Drawing.Color.FromArgb(25, 25, 112);
            case 91:
                return System.Drawing.Color.FromArgb(245, 255, 250);
            case 92:
                return System.Drawing.Color.FromArgb(255, 228, 225);
            case 93:
                return System.Drawing.Color.FromArgb(255, 228, 181);
            case 94:
                return System.Drawing.Color.FromArgb(255, 222, 173);
            case 95:
                return System.Drawing.Color.FromArgb(0, 0, 128);
            case 96:
                return System.Drawing.Color.FromArgb(253, 245, 230);
            case 97:
                return System.Drawing.Color.FromArgb(128, 128, 0);
            case 98:
                return System.Drawing.Color.FromArgb(107, 142, 35);
            case 99:
                return System.Drawing.Color.FromArgb(255, 165, 0);
            case 100:
                return System.Drawing.Color.FromArgb(255, 69, 0);
            case 101:
                return System.Drawing.Color.FromArgb(218, 112, 214);
            case 102:
                return System.Drawing.Color.FromArgb(238, 232, 170);
            case 103:
                return System.Drawing.Color.FromArgb(152, 251, 152);
            case 104:
                return System.Drawing.Color.FromArgb(175, 238, 238);
            case 105:
                return System.Drawing.Color.FromArgb(219, 112, 147);
            case 106:
                return System.Drawing.Color.FromArgb(255, 239, 213);
            case 107:
                return System.Drawing.Color.FromArgb(255, 218, 185);
            case 108:
                return System.Drawing.Color.FromArgb(205, 133, 63);
            case 109:
                return System.Drawing.Color.FromArgb(255, 192, 203);
            case 110:
                return System.Drawing.Color.FromArgb(221, 160, 221);
            case 111:
                return System.Drawing.Color.FromArgb(176, 224, 230);
            case 112:
                return System.Drawing.Color.FromArgb(128, 0, 128);
            case 113:
                // (255, 0, 0) sets only the red channel, one of the three cases that set a single
                // channel to 255 (with 9 for blue and 63 for green).
                return System.Drawing.Color.FromArgb(255, 0, 0);
            case 114:
                return System.Drawing.Color.FromArgb(188, 143, 143);
            case 115:
                return System.Drawing.Color.FromArgb(65, 105, 225);
            case 116:
                return System.Drawing.Color.FromArgb(139, 69, 19);
            case 117:
                return System.Drawing.Color.FromArgb(250, 128, 114);
            case 118:
                return System.Drawing.Color.FromArgb(244, 164, 96);
            case 119:
                return System.Drawing.Color.FromArgb(46, 139, 87);
            case 120:
                return System.Drawing.Color.FromArgb(255, 245, 238);
            case 121:
                return System.Drawing.Color.FromArgb(160, 82, 45);
            case 122:
                return System.Drawing.Color.FromArgb(192, 192, 192);
            case 123:
                return System.Drawing.Color.FromArgb(135, 206, 235);
            case 124:
                return System.Drawing.Color.FromArgb(106, 90, 205);
            case 125:
                return System.Drawing.Color.FromArgb(112, 128, 144);
            case 126:
                return System.Drawing.Color.FromArgb(255, 250, 250);
            case 127:
                return System.Drawing.Color.FromArgb(0, 255, 127);
            case 128:
                return System.Drawing.Color.FromArgb(70, 130, 180);
            case 129:
                return System.Drawing.Color.FromArgb(210, 180, 140);
            case 130:
                return System.Drawing.Color.FromArgb(0, 128, 128);
            case 131:
                return System.Drawing.Color.FromArgb(216, 191, 216);
            case 132:
                return System.Drawing.Color.FromArgb(255, 99, 71);
            case 133:
                return System.Drawing.Color.FromArgb(64, 224, 208);
            case 134:
                return System.Drawing.Color.FromArgb(238, 130, 238);
            case 135:
                return System.Drawing.Color.FromArgb(245, 222, 179);
            case 136:
                // (255, 255, 255) is every channel at maximum, the opposite extreme from the black
                // fallback. It comes from the key stored as 136 (field r172).
                return System.Drawing.Color.FromArgb(255, 255, 255);
            case 137:
                return System.Drawing.Color.FromArgb(245, 245, 245);
            case 138:
                return System.Drawing.Color.FromArgb(255, 255, 0);
            case 139:
                // The highest position in the table, paired with the final Add (field r175). A new
                // entry would need both a new Add with value 140 and a new case here, plus a
                // capacity change above.
                return System.Drawing.Color.FromArgb(154, 205, 50);
        }
        // C# requires a return after a switch on int that has no default label. With the current
        // table this line is only reached if a stored value has no case. That cannot happen now,
        // because the values 0 to 139 all have cases.
        return System.Drawing.Color.FromArgb(0, 0, 0);
    }
}
