/*
 * Assembles a second fixed shape description and returns it as a GeometryXmlWriter, using the same
 * pattern as PresetGeometryBuilderAlpha but with larger tables. The method fills two named adjust
 * values and 36 computed fields. It then adds ten adjust items, one cell item and a single
 * 20-segment path, and passes everything with two link items to one constructor call. No state is
 * shared between calls, and every array must be filled before the constructor runs.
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
/// Has no fields, only the static factory, so each call is independent of any other.
/// </summary>
class PresetGeometryBuilderBeta {
    /// <summary>
    /// Returns a new writer each time. Its arrays are local and are filled in place before being
    /// passed to GeometryXmlWriter in the fixed order adjusts, fields, adjust items, cell items,
    /// paths, then the links.
    /// </summary>
    public static GeometryXmlWriter CreateDoubleGeometry() {
        Spire.Presentation.ShapeAdjust[] adjustArray;
        PackedField[] fieldArray;
        GeometryXmlWriter.AdjustItem[] adjustItemArray;
        GeometryXmlWriter.CellItem[] cellItemArray;
        GeometryPath[] pathArray;
        ByteKind[] kinds;
        // Every name call in this method gets this same key, so it differs from the other
        // builders' keys but is constant within the method.
        int key = 11;

        // Two adjust values with defaults 42533 and 105146. Their order matters wherever the
        // writer reads them by position.
        adjustArray=new Spire.Presentation.ShapeAdjust[2];
        adjustArray[0] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),42533L);
        adjustArray[1] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),105146L);
        Spire.Presentation.ShapeAdjust[] adjusts = adjustArray;

        // Holds 36 entries. Each one takes a name, a ByteCode value, three long operands and a
        // flag, and the length must equal the highest index written plus one.
        fieldArray=new PackedField[36];
        // Field 0 matches Alpha's field 0 exactly: ByteCode 11 with 0, 27273042316901 and 50000.
        // The cell item below repeats these constants.
        fieldArray[0] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)11,0L,27273042316901L,50000L,false)
            ;
        // This is the only field using the positive constant 27273042316902, one more than the
        // constant in field 0, over 100000.
        fieldArray[1] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329643L,27273042316902L,100000L,false)
            ;
        // Fields 2 and 3 share a first reference and take 95106 and 58779 over 100000. Fields 18
        // and 19 reuse the same pair of values on another reference.
        fieldArray[2] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329613L,95106L,100000L,false)
            ;
        fieldArray[3] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329613L,58779L,100000L,false)
            ;
        // Fields 4 to 7 form a mirrored ByteCode 1 set on one first operand: (A, 0, B), (A, 0, C),
        // (A, C, 0), (A, B, 0). Fields 10 to 13 repeat this shape on another first operand.
        fieldArray[4] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,0L,-27273042329614L,false)
            ;
        fieldArray[5] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,0L,-27273042329615L,false)
            ;
        fieldArray[6] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,-27273042329615L,0L,false)
            ;
        fieldArray[7] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,-27273042329614L,0L,false)
            ;
        // Fields 8 and 9 take 80902 and 30902 over 100000. Fields 16 and 17 reuse those two values
        // on a different reference.
        fieldArray[8] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329644L,80902L,100000L,false)
            ;
        fieldArray[9] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329644L,30902L,100000L,false)
            ;
        fieldArray[10] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,0L,-27273042329620L,false)
            ;
        fieldArray[11] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,0L,-27273042329621L,false)
            ;
        fieldArray[12] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,-27273042329621L,0L,false)
            ;
        fieldArray[13] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,-27273042329620L,0L,false)
            ;
        // Fields 14 and 15 divide by 50000, with -27273042329612 as the middle operand, matching
        // the shape of Alpha's fields 7 and 8.
        fieldArray[14] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329613L,-27273042329612L,50000L,false)
            ;
        fieldArray[15] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329644L,-27273042329612L,50000L,false)
            ;
        fieldArray[16] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329626L,80902L,100000L,false)
            ;
        fieldArray[17] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329626L,30902L,100000L,false)
            ;
        fieldArray[18] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329627L,95106L,100000L,false)
            ;
        fieldArray[19] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329627L,58779L,100000L,false)
            ;
        // Fields 20 to 25 list three (A, 0, X) entries and then the same three mirrored as (A, X,
        // 0) in reverse order.
        fieldArray[20] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,0L,-27273042329626L,false)
            ;
        fieldArray[21] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,0L,-27273042329628L,false)
            ;
        fieldArray[22] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,0L,-27273042329629L,false)
            ;
        fieldArray[23] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,-27273042329629L,0L,false)
            ;
        fieldArray[24] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,-27273042329628L,0L,false)
            ;
        fieldArray[25] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329606L,-27273042329626L,0L,false)
            ;
        // Fields 26 to 29 repeat that nested mirrored shape on the second first operand. Field 30
        // has no mirrored partner.
        fieldArray[26] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,0L,-27273042329630L,false)
            ;
        fieldArray[27] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,0L,-27273042329631L,false)
            ;
        fieldArray[28] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,-27273042329631L,0L,false)
            ;
        fieldArray[29] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,-27273042329630L,0L,false)
            ;
        fieldArray[30] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)1,-27273042329607L,0L,-27273042329627L,false)
            ;
        // The closing five flagged entries are identical to Alpha's last five, with small operand
        // pairs 1/2, 1/2, 1/4, 1/2 and 3/4.
        fieldArray[31] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329602L,1L,2L,true)
            ;
        fieldArray[32] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329603L,1L,2L,true)
            ;
        fieldArray[33] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329601L,1L,4L,true)
            ;
        fieldArray[34] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329601L,1L,2L,true)
            ;
        fieldArray[35] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329601L,3L,4L,true)
            ;


        PackedField[] fields = fieldArray;

        // Holds ten triples. Items 0 and 1 end in 0 and the rest end in a reference. The first two
        // values of each triple recur as one pair in the path coordinates, so the two lists must
        // be edited together.
        adjustItemArray=new GeometryXmlWriter.AdjustItem[10];
        adjustItemArray[0] = new GeometryXmlWriter.AdjustItem(-27273042329619L,-27273042329623L,0L);
        adjustItemArray[1] = new GeometryXmlWriter.AdjustItem(-27273042329619L,-27273042329624L,0L);
        adjustItemArray[2] = new GeometryXmlWriter.AdjustItem(-27273042329618L,-27273042329625L,-27273042329645L);
        adjustItemArray[3] = new GeometryXmlWriter.AdjustItem(-27273042329606L,-27273042329611L,-27273042329645L);
        adjustItemArray[4] = new GeometryXmlWriter.AdjustItem(-27273042329617L,-27273042329625L,-27273042329645L);
        adjustItemArray[5] = new GeometryXmlWriter.AdjustItem(-27273042329616L,-27273042329624L,-27273042329646L);
        adjustItemArray[6] = new GeometryXmlWriter.AdjustItem(-27273042329616L,-27273042329623L,-27273042329646L);
        adjustItemArray[7] = new GeometryXmlWriter.AdjustItem(-27273042329617L,-27273042329622L,-27273042329647L);
        adjustItemArray[8] = new GeometryXmlWriter.AdjustItem(-27273042329606L,-27273042329609L,-27273042329647L);
        adjustItemArray[9] = new GeometryXmlWriter.AdjustItem(-27273042329618L,-27273042329622L,-27273042329647L);

        GeometryXmlWriter.AdjustItem[] adjustItems = adjustItemArray;

        cellItemArray=new GeometryXmlWriter.CellItem[1];
        // Has the same shape as Alpha's cell item: false, three long.MaxValue values, then the
        // constants of field 0 and two references, ending in -27273042329642 here.
        cellItemArray[0] = new GeometryXmlWriter.CellItem(false,long.MaxValue,long.MaxValue,long.MaxValue,27273042316901L,0L,50000L,-27273042329606L,-27273042329642L)
            ;
        GeometryXmlWriter.CellItem[] cellItems = cellItemArray;

        pathArray=new GeometryPath[1];
        // Names the same array as pathArray, so the write through paths below fills the array
        // handed to the constructor.
        GeometryPath[] paths = pathArray;

        int pathIndex = 0;
        // Entry 0 is kind 1 and entries 1 to 19 are kind 2, giving 20 set entries for the 20
        // coordinate pairs below.
        kinds = new ByteKind[21];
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
        kinds[16] = (ByteKind)(2);
        kinds[17] = (ByteKind)(2);
        kinds[18] = (ByteKind)(2);
        kinds[19] = (ByteKind)(2);
        // Holds 40 values, read as 20 pairs, one per set kind entry. Every even-numbered pair
        // equals the first two values of an adjust item, in the order 6, 7, 8, 9, 0, 1, 2, 3, 4,
        // 5, so each item is used once. The odd pairs use constants from -27273042329632 to
        // -27273042329641 and -27273042329607.
        paths[pathIndex] = new GeometryPath(kinds,new long[]{-27273042329616L,-27273042329623L,-27273042329633L,-27273042329639L,-27273042329617L,-27273042329622L,-27273042329634L,-27273042329638L,-27273042329606L,-27273042329609L,-27273042329635L,-27273042329638L,-27273042329618L,-27273042329622L,-27273042329636L,-27273042329639L,-27273042329619L,-27273042329623L,-27273042329637L,-27273042329607L,-27273042329619L,-27273042329624L,-27273042329636L,-27273042329640L,-27273042329618L,-27273042329625L,-27273042329635L,-27273042329641L,-27273042329606L,-27273042329611L,-27273042329634L,-27273042329641L,-27273042329617L,-27273042329625L,-27273042329633L,-27273042329640L,-27273042329616L,-27273042329624L,-27273042329632L,-27273042329607L},0L,0L,(ByteFlag)(byte)(1),true,true)
            ;

        // The link items are exactly odd path pairs 1 (-…633, -…639) and 11 (-…636, -…640).
        return new GeometryXmlWriter(adjusts,fields,adjustItems,cellItems,pathArray,new GeometryXmlWriter.LinkItem(-27273042329633L,-27273042329639L),new GeometryXmlWriter.LinkItem(-27273042329636L,-27273042329640L));
    }
}
