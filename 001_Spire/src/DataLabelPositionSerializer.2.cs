/*
 * Reads and writes a chart data label's position as a single child element. It translates between
 * the ChartDataLabelPosition value and the nine-name ChildNames table, which the static
 * constructor builds once. ReadPosition and WritePosition do the work; the wrapper members only
 * forward to them and to labelPosition.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal partial class DataLabelPositionSerializer {
internal ChartDataLabelPosition labelPosition;
internal static string ElementName;
internal static readonly NamedIndexList ChildNames;

// The names that DataLabelPositionSerializer.cs, another copy of this class, gives the same members; its callers use them.
internal ChartDataLabelPosition DataLabelPosition { get { return labelPosition; } set { labelPosition = value; } }
internal void ReadDataLabelPosition(ElementNode node) { ReadPosition(node); }
internal void WriteDataLabelPosition(ElementNode node) { WritePosition(node); }

internal void ReadPosition(
ElementNode A_0)
{
int stringKey = 17;
A_0 = A_0.bbg(ElementName, A_0.NamespaceURI);
// Enters the child named ElementName in the parent's namespace, then reads the value through
// ChildNames with 0 as the fallback. The resulting index is cast straight to the enum, so the
// order of the names sets the mapping.
labelPosition = (ChartDataLabelPosition) A_0.bbg(ChildNames, AnimationEffectCollection.b("", stringKey), "", 0);
}

internal void WritePosition(
ElementNode A_0)
{
int stringKey = 19;
A_0 = A_0.__n7902699be42c8a8e46fbbb45(ElementName, A_0.NamespaceURI);
// Writes the enum's integer through the same table, mirroring ReadPosition.
A_0.bbi(ChildNames, AnimationEffectCollection.b("", stringKey), "", (int) labelPosition);
}

static DataLabelPositionSerializer()
{
string[] names;
int stringKey = 2;
ElementName = AnimationEffectCollection.b("", stringKey);
names = new string[9];
names[0] = AnimationEffectCollection.b("", stringKey);
names[1] = AnimationEffectCollection.b("", stringKey);
names[2] = AnimationEffectCollection.b("", stringKey);
names[3] = AnimationEffectCollection.b("", stringKey);
names[4] = AnimationEffectCollection.b("", stringKey);
names[5] = AnimationEffectCollection.b("", stringKey);
names[6] = AnimationEffectCollection.b("", stringKey);
names[7] = AnimationEffectCollection.b("", stringKey);
names[8] = AnimationEffectCollection.b("", stringKey);
// Index i of names corresponds to enum value i on both read and write.
ChildNames = new NamedIndexList(names);
}

}
