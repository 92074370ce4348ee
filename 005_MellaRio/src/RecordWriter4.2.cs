/*
 * Builds a fixed-layout byte payload in fxh from a CellFormat13. It picks one of three routes: a
 * condition layout with up to two typed operands and trailing UTF-16 strings, a short default
 * layout, or a value-list layout that hands the format to a RecordEncoder. The CellFormat13
 * overload must run before the RecordWriter5 overload, which writes the base record and then the
 * encoder's output if one was created. Strings that begin with '#' and match a lazily built static
 * table are written as a one-byte code instead of as text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordWriter4 : RecordBase {
   /// <summary>
   /// Set only on the value-list route and cleared at the start of every CellFormat13 call, so an
   /// earlier format's encoder never leaks into a later write.
   /// </summary>
   private RecordEncoder encoder;
 
   internal RecordWriter4() {
     this.fxp((short) 158);
     // 24 is the fixed prefix: operand slots at offsets 4 and 14 each span a type byte, an
     // operator byte and 8 value bytes, so they end at byte 24, where any strings are appended.
     this.fxl(24);
   }
 
   /// <summary>
   /// Writes the base record first; the encoder's output follows only if the last CellFormat13 call
   /// created one.
   /// </summary>
   internal override void __n5feceb66ffc86f38d952786c(RecordWriter5 writer) {
     base.__n5feceb66ffc86f38d952786c(writer);
     if (this.encoder == null)
       return;
     this.encoder.__n5feceb66ffc86f38d952786c(writer);
   }
 
   /// <summary>
   /// Custom and Blank kinds, empty value lists, and lists of one or two plain strings when
   /// GetActive is false use the condition layout and return early. Other value lists create an
   /// encoder and then share the default layout below with every unlisted kind.
   /// </summary>
   internal void __n5feceb66ffc86f38d952786c(CellFormat13 format) {
     this.encoder = (RecordEncoder) null;
     AlignmentKind3 num = format.arib();
     switch (num)
     {
       case AlignmentKind3.Custom:
       case AlignmentKind3.Blank:
         this.WriteCondition(new CellRecord4(format));
         return;
       case AlignmentKind3.ValueList:
         ShapeCollection3 values = (ShapeCollection3) format.aria();
         if (values.Count >= 1)
         {
           int count = values.Count;
           switch (count)
           {
             case 1:
               // A single inactive string fits the condition layout; any other item type or an
               // active list falls through to the encoder.
               if (!values.GetActive() && values.Item(0) is string)
               {
                 this.WriteCondition(new CellRecord4(format));
                 return;
               }
               break;
             case 2:
               if (!values.GetActive() && values.Item(0) is string && values.Item(1) is string)
               {
                 this.WriteCondition(new CellRecord4(format));
                 return;
               }
               break;
           }
           // Reached for three or more items, or when the one- or two-item tests above fail.
           this.encoder = new RecordEncoder();
           this.encoder.pbx(format);
         }
         else
         {
           this.WriteCondition(new CellRecord4(format));
           return;
         }
         break;
     }
 
     // The default layout sizes fxh from fxk, stores the format's aric value in byte 0, and sets
     // four constant bytes.
     this.fxh = new byte[(int) this.fxk()];
     this.fxh[0] = (byte) format.aric();
     this.fxh[2] = (byte) 1;
     this.fxh[5] = (byte) 2;
     this.fxh[12] = (byte) 40;
     this.fxh[13] = (byte) 64;
   }
 
   /// <summary>
   /// Grows the record size for each operand string that is not a known code, then fills fxh: bytes
   /// 0 to 3 come from the condition, the operand slots follow at 4 and 14, and the strings come
   /// after byte 24.
   /// </summary>
   private void WriteCondition(CellRecord4 condition) {
     int errorCode = -1;
     int secondErrorCode = -1;
     string first = (string) null;
     string second = (string) null;
     if (!condition.amnl())
     {
       if (condition.amne != CellKind3.None && condition.amnh is string)
       {
         first = (string) condition.amnh;
         bool found = false;
         // Only text that starts with '#' is looked up; an empty string skips the lookup and adds
         // 1 byte.
         if (first.Length > 0 && first[0] == '#')
         {
           // The table is built once and cached in a static field, so every writer shares it.
           if (LookupTables.bbwc == null)
           {
             LookupTables.bbwc = new Dictionary<string, int>(7)
             {
               {RecordTableEnumerator.b("", (byte) 7), 0},
               {RecordTableEnumerator.b("", (byte) 7), 1},
               {RecordTableEnumerator.b("", (byte) 7), 2},
               {RecordTableEnumerator.b("", (byte) 7), 3},
               {RecordTableEnumerator.b("", (byte) 7), 4},
               {RecordTableEnumerator.b("", (byte) 7), 5},
               {RecordTableEnumerator.b("", (byte) 7), 6}
             };
           }
           int index;
           if (LookupTables.bbwc.TryGetValue(first, out index))
           {
             found = true;
             switch (index)
             {
               case 0:
                 errorCode = 7;
                 break;
               case 1:
                 errorCode = 42;
                 break;
               case 2:
                 errorCode = 29;
                 break;
               case 3:
                 errorCode = 0;
                 break;
               case 4:
                 errorCode = 36;
                 break;
               case 5:
                 errorCode = 23;
                 break;
               case 6:
                 errorCode = 15;
                 break;
               default:
                 found = false;
                 break;
             }
           }
         }
         // An unmatched string adds one flag byte plus two bytes per UTF-16 char; "abc" gives 24 +
         // 2*3 + 1 = 31.
         if (!found)
           this.fxl((short) ((int) this.fxk() + 2 * first.Length + 1));
       }
       if (condition.amnf != CellKind3.None && condition.amng is string)
       {
         second = (string) condition.amng;
         bool found = false;
         if (second.Length > 0 && second[0] == '#' && first != null)
         {
           if (LookupTables.bbwd == null)
           {
             LookupTables.bbwd = new Dictionary<string, int>(7)
             {
               {RecordTableEnumerator.b("", (byte) 7), 0},
               {RecordTableEnumerator.b("", (byte) 7), 1},
               {RecordTableEnumerator.b("", (byte) 7), 2},
               {RecordTableEnumerator.b("", (byte) 7), 3},
               {RecordTableEnumerator.b("", (byte) 7), 4},
               {RecordTableEnumerator.b("", (byte) 7), 5},
               {RecordTableEnumerator.b("", (byte) 7), 6}
             };
           }
           int index;
           if (LookupTables.bbwd.TryGetValue(first, out index))
           {
             found = true;
             switch (index)
             {
               case 0:
                 errorCode = 7;
                 break;
               case 1:
                 errorCode = 42;
                 break;
               case 2:
                 errorCode = 29;
                 break;
               case 3:
                 errorCode = 0;
                 break;
               case 4:
                 errorCode = 36;
                 break;
               case 5:
                 errorCode = 23;
                 break;
               case 6:
                 errorCode = 15;
                 break;
               default:
                 found = false;
                 break;
             }
           }
         }
         if (!found)
           this.fxl((short) ((int) this.fxk() + 2 * second.Length + 1));
       }
     }
 
     // fxk is read only after both size adjustments, so the buffer already has room for the
     // strings.
     this.fxh = new byte[(int) this.fxk()];
     this.fxh[0] = (byte) condition.amnc;
     Array.Copy((Array) BitConverter.GetBytes(condition.amnd), 0, (Array) this.fxh, 2, 2);
     // With no first operand value, nothing further is written if amnl is true; otherwise byte 2
     // becomes 4, Equal and NotEqual set byte 4, and byte 5 is 2.
     if (condition.amnh == null)
     {
       if (condition.amnl())
         return;
       this.fxh[2] = (byte) 4;
       switch (condition.amne)
       {
         case CellKind3.Equal:
           this.fxh[4] = (byte) 12;
           break;
         case CellKind3.NotEqual:
           this.fxh[4] = (byte) 14;
           break;
       }
       this.fxh[5] = (byte) 2;
       return;
     }
 
     if (condition.amne != CellKind3.None)
       this.WriteOperand(4, condition.amne, condition.amnh, errorCode);
     if (condition.amnf != CellKind3.None)
       this.WriteOperand(14, condition.amnf, condition.amng, secondErrorCode);
 
     int offset = 24;
     // A matched code stands in for the text, so no strings are appended.
     if (errorCode != -1)
       return;
     if (first != null)
     {
       this.fxh[24] = (byte) 1;
       Array.Copy((Array) Encoding.Unicode.GetBytes(first), 0, (Array) this.fxh, 25, first.Length * 2);
       // After "abc", offset = 24 + 1 + 6 = 31, where the second string's flag byte goes.
       offset += 1 + first.Length * 2;
     }
     if (second != null)
     {
       this.fxh[offset] = (byte) 1;
       Array.Copy((Array) Encoding.Unicode.GetBytes(second), 0, (Array) this.fxh, offset + 1, second.Length * 2);
     }
   }
 
   /// <summary>
   /// Fills one operand slot: a type byte at offset, an operator code at offset+1, and value bytes
   /// from offset+2.
   /// </summary>
   private void WriteOperand(int offset, CellKind3 kind, object value, int errorCode) {
     switch (kind)
     {
       case CellKind3.LessOrEqual:
         this.fxh[offset + 1] = (byte) 3;
         break;
       case CellKind3.Less:
         this.fxh[offset + 1] = (byte) 1;
         break;
       case CellKind3.Equal:
         this.fxh[offset + 1] = (byte) 2;
         break;
       case CellKind3.Greater:
         this.fxh[offset + 1] = (byte) 4;
         break;
       case CellKind3.NotEqual:
         this.fxh[offset + 1] = (byte) 5;
         break;
       case CellKind3.GreaterOrEqual:
         this.fxh[offset + 1] = (byte) 6;
         break;
     }
 
     // A matched code uses type 8, like a Boolean, with the code at offset+2 and a 1 at offset+3.
     if (errorCode != -1)
     {
       this.fxh[offset] = (byte) 8;
       this.fxh[offset + 2] = (byte) errorCode;
       this.fxh[offset + 3] = (byte) 1;
       return;
     }
 
     // Value types other than Boolean, Int32, Double and String leave the slot's type byte
     // unchanged.
     TypeCode typeCode = Type.GetTypeCode(value.GetType());
     switch (typeCode)
     {
       case TypeCode.Boolean:
         this.fxh[offset] = (byte) 8;
         this.fxh[offset + 2] = (byte) (((bool) value) ? 1 : 0);
         break;
       case TypeCode.Int32:
         this.fxh[offset] = (byte) 4;
         // An Int32 is widened to double, so both numeric kinds share type 4 and the 8-byte
         // layout.
         Array.Copy((Array) BitConverter.GetBytes((double) (int) value), 0, (Array) this.fxh, offset + 2, 8);
         break;
       case TypeCode.Double:
         this.fxh[offset] = (byte) 4;
         Array.Copy((Array) BitConverter.GetBytes((double) value), 0, (Array) this.fxh, offset + 2, 8);
         break;
       case TypeCode.String:
         this.fxh[offset] = (byte) 6;
         // Only the length is stored here; WriteCondition appends the characters after byte 24.
         this.fxh[offset + 6] = (byte) ((string) value).Length;
         break;
     }
   }
 }
