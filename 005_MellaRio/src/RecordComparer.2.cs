/*
 * Orders field layout attributes by position, and breaks ties on the bit flag. A non-bit entry
 * sorts before bit entries at the same position, and two bit entries sort by bit position. The
 * generic and non-generic comparers apply the same rule.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class RecordComparer : IComparer, IComparer<FieldLayoutAttribute>
{
   public int Compare(object x, object y)
   {
      // An argument of another type throws InvalidCastException here. A null argument fails at the
      // GetPosition call.
      FieldLayoutAttribute first = (FieldLayoutAttribute) x;
      FieldLayoutAttribute second = (FieldLayoutAttribute) y;
      int position = first.GetPosition();
      int result = position.CompareTo(second.GetPosition());
      if (result == 0)
      {
         if (first.IsBit() && second.IsBit())
         {
            int bitPosition = first.GetBitPosition();
            return bitPosition.CompareTo(second.GetBitPosition());
         }
         // Example: both at position 3, first is a bit field and second is not, so the result is 1
         // and the whole field sorts first.
         if (first.IsBit())
         {
            return 1;
         }
         if (second.IsBit())
         {
            return -1;
         }
      }
      return result;
   }

   int IComparer<FieldLayoutAttribute>.Compare(FieldLayoutAttribute x, FieldLayoutAttribute y)
   {
      int result = x.GetPosition().CompareTo(y.GetPosition());
      if (result == 0)
      {
         if (x.IsBit() && y.IsBit())
         {
            return x.GetBitPosition().CompareTo(y.GetBitPosition());
         }
         if (x.IsBit())
         {
            return 1;
         }
         if (y.IsBit())
         {
            return -1;
         }
      }
      return result;
   }
}
