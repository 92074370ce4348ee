/// <summary>
/// Builds another fixed preset geometry as a GeometryXmlWriter, with a single adjustment value, a
/// long list of PackedField guides, four AdjustItem entries, one CellItem and one outline. All
/// tables are literals. The method assigns each one once and hands them, together with two LinkItem
/// pairs, to the writer constructor in the order adjusts, guides, cxnls, aRoot, paths. Nothing is
/// cached, so every call allocates new arrays and a new writer.
/// </summary>
internal class PresetGeometryBuilderOne2 {
/// <summary>
/// Each local declared here is assigned exactly once below, before the return.
/// </summary>
public static GeometryXmlWriter BuildPresetGeometryOne(){Spire.Presentation.ShapeAdjust[] adjusts;PackedField[] guides;GeometryXmlWriter.AdjustItem[] cxnls;GeometryXmlWriter.CellItem[] aRoot;GeometryPath[] paths;
// Passed as the second argument to every TextLineFormatCollection.b call in this method, so
// changing it changes that argument for the adjustment and all guides at once.
int width=10;
// The only adjustment, created with the value 50000.
adjusts=new Spire.Presentation.ShapeAdjust[]{new Spire.Presentation.ShapeAdjust(
Spire.Presentation.Collections.TextLineFormatCollection.b("",width),50000)};
// The first guide uses ByteCode 11 with operands 0, 27273042316901 and 87500. The CellItem below
// repeats those same three numbers, with the first two swapped, so an edit to one should be
// mirrored in the other. Most entries use ByteCode 0 or 1, and a few use 5 or 14. The four entries
// whose last argument is true all sit at the end, after every false entry. Their last two operands
// are the pairs (1, 2), (3, 4), (1, 2) and (1, 4).
guides=new PackedField[]{new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)11,0,27273042316901,87500,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329604,-27273042329612,100000,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329613,-27273042329602,-27273042329604,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329604,0,-27273042329613,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329613,-27273042329613,-27273042329615,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329604,-27273042329604,-27273042329615,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329617,2,1,false),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329618,0,-27273042329616,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329619,0,-27273042329613,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329620,-27273042329602,-27273042329604,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329619,1,2,false),new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329622,0,-27273042329613,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329623,-27273042329646,-27273042329604,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329607,0,-27273042329624,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329607,-27273042329624,0,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329613,9598,32768,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329627,-27273042329602,-27273042329604,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329604,0,-27273042329627,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329604,-27273042329604,1,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329629,-27273042329629,1,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329630,0,-27273042329631,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)14,-27273042329632,0,0,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329633,-27273042329646,-27273042329604,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329607,0,-27273042329634,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329607,-27273042329634,0,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329621,0,-27273042329614,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329637,1,2,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329614,-27273042329638,-27273042329602,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329639,-1,1,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329646,-1,1,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)5,-27273042329640,-27273042329641,0,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)5,-27273042329640,-27273042329646,0,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329643,0,21600000,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)1,-27273042329644,0,-27273042329642,false),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329603,1,2,true),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329601,3,4,true),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329601,1,2,true),
new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("",width),(ByteCode)(byte)0,-27273042329601,1,4,true)};
// Four AdjustItem entries, each built from three longs. The last one takes 0L as its third value,
// while the others take constants from the same negative series used by the guides.
cxnls=new GeometryXmlWriter.AdjustItem[]{new GeometryXmlWriter.AdjustItem(-27273042329610,-27273042329609,-27273042329647),new GeometryXmlWriter.AdjustItem(-27273042329608,
-27273042329607,-27273042329648),new GeometryXmlWriter.AdjustItem(-27273042329610,-27273042329611,-27273042329649),new GeometryXmlWriter.AdjustItem(
-27273042329614,-27273042329607,0L)};
// The only CellItem. Its first argument is false, and slots two to four hold the ByteCode-11
// guide's numbers. Slots five to seven hold long.MaxValue (9223372036854775807), and two constants
// end the list.
aRoot=new GeometryXmlWriter.CellItem[]{new GeometryXmlWriter.CellItem(false,27273042316901,0,87500,9223372036854775807,9223372036854775807,
9223372036854775807,-27273042329614,-27273042329607)};
// A single path with kinds 1, 3, 3 and 0 and ten values. That count equals two values for the
// kind-1 entry plus four for each kind-3 entry, with none for kind 0, so keep it in step when
// changing the kinds. It passes 0, 0, flag 1 and true, true.
paths=new GeometryPath[]{new GeometryPath(new ByteKind[]{(ByteKind)1,(ByteKind)3,(ByteKind)3,(ByteKind)0},new long[]{-27273042329610,-27273042329611,
-27273042329602,-27273042329646,-27273042329649,-27273042329648,-27273042329638,-27273042329624,-27273042329642,-27273042329645},
0,0,(ByteFlag)(byte)1,true,true)};
// The two LinkItem pairs always come last in the constructor call. The second pair reuses
// -27273042329614, which is also a CellItem value and the first value of the last AdjustItem.
return new GeometryXmlWriter(adjusts,guides,cxnls,aRoot,paths,new GeometryXmlWriter.LinkItem(-27273042329628,-27273042329635),new GeometryXmlWriter.LinkItem(-27273042329614,
-27273042329636));}
/// <summary>
/// Empty. The builder holds no state and is used through its static method.
/// </summary>
public PresetGeometryBuilderOne2(){}}
