/*
 * Reads and writes a chart base-unit setting as a child element whose named value maps to a
 * ChartBaseUnitType number by its position in a fixed name list, and back.
 */
using Spire.Presentation.Charts;using Spire.Presentation.Collections;
using System.Collections;using System.Text;
internal  class BaseUnitSerializer{internal Spire.Presentation.Charts.ChartBaseUnitType
BaseUnitType;internal static string BaseUnitName;internal static readonly
NamedIndexList BaseUnitNames;internal void ReadBaseUnit(ElementNode node){int key=19;
// The list position is the enum number, so "days" reads as 1 and "months" as 2, following the
// array order set in the static constructor.
node=node.bbg(BaseUnitName,node.NamespaceURI);BaseUnitType=(Spire.Presentation.Charts.ChartBaseUnitType)node.bbg(BaseUnitNames,AnimationEffectCollection.b("",key),"",0);
}internal void WriteBaseUnit(ElementNode node){int key=5;node=node.__n7902699be42c8a8e46fbbb45(BaseUnitName,node.NamespaceURI);node.
bbg(BaseUnitNames,AnimationEffectCollection.b("",key),"",(int)BaseUnitType,0);}static BaseUnitSerializer(){int key=14;BaseUnitName=AnimationEffectCollection.b("",key);string[]a={"aut","days","months"};BaseUnitNames=new
NamedIndexList(a);}}
