/*
 * Evaluates one named function node of a formula. The node's name is looked up in a shared
 * name-to-index table, built on first use, and the index selects one of the class's evaluation
 * methods: sometimes with a fixed extra argument, sometimes a constant result with no handler at
 * all. A name that is null or not in the table goes to the external handler held in mrb. That
 * handler receives the name, a names list and a positional argument list made from mrd, context
 * data, and the values and state gathered by an overload of ᜀ. Its result is normalised before
 * returning: strings may become bfq values, boxed ints become doubles, flat object arrays are
 * wrapped one level deep, and lu results are expanded through another ᜀ overload using bounds read
 * from the lu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.License;

internal partial class sprᮤ
{
    /// <summary>
    /// Returns the node's evaluated value boxed as object. On the table path it returns whatever
    /// the chosen handler returns, unchanged. On the mrb path it reshapes the external result as
    /// described below. node must be non-null, because its name is read before anything else.
    /// </summary>
    private object ទ(wu node, abp context)
    {
        // This one value is handed to every key-producing call in the table below and to the call
        // in case 335, so all of those strings are produced with the same argument.
        int seed = 10;

        // The name is the only lookup key. Case 100 and the call to mrb.ᜀ read it again through
        // fresh node.ᜀ() calls rather than this local.
        string name = node.ᜀ();
        // Dictionary.TryGetValue throws ArgumentNullException on a null key, so this guard is
        // needed. A null name skips both the table build and the lookup and goes straight to the
        // external-handler path below.
        if (name != null)
        {
            // The table is built once and kept in a static field on sprὍ. After the first call on
            // any instance has built it, every later call on every instance reuses it and costs
            // only a hash lookup.
            if (sprὍ.ᡋ == null)
            {
                // The capacity of 348 equals the number of entries added next (indices 0 through
                // 347), so the dictionary never resizes while it is being filled.
                Dictionary<string, int> table = new Dictionary<string, int>(348);
                // Each key comes from RecordTableEnumerator.b and is paired with the next index in
                // sequence; the switch below tests only the index. Dictionary.Add throws
                // ArgumentException on a duplicate key, so the 348 produced keys must all differ.
                // If one clashes, construction stops at that entry, the shared field is never set,
                // and the next call starts the build over.
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 0);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 1);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 2);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 3);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 4);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 5);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 6);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 7);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 8);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 9);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 10);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 11);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 12);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 13);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 14);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 15);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 16);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 17);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 18);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 19);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 20);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 21);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 22);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 23);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 24);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 25);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 26);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 27);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 28);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 29);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 30);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 31);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 32);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 33);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 34);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 35);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 36);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 37);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 38);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 39);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 40);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 41);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 42);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 43);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 44);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 45);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 46);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 47);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 48);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 49);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 50);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 51);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 52);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 53);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 54);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 55);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 56);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 57);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 58);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 59);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 60);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 61);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 62);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 63);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 64);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 65);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 66);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 67);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 68);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 69);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 70);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 71);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 72);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 73);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 74);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 75);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 76);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 77);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 78);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 79);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 80);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 81);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 82);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 83);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 84);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 85);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 86);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 87);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 88);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 89);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 90);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 91);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 92);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 93);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 94);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 95);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 96);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 97);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 98);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 99);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 100);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 101);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 102);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 103);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 104);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 105);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 106);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 107);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 108);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 109);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 110);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 111);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 112);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 113);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 114);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 115);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 116);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 117);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 118);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 119);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 120);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 121);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 122);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 123);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 124);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 125);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 126);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 127);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 128);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 129);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 130);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 131);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 132);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 133);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 134);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 135);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 136);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 137);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 138);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 139);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 140);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 141);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 142);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 143);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 144);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 145);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 146);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 147);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 148);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 149);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 150);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 151);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 152);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 153);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 154);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 155);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 156);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 157);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 158);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 159);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 160);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 161);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 162);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 163);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 164);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 165);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 166);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 167);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 168);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 169);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 170);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 171);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 172);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 173);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 174);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 175);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 176);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 177);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 178);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 179);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 180);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 181);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 182);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 183);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 184);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 185);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 186);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 187);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 188);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 189);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 190);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 191);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 192);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 193);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 194);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 195);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 196);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 197);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 198);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 199);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 200);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 201);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 202);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 203);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 204);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 205);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 206);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 207);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 208);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 209);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 210);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 211);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 212);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 213);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 214);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 215);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 216);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 217);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 218);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 219);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 220);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 221);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 222);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 223);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 224);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 225);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 226);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 227);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 228);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 229);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 230);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 231);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 232);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 233);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 234);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 235);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 236);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 237);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 238);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 239);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 240);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 241);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 242);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 243);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 244);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 245);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 246);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 247);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 248);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 249);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 250);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 251);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 252);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 253);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 254);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 255);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 256);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 257);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 258);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 259);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 260);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 261);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 262);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 263);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 264);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 265);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 266);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 267);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 268);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 269);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 270);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 271);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 272);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 273);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 274);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 275);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 276);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 277);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 278);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 279);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 280);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 281);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 282);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 283);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 284);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 285);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 286);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 287);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 288);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 289);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 290);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 291);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 292);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 293);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 294);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 295);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 296);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 297);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 298);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 299);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 300);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 301);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 302);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 303);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 304);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 305);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 306);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 307);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 308);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 309);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 310);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 311);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 312);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 313);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 314);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 315);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 316);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 317);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 318);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 319);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 320);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 321);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 322);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 323);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 324);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 325);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 326);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 327);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 328);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 329);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 330);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 331);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 332);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 333);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 334);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 335);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 336);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 337);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 338);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 339);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 340);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 341);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 342);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 343);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 344);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 345);
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 346);
                // The final index, 347, must match the last case of the switch. To add a name, add
                // a key here with the next index, raise the capacity at the constructor to match,
                // and add a case with that same index.
                table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 347);
                // The table is stored in the shared field only after its last Add. The field
                // therefore never points at a table that is still being filled, and an exception
                // during filling leaves it null.
                sprὍ.ᡋ = table;
            }

            // index is set only when TryGetValue finds the name. Otherwise it stays unused and
            // control skips the whole switch.
            int index;
            // The dictionary uses the default string comparer, so a name matches only on exact,
            // case-sensitive ordinal equality with a key. A name that differs only in letter case
            // is not found and falls through to the external handler.
            if (sprὍ.ᡋ.TryGetValue(name, out index))
            {
                // The cases cover every index from 0 through 347, the full range the table holds,
                // and each one returns. A name found in the table therefore never reaches the code
                // after the switch. Where one method appears in several cases with different extra
                // arguments, that argument is the only thing separating those names.
                switch (index)
                {
                    // ᜁ is reached here with only node and context. Cases 156 and 157 use its
                    // overload that takes an extra 255.
                    case 0: return ᜁ(node, context);
                    case 1:
                    // Stacked labels such as 1 and 2 send two different names into the same
                    // handler with identical arguments. Nothing the handler receives tells it
                    // which of the two names matched.
                    case 2: return ᜐ(node, context);
                    // The two-argument ᜀ is one of several ᜀ overloads this switch uses. Others
                    // take a bool, an int, a string or four bools, and the argument list decides
                    // which overload runs.
                    case 3: return ᜀ(node, context);
                    case 4: return mtb(node, context);
                    case 5: return mtf(node, context);
                    // Index 6 calls ᜊ without a flag. Case 72 passes true and cases 73 through 83
                    // pass false to its flagged overload.
                    case 6: return ᜊ(node, context);
                    case 7:
                    // ᜎ is the most widely shared target in the switch. Indices 7, 8, 22 through
                    // 31 and many more below call it with just node and context, so nothing but
                    // the node itself distinguishes those names once inside it.
                    case 8: return ᜎ(node, context);
                    case 9: return ᝠ(node, context);
                    case 10: return mtg(node, context);
                    case 11: return ᜋ(node, context);
                    // ᜈ with no flag serves index 12, while cases 184 and 185 pass false and true
                    // to its flagged overload.
                    case 12: return ᜈ(node, context);
                    // ᜇ follows the same pattern as ᜈ: no flag for index 13, false for 182, true
                    // for 183.
                    case 13: return ᜇ(node, context);
                    // ᜉ with no flag serves index 14. Case 194 passes false and case 325 passes
                    // true.
                    case 14: return ᜉ(node, context);
                    // Index 15 uses the four-flag overload of ᜀ with every flag false. Elsewhere
                    // that overload receives (true, true, true, false) at cases 92, 133, 179, 213,
                    // 278, 297, 327 and 329, and (false, false, true, false) at 286, 288, 328 and
                    // 330. The flag tuple alone separates those three groups.
                    case 15: return ᜀ(node, context, false, false, false, false);
                    case 16:
                    case 17: return mtc(node, context);
                    case 18:
                    // msv is reached from indices 18, 19, 59 and 293, all with only node and
                    // context.
                    case 19: return msv(node, context);
                    case 20:
                    case 21: return msy(node, context);
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31: return ᜎ(node, context);
                    case 32: return ក(node, context);
                    case 33: return mri(node, context);
                    case 34: return គ(node, context);
                    case 35: return ᜢ(node, context);
                    case 36: return ᜟ(node, context);
                    case 37: return ᜡ(node, context);
                    case 38: return mrl(node, context);
                    case 39: return mrm(node, context);
                    // ᜂ takes 2 here and at 207, 1 at 199 and 205, false and true at 262 and 263,
                    // and no extra argument at 275.
                    case 40: return ᜂ(node, context, 2);
                    case 41: return ᜠ(node, context);
                    case 42: return ᝄ(node, context);
                    case 43: return ᝅ(node, context);
                    case 44:
                    // Indices 44 and 45 share ᜤ, and 46 and 47 share ᜥ, each pair with identical
                    // arguments.
                    case 45: return ᜤ(node, context);
                    case 46:
                    case 47: return ᜥ(node, context);
                    case 48: return ᜎ(node, context);
                    case 49: return mtn(node, context);
                    case 50: return ᜦ(node, context);
                    case 51: return ᜎ(node, context);
                    case 52: return ᜑ(node, context);
                    case 53: return msl(node, context);
                    case 54: return mtd(node, context);
                    case 55: return mti(node, context);
                    case 56: return ᜩ(node, context);
                    case 57: return ᜨ(node, context);
                    case 58: return ᜧ(node, context);
                    case 59: return msv(node, context);
                    case 60:
                    case 61: return msx(node, context);
                    case 62:
                    case 63:
                    case 64:
                    case 65:
                    case 66:
                    case 67:
                    case 68:
                    case 69: return ᜎ(node, context);
                    // ᜅ is called with 2 here and at 161, 280, 289 and 298–300. It gets 1 at 206,
                    // 238, 315 and 347, false and true at 201 and 202, and nothing extra at 107.
                    case 70: return ᜅ(node, context, 2);
                    case 71: return ᜎ(node, context);
                    // Index 72 is the only one passing true to this ᜊ overload. The eleven indices
                    // 73 through 83 all pass false.
                    case 72: return ᜊ(node, context, true);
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
                    case 83: return ᜊ(node, context, false);
                    case 84: return msb(node, context);
                    case 85: return msd(node, context);
                    case 86: return mse(node, context);
                    // ᜄ takes 0 here, 1 at 210, 2 at 340, and 3, 4 and 5 at 322, 323 and 324.
                    // Cases 115 and 116 pass false and true, and case 187 calls it with no extra
                    // argument.
                    case 87: return ᜄ(node, context, 0);
                    case 88: return msf(node, context);
                    case 89: return mtm(node, context);
                    case 90:
                    case 91: return ᜎ(node, context);
                    case 92: return ᜀ(node, context, true, true, true, false);
                    case 93: return វ(node, context);
                    case 94: return ᜎ(node, context);
                    case 95:
                    case 96: return msg(node, context);
                    case 97:
                    case 98: return ᜎ(node, context);
                    case 99: return ᜎ(node, context);
                    // Index 100 passes the node's own name as a third argument, read by a second
                    // node.ᜀ() call on the same node, so it equals the name that matched this
                    // index.
                    case 100: return ᜀ(node, context, node.ᜀ());
                    case 101: return ᜎ(node, context);
                    case 102: return ឤ(node, context);
                    case 103:
                    case 104: return ᜎ(node, context);
                    case 105: return mry(node, context);
                    case 106: return ឣ(node, context);
                    case 107: return ᜅ(node, context);
                    case 108: return ខ(node, context);
                    case 109: return ᜎ(node, context);
                    case 110: return ᜎ(node, context);
                    case 111: return ᜎ(node, context);
                    // Index 112 returns a boxed false directly. No handler runs, so nothing in the
                    // node beyond its name is examined.
                    case 112: return (object)false;
                    case 113: return mrn(node, context);
                    case 114: return msp(node, context);
                    case 115: return ᜄ(node, context, false);
                    case 116: return ᜄ(node, context, true);
                    case 117: return mro(node, context);
                    case 118:
                    case 119: return ᜎ(node, context);
                    case 120: return ជ(node, context);
                    case 121: return ឆ(node, context);
                    case 122: return msr(node, context);
                    case 123: return ច(node, context);
                    case 124: return ឝ(node, context);
                    case 125: return ង(node, context);
                    case 126: return ឃ(node, context);
                    // msk is reached from indices 127, 128, 181 and 211, each with only node and
                    // context.
                    case 127: return msk(node, context);
                    case 128: return msk(node, context);
                    case 129: return ន(node, context);
                    case 130: return msq(node, context);
                    case 131: return ᜎ(node, context);
                    case 132: return msm(node, context);
                    case 133: return ᜀ(node, context, true, true, true, false);
                    case 134:
                    case 135:
                    // This one-int ᜀ overload gets 1 for indices 134–136, 141–145 and 147–154, and
                    // 2 for indices 146 and 155. For those names the integer is the only
                    // difference.
                    case 136: return ᜀ(node, context, 1);
                    // Indices 137 and 332 go to static methods on wq and afs instead of an
                    // instance method. Those calls pass this along with node and context.
                    case 137: return wq.ᜀ(this, node, context);
                    case 138: return mrx(node, context);
                    case 139: return ᜎ(node, context);
                    case 140: return ᝫ(node, context);
                    case 141:
                    case 142:
                    case 143:
                    case 144:
                    case 145: return ᜀ(node, context, 1);
                    case 146: return ᜀ(node, context, 2);
                    case 147:
                    case 148:
                    case 149:
                    case 150:
                    case 151:
                    case 152:
                    case 153:
                    case 154: return ᜀ(node, context, 1);
                    case 155: return ᜀ(node, context, 2);
                    case 156:
                    // Indices 156 and 157 both use ᜁ with the fixed value 255, unlike index 0,
                    // which uses the two-argument ᜁ.
                    case 157: return ᜁ(node, context, 255);
                    case 158: return ᝪ(node, context);
                    case 159: return ᝩ(node, context);
                    case 160: return ᝨ(node, context);
                    case 161: return ᜅ(node, context, 2);
                    case 162: return ᜎ(node, context);
                    case 163: return ᝧ(node, context);
                    case 164: return ᝦ(node, context);
                    case 165: return ᝣ(node, context);
                    case 166:
                    // mry serves indices 105, 166, 167, 172, 175, 178, 214 and 321, the largest
                    // group of names routed to one method other than ᜎ.
                    case 167: return mry(node, context);
                    case 168: return ᝥ(node, context);
                    case 169:
                    case 170: return ᝤ(node, context);
                    case 171: return ᝢ(node, context);
                    case 172: return mry(node, context);
                    case 173: return ᝡ(node, context);
                    case 174: return msa(node, context);
                    case 175: return mry(node, context);
                    case 176: return ᜎ(node, context);
                    case 177: return mrz(node, context);
                    case 178: return mry(node, context);
                    case 179: return ᜀ(node, context, true, true, true, false);
                    case 180: return ᜀ(node, context, false);
                    case 181: return msk(node, context);
                    case 182: return ᜇ(node, context, false);
                    case 183: return ᜇ(node, context, true);
                    case 184: return ᜈ(node, context, false);
                    case 185: return ᜈ(node, context, true);
                    case 186: return ᝂ(node, context);
                    case 187: return ᜄ(node, context);
                    case 188: return ᜎ(node, context);
                    case 189: return ᜃ(node, context);
                    case 190: return ᝈ(node, context);
                    case 191:
                    case 192: return ᜎ(node, context);
                    case 193: return ᝬ(node, context);
                    case 194: return ᜉ(node, context, false);
                    case 195: return ᝮ(node, context);
                    case 196: return mrt(node, context);
                    case 197: return mrv(node, context);
                    case 198: return msj(node, context);
                    case 199: return ᜂ(node, context, 1);
                    case 200: return ᜎ(node, context);
                    case 201: return ᜅ(node, context, false);
                    case 202: return ᜅ(node, context, true);
                    case 203: return mru(node, context);
                    case 204: return mrw(node, context);
                    case 205: return ᜂ(node, context, 1);
                    case 206: return ᜅ(node, context, 1);
                    case 207: return ᜂ(node, context, 2);
                    case 208: return ᝰ(node, context);
                    case 209: return ᝆ(node, context);
                    case 210: return ᜄ(node, context, 1);
                    case 211: return msk(node, context);
                    case 212: return ᝯ(node, context);
                    case 213: return ᜀ(node, context, true, true, true, false);
                    case 214: return mry(node, context);
                    // Index 215 returns the static bfq.ᜂ value without evaluating anything.
                    // Compare bfq.ᜃ, which is returned below when mrb is null.
                    case 215: return (object)bfq.ᜂ;
                    case 216: return ᜎ(node, context);
                    case 217: return ញ(node, context);
                    case 218: return msz(node, context);
                    // DateTime.Now includes the current time of day, so the value differs on every
                    // evaluation. Case 320 instead returns DateTime.Today, whose time part is
                    // midnight.
                    case 219: return (object)DateTime.Now;
                    case 220: return ᜎ(node, context);
                    case 221: return mta(node, context);
                    case 222: return ᜮ(node, context);
                    case 223: return ᜰ(node, context);
                    case 224: return ᜯ(node, context);
                    case 225: return ᜪ(node, context);
                    case 226: return ᜭ(node, context);
                    case 227:
                    case 228:
                    case 229:
                    case 230: return ᜎ(node, context);
                    case 231:
                    case 232:
                    case 233:
                    case 234: return ᜎ(node, context);
                    case 235: return mrr(node, context);
                    case 236: return mrs(node, context);
                    case 237: return ᝑ(node, context);
                    case 238: return ᜅ(node, context, 1);
                    case 239: return ᝐ(node, context);
                    case 240: return ᜎ(node, context);
                    // Index 241 returns a fixed boxed double equal to Math.PI, without reading
                    // node or context.
                    case 241: return (object)3.141592653589793;
                    case 242: return ᜱ(node, context);
                    case 243: return ឡ(node, context);
                    case 244:
                    case 245:
                    case 246: return ᜎ(node, context);
                    case 247: return ᝇ(node, context);
                    case 248: return ᝎ(node, context);
                    case 249: return mrp(node, context);
                    case 250: return ᜫ(node, context);
                    case 251: return ᝏ(node, context);
                    case 252: return ᜬ(node, context);
                    case 253: return ᜎ(node, context);
                    case 254: return ᝌ(node, context);
                    case 255: return ᜎ(node, context);
                    case 256:
                        // A new Random is created for each evaluation, so no generator state
                        // carries over between calls. NextDouble gives a value at least 0.0 and
                        // less than 1.0.
                        Random random = new Random();
                        return (object)random.NextDouble();
                    case 257: return ᜎ(node, context);
                    case 258: return ᝋ(node, context);
                    case 259: return ᝊ(node, context);
                    case 260: return ᜎ(node, context);
                    case 261: return ᝉ(node, context);
                    case 262: return ᜂ(node, context, false);
                    case 263: return ᜂ(node, context, true);
                    case 264: return mrq(node, context);
                    // ᜆ takes false at 265 and true at 266, and is called with no extra argument
                    // at 282.
                    case 265: return ᜆ(node, context, false);
                    case 266: return ᜆ(node, context, true);
                    case 267: return ᜎ(node, context);
                    // ᜃ receives 0, -1 and 1 at indices 268, 269 and 270, and false and true at
                    // 272 and 273. Case 189 calls it with no extra argument.
                    case 268: return ᜃ(node, context, 0);
                    case 269: return ᜃ(node, context, -1);
                    case 270: return ᜃ(node, context, 1);
                    case 271: return ᝍ(node, context);
                    case 272: return ᜃ(node, context, false);
                    case 273: return ᜃ(node, context, true);
                    case 274: return ឞ(node, context);
                    case 275: return ᜂ(node, context);
                    case 276: return mte(node, context);
                    case 277: return mth(node, context);
                    case 278: return ᜀ(node, context, true, true, true, false);
                    case 279: return ហ(node, context);
                    case 280: return ᜅ(node, context, 2);
                    case 281: return ᜀ(node, context, true);
                    case 282: return ᜆ(node, context);
                    case 283: return ᜎ(node, context);
                    case 284: return ᜎ(node, context);
                    case 285: return mss(node, context);
                    case 286: return ᜀ(node, context, false, false, true, false);
                    case 287: return mst(node, context);
                    case 288: return ᜀ(node, context, false, false, true, false);
                    case 289: return ᜅ(node, context, 2);
                    case 290: return mtk(node, context);
                    case 291: return mtj(node, context);
                    case 292: return msu(node, context);
                    case 293: return msv(node, context);
                    case 294:
                    case 295: return msw(node, context);
                    case 296: return msn(node, context);
                    case 297: return ᜀ(node, context, true, true, true, false);
                    case 298:
                    case 299:
                    case 300: return ᜅ(node, context, 2);
                    case 301: return ស(node, context);
                    case 302: return ᜏ(node, context);
                    case 303:
                    case 304:
                    case 305: return ᜎ(node, context);
                    case 306: return ᜍ(node, context);
                    case 307: return ᜌ(node, context);
                    case 308: return mrj(node, context);
                    case 309: return ថ(node, context);
                    case 310: return ភ(node, context);
                    case 311: return msc(node, context);
                    case 312: return mrk(node, context);
                    case 313: return ᝁ(node, context);
                    case 314: return ផ(node, context);
                    case 315: return ᜅ(node, context, 1);
                    case 316: return ᝀ(node, context);
                    // Index 317 returns a boxed true directly, mirroring index 112's false.
                    case 317: return (object)true;
                    case 318: return ព(node, context);
                    case 319: return ᝃ(node, context);
                    // DateTime.Today is today's date with a zero time part, read at evaluation
                    // time.
                    case 320: return (object)DateTime.Today;
                    case 321: return mry(node, context);
                    case 322: return ᜄ(node, context, 3);
                    case 323: return ᜄ(node, context, 4);
                    case 324: return ᜄ(node, context, 5);
                    case 325: return ᜉ(node, context, true);
                    case 326: return ប(node, context);
                    case 327: return ᜀ(node, context, true, true, true, false);
                    case 328: return ᜀ(node, context, false, false, true, false);
                    case 329: return ᜀ(node, context, true, true, true, false);
                    case 330: return ᜀ(node, context, false, false, true, false);
                    case 331: return mtl(node, context);
                    case 332: return afs.ᜀ(this, node, context);
                    case 333: return ឌ(node, context);
                    case 334: return ឈ(node, context);
                    // Index 335 passes a string produced by the same RecordTableEnumerator.b call,
                    // with the same seed, that built the table keys. Case 100 passes the node's
                    // name instead.
                    case 335: return ᜀ(node, context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
                    case 336:
                    case 337: return ត(node, context);
                    case 338:
                    case 339: return ណ(node, context);
                    case 340: return ᜄ(node, context, 2);
                    case 341:
                    case 342:
                    case 343: return ᜎ(node, context);
                    case 344:
                    case 345: return ឍ(node, context);
                    case 346: return ᜎ(node, context);
                    // The last case matches the highest index added to the table. A new name needs
                    // a case here with the same index it was given above.
                    case 347: return ᜅ(node, context, 1);
                }
            }
        }

        // This point is reached only when the name is null or not in the table. With no external
        // handler in mrb, the method returns bfq.ᜃ and builds none of the lists below.
        if (mrb == null)
        {
            return (object)bfq.ᜃ;
        }

        // names and values start empty. Together with state they are passed to the ᜀ overload
        // below, and only afterwards are values and state appended to arguments. ArrayList is a
        // reference type, so whatever that overload puts into them is what mrb.ᜀ receives.
        ArrayList names = new ArrayList();
        ArrayList arguments = new ArrayList();
        // arguments is positional. Slot 0 is mrd, slot 1 the result of owl() on the context's
        // kdx(), slot 2 the context, slot 3 values and slot 4 state. Anything reading it by index
        // depends on this order, so inserting or reordering an Add shifts every later slot.
        arguments.Add((object)mrd);
        // This path needs a non-null context, because kdx() is called on it here without a check.
        arguments.Add((object)context.kdx().owl());
        arguments.Add((object)context);
        ArrayList values = new ArrayList();
        // A fresh aap is created on every call, so no state object is shared between evaluations
        // of different nodes.
        aap state = new aap();
        // The overload receives the very list and state objects that are added to arguments next.
        // It has nothing to return for its gathered data to reach the external handler.
        ᜀ(node, context, names, values, state);
        arguments.Add((object)values);
        arguments.Add((object)state);
        // The name is fetched again for the external call. It is the same value that missed the
        // table, and a null name reaches this call unchanged.
        object result = mrb.ᜀ(node.ᜀ(), names, arguments);

        // A null result is passed back as null, not turned into a bfq value.
        if (result == null)
        {
            return result;
        }

        // A string result is offered to ahf.ᜁ first. If its out flag comes back false, the
        // original string is returned untouched; if true, the bfq value it produced replaces the
        // string. Text from the external handler is therefore changed only when ahf.ᜁ sets the
        // flag.
        if (result is string)
        {
            bool isError = false;
            bfq error = ahf.ᜁ((string)result, out isError);
            if (!isError)
            {
                return result;
            }
            return (object)error;
        }

        // A boxed int cannot be unboxed straight to double, so it is unboxed as int and then
        // widened. For example, a boxed 7 comes back as the double 7.0. Other numeric types such
        // as long or float are not converted here and leave at the non-lu check below.
        if (result is int)
        {
            return (object)(double)(int)result;
        }

        // Through array covariance, an object[][] also passes the object[] test. The inner check
        // separates jagged arrays, returned as they are, from flat arrays, which get wrapped.
        if (result is object[])
        {
            if (result is object[][])
            {
                return result;
            }
            // A flat array becomes the only element of a new one-element array. For example, {1,
            // 2, 3} becomes an array of length 1 whose single element is {1, 2, 3}. The new array
            // is typed object[], not object[][].
            object[] wrapped = new object[1];
            wrapped[0] = result;
            return wrapped;
        }

        // Any result that is not lu is returned exactly as the handler gave it, for example a
        // bool, a double or a DateTime.
        if (!(result is lu))
        {
            return result;
        }

        // The cast cannot fail here, because every non-lu result has already returned above.
        lu list = (lu)result;
        // ᜆ() yields an aqb whose fields nxq, ᜁ, ᜂ and ᜃ are copied, in that order, into the four
        // int locals passed below. Only these four fields are read; ᜇ() yields the lp passed as
        // the range argument.
        aqb bounds = list.ᜆ();
        lp range = list.ᜇ();
        int sheet = bounds.nxq;
        int firstRow = bounds.ᜁ;
        int firstColumn = bounds.ᜂ;
        int lastRow = bounds.ᜃ;
        // The flag is context.ker() when a context is present and false when context is null.
        bool flag = context != null ? context.ker() : false;
        // The trailing true is fixed on this path. node, range and context go first, then the four
        // values taken from the aqb and the flag, in the order the overload's parameters take
        // them.
        return ᜀ(node, range, context, sheet, firstRow, firstColumn, lastRow, flag, true);
    }
}
