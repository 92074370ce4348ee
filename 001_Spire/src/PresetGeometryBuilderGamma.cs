/*
 * Assembles a small fixed shape description and returns it as a GeometryXmlWriter. Unlike the
 * other builders it has no adjust values and no cell items. It fills seven fields, six adjust
 * items and a three-pair path, then passes them with two link items to the constructor.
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

class PresetGeometryBuilderGamma {
    /// <summary>
    /// Passes an empty adjust array but null for the cell items, while both other builders pass a
    /// one-element cell array.
    /// </summary>
    public static GeometryXmlWriter CreateSmallGeometry() {
        PackedField[] fieldArray;
        GeometryXmlWriter.AdjustItem[] adjustItemArray;
        GeometryPath[] pathArray;
        ByteKind[] kinds;
        int key = 15;

        Spire.Presentation.ShapeAdjust[] adjusts=new Spire.Presentation.ShapeAdjust[0];

        // All seven fields use ByteCode 0 and only simple ratios. The first three are unflagged
        // and divide by 12 (7/12, 7/12, 11/12), while the flagged last four use 3/4, 1/2, 1/4 and
        // 1/12.
        fieldArray=new PackedField[7];
        fieldArray[0] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329603L,7L,12L,false)
            ;
        fieldArray[1] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329602L,7L,12L,false)
            ;
        fieldArray[2] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329603L,11L,12L,false)
            ;
        fieldArray[3] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329601L,3L,4L,true)
            ;
        fieldArray[4] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329601L,1L,2L,true)
            ;
        fieldArray[5] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329601L,1L,4L,true)
            ;
        fieldArray[6] = new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",key),(ByteCode)(byte)0,-27273042329602L,1L,12L,true)
            ;

        PackedField[] fields = fieldArray;

        // Item 5 is the only triple with a third value of 0. Items 2, 0 and 4 supply the three
        // path pairs below.
        adjustItemArray=new GeometryXmlWriter.AdjustItem[6];
        adjustItemArray[0] = new GeometryXmlWriter.AdjustItem(-27273042329608L,-27273042329609L,-27273042329615L);
        adjustItemArray[1] = new GeometryXmlWriter.AdjustItem(-27273042329608L,-27273042329607L,-27273042329616L);
        adjustItemArray[2] = new GeometryXmlWriter.AdjustItem(-27273042329608L,-27273042329611L,-27273042329617L);
        adjustItemArray[3] = new GeometryXmlWriter.AdjustItem(-27273042329606L,-27273042329611L,-27273042329617L);
        adjustItemArray[4] = new GeometryXmlWriter.AdjustItem(-27273042329610L,-27273042329611L,-27273042329617L);
        adjustItemArray[5] = new GeometryXmlWriter.AdjustItem(-27273042329606L,-27273042329607L,0L);
        GeometryXmlWriter.AdjustItem[] adjustItems = adjustItemArray;

        pathArray=new GeometryPath[1];
        GeometryPath[] paths = pathArray;

        int pathIndex = 0;
        // Entry 0 is kind 1 and entries 1 and 2 are kind 2, matching the three coordinate pairs.
        kinds = new ByteKind[4];
        kinds[0] = (ByteKind)(1);
        kinds[1] = (ByteKind)(2);
        kinds[2] = (ByteKind)(2);
        // Six values form three pairs, equal to the first two values of adjust items 2, 0 and 4 in
        // that order. Unlike the other builders, there are no alternating pairs.
        paths[pathIndex] = new GeometryPath(kinds,new long[]{-27273042329608L,-27273042329611L,-27273042329608L,-27273042329609L,-27273042329610L,-27273042329611L},0L,0L,(ByteFlag)(byte)(1),true,true)
            ;

        return new GeometryXmlWriter(adjusts,fields,adjustItems,(GeometryXmlWriter.CellItem[])null,pathArray,new GeometryXmlWriter.LinkItem(-27273042329618L,-27273042329612L),new GeometryXmlWriter.LinkItem(-27273042329613L,-27273042329614L));
    }
}
