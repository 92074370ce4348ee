/// <summary>
/// Builds a third fixed preset geometry as a GeometryXmlWriter from literal tables: one adjustment,
/// PackedField guides, three AdjustItem entries, one CellItem and two outlines that share the same
/// values. The method assigns each table once and forwards them with two LinkItem pairs to the
/// writer constructor. Each call returns a freshly built writer with its own arrays.
/// </summary>
internal class PresetGeometryBuilderThree3 {
/// <summary>
/// The locals are filled in the same order the writer constructor takes them.
/// </summary>
public static GeometryXmlWriter BuildPresetGeometryThree(){Spire.Presentation.ShapeAdjust[] adjusts;PackedField[] guides;GeometryXmlWriter.AdjustItem[] cxnls;GeometryXmlWriter.CellItem[] aRoot;GeometryPath[] paths;
// Every b call in this method receives this same value, so this line is the single place to change
// that argument.
int width=1;
// The single adjustment, created with the value 8333.
adjusts=new Spire.Presentation.ShapeAdjust[]{new Spire.Presentation.ShapeAdjust(
Spire.Presentation.Collections.TextLineFormatCollection.b("",width),8333)};
// The second guide, ByteCode 11 with operands 0, 27273042316901 and -27273042329612, reappears as
// the CellItem's fifth to seventh arguments, with the first two swapped, so the two must be edited
// together. The three entries whose last argument is true close the list, with operand pairs (1,
// 4), (1, 2) and (3, 4).
guides=new PackedField[]{new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,50000,-27273042329603,-27273042329604,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)11,0,27273042316901,-27273042329612,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329604,-27273042329613,100000,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329611,0,-27273042329614,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)7,-27273042329602,2700000,0,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)13,-27273042329614,2700000,0,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329610,0,-27273042329616,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329614,0,-27273042329617,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329611,-27273042329617,-27273042329614,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329601,1,4,true),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329601,1,2,true),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329601,3,4,true)};
// Three AdjustItem entries, and every one has a non-zero third value.
cxnls=new GeometryXmlWriter.AdjustItem[]{new GeometryXmlWriter.AdjustItem(-27273042329610,-27273042329609,-27273042329621),new GeometryXmlWriter.AdjustItem(-27273042329608,
-27273042329607,-27273042329622),new GeometryXmlWriter.AdjustItem(-27273042329610,-27273042329611,-27273042329623)};
// Here long.MaxValue fills slots two to four, and the repeated guide numbers follow in slots five
// to seven.
aRoot=new GeometryXmlWriter.CellItem[]{new GeometryXmlWriter.CellItem(false,9223372036854775807,9223372036854775807,9223372036854775807,
27273042316901,0,-27273042329612,-27273042329608,-27273042329614)};
// Both paths use the same twelve values, which match two for each kind 1 or 2 and four for each
// kind 3. The first path ends with kind 0 and passes flag 1 with false, false. The second omits
// that closing kind 0 and passes flag 0 with true, true.
paths=new GeometryPath[]{new GeometryPath(new ByteKind[]{(ByteKind)1,(ByteKind)3,(ByteKind)2,(ByteKind)3,(ByteKind)0},new long[]{-27273042329610,
-27273042329611,-27273042329602,-27273042329614,-27273042329621,-27273042329621,-27273042329608,-27273042329614,-27273042329602,
-27273042329614,-27273042329622,-27273042329621},0,0,(ByteFlag)(byte)1,false,false),new GeometryPath(new ByteKind[]{(ByteKind)1,(ByteKind)3,(ByteKind)2,(ByteKind)3},new long[]{-27273042329610,
-27273042329611,-27273042329602,-27273042329614,-27273042329621,-27273042329621,-27273042329608,-27273042329614,-27273042329602,
-27273042329614,-27273042329622,-27273042329621},0,0,(ByteFlag)(byte)0,true,true)};
// The first value of the second LinkItem, -27273042329610, is also the first value of both paths
// and of two AdjustItem entries.
return new GeometryXmlWriter(adjusts,guides,cxnls,aRoot,paths,new GeometryXmlWriter.LinkItem(-27273042329618,-27273042329619),new GeometryXmlWriter.LinkItem(
-27273042329610,-27273042329620));}
/// <summary>
/// Empty. All work happens in the static builder.
/// </summary>
public PresetGeometryBuilderThree3(){}}
