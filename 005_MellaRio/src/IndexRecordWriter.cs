/*
 * Builds a 9-byte record body of type 3 from an evaluation context: two 32-bit integers, then a
 * one-byte code chosen by a string key.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class IndexRecordWriter : BaseRecord
{
    internal IndexRecordWriter()
        : base()
    {
    }

    internal void WriteIndexRecord(EvaluationContext A_0, Hashtable A_1)
    {
        this.ᜁ = 3;
        this.flv = new byte[9];
        // Bytes 0-3 hold A_0.ᜧ() and bytes 4-7 hold the index found in A_1 under A_0.ᜢ(). A
        // missing key yields null, and unboxing that null throws.
        System.Array.Copy(BitConverter.GetBytes(A_0.ᜧ()), 0, this.flv, 0, 4);
        int index = (int)A_1[A_0.ᜢ()];
        System.Array.Copy(BitConverter.GetBytes(index), 0, this.flv, 4, 4);

        // With a null key, or a key that is not in the table, byte 8 keeps its default 0.
        string loc_2 = A_0.ᜪ();
        if (loc_2 == null)
        {
            return;
        }

        // The lookup table is built once, on first use, and kept in a shared static field.
        if (spr៝.ឨ == null)
        {
            spr៝.ឨ = new Dictionary<string, int>(7)
            {
                {"bak", 0},
                {"bak2", 1},
                {"bak3", 2},
                {"tek", 3},
                {"teki", 4},
                {"tekiz", 5},
                {"FFFF", 6}
            };
        }

        int loc_3;
        if (!spr៝.ឨ.TryGetValue(loc_2, out loc_3))
        {
            return;
        }

        // The key's position in the table picks byte 8; for example, "tek" is at position 3 and
        // gives 23.
        switch (loc_3)
        {
            case 0:
                this.flv[8] = 0;
                break;
            case 1:
                this.flv[8] = 7;
                break;
            case 2:
                this.flv[8] = 15;
                break;
            case 3:
                this.flv[8] = 23;
                break;
            case 4:
                this.flv[8] = 29;
                break;
            case 5:
                this.flv[8] = 36;
                break;
            case 6:
                this.flv[8] = 42;
                break;
        }
    }
}
