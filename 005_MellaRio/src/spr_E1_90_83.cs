/*
 * Builds a fixed 12-byte record from a source object and declares two plain holders that carry
 * arguments and listing positions between callers.
 */
using System;
using System.Text;
using System.Collections;


internal class ValueCountRecord : bv
{
    internal ValueCountRecord(sprᨷ source)
    {
        ᜁ = 290;
        ᜂ = 12;
        // ᜂ equals the payload length. Bytes 0–7 hold the double from bpk.ᜀ, and bytes 8–11 hold
        // the Int32 count of source.rns (0 when rns is null), both in BitConverter's machine byte
        // order.
        epv = new byte[12];

        double number = bpk.ᜀ(source.ᜐ, false);
        Array.Copy(BitConverter.GetBytes(number), 0, epv, 0, 8);

        int count = source.rns == null ? 0 : source.rns.Count;
        Array.Copy(BitConverter.GetBytes(count), 0, epv, 8, 4);
    }
}
internal class ArgumentBundle
{
    internal ArgumentBundle(object[] values)
    {
        Values = values;
    }
    internal object[] Values;
    internal bool IsLoaded = false;
}
internal class ListingState
{
    public ListingState()
    {
    }

   internal   CellRecord9 Record;
   internal  int Index;
   internal System.Collections.ArrayList Items;
   internal System.Collections.ArrayList Extras = new System.Collections.ArrayList();
   /// <summary>
   /// -1 means a position has not been set yet.
   /// </summary>
   internal   int Start = -1;
   internal  int End = -1;
   internal  int Previous = -1;
   internal  int Next = -1;
}
