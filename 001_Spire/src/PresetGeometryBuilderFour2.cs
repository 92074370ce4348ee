/// <summary>
/// Builds a fixed preset geometry description and returns it as a new GeometryXmlWriter that has no
/// adjustment values and no cell entries. The single static method fills literal tables of
/// PackedField guides, AdjustItem entries and three GeometryPath outlines, then passes them with
/// two LinkItem pairs to the writer constructor. Nothing is kept between calls, so each call
/// allocates fresh arrays and a fresh writer.
/// </summary>
internal class PresetGeometryBuilderFour2 {
public static GeometryXmlWriter BuildPresetGeometryFour(){
// Stays null rather than empty and reaches the writer constructor as null.
GeometryXmlWriter.CellItem[] aRoot=null;
// A zero-length array, so this shape carries no adjustment values.
var adjusts=new Spire.Presentation.ShapeAdjust[0]{};
// Seven guides, all with ByteCode 0 and all passing the literal 3 to the b call. The two false
// entries come first and the five true ones follow, and their last two operands are only the pairs
// (3, 4), (1, 2) and (1, 4).
var guides=new PackedField[]{new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",3),(ByteCode)(byte)0,-27273042329602,3,4,false),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",3),(ByteCode)(byte)0,-27273042329603,3,4,false),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",3),(ByteCode)(byte)0,-27273042329601,3,4,true),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",3),(ByteCode)(byte)0,-27273042329601,1,2,true),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",3),(ByteCode)(byte)0,-27273042329601,1,4,true),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",3),(ByteCode)(byte)0,-27273042329602,1,4,true),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",3),(ByteCode)(byte)0,-27273042329603,1,4,true)};
var cxnls=new GeometryXmlWriter.AdjustItem[]{new GeometryXmlWriter.AdjustItem(-27273042329606,-27273042329609,-27273042329614),new GeometryXmlWriter.AdjustItem(-27273042329608,
-27273042329607,-27273042329615),new GeometryXmlWriter.AdjustItem(-27273042329606,-27273042329611,-27273042329616),new GeometryXmlWriter.AdjustItem(
-27273042329610,-27273042329607,0L)};
// paths[0] and paths[2] use the same kinds and the same eight values, and differ only in the flag
// and the two trailing booleans (1, false, false against 0, true, true).
var paths=new GeometryPath[3];paths[0]=new GeometryPath(new ByteKind[]{(ByteKind)1,(ByteKind)2,(ByteKind)2,(ByteKind)2,(ByteKind)0},
new long[]{0,1,1,0,2,1,1,2},2,2,(ByteFlag)(byte)1,false,false);
// A two-kind path over four values, with flag 0 and the booleans true, false.
paths[1]=new GeometryPath(new ByteKind[]{(ByteKind)1,(ByteKind)2},new long[]{0,1,2,1},2,2,(ByteFlag)(byte)0,true,false);
paths[2]=new GeometryPath(new ByteKind[]{(ByteKind)1,(ByteKind)2,(ByteKind)2,(ByteKind)2,(ByteKind)0},new long[]{0,1,1,0,2,1,1,2},
2,2,(ByteFlag)(byte)0,true,true);
return new GeometryXmlWriter(adjusts,guides,cxnls,aRoot,paths,new GeometryXmlWriter.LinkItem(-27273042329617,-27273042329618),new GeometryXmlWriter.LinkItem(
-27273042329612,-27273042329613));}
/// <summary>
/// Does nothing, because the builder is used only through its static method.
/// </summary>
public PresetGeometryBuilderFour2(){}}
