/*
 * Resolves a formula function node to a handler and returns that handler's value. The node's
 * function name is looked up in a name-to-index dictionary held in FunctionTable.FunctionIndices.
 * That dictionary is built on the first call from 348 decoded names and reused while the field
 * stays set. A found index picks one evaluator method in a large switch; many indices share a
 * handler, or call the same handler with a different constant argument. A null or unknown name
 * goes to the custom-function hook, whose raw result is turned into the evaluator's value shapes:
 * an error value, a double, a nested array or a re-evaluated cell range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Returns whatever the chosen path produces. That can be a handler's result, a constant (bool,
    /// double, DateTime or ErrorValue), ErrorValue.Name when no hook is set, or the hook's result
    /// after normalization. Built-in names are tried first, so a custom function can only take over
    /// a name that the table does not contain or that fails the exact lookup.
    /// </summary>
    private object DispatchFunction(FormulaNode3 node, EvalContext context)
    {
        // The same key is passed to every Decode call in this method, both while filling the table
        // and again in case 335. Changing it changes every decoded name at once, and so which node
        // names reach which handler.
        int key = 10;
        // Holds the node's function name for the table lookup; the custom path later asks the node
        // for its name again rather than reusing this variable.
        string strVal;
        // Receives the position index stored next to the name in the table, which is the value the
        // switch branches on.
        int hashValue;

        // A null name skips the table and the switch completely, so such a node always goes to the
        // custom-function path below.
        if ((strVal = node.GetFunctionName()) != null)
        {
            // The table is built only while the shared field is null. Once it is assigned, later
            // calls skip straight to the lookup and never add to it again.
            if (FunctionTable.FunctionIndices == null)
            {
                // The capacity of 348 equals the number of entries added below (indices 0 through
                // 347), so the dictionary does not have to resize while it is filled.
                Dictionary<string, int> indices = new Dictionary<string, int>(348);
                // Each line binds one decoded name to the next consecutive index, starting at 0.
                // The switch sees only the index, so the order of these lines is the whole mapping
                // from names to handlers. Inserting or removing a line in the middle shifts every
                // later index by one, and the case labels below must then shift with it.
                indices.Add(RecordTableEnumerator.Decode("", key), 0);
                // Dictionary.Add throws ArgumentException when a key is already present and
                // ArgumentNullException for a null key. Every decoded name must therefore be
                // distinct and non-null, or the build stops at that line.
                indices.Add(RecordTableEnumerator.Decode("", key), 1);
                indices.Add(RecordTableEnumerator.Decode("", key), 2);
                indices.Add(RecordTableEnumerator.Decode("", key), 3);
                indices.Add(RecordTableEnumerator.Decode("", key), 4);
                indices.Add(RecordTableEnumerator.Decode("", key), 5);
                indices.Add(RecordTableEnumerator.Decode("", key), 6);
                indices.Add(RecordTableEnumerator.Decode("", key), 7);
                indices.Add(RecordTableEnumerator.Decode("", key), 8);
                indices.Add(RecordTableEnumerator.Decode("", key), 9);
                indices.Add(RecordTableEnumerator.Decode("", key), 10);
                indices.Add(RecordTableEnumerator.Decode("", key), 11);
                indices.Add(RecordTableEnumerator.Decode("", key), 12);
                indices.Add(RecordTableEnumerator.Decode("", key), 13);
                indices.Add(RecordTableEnumerator.Decode("", key), 14);
                indices.Add(RecordTableEnumerator.Decode("", key), 15);
                indices.Add(RecordTableEnumerator.Decode("", key), 16);
                indices.Add(RecordTableEnumerator.Decode("", key), 17);
                indices.Add(RecordTableEnumerator.Decode("", key), 18);
                indices.Add(RecordTableEnumerator.Decode("", key), 19);
                indices.Add(RecordTableEnumerator.Decode("", key), 20);
                indices.Add(RecordTableEnumerator.Decode("", key), 21);
                indices.Add(RecordTableEnumerator.Decode("", key), 22);
                indices.Add(RecordTableEnumerator.Decode("", key), 23);
                indices.Add(RecordTableEnumerator.Decode("", key), 24);
                indices.Add(RecordTableEnumerator.Decode("", key), 25);
                indices.Add(RecordTableEnumerator.Decode("", key), 26);
                indices.Add(RecordTableEnumerator.Decode("", key), 27);
                indices.Add(RecordTableEnumerator.Decode("", key), 28);
                indices.Add(RecordTableEnumerator.Decode("", key), 29);
                indices.Add(RecordTableEnumerator.Decode("", key), 30);
                indices.Add(RecordTableEnumerator.Decode("", key), 31);
                indices.Add(RecordTableEnumerator.Decode("", key), 32);
                indices.Add(RecordTableEnumerator.Decode("", key), 33);
                indices.Add(RecordTableEnumerator.Decode("", key), 34);
                indices.Add(RecordTableEnumerator.Decode("", key), 35);
                indices.Add(RecordTableEnumerator.Decode("", key), 36);
                indices.Add(RecordTableEnumerator.Decode("", key), 37);
                indices.Add(RecordTableEnumerator.Decode("", key), 38);
                indices.Add(RecordTableEnumerator.Decode("", key), 39);
                indices.Add(RecordTableEnumerator.Decode("", key), 40);
                indices.Add(RecordTableEnumerator.Decode("", key), 41);
                indices.Add(RecordTableEnumerator.Decode("", key), 42);
                indices.Add(RecordTableEnumerator.Decode("", key), 43);
                indices.Add(RecordTableEnumerator.Decode("", key), 44);
                indices.Add(RecordTableEnumerator.Decode("", key), 45);
                indices.Add(RecordTableEnumerator.Decode("", key), 46);
                indices.Add(RecordTableEnumerator.Decode("", key), 47);
                indices.Add(RecordTableEnumerator.Decode("", key), 48);
                indices.Add(RecordTableEnumerator.Decode("", key), 49);
                indices.Add(RecordTableEnumerator.Decode("", key), 50);
                indices.Add(RecordTableEnumerator.Decode("", key), 51);
                indices.Add(RecordTableEnumerator.Decode("", key), 52);
                indices.Add(RecordTableEnumerator.Decode("", key), 53);
                indices.Add(RecordTableEnumerator.Decode("", key), 54);
                indices.Add(RecordTableEnumerator.Decode("", key), 55);
                indices.Add(RecordTableEnumerator.Decode("", key), 56);
                indices.Add(RecordTableEnumerator.Decode("", key), 57);
                indices.Add(RecordTableEnumerator.Decode("", key), 58);
                indices.Add(RecordTableEnumerator.Decode("", key), 59);
                indices.Add(RecordTableEnumerator.Decode("", key), 60);
                indices.Add(RecordTableEnumerator.Decode("", key), 61);
                indices.Add(RecordTableEnumerator.Decode("", key), 62);
                indices.Add(RecordTableEnumerator.Decode("", key), 63);
                indices.Add(RecordTableEnumerator.Decode("", key), 64);
                indices.Add(RecordTableEnumerator.Decode("", key), 65);
                indices.Add(RecordTableEnumerator.Decode("", key), 66);
                indices.Add(RecordTableEnumerator.Decode("", key), 67);
                indices.Add(RecordTableEnumerator.Decode("", key), 68);
                indices.Add(RecordTableEnumerator.Decode("", key), 69);
                indices.Add(RecordTableEnumerator.Decode("", key), 70);
                indices.Add(RecordTableEnumerator.Decode("", key), 71);
                indices.Add(RecordTableEnumerator.Decode("", key), 72);
                indices.Add(RecordTableEnumerator.Decode("", key), 73);
                indices.Add(RecordTableEnumerator.Decode("", key), 74);
                indices.Add(RecordTableEnumerator.Decode("", key), 75);
                indices.Add(RecordTableEnumerator.Decode("", key), 76);
                indices.Add(RecordTableEnumerator.Decode("", key), 77);
                indices.Add(RecordTableEnumerator.Decode("", key), 78);
                indices.Add(RecordTableEnumerator.Decode("", key), 79);
                indices.Add(RecordTableEnumerator.Decode("", key), 80);
                indices.Add(RecordTableEnumerator.Decode("", key), 81);
                indices.Add(RecordTableEnumerator.Decode("", key), 82);
                indices.Add(RecordTableEnumerator.Decode("", key), 83);
                indices.Add(RecordTableEnumerator.Decode("", key), 84);
                indices.Add(RecordTableEnumerator.Decode("", key), 85);
                indices.Add(RecordTableEnumerator.Decode("", key), 86);
                indices.Add(RecordTableEnumerator.Decode("", key), 87);
                indices.Add(RecordTableEnumerator.Decode("", key), 88);
                indices.Add(RecordTableEnumerator.Decode("", key), 89);
                indices.Add(RecordTableEnumerator.Decode("", key), 90);
                indices.Add(RecordTableEnumerator.Decode("", key), 91);
                indices.Add(RecordTableEnumerator.Decode("", key), 92);
                indices.Add(RecordTableEnumerator.Decode("", key), 93);
                indices.Add(RecordTableEnumerator.Decode("", key), 94);
                indices.Add(RecordTableEnumerator.Decode("", key), 95);
                indices.Add(RecordTableEnumerator.Decode("", key), 96);
                indices.Add(RecordTableEnumerator.Decode("", key), 97);
                indices.Add(RecordTableEnumerator.Decode("", key), 98);
                indices.Add(RecordTableEnumerator.Decode("", key), 99);
                // The entries run in strict sequence with no gaps. Each index from 0 to 347 added
                // here has a matching case label in the switch below.
                indices.Add(RecordTableEnumerator.Decode("", key), 100);
                indices.Add(RecordTableEnumerator.Decode("", key), 101);
                indices.Add(RecordTableEnumerator.Decode("", key), 102);
                indices.Add(RecordTableEnumerator.Decode("", key), 103);
                indices.Add(RecordTableEnumerator.Decode("", key), 104);
                indices.Add(RecordTableEnumerator.Decode("", key), 105);
                indices.Add(RecordTableEnumerator.Decode("", key), 106);
                indices.Add(RecordTableEnumerator.Decode("", key), 107);
                indices.Add(RecordTableEnumerator.Decode("", key), 108);
                indices.Add(RecordTableEnumerator.Decode("", key), 109);
                indices.Add(RecordTableEnumerator.Decode("", key), 110);
                indices.Add(RecordTableEnumerator.Decode("", key), 111);
                indices.Add(RecordTableEnumerator.Decode("", key), 112);
                indices.Add(RecordTableEnumerator.Decode("", key), 113);
                indices.Add(RecordTableEnumerator.Decode("", key), 114);
                indices.Add(RecordTableEnumerator.Decode("", key), 115);
                indices.Add(RecordTableEnumerator.Decode("", key), 116);
                indices.Add(RecordTableEnumerator.Decode("", key), 117);
                indices.Add(RecordTableEnumerator.Decode("", key), 118);
                indices.Add(RecordTableEnumerator.Decode("", key), 119);
                indices.Add(RecordTableEnumerator.Decode("", key), 120);
                indices.Add(RecordTableEnumerator.Decode("", key), 121);
                indices.Add(RecordTableEnumerator.Decode("", key), 122);
                indices.Add(RecordTableEnumerator.Decode("", key), 123);
                indices.Add(RecordTableEnumerator.Decode("", key), 124);
                indices.Add(RecordTableEnumerator.Decode("", key), 125);
                indices.Add(RecordTableEnumerator.Decode("", key), 126);
                indices.Add(RecordTableEnumerator.Decode("", key), 127);
                indices.Add(RecordTableEnumerator.Decode("", key), 128);
                indices.Add(RecordTableEnumerator.Decode("", key), 129);
                indices.Add(RecordTableEnumerator.Decode("", key), 130);
                indices.Add(RecordTableEnumerator.Decode("", key), 131);
                indices.Add(RecordTableEnumerator.Decode("", key), 132);
                indices.Add(RecordTableEnumerator.Decode("", key), 133);
                indices.Add(RecordTableEnumerator.Decode("", key), 134);
                indices.Add(RecordTableEnumerator.Decode("", key), 135);
                indices.Add(RecordTableEnumerator.Decode("", key), 136);
                indices.Add(RecordTableEnumerator.Decode("", key), 137);
                indices.Add(RecordTableEnumerator.Decode("", key), 138);
                indices.Add(RecordTableEnumerator.Decode("", key), 139);
                indices.Add(RecordTableEnumerator.Decode("", key), 140);
                indices.Add(RecordTableEnumerator.Decode("", key), 141);
                indices.Add(RecordTableEnumerator.Decode("", key), 142);
                indices.Add(RecordTableEnumerator.Decode("", key), 143);
                indices.Add(RecordTableEnumerator.Decode("", key), 144);
                indices.Add(RecordTableEnumerator.Decode("", key), 145);
                indices.Add(RecordTableEnumerator.Decode("", key), 146);
                indices.Add(RecordTableEnumerator.Decode("", key), 147);
                indices.Add(RecordTableEnumerator.Decode("", key), 148);
                indices.Add(RecordTableEnumerator.Decode("", key), 149);
                indices.Add(RecordTableEnumerator.Decode("", key), 150);
                indices.Add(RecordTableEnumerator.Decode("", key), 151);
                indices.Add(RecordTableEnumerator.Decode("", key), 152);
                indices.Add(RecordTableEnumerator.Decode("", key), 153);
                indices.Add(RecordTableEnumerator.Decode("", key), 154);
                indices.Add(RecordTableEnumerator.Decode("", key), 155);
                indices.Add(RecordTableEnumerator.Decode("", key), 156);
                indices.Add(RecordTableEnumerator.Decode("", key), 157);
                indices.Add(RecordTableEnumerator.Decode("", key), 158);
                indices.Add(RecordTableEnumerator.Decode("", key), 159);
                indices.Add(RecordTableEnumerator.Decode("", key), 160);
                indices.Add(RecordTableEnumerator.Decode("", key), 161);
                indices.Add(RecordTableEnumerator.Decode("", key), 162);
                indices.Add(RecordTableEnumerator.Decode("", key), 163);
                indices.Add(RecordTableEnumerator.Decode("", key), 164);
                indices.Add(RecordTableEnumerator.Decode("", key), 165);
                indices.Add(RecordTableEnumerator.Decode("", key), 166);
                indices.Add(RecordTableEnumerator.Decode("", key), 167);
                indices.Add(RecordTableEnumerator.Decode("", key), 168);
                indices.Add(RecordTableEnumerator.Decode("", key), 169);
                indices.Add(RecordTableEnumerator.Decode("", key), 170);
                indices.Add(RecordTableEnumerator.Decode("", key), 171);
                indices.Add(RecordTableEnumerator.Decode("", key), 172);
                indices.Add(RecordTableEnumerator.Decode("", key), 173);
                indices.Add(RecordTableEnumerator.Decode("", key), 174);
                indices.Add(RecordTableEnumerator.Decode("", key), 175);
                indices.Add(RecordTableEnumerator.Decode("", key), 176);
                indices.Add(RecordTableEnumerator.Decode("", key), 177);
                indices.Add(RecordTableEnumerator.Decode("", key), 178);
                indices.Add(RecordTableEnumerator.Decode("", key), 179);
                indices.Add(RecordTableEnumerator.Decode("", key), 180);
                indices.Add(RecordTableEnumerator.Decode("", key), 181);
                indices.Add(RecordTableEnumerator.Decode("", key), 182);
                indices.Add(RecordTableEnumerator.Decode("", key), 183);
                indices.Add(RecordTableEnumerator.Decode("", key), 184);
                indices.Add(RecordTableEnumerator.Decode("", key), 185);
                indices.Add(RecordTableEnumerator.Decode("", key), 186);
                indices.Add(RecordTableEnumerator.Decode("", key), 187);
                indices.Add(RecordTableEnumerator.Decode("", key), 188);
                indices.Add(RecordTableEnumerator.Decode("", key), 189);
                indices.Add(RecordTableEnumerator.Decode("", key), 190);
                indices.Add(RecordTableEnumerator.Decode("", key), 191);
                indices.Add(RecordTableEnumerator.Decode("", key), 192);
                indices.Add(RecordTableEnumerator.Decode("", key), 193);
                indices.Add(RecordTableEnumerator.Decode("", key), 194);
                indices.Add(RecordTableEnumerator.Decode("", key), 195);
                indices.Add(RecordTableEnumerator.Decode("", key), 196);
                indices.Add(RecordTableEnumerator.Decode("", key), 197);
                indices.Add(RecordTableEnumerator.Decode("", key), 198);
                indices.Add(RecordTableEnumerator.Decode("", key), 199);
                indices.Add(RecordTableEnumerator.Decode("", key), 200);
                indices.Add(RecordTableEnumerator.Decode("", key), 201);
                indices.Add(RecordTableEnumerator.Decode("", key), 202);
                indices.Add(RecordTableEnumerator.Decode("", key), 203);
                indices.Add(RecordTableEnumerator.Decode("", key), 204);
                indices.Add(RecordTableEnumerator.Decode("", key), 205);
                indices.Add(RecordTableEnumerator.Decode("", key), 206);
                indices.Add(RecordTableEnumerator.Decode("", key), 207);
                indices.Add(RecordTableEnumerator.Decode("", key), 208);
                indices.Add(RecordTableEnumerator.Decode("", key), 209);
                indices.Add(RecordTableEnumerator.Decode("", key), 210);
                indices.Add(RecordTableEnumerator.Decode("", key), 211);
                indices.Add(RecordTableEnumerator.Decode("", key), 212);
                indices.Add(RecordTableEnumerator.Decode("", key), 213);
                indices.Add(RecordTableEnumerator.Decode("", key), 214);
                indices.Add(RecordTableEnumerator.Decode("", key), 215);
                indices.Add(RecordTableEnumerator.Decode("", key), 216);
                indices.Add(RecordTableEnumerator.Decode("", key), 217);
                indices.Add(RecordTableEnumerator.Decode("", key), 218);
                indices.Add(RecordTableEnumerator.Decode("", key), 219);
                indices.Add(RecordTableEnumerator.Decode("", key), 220);
                indices.Add(RecordTableEnumerator.Decode("", key), 221);
                indices.Add(RecordTableEnumerator.Decode("", key), 222);
                indices.Add(RecordTableEnumerator.Decode("", key), 223);
                indices.Add(RecordTableEnumerator.Decode("", key), 224);
                indices.Add(RecordTableEnumerator.Decode("", key), 225);
                indices.Add(RecordTableEnumerator.Decode("", key), 226);
                indices.Add(RecordTableEnumerator.Decode("", key), 227);
                indices.Add(RecordTableEnumerator.Decode("", key), 228);
                indices.Add(RecordTableEnumerator.Decode("", key), 229);
                indices.Add(RecordTableEnumerator.Decode("", key), 230);
                indices.Add(RecordTableEnumerator.Decode("", key), 231);
                indices.Add(RecordTableEnumerator.Decode("", key), 232);
                indices.Add(RecordTableEnumerator.Decode("", key), 233);
                indices.Add(RecordTableEnumerator.Decode("", key), 234);
                indices.Add(RecordTableEnumerator.Decode("", key), 235);
                indices.Add(RecordTableEnumerator.Decode("", key), 236);
                indices.Add(RecordTableEnumerator.Decode("", key), 237);
                indices.Add(RecordTableEnumerator.Decode("", key), 238);
                indices.Add(RecordTableEnumerator.Decode("", key), 239);
                indices.Add(RecordTableEnumerator.Decode("", key), 240);
                indices.Add(RecordTableEnumerator.Decode("", key), 241);
                indices.Add(RecordTableEnumerator.Decode("", key), 242);
                indices.Add(RecordTableEnumerator.Decode("", key), 243);
                indices.Add(RecordTableEnumerator.Decode("", key), 244);
                indices.Add(RecordTableEnumerator.Decode("", key), 245);
                indices.Add(RecordTableEnumerator.Decode("", key), 246);
                indices.Add(RecordTableEnumerator.Decode("", key), 247);
                indices.Add(RecordTableEnumerator.Decode("", key), 248);
                indices.Add(RecordTableEnumerator.Decode("", key), 249);
                indices.Add(RecordTableEnumerator.Decode("", key), 250);
                indices.Add(RecordTableEnumerator.Decode("", key), 251);
                indices.Add(RecordTableEnumerator.Decode("", key), 252);
                indices.Add(RecordTableEnumerator.Decode("", key), 253);
                indices.Add(RecordTableEnumerator.Decode("", key), 254);
                indices.Add(RecordTableEnumerator.Decode("", key), 255);
                indices.Add(RecordTableEnumerator.Decode("", key), 256);
                indices.Add(RecordTableEnumerator.Decode("", key), 257);
                indices.Add(RecordTableEnumerator.Decode("", key), 258);
                indices.Add(RecordTableEnumerator.Decode("", key), 259);
                indices.Add(RecordTableEnumerator.Decode("", key), 260);
                indices.Add(RecordTableEnumerator.Decode("", key), 261);
                indices.Add(RecordTableEnumerator.Decode("", key), 262);
                indices.Add(RecordTableEnumerator.Decode("", key), 263);
                indices.Add(RecordTableEnumerator.Decode("", key), 264);
                indices.Add(RecordTableEnumerator.Decode("", key), 265);
                indices.Add(RecordTableEnumerator.Decode("", key), 266);
                indices.Add(RecordTableEnumerator.Decode("", key), 267);
                indices.Add(RecordTableEnumerator.Decode("", key), 268);
                indices.Add(RecordTableEnumerator.Decode("", key), 269);
                indices.Add(RecordTableEnumerator.Decode("", key), 270);
                indices.Add(RecordTableEnumerator.Decode("", key), 271);
                indices.Add(RecordTableEnumerator.Decode("", key), 272);
                indices.Add(RecordTableEnumerator.Decode("", key), 273);
                indices.Add(RecordTableEnumerator.Decode("", key), 274);
                indices.Add(RecordTableEnumerator.Decode("", key), 275);
                indices.Add(RecordTableEnumerator.Decode("", key), 276);
                indices.Add(RecordTableEnumerator.Decode("", key), 277);
                indices.Add(RecordTableEnumerator.Decode("", key), 278);
                indices.Add(RecordTableEnumerator.Decode("", key), 279);
                indices.Add(RecordTableEnumerator.Decode("", key), 280);
                indices.Add(RecordTableEnumerator.Decode("", key), 281);
                indices.Add(RecordTableEnumerator.Decode("", key), 282);
                indices.Add(RecordTableEnumerator.Decode("", key), 283);
                indices.Add(RecordTableEnumerator.Decode("", key), 284);
                indices.Add(RecordTableEnumerator.Decode("", key), 285);
                indices.Add(RecordTableEnumerator.Decode("", key), 286);
                indices.Add(RecordTableEnumerator.Decode("", key), 287);
                indices.Add(RecordTableEnumerator.Decode("", key), 288);
                indices.Add(RecordTableEnumerator.Decode("", key), 289);
                indices.Add(RecordTableEnumerator.Decode("", key), 290);
                indices.Add(RecordTableEnumerator.Decode("", key), 291);
                indices.Add(RecordTableEnumerator.Decode("", key), 292);
                indices.Add(RecordTableEnumerator.Decode("", key), 293);
                indices.Add(RecordTableEnumerator.Decode("", key), 294);
                indices.Add(RecordTableEnumerator.Decode("", key), 295);
                indices.Add(RecordTableEnumerator.Decode("", key), 296);
                indices.Add(RecordTableEnumerator.Decode("", key), 297);
                indices.Add(RecordTableEnumerator.Decode("", key), 298);
                indices.Add(RecordTableEnumerator.Decode("", key), 299);
                indices.Add(RecordTableEnumerator.Decode("", key), 300);
                indices.Add(RecordTableEnumerator.Decode("", key), 301);
                indices.Add(RecordTableEnumerator.Decode("", key), 302);
                indices.Add(RecordTableEnumerator.Decode("", key), 303);
                indices.Add(RecordTableEnumerator.Decode("", key), 304);
                indices.Add(RecordTableEnumerator.Decode("", key), 305);
                indices.Add(RecordTableEnumerator.Decode("", key), 306);
                indices.Add(RecordTableEnumerator.Decode("", key), 307);
                indices.Add(RecordTableEnumerator.Decode("", key), 308);
                indices.Add(RecordTableEnumerator.Decode("", key), 309);
                indices.Add(RecordTableEnumerator.Decode("", key), 310);
                indices.Add(RecordTableEnumerator.Decode("", key), 311);
                indices.Add(RecordTableEnumerator.Decode("", key), 312);
                indices.Add(RecordTableEnumerator.Decode("", key), 313);
                indices.Add(RecordTableEnumerator.Decode("", key), 314);
                indices.Add(RecordTableEnumerator.Decode("", key), 315);
                indices.Add(RecordTableEnumerator.Decode("", key), 316);
                indices.Add(RecordTableEnumerator.Decode("", key), 317);
                indices.Add(RecordTableEnumerator.Decode("", key), 318);
                indices.Add(RecordTableEnumerator.Decode("", key), 319);
                indices.Add(RecordTableEnumerator.Decode("", key), 320);
                indices.Add(RecordTableEnumerator.Decode("", key), 321);
                indices.Add(RecordTableEnumerator.Decode("", key), 322);
                indices.Add(RecordTableEnumerator.Decode("", key), 323);
                indices.Add(RecordTableEnumerator.Decode("", key), 324);
                indices.Add(RecordTableEnumerator.Decode("", key), 325);
                indices.Add(RecordTableEnumerator.Decode("", key), 326);
                indices.Add(RecordTableEnumerator.Decode("", key), 327);
                indices.Add(RecordTableEnumerator.Decode("", key), 328);
                indices.Add(RecordTableEnumerator.Decode("", key), 329);
                indices.Add(RecordTableEnumerator.Decode("", key), 330);
                indices.Add(RecordTableEnumerator.Decode("", key), 331);
                indices.Add(RecordTableEnumerator.Decode("", key), 332);
                indices.Add(RecordTableEnumerator.Decode("", key), 333);
                indices.Add(RecordTableEnumerator.Decode("", key), 334);
                // The Decode call for index 335 appears a second time in case 335 of the switch,
                // where its result is handed to EvaluateAddMonths as a name.
                indices.Add(RecordTableEnumerator.Decode("", key), 335);
                indices.Add(RecordTableEnumerator.Decode("", key), 336);
                indices.Add(RecordTableEnumerator.Decode("", key), 337);
                indices.Add(RecordTableEnumerator.Decode("", key), 338);
                indices.Add(RecordTableEnumerator.Decode("", key), 339);
                indices.Add(RecordTableEnumerator.Decode("", key), 340);
                indices.Add(RecordTableEnumerator.Decode("", key), 341);
                indices.Add(RecordTableEnumerator.Decode("", key), 342);
                indices.Add(RecordTableEnumerator.Decode("", key), 343);
                indices.Add(RecordTableEnumerator.Decode("", key), 344);
                indices.Add(RecordTableEnumerator.Decode("", key), 345);
                indices.Add(RecordTableEnumerator.Decode("", key), 346);
                // The last entry is 347, matching the highest case label and bringing the count to
                // the 348 used for the capacity.
                indices.Add(RecordTableEnumerator.Decode("", key), 347);
                // The field is assigned only after every Add has succeeded. If one Add throws, the
                // half-filled dictionary is dropped, the field stays null, and the next call
                // starts the build again from scratch.
                FunctionTable.FunctionIndices = indices;
            }

            // The dictionary was created without a comparer, so lookups use the default ordinal,
            // case-sensitive string comparison. The node's name must match a decoded key character
            // for character; a name that differs only in letter case misses the table and falls
            // through to the custom path.
            if (FunctionTable.FunctionIndices.TryGetValue(strVal, out hashValue))
            {
                // Every case returns directly, so control never leaves the switch through a break.
                // The number of lines in the table and the highest label here (347) must stay in
                // step.
                switch (hashValue)
                {
                    case 0:
                        // Index 0 takes one single-argument handler; the node and context are
                        // passed on unchanged, as in nearly every case.
                        return EvaluateAbs(node, context);
                    case 1:
                    // Indices 1 and 2 share one handler. It receives only the node and the
                    // context, so anything that differs between the two must come from the node
                    // itself.
                    case 2:
                        return EvaluateExtendedFunction(node, context);
                    case 3:
                        return EvaluateTextFormat(node, context);
                    case 4:
                        return EvaluateAggregate2(node, context);
                    case 5:
                        return EvaluateAcos(node, context);
                    case 6:
                        return EvaluateAcosh(node, context);
                    case 7:
                    case 8:
                        // Indices 7 and 8 go to the plain Evaluate overload taking the node and
                        // context, a handler that many other indices share further down.
                        return Evaluate(node, context);
                    case 9:
                        // Index 9 routes to ReturnArgumentCount with no extra parameter.
                        return ReturnArgumentCount(node, context);
                    case 10:
                        return EvaluateAsin(node, context);
                    case 11:
                        return EvaluateAsinh(node, context);
                    case 12:
                        return EvaluateAtan(node, context);
                    case 13:
                        return EvaluateAtan2(node, context);
                    case 14:
                        return EvaluateAtanh(node, context);
                    case 15:
                        // ResolveNumericArray is reached from several indices with four boolean
                        // flags. Index 15 is the only one passing all false. Indices 92, 133, 179,
                        // 213, 278, 297, 327 and 329 pass true, true, true, false. Indices 286,
                        // 288, 328 and 330 pass false, false, true, false. The last flag is false
                        // in every call here.
                        return ResolveNumericArray(node, context, false, false, false, false);
                    case 16:
                    case 17:
                        // Indices 16 and 17 share EvaluateAverage, while index 57 uses the
                        // separate EvaluateAverage2.
                        return EvaluateAverage(node, context);
                    case 18:
                    case 19:
                        // ExtractRecordTable is the target for indices 18, 19, 59 and 293.
                        return ExtractRecordTable(node, context);
                    case 20:
                    case 21:
                        // Indices 20 and 21 both go to EvaluateIndexedLookup.
                        return EvaluateIndexedLookup(node, context);
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31:
                        // The ten indices 22 through 31 all fall to the same Evaluate overload.
                        return Evaluate(node, context);
                    case 32:
                        // Indices 32 and 33 use two different five-argument handlers, and 34 a
                        // four-argument logical one; their names come from the methods, not from
                        // checks made here.
                        return EvaluateFiveArgumentFunction(node, context);
                    case 33:
                        return EvaluateFiveArgumentAlternate(node, context);
                    case 34:
                        return EvaluateFourArgumentLogical(node, context);
                    case 35:
                        return EvaluateToken(node, context);
                    case 36:
                        return EvaluateCeiling(node, context);
                    case 37:
                        // Index 37 coerces through CoerceToValue, separate from CoerceOperand
                        // (309) and CoerceToNumber (311).
                        return CoerceToValue(node, context);
                    case 38:
                        return EvaluateTwoArgCalculation(node, context);
                    case 39:
                        return EvaluateTwoArgAggregate(node, context);
                    case 40:
                        // EvaluateArrayArguments takes a count constant: 2 for indices 40 and 207,
                        // and 1 for indices 199 and 205.
                        return EvaluateArrayArguments(node, context, 2);
                    case 41:
                        return EvaluateArgument(node, context);
                    case 42:
                        return EvaluateFormat(node, context);
                    case 43:
                        return EvaluateText4(node, context);
                    case 44:
                    case 45:
                        // Indices 44 and 45 share EvaluateColumn, and 46 and 47 share
                        // EvaluateCount.
                        return EvaluateColumn(node, context);
                    case 46:
                    case 47:
                        return EvaluateCount(node, context);
                    case 48:
                        return Evaluate(node, context);
                    case 49:
                        return EvaluateTextArgs(node, context);
                    case 50:
                        // Index 50 goes to Concatenate, while text joining for index 49 goes
                        // through EvaluateTextArgs.
                        return Concatenate(node, context);
                    case 51:
                        return Evaluate(node, context);
                    case 52:
                        return EvaluateDoubleAndStrings(node, context);
                    case 53:
                        return EvaluateLookup2(node, context);
                    case 54:
                        return EvaluateCos(node, context);
                    case 55:
                        return EvaluateCosh(node, context);
                    case 56:
                        return EvaluateSum(node, context);
                    case 57:
                        return EvaluateAverage2(node, context);
                    case 58:
                        return EvaluateNumber2(node, context);
                    case 59:
                        return ExtractRecordTable(node, context);
                    case 60:
                    case 61:
                        // Indices 60 and 61 both go to EvaluateLookupPairs.
                        return EvaluateLookupPairs(node, context);
                    case 62:
                    case 63:
                    case 64:
                    case 65:
                    case 66:
                    case 67:
                    case 68:
                    case 69:
                        // The eight indices 62 through 69 all fall to the same Evaluate overload.
                        return Evaluate(node, context);
                    case 70:
                        // EvaluateCall takes a constant: 2 for indices 70, 161, 280, 289 and 298
                        // to 300; 1 for indices 206, 238, 315 and 347.
                        return EvaluateCall(node, context, 2);
                    case 71:
                        return Evaluate(node, context);
                    case 72:
                        // EvaluateFunction is called with true only for index 72. It is called
                        // with false for the eleven indices 73 through 83, and through its
                        // two-argument overload for index 158.
                        return EvaluateFunction(node, context, true);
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
                    case 83:
                        return EvaluateFunction(node, context, false);
                    case 84:
                        // Index 84 parses a date value and index 85 computes a date difference;
                        // both receive only the node and context.
                        return ParseDateValue(node, context);
                    case 85:
                        return DateDifference(node, context);
                    case 86:
                        return BuildArgumentArray(node, context);
                    case 87:
                        // EvaluateArrayFunction takes a mode constant: 0 for index 87, 1 for 210,
                        // 2 for 340, 3 for 322, 4 for 323, 5 for 324, and the overload without
                        // that argument for 140.
                        return EvaluateArrayFunction(node, context, 0);
                    case 88:
                        // Index 88 uses EvaluateRound; related rounding handlers elsewhere are
                        // EvaluateRounding (159), EvaluateRoundingWithFlag (242), EvaluateMRound
                        // (212), ApplyRounding (318) and EvaluateThreeArgumentRounded (308).
                        return EvaluateRound(node, context);
                    case 89:
                        return EvaluateRangeArgs(node, context);
                    case 90:
                    case 91:
                        return Evaluate(node, context);
                    case 92:
                        return ResolveNumericArray(node, context, true, true, true, false);
                    case 93:
                        // Index 93 uses EvaluateAggregate, and index 4 the separate
                        // EvaluateAggregate2.
                        return EvaluateAggregate(node, context);
                    case 94:
                        return Evaluate(node, context);
                    case 95:
                    case 96:
                        // Indices 95 and 96 share EvaluateText3.
                        return EvaluateText3(node, context);
                    case 97:
                    case 98:
                    case 99:
                        return Evaluate(node, context);
                    case 100:
                        // EvaluateAddMonths gets the node's own function name here. Case 335 calls
                        // the same method with a freshly decoded name instead, so the third
                        // argument is how the method tells the two callers apart.
                        return EvaluateAddMonths(node, context, node.GetFunctionName());
                    case 101:
                        return Evaluate(node, context);
                    case 102:
                        return EvaluateDateValue(node, context);
                    case 103:
                    case 104:
                        return Evaluate(node, context);
                    case 105:
                        // ConvertWithLookup is the target for indices 105, 166, 167, 172, 175,
                        // 178, 214 and 321.
                        return ConvertWithLookup(node, context);
                    case 106:
                        // EvaluateCondition has three call forms: the two-argument overload for
                        // index 106, false for 115 and true for 116.
                        return EvaluateCondition(node, context);
                    case 107:
                        return EvaluateExp(node, context);
                    case 108:
                        return EvaluateThreeArgumentLogical(node, context);
                    case 109:
                    case 110:
                    case 111:
                        return Evaluate(node, context);
                    case 112:
                        // A constant false is returned without touching the node's arguments, so
                        // no argument is evaluated and an error inside one cannot surface on this
                        // path.
                        return false;
                    case 113:
                        return EvaluateThreeArgCalculation(node, context);
                    case 114:
                        return EvaluatePair(node, context);
                    case 115:
                        // Index 115 passes false to EvaluateCondition, and index 116 passes true
                        // just below.
                        return EvaluateCondition(node, context, false);
                    case 116:
                        return EvaluateCondition(node, context, true);
                    case 117:
                        return EvaluateThreeArgAggregate(node, context);
                    case 118:
                    case 119:
                        return Evaluate(node, context);
                    case 120:
                        return EvaluateText(node, context);
                    case 121:
                        return EvaluateModulo(node, context);
                    case 122:
                        return TwoSampleStatistic(node, context);
                    case 123:
                        return EvaluateSixArgumentFunction(node, context);
                    case 124:
                        return EvaluateBinary2(node, context);
                    case 125:
                        return EvaluateFourArgumentFunction(node, context);
                    case 126:
                        return EvaluateThreeArgumentFunction(node, context);
                    case 127:
                    case 128:
                        // EvaluateMedian is shared by indices 127, 128, 181 and 211.
                        return EvaluateMedian(node, context);
                    case 129:
                        // Index 129 goes to InvokeFunction, separate from the custom hook that
                        // InvokeCustomFunction serves for 294 and 295.
                        return InvokeFunction(node, context);
                    case 130:
                        return GeometricMean(node, context);
                    case 131:
                        return Evaluate(node, context);
                    case 132:
                        return EvaluateExponentialRows(node, context);
                    case 133:
                        return ResolveNumericArray(node, context, true, true, true, false);
                    case 134:
                    case 135:
                    case 136:
                        // EvaluateLookupFunction gets 1 for indices 134 to 136, 141 to 145 and 147
                        // to 154. It gets 2 for indices 146 and 155.
                        return EvaluateLookupFunction(node, context, 1);
                    case 137:
                        // Index 137 hands this evaluator to a static helper together with the node
                        // and context, so the helper can call back into the evaluator.
                        return ReferenceHelper.Evaluate(this, node, context);
                    case 138:
                        return EvaluateText2(node, context);
                    case 139:
                        return Evaluate(node, context);
                    case 140:
                        return EvaluateArrayFunction(node, context);
                    case 141:
                    case 142:
                    case 143:
                    case 144:
                    case 145:
                        return EvaluateLookupFunction(node, context, 1);
                    case 146:
                        return EvaluateLookupFunction(node, context, 2);
                    case 147:
                    case 148:
                    case 149:
                    case 150:
                    case 151:
                    case 152:
                    case 153:
                    case 154:
                        return EvaluateLookupFunction(node, context, 1);
                    case 155:
                        return EvaluateLookupFunction(node, context, 2);
                    case 156:
                    case 157:
                        // Indices 156 and 157 both pass the constant 255 to EvaluateStringList.
                        return EvaluateStringList(node, context, 255);
                    case 158:
                        return EvaluateFunction(node, context);
                    case 159:
                        return EvaluateRounding(node, context);
                    case 160:
                        return EvaluateFirstArgument(node, context);
                    case 161:
                        return EvaluateCall(node, context, 2);
                    case 162:
                        return Evaluate(node, context);
                    case 163:
                        return ComputeFromSixValues(node, context);
                    case 164:
                        return CollectAndCompute(node, context);
                    case 165:
                        // Indices 165, 171, 173, 174 and 177 go to separate test methods
                        // (IsNotErrorValue, IsNaError, IsNumberLike, IsEmptyArgument,
                        // IsTokenInRange), each given only the node and context.
                        return IsNotErrorValue(node, context);
                    case 166:
                    case 167:
                        return ConvertWithLookup(node, context);
                    case 168:
                        return ExtractFirstArray(node, context);
                    case 169:
                    case 170:
                        // Indices 169 and 170 share ChooseValueArgument.
                        return ChooseValueArgument(node, context);
                    case 171:
                        return IsNaError(node, context);
                    case 172:
                        return ConvertWithLookup(node, context);
                    case 173:
                        return IsNumberLike(node, context);
                    case 174:
                        return IsEmptyArgument(node, context);
                    case 175:
                        return ConvertWithLookup(node, context);
                    case 176:
                        return Evaluate(node, context);
                    case 177:
                        return IsTokenInRange(node, context);
                    case 178:
                        return ConvertWithLookup(node, context);
                    case 179:
                        return ResolveNumericArray(node, context, true, true, true, false);
                    case 180:
                        // EvaluateRankedValue gets false for index 180 and true for index 281.
                        return EvaluateRankedValue(node, context, false);
                    case 181:
                        return EvaluateMedian(node, context);
                    case 182:
                        // EvaluateLeft, EvaluateMid and EvaluateRight come in pairs that differ
                        // only by a trailing flag: false for 182, 201 and 265, true for 183, 202
                        // and 266.
                        return EvaluateLeft(node, context, false);
                    case 183:
                        return EvaluateLeft(node, context, true);
                    case 184:
                        // MapArrayToDoubles gets false for index 184 and true for index 185.
                        return MapArrayToDoubles(node, context, false);
                    case 185:
                        return MapArrayToDoubles(node, context, true);
                    case 186:
                        return EvaluateExpMatrix(node, context);
                    case 187:
                        return EvaluateLog(node, context);
                    case 188:
                        return Evaluate(node, context);
                    case 189:
                        return EvaluateLog10(node, context);
                    case 190:
                        return EvaluateLogMatrix(node, context);
                    case 191:
                    case 192:
                        return Evaluate(node, context);
                    case 193:
                        return EvaluateIndex(node, context);
                    case 194:
                        // FormatText gets false for index 194 and true for index 325.
                        return FormatText(node, context, false);
                    case 195:
                        return EvaluateViaHelper(node, context);
                    case 196:
                        // Index 196 uses EvaluateMax and 197 EvaluateMaxConverted; indices 203 and
                        // 204 split the same way between EvaluateMin and EvaluateMinConverted.
                        return EvaluateMax(node, context);
                    case 197:
                        return EvaluateMaxConverted(node, context);
                    case 198:
                        return EvaluateMatrix(node, context);
                    case 199:
                        return EvaluateArrayArguments(node, context, 1);
                    case 200:
                        return Evaluate(node, context);
                    case 201:
                        return EvaluateMid(node, context, false);
                    case 202:
                        return EvaluateMid(node, context, true);
                    case 203:
                        return EvaluateMin(node, context);
                    case 204:
                        return EvaluateMinConverted(node, context);
                    case 205:
                        return EvaluateArrayArguments(node, context, 1);
                    case 206:
                        return EvaluateCall(node, context, 1);
                    case 207:
                        return EvaluateArrayArguments(node, context, 2);
                    case 208:
                        return EvaluateNumeric(node, context);
                    case 209:
                        return EvaluateScalarConversion(node, context);
                    case 210:
                        return EvaluateArrayFunction(node, context, 1);
                    case 211:
                        return EvaluateMedian(node, context);
                    case 212:
                        return EvaluateMRound(node, context);
                    case 213:
                        return ResolveNumericArray(node, context, true, true, true, false);
                    case 214:
                        return ConvertWithLookup(node, context);
                    case 215:
                        // The NotAvailable error value is returned directly, without evaluating
                        // any argument.
                        return ErrorValue.NotAvailable;
                    case 216:
                        return Evaluate(node, context);
                    case 217:
                        return EvaluateDate(node, context);
                    case 218:
                        return EvaluateLogicalTest(node, context);
                    case 219:
                        // DateTime.Now is read at every evaluation. It is local time including the
                        // time of day, so two evaluations give different results.
                        return DateTime.Now;
                    case 220:
                        return Evaluate(node, context);
                    case 221:
                        return EvaluateTripleNumeric(node, context);
                    case 222:
                        return EvaluateUnaryNumeric(node, context);
                    case 223:
                        return EvaluateQuadNumeric(node, context);
                    case 224:
                        return EvaluateSingleNumeric(node, context);
                    case 225:
                        return EvaluateFiveNumericC(node, context);
                    case 226:
                        return EvaluateNetPresentValue(node, context);
                    case 227:
                    case 228:
                    case 229:
                    case 230:
                    case 231:
                    case 232:
                    case 233:
                    case 234:
                        return Evaluate(node, context);
                    case 235:
                        return EvaluateFunctionArgs(node, context);
                    case 236:
                        return HasTrueArgument(node, context);
                    case 237:
                        return EvaluatePairwise(node, context);
                    case 238:
                        return EvaluateCall(node, context, 1);
                    case 239:
                        return EvaluateBinary3(node, context);
                    case 240:
                        return Evaluate(node, context);
                    case 241:
                        // Math.PI is returned as a double constant; the node's arguments are
                        // ignored.
                        return Math.PI;
                    case 242:
                        return EvaluateRoundingWithFlag(node, context);
                    case 243:
                        return EvaluateBinary(node, context);
                    case 244:
                    case 245:
                    case 246:
                        return Evaluate(node, context);
                    case 247:
                        return EvaluateStatistic(node, context);
                    case 248:
                        return ProductOfNumbers(node, context);
                    case 249:
                        return ConvertToProperCase(node, context);
                    case 250:
                        return EvaluateFiveNumericB(node, context);
                    case 251:
                        return EvaluateStatistics(node, context);
                    case 252:
                        return EvaluateFiveNumericA(node, context);
                    case 253:
                        return Evaluate(node, context);
                    case 254:
                        return CombineOperands(node, context);
                    case 255:
                        return Evaluate(node, context);
                    case 256:
                        // A new Random instance is created at each evaluation, and NextDouble
                        // returns a value greater than or equal to 0.0 and less than 1.0.
                        return new Random().NextDouble();
                    case 257:
                        return Evaluate(node, context);
                    case 258:
                        return RankValues(node, context);
                    case 259:
                        return ComputeWeightedResult(node, context);
                    case 260:
                        return Evaluate(node, context);
                    case 261:
                        return BuildLookupTable(node, context);
                    case 262:
                        // EvaluateReplace gets false for index 262 and true for index 263.
                        return EvaluateReplace(node, context, false);
                    case 263:
                        return EvaluateReplace(node, context, true);
                    case 264:
                        return RepeatText(node, context);
                    case 265:
                        return EvaluateRight(node, context, false);
                    case 266:
                        return EvaluateRight(node, context, true);
                    case 267:
                        return Evaluate(node, context);
                    case 268:
                        // EvaluateComparison takes 0 for index 268, -1 for 269 and 1 for 270;
                        // those three constants are the only difference between the cases.
                        return EvaluateComparison(node, context, 0);
                    case 269:
                        return EvaluateComparison(node, context, -1);
                    case 270:
                        return EvaluateComparison(node, context, 1);
                    case 271:
                        return MultiplyArrays(node, context);
                    case 272:
                        // EvaluateFindText gets false for index 272 and true for index 273.
                        return EvaluateFindText(node, context, false);
                    case 273:
                        return EvaluateFindText(node, context, true);
                    case 274:
                        return EvaluateChoice(node, context);
                    case 275:
                        return EvaluateSign(node, context);
                    case 276:
                        return EvaluateSin(node, context);
                    case 277:
                        return EvaluateSinh(node, context);
                    case 278:
                        return ResolveNumericArray(node, context, true, true, true, false);
                    case 279:
                        return EvaluateTernary(node, context);
                    case 280:
                        return EvaluateCall(node, context, 2);
                    case 281:
                        return EvaluateRankedValue(node, context, true);
                    case 282:
                        return EvaluateSqrt(node, context);
                    case 283:
                    case 284:
                        return Evaluate(node, context);
                    case 285:
                        // Index 285 goes to SampleStandardDeviation and 287 to
                        // PopulationStandardDeviation. Between them, 286 and 288 call
                        // ResolveNumericArray with the same flags.
                        return SampleStandardDeviation(node, context);
                    case 286:
                        return ResolveNumericArray(node, context, false, false, true, false);
                    case 287:
                        return PopulationStandardDeviation(node, context);
                    case 288:
                        return ResolveNumericArray(node, context, false, false, true, false);
                    case 289:
                        return EvaluateCall(node, context, 2);
                    case 290:
                        return SubstituteText(node, context);
                    case 291:
                        return EvaluateArguments(node, context);
                    case 292:
                        return SumMatchingValues(node, context);
                    case 293:
                        return ExtractRecordTable(node, context);
                    case 294:
                    case 295:
                        // Indices 294 and 295 share InvokeCustomFunction.
                        return InvokeCustomFunction(node, context);
                    case 296:
                        return BuildValueTensor(node, context);
                    case 297:
                        return ResolveNumericArray(node, context, true, true, true, false);
                    case 298:
                    case 299:
                    case 300:
                        return EvaluateCall(node, context, 2);
                    case 301:
                        return EvaluateSeries(node, context);
                    case 302:
                        return EvaluateFirstArgOrEmpty(node, context);
                    case 303:
                    case 304:
                    case 305:
                        return Evaluate(node, context);
                    case 306:
                        return EvaluateTan(node, context);
                    case 307:
                        return EvaluateTanh(node, context);
                    case 308:
                        return EvaluateThreeArgumentRounded(node, context);
                    case 309:
                        return CoerceOperand(node, context);
                    case 310:
                        return NormalizeTimeOfDay(node, context);
                    case 311:
                        return CoerceToNumber(node, context);
                    case 312:
                        return EvaluateTwoArgumentFunction(node, context);
                    case 313:
                        return EvaluateArrayConversion(node, context);
                    case 314:
                        return TrimStringElements(node, context);
                    case 315:
                        return EvaluateCall(node, context, 1);
                    case 316:
                        return BuildTransformedRows(node, context);
                    case 317:
                        // A constant true is returned without touching the node's arguments.
                        return true;
                    case 318:
                        return ApplyRounding(node, context);
                    case 319:
                        return EvaluateLookup3(node, context);
                    case 320:
                        // DateTime.Today is the current local date with its time part set to
                        // midnight, so it does not change within one day.
                        return DateTime.Today;
                    case 321:
                        return ConvertWithLookup(node, context);
                    case 322:
                        return EvaluateArrayFunction(node, context, 3);
                    case 323:
                        return EvaluateArrayFunction(node, context, 4);
                    case 324:
                        return EvaluateArrayFunction(node, context, 5);
                    case 325:
                        return FormatText(node, context, true);
                    case 326:
                        return EvaluateCellValue(node, context);
                    case 327:
                        return ResolveNumericArray(node, context, true, true, true, false);
                    case 328:
                        return ResolveNumericArray(node, context, false, false, true, false);
                    case 329:
                        return ResolveNumericArray(node, context, true, true, true, false);
                    case 330:
                        return ResolveNumericArray(node, context, false, false, true, false);
                    case 331:
                        return ComputeFiveValueFunction(node, context);
                    case 332:
                        // Index 332 hands this evaluator to a second static helper, as index 137
                        // does.
                        return ArithmeticHelper.Evaluate(this, node, context);
                    case 333:
                        return EvaluateFormattedTime(node, context);
                    case 334:
                        return EvaluateDays(node, context);
                    case 335:
                        // The name is decoded again with the same key rather than taken from the
                        // node, so EvaluateAddMonths receives that decoded value even when the
                        // node's own spelling differs.
                        return EvaluateAddMonths(node, context, RecordTableEnumerator.Decode("", key));
                    case 336:
                    case 337:
                        // Indices 336 and 337 share ComputeNumericArray, and 338 and 339 share
                        // ApplyElementwiseOperation.
                        return ComputeNumericArray(node, context);
                    case 338:
                    case 339:
                        return ApplyElementwiseOperation(node, context);
                    case 340:
                        return EvaluateArrayFunction(node, context, 2);
                    case 341:
                    case 342:
                    case 343:
                        return Evaluate(node, context);
                    case 344:
                    case 345:
                        // Indices 344 and 345 share EvaluateYearFraction.
                        return EvaluateYearFraction(node, context);
                    case 346:
                        return Evaluate(node, context);
                    case 347:
                        return EvaluateCall(node, context, 1);
                }
            }
        }

        // Reached when the name is null or not in the table. Without a custom-function hook, such
        // nodes return the Name error value.
        if (CustomFunctions == null)
        {
            return ErrorValue.Name;
        }

        // The arguments list is filled by ProcessArrayArguments below and handed to the hook as
        // its second parameter.
        ArrayList arguments = new ArrayList();
        // The state list is positional: 0 holds the evaluator's own Context member, 1 the workbook
        // of the current sheet, 2 the evaluation context passed in, 3 the arrays list and 4 the
        // results list. Reordering these Add calls changes what the hook finds at each position.
        ArrayList state = new ArrayList();
        state.Add(Context);
        // The context parameter is dereferenced here to reach its sheet and workbook.
        state.Add(context.GetSheet().GetBook());
        state.Add(context);
        ArrayList arrays = new ArrayList();
        ResultList results = new ResultList();
        // ProcessArrayArguments fills arguments, arrays and results from the node in one pass. It
        // has to run before arrays and results are added to the state list, so the hook sees them
        // already filled.
        ProcessArrayArguments(node, context, arguments, arrays, results);
        state.Add(arrays);
        state.Add(results);
        // The hook receives the node's function name as returned now, which is null when the node
        // has no name.
        object result = CustomFunctions.Invoke(node.GetFunctionName(), arguments, state);

        // A null result is passed back unchanged.
        if (result == null)
        {
            return result;
        }
        // A string result is first checked for an error code. Only text that ErrorFromCode.Parse
        // recognizes becomes an ErrorValue; any other string is returned as text and is not
        // converted to a number.
        if (result is string)
        {
            bool isError = false;
            // Parse reports through isError whether the text was recognized, and the returned
            // error is used only when that flag is true.
            ErrorValue error = ErrorFromCode.Parse((string)result, out isError);
            if (isError)
            {
                return error;
            }
            return result;
        }
        // A boxed int must be unboxed to int before it can be widened, because casting the boxed
        // object straight to double would throw InvalidCastException. For example, 7 becomes 7.0,
        // so later arithmetic sees a double. Other numeric types such as long are not converted
        // here.
        if (result is int)
        {
            return (double)(int)result;
        }
        // By array covariance an object[][] is also an object[], so the jagged check sits inside
        // this test. A jagged result is returned as is. A flat one is wrapped: for example {1, 2,
        // 3} becomes an outer array of length 1 whose only element is that original array.
        if (result is object[])
        {
            if (result is object[][])
            {
                return result;
            }
            object[] wrapped = new object[1];
            wrapped[0] = result;
            return wrapped;
        }
        // A range result is not returned as a block. It is evaluated again through EvaluateNode
        // over its own bounds and owning workbook.
        if (result is CellBlock)
        {
            CellBlock block = (CellBlock)result;
            RangeBounds bounds = block.GetBounds();
            Workbook workbook = block.GetWorkbook();
            bool isArray;
            // With no context the range is evaluated with the array flag false; otherwise the flag
            // follows the context's IsArrayContext.
            if (context == null)
            {
                isArray = false;
            }
            else
            {
                isArray = context.IsArrayContext();
            }
            // The bounds are passed as first row, first column, last row, last column in that
            // order, followed by the array flag and a constant true.
            return EvaluateNode(node, workbook, context, bounds.FirstRow, bounds.FirstColumn, bounds.LastRow, bounds.LastColumn, isArray, true);
        }
        // Any other result type, such as a double, bool or DateTime, is returned unchanged.
        return result;
    }
}
