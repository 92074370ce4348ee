/*
 * Assembles one fixed shape description and returns it as a GeometryXmlWriter. One static method
 * fills several local arrays with constants: named default adjust values, a list of computed
 * fields, adjust items, one cell item and one path. It then passes all of them, plus two link
 * items, to a single GeometryXmlWriter constructor call. Nothing is kept between calls, so each
 * call builds fresh arrays. The only ordering rule is that every array slot must be filled before
 * the constructor runs.
 */
using System.Drawing;
using System.IO;
using System.Web;
using Spire.License;
using Color = System.Drawing.Color;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation.ActiveX;
using Spire.Presentation.Exceptions;
using Stream = System.IO.Stream;

/// <summary>
/// Has no fields, only the static factory, so callers need no instance and share no state through
/// it.
/// </summary>
class PresetGeometryBuilderAlpha {
    /// <summary>
    /// Builds the result purely from literals. The arrays are written in place and then handed to
    /// the constructor in the order adjusts, fields, adjust items, cell items, paths, then the two
    /// link items.
    /// </summary>
    public static GeometryXmlWriter CreateWideGeometry() {
        Spire.Presentation.ShapeAdjust[] adjustArray;
        PackedField[] fieldArray;
        GeometryXmlWriter.AdjustItem[] adjustItemArray;
        GeometryXmlWriter.CellItem[] cellItemArray;
        GeometryPath[] pathArray;
        ByteKind[] kinds;
        // This same key goes into every name call in this method, so all name arguments here come
        // from identical calls.
        int key = 8;
        // There is exactly one adjust value, with default 37500. Adding another means growing this
        // array and choosing a value for it.
        adjustArray=new Spire.Presentation.ShapeAdjust[1];
        adjustArray[0] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),37500L);
        Spire.Presentation.ShapeAdjust[] adjusts = adjustArray;

        // Holds 27 entries. Each one takes a name, a ByteCode value, three long operands and a
        // boolean flag, and the array length must match the highest index written.
        fieldArray=new PackedField[27];
        // Field 0 is the only one using ByteCode 11 and the positive constant 27273042316901. The
        // cell item below repeats that constant together with the 0 and 50000 seen here.
        fieldArray[0] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)11,0L,27273042316901L,50000L,false)
            ;
        fieldArray[1] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)7,-27273042329634L,2700000L,0L,false)
            ;
        // ByteCode 1 fields come in mirrored pairs that share a first operand and swap the other
        // two, such as (A, 0, B) and (A, B, 0). Fields 5/6 follow the same pattern, as do the runs
        // 13–16 and 17–20.
        fieldArray[2] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,0L,-27273042329613L,false)
            ;
        fieldArray[3] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,-27273042329613L,0L,false)
            ;
        fieldArray[4] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)13,-27273042329635L,2700000L,0L,false)
            ;
        fieldArray[5] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,0L,-27273042329616L,false)
            ;
        fieldArray[6] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,-27273042329616L,0L,false)
            ;
        // Fields 7 to 12 use ByteCode 0 with a fixed last operand, 50000 for fields 7 and 8 and
        // 100000 for fields 9 to 12. Fields 9–12 pair two references with the same two middle
        // values, 92388 and 38268.
        fieldArray[7] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329634L,-27273042329612L,50000L,false)
            ;
        fieldArray[8] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329635L,-27273042329612L,50000L,false)
            ;
        fieldArray[9] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329619L,92388L,100000L,false)
            ;
        fieldArray[10] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329619L,38268L,100000L,false)
            ;
        fieldArray[11] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329620L,92388L,100000L,false)
            ;
        fieldArray[12] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329620L,38268L,100000L,false)
            ;
        fieldArray[13] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,0L,-27273042329621L,false)
            ;
        fieldArray[14] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,0L,-27273042329622L,false)
            ;
        fieldArray[15] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,-27273042329622L,0L,false)
            ;
        fieldArray[16] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,-27273042329621L,0L,false)
            ;
        fieldArray[17] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,0L,-27273042329623L,false)
            ;
        fieldArray[18] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,0L,-27273042329624L,false)
            ;
        fieldArray[19] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,-27273042329624L,0L,false)
            ;
        fieldArray[20] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,-27273042329623L,0L,false)
            ;
        fieldArray[21] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,0L,-27273042329620L,false)
            ;
        // The last five fields are the only ones with the flag set, and they use small operand
        // pairs: 1 and 2, 1 and 2, 1 and 4, 1 and 2, 3 and 4. The same five entries close the
        // field list in PresetGeometryBuilderBeta.
        fieldArray[22] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329602L,1L,2L,true)
            ;
        fieldArray[23] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329603L,1L,2L,true)
            ;
        fieldArray[24] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329601L,1L,4L,true)
            ;
        fieldArray[25] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329601L,1L,2L,true)
            ;
        fieldArray[26] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329601L,3L,4L,true)
            ;


        PackedField[] fields = fieldArray;

        // Holds eight triples. The first two values of each triple reappear as one pair in the
        // path coordinates below, so changing them here without changing the path breaks that
        // match. Item 0 is the only one whose third value is 0.
        adjustItemArray=new GeometryXmlWriter.AdjustItem[8];
        adjustItemArray[0] = new GeometryXmlWriter.AdjustItem(-27273042329610L,-27273042329607L,0L);
        adjustItemArray[1] = new GeometryXmlWriter.AdjustItem(-27273042329615L,-27273042329618L,-27273042329636L);
        adjustItemArray[2] = new GeometryXmlWriter.AdjustItem(-27273042329606L,-27273042329611L,-27273042329636L);
        adjustItemArray[3] = new GeometryXmlWriter.AdjustItem(-27273042329614L,-27273042329618L,-27273042329636L);
        adjustItemArray[4] = new GeometryXmlWriter.AdjustItem(-27273042329608L,-27273042329607L,-27273042329637L);
        adjustItemArray[5] = new GeometryXmlWriter.AdjustItem(-27273042329614L,-27273042329617L,-27273042329638L);
        adjustItemArray[6] = new GeometryXmlWriter.AdjustItem(-27273042329606L,-27273042329609L,-27273042329638L);
        adjustItemArray[7] = new GeometryXmlWriter.AdjustItem(-27273042329615L,-27273042329617L,-27273042329638L);

        GeometryXmlWriter.AdjustItem[] adjustItems = adjustItemArray;

        cellItemArray=new GeometryXmlWriter.CellItem[1];
        // The first argument is false and the next three are long.MaxValue. These are followed by
        // the constants of field 0 (27273042316901, 0, 50000) and two references.
        cellItemArray[0] = new GeometryXmlWriter.CellItem(false,long.MaxValue,long.MaxValue,long.MaxValue,27273042316901L,0L,50000L,-27273042329606L,-27273042329633L)
            ;
        GeometryXmlWriter.CellItem[] cellItems = cellItemArray;

        pathArray=new GeometryPath[1];
        // The two variables name the same array, so the assignment through paths below is what
        // fills the pathArray passed to the constructor.
        GeometryPath[] paths = pathArray;

        int pathIndex = 0;
        // Entry 0 gets kind 1 and entries 1 to 15 get kind 2, giving 16 set entries for the 16
        // coordinate pairs that follow.
        kinds = new ByteKind[17];
        kinds[0] = (ByteKind)(1);
        kinds[1] = (ByteKind)(2);
        kinds[2] = (ByteKind)(2);
        kinds[3] = (ByteKind)(2);
        kinds[4] = (ByteKind)(2);
        kinds[5] = (ByteKind)(2);
        kinds[6] = (ByteKind)(2);
        kinds[7] = (ByteKind)(2);
        kinds[8] = (ByteKind)(2);
        kinds[9] = (ByteKind)(2);
        kinds[10] = (ByteKind)(2);
        kinds[11] = (ByteKind)(2);
        kinds[12] = (ByteKind)(2);
        kinds[13] = (ByteKind)(2);
        kinds[14] = (ByteKind)(2);
        kinds[15] = (ByteKind)(2);
        // Holds 32 values, read as 16 pairs, one per set kind entry. Every even-numbered pair
        // equals the first two values of an adjust item, in the order 4, 5, 6, 7, 0, 1, 2, 3. The
        // odd pairs use only the constants -27273042329625 to -27273042329632. The trailing
        // arguments 0, 0, flag 1, true, true are the same in all three builders.
        paths[pathIndex] = new GeometryPath(kinds,new long[]{-27273042329608L,-27273042329607L,-27273042329625L,-27273042329630L,-27273042329614L,-27273042329617L,-27273042329626L,-27273042329629L,-27273042329606L,-27273042329609L,-27273042329627L,-27273042329629L,-27273042329615L,-27273042329617L,-27273042329628L,-27273042329630L,-27273042329610L,-27273042329607L,-27273042329628L,-27273042329631L,-27273042329615L,-27273042329618L,-27273042329627L,-27273042329632L,-27273042329606L,-27273042329611L,-27273042329626L,-27273042329632L,-27273042329614L,-27273042329618L,-27273042329625L,-27273042329631L},0L,0L,(ByteFlag)(byte)(1),true,true)
            ;

        // Both link items are built only from constants that also appear in the odd-numbered path
        // pairs.
        return new GeometryXmlWriter(adjusts,fields,adjustItems,cellItems,pathArray,new GeometryXmlWriter.LinkItem(-27273042329625L,-27273042329629L),new GeometryXmlWriter.LinkItem(-27273042329628L,-27273042329632L));
    }
}
