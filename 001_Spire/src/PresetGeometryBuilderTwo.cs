/// <summary>
/// Builds a fourth fixed preset geometry as a GeometryXmlWriter, with one adjustment, a long
/// PackedField guide list, four AdjustItem entries, one CellItem and a single outline of thirteen
/// kinds. The method only assembles literal tables and forwards them, with two LinkItem pairs, to
/// the writer constructor in the order adjusts, guides, cxnls, aRoot, paths. Each call allocates
/// new arrays, so no two writers share them.
/// </summary>
internal class PresetGeometryBuilderTwo {
/// <summary>
/// Each local is assigned once, in the order the constructor consumes them.
/// </summary>
public static GeometryXmlWriter BuildPresetGeometryTwo(){Spire.Presentation.ShapeAdjust[] adjusts;PackedField[] guides;GeometryXmlWriter.AdjustItem[] cxnls;GeometryXmlWriter.CellItem[] aRoot;GeometryPath[] paths;
// Passed as the second argument to every b call in the method.
int width=19;
// The single adjustment, with the value 23520.
adjusts=new Spire.Presentation.ShapeAdjust[]{new Spire.Presentation.ShapeAdjust(
Spire.Presentation.Collections.TextLineFormatCollection.b("",width),23520)};
// The first guide, ByteCode 11 with operands 0, 27273042316901 and 51965, is mirrored by the
// CellItem below. The value 51965 also reappears as a literal operand a few guides later, so those
// places change together. Several guides differ only in ByteCode: 5 and 10 share -27273042329602,
// -27273042329603 and 0, and 13, 7 and 15 share 1, -27273042329614 and 0. Four ByteCode-0 guides
// pair -27273042329615 and -27273042329616 with -27273042329620 and -27273042329613 in every
// combination, each with 2 last. The three true entries close the list.
guides=new PackedField[]{new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)11,0,27273042316901,51965,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329604,-27273042329612,100000,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)5,-27273042329602,-27273042329603,0,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)13,1,-27273042329614,0,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)7,1,-27273042329614,0,false),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)15,1,-27273042329614,0,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)10,-27273042329602,-27273042329603,0,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329618,51965,100000,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329618,0,-27273042329619,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329616,-27273042329620,2,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329615,-27273042329620,2,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329615,-27273042329613,2,false),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329616,-27273042329613,2,false),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329621,0,-27273042329623,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329622,-27273042329624,0,false),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329621,-27273042329623,0,false),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329622,0,-27273042329624,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329606,0,-27273042329627,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329629,-27273042329617,1,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329630,-27273042329628,0,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329610,0,-27273042329627,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329610,0,-27273042329625,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329607,0,-27273042329626,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329611,0,-27273042329628,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329634,1,-27273042329617,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329633,0,-27273042329635,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329625,-27273042329635,0,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329611,0,-27273042329626,false),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329611,0,
-27273042329628,false),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329611,0,-27273042329631,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329610,0,-27273042329621,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329611,0,-27273042329622,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329601,1,2,true),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329601,3,4,true),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329601,1,4,true)};
// Four AdjustItem entries. Only the third uses 0L as its third value.
cxnls=new GeometryXmlWriter.AdjustItem[]{new GeometryXmlWriter.AdjustItem(-27273042329621,-27273042329622,-27273042329643),new GeometryXmlWriter.AdjustItem(-27273042329641,
-27273042329622,-27273042329644),new GeometryXmlWriter.AdjustItem(-27273042329641,-27273042329642,0L),new GeometryXmlWriter.AdjustItem(-27273042329621,
-27273042329642,-27273042329645)};
// Here long.MaxValue fills slots two to four, and then come 27273042316901, 0 and 51965 from the
// ByteCode-11 guide.
aRoot=new GeometryXmlWriter.CellItem[]{new GeometryXmlWriter.CellItem(false,9223372036854775807,9223372036854775807,9223372036854775807,
27273042316901,0,51965,-27273042329608,-27273042329613)};
// One path of thirteen kinds: a leading kind 1, eleven kind 2 and a closing kind 0. Its
// twenty-four values give two to each of the twelve non-zero kinds, so adding or removing a kind
// means adding or removing a value pair. It passes 0, 0, flag 1 and true, true.
paths=new GeometryPath[]{new GeometryPath(new ByteKind[]{(ByteKind)1,(ByteKind)2,(ByteKind)2,(ByteKind)2,(ByteKind)2,(ByteKind)2,(ByteKind)2,(ByteKind)2,(ByteKind)2,(ByteKind)2,(ByteKind)2,(ByteKind)2,(ByteKind)0},
new long[]{-27273042329625,-27273042329626,-27273042329627,-27273042329628,-27273042329606,-27273042329631,-27273042329632,
-27273042329628,-27273042329633,-27273042329626,-27273042329636,-27273042329607,-27273042329633,-27273042329638,-27273042329632,
-27273042329639,-27273042329606,-27273042329640,-27273042329627,-27273042329639,-27273042329625,-27273042329638,-27273042329637,
-27273042329607},0,0,(ByteFlag)(byte)1,true,true)};
// The first LinkItem reuses -27273042329625 and -27273042329628, which are the first and fourth
// path values.
return new GeometryXmlWriter(adjusts,guides,cxnls,aRoot,paths,new GeometryXmlWriter.LinkItem(-27273042329625,-27273042329628),new GeometryXmlWriter.LinkItem(
-27273042329633,-27273042329639));}
/// <summary>
/// Empty. The builder keeps no state.
/// </summary>
public PresetGeometryBuilderTwo(){}}
